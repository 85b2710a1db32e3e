/*
 * Turns stored button-assignment names into bytes of a shared mouse configuration, inside a
 * Windows service class. RecoveKey1Func and RecoveKey2Func each read one string from ServiceFlag
 * and compare it with fixed names. They then write a selector value into MouseConfig.function and
 * up to four bytes of MouseConfig.data: key 1 owns function[11] and data[44..47], key 2 owns
 * function[10] and data[40..43]. Both methods are static and touch only static state, so they need
 * no service instance, but they must run after the ServiceFlag strings are assigned. The class
 * also declares vmultiDLL.dll imports, libusbK handles and timers, and getStatus, which finds this
 * service's controller by display name.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using libusbK;

namespace MouseService
{
    public partial class MouseService : ServiceBase
    {
        /// <summary>
        /// The full type name is needed: with System.Threading imported, a bare Timer would resolve
        /// to System.Threading.Timer, a different class with a different API.
        /// </summary>
        private System.Timers.Timer SetTimer;
        private System.Timers.Timer MouseTimer;
        private System.Timers.Timer KeyTimer;
        private System.Timers.Timer installDriverTimer;
        /// <summary>
        /// Created together with the object, so a token exists from construction onward; once
        /// Cancel is called the source stays cancelled and cannot serve a fresh run.
        /// </summary>
        CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        private Task task;
        WINUSB_SETUP_PACKET pkt;
        private int transferred;
        private UsbK usb;
        /// <summary>
        /// Holds the handle returned by connect_vmulit and is IntPtr.Zero until assigned; every
        /// other vmultiDLL import takes this same handle as its first argument.
        /// </summary>
        private IntPtr vmulti;
        private KLST_DEVINFO_HANDLE deviceinfo;
        private LstK lst;
        private bool initFlag = false;
        ServiceController sc;

        /// <summary>
        /// The set and setcpi groups start with the same four byte values, but they are separate
        /// value-type fields, so changing one group later leaves the other as it was.
        /// </summary>
        byte set1 = 0x03;
        byte set2 = 0x85;
        byte set3 = 0x4b;
        byte set4 = 0xaf;
        byte set1cpi = 0x03;
        byte set2cpi = 0x85;
        byte set3cpi = 0x4b;
        byte set4cpi = 0xaf;
        //驱动加载
        [DllImport("vmultiDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr connect_vmulit();
        /// <summary>
        /// Every import declares Cdecl, so the caller pops the arguments; a convention that differs
        /// from the DLL's exports would unbalance the stack on 32-bit processes. The DLL is
        /// resolved at the first call rather than at class load, so a missing vmultiDLL.dll appears
        /// as a DllNotFoundException from that call.
        /// </summary>
        [DllImport("vmultiDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void release_vmuliti(IntPtr vmulti);
        /// <summary>
        /// Each byte[] argument is marshalled as a pointer to the array's first element, and no
        /// length goes with it, so the array has to be at least as long as the native function
        /// reads.
        /// </summary>
        [DllImport("vmultiDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void vmulti_media(IntPtr vmulti, byte[] MediaCode);
        [DllImport("vmultiDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void vmulti_keyboard(IntPtr vmulti, byte keyFlag, byte[] KeyCode);
        [DllImport("vmultiDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void vmulti_relative_mouse(IntPtr vmulti, byte[] data);
        /// <summary>
        /// The vmulti client state behind the handle that connect_vmulit returns.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct _vmulti_client_t
        {
            /// <summary>
            /// LayoutKind.Sequential fixes this field order when the struct is marshalled, so
            /// reordering hControl and hMessage changes the layout native code would see.
            /// </summary>
            public IntPtr hControl;
            public IntPtr hMessage;
        }

        public MouseService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enumerates every installed service and returns the first whose DisplayName equals
        /// "MouseService" by exact, case-sensitive comparison; ServiceName is never checked. If no
        /// service matches, including when the display name differs only in case, a plain Exception
        /// is thrown and must be caught by the caller.
        /// </summary>
        public static ServiceController getStatus()
        {
            var services = ServiceController.GetServices();

            foreach (var s in services)
            {
                if (s.DisplayName == "MouseService")
                { 
                    return s;
                }
            }
            throw new Exception("未找到该服务");
        }

        // 恢复鼠标配置-按键1
        public static void RecoveKey1Func()
        {
            // Compares Cfg1Key1 exactly and case-sensitively. The case labels are literal copies
            // of ServiceFlag constants such as LeftKey, SignleKey and MediaPlay, so changing a
            // constant's text needs the same change here and in RecoveKey2Func. A null or
            // unrecognised value falls through to default and leaves MouseConfig untouched.
            switch (ServiceFlag.Cfg1Key1)
            {
                // 左键
                case "Left Button":
                    // Mouse-button cases set selector 7 and write a one-bit mask into data[45]:
                    // 0x01, 0x02, 0x04, 0x08 and 0x10 for the five button names in order, with
                    // data[47] set to 1. Bytes 44 and 46 are not written.
                    MouseConfig.function[11] = 7;
                    MouseConfig.data[45] = 0x01;
                    MouseConfig.data[47] = 0x01;
                    break;
                // 右键
                case "Right Button":
                    MouseConfig.function[11] = 7;
                    MouseConfig.data[45] = 0x02;
                    MouseConfig.data[47] = 0x01;
                    break;
                // 中键
                case "Middle Button":
                    MouseConfig.function[11] = 7;
                    MouseConfig.data[45] = 0x04;
                    MouseConfig.data[47] = 0x01;
                    break;
                // 后退
                case "Backward":
                    MouseConfig.function[11] = 7;
                    MouseConfig.data[45] = 0x08;
                    MouseConfig.data[47] = 0x01;
                    break;
                // 前进
                case "Forward":
                    MouseConfig.function[11] = 7;
                    MouseConfig.data[45] = 0x10;
                    MouseConfig.data[47] = 0x01;
                    break;
                // 双击
                case "Double click":
                    // Uses the same 0x01 mask as Left Button and differs from it only by writing 2
                    // rather than 1 into data[47].
                    MouseConfig.function[11] = 7;
                    MouseConfig.data[45] = 0x01;
                    MouseConfig.data[47] = 0x02;
                    break;
                // Windows
                case "Windows":

                    // This case and the next two accept their name but write nothing, so
                    // function[11] and data[44..47] keep whatever an earlier call or initialiser
                    // left there.
                    break;
                // 组合按键
                case "Combination Key":

                    break;
                // 多媒体
                case "Multi-Media":

                    break;
                // 剪切
                case "Cut":
                    // Shortcut cases set selector 2, set data[46] to 1 and put a case-specific
                    // code in data[47]. For Cut through Save, data[45] is 1. data[44] is not
                    // written and keeps its earlier value. Example: "Copy" leaves function[11]=2,
                    // data[45]=1, data[46]=1, data[47]=0x06.
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x1b;
                    break;
                // 复制
                case "Copy":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x06;
                    break;
                // 粘贴
                case "Paste":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x19;
                    break;
                // 撤回
                case "Recall":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x1d;
                    break;
                // 全选
                case "All choose":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x04;
                    break;
                // 搜索
                case "Search":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x09;
                    break;
                // 新建文件
                case "New":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x11;
                    break;
                // 打印文件
                case "Print":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x13;
                    break;
                // 保存文件
                case "Save":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 1;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x16;
                    break;
                // 切换窗口 alt + tab
                case "Alt+Tab":
                    MouseConfig.function[11] = 2;
                    // Alt+Tab and Ctrl+W write 0x04 into data[45], and My Computer, Run and Win+D
                    // below write 0x08, instead of the 1 used by Cut through Save; data[46] and
                    // data[47] follow the same pattern.
                    MouseConfig.data[45] = 0x04;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x2b;
                    break;
                // 关闭窗口 Ctrl+W
                case "Ctrl+W":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 0x04;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x3d;
                    break;
                // 打开 我的电脑
                case "My Computer":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 0x08;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x08;
                    break;
                // 打开 运行
                case "Run":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 0x08;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x15;
                    break;
                // Win+D
                case "Win+D":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[45] = 0x08;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0x07;
                    break;
                // 单键
                case "Single button":
                    MouseConfig.function[11] = 2;
                    // Clears data[44] and data[45] so no value from an earlier Fire key or
                    // shortcut remains in them, and takes data[47] from Cfg2Key1SingleKey after
                    // conversion. What lands there for a null or unknown key name depends on
                    // GlobalFunc.PCKeyToUSBKey.
                    MouseConfig.data[44] = 0;
                    MouseConfig.data[45] = 0;
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key1SingleKey);
                    break;
                // 单键特殊
                case "Single button special":
                    MouseConfig.function[11] = 2;
                    MouseConfig.data[44] = 0;
                    // Differs from Single button only in which byte carries the converted key:
                    // here it is data[45], and data[47] is cleared to 0.
                    MouseConfig.data[45] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key1SingleKey);
                    MouseConfig.data[46] = 1;
                    MouseConfig.data[47] = 0;
                    break;
                // 连发按键
                case "Fire key":
                    MouseConfig.function[11] = 2;
                    // Both numbers are parsed with NumberStyles.Number, which accepts surrounding
                    // whitespace, so " 10 " gives 10. A null string throws ArgumentNullException,
                    // non-numeric text throws FormatException and anything above 255 throws
                    // OverflowException, none caught here. The assignments run in order, so a
                    // failure on FireTimes leaves function[11], data[44] and data[45] already
                    // changed.
                    MouseConfig.data[44] = byte.Parse(ServiceFlag.Cfg3Key1FireSpeed, NumberStyles.Number);
                    MouseConfig.data[45] = 0;
                    MouseConfig.data[46] = byte.Parse(ServiceFlag.Cfg3Key1FireTimes, NumberStyles.Number);
                    MouseConfig.data[47] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg3Key1FireKey);
                    break;
                // 播放/暂停
                case "Play/Pause":
                    // Media cases set selector 3 and write only data[47]; data[44] to data[46]
                    // keep the values they held before.
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xcd;
                    break;
                // 停止播放
                case "Stop":
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xb7;
                    break;
                // 下一首
                case "Next Track":
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xb5;
                    break;
                // 上一首
                case "Prev Track":
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xb6;
                    break;
                // 声音增大
                case "Volume up":
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xe9;
                    break;
                // 声音减小
                case "Volume down":
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xea;
                    break;
                // 静音/恢复
                case "Mute/Unmute":
                    MouseConfig.function[11] = 3;
                    MouseConfig.data[47] = 0xe2;
                    break;
                // 宏
                case "Macro":
                    // Selector 4 hands the raw Cfg4Key1Macro string to
                    // GlobalFunc.Key1MacroDataStringToStruct, which decides the macro layout; this
                    // case writes no data bytes itself.
                    MouseConfig.function[11] = 4;
                    GlobalFunc.Key1MacroDataStringToStruct(ServiceFlag.Cfg4Key1Macro);
                    break;
                default:
                    break;
            }
        }

        // 恢复鼠标配置-按键2
        public static void RecoveKey2Func()
        {
            // Mirrors RecoveKey1Func for the second key. It reads Cfg1Key2 and the Key2 single,
            // fire and macro fields, then writes selector slot function[10] and the block
            // data[40..43], exactly four bytes below key 1's block. Example: "Paste" yields
            // function[10]=2, data[41]=1, data[42]=1, data[43]=0x19.
            switch (ServiceFlag.Cfg1Key2)
            {
                // 左键
                case "Left Button":
                    MouseConfig.function[10] = 7;
                    MouseConfig.data[41] = 0x01;
                    MouseConfig.data[43] = 0x01;
                    break;
                // 右键
                case "Right Button":
                    MouseConfig.function[10] = 7;
                    MouseConfig.data[41] = 0x02;
                    MouseConfig.data[43] = 0x01;
                    break;
                // 中键
                case "Middle Button":
                    MouseConfig.function[10] = 7;
                    MouseConfig.data[41] = 0x04;
                    MouseConfig.data[43] = 0x01;
                    break;
                // 后退
                case "Backward":
                    MouseConfig.function[10] = 7;
                    MouseConfig.data[41] = 0x08;
                    MouseConfig.data[43] = 0x01;
                    break;
                // 前进
                case "Forward":
                    MouseConfig.function[10] = 7;
                    MouseConfig.data[41] = 0x10;
                    MouseConfig.data[43] = 0x01;
                    break;
                // 双击
                case "Double click":
                    MouseConfig.function[10] = 7;
                    MouseConfig.data[41] = 0x01;
                    MouseConfig.data[43] = 0x02;
                    break;
                // Windows
                case "Windows":
                    // This case and the next two set only the selector function[10] to 2;
                    // data[40..43] keep their earlier values.
                    MouseConfig.function[10] = 2;
                    break;
                // 组合按键
                case "Combination Key":
                    MouseConfig.function[10] = 2;
                    break;
                // 多媒体
                case "Multi-Media":
                    MouseConfig.function[10] = 2;
                    break;
                // 剪切
                case "Cut":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x1b;
                    break;
                // 复制
                case "Copy":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x06;
                    break;
                // 粘贴
                case "Paste":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x19;
                    break;
                // 撤回
                case "Recall":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x1d;
                    break;
                // 全选
                case "All choose":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x04;
                    break;
                // 搜索
                case "Search":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x09;
                    break;
                // 新建文件
                case "New":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x11;
                    break;
                // 打印文件
                case "Print":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x13;
                    break;
                // 保存文件
                case "Save":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 1;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x16;
                    break;
                // 切换窗口 alt + tab
                case "Alt+Tab":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 0x04;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x2b;
                    break;
                // 关闭窗口 Ctrl+W
                case "Ctrl+W":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 0x04;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x3d;
                    break;
                // 打开 我的电脑
                case "My Computer":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 0x08;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x08;
                    break;
                // 打开 运行
                case "Run":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 0x08;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x15;
                    break;
                // Win+D
                case "Win+D":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[41] = 0x08;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0x07;
                    break;
                // 单键
                case "Single button":
                    MouseConfig.function[10] = 2;
                    // As for key 1, clears data[40] and data[41] and puts the converted
                    // Cfg2Key2SingleKey code in data[43].
                    MouseConfig.data[40] = 0;
                    MouseConfig.data[41] = 0;
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key2SingleKey);
                    break;
                // 单键特殊
                case "Single button special":
                    MouseConfig.function[10] = 2;
                    MouseConfig.data[40] = 0;
                    MouseConfig.data[41] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg2Key2SingleKey);
                    MouseConfig.data[42] = 1;
                    MouseConfig.data[43] = 0;
                    break;
                // 连发按键
                case "Fire key":
                    MouseConfig.function[10] = 2;
                    // Parsing follows the key 1 rules: whitespace is accepted, while null,
                    // non-numeric text or values above 255 throw. Because data[40] and data[41]
                    // are written before FireTimes is parsed, a bad FireTimes leaves them changed.
                    MouseConfig.data[40] = byte.Parse(ServiceFlag.Cfg3Key2FireSpeed, NumberStyles.Number);
                    MouseConfig.data[41] = 0;
                    MouseConfig.data[42] = byte.Parse(ServiceFlag.Cfg3Key2FireTimes, NumberStyles.Number);
                    MouseConfig.data[43] = GlobalFunc.PCKeyToUSBKey(ServiceFlag.Cfg3Key2FireKey);
                    break;
                // 播放/暂停
                case "Play/Pause":
                    // Only data[43] is written for media cases; data[40] to data[42] keep their
                    // previous contents.
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xcd;
                    break;
                // 停止播放
                case "Stop":
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xb7;
                    break;
                // 下一首
                case "Next Track":
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xb5;
                    break;
                // 上一首
                case "Prev Track":
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xb6;
                    break;
                // 声音增大
                case "Volume up":
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xe9;
                    break;
                // 声音减小
                case "Volume down":
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xea;
                    break;
                // 静音/恢复
                case "Mute/Unmute":
                    MouseConfig.function[10] = 3;
                    MouseConfig.data[43] = 0xe2;
                    break;
                // 宏
                case "Macro":
                    // The macro string goes unchanged to GlobalFunc.Key2MacroDataStringToStruct;
                    // no bytes of data[40..43] are set here.
                    MouseConfig.function[10] = 4;
                    GlobalFunc.Key2MacroDataStringToStruct(ServiceFlag.Cfg4Key2Macro);
                    break;
                default:
                    break;
            }
        }
    }
}
