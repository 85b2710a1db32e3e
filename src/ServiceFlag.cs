/*
 * Holds the names and values that describe the service's button, LED, rate and DPI settings, and
 * reads single values from an INI file. The constants fall into three kinds: section and key names
 * (Configure1 to Configure5 and their keys), the display values a setting may hold, and default
 * values. The static Cfg fields hold one string per key, and MouseService's RecoveKey1Func and
 * RecoveKey2Func switch on them. INI.ReadIni fetches one value per call from service.ini through
 * the Win32 GetPrivateProfileString function. The Cfg fields start as null, so an unassigned one
 * sends those switches to their default branch.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.IO;

namespace MouseService
{
    /// <summary>
    /// Every member is const or static, so the class is used without creating instances, and the
    /// Cfg fields form a single process-wide set of values.
    /// </summary>
    public class ServiceFlag
    {
        /// <summary>
        /// Configure1 is followed by six button key names, key1 to key6, written in lowercase
        /// unlike every other key constant in the class.
        /// </summary>
        public const string Configure1 = "Configure1";
        public const string Key1 = "key1";
        public const string Key2 = "key2";
        public const string Key3 = "key3";
        public const string Key4 = "key4";
        public const string Key5 = "key5";
        public const string Key6 = "key6";

        /// <summary>
        /// Single-key names exist only for Key1 to Key5, matching the five Cfg2 fields; this group
        /// and the fire and macro groups have no sixth entry.
        /// </summary>
        public const string Configure2 = "Configure2";
        public const string Key1SingleKey = "Key1SingleKey";
        public const string Key2SingleKey = "Key2SingleKey";
        public const string Key3SingleKey = "Key3SingleKey";
        public const string Key4SingleKey = "Key4SingleKey";
        public const string Key5SingleKey = "Key5SingleKey";

        /// <summary>
        /// Each of the five buttons has three fire settings, key, speed and times, giving fifteen
        /// key names here and fifteen matching Cfg3 fields.
        /// </summary>
        public const string Configure3 = "Configure3";
        public const string Key1FireKey = "Key1FireKey";
        public const string Key1FireSpeed = "Key1FireSpeed";
        public const string Key1FireTimes = "Key1FireTimes";

        public const string Key2FireKey = "Key2FireKey";
        public const string Key2FireSpeed = "Key2FireSpeed";
        public const string Key2FireTimes = "Key2FireTimes";
        public const string Key3FireKey = "Key3FireKey";
        public const string Key3FireSpeed = "Key3FireSpeed";
        public const string Key3FireTimes = "Key3FireTimes";
        public const string Key4FireKey = "Key4FireKey";
        public const string Key4FireSpeed = "Key4FireSpeed";
        public const string Key4FireTimes = "Key4FireTimes";
        public const string Key5FireKey = "Key5FireKey";
        public const string Key5FireSpeed = "Key5FireSpeed";
        public const string Key5FireTimes = "Key5FireTimes";

        public const string Configure4 = "Configure4";
        public const string Key1Macro = "Key1Macro";
        public const string Key2Macro = "Key2Macro";
        public const string Key3Macro = "Key3Macro";
        public const string Key4Macro = "Key4Macro";
        public const string Key5Macro = "Key5Macro";

        /// <summary>
        /// The last section holds device-wide values: an RGB mode, four DPI colours, a rate and
        /// four DPI speeds.
        /// </summary>
        public const string Configure5 = "Configure5";
        public const string RGBMode = "RGBMode";
        public const string DPI1Color = "DPI1Color";
        public const string DPI2Color = "DPI2Color";
        public const string DPI3Color = "DPI3Color";
        public const string DPI4Color = "DPI4Color";
        public const string Rate = "Rate";
        public const string DPI1Speed = "DPI1Speed";
        public const string DPI2Speed = "DPI2Speed";
        public const string DPI3Speed = "DPI3Speed";
        public const string DPI4Speed = "DPI4Speed";

        /// <summary>
        /// One static string per key constant above, 41 in all; each is null until assigned, and
        /// every value is kept as text even when it holds a number.
        /// </summary>
        public static string Cfg1Key1;
        public static string Cfg1Key2;
        public static string Cfg1Key3;
        public static string Cfg1Key4;
        public static string Cfg1Key5;
        public static string Cfg1Key6;

        public static string Cfg2Key1SingleKey;
        public static string Cfg2Key2SingleKey;
        public static string Cfg2Key3SingleKey;
        public static string Cfg2Key4SingleKey;
        public static string Cfg2Key5SingleKey;

        public static string Cfg3Key1FireKey;
        public static string Cfg3Key1FireSpeed;
        public static string Cfg3Key1FireTimes;

        public static string Cfg3Key2FireKey;
        public static string Cfg3Key2FireSpeed;
        public static string Cfg3Key2FireTimes;
        public static string Cfg3Key3FireKey;
        public static string Cfg3Key3FireSpeed;
        public static string Cfg3Key3FireTimes;
        public static string Cfg3Key4FireKey;
        public static string Cfg3Key4FireSpeed;
        public static string Cfg3Key4FireTimes;
        public static string Cfg3Key5FireKey;
        public static string Cfg3Key5FireSpeed;
        public static string Cfg3Key5FireTimes;

        public static string Cfg4Key1Macro;
        public static string Cfg4Key2Macro;
        public static string Cfg4Key3Macro;
        public static string Cfg4Key4Macro;
        public static string Cfg4Key5Macro;

        public static string Cfg5RGBMode;
        public static string Cfg5DPI1Color;
        public static string Cfg5DPI2Color;
        public static string Cfg5DPI3Color;
        public static string Cfg5DPI4Color;
        public static string Cfg5Rate;
        public static string Cfg5DPI1Speed;
        public static string Cfg5DPI2Speed;
        public static string Cfg5DPI3Speed;
        public static string Cfg5DPI4Speed;

        /// <summary>
        /// These display strings reappear as literal case labels in RecoveKey1Func and
        /// RecoveKey2Func, so both places must stay character-for-character equal for a match.
        /// </summary>
        public const string LeftKey = "Left Button";
        public const string RightKey = "Right Button";
        public const string MiddleKey = "Middle Button";
        public const string BackKey = "Backward";
        public const string FrontKey = "Forward";
        public const string DoubleClick = "Double click";
        public const string SignleKey = "Single button";
        public const string SignleSpecKey = "Single button special";
        public const string FireKey = "Fire key";
        public const string WindowKey = "Windows";
        public const string GroupKey = "Combination Key";
        public const string MediaKey = "Multi-Media";
        public const string Macro = "Macro";
        public const string WindowsCut = "Cut";
        public const string WindowsCopy = "Copy";
        public const string WindowsPaste = "Paste";
        public const string WindowsRevocation = "Recall";
        public const string WindowsChoiceAll = "All choose";
        public const string WindowsSearch = "Search";
        public const string WindowsNewBuild = "New";
        public const string WindowsPrint = "Print";
        public const string WindowsSave = "Save";
        public const string GroupSwitchWindow = "Alt+Tab";
        public const string GroupCloseWindow = "Ctrl+W";
        public const string GroupMyComputer = "My Computer";
        public const string GroupRun = "Run";
        public const string GroupShowDesktop = "Win+D";
        public const string MediaPlay = "Play/Pause";
        public const string MediaStop = "Stop";
        public const string MediaUpMusic = "Next Track";
        public const string MediaDownMusic = "Prev Track";
        public const string MediaVolumePlus = "Volume up";
        public const string MediaVolumeMinus = "Volume down";
        public const string MediaVolumeOff = "Mute/Unmute";

        /// <summary>
        /// Several sixth-button values repeat strings already defined above, such as Forward,
        /// Backward, Copy, Paste, Win+D and Ctrl+W, so an equality test cannot tell Key6Front apart
        /// from FrontKey.
        /// </summary>
        public const string Key6Front = "Forward";
        public const string Key6Back = "Backward";
        public const string Key6DoubleClick = "Double click";
        public const string Key6RGBSwitch = "RGB switch";
        public const string Key6Brower = "Browser";
        public const string Key6Calculator = "Calculator";
        public const string Key6CPI = "DPI";
        public const string Key6Windows = "Windows";
        public const string Key6Media = "Muliti-Media";
        public const string Key6WindowsCtrl = "Ctrl";
        public const string Key6WindowsWin = "Win";
        public const string Key6WindowsCopy = "Copy";
        public const string Key6WindowsPaste = "Paste";
        public const string Key6WindowsPageUp = "Prev page";
        public const string Key6WindowsPageDown = "Next page";
        public const string Key6WindowsDest = "Win+D";
        public const string Key6WindowsMyComputer = "My Computer";
        public const string Key6WindowsCloseWindow = "Ctrl+W";
        public const string Key6CPISniper = "Sniper";
        public const string Key6CPISW = "Cycles";

        /// <summary>
        /// Defaults are kept in the same string form as the Cfg fields; under the byte.Parse call
        /// used for fire settings, DefauleFireSpeed and DefauleFireCycle parse to 10 and 1.
        /// </summary>
        public const string DefauleSingleKey = "A";

        public const string DefauleFireKey = "A";
        public const string DefauleFireSpeed = "10";
        public const string DefauleFireCycle = "1";

        public const string DefauleMacro = "00";

        /// <summary>
        /// The LED mode and colour cycle values are display strings only; nothing here maps them to
        /// numbers.
        /// </summary>
        public const string OpenRGB = "LED Breathing";
        public const string CloseRGB = "LED OFF";
        public const string AlwaysOn = "LED always ON";

        public const string Color6Cycle = "6 Cycles";
        public const string Color12Cycle = "12 Cycles";
        public const string Color768Cycle = "768 Cycles";

        /// <summary>
        /// Sixteen two-digit strings whose first and second digits each run from 1 to 4, in order
        /// from 11 to 44.
        /// </summary>
        public const string RGBColor11 = "11";
        public const string RGBColor12 = "12";
        public const string RGBColor13 = "13";
        public const string RGBColor14 = "14";
        public const string RGBColor21 = "21";
        public const string RGBColor22 = "22";
        public const string RGBColor23 = "23";
        public const string RGBColor24 = "24";
        public const string RGBColor31 = "31";
        public const string RGBColor32 = "32";
        public const string RGBColor33 = "33";
        public const string RGBColor34 = "34";
        public const string RGBColor41 = "41";
        public const string RGBColor42 = "42";
        public const string RGBColor43 = "43";
        public const string RGBColor44 = "44";

        /// <summary>
        /// Rates are kept as text, so comparing or sorting them as strings does not follow numeric
        /// order: "1000" sorts before "125".
        /// </summary>
        public const string Rate125 = "125";
        public const string Rate250 = "250";
        public const string Rate500 = "500";
        public const string Rate1000 = "1000";

        /// <summary>
        /// Sixteen DPI speed strings from 200 to 3200 in steps of 200, again as text rather than
        /// numbers.
        /// </summary>
        public const string DPISpeed200 = "200";
        public const string DPISpeed400 = "400";
        public const string DPISpeed600 = "600";
        public const string DPISpeed800 = "800";
        public const string DPISpeed1000 = "1000";
        public const string DPISpeed1200 = "1200";
        public const string DPISpeed1400 = "1400";
        public const string DPISpeed1600 = "1600";
        public const string DPISpeed1800 = "1800";
        public const string DPISpeed2000 = "2000";
        public const string DPISpeed2200 = "2200";
        public const string DPISpeed2400 = "2400";
        public const string DPISpeed2600 = "2600";
        public const string DPISpeed2800 = "2800";
        public const string DPISpeed3000 = "3000";
        public const string DPISpeed3200 = "3200";
    }

    class INI
    {
        /// <summary>
        /// No CharSet is set, so the default Ansi marshalling applies: the runtime binds to the A
        /// export of GetPrivateProfileString and passes filePath as a narrow string. The byte
        /// arrays are passed as raw pointers, and the return value counts the bytes copied into
        /// retVal, excluding the terminating null.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(byte[] section, byte[] key,
                byte[] def, byte[] retVal, int size, string filePath);

        /// <summary>
        /// A null string gives a null array, which reaches the native call as a null pointer. Any
        /// other string is encoded with the named encoding, so "key1" becomes its four ASCII bytes
        /// under UTF-8.
        /// </summary>
        private static byte[] getBytes(string s, string encodingName)
        {
            if (s == null)
            {
                return null;
            }
            else
            {
                return Encoding.GetEncoding(encodingName).GetBytes(s);
            }
        }

        /// <summary>
        /// Each call rebuilds the file path and changes the process's current directory before
        /// reading, then decodes the returned bytes with the same encoding used for the section and
        /// key names.
        /// </summary>
        public static string ReadIni(string section, string key)
        {
            string iniPath = System.Reflection.Assembly.GetEntryAssembly().Location;
            // Setting the current directory here is what makes the GetCurrentDirectory call below
            // return the executable's own folder.
            Directory.SetCurrentDirectory(Directory.GetParent(iniPath).FullName);
            string path = System.IO.Path.GetDirectoryName(iniPath);
            string curPath = Directory.GetCurrentDirectory();
            // Moves up to the parent of the executable's folder and builds the file name there.
            // Example: with the executable at C:\Svc\bin\MouseService.exe, the current directory
            // becomes C:\Svc\bin, then C:\Svc, and the file read is C:\Svc\service.ini. The
            // current directory is process-wide and stays at C:\Svc after the call, which affects
            // any later relative path in the process.
            Directory.SetCurrentDirectory(Directory.GetParent(curPath).FullName);
            curPath = Directory.GetCurrentDirectory() + @"\service.ini";
            string encodingName = "utf-8";

            // The 1024-byte buffer caps the value, so a longer value comes back cut short to fit.
            int length = 1024;
            string defaultValue = "";
            byte[] buffer = new byte[length];

            int cnt = GetPrivateProfileString(getBytes(section, encodingName), getBytes(key, encodingName), 
                                getBytes(defaultValue, encodingName), buffer, length, curPath);

            // Decoding stops at cnt, so the unused zeroed part of the buffer never reaches the
            // string; Trim then removes whitespace at both ends.
            return Encoding.GetEncoding(encodingName).GetString(buffer, 0, cnt).Trim();
        }
    }
}
