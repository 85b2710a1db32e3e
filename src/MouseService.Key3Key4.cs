using System;
using System.ServiceProcess;
using System.Globalization;
using System.Timers;


namespace MouseService
{
    public partial class MouseService : ServiceBase
    {
        /// <summary>
        /// Restores the saved action of the button stored under the Cfg1Key3 setting into slot 9 of
        /// MouseConfig.function and bytes 36 to 39 of MouseConfig.data. Only the bytes named in the
        /// matching case are written; every other byte of the slot keeps whatever value it already
        /// held.
        /// </summary>
        public static void RecoveKey3Func()
        {
            // An unrecognised or null setting falls through to default and leaves the slot
            // untouched, so the device keeps its previous configuration for this button.
            switch (ServiceFlag.Cfg1Key3)
            {
                // Mouse button actions use function code 0x07. data1 is a bit mask, one bit per
                // button: 0x01, 0x02, 0x04, 0x08, 0x10. data3 is 1 for a single press.
                case "Left Button":
                    MouseConfig.function[9] = 0x07; //key3  Button
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[39] = 0x01; //key3  data3
                    break;

                case "Right Button":
                    MouseConfig.function[9] = 0x07; //key3  Button
                    MouseConfig.data[37] = 0x02; //key3 data1
                    MouseConfig.data[39] = 0x01; //key3  data3
                    break;

                case "Middle Button":
                    MouseConfig.function[9] = 0x07; //key3  Button
                    MouseConfig.data[37] = 0x04; //key3 data1
                    MouseConfig.data[39] = 0x01; //key3  data3
                    break;

                case "Backward":
                    MouseConfig.function[9] = 0x07; //key3  Button
                    MouseConfig.data[37] = 0x08; //key3 data1
                    MouseConfig.data[39] = 0x01; //key3  data3
                    break;

                case "Forward":
                    MouseConfig.function[9] = 0x07; //key3  Button
                    MouseConfig.data[37] = 0x10; //key3 data1
                    MouseConfig.data[39] = 0x01; //key3  data3
                    break;

                // Double click reuses the left-button bit 0x01 and sets data3 to 2 instead of 1.
                case "Double click":
                    MouseConfig.function[9] = 0x07; //key3  Button
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[39] = 0x02; //key3  data3
                    break;


                // These three only set the function code and write no data bytes, so bytes 37 to
                // 39 keep whatever values they already held.
                case "Windows":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    break;

                case "Combination Key":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    break;

                case "Multi-Media":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    break;

                // Fixed shortcuts use function code 0x02. data1 is the modifier (0x01, 0x04 or
                // 0x08 in the cases below), data2 is 0x01, and data3 is the key.
                case "Cut":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x1B; //key3  data3
                    break;

                case "Copy":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x06; //key3  data3
                    break;

                case "Paste":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x19; //key3  data3
                    break;

                case "Recall":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x1D; //key3  data3
                    break;

                case "All choose":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x04; //key3  data3
                    break;

                case "Search":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x09; //key3  data3
                    break;

                case "New":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x11; //key3  data3
                    break;

                case "Print":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x13; //key3  data3
                    break;

                case "Save":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x01; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x16; //key3  data3
                    break;

                case "Alt+Tab":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x04; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x2B; //key3  data3
                    break;

                case "Ctrl+W":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x04; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x3D; //key3  data3
                    break;

                case "My Computer":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x08; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x08; //key3  data3
                    break;

                case "Run":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x08; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x15; //key3  data3
                    break;

                case "Win+D":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[37] = 0x08; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x07; //key3  data3
                    break;

                case "Single button":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    // Byte 36 is cleared here because the "Fire key" case stores its speed in it;
                    // without this, a speed left over from an earlier fire-key setting would stay
                    // in the slot.
                    MouseConfig.data[36] = 0x00;
                    MouseConfig.data[37] = 0x00; //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    // The single key is saved as a PC key value and is converted to its USB value
                    // before it goes into the key byte.
                    MouseConfig.data[39] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key3SingleKey); //key3  data3
                    break;

                // Same as "Single button" except that the converted key goes into data1 and data3
                // is cleared, so the two cases differ only in which byte carries the key.
                case "Single button special":
                    MouseConfig.function[9] = 0x02; //key3  normal key
                    MouseConfig.data[36] = 0x00;
                    MouseConfig.data[37] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key3SingleKey); //key3 data1
                    MouseConfig.data[38] = 0x01; //key3 data2
                    MouseConfig.data[39] = 0x00; //key3  data3
                    break;

