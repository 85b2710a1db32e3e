/*
 * Calls GlobalFunc directly and checks what it leaves in the static MouseConfig, so each test sets
 * or overwrites the state it then reads.
 */
using MouseService;
using Xunit;

/// <summary>
/// The parsing rules behind the service, beyond the one path each service test takes.
/// </summary>
public class GlobalFuncTests
{
    [Fact]
    public void PCKeyToUSBKeyGivesUsageIdsModifierBitsOrZero()
    {
        // Letters count up from 0x04, so Z is 0x04 + 25 = 0x1D; D0 is added apart from D1 to D9,
        // which start at 0x1E.
        Assert.Equal(0x1D, GlobalFunc.PCKeyToUSBKey("Z"));
        Assert.Equal(0x27, GlobalFunc.PCKeyToUSBKey("D0"));
        Assert.Equal(0x1E, GlobalFunc.PCKeyToUSBKey("D1"));
        Assert.Equal(0x45, GlobalFunc.PCKeyToUSBKey("F12"));
        Assert.Equal(0x28, GlobalFunc.PCKeyToUSBKey("Return"));
        Assert.Equal(0x02, GlobalFunc.PCKeyToUSBKey("LShiftKey"));
        Assert.Equal(0x80, GlobalFunc.PCKeyToUSBKey("RWin"));
        Assert.Equal(0, GlobalFunc.PCKeyToUSBKey("NoSuchKey"));
        Assert.Equal(0, GlobalFunc.PCKeyToUSBKey(""));
        Assert.Equal(0, GlobalFunc.PCKeyToUSBKey(null));
    }

    [Fact]
    public void MacroStringKeepsWholeEventsAndEmptyStringKeepsTable()
    {
        // Count 3, but only seven bytes follow it: (8 - 1) / 3 = 2 whole events, so the trailing
        // 01 is dropped.
        GlobalFunc.Key5MacroDataStringToStruct("03 01 05 0a 00 05 0a 01");
        Assert.Equal(new byte[] { 1, 5, 10, 0, 5, 10 }, MouseConfig.macro[4]);
        GlobalFunc.Key5MacroDataStringToStruct("");
        Assert.Equal(6, MouseConfig.macro[4].Length);
        GlobalFunc.Key5MacroDataStringToStruct("00");
        Assert.Empty(MouseConfig.macro[4]);
    }

    [Fact]
    public void CfgLineSetsOnlyTheWholeBytesItHolds()
    {
        MouseConfig.data[0] = 0x55;
        MouseConfig.data[1] = 0x66;
        // The lone 8 after 7f has no second digit, so parsing stops there and data[1] keeps 0x66.
        GlobalFunc.CfgDataStringToStruct("01 02 03 04 05 06 07 08 09 0a 0b 0c 7f 8");
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, MouseConfig.function);
        Assert.Equal(0x7F, MouseConfig.data[0]);
        Assert.Equal(0x66, MouseConfig.data[1]);
    }
}
