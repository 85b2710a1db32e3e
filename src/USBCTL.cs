/*
 * Every public method here is a one-line wrapper that hands Send a request code and, for register
 * writes, a register number and a value. Send fills all five setup packet fields and issues a
 * vendor control transfer. The LED methods take no value argument: each writes one fixed mode
 * constant to the LED register. As RestoresDeviceSettings in the service tests expects, each
 * register write reaches the device wrapped in its own enter and exit, so one setting costs three
 * transfers.
 */
using System;
using libusbK;

namespace MyUSBControl
{
    /// <summary>
    /// Writes the mouse's bank 1 sensor registers through vendor control transfers. A write is
    /// only taken between EnterWriteSensorRegisterMode and ExitWriteSensorRegisterMode. Each
    /// register write names the register in wIndex and carries the value in wValue.
    /// </summary>
    public static class USBCTL
    {
        // Host to device, vendor request, to the device.
        private const byte VendorWrite = 0x40;

        /// <summary>
        /// These go in bRequest; the tests' Writes helper reads 01 as enter, 02 as exit and any
        /// other request as a register write.
        /// </summary>
        private const byte EnterWriteModeRequest = 0x01;
        private const byte ExitWriteModeRequest = 0x02;
        private const byte WriteRegisterRequest = 0x03;

        /// <summary>
        /// Register numbers, sent in wIndex; the device's output shows them as a four-digit field,
        /// such as 0027 for the LED register.
        /// </summary>
        private const ushort Bank1_DPI1_Register = 0x21;
        private const ushort Bank1_DPI2_Register = 0x22;
        private const ushort Bank1_DPI3_Register = 0x23;
        private const ushort Bank1_DPI4_Register = 0x24;
        private const ushort Bank1_Rate_Fun_Register = 0x25;
        private const ushort Bank1_CPI_Key_Fun_Register = 0x26;
        private const ushort Bank1_RGB_LED_Register = 0x27;

        // The lighting modes, as written to the RGB LED register.
        private const byte RGB_LED_Close_Cycle = 0x00;
        /// <summary>
        /// Sent in wValue by the LED methods below, so RGBMode=12 Cycles in the tests shows up as
        /// 0027=04 and LED always ON as 0027=01.
        /// </summary>
        private const byte RGB_LED_Always_On = 0x01;
        private const byte RGB_LED_Breath_And_Segment_Cycle = 0x02;
        private const byte RGB_LED_Breath_And_6Color_Cycle = 0x03;
        private const byte RGB_LED_Breath_And_12Color_Cycle = 0x04;
        private const byte RGB_LED_Breath_And_768Color_Cycle = 0x05;

        /// <summary>
        /// Sends request 0x01 with wIndex and wValue both 0, which the device's output records as
        /// 40 01 0000 0000 0000.
        /// </summary>
        public static void EnterWriteSensorRegisterMode(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, EnterWriteModeRequest, 0, 0);
        }

        /// <summary>
        /// Same packet as entering but with request 0x02, closing the window that register writes
        /// need.
        /// </summary>
        public static void ExitWriteSensorRegisterMode(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, ExitWriteModeRequest, 0, 0);
        }

        /// <summary>
        /// The byte value widens to a ushort, so wValue's high byte is always 0 here; the tests
        /// drop it and compare only the low two hex digits.
        /// </summary>
        public static void Write_Bank1_DPI1_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte value)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_DPI1_Register, value);
        }

        public static void Write_Bank1_DPI2_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte value)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_DPI2_Register, value);
        }

        public static void Write_Bank1_DPI3_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte value)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_DPI3_Register, value);
        }

        public static void Write_Bank1_DPI4_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte value)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_DPI4_Register, value);
        }

        public static void Write_Bank1_Rate_Fun_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte value)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_Rate_Fun_Register, value);
        }

        public static void Write_Bank1_CPI_Key_Fun_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte value)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_CPI_Key_Fun_Register, value);
        }

        public static void Write_Bank1_RGB_LED_Close_Cycle_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_RGB_LED_Register, RGB_LED_Close_Cycle);
        }

        public static void Write_Bank1_RGB_LED_Always_On_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_RGB_LED_Register, RGB_LED_Always_On);
        }

        public static void Write_Bank1_RGB_LED_Breath_And_Segment_Cycle_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_RGB_LED_Register, RGB_LED_Breath_And_Segment_Cycle);
        }

        public static void Write_Bank1_RGB_LED_Breath_And_6Color_Cycle_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_RGB_LED_Register, RGB_LED_Breath_And_6Color_Cycle);
        }

        public static void Write_Bank1_RGB_LED_Breath_And_12Color_Cycle_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_RGB_LED_Register, RGB_LED_Breath_And_12Color_Cycle);
        }

        public static void Write_Bank1_RGB_LED_Breath_And_768Color_Cycle_Register(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred)
        {
            Send(pkt, usb, transferred, WriteRegisterRequest, Bank1_RGB_LED_Register, RGB_LED_Breath_And_768Color_Cycle);
        }

        // Fills the setup packet and sends it with no data stage.
        private static void Send(WINUSB_SETUP_PACKET pkt, UsbK usb, int transferred, byte request, ushort index, ushort value)
        {
            // pkt is a struct passed by value, so these assignments fill this call's copy and
            // leave the caller's packet as it was; setting all five fields here means nothing left
            // over in it reaches the device.
            pkt.RequestType = VendorWrite;
            pkt.Request = request;
            pkt.Value = value;
            pkt.Index = index;
            pkt.Length = 0;
            usb.ControlTransfer(pkt, null, 0, out transferred, IntPtr.Zero);
        }
    }
}