                // Repeat-fire uses the same function code 0x02 as a normal key. Byte 36 holds the
                // fire speed, byte 38 the fire count in place of the fixed 0x01 used by the
                // shortcut cases, and byte 39 the key to repeat.
                case "Fire key":
                    MouseConfig.function[9] = 0x02; //key3  function
                    // Byte.Parse with NumberStyles.Number throws FormatException on text that is
                    // not a number and OverflowException outside 0 to 255, for example "300";
                    // nothing here catches either, so one bad saved value stops the restore of
                    // this button. The same applies to the fire count two lines down.
                    MouseConfig.data[36] = Byte.Parse(ServiceFlag.Cfg3Key3FireSpeed, NumberStyles.Number);
                    MouseConfig.data[37] = 0x00; //key3 data1                     
                    MouseConfig.data[38] = Byte.Parse(ServiceFlag.Cfg3Key3FireTimes, NumberStyles.Number);
                    MouseConfig.data[39] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg3Key3FireKey); ;//key3  data3
                    break;

  
                // Media keys use function code 0x03 with the media value in data3 only. data1 and
                // data2 are not cleared, so they keep their earlier values.
                case "Play/Pause":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xCD; //key3  data3
                    break;


                case "Stop":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xB7; //key3  data3
                    break;

                case "Next Track":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xB5; //key3  data3
                    break;

                case "Prev Track":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xB6; //key3  data3
                    break;

                case "Volume up":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xE9; //key3  data3
                    break;

                case "Volume down":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xEA; //key3  data3
                    break;

                case "Mute/Unmute":
                    MouseConfig.function[9] = 0x03; //key3 function
                    MouseConfig.data[39] = 0xE2; //key3  data3
                    break;

