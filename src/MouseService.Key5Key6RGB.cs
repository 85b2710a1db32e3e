/*
 * Turns stored button and lighting choices, kept as display strings in ServiceFlag, into settings
 * for the mouse. RecoveKey5Func does no USB I/O itself. It only stages bytes in the shared
 * MouseConfig.function and MouseConfig.data arrays, so whatever sends those arrays has to run
 * after it. RecoveKey6Func and RecoveRGBMode instead write to the device at once through
 * MyUSBControl.USBCTL, reusing the service's pkt, usb and transferred members. In all three
 * methods a string must match a case label exactly, including letter case and spacing. Any other
 * value, null included, falls through the switch and changes nothing.
 */
using System;
using System.Globalization;
using System.ServiceProcess;

namespace MouseService
{
    public partial class MouseService : ServiceBase
    {
        /// <summary>
        /// Sets a category byte in function[7] and, for most choices, fills part of the four-byte
        /// slot data[28] to data[31]. The categories are 0x07 for the mouse-button choices, 0x02
        /// for keyboard-style choices, 0x03 for media choices and 0x04 for Macro. Many cases write
        /// only some of the slot bytes, and the bytes a case skips keep whatever an earlier call or
        /// load left there. Being static, the method reads and writes only ServiceFlag, MouseConfig
        /// and GlobalFunc statics.
        /// </summary>
        public static void RecoveKey5Func()
        {
            switch (ServiceFlag.Cfg1Key4)
            {
                // Mouse-button group: function[7] is 0x07, data[29] holds one bit (0x01, 0x02,
                // 0x04, 0x08, 0x10 for Left Button through Forward) and data[31] is 0x01. data[28]
                // and data[30] are not written in this group.
                case "Left Button":
                    {
                        MouseConfig.function[7] = 0x07;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[31] = 0x01;
                        break;
                    }
                case "Right Button":
                    {
                        MouseConfig.function[7] = 0x07;
                        MouseConfig.data[29] = 0x02;
                        MouseConfig.data[31] = 0x01;
                        break;
                    }
                case "Middle Button":
                    {
                        MouseConfig.function[7] = 0x07;
                        MouseConfig.data[29] = 0x04;
                        MouseConfig.data[31] = 0x01;
                        break;
                    }
                case "Backward":
                    {
                        MouseConfig.function[7] = 0x07;
                        MouseConfig.data[29] = 0x08;
                        MouseConfig.data[31] = 0x01;
                        break;
                    }
                case "Forward":
                    {
                        MouseConfig.function[7] = 0x07;
                        MouseConfig.data[29] = 0x10;
                        MouseConfig.data[31] = 0x01;
                        break;
                    }
                // Double click repeats Left Button's data[29] of 0x01 and differs only in
                // data[31], which is 0x02 instead of 0x01.
                case "Double click":
                    {
                        MouseConfig.function[7] = 0x07;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[31] = 0x02;
                        break;
                    }
                // Windows, Combination Key and Multi-Media only switch the category to 0x02. They
                // leave all of data[28] to data[31] as they were, so those bytes keep their
                // earlier values.
                case "Windows":
                    {
                        MouseConfig.function[7] = 0x02;
                        break;
                    }
                case "Combination Key":
                    {
                        MouseConfig.function[7] = 0x02;
                        break;
                    }
                case "Multi-Media":
                    {
                        MouseConfig.function[7] = 0x02;
                        break;
                    }
                // Shortcut group, Cut through Save: each sets data[29] and data[30] to 0x01 and
                // puts a case-specific code in data[31], for example Cut 27, Copy 6, Paste 25.
                // data[28] is left untouched. Cut sets function[7] last rather than first, which
                // has no effect because nothing reads the arrays in between.
                case "Cut":
                    {
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 27;
                        MouseConfig.function[7] = 0x02;
                        break;
                    }
                case "Copy":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 6;
                        break;
                    }
                case "Paste":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 25;
                        break;
                    }
                case "Recall":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 29;
                        break;
                    }
                case "All choose":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 4;
                        break;
                    }
                case "Search":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 9;
                        break;
                    }
                case "New":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 17;
                        break;
                    }
                case "Print":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 19;
                        break;
                    }
                case "Save":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x01;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 22;
                        break;
                    }
                // Alt+Tab and Ctrl+W share data[29] = 0x04 instead of the 0x01 used by Cut through
                // Save. data[30] is 0x01, and only data[31] tells them apart (43 versus 61).
                case "Alt+Tab":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x04;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 43;
                        break;
                    }
                case "Ctrl+W":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x04;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 61;
                        break;
                    }
                // My Computer, Run and Win+D form a third group with data[29] = 0x08, told apart
                // only by data[31] (8, 21 and 7).
                case "My Computer":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x08;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 8;
                        break;
                    }
                case "Run":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x08;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 21;
                        break;
                    }
                case "Win+D":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[29] = 0x08;
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 7;
                        break;
                    }
                // Unlike the shortcut groups, this case also clears data[28], so all four slot
                // bytes are defined after it runs.
                case "Single button":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[28] = 0x00;
                        MouseConfig.data[29] = 0x00;
                        MouseConfig.data[30] = 0x01;
                        // The converted key goes into data[31] with data[29] cleared.
                        MouseConfig.data[31] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key4SingleKey);
                        break;
                    }
                // Mirror of Single button: the converted key from the same Cfg2Key4SingleKey
                // setting goes into data[29], and data[31] is zeroed. data[28] = 0 and data[30] =
                // 1 are the same in both cases.
                case "Single button special":
                    {
                        MouseConfig.function[7] = 0x02;
                        MouseConfig.data[28] = 0x00;
                        MouseConfig.data[29] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key4SingleKey);
                        MouseConfig.data[30] = 0x01;
                        MouseConfig.data[31] = 0x00;
                        break;
                    }
                // Fire key fills the whole slot from three separate settings: speed in data[28],
                // repeat count in data[30] and converted key in data[31], with data[29] set to
                // zero.
                case "Fire key":
                    {
                        MouseConfig.function[7] = 0x02;
                        // byte.Parse with NumberStyles.Number and the current culture accepts
                        // surrounding whitespace and group separators. It throws for null, for
                        // non-numeric text, or for a value outside 0 to 255; for example "20"
                        // gives 20 and "300" throws OverflowException. Nothing here catches the
                        // exception, so a bad Cfg3Key4FireSpeed ends the method with function[7]
                        // already set to 0x02 and the rest of the slot unchanged.
                        MouseConfig.data[28] = byte.Parse(ServiceFlag.Cfg3Key4FireSpeed, NumberStyles.Number);
                        MouseConfig.data[29] = 0x00;
                        // This runs after data[28] and data[29] are written. A parse failure here
                        // therefore leaves the new speed and the zeroed data[29] in place, while
                        // data[30] and data[31] keep their old values.
                        MouseConfig.data[30] = byte.Parse(ServiceFlag.Cfg3Key4FireTimes, NumberStyles.Number);
                        // The fire key comes from Cfg3Key4FireKey, not from the Cfg2Key4SingleKey
                        // used by the two single-button cases, so the fire and single-key settings
                        // are stored apart.
                        MouseConfig.data[31] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg3Key4FireKey);
                        break;
                    }
                // Media group: category 0x03 and one code in data[31]. data[28] to data[30] are
                // not cleared, so earlier bytes stay next to the code.
                case "Play/Pause":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xCD;
                        break;
                    }
                case "Stop":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xB7;
                        break;
                    }
                case "Next Track":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xB5;
                        break;
                    }
                case "Prev Track":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xB6;
                        break;
                    }
                case "Volume up":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xE9;
                        break;
                    }
                case "Volume down":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xEA;
                        break;
                    }
                case "Mute/Unmute":
                    {
                        MouseConfig.function[7] = 0x03;
                        MouseConfig.data[31] = 0xE2;
                        break;
                    }
                // Macro sets only the category byte. The macro content is handed to
                // GlobalFunc.Key5MacroDataStringToStruct from the Cfg4Key4Macro string, and this
                // method does not touch the data slot.
                case "Macro":
                    {
                        MouseConfig.function[7] = 0x04;
                        GlobalFunc.Key5MacroDataStringToStruct(ServiceFlag.Cfg4Key4Macro);
                        break;
                    }
            }
        }

        /// <summary>
        /// Instance method because every USB call needs the service's pkt, usb and transferred
        /// members. Unlike the Key 5 method, nothing is staged in MouseConfig. The chosen code goes
        /// to the device straight away through a single Write_Bank1_CPI_Key_Fun_Register call per
        /// run.
        /// </summary>
        public void RecoveKey6Func()
        {
            // The cases differ only in the last argument of the register write. Several labels
            // match Key 5's (Forward, Copy, Win+D, the media names), but the numbers here are a
            // separate set, so values cannot be carried across between the two methods.
            switch (ServiceFlag.Cfg1Key6)
            {
                case "Forward":
                    {
                        // Enter, write, then Exit is the sequence every case here and in
                        // RecoveRGBMode follows. A new case should keep its write between the two
                        // calls.
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        // Forward sends 225 and Backward 224; the decimal codes in this switch
                        // span 224 to 232 and 245 to 252.
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 225);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Backward":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 224);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Double click":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 229);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "RGB switch":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 231);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Browser":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 228);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Calculator":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 251);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Sniper":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 230);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Cycles":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 232);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Ctrl":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 226);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Win":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 227);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Copy":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 246);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Paste":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 247);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Prev page":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 248);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Next page":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 249);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Win+D":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 245);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "My Computer":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 250);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Ctrl+W":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 252);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                // The media codes are written in hex: 0xEC is 236 and 0xF3 is 243. They fill the
                // gap between 232 and 245 left by the decimal cases, so every value in this switch
                // lies between 224 and 252.
                case "Play/Pause":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xEC);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Stop":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xF0);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Next Track":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xEE);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Prev Track":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xEF);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Volume up":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xF2);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Volume down":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xF3);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "Mute/Unmute":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_CPI_Key_Fun_Register(pkt, usb, transferred, 0xED);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
            }
        }

        /// <summary>
        /// Applies Cfg5RGBMode to the device. Each of the six mode strings maps to its own
        /// parameterless register-write method on USBCTL, so no value is computed here. For an
        /// unrecognised string this method sends nothing.
        /// </summary>
        public void RecoveRGBMode()
        {
            switch (ServiceFlag.Cfg5RGBMode)
            {
                // Every lighting change, LED OFF included, uses the same Enter and Exit bracket as
                // the Key 6 writes. The cases differ only in which USBCTL method runs between
                // those two calls.
                case "LED OFF":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_RGB_LED_Close_Cycle_Register(pkt, usb, transferred);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "LED always ON":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_RGB_LED_Always_On_Register(pkt, usb, transferred);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "LED Breathing":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_RGB_LED_Breath_And_Segment_Cycle_Register(pkt, usb, transferred);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "6 Cycles":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_RGB_LED_Breath_And_6Color_Cycle_Register(pkt, usb, transferred);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "12 Cycles":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_RGB_LED_Breath_And_12Color_Cycle_Register(pkt, usb, transferred);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
                case "768 Cycles":
                    {
                        MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                        MyUSBControl.USBCTL.Write_Bank1_RGB_LED_Breath_And_768Color_Cycle_Register(pkt, usb, transferred);
                        MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                        break;
                    }
            }
        }
    }
}
