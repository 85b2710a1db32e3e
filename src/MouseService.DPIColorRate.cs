/*
 * Restores saved sensor settings to the mouse over USB. Four methods rebuild the high nibble of
 * the set1 to set4 register bytes from stored two-digit color codes, and a fifth writes a rate
 * value chosen from a stored rate string. Every write goes through USBCTL with the class fields
 * pkt, usb and transferred, and sits between EnterWriteSensorRegisterMode and
 * ExitWriteSensorRegisterMode. Each color method keeps the low four bits of its set field, adds
 * the new high nibble, writes the byte and stores it back, so a later call starts from the written
 * value. The color methods touch separate fields and registers, so they do not depend on each
 * other's order.
 */
namespace MouseService
{
	using libusbK;
	using MyUSBControl;
	using System.ServiceProcess;
	
	public partial class MouseService : ServiceBase
	{
		/// <summary>
		/// Maps ServiceFlag.Cfg5DPI1Color, a code of two digits each from 1 to 4, to a high nibble
		/// of ((first-1)*4 + (second-1)) * 0x10. It adds that to the low nibble of set1 and writes
		/// the sum to the bank 1 DPI1 register. Example: set1 = 0x3A with code "23" gives (1*4+2) =
		/// 6, so 0x60 + 0x0A = 0x6A is written and kept in set1.
		/// </summary>
		public void RecoveDPI1Color()
		{
			// Stays 0 unless a case matches. A code outside "11" to "44", or null, makes no USB
			// call, yet the final assignment still sets set1 to 0.
			byte item = 0;
			
			// The sixteen cases cover every pairing of the digits 1 to 4. They differ only in the
			// constant added, which rises by 0x10 from one listed case to the next.
			switch (ServiceFlag.Cfg5DPI1Color)
			{
			case "11":
				// The enter call always comes before the register write and the exit call always
				// follows it, so no case returns with an enter call left unmatched by an exit.
				// pkt, usb and transferred are passed unchanged to all three calls.
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Masking with 0xf keeps only the low four bits of the stored byte and drops the
				// old high nibble before the new one is added. With set1 = 0xF7 this yields 0x07,
				// so code "11" writes 0x07.
				item = (byte) ((this.set1 & 0xf) + 0);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "12":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x10);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "13":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x20);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "14":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x30);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "21":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "21" starts the second group of four: (1*4+0) = 4, so 0x40 is added.
				item = (byte) ((this.set1 & 0xf) + 0x40);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "22":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// The decimal 80 is 0x50, the sixth step of the 0x10 sequence. The decimal
				// literals 160 and 240 further down are likewise 0xA0 and 0xF0.
				item = (byte) ((this.set1 & 0xf) + 80);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "23":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x60);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "24":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x70);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "31":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x80);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "32":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0x90);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "33":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 160);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "34":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0xb0);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "41":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "41": (3*4+0) = 12, so 0xC0 is added. With set1 = 0x05 the register
				// receives 0xC5.
				item = (byte) ((this.set1 & 0xf) + 0xc0);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "42":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0xd0);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "43":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set1 & 0xf) + 0xe0);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "44":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "44" gives the largest constant, 240 (0xF0). Adding at most 0x0F keeps the
				// sum at or below 0xFF, so the byte cast never cuts off bits.
				item = (byte) ((this.set1 & 0xf) + 240);
				USBCTL.Write_Bank1_DPI1_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			}
			
			// Stores the byte just sent so the next call masks from it. When no case matched, this
			// assigns 0.
			this.set1 = item;
		}
		
		/// <summary>
		/// Applies the same mapping as RecoveDPI1Color to Cfg5DPI2Color, set2 and the bank 1 DPI2
		/// register. Example: set2 = 0x45 with code "41" gives (3*4+0) = 12, so 0xC0 + 0x05 = 0xC5
		/// is written and saved in set2.
		/// </summary>
		public void RecoveDPI2Color()
		{
			// The default of 0 means an unmatched or null Cfg5DPI2Color skips the write and resets
			// set2 to 0.
			byte item = 0;
			
			switch (ServiceFlag.Cfg5DPI2Color)
			{
			case "11":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "11" adds nothing, so only the low nibble of set2 survives: set2 = 0x9B
				// writes 0x0B.
				item = (byte) ((this.set2 & 0xf) + 0);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "12":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "12" gives (0*4+1) = 1, so 0x10 is added, and set2 = 0x2C becomes 0x1C.
				item = (byte) ((this.set2 & 0xf) + 0x10);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "13":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x20);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "14":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x30);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "21":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x40);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "22":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// The decimal 80 equals 0x50 and sits between 0x40 for "21" and 0x60 for "23".
				item = (byte) ((this.set2 & 0xf) + 80);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "23":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x60);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "24":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x70);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "31":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x80);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "32":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0x90);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "33":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// The decimal 160 is 0xA0, matching code "33": (2*4+2) = 10.
				item = (byte) ((this.set2 & 0xf) + 160);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "34":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0xb0);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "41":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0xc0);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "42":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0xd0);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "43":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 0xe0);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "44":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set2 & 0xf) + 240);
				USBCTL.Write_Bank1_DPI2_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			}
			
			// Leaves set2 equal to what was written, or 0 when nothing was written.
			this.set2 = item;
		}
		
		/// <summary>
		/// Repeats the mapping a third time for Cfg5DPI3Color, reading and updating set3 and
		/// writing to the bank 1 DPI3 register. Example: set3 = 0x12 with code "34" gives (2*4+3) =
		/// 11, so 0xB0 + 0x02 = 0xB2.
		/// </summary>
		public void RecoveDPI3Color()
		{
			byte item = 0;
			
			// The switch compares whole strings by value, so a code with spaces, other digits or a
			// different length matches no case and nothing is written.
			switch (ServiceFlag.Cfg5DPI3Color)
			{
			case "11":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "12":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x10);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "13":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x20);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "14":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x30);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "21":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x40);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "22":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 80);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "23":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "23": (1*4+2) = 6, so 0x60 is added. With set3 = 0x0E the write is 0x6E.
				item = (byte) ((this.set3 & 0xf) + 0x60);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "24":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x70);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "31":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x80);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "32":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0x90);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "33":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// The decimal 160 is 0xA0, the constant for "33".
				item = (byte) ((this.set3 & 0xf) + 160);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "34":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0xb0);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "41":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0xc0);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "42":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0xd0);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "43":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 0xe0);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "44":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set3 & 0xf) + 240);
				USBCTL.Write_Bank1_DPI3_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			}
			
			// Saves the written byte into set3, or 0 when no case matched.
			this.set3 = item;
		}
		
		/// <summary>
		/// Repeats the mapping a fourth time for Cfg5DPI4Color, set4 and the bank 1 DPI4 register.
		/// Example: set4 = 0x00 with code "14" gives (0*4+3) = 3, so 0x30 is written.
		/// </summary>
		public void RecoveDPI4Color()
		{
			byte item = 0;
			
			// As in the other three methods, only the sixteen exact strings "11" to "44" lead to a
			// USB write.
			switch (ServiceFlag.Cfg5DPI4Color)
			{
			case "11":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "12":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x10);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "13":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x20);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "14":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x30);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "21":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x40);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "22":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 80);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "23":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x60);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "24":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x70);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "31":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Code "31": (2*4+0) = 8, so 0x80 is added. With set4 = 0xF3 the result is 0x83,
				// because the old high nibble 0xF was masked away.
				item = (byte) ((this.set4 & 0xf) + 0x80);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "32":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0x90);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "33":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 160);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "34":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0xb0);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "41":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0xc0);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "42":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0xd0);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "43":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				item = (byte) ((this.set4 & 0xf) + 0xe0);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			
			case "44":
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// The decimal 240 is 0xF0, for code "44". With a set4 low nibble of 0x0F the sum
				// is 0xFF, the largest value this method can write.
				item = (byte) ((this.set4 & 0xf) + 240);
				USBCTL.Write_Bank1_DPI4_Register(this.pkt, this.usb, this.transferred, item);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				break;
			}
			
			// Keeps set4 in step with the register value just sent, or sets it to 0 if the code
			// matched nothing.
			this.set4 = item;
		}
		
		/// <summary>
		/// Writes one of three fixed values to the bank 1 rate register according to Cfg5Rate:
		/// "125" sends 194, "250" sends 130 and "1000" sends 2. Any other string, null included,
		/// skips the USB calls entirely. Unlike the color methods, it updates no field.
		/// </summary>
		public void RecoveRate()
		{
			// Cfg5Rate is read once into a local, so all three comparisons test the same value.
			string str = ServiceFlag.Cfg5Rate;
		
			if (str == "125")
			{
				// As in the color methods, the single register write sits between entering and
				// leaving sensor write mode.
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// 194 is 0xC2. The three values sent by this method are 0xC2, 0x82 and 0x02.
				USBCTL.Write_Bank1_Rate_Fun_Register(this.pkt, this.usb, this.transferred, 194);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
			}
			else if (str == "250")
			{
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				USBCTL.Write_Bank1_Rate_Fun_Register(this.pkt, this.usb, this.transferred, 130);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
			}
			else if (str == "1000")
			{
				USBCTL.EnterWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
				// Only the exact string "1000" reaches this branch. A value such as "500", or
				// "1000" with a trailing space, falls through and sends nothing.
				USBCTL.Write_Bank1_Rate_Fun_Register(this.pkt, this.usb, this.transferred, 2);
				USBCTL.ExitWriteSensorRegisterMode(this.pkt, this.usb, this.transferred);
			}
		}
	}
}
