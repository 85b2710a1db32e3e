using System;
using System.Collections.Generic;
using System.Threading;

namespace MouseService
{
    /// <summary>
    /// Turns settings, as service.ini and the named pipe carry them, into what MouseConfig holds.
    /// </summary>
    public static class GlobalFunc
    {
        /// <summary>
        /// Windows key names to USB HID usage ids. The modifier keys give their bit in the
        /// keyboard report's modifier byte instead.
        /// </summary>
        private static readonly Dictionary<string, byte> usbKeys = new Dictionary<string, byte>
        {
            { "Return", 0x28 }, { "Enter", 0x28 }, { "Escape", 0x29 }, { "Back", 0x2A }, { "Tab", 0x2B },
            { "Space", 0x2C }, { "OemMinus", 0x2D }, { "Oemplus", 0x2E }, { "OemOpenBrackets", 0x2F },
            { "OemCloseBrackets", 0x30 }, { "Oem6", 0x30 }, { "OemPipe", 0x31 }, { "Oem5", 0x31 },
            { "OemSemicolon", 0x33 }, { "Oem1", 0x33 }, { "OemQuotes", 0x34 }, { "Oem7", 0x34 },
            { "Oemtilde", 0x35 }, { "Oem3", 0x35 }, { "Oemcomma", 0x36 }, { "OemPeriod", 0x37 },
            { "OemQuestion", 0x38 }, { "Oem2", 0x38 }, { "CapsLock", 0x39 }, { "Capital", 0x39 },
            { "PrintScreen", 0x46 }, { "Snapshot", 0x46 }, { "Scroll", 0x47 }, { "Pause", 0x48 },
            { "Insert", 0x49 }, { "Home", 0x4A }, { "PageUp", 0x4B }, { "Prior", 0x4B }, { "Delete", 0x4C },
            { "End", 0x4D }, { "PageDown", 0x4E }, { "Next", 0x4E }, { "Right", 0x4F }, { "Left", 0x50 },
            { "Down", 0x51 }, { "Up", 0x52 }, { "NumLock", 0x53 }, { "Divide", 0x54 }, { "Multiply", 0x55 },
            { "Subtract", 0x56 }, { "Add", 0x57 }, { "NumPad0", 0x62 }, { "Decimal", 0x63 }, { "Apps", 0x65 },
            { "LControlKey", 0x01 }, { "LShiftKey", 0x02 }, { "LMenu", 0x04 }, { "LWin", 0x08 },
            { "RControlKey", 0x10 }, { "RShiftKey", 0x20 }, { "RMenu", 0x40 }, { "RWin", 0x80 },
        };

        static GlobalFunc()
        {
            for (char c = 'A'; c <= 'Z'; c++)
                usbKeys.Add(c.ToString(), (byte)(0x04 + c - 'A'));
            for (int n = 1; n <= 9; n++)
            {
                usbKeys.Add("D" + n, (byte)(0x1E + n - 1));
                usbKeys.Add("NumPad" + n, (byte)(0x59 + n - 1));
            }
            usbKeys.Add("D0", 0x27);
            for (int n = 1; n <= 12; n++)
                usbKeys.Add("F" + n, (byte)(0x3A + n - 1));
        }

        /// <summary>
        /// The USB HID usage id of a key saved by its Windows key name, or 0 for an unknown name.
        /// </summary>
        public static byte PCKeyToUSBKey(string key)
        {
            byte usbKey;
            return key != null && usbKeys.TryGetValue(key, out usbKey) ? usbKey : (byte)0;
        }

        /// <summary>
        /// Waits between the halves of a double click: delay / 1000 milliseconds.
        /// </summary>
        public static void MouseDoubleClickDelay(int delay)
        {
            Thread.Sleep(delay / 1000);
        }

        /// <summary>
        /// Takes the 12 function bytes and then the 48 data bytes, two hex digits each, into
        /// MouseConfig. A short line sets the bytes it holds.
        /// </summary>
        public static void CfgDataStringToStruct(string cfgData)
        {
            byte[] bytes = HexStringToBytes(cfgData);
            for (int i = 0; i < bytes.Length && i < 60; i++)
            {
                if (i < 12)
                    MouseConfig.function[i] = bytes[i];
                else
                    MouseConfig.data[i - 12] = bytes[i];
            }
        }

        public static void Key1MacroDataStringToStruct(string macroData)
        {
            MacroDataStringToStruct(1, macroData);
        }

        public static void Key2MacroDataStringToStruct(string macroData)
        {
            MacroDataStringToStruct(2, macroData);
        }

        public static void Key3MacroDataStringToStruct(string macroData)
        {
            MacroDataStringToStruct(3, macroData);
        }

        public static void Key4MacroDataStringToStruct(string macroData)
        {
            MacroDataStringToStruct(4, macroData);
        }

        public static void Key5MacroDataStringToStruct(string macroData)
        {
            MacroDataStringToStruct(5, macroData);
        }

        /// <summary>
        /// Hex bytes: the number of events, then each event's three bytes (1 down or 0 up, the
        /// key's HID usage id, the pause after it in ms). Only whole events are kept; a string
        /// without even the count leaves the table as it was.
        /// </summary>
        private static void MacroDataStringToStruct(int button, string macroData)
        {
            byte[] bytes = HexStringToBytes(macroData);
            if (bytes.Length == 0)
                return;
            byte[] table = new byte[3 * Math.Min(bytes[0], (bytes.Length - 1) / 3)];
            Array.Copy(bytes, 1, table, 0, table.Length);
            MouseConfig.macro[button - 1] = table;
        }

        // The bytes of a hex string, spaces allowed, up to its end or first non-hex digit.
        private static byte[] HexStringToBytes(string text)
        {
            string hex = (text ?? "").Replace(" ", "");
            var bytes = new List<byte>();
            for (int i = 0; i + 1 < hex.Length && Uri.IsHexDigit(hex[i]) && Uri.IsHexDigit(hex[i + 1]); i += 2)
                bytes.Add(Convert.ToByte(hex.Substring(i, 2), 16));
            return bytes.ToArray();
        }
    }
}