                // The macro body is written by GlobalFunc.Key3MacroDataStringToStruct, not into
                // the bytes of this slot; only the function code is set here.
                case "Macro":
                    MouseConfig.function[9] = 0x04; //key3 function
                    GlobalFunc.Key3MacroDataStringToStruct(ServiceFlag.Cfg4Key3Macro);
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Despite the Key4 name, this reads the Cfg1Key5 setting and writes slot 8 of
        /// MouseConfig.function and bytes 32 to 35 of MouseConfig.data. The cases mirror
        /// RecoveKey3Func with every index moved down by four bytes, for example data1 goes to 33
        /// instead of 37, so a new case must be added to both methods with matching offsets.
        /// </summary>
        public static void RecoveKey4Func()
        {
            // An unrecognised or null setting leaves slot 8 and bytes 32 to 35 unchanged.
            switch (ServiceFlag.Cfg1Key5)
            {
                case "Left Button":
                    MouseConfig.function[8] = 0x07; //key5  Button
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[35] = 0x01; //key5  data3
                    break;

                case "Right Button":
                    MouseConfig.function[8] = 0x07; //key5  Button
                    MouseConfig.data[33] = 0x02; //key5 data1
                    MouseConfig.data[35] = 0x01; //key5  data3
                    break;

                case "Middle Button":
                    MouseConfig.function[8] = 0x07; //key5  Button
                    MouseConfig.data[33] = 0x04; //key5 data1
                    MouseConfig.data[35] = 0x01; //key5  data3
                    break;

                case "Backward":
                    MouseConfig.function[8] = 0x07; //key5  Button
                    MouseConfig.data[33] = 0x08; //key5 data1
                    MouseConfig.data[35] = 0x01; //key5  data3
                    break;

                case "Forward":
                    MouseConfig.function[8] = 0x07; //key5  Button
                    MouseConfig.data[33] = 0x10; //key5 data1
                    MouseConfig.data[35] = 0x01; //key5  data3
                    break;

                case "Double click":
                    MouseConfig.function[8] = 0x07; //key5  Button
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[35] = 0x02; //key5  data3
                    break;

                case "Windows":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    break;


                case "Combination Key":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    break;

                case "Multi-Media":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    break;

                case "Cut":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x1B; //key5  data3
                    break;

                case "Copy":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x06; //key5  data3
                    break;

                case "Paste":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x19; //key5  data3
                    break;

                case "Recall":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x1D; //key5  data3
                    break;

                case "All choose":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x04; //key5  data3
                    break;

                case "Search":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x09; //key5  data3
                    break;

                case "New":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x11; //key5  data3
                    break;

                case "Print":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x13; //key5  data3
                    break;

                case "Save":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x01; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x16; //key5  data3
                    break;

                case "Alt+Tab":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x04; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x2B; //key5  data3
                    break;

                case "Ctrl+W":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x04; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x3D; //key5  data3
                    break;

                case "My Computer":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x08; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x08; //key5  data3
                    break;

                case "Run":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x08; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x15; //key5  data3
                    break;

                case "Win+D":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[33] = 0x08; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x07; //key5  data3
                    break;

                case "Single button":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    // Byte 32 is cleared because "Fire key" stores its speed there.
                    MouseConfig.data[32] = 0x00;
                    MouseConfig.data[33] = 0x00; //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key5SingleKey); //key5  data3
                    break;

                case "Single button special":
                    MouseConfig.function[8] = 0x02; //key5  normal key
                    MouseConfig.data[32] = 0x00;
                    MouseConfig.data[33] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key5SingleKey); //key5 data1
                    MouseConfig.data[34] = 0x01; //key5 data2
                    MouseConfig.data[35] = 0x00; //key5  data3
                    break;

                case "Fire key":
                    MouseConfig.function[8] = 0x02; //key5  function
                    // Throws FormatException or OverflowException on text that is not a byte
                    // value, as in the Key3 method, and the exception is not caught here.
                    MouseConfig.data[32] = Byte.Parse(ServiceFlag.Cfg3Key5FireSpeed, NumberStyles.Number);
                    MouseConfig.data[33] = 0x00; //key5 data1                     
                    MouseConfig.data[34] = Byte.Parse(ServiceFlag.Cfg3Key5FireTimes, NumberStyles.Number);
                    MouseConfig.data[35] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg3Key5FireKey); ;//key5  data3
                    break;


                case "Play/Pause":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xCD; //key5  data3
                    break;


                case "Stop":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xB7; //key5  data3
                    break;

                case "Next Track":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xB5; //key5  data3
                    break;

                case "Prev Track":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xB6; //key5  data3
                    break;

                case "Volume up":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xE9; //key5  data3
                    break;

                case "Volume down":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xEA; //key5  data3
                    break;

                case "Mute/Unmute":
                    MouseConfig.function[8] = 0x03; //key5 function
                    MouseConfig.data[35] = 0xE2; //key5  data3
                    break;

                // The macro for this button goes through Key4MacroDataStringToStruct with the
                // Cfg4Key5Macro setting; the Key4 and Key5 names refer to the same button.
                case "Macro":
                    MouseConfig.function[8] = 0x04; //key5 function
                    GlobalFunc.Key4MacroDataStringToStruct(ServiceFlag.Cfg4Key5Macro);

                    break;

                default:
                    break;
            }
        }
    }
}
