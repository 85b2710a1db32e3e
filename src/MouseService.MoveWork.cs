/*
 * Runs a polling loop that reads reports of up to eight bytes from a USB pipe and sends them on
 * through vmulti, replacing a press of one of five single-bit button values with the mouse,
 * keyboard, media, fire-key or macro action that MouseConfig assigns to it. State is shared
 * through GlobalVariable. mouseDownFlag blocks further press handling until a report whose first
 * byte is 0 arrives, and the per-key keyboard and media flags tell that release report which
 * virtual keys to let go. Fire-key and macro assignments are handed off by setting GlobalVariable
 * fields and then starting KeyTimer. Every read that returns bytes ends with exactly one mouse
 * report sent after the switch, plus any keyboard, media or extra mouse reports its case sent
 * first.
 */
using System;
using System.ServiceProcess;
using System.Threading;



namespace MouseService
{
    public partial class MouseService : ServiceBase
    {
       
        /// <summary>
        /// Reads button reports from the device in a loop until cancelTokenSource is cancelled, and
        /// turns each one into output through vmulti according to MouseConfig. Each press report is
        /// looked up by its first byte. The values 1, 2, 4, 8 and 16 each select one function entry
        /// and one four-byte slot in MouseConfig.data, counting down from the top: 1 uses
        /// function[11] and data[44..47], 2 uses function[10] and data[40..43], 4 uses function[9]
        /// and data[36..39], 8 uses function[8] and data[32..35], and 16 uses function[7] and
        /// data[28..31]. The slot for function[n] always starts at data[4 * n], so function[9]
        /// starts at 36. Any other first byte, such as 3 when two of these bits are set together,
        /// matches no case and is forwarded to vmulti unchanged.
        /// </summary>
        private void MoveWork(object arg)
        {
           
            // Holds both the raw device report and the outgoing mouse report. It is allocated once
            // and reused on every pass. Byte 0 carries the button bits that press cases rewrite,
            // and bytes 1 to 7 are cleared after each send so that a later, shorter read cannot
            // resend old values.
            byte[] mouseData = new byte[8];           
            // One keyboard buffer per remapped key: Key1 uses keyboardBuffer1, up to Key5 with
            // keyboardBuffer5. They live for the whole loop, and only byte 0 is ever written, so
            // bytes 1 to 5 keep the zeros they were created with. Writing 0 to byte 0 therefore
            // yields an empty key list.
            byte[] keyboardBuffer1 = new byte[6];
            byte[] keyboardBuffer2 = new byte[6];
            byte[] keyboardBuffer3 = new byte[6];
            byte[] keyboardBuffer4 = new byte[6];
            byte[] keyboardBuffer5 = new byte[6];
            // Media buffers follow the same per-key pairing as the keyboard buffers. Only byte 0
            // is written, so bytes 1 to 3 stay zero for every report sent from them.
            byte[] mediaBuffer1 = new byte[4];
            byte[] mediaBuffer2 = new byte[4];
            byte[] mediaBuffer3 = new byte[4];
            byte[] mediaBuffer4 = new byte[4];
            byte[] mediaBuffer5 = new byte[4];
            // Cancellation is tested only at the top of each pass. A pass that has already started
            // still finishes its read, its sends and any double-click delays before the loop can
            // end.
            while (!cancelTokenSource.IsCancellationRequested)
            {
                // Reset on every pass, so the test below reflects only the current read and never
                // a count left over from the previous one.
                int bytesRead = 0;
                // When no bytes were read, the whole iteration sends nothing, not even the mouse
                // report.
                usb.ReadPipe(129, mouseData, 8, out bytesRead, IntPtr.Zero);
                if (bytesRead != 0)
                {
                    // Dispatches on the first byte of the report. 0 is the release report, and 1,
                    // 2, 4, 8 and 16 are the remappable presses. Any other value skips the switch
                    // and reaches the send below with mouseData exactly as read.
                    switch (mouseData[0])
                    {
                        // Release report. byte 0 is still the 0 that was read, so the send after
                        // the switch carries no button bits. That also lets go of a mouse button
                        // held by a single-press mapping or by the second press of a double click.
                        case 0:
                            {
                                // Clearing mouseDownFlag re-arms all five press cases. Within this
                                // method only the zero or nonzero state of this field is ever
                                // tested, not which button value was stored in it.
                                GlobalVariable.mouseDownFlag = 0;
                                
                                // The flags are tested one by one in this order, and each set flag
                                // produces its own zero report. In this method a keyboard or media
                                // flag is only set together with a nonzero mouseDownFlag, and that
                                // blocks every other press case until this release.
                                if (GlobalVariable.Key1IskeyboardFlag == true)
                                {
                                    // The flag is cleared before the report is sent, so a second
                                    // release report with nothing held sends no further keyboard
                                    // report for Key1.
                                    GlobalVariable.Key1IskeyboardFlag = false;
                                    // With byte 0 set to 0 and modifier 0 passed below, the whole
                                    // report is zero, because bytes 1 to 5 were never written.
                                    // This drops both the key code and any modifier sent on the
                                    // press.
                                    keyboardBuffer1[0] = 0;
                                    vmulti_keyboard(vmulti, 0, keyboardBuffer1);
                                }
                                // A media press is undone in the same way: byte 0 goes back to 0
                                // and the buffer is sent once, only if Key1 had been marked as a
                                // media key.
                                if (GlobalVariable.Key1IsMediaFlag == true)
                                {
                                    GlobalVariable.Key1IsMediaFlag = false;
                                    // Overwrites the code that the press stored in byte 0, such as
                                    // 0xcd. The remaining bytes are already zero.
                                    mediaBuffer1[0] = 0;
                                    vmulti_media(vmulti, mediaBuffer1);
                                }
                                // Key2 belongs to the press value 2 and keyboardBuffer2. It is
                                // released only if case 2 marked it as a keyboard key.
                                if (GlobalVariable.Key2IskeyboardFlag == true)
                                {
                                    GlobalVariable.Key2IskeyboardFlag = false;
                                    keyboardBuffer2[0] = 0;
                                    vmulti_keyboard(vmulti, 0, keyboardBuffer2);
                                }
                                // Media release for Key2, set by case 2 when function[10] is 0x03.
                                if (GlobalVariable.Key2IsMediaFlag == true)
                                {
                                    GlobalVariable.Key2IsMediaFlag = false;
                                    mediaBuffer2[0] = 0;
                                    vmulti_media(vmulti, mediaBuffer2);
                                }
                                // Key3 belongs to the press value 4. Its keyboard flag is set in
                                // case 4 when function[9] is 0x02.
                                if (GlobalVariable.Key3IskeyboardFlag == true)
                                {
                                    GlobalVariable.Key3IskeyboardFlag = false;
                                    keyboardBuffer3[0] = 0;
                                    vmulti_keyboard(vmulti, 0, keyboardBuffer3);
                                }
                                // Media release for Key3, set in case 4 when function[9] is 0x03.
                                if (GlobalVariable.Key3IsMediaFlag == true)
                                {
                                    GlobalVariable.Key3IsMediaFlag = false;
                                    mediaBuffer3[0] = 0;
                                    vmulti_media(vmulti, mediaBuffer3);
                                }
                                // Key4 belongs to the press value 8 and keyboardBuffer4.
                                if (GlobalVariable.Key4IskeyboardFlag == true)
                                {
                                    GlobalVariable.Key4IskeyboardFlag = false;
                                    keyboardBuffer4[0] = 0;
                                    vmulti_keyboard(vmulti, 0, keyboardBuffer4);
                                }
                                // Media release for Key4, set in case 8 when function[8] is 0x03.
                                if (GlobalVariable.Key4IsMediaFlag == true)
                                {
                                    GlobalVariable.Key4IsMediaFlag = false;
                                    mediaBuffer4[0] = 0;
                                    vmulti_media(vmulti, mediaBuffer4);
                                }
                                // Key5 belongs to the press value 16 and is the last of the five
                                // keyboard releases.
                                if (GlobalVariable.Key5IskeyboardFlag == true)
                                {
                                    GlobalVariable.Key5IskeyboardFlag = false;
                                    keyboardBuffer5[0] = 0;
                                    vmulti_keyboard(vmulti, 0, keyboardBuffer5);
                                }
                                // Media release for Key5. Only the keyboard and media flags and
                                // mouseDownFlag are reset in this case. KeyAsFireKeyFlag,
                                // KeyAsMacroFlag and isFireKeyOrMacroThread keep whatever values a
                                // press gave them.
                                if (GlobalVariable.Key5IsMediaFlag == true)
                                {
                                    GlobalVariable.Key5IsMediaFlag = false;
                                    mediaBuffer5[0] = 0;
                                    vmulti_media(vmulti, mediaBuffer5);
                                }
                            }
                            break;
                        // Press value 1 is Key1. It reads function[11] and uses keyboardBuffer1,
                        // mediaBuffer1, Key1IskeyboardFlag, Key1IsMediaFlag and the key number 1
                        // for KeyAsFireKeyFlag or KeyAsMacroFlag.
                        case 1:
                            {
                                // Cleared before the gate, so the raw bit 1 is never forwarded.
                                // When the case is blocked, or when no mapping matches, the report
                                // sent below still carries the movement bytes but no button bits.
                                mouseData[0] = 0;
                                // While an earlier press still holds mouseDownFlag, repeated
                                // reports with first byte 1 change nothing except losing their
                                // button bit.
                                if (GlobalVariable.mouseDownFlag == 0)
                                {
                                    // A function value other than 0x07, 0x02, 0x03 or 0x04 matches
                                    // no case. Byte 0 stays 0 and mouseDownFlag stays 0, so the
                                    // press is simply dropped.
                                    switch (MouseConfig.function[11])
                                    {
                                        // Mouse-button mapping. data[45] selects which button bit
                                        // to report and data[47] selects the mode: 1 to hold the
                                        // button while pressed, 2 to double click. data[44] and
                                        // data[46] are not read here.
                                        case 0x07:
                                            // These single-press checks test distinct data[45]
                                            // values, so at most one matches. For example,
                                            // data[45] = 0x4 with data[47] = 1 sends bit 4 in
                                            // place of bit 1. They leave mouseDownFlag at 0, so
                                            // every repeat report re-sends the bit until the
                                            // release. A value such as 0x3 matches none, and byte
                                            // 0 stays 0.
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[47] == 1)
                                                mouseData[0] = 0x1;
                                            if (MouseConfig.data[45] == 0x2 && MouseConfig.data[47] == 1)
                                                mouseData[0] = 0x2;
                                            if (MouseConfig.data[45] == 0x4 && MouseConfig.data[47] == 1)
                                                mouseData[0] = 0x4;
                                            if (MouseConfig.data[45] == 0x8 && MouseConfig.data[47] == 1)
                                                mouseData[0] = 0x8;
                                            if (MouseConfig.data[45] == 0x10 && MouseConfig.data[47] == 1)
                                                mouseData[0] = 0x10;
                                            // Double click, only for button bit 0x1. Three reports
                                            // result: press and release here, then a second press
                                            // sent after the switch that stays held until the
                                            // release report. Data[45] = 0x2 with data[47] = 2
                                            // matches nothing.
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[47] == 2)
                                            {
                                                // Set before the sends, so repeat reports with first
                                                // byte 1 that arrive after this pass are blocked and
                                                // the double click is not started again.
                                                GlobalVariable.mouseDownFlag = 1;
                                                mouseData[0] = 0x1;                                              
                                                // This first press carries the movement bytes of the
                                                // current read. They are sent again in the next two
                                                // reports, because only byte 0 changes before the
                                                // loop clears bytes 1 to 7.
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                // No read takes place during either delay. Device
                                                // reports wait until both delays have passed and the
                                                // final send has gone out.
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                mouseData[0] = 0x0;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                // Leaving byte 0 at 1 makes the send after the
                                                // switch the second press. The sequence is 1, 0, 1,
                                                // and it ends with 0 when the release report is
                                                // forwarded.
                                                mouseData[0] = 0x1;
                                            }
                                            break;
                                        // Keyboard mapping. data[45] is the modifier byte passed
                                        // to vmulti_keyboard, data[46] must be 1 for a plain key,
                                        // and data[47] is the key code placed in byte 0 of
                                        // keyboardBuffer1.
                                        case 0x02:
                                            // Both flags are set before any check, so the key
                                            // counts as held even when nothing below matches. The
                                            // release report then still sends a zero keyboard
                                            // report for Key1.
                                            GlobalVariable.mouseDownFlag = 1;
                                            GlobalVariable.Key1IskeyboardFlag = true;
                                            // Each of these checks writes and sends the same code
                                            // it tested, with data[45] as the modifier. The group
                                            // works out to sending data[47] under modifier
                                            // data[45], but only for the listed pairs. Example:
                                            // 0x1, 1, 0x06 sends code 0x06 with modifier 0x1,
                                            // while modifier 0x2 with 0x06 matches nothing.
                                            // data[44] is not checked here.
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x1B)
                                            {
                                                keyboardBuffer1[0] = 0x1B;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x06)
                                            {
                                                keyboardBuffer1[0] = 0x06;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x19)
                                            {
                                                keyboardBuffer1[0] = 0x19;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x1D)
                                            {
                                                keyboardBuffer1[0] = 0x1D;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x04)
                                            {
                                                keyboardBuffer1[0] = 0x04;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x09)
                                            {
                                                keyboardBuffer1[0] = 0x09;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x11)
                                            {
                                                keyboardBuffer1[0] = 0x11;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x13)
                                            {
                                                keyboardBuffer1[0] = 0x13;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x1 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x16)
                                            {
                                                keyboardBuffer1[0] = 0x16;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer1);
                                            }
                                            // The same pattern for modifier 0x4, which accepts
                                            // only the two key codes 0x2B and 0x3D.
                                            if (MouseConfig.data[45] == 0x4 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x2B)
                                            {
                                                keyboardBuffer1[0] = 0x2B;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer1);
                                            }
                                            if (MouseConfig.data[45] == 0x4 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x3D)
                                            {
                                                keyboardBuffer1[0] = 0x3D;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer1);
                                            }
                                            // The same pattern for modifier 0x8, which accepts the
                                            // codes 0x08, 0x15 and 0x07. All listed pairs need a
                                            // nonzero data[45], so they cannot overlap with the
                                            // two generic checks that follow.
                                            if ((MouseConfig.data[45] == 0x8 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x08))
                                            {
                                                keyboardBuffer1[0] = 0x08;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer1);
                                            }

