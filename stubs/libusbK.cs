// Stand-in for the libusbK .NET binding, which needs the libusbK driver and a real mouse.
// Only the members the service calls are here. The far end is a plain stand-in mouse: a folder
// named VID_PID in hex (0946_2543) under the folder that USBK_STUB_DIR names. The mouse is
// plugged in while that folder exists. ReadPipe takes one report a line (8 bytes in hex) from
// the file "input" there; each ControlTransfer appends its setup packet and data bytes in hex
// to the file "output" there. No variable or no folder: no mouse.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace libusbK
{
    public enum KLST_FLAG
    {
        NONE = 0
    }

    public enum PipePolicyType
    {
        PIPE_TRANSFER_TIMEOUT = 0x03
    }

    public struct KLST_DEVINFO_HANDLE
    {
        public string DevicePath;
    }

    public struct WINUSB_SETUP_PACKET
    {
        public byte RequestType;
        public byte Request;
        public ushort Value;
        public ushort Index;
        public ushort Length;
    }

    public class LstK
    {
        public LstK(KLST_FLAG flags)
        {
        }

        public bool FindByVidPid(int vid, int pid, out KLST_DEVINFO_HANDLE deviceInfo)
        {
            string root = Environment.GetEnvironmentVariable("USBK_STUB_DIR");
            deviceInfo = new KLST_DEVINFO_HANDLE();
            if (string.IsNullOrEmpty(root))
                return false;
            deviceInfo.DevicePath = Path.Combine(root, string.Format("{0:X4}_{1:X4}", vid, pid));
            return Directory.Exists(deviceInfo.DevicePath);
        }

        public bool Free()
        {
            return true;
        }
    }

    public class UsbK
    {
        private readonly string devicePath;
        private long readOffset;
        private int timeout;

        public UsbK(KLST_DEVINFO_HANDLE deviceInfo)
        {
            devicePath = deviceInfo.DevicePath;
        }

        public bool SetPipePolicy(byte pipeId, int policyType, int valueLength, Array value)
        {
            if (policyType == (int)PipePolicyType.PIPE_TRANSFER_TIMEOUT)
                timeout = (int)value.GetValue(0);
            return true;
        }

        public bool ReadPipe(byte pipeId, Array buffer, int bufferLength, out int lengthTransferred, IntPtr overlapped)
        {
            lengthTransferred = 0;
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
            do
            {
                string line = NextLine();
                if (line != null)
                {
                    string hex = line.Replace(" ", "").Trim();
                    for (int i = 0; i < bufferLength && 2 * i + 1 < hex.Length; i++)
                    {
                        buffer.SetValue(Convert.ToByte(hex.Substring(2 * i, 2), 16), i);
                        lengthTransferred++;
                    }
                    return true;
                }
                Thread.Sleep(10);
            }
            // A timeout of 0 waits for as long as the mouse is plugged in.
            while (timeout == 0 ? Directory.Exists(devicePath) : DateTime.UtcNow < end);
            return false;
        }

        public bool ControlTransfer(WINUSB_SETUP_PACKET setupPacket, Array buffer, int bufferLength, out int lengthTransferred, IntPtr overlapped)
        {
            lengthTransferred = 0;
            if (!Directory.Exists(devicePath))
                return false;
            var line = new StringBuilder(string.Format("{0:x2} {1:x2} {2:x4} {3:x4} {4:x4}",
                setupPacket.RequestType, setupPacket.Request, setupPacket.Value, setupPacket.Index, setupPacket.Length));
            for (int i = 0; buffer != null && i < bufferLength; i++)
                line.AppendFormat(" {0:x2}", buffer.GetValue(i));
            File.AppendAllText(Path.Combine(devicePath, "output"), line + "\n");
            lengthTransferred = bufferLength;
            return true;
        }

        public bool GetCurrentFrameNumber(out int frameNumber)
        {
            frameNumber = Environment.TickCount;
            return Directory.Exists(devicePath);
        }

        // Nothing to release: the stand-in opens its files for each call.
        public bool Free()
        {
            return true;
        }

        // The next whole line of the input file after the last one read, or null.
        private string NextLine()
        {
            try
            {
                using (var fs = new FileStream(Path.Combine(devicePath, "input"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    fs.Seek(readOffset, SeekOrigin.Begin);
                    var line = new StringBuilder();
                    int b;
                    while ((b = fs.ReadByte()) >= 0)
                    {
                        if (b == '\n')
                        {
                            readOffset = fs.Position;
                            return line.ToString();
                        }
                        line.Append((char)b);
                    }
                }
            }
            catch (IOException)
            {
            }
            return null;
        }
    }
}
