/*
 * Finds a USB mouse with vendor id 0x0946 and product id 0x2543 through libusbK, writes its stored
 * settings to it, and runs the service's background loops. OnStart searches for the device on a
 * background thread. Once found, it opens the device, loads the INI settings into ServiceFlag,
 * applies them through the Recove methods, and starts the timers and the MoveWork task. MouseTimer
 * checks the device every two seconds. When the device is gone, MouseTimer cancels MoveWork and
 * starts installDriverTimer, which waits for the device, reopens it, starts a new MoveWork and
 * reapplies part of the settings. The callbacks share the fields usb, lst, deviceinfo, vmulti,
 * cancelTokenSource and the timers, and they run on thread-pool threads.
 */
using System;
using System.IO;
using System.Timers;
using System.Threading;
using MyUSBControl;
using System.Threading.Tasks;
using System.ServiceProcess;
using libusbK;
using System.Runtime.Remoting.Channels;
using System.Runtime.InteropServices;
using System.IO.Pipes;
using MouseService;
using Microsoft.Win32.SafeHandles;

namespace MouseService
{
    public partial class MouseService : ServiceBase
    {
        /// <summary>
        /// Writes the stored DPI4 speed into the sensor's DPI4 register. The low four bits carry a
        /// step index equal to speed / 200 - 1, and the high four bits are kept from set4. For
        /// example, with set4 = 0x5A and "1000", the value is (0x5A &amp; 0xF0) | 4 = 0x54.
        /// </summary>
        public void RecoveDPI4Speed()
        {
            // Only the matched cases use this value, so its starting zero is never written.
            byte tempData = 0;

            // Matching is exact string comparison on the value read from the Configure5 section. A
            // null string matches no case and takes the default branch.
            switch (ServiceFlag.Cfg5DPI4Speed)
            {
                case "200":
                    // Every case wraps its one register write between entering and leaving sensor
                    // register write mode, in that order.
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 0);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 1);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 2);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 3);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 4);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 5);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 6);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 7);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 8);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 9);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 10);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 11);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 12);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 13);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "3000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    tempData = (byte)((set4 & 0xf0) | 14);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "3200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    // "3200" uses index 15, the largest value four bits can hold, so the table
                    // ends here.
                    tempData = (byte)((set4 & 0xf0) | 15);
                    MyUSBControl.USBCTL.Write_Bank1_DPI4_Register(pkt, usb, transferred, tempData);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // For any other value, including empty or null, the sensor mode is never entered
                // and the register keeps its contents.
                default:
                    break;
            }
            
        }

        /*--------------------------Service start-----------------------------*/
        protected override void OnStart(string[] args)
        {
            // OnStart itself blocks for one second here before the search thread is created.
            Thread.Sleep(1000);
            // The wait for the mouse runs on a thread of its own, so that OnStart returns while the
            // mouse is unplugged.
            new Thread(() =>
            {
                // Each failed pass waits two seconds, so the search repeats forever while the
                // device is absent. It ends only through the break after setup.
                while (true)
                {

                    // A fresh device list is built on every pass so that a device plugged in since
                    // the last pass can be seen.
                    lst = new LstK(KLST_FLAG.NONE);
                    if (lst.FindByVidPid(0x0946, 0x2543, out deviceinfo))
                    {
                        // The handle is opened from the found entry before the list that holds it
                        // is freed.
                        usb = new UsbK(deviceinfo);
                        lst.Free();
                        int[] mode = { 300 };
                        // Endpoint 0x81 is the IN endpoint 1 by the USB address convention. Reads
                        // on it time out after 300 ms instead of blocking. The policy value goes
                        // in as a one-int array with its byte size.
                        usb.SetPipePolicy(0x81, (int)PipePolicyType.PIPE_TRANSFER_TIMEOUT, Marshal.SizeOf(typeof(int)), mode);

                        var size = Marshal.SizeOf(typeof(_vmulti_client_t));
                        vmulti = Marshal.AllocHGlobal(size);
                        Marshal.FreeHGlobal(vmulti); // connect_vmulit hands back a block of its own
                        // KeyTimer_elapsed sends its keyboard reports through this handle.
                        vmulti = connect_vmulit();

                        /*read configuration*/
                        ServiceFlag.Cfg1Key1 = INI.ReadIni("Configure1", "key1");
                        // The six key modes are read first, because they decide which of the
                        // Configure2 to Configure4 entries are read next.
                        ServiceFlag.Cfg1Key2 = INI.ReadIni("Configure1", "key2");
                        ServiceFlag.Cfg1Key3 = INI.ReadIni("Configure1", "key3");
                        ServiceFlag.Cfg1Key4 = INI.ReadIni("Configure1", "key4");
                        ServiceFlag.Cfg1Key5 = INI.ReadIni("Configure1", "key5");
                        ServiceFlag.Cfg1Key6 = INI.ReadIni("Configure1", "key6");

                        // Keys 1 to 5 read only the extra entries for the mode they are in. Fields
                        // for the other modes are not read and keep whatever values they held
                        // before. Key 6 has no extra entries here.
                        if (ServiceFlag.Cfg1Key1 == "Single button" || ServiceFlag.Cfg1Key1 == "Single button special")
                        {
                            ServiceFlag.Cfg2Key1SingleKey = INI.ReadIni("Configure2", "Key1SingleKey");
                        }

                        if (ServiceFlag.Cfg1Key2 == "Single button" || ServiceFlag.Cfg1Key2 == "Single button special")
                        {
                            ServiceFlag.Cfg2Key2SingleKey = INI.ReadIni("Configure2", "Key2SingleKey");
                        }

                        if (ServiceFlag.Cfg1Key3 == "Single button" || ServiceFlag.Cfg1Key3 == "Single button special")
                        {
                            ServiceFlag.Cfg2Key3SingleKey = INI.ReadIni("Configure2", "Key3SingleKey");
                        }

                        if (ServiceFlag.Cfg1Key4 == "Single button" || ServiceFlag.Cfg1Key4 == "Single button special")
                        {
                            ServiceFlag.Cfg2Key4SingleKey = INI.ReadIni("Configure2", "Key4SingleKey");
                        }

                        if (ServiceFlag.Cfg1Key5 == "Single button" || ServiceFlag.Cfg1Key5 == "Single button special")
                        {
                            ServiceFlag.Cfg2Key5SingleKey = INI.ReadIni("Configure2", "Key5SingleKey");
                        }

                        // A fire key takes three entries: the key, its speed and how many times it
                        // repeats.
                        if (ServiceFlag.Cfg1Key1 == "Fire key")
                        {
                            ServiceFlag.Cfg3Key1FireKey = INI.ReadIni("Configure3", "Key1FireKey");
                            ServiceFlag.Cfg3Key1FireSpeed = INI.ReadIni("Configure3", "Key1FireSpeed");
                            ServiceFlag.Cfg3Key1FireTimes = INI.ReadIni("Configure3", "Key1FireTimes");
                        }

                        if (ServiceFlag.Cfg1Key2 == "Fire key")
                        {
                            ServiceFlag.Cfg3Key2FireKey = INI.ReadIni("Configure3", "Key2FireKey");
                            ServiceFlag.Cfg3Key2FireSpeed = INI.ReadIni("Configure3", "Key2FireSpeed");
                            ServiceFlag.Cfg3Key2FireTimes = INI.ReadIni("Configure3", "Key2FireTimes");
                        }

                        if (ServiceFlag.Cfg1Key3 == "Fire key")
                        {
                            ServiceFlag.Cfg3Key3FireKey = INI.ReadIni("Configure3", "Key3FireKey");
                            ServiceFlag.Cfg3Key3FireSpeed = INI.ReadIni("Configure3", "Key3FireSpeed");
                            ServiceFlag.Cfg3Key3FireTimes = INI.ReadIni("Configure3", "Key3FireTimes");
                        }

                        if (ServiceFlag.Cfg1Key4 == "Fire key")
                        {
                            ServiceFlag.Cfg3Key4FireKey = INI.ReadIni("Configure3", "Key4FireKey");
                            ServiceFlag.Cfg3Key4FireSpeed = INI.ReadIni("Configure3", "Key4FireSpeed");
                            ServiceFlag.Cfg3Key4FireTimes = INI.ReadIni("Configure3", "Key4FireTimes");
                        }

                        if (ServiceFlag.Cfg1Key5 == "Fire key")
                        {
                            ServiceFlag.Cfg3Key5FireKey = INI.ReadIni("Configure3", "Key5FireKey");
                            ServiceFlag.Cfg3Key5FireSpeed = INI.ReadIni("Configure3", "Key5FireSpeed");
                            ServiceFlag.Cfg3Key5FireTimes = INI.ReadIni("Configure3", "Key5FireTimes");
                        }

                        // A macro key takes its macro text from Configure4.
                        if (ServiceFlag.Cfg1Key1 == "Macro")
                        {
                            ServiceFlag.Cfg4Key1Macro = INI.ReadIni("Configure4", "Key1Macro");
                        }

                        if (ServiceFlag.Cfg1Key2 == "Macro")
                        {
                            ServiceFlag.Cfg4Key2Macro = INI.ReadIni("Configure4", "Key2Macro");
                        }

                        if (ServiceFlag.Cfg1Key3 == "Macro")
                        {
                            ServiceFlag.Cfg4Key3Macro = INI.ReadIni("Configure4", "Key3Macro");
                        }

                        if (ServiceFlag.Cfg1Key4 == "Macro")
                        {
                            ServiceFlag.Cfg4Key4Macro = INI.ReadIni("Configure4", "Key4Macro");
                        }

                        if (ServiceFlag.Cfg1Key5 == "Macro")
                        {
                            ServiceFlag.Cfg4Key5Macro = INI.ReadIni("Configure4", "Key5Macro");
                        }

                        // The Configure5 light, rate and DPI entries are read whatever the key
                        // modes are.
                        ServiceFlag.Cfg5RGBMode = INI.ReadIni("Configure5", "RGBMode");
                        ServiceFlag.Cfg5DPI1Color = INI.ReadIni("Configure5", "DPI1Color");
                        ServiceFlag.Cfg5DPI2Color = INI.ReadIni("Configure5", "DPI2Color");
                        ServiceFlag.Cfg5DPI3Color = INI.ReadIni("Configure5", "DPI3Color");
                        ServiceFlag.Cfg5DPI4Color = INI.ReadIni("Configure5", "DPI4Color");
                        ServiceFlag.Cfg5Rate = INI.ReadIni("Configure5", "Rate");
                        ServiceFlag.Cfg5DPI1Speed = INI.ReadIni("Configure5", "DPI1Speed");
                        ServiceFlag.Cfg5DPI2Speed = INI.ReadIni("Configure5", "DPI2Speed");
                        ServiceFlag.Cfg5DPI3Speed = INI.ReadIni("Configure5", "DPI3Speed");
                        ServiceFlag.Cfg5DPI4Speed = INI.ReadIni("Configure5", "DPI4Speed");

                        /*recove data*/
                        if (ServiceFlag.Cfg5Rate != "500")
                        {
                            // A stored rate of "500" skips this write, so the device keeps the
                            // rate it already has.
                            RecoveRate();
                        }

                        // Every Recove call below talks to the device through the usb handle
                        // opened above. So these calls must come after the handle is opened.
                        RecoveKey1Func();
                        RecoveKey2Func();
                        RecoveKey3Func();
                        RecoveKey4Func();
                        RecoveKey5Func();
                        RecoveKey6Func();

                        RecoveRGBMode();
                        RecoveDPI1Color();
                        RecoveDPI2Color();
                        RecoveDPI3Color();
                        RecoveDPI4Color();


                        // The four DPI speeds are written last, after the light settings.
                        RecoveDPI1Speed();
                        RecoveDPI2Speed();
                        RecoveDPI3Speed();
                        RecoveDPI4Speed();

                        // SetTimer first fires 500 ms after start. Its handler stops the timer
                        // while it serves one pipe client and starts it again afterward.
                        SetTimer = new System.Timers.Timer();
                        SetTimer.Interval = 500;
                        SetTimer.Enabled = true;
                        SetTimer.Start();
                        SetTimer.Elapsed += new System.Timers.ElapsedEventHandler(SetTimer_elapsed);

                        // KeyTimer's handler stops the timer on every run. So one Start gives one
                        // playback, about 1 ms later.
                        KeyTimer = new System.Timers.Timer();
                        KeyTimer.Interval = 1;
                        KeyTimer.Enabled = true;
                        KeyTimer.Start();
                        KeyTimer.Elapsed += new System.Timers.ElapsedEventHandler(KeyTimer_elapsed);

                        // MouseTimer checks every two seconds whether the device and its handle
                        // are still usable.
                        MouseTimer = new System.Timers.Timer();
                        MouseTimer.Interval = 2000;
                        MouseTimer.Enabled = true;
                        MouseTimer.Start();
                        MouseTimer.Elapsed += new System.Timers.ElapsedEventHandler(MouseTimer_elapsed);

                        // MoveWork runs as a task tied to cancelTokenSource, which MouseTimer
                        // cancels when the device disappears.
                        task = new Task(MoveWork, cancelTokenSource.Token);
                        task.Start();

                        // installDriverTimer is set up but not started. MouseTimer_elapsed starts
                        // it, and it ticks every second until it finds the device and stops
                        // itself.
                        installDriverTimer = new System.Timers.Timer();
                        installDriverTimer.Interval = 1000;
                        installDriverTimer.Elapsed += installDriverTimer_elapsed;
                        // Leaving the loop ends the search thread. From here on, the timers and
                        // the task carry the work.
                        break;
                    }
                    else
                    {
                        // The list from a failed pass is freed before the pause.
                        lst.Free();
                        Thread.Sleep(2000);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs on every MouseTimer tick and chooses between three outcomes: all is well, the open
        /// handle is stale, or the device is gone.
        /// </summary>
        private void MouseTimer_elapsed(object sender, ElapsedEventArgs e)
        {
            lst = new LstK(KLST_FLAG.NONE);
            if (lst.FindByVidPid(0x0946, 0x2543, out deviceinfo))
            {
                int temp = 0;
                // The frame number itself is thrown away. Only whether the handle still answers
                // matters.
                if (!usb.GetCurrentFrameNumber(out temp))
                {
                    // The timer is stopped during the reopen so that no further tick starts while
                    // usb is being replaced.
                    MouseTimer.Stop();
                    lst.Free();
                    lst = new LstK(KLST_FLAG.NONE);
                    // The result is not checked here, because the device was listed a moment
                    // earlier in this same tick.
                    lst.FindByVidPid(0x0946, 0x2543, out deviceinfo);
                    usb = new UsbK(deviceinfo);
                    lst.Free();
                    MouseTimer.Start();
                }
            }
            else
            {
                MouseTimer.Stop();// 重新连接设置定时器
                // From now on, installDriverTimer polls every second for the device to come back.
                installDriverTimer.Start();
                cancelTokenSource.Cancel();//取消鼠标驱动任务
            }
            lst.Free();
        }

        private void installDriverTimer_elapsed(object sender, ElapsedEventArgs e)
        {
            // Where the log can't be written, the reconnect goes on without it.
            Stream fs;
            try
            {
                // OpenOrCreate together with the seek to the end means each tick appends to the
                // log instead of overwriting it. The file is opened on every tick, even when the
                // device is still absent and nothing gets written.
                fs = new FileStream("d:\\MouseService.txt", FileMode.OpenOrCreate, FileAccess.Write);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // With Stream.Null, everything written in this tick is discarded.
                fs = Stream.Null;
            }
            StreamWriter mStreamWriter = new StreamWriter(fs);
            mStreamWriter.BaseStream.Seek(0, SeekOrigin.End);

            lst = new LstK(KLST_FLAG.NONE);
            // Nothing happens until the device is listed again. After that, the timer stops itself
            // so that this setup runs only once per reconnect.
            if (lst.FindByVidPid(0x0946, 0x2543, out deviceinfo))
            {
                installDriverTimer.Stop();
                // The old handle is freed before usb is pointed at the new one.
                usb.Free();
                usb = new UsbK(deviceinfo);
                
                /*创建并启动鼠标驱动任务*/
                cancelTokenSource = new CancellationTokenSource();
                // A new CancellationTokenSource is made on the line above because the old one was
                // cancelled, and a cancelled token stays cancelled. The new task is bound to the
                // new token.
                task = new Task(MoveWork, cancelTokenSource.Token);
                task.Start();
                if (cancelTokenSource.IsCancellationRequested)
                {
                    Console.WriteLine("cancel...");
                }

                // Only key6 and the Configure5 entries are read again. Keys 1 to 5 keep the
                // settings loaded in OnStart and are not written to the device again here.
                ServiceFlag.Cfg1Key6 = INI.ReadIni("Configure1", "key6");
                ServiceFlag.Cfg5RGBMode = INI.ReadIni("Configure5", "RGBMode");
                ServiceFlag.Cfg5DPI1Color = INI.ReadIni("Configure5", "DPI1Color");
                ServiceFlag.Cfg5DPI2Color = INI.ReadIni("Configure5", "DPI2Color");
                ServiceFlag.Cfg5DPI3Color = INI.ReadIni("Configure5", "DPI3Color");
                ServiceFlag.Cfg5DPI4Color = INI.ReadIni("Configure5", "DPI4Color");
                ServiceFlag.Cfg5Rate = INI.ReadIni("Configure5", "Rate");
                ServiceFlag.Cfg5DPI1Speed = INI.ReadIni("Configure5", "DPI1Speed");
                ServiceFlag.Cfg5DPI2Speed = INI.ReadIni("Configure5", "DPI2Speed");
                ServiceFlag.Cfg5DPI3Speed = INI.ReadIni("Configure5", "DPI3Speed");
                ServiceFlag.Cfg5DPI4Speed = INI.ReadIni("Configure5", "DPI4Speed");

                // WriteLine adds its own line end after the "\n", so each value is followed by a
                // blank line in the log.
                mStreamWriter.WriteLine(ServiceFlag.Cfg1Key6 + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5RGBMode + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI1Color + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI2Color + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI3Color + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI4Color + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5Rate + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI1Speed + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI2Speed + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI3Speed + "\n");
                mStreamWriter.WriteLine(ServiceFlag.Cfg5DPI4Speed + "\n");
                /*recove data*/
                if (ServiceFlag.Cfg5Rate != "500")
                {
                    // The same rule as in OnStart applies: a stored "500" skips the rate write.
                    RecoveRate();
                }
                // Key 6 is the only key function written again after a reconnect.
                RecoveKey6Func();

                RecoveRGBMode();
                RecoveDPI1Color();
                RecoveDPI2Color();
                RecoveDPI3Color();
                RecoveDPI4Color();


                RecoveDPI1Speed();
                RecoveDPI2Speed();
                RecoveDPI3Speed();
                RecoveDPI4Speed();

                // Health checks resume only after every setting has been written back.
                MouseTimer.Start();
            }
            // The list is freed on both the found path and the not-found path.
            lst.Free();
            // Closing the writer also closes fs, so the later fs.Close has no further effect.
            mStreamWriter.Flush();
            mStreamWriter.Close();
            fs.Close();
        }

        /// <summary>
        /// Does its work only on a tick where initFlag is true. The flag is cleared at the end, so
        /// every later tick does nothing.
        /// </summary>
        private void ServiceTimer_elapsed(object sender, ElapsedEventArgs e)
        {
            if (initFlag)
            {
                // The service is started only when the controller returned by getStatus shows the
                // display name "MouseService".
                ServiceController service = getStatus();
                if (service.DisplayName == "MouseService")
                {
                    // If the status is Stopped or StartPending, the body starts the service and
                    // breaks. Otherwise the while test is false. Either way the body runs once.
                    do
                    {
                        if (getStatus().Status == ServiceControllerStatus.Stopped || getStatus().Status == ServiceControllerStatus.StartPending)
                        {
                            service.Start();
                            // WaitForStatus throws if the service does not reach Running within
                            // the 30 seconds.
                            service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));//30秒超时时间。
                            break;
                        }
                    }
                    while (getStatus().Status == ServiceControllerStatus.Stopped || getStatus().Status == ServiceControllerStatus.StartPending);
                }
            }
            initFlag = false;
        }

        /// <summary>
        /// Plays the fire key or the macro that MoveWork asked for, once, then clears the request.
        /// </summary>
        private void KeyTimer_elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps the 1 ms timer from firing again during the sleeps of a
            // playback.
            KeyTimer.Stop();
            // Six zero bytes mean no key is held. Each report sends the whole array.
            byte[] keyCode = new byte[6];
            if (GlobalVariable.isFireKeyOrMacroThread == 1)
            {
                // Speed at +0, repeat count at +2 and key at +3 of the button's slot.
                int slot = 48 - 4 * GlobalVariable.KeyAsFireKeyFlag;
                // For example, KeyAsFireKeyFlag 1 gives slot 44, so the repeat count is data[46],
                // the key is data[47] and the speed is data[44]. Flag 5 gives slot 28. Each repeat
                // sleeps twice the speed in ms, and a count of 0 sends nothing.
                for (int i = 0; i < MouseConfig.data[slot + 2]; i++)
                {
                    // data is a byte array, so each sleep lasts at most 255 ms.
                    keyCode[0] = MouseConfig.data[slot + 3];
                    vmulti_keyboard(vmulti, 0, keyCode);
                    Thread.Sleep(MouseConfig.data[slot]);
                    keyCode[0] = 0;
                    vmulti_keyboard(vmulti, 0, keyCode);
                    Thread.Sleep(MouseConfig.data[slot]);
                }
            }
            else if (GlobalVariable.isFireKeyOrMacroThread == 2)
            {
                // KeyAsMacroFlag counts from 1, so a flag of 3 plays macro[2]. A flag of 0 would
                // index -1 and throw.
                byte[] macro = MouseConfig.macro[GlobalVariable.KeyAsMacroFlag - 1];
                // Each entry is three bytes: the action (1 means down, anything else means up),
                // the key, and a delay in ms. A short tail is skipped, so a length of 7 plays two
                // entries.
                for (int i = 0; i + 2 < macro.Length; i += 3)
                {
                    // A key down takes the first free key slot, a key up frees its own.
                    int k = Array.IndexOf(keyCode, macro[i] == 1 ? (byte)0 : macro[i + 1]);
                    // Trace with nothing held: (1,4,10) finds the free slot 0 and sets it to 4,
                    // then (0,4,10) finds 4 at slot 0 and clears it. When all six slots are full,
                    // or the key being released is not held, k is -1 and the unchanged report is
                    // sent again.
                    if (k >= 0)
                        keyCode[k] = macro[i] == 1 ? macro[i + 1] : (byte)0;
                    vmulti_keyboard(vmulti, 0, keyCode);
                    // The delay follows each report, including the last one.
                    Thread.Sleep(macro[i + 2]);
                }
            }
            // The request is cleared on every run, even for a value other than 1 or 2.
            GlobalVariable.isFireKeyOrMacroThread = 0;
        }

        private void SetTimer_elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer stays stopped while this tick waits for a client, so only one pipe server
            // runs at a time.
            SetTimer.Stop();
            // A new server instance is made for each tick, and it serves exactly one client.
            NamedPipeServerStream pipeServer = new NamedPipeServerStream("PipeBELBEZO3618CServerjtec2018");
            // WaitForConnection blocks this pool thread until a client connects, with no timeout.
            pipeServer.WaitForConnection();

            try
            {
                StreamReader sr = new StreamReader(pipeServer);
                StreamWriter sw = new StreamWriter(pipeServer);
                // AutoFlush sends the greeting at once, before the server blocks in ReadLine
                // waiting for the client.
                sw.AutoFlush = true;
                sw.WriteLine("BELBEZO Server belbezo!");

                // The client must send six lines in a fixed order: the configuration, then the
                // macros for keys 1 to 5.
                string s = sr.ReadLine();
                GlobalFunc.CfgDataStringToStruct(s);

                string key1MacroData = sr.ReadLine();
                GlobalFunc.Key1MacroDataStringToStruct(key1MacroData);

                string key2MacroData = sr.ReadLine();
                GlobalFunc.Key2MacroDataStringToStruct(key2MacroData);
                
                string key3MacroData = sr.ReadLine();
                GlobalFunc.Key3MacroDataStringToStruct(key3MacroData);

                string key4MacroData = sr.ReadLine();
                GlobalFunc.Key4MacroDataStringToStruct(key4MacroData);

                string key5MacroData = sr.ReadLine();
                GlobalFunc.Key5MacroDataStringToStruct(key5MacroData);
                // The pipe is disconnected only after all six lines are handled. An IOException,
                // such as a client leaving early, skips this step and is dropped.
                pipeServer.Disconnect();
            }
            catch (System.IO.IOException)
            {

            }
            // The pipe is closed on both the success path and the IOException path.
            pipeServer.Close();
            // The next client is accepted after the next 500 ms tick.
            SetTimer.Start();
        }
    }
}