                                            if ((MouseConfig.data[45] == 0x8 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x15))
                                            {
                                                keyboardBuffer1[0] = 0x15;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer1);
                                            }
                                            if ((MouseConfig.data[45] == 0x8 && MouseConfig.data[46] == 1 && MouseConfig.data[47] == 0x07))
                                            {
                                                keyboardBuffer1[0] = 0x07;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer1);
                                            }
                                            // Generic key with no modifier. Any nonzero data[47]
                                            // is sent as is, for example data[44..47] = 0, 0, 1,
                                            // 0x2C sends code 0x2C with modifier 0. It requires
                                            // data[45] == 0, so it never matches together with a
                                            // listed pair or with the modifier-only check.
                                            if (MouseConfig.data[44] == 0x0 && MouseConfig.data[45] == 0x0 && MouseConfig.data[46] == 0x1 && MouseConfig.data[47] != 0x0)
                                            {
                                                // A copy of the configured code, so any value
                                                // accepted by the test above reaches the report
                                                // without a fixed list.
                                                keyboardBuffer1[0] = MouseConfig.data[47];
                                                vmulti_keyboard(vmulti, 0x0, keyboardBuffer1);
                                            }
                                            // Modifier only. data[45] is passed as the modifier
                                            // and the key list is empty, for example 0, 0x2, 1, 0
                                            // sends modifier 0x2 alone.
                                            if (MouseConfig.data[44] == 0x0 && MouseConfig.data[45] != 0x0 && MouseConfig.data[46] == 0x1 && MouseConfig.data[47] == 0x0)
                                            {
                                                // Written explicitly so that a code stored in this
                                                // buffer by an earlier press is not sent again
                                                // alongside the modifier.
                                                keyboardBuffer1[0] = 0x00;
                                                vmulti_keyboard(vmulti, MouseConfig.data[45], keyboardBuffer1);
                                            }
                                            // Fire-key assignment. It needs data[44] nonzero,
                                            // data[45] zero, and data[46] and data[47] both
                                            // nonzero, for example 3, 0, 5, 0x1B. Because data[44]
                                            // must be nonzero, the generic key checks cannot also
                                            // match.
                                            if (MouseConfig.data[44] != 0x0 && MouseConfig.data[45] == 0x0 && MouseConfig.data[46] != 0x0 && MouseConfig.data[47] != 0x0)
                                            {                                               
                                                // Both fields are set before KeyTimer.Start(), so
                                                // they already hold their new values when the timer
                                                // is started. The value 1 in KeyAsFireKeyFlag is
                                                // Key1's number, and it matches the Key number used
                                                // in the release case.
                                                GlobalVariable.isFireKeyOrMacroThread = 1;
                                                GlobalVariable.KeyAsFireKeyFlag = 1;
                                                KeyTimer.Start();
                                            }
                                            // Key1IskeyboardFlag stays true after a fire-key
                                            // press, so the release also sends a zero keyboard
                                            // report for Key1 even though this case sent none.
                                            break;

                                        // Media mapping. Only data[47] is read, and data[44] to
                                        // data[46] are ignored. mediaBuffer1 carries the selected
                                        // code in byte 0.
                                        case 0x03:
                                            // As with the keyboard case, the flags are set before
                                            // any match, so an unlisted data[47] still marks Key1
                                            // as a held media key and the release sends a zero
                                            // media report.
                                            GlobalVariable.mouseDownFlag = 1;
                                            GlobalVariable.Key1IsMediaFlag = true;
                                            // The seven checks test one byte against distinct
                                            // values, so at most one report is sent. Each writes
                                            // back the value it tested, for example data[47] =
                                            // 0xb5 sends 0xb5. Any other value sends nothing.
                                            if (MouseConfig.data[47] == 0xcd)
                                            {
                                                mediaBuffer1[0] = 0xcd;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            if (MouseConfig.data[47] == 0xb7)
                                            {
                                                mediaBuffer1[0] = 0xb7;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            if (MouseConfig.data[47] == 0xb6)
                                            {
                                                mediaBuffer1[0] = 0xb6;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            if (MouseConfig.data[47] == 0xb5)
                                            {
                                                mediaBuffer1[0] = 0xb5;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            if (MouseConfig.data[47] == 0xe9)
                                            {
                                                mediaBuffer1[0] = 0xe9;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            if (MouseConfig.data[47] == 0xea)
                                            {
                                                mediaBuffer1[0] = 0xea;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            if (MouseConfig.data[47] == 0xe2)
                                            {
                                                mediaBuffer1[0] = 0xe2;
                                                vmulti_media(vmulti, mediaBuffer1);
                                            }
                                            break;

                                        // Macro assignment. No data bytes are read. It sets
                                        // neither keyboard nor media flag, so the release for Key1
                                        // sends no keyboard or media report on its behalf.
                                        // mouseDownFlag still blocks repeats until that release.
                                        case 0x04:
                                            GlobalVariable.mouseDownFlag = 1;
                                            // Set ahead of KeyTimer.Start(), together with
                                            // KeyAsMacroFlag = 1. Compared with the fire-key
                                            // branch, isFireKeyOrMacroThread is 2 here rather than
                                            // 1.
                                            GlobalVariable.isFireKeyOrMacroThread = 2;
                                            GlobalVariable.KeyAsMacroFlag = 1;
                                            KeyTimer.Start();
                                            break;
                                    }
                                }
                            }
                            break;
                        // Press value 2 is Key2. It uses function[10], data[40] to data[43],
                        // keyboardBuffer2, mediaBuffer2 and key number 2. The branches repeat case
                        // 1 with every index shifted down by four.
                        case 2:
                            {
                                // As in case 1, the raw bit 2 is dropped before the gate. Movement
                                // bytes still go out with byte 0 = 0 if nothing below sets it.
                                mouseData[0] = 0;
                                // Blocked while any earlier remapped press, not only a press of
                                // value 2, still holds mouseDownFlag.
                                if (GlobalVariable.mouseDownFlag == 0)
                                {
                                    // Unlisted function values leave both byte 0 and mouseDownFlag
                                    // at 0.
                                    switch (MouseConfig.function[10])
                                    {
                                        // data[41] is the button bit and data[43] the mode. For
                                        // example, data[41] = 0x10 with data[43] = 1 turns a press
                                        // of value 2 into button bit 0x10 on every repeat report
                                        // until release.
                                        case 0x07:
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[43] == 1)
                                                mouseData[0] = 0x1;
                                            if (MouseConfig.data[41] == 0x2 && MouseConfig.data[43] == 1)
                                                mouseData[0] = 0x2;
                                            if (MouseConfig.data[41] == 0x4 && MouseConfig.data[43] == 1)
                                                mouseData[0] = 0x4;
                                            if (MouseConfig.data[41] == 0x8 && MouseConfig.data[43] == 1)
                                                mouseData[0] = 0x8;
                                            if (MouseConfig.data[41] == 0x10 && MouseConfig.data[43] == 1)
                                                mouseData[0] = 0x10;
                                            // Double click on button bit 0x1, sent as press,
                                            // release and a held second press. mouseDownFlag = 2
                                            // blocks repeats.
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[43] == 2)
                                            {
                                                GlobalVariable.mouseDownFlag = 2;
                                                mouseData[0] = 0x1;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                // The delays sit between the three sends. The loop
                                                // reads nothing from the device until they are done.
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                mouseData[0] = 0x0;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                // The third report goes out through the common send
                                                // after the switch, and the release report later
                                                // clears it.
                                                mouseData[0] = 0x1;
                                            }
                                            break;
                                        // Keyboard mapping for Key2. data[41] is the modifier,
                                        // data[42] must be 1 for a plain key, and data[43] is the
                                        // code.
                                        case 0x02:
                                            
                                            // Flags are set first, as in case 1, so the release
                                            // always sends a zero report for keyboardBuffer2 once
                                            // this branch has run.
                                            GlobalVariable.mouseDownFlag = 2;
                                            GlobalVariable.Key2IskeyboardFlag = true;
                                            // Listed pairs under modifier 0x1. For example, 0x1,
                                            // 1, 0x13 in data[41..43] sends 0x13 with modifier
                                            // 0x1. data[40] is not consulted for these pairs.
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x1B)
                                            {
                                                keyboardBuffer2[0] = 0x1B;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x06)
                                            {
                                                keyboardBuffer2[0] = 0x06;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x19)
                                            {
                                                keyboardBuffer2[0] = 0x19;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x1D)
                                            {
                                                keyboardBuffer2[0] = 0x1D;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x04)
                                            {
                                                keyboardBuffer2[0] = 0x04;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x09)
                                            {
                                                keyboardBuffer2[0] = 0x09;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x11)
                                            {
                                                keyboardBuffer2[0] = 0x11;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x13)
                                            {
                                                keyboardBuffer2[0] = 0x13;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x1 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x16)
                                            {
                                                keyboardBuffer2[0] = 0x16;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer2);
                                            }
                                            // Modifier 0x4 accepts only 0x2B and 0x3D, the same as
                                            // for Key1.
                                            if (MouseConfig.data[41] == 0x4 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x2B)
                                            {
                                                keyboardBuffer2[0] = 0x2B;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer2);
                                            }
                                            if (MouseConfig.data[41] == 0x4 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x3D)
                                            {
                                                keyboardBuffer2[0] = 0x3D;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer2);
                                            }
                                            // Modifier 0x8 accepts 0x08, 0x15 and 0x07. Any other
                                            // modifier and code combination with a nonzero
                                            // data[41] and data[43] sends nothing.
                                            if ((MouseConfig.data[41] == 0x8 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x08))
                                            {
                                                keyboardBuffer2[0] = 0x08;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer2);
                                            }

                                            if ((MouseConfig.data[41] == 0x8 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x15))
                                            {
                                                keyboardBuffer2[0] = 0x15;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer2);
                                            }
                                            if ((MouseConfig.data[41] == 0x8 && MouseConfig.data[42] == 1 && MouseConfig.data[43] == 0x07))
                                            {
                                                keyboardBuffer2[0] = 0x07;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer2);
                                            }

                                            // Generic key with no modifier. data[40] and data[41]
                                            // must both be 0 and data[42] must be 1, and then
                                            // data[43] is sent as is.
                                            if (MouseConfig.data[40] == 0x0 && MouseConfig.data[41] == 0x0 && MouseConfig.data[42] == 0x1 && MouseConfig.data[43] != 0x0)
                                            {
                                                keyboardBuffer2[0] = MouseConfig.data[43];
                                                vmulti_keyboard(vmulti, 0x0, keyboardBuffer2);
                                            }
                                            // Modifier only. data[41] goes to vmulti_keyboard as
                                            // the modifier, and byte 0 is cleared so an earlier
                                            // code is not resent.
                                            if (MouseConfig.data[40] == 0x0 && MouseConfig.data[41] != 0x0 && MouseConfig.data[42] == 0x1 && MouseConfig.data[43] == 0x0)
                                            {
                                                keyboardBuffer2[0] = 0x00;
                                                vmulti_keyboard(vmulti, MouseConfig.data[41], keyboardBuffer2);
                                            }
                                            // Fire key for Key2. It needs data[40] nonzero,
                                            // data[41] zero, and data[42] and data[43] nonzero,
                                            // and it stores key number 2 in KeyAsFireKeyFlag
                                            // before starting KeyTimer.
                                            if (MouseConfig.data[40] != 0x0 && MouseConfig.data[41] == 0x0 && MouseConfig.data[42] != 0x0 && MouseConfig.data[43] != 0x0)
                                            {
                                                GlobalVariable.isFireKeyOrMacroThread = 1;
                                                GlobalVariable.KeyAsFireKeyFlag = 2;
                                                KeyTimer.Start();
                                            }
                                            break;

                                        // Media mapping for Key2. Only data[43] is compared, and
                                        // an unlisted value still sets Key2IsMediaFlag.
                                        case 0x03:
                                            GlobalVariable.mouseDownFlag = 2;
                                            GlobalVariable.Key2IsMediaFlag = true;

                                            // At most one of the seven checks can match, since all
                                            // of them test data[43]. The matched value is copied
                                            // into mediaBuffer2 and sent once per accepted press.
                                            if (MouseConfig.data[43] == 0xcd)
                                            {
                                                mediaBuffer2[0] = 0xcd;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            if (MouseConfig.data[43] == 0xb7)
                                            {
                                                mediaBuffer2[0] = 0xb7;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            if (MouseConfig.data[43] == 0xb6)
                                            {
                                                mediaBuffer2[0] = 0xb6;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            if (MouseConfig.data[43] == 0xb5)
                                            {
                                                mediaBuffer2[0] = 0xb5;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            if (MouseConfig.data[43] == 0xe9)
                                            {
                                                mediaBuffer2[0] = 0xe9;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            if (MouseConfig.data[43] == 0xea)
                                            {
                                                mediaBuffer2[0] = 0xea;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            if (MouseConfig.data[43] == 0xe2)
                                            {
                                                mediaBuffer2[0] = 0xe2;
                                                vmulti_media(vmulti, mediaBuffer2);
                                            }
                                            break;

                                        // Macro for Key2. It stores key number 2 in
                                        // KeyAsMacroFlag, and mouseDownFlag = 2 blocks other
                                        // presses until the release report.
                                        case 0x04:
                                            GlobalVariable.mouseDownFlag = 2;
                                            GlobalVariable.isFireKeyOrMacroThread = 2;
                                            GlobalVariable.KeyAsMacroFlag = 2;
                                            KeyTimer.Start();
                                            break;
                                    }
                                }

                            }
                            break;
                        // Press value 4 is Key3. It uses function[9], data[36] to data[39],
                        // keyboardBuffer3, mediaBuffer3 and key number 3.
                        case 4:
                            {
                                // Bit 4 from the device never reaches vmulti unchanged. Byte 0 is
                                // either rewritten by a mouse mapping below or sent as 0.
                                mouseData[0] = 0;
                                if (GlobalVariable.mouseDownFlag == 0)
                                {
                                    // Only four function values act. Anything else drops the press
                                    // without setting mouseDownFlag, so the next report with first
                                    // byte 4 is examined again.
                                    switch (MouseConfig.function[9])
                                    {
                                        // data[37] is the button bit and data[39] the mode. For
                                        // example, data[37] = 0x2 with data[39] = 1 sends button
                                        // bit 0x2 for as long as reports with first byte 4 keep
                                        // arriving.
                                        case 0x07:
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[39] == 1)
                                                mouseData[0] = 0x1;
                                            if (MouseConfig.data[37] == 0x2 && MouseConfig.data[39] == 1)
                                                mouseData[0] = 0x2;
                                            if (MouseConfig.data[37] == 0x4 && MouseConfig.data[39] == 1)
                                                mouseData[0] = 0x4;
                                            if (MouseConfig.data[37] == 0x8 && MouseConfig.data[39] == 1)
                                                mouseData[0] = 0x8;
                                            if (MouseConfig.data[37] == 0x10 && MouseConfig.data[39] == 1)
                                                mouseData[0] = 0x10;
                                            // Double click on button bit 0x1. mouseDownFlag is set
                                            // to 4, and any nonzero value would block in the same
                                            // way.
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[39] == 2)
                                            {
                                                // Setting this before the first send means that only
                                                // the release report can unlock further presses.
                                                GlobalVariable.mouseDownFlag = 4;
                                                mouseData[0] = 0x1;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                mouseData[0] = 0x0;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                // Byte 0 is left at 1, so the common send produces
                                                // the held second press.
                                                mouseData[0] = 0x1;

                                            }
                                            break;

                                        // Keyboard mapping for Key3. data[37] is the modifier,
                                        // data[38] must be 1 for a plain key, and data[39] is the
                                        // key code.
                                        case 0x02:
                                           // Set before any check, so Key3 is treated as a held
                                           // keyboard key even when no pattern below matches.
                                           GlobalVariable.mouseDownFlag = 4;
                                           GlobalVariable.Key3IskeyboardFlag = true;
                                            // Under modifier 0x1 only nine codes are accepted. For
                                            // example, 0x1, 1, 0x1D in data[37..39] sends 0x1D
                                            // with modifier 0x1.
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x1B)
                                            {
                                                keyboardBuffer3[0] = 0x1B;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x06)
                                            {
                                                keyboardBuffer3[0] = 0x06;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x19)
                                            {
                                                keyboardBuffer3[0] = 0x19;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x1D)
                                            {
                                                keyboardBuffer3[0] = 0x1D;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x04)
                                            {
                                                keyboardBuffer3[0] = 0x04;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x09)
                                            {
                                                keyboardBuffer3[0] = 0x09;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x11)
                                            {
                                                keyboardBuffer3[0] = 0x11;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x13)
                                            {
                                                keyboardBuffer3[0] = 0x13;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x1 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x16)
                                            {
                                                keyboardBuffer3[0] = 0x16;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer3);
                                            }
                                            // Modifier 0x4 accepts only 0x2B and 0x3D.
                                            if (MouseConfig.data[37] == 0x4 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x2B)
                                            {
                                                keyboardBuffer3[0] = 0x2B;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer3);
                                            }
                                            if (MouseConfig.data[37] == 0x4 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x3D)
                                            {
                                                keyboardBuffer3[0] = 0x3D;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer3);
                                            }
                                            // Modifier 0x8 accepts 0x08, 0x15 and 0x07.
                                            if ((MouseConfig.data[37] == 0x8 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x08))
                                            {
                                                keyboardBuffer3[0] = 0x08;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer3);
                                            }

                                            if ((MouseConfig.data[37] == 0x8 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x15))
                                            {
                                                keyboardBuffer3[0] = 0x15;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer3);
                                            }
                                            if ((MouseConfig.data[37] == 0x8 && MouseConfig.data[38] == 1 && MouseConfig.data[39] == 0x07))
                                            {
                                                keyboardBuffer3[0] = 0x07;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer3);
                                            }
                                            // With data[36] and data[37] both 0 and data[38] = 1,
                                            // any nonzero data[39] is sent as the key code with no
                                            // modifier.
                                            if (MouseConfig.data[36] == 0x0 && MouseConfig.data[37] == 0x0 && MouseConfig.data[38] == 0x1 && MouseConfig.data[39] != 0x0)
                                            {
                                                keyboardBuffer3[0] = MouseConfig.data[39];
                                                vmulti_keyboard(vmulti, 0x0, keyboardBuffer3);
                                            }
                                            // With a nonzero data[37] and code 0, the modifier
                                            // alone is sent. Clearing byte 0 keeps a code from an
                                            // earlier Key3 press out of this report.
                                            if (MouseConfig.data[36] == 0x0 && MouseConfig.data[37] != 0x0 && MouseConfig.data[38] == 0x1 && MouseConfig.data[39] == 0x0)
                                            {
                                                keyboardBuffer3[0] = 0x00;
                                                vmulti_keyboard(vmulti, MouseConfig.data[37], keyboardBuffer3);
                                            }
                                            // Fire key for Key3. data[36] must be nonzero and
                                            // data[37] zero, and key number 3 goes into
                                            // KeyAsFireKeyFlag before KeyTimer.Start().
                                            if (MouseConfig.data[36] != 0x0 && MouseConfig.data[37] == 0x0 && MouseConfig.data[38] != 0x0 && MouseConfig.data[39] != 0x0)
                                            {
                                                GlobalVariable.isFireKeyOrMacroThread = 1;
                                                GlobalVariable.KeyAsFireKeyFlag = 3;
                                                KeyTimer.Start();                                              
                                            }
                                            break;

                                        // Media mapping for Key3. data[39] is the only byte read,
                                        // and the media flag is set even if none of the seven
                                        // values match.
                                        case 0x03:
                                            GlobalVariable.mouseDownFlag = 4;
                                            GlobalVariable.Key3IsMediaFlag = true;
                                            // A single byte is compared against seven distinct
                                            // values, so at most one media report is sent per
                                            // accepted press.
                                            if (MouseConfig.data[39] == 0xcd)
                                            {
                                                mediaBuffer3[0] = 0xcd;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            if (MouseConfig.data[39] == 0xb7)
                                            {
                                                mediaBuffer3[0] = 0xb7;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            if (MouseConfig.data[39] == 0xb6)
                                            {
                                                mediaBuffer3[0] = 0xb6;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            if (MouseConfig.data[39] == 0xb5)
                                            {
                                                mediaBuffer3[0] = 0xb5;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            if (MouseConfig.data[39] == 0xe9)
                                            {
                                                mediaBuffer3[0] = 0xe9;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            if (MouseConfig.data[39] == 0xea)
                                            {
                                                mediaBuffer3[0] = 0xea;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            if (MouseConfig.data[39] == 0xe2)
                                            {
                                                mediaBuffer3[0] = 0xe2;
                                                vmulti_media(vmulti, mediaBuffer3);
                                            }
                                            break;

                                        // Macro for Key3. Key number 3 goes into KeyAsMacroFlag
                                        // and isFireKeyOrMacroThread becomes 2 before the timer is
                                        // started.
                                        case 0x04:
                                            GlobalVariable.mouseDownFlag = 4;
                                            GlobalVariable.isFireKeyOrMacroThread = 2;
                                            GlobalVariable.KeyAsMacroFlag = 3;
                                            KeyTimer.Start();
                                            break;
                                    }
                                }
                            }                        
                            break;
                        // Press value 8 is Key4. It uses function[8], data[32] to data[35],
                        // keyboardBuffer4, mediaBuffer4 and key number 4.
                        case 8:
                            {
                                // Cleared before the gate, so a blocked or unmatched press
                                // forwards only movement.
                                mouseData[0] = 0;
                                if (GlobalVariable.mouseDownFlag == 0)
                                {
                                    // Selects the action for Key4. Unlisted values do nothing and
                                    // leave the case unblocked.
                                    switch (MouseConfig.function[8])
                                    {
                                        // data[33] is the button bit and data[35] the mode. For
                                        // example, data[33] = 0x8 with data[35] = 1 keeps the same
                                        // bit value 8 in the outgoing report.
                                        case 0x07:
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[35] == 1)
                                                mouseData[0] = 0x1;
                                            if (MouseConfig.data[33] == 0x2 && MouseConfig.data[35] == 1)
                                                mouseData[0] = 0x2;
                                            if (MouseConfig.data[33] == 0x4 && MouseConfig.data[35] == 1)
                                                mouseData[0] = 0x4;
                                            if (MouseConfig.data[33] == 0x8 && MouseConfig.data[35] == 1)
                                                mouseData[0] = 0x8;
                                            if (MouseConfig.data[33] == 0x10 && MouseConfig.data[35] == 1)
                                                mouseData[0] = 0x10;
                                            // Double click on button bit 0x1, which needs data[33]
                                            // = 0x1 and data[35] = 2. Other bits with mode 2 match
                                            // nothing.
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[35] == 2)
                                            {
                                                // Stored before the three sends. Repeats of value 8
                                                // forward movement only until the release report
                                                // resets it.
                                                GlobalVariable.mouseDownFlag = 8;
                                                mouseData[0] = 0x1;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                mouseData[0] = 0x0;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                // The final 1 in byte 0 is sent after the switch and
                                                // stays pressed until the release report.
                                                mouseData[0] = 0x1;

                                            }
                                            break;

                                        // Keyboard mapping for Key4. data[33] is the modifier,
                                        // data[34] must be 1 for a plain key, and data[35] is the
                                        // code.
                                        case 0x02:
                                            GlobalVariable.mouseDownFlag = 8;
                                            GlobalVariable.Key4IskeyboardFlag = true;
                                            // For example, data[33..35] = 0x1, 1, 0x09 sends 0x09
                                            // with modifier 0x1. The same code under modifier 0x4
                                            // is not in any list and sends nothing.
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x1B)
                                            {
                                                keyboardBuffer4[0] = 0x1B;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x06)
                                            {
                                                keyboardBuffer4[0] = 0x06;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x19)
                                            {
                                                keyboardBuffer4[0] = 0x19;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x1D)
                                            {
                                                keyboardBuffer4[0] = 0x1D;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x04)
                                            {
                                                keyboardBuffer4[0] = 0x04;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x09)
                                            {
                                                keyboardBuffer4[0] = 0x09;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x11)
                                            {
                                                keyboardBuffer4[0] = 0x11;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x13)
                                            {
                                                keyboardBuffer4[0] = 0x13;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x1 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x16)
                                            {
                                                keyboardBuffer4[0] = 0x16;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer4);
                                            }
                                            // The two codes accepted under modifier 0x4.
                                            if (MouseConfig.data[33] == 0x4 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x2B)
                                            {
                                                keyboardBuffer4[0] = 0x2B;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer4);
                                            }
                                            if (MouseConfig.data[33] == 0x4 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x3D)
                                            {
                                                keyboardBuffer4[0] = 0x3D;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer4);
                                            }
                                            // The three codes accepted under modifier 0x8.
                                            if ((MouseConfig.data[33] == 0x8 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x08))
                                            {
                                                keyboardBuffer4[0] = 0x08;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer4);
                                            }

                                            if ((MouseConfig.data[33] == 0x8 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x15))
                                            {
                                                keyboardBuffer4[0] = 0x15;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer4);
                                            }
                                            if ((MouseConfig.data[33] == 0x8 && MouseConfig.data[34] == 1 && MouseConfig.data[35] == 0x07))
                                            {
                                                keyboardBuffer4[0] = 0x07;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer4);
                                            }

                                            // Generic code with no modifier. data[32] and data[33]
                                            // must be 0, data[34] must be 1, and data[35] must be
                                            // nonzero.
                                            if (MouseConfig.data[32] == 0x0 && MouseConfig.data[33] == 0x0 && MouseConfig.data[34] == 0x1 && MouseConfig.data[35] != 0x0)
                                            {
                                                keyboardBuffer4[0] = MouseConfig.data[35];
                                                vmulti_keyboard(vmulti, 0x0, keyboardBuffer4);
                                            }
                                            // Modifier only. data[33] is passed through and the
                                            // key list is emptied.
                                            if (MouseConfig.data[32] == 0x0 && MouseConfig.data[33] != 0x0 && MouseConfig.data[34] == 0x1 && MouseConfig.data[35] == 0x0)
                                            {
                                                keyboardBuffer4[0] = 0x00;
                                                vmulti_keyboard(vmulti, MouseConfig.data[33], keyboardBuffer4);
                                            }
                                            // Fire key for Key4. data[32] must be nonzero,
                                            // data[33] zero, and data[34] and data[35] nonzero.
                                            // KeyAsFireKeyFlag = 4 is set before KeyTimer.Start().
                                            if (MouseConfig.data[32] != 0x0 && MouseConfig.data[33] == 0x0 && MouseConfig.data[34] != 0x0 && MouseConfig.data[35] != 0x0)
                                            {
                                                GlobalVariable.isFireKeyOrMacroThread = 1;
                                                GlobalVariable.KeyAsFireKeyFlag = 4;
                                                KeyTimer.Start();
                                            }
                                            break;

                                        // Media mapping for Key4, read from data[35] only.
                                        case 0x03:
                                            GlobalVariable.mouseDownFlag = 8;
                                            GlobalVariable.Key4IsMediaFlag = true;
                                            // For example, data[35] = 0xe9 sends 0xe9 once. An
                                            // unlisted value sends nothing, but the release still
                                            // sends a zero media report because the flag is set.
                                            if (MouseConfig.data[35] == 0xcd)
                                            {
                                                mediaBuffer4[0] = 0xcd;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            if (MouseConfig.data[35] == 0xb7)
                                            {
                                                mediaBuffer4[0] = 0xb7;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            if (MouseConfig.data[35] == 0xb6)
                                            {
                                                mediaBuffer4[0] = 0xb6;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            if (MouseConfig.data[35] == 0xb5)
                                            {
                                                mediaBuffer4[0] = 0xb5;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            if (MouseConfig.data[35] == 0xe9)
                                            {
                                                mediaBuffer4[0] = 0xe9;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            if (MouseConfig.data[35] == 0xea)
                                            {
                                                mediaBuffer4[0] = 0xea;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            if (MouseConfig.data[35] == 0xe2)
                                            {
                                                mediaBuffer4[0] = 0xe2;
                                                vmulti_media(vmulti, mediaBuffer4);
                                            }
                                            break;

                                        // Macro for Key4. KeyAsMacroFlag = 4 and
                                        // isFireKeyOrMacroThread = 2 are set before
                                        // KeyTimer.Start().
                                        case 0x04:
                                            GlobalVariable.mouseDownFlag = 8;
                                            GlobalVariable.isFireKeyOrMacroThread = 2;
                                            GlobalVariable.KeyAsMacroFlag = 4;
                                            KeyTimer.Start();
                                            break;                                       
                                    }
                                }
                            }
                            break;
                        // Press value 16 is Key5. It uses function[7], data[28] to data[31],
                        // keyboardBuffer5, mediaBuffer5 and key number 5.
                        case 16:
                            {
                                // The raw bit 16 is dropped here, as in the other four press
                                // cases.
                                mouseData[0] = 0;
                                if (GlobalVariable.mouseDownFlag == 0)
                                {
                                    // Only 0x07, 0x02, 0x03 and 0x04 trigger anything for Key5.
                                    switch (MouseConfig.function[7])
                                    {
                                        // data[29] is the button bit and data[31] the mode. For
                                        // example, data[29] = 0x1 with data[31] = 1 makes this
                                        // press act as button bit 0x1 for as long as it is held.
                                        case 0x07:
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[31] == 1)
                                                mouseData[0] = 0x1;
                                            if (MouseConfig.data[29] == 0x2 && MouseConfig.data[31] == 1)
                                                mouseData[0] = 0x2;
                                            if (MouseConfig.data[29] == 0x4 && MouseConfig.data[31] == 1)
                                                mouseData[0] = 0x4;
                                            if (MouseConfig.data[29] == 0x8 && MouseConfig.data[31] == 1)
                                                mouseData[0] = 0x8;
                                            if (MouseConfig.data[29] == 0x10 && MouseConfig.data[31] == 1)
                                                mouseData[0] = 0x10;
                                            // Double click on button bit 0x1 for Key5, using the
                                            // same three-report sequence as the other keys.
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[31] == 2)
                                            {
                                                // Stored before sending, so only a release report
                                                // with first byte 0 allows the next remapped press.
                                                GlobalVariable.mouseDownFlag = 16;
                                                mouseData[0] = 0x1;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                mouseData[0] = 0x0;
                                                vmulti_relative_mouse(vmulti, mouseData);
                                                GlobalFunc.MouseDoubleClickDelay(50535);
                                                // Left at 1 for the common send, which makes it the
                                                // held second press.
                                                mouseData[0] = 0x1;

                                            }
                                            break;

                                        // Keyboard mapping for Key5. data[29] is the modifier,
                                        // data[30] must be 1 for a plain key, and data[31] is the
                                        // code.
                                        case 0x02:
                                            GlobalVariable.mouseDownFlag = 16;
                                            GlobalVariable.Key5IskeyboardFlag = true;
                                            // Nine codes are accepted under modifier 0x1. For
                                            // example, 0x1, 1, 0x16 in data[29..31] sends 0x16
                                            // with modifier 0x1.
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x1B)
                                            {
                                                keyboardBuffer5[0] = 0x1B;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x06)
                                            {
                                                keyboardBuffer5[0] = 0x06;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x19)
                                            {
                                                keyboardBuffer5[0] = 0x19;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x1D)
                                            {
                                                keyboardBuffer5[0] = 0x1D;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x04)
                                            {
                                                keyboardBuffer5[0] = 0x04;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x09)
                                            {
                                                keyboardBuffer5[0] = 0x09;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x11)
                                            {
                                                keyboardBuffer5[0] = 0x11;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x13)
                                            {
                                                keyboardBuffer5[0] = 0x13;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x1 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x16)
                                            {
                                                keyboardBuffer5[0] = 0x16;
                                                vmulti_keyboard(vmulti, 0x1, keyboardBuffer5);
                                            }
                                            // Modifier 0x4 accepts only 0x2B and 0x3D.
                                            if (MouseConfig.data[29] == 0x4 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x2B)
                                            {
                                                keyboardBuffer5[0] = 0x2B;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer5);
                                            }
                                            if (MouseConfig.data[29] == 0x4 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x3D)
                                            {
                                                keyboardBuffer5[0] = 0x3D;
                                                vmulti_keyboard(vmulti, 0x4, keyboardBuffer5);
                                            }
                                            // Modifier 0x8 accepts 0x08, 0x15 and 0x07.
                                            if ((MouseConfig.data[29] == 0x8 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x08))
                                            {
                                                keyboardBuffer5[0] = 0x08;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer5);
                                            }

                                            if ((MouseConfig.data[29] == 0x8 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x15))
                                            {
                                                keyboardBuffer5[0] = 0x15;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer5);
                                            }
                                            if ((MouseConfig.data[29] == 0x8 && MouseConfig.data[30] == 1 && MouseConfig.data[31] == 0x07))
                                            {
                                                keyboardBuffer5[0] = 0x07;
                                                vmulti_keyboard(vmulti, 0x8, keyboardBuffer5);
                                            }
                                            // Generic code with no modifier, taken directly from
                                            // data[31] when data[28] and data[29] are 0 and
                                            // data[30] is 1.
                                            if (MouseConfig.data[28] == 0x0 && MouseConfig.data[29] == 0x0 && MouseConfig.data[30] == 0x1 && MouseConfig.data[31] != 0x0)
                                            {
                                                keyboardBuffer5[0] = MouseConfig.data[31];
                                                vmulti_keyboard(vmulti, 0x0, keyboardBuffer5);
                                            }
                                            // Modifier only. data[29] is passed as the modifier
                                            // with an empty key list.
                                            if (MouseConfig.data[28] == 0x0 && MouseConfig.data[29] != 0x0 && MouseConfig.data[30] == 0x1 && MouseConfig.data[31] == 0x0)
                                            {
                                                keyboardBuffer5[0] = 0x00;
                                                vmulti_keyboard(vmulti, MouseConfig.data[29], keyboardBuffer5);
                                            }
                                            // Fire key for Key5. KeyAsFireKeyFlag = 5 is the
                                            // highest key number written in this method.
                                            if (MouseConfig.data[28] != 0x0 && MouseConfig.data[29] == 0x0 && MouseConfig.data[30] != 0x0 && MouseConfig.data[31] != 0x0)
                                            {
                                                GlobalVariable.isFireKeyOrMacroThread = 1;
                                                GlobalVariable.KeyAsFireKeyFlag = 5;
                                                KeyTimer.Start();
                                            }
                                            break;

                                        // Media mapping for Key5, read from data[31] only.
                                        case 0x03:
                                            GlobalVariable.mouseDownFlag = 16;
                                            GlobalVariable.Key5IsMediaFlag = true;
                                            // At most one of the seven checks can match. The
                                            // matched code is copied into mediaBuffer5 and sent
                                            // once.
                                            if (MouseConfig.data[31] == 0xcd)
                                            {
                                                mediaBuffer5[0] = 0xcd;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            if (MouseConfig.data[31] == 0xb7)
                                            {
                                                mediaBuffer5[0] = 0xb7;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            if (MouseConfig.data[31] == 0xb6)
                                            {
                                                mediaBuffer5[0] = 0xb6;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            if (MouseConfig.data[31] == 0xb5)
                                            {
                                                mediaBuffer5[0] = 0xb5;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            if (MouseConfig.data[31] == 0xe9)
                                            {
                                                mediaBuffer5[0] = 0xe9;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            if (MouseConfig.data[31] == 0xea)
                                            {
                                                mediaBuffer5[0] = 0xea;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            if (MouseConfig.data[31] == 0xe2)
                                            {
                                                mediaBuffer5[0] = 0xe2;
                                                vmulti_media(vmulti, mediaBuffer5);
                                            }
                                            break;

                                        // Macro for Key5. KeyAsMacroFlag = 5 and
                                        // isFireKeyOrMacroThread = 2 are set before
                                        // KeyTimer.Start().
                                        case 0x04:
                                            GlobalVariable.mouseDownFlag = 16;
                                            GlobalVariable.isFireKeyOrMacroThread = 2;
                                            GlobalVariable.KeyAsMacroFlag = 5;
                                            KeyTimer.Start();
                                            break;                                     
                                    }
                                }
                            }
                            break;

                    }
                    // The single common send for every pass that read bytes. It forwards the
                    // remapped button bits together with the movement bytes from this read. For an
                    // unmatched first byte such as 3, it forwards the report exactly as read.
                    vmulti_relative_mouse(vmulti, mouseData);
                    // Clears bytes 1 to 7 after sending. If the next read returns only 4 bytes,
                    // bytes 4 to 7 are then 0 instead of repeating this report's values. Byte 0 is
                    // not cleared, because every read that returns bytes overwrites it.
                    for (byte i = 1; i < 8; i++)
                        mouseData[i] = 0;
                }
                // Sleep(0) gives up the rest of this thread's time slice if another thread is
                // ready to run, and then the loop polls again without any fixed wait.
                Thread.Sleep(0);
               
            }
        }

    }
}
