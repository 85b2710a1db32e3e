/*
 * Restores up to three sensor DPI registers from saved configuration strings, with one method for
 * each DPI slot. Each method matches its ServiceFlag speed string against the sixteen values "200"
 * through "3200" in steps of 200, and turns the match into a low nibble from 0x0 to 0xF. That
 * nibble is combined with the high nibble of the matching set1, set2 or set3 field. The byte is
 * then written between EnterWriteSensorRegisterMode and ExitWriteSensorRegisterMode calls that
 * share the pkt, usb and transferred members. A string outside the sixteen values sends nothing to
 * the device.
 */
using System.ServiceProcess;
using System.Net;//關於IP操作函式
using System.Net.Sockets;//關於Socket
using System.Threading;//關於Thread
using libusbK;
using MyUSBControl;
using Microsoft.VisualBasic;



namespace MouseService
{
    public partial class MouseService : ServiceBase
    {
        #region DPI 數值設定

        /// <summary>
        /// Writes the DPI1 register from ServiceFlag.Cfg5DPI1Speed. The low nibble follows the rule
        /// speed / 200 - 1, and the upper four bits come from set1. This method reads set1 but
        /// never changes it, so calling it again with the same configuration writes the same byte
        /// again.
        /// </summary>
        public void RecoveDPI1Speed()
        {
            // The starting zero is never sent. Each matched case overwrites dpi1 before the write,
            // and the default branch leaves it unused.
            byte dpi1 = 0;
            // The match is an exact, case-sensitive string comparison with no trimming or parsing,
            // so "1,000", " 800" or "800dpi" fall through to default. A null Cfg5DPI1Speed also
            // reaches default, because a C# string switch on null matches no case label and throws
            // nothing.
            switch (ServiceFlag.Cfg5DPI1Speed)
            {
                // "200" is the lowest step and maps to nibble 0x0. For example, 200 / 200 - 1 = 0.
                case "200":
                    // Every matched case enters the sensor write mode before the register write
                    // and leaves it right after. The three calls must stay in this order so that
                    // the write happens while the mode is open.
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);                   
                    // Masking with 0xF0 clears the low four bits of set1 and keeps the high four,
                    // and OR-ing then fills in the speed nibble. For example, if set1 held 0xA3,
                    // the result is (0xA3 & 0xF0) | 0x00 = 0xA0.
                    dpi1 = (byte)((set1 & 0xF0) | 0x00);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    // The mode is closed only after the register write has been issued, and not
                    // before it.
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x01);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x02);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x03);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "1000" maps to 0x04, because 1000 / 200 - 1 = 4. With set1 holding 0xA3, the
                // byte sent is 0xA4.
                case "1000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x04);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x05);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x06);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x07);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "1800" maps to 0x08, because 1800 / 200 - 1 = 8. The high nibble of set1 is
                // still carried over unchanged.
                case "1800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x08);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x09);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x0A);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x0B);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x0C);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x0D);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "3000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x0E);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "3200" is the top step and uses the largest value that fits in four bits, 0x0F.
                // Any higher speed string has no case here and writes nothing.
                case "3200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi1 = (byte)((set1 & 0xF0) | 0x0F);
                    MyUSBControl.USBCTL.Write_Bank1_DPI1_Register(pkt, usb, transferred, dpi1);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // An unmatched speed never calls the enter, write or exit functions, so the device
                // register keeps whatever value it already had.
                default:
                    break;
            }
        }

        /// <summary>
        /// Does the same job for DPI2, using ServiceFlag.Cfg5DPI2Speed, the high nibble of set2 and
        /// Write_Bank1_DPI2_Register. The sixteen speed strings map to the same nibble values as in
        /// RecoveDPI1Speed.
        /// </summary>
        public void RecoveDPI2Speed()
        {
            byte dpi2 = 0;
            // Matches exact strings just as the DPI1 switch does. Null, empty or unlisted values
            // go to default without any USB calls.
            switch (ServiceFlag.Cfg5DPI2Speed)
            {
                case "200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    // The byte keeps the upper four bits of set2 and replaces the lower four. For
                    // example, if set2 held 0x5C, the result is (0x5C & 0xF0) | 0x00 = 0x50.
                    dpi2 = (byte)((set2 & 0xF0) | 0x00);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x01);
                    // The inline argument evaluates to the same byte as dpi2, because in C# &
                    // binds more tightly than |. The expression reads as (set2 & 0xF0) | 0x01,
                    // which is 0x51 when set2 holds 0x5C.
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, (byte)(set2 & 0xF0 | 0x01));
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x02);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x03);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "1000" maps to nibble 0x04 here too, so the DPI slots share one table of speed
                // codes.
                case "1000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x04);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x05);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x06);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x07);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x08);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x09);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x0A);
                    // This inline expression also equals dpi2, namely (set2 & 0xF0) | 0x0A. For
                    // "2200" that is 2200 / 200 - 1 = 10, and with set2 holding 0x5C the byte sent
                    // is 0x5A.
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, (byte)(set2 & 0xF0 | 0x0A));
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x0B);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x0C);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x0D);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "3000" maps to 0x0E, because 3000 / 200 - 1 = 14.
                case "3000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x0E);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2); 
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "3200" gives the maximum nibble, 0x0F. With set2 holding 0x5C, the byte written
                // is 0x5F.
                case "3200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi2 = (byte)((set2 & 0xF0) | 0x0F);
                    MyUSBControl.USBCTL.Write_Bank1_DPI2_Register(pkt, usb, transferred, dpi2);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;             
                // Any speed string outside the sixteen listed values leaves the DPI2 register
                // untouched and opens no write mode.
                default:
                    break;
            }
        }

        /// <summary>
        /// Does the same job for DPI3, using ServiceFlag.Cfg5DPI3Speed, the high nibble of set3 and
        /// Write_Bank1_DPI3_Register. It follows the same enter, write, exit order and the same
        /// speed-to-nibble table as the other two methods.
        /// </summary>
        public void RecoveDPI3Speed()
        {
            byte dpi3 = 0;
            // An exact string match decides the case, and a null or unknown value falls to default
            // with no device access.
            switch (ServiceFlag.Cfg5DPI3Speed)
            {
                case "200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    // Masking keeps the top four bits of set3. For example, if set3 held 0x3F,
                    // then "200" produces (0x3F & 0xF0) | 0x00 = 0x30.
                    dpi3 = (byte)((set3 & 0xF0) | 0x00);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x01);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x02);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x03);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "1000" gives 0x04, so with set3 holding 0x3F the byte written is 0x34.
                case "1000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x04);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x05);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x06);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x07);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "1800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x08);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "2000" maps to 0x09, because 2000 / 200 - 1 = 9.
                case "2000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x09);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x0A);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2400":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x0B);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2600":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x0C);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "2800":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x0D);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                case "3000":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x0E);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // "3200" fills the nibble with 0x0F. With set3 holding 0x3F, the byte written is
                // 0x3F, which equals the starting value.
                case "3200":
                    MyUSBControl.USBCTL.EnterWriteSensorRegisterMode(pkt, usb, transferred);
                    dpi3 = (byte)((set3 & 0xF0) | 0x0F);
                    MyUSBControl.USBCTL.Write_Bank1_DPI3_Register(pkt, usb, transferred, dpi3);
                    MyUSBControl.USBCTL.ExitWriteSensorRegisterMode(pkt, usb, transferred);
                    break;
                // An unmatched DPI3 speed sends nothing and leaves set3 and the device register
                // unchanged.
                default:
                    break;
            }
        }
        #endregion
    }
}
