/*
 * Each test starts the built service with settings swapped into service.ini and drives it by
 * appending reports to the device's input file or by writing over the named pipe. It then polls
 * vmulti.log or the device's output file until enough lines appear and compares them. Reports 01,
 * 02 and 04 press buttons 1 to 3, and 00 releases.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>
/// What the service does, run through the built service under mono-service. One class, so
/// that no two services run at once: they share one named pipe.
/// </summary>
public class ServiceTests
{
    const string Zeros = " 00 00 00 00 00 00 00";

    /// <summary>
    /// The mouse's first report byte followed by seven zero bytes, as vmulti.log records a relative
    /// mouse report.
    /// </summary>
    static string Mouse(string first) { return "vmulti_relative_mouse " + first + Zeros; }

    /// <summary>
    /// Modifier byte, then the key's usage id, then five zeros; a modifier of 01 is LControlKey's
    /// bit in GlobalFunc's table.
    /// </summary>
    static string Keyboard(string modifier, string key) { return "vmulti_keyboard " + modifier + " " + key + " 00 00 00 00 00"; }

    // The device's control transfers: "enter", "exit", or "register=value" for a register write.
    static string[] Writes(string[] output)
    {
        // Output lines hold RequestType, Request, wValue, wIndex and Length in hex; "40 03 0004
        // 0027 0000" becomes "0027=04", Substring(2) dropping wValue's zero high byte.
        return output.Select(l => l.Split(' ')).Select(f =>
            f[1] == "01" ? "enter" : f[1] == "02" ? "exit" : f[3] + "=" + f[2].Substring(2)).ToArray();
    }

    static string[] Wrapped(params string[] writes)
    {
        return writes.SelectMany(w => new[] { "enter", w, "exit" }).ToArray();
    }

    [Fact]
    public void RemapsButtonPressesThroughVmultiAndStops()
    {
        // key4 is the button of report 0x10, key5 that of report 0x08.
        using (var service = new RunningService("key1=Right Button", "key2=Copy", "key3=Single button",
            "Key3SingleKey=B", "key4=Volume up", "key5=Double click"))
        {
            service.Report("01", "00", "02", "00", "04", "00", "10", "00", "08", "00");
            // 18 lines: the right button gives two, and each keyboard, media or double-click
            // button gives four (press, mouse 00, release, mouse 00).
            string[] log = RunningService.WaitFor(service.VmultiLog, 18);
            // Copy shows as modifier 01 with usage 06, C in the letter table, and B as 05.
            Assert.Equal(new[]
            {
                Mouse("02"), Mouse("00"),
                Keyboard("01", "06"), Mouse("00"), Keyboard("00", "00"), Mouse("00"),
                Keyboard("00", "05"), Mouse("00"), Keyboard("00", "00"), Mouse("00"),
                "vmulti_media e9 00 00 00", Mouse("00"), "vmulti_media 00 00 00 00", Mouse("00"),
                Mouse("01"), Mouse("00"), Mouse("01"), Mouse("00"),
            }, log);
            Assert.True(service.Stop());
        }
        // HID consumer usages: B5 is the next track, B6 the previous one.
        using (var service = new RunningService("key1=Next Track", "key2=Prev Track", "key3=Next Track",
            "key4=Prev Track", "key5=Next Track"))
        {
            service.Report("01", "00", "02", "00", "04", "00", "10", "00", "08", "00");
            Assert.Equal(new[] { "b5", "00", "b6", "00", "b5", "00", "b6", "00", "b5", "00" },
                RunningService.WaitFor(service.VmultiLog, 10, "vmulti_media").Select(l => l.Split(' ')[1]));
        }
        // Started with the mouse unplugged, the service is running while it waits, and stops cleanly.
        using (var service = new RunningService())
        {
            service.Unplug();
            Thread.Sleep(2000);
            Assert.True(service.Stop());
        }
    }

    [Fact]
    public void RestoresDeviceSettings()
    {
        using (var service = new RunningService("key6=Ctrl", "RGBMode=12 Cycles", "Rate=1000",
            "DPI1Color=23", "DPI2Color=14", "DPI3Color=41", "DPI4Color=44",
            "DPI1Speed=1000", "DPI2Speed=1600", "DPI3Speed=200", "DPI4Speed=3200"))
        {
            // 33 lines are 11 writes, each wrapped in enter and exit: rate, key function and LED
            // first, then the four DPI registers once for colour and again for speed.
            Assert.Equal(Wrapped("0025=02", "0026=e2", "0027=04",
                "0021=63", "0022=35", "0023=cb", "0024=ff",
                "0021=64", "0022=37", "0023=c0", "0024=ff"),
                Writes(RunningService.WaitFor(service.DeviceOutput, 33)));
        }
    }

    [Fact]
    public void SendsNothingForRate500OrUnknownSettings()
    {
        // Rate=500, an RGBMode the service doesn't know, DPI2Color=55 and DPI3Speed=250 each drop
        // their write, leaving 7 of 11 and so 21 lines.
        using (var service = new RunningService("key6=Ctrl", "RGBMode=Disco", "Rate=500",
            "DPI1Color=23", "DPI2Color=55", "DPI3Color=41", "DPI4Color=44",
            "DPI1Speed=1000", "DPI2Speed=1600", "DPI3Speed=250", "DPI4Speed=3200"))
        {
            // An unknown colour leaves 0 behind for that level's speed to build on.
            Assert.Equal(Wrapped("0026=e2", "0021=63", "0023=cb", "0024=ff", "0021=64", "0022=07", "0024=ff"),
                Writes(RunningService.WaitFor(service.DeviceOutput, 21)));
        }
    }

    [Fact]
    public void PlaysFireKeyAndMacroOncePerPress()
    {
        using (var service = new RunningService("key1=Fire key", "Key1FireKey=A", "Key1FireSpeed=10",
            "Key1FireTimes=3", "key2=Macro", "Key2Macro=04 01 05 0a 00 05 0a 01 06 0a 00 06 0a",
            "key3=Single button special", "Key3SingleKey=LControlKey"))
        {
            // The second 01 comes with the button still down, so the fire key plays its three taps
            // only once.
            service.Report("01", "01");
            RunningService.WaitFor(service.VmultiLog, 6, "vmulti_keyboard");
            Thread.Sleep(500);
            service.Report("00", "02", "02");
            RunningService.WaitFor(service.VmultiLog, 11, "vmulti_keyboard");
            Thread.Sleep(500);
            // Button 3, "Single button special" with a modifier key: the modifier alone, then the empty report.
            service.Report("00", "04", "00");
            RunningService.WaitFor(service.VmultiLog, 13, "vmulti_keyboard");
            // A count of 0 makes WaitFor return at once with the log as it stands; fire key A is
            // usage 04, and the macro's four events give 05 and 06 down and up.
            Assert.Equal(new[]
            {
                Keyboard("00", "04"), Keyboard("00", "00"), Keyboard("00", "04"), Keyboard("00", "00"),
                Keyboard("00", "04"), Keyboard("00", "00"), Keyboard("00", "00"),
                Keyboard("00", "05"), Keyboard("00", "00"), Keyboard("00", "06"), Keyboard("00", "00"),
                Keyboard("01", "00"), Keyboard("00", "00"),
            }, RunningService.WaitFor(service.VmultiLog, 0, "vmulti_keyboard"));
        }
    }

    // Connects to the service's pipe, found as the socket that Mono makes for it under /tmp,
    // reads the greeting, sends the lines and waits until the service hangs up.
    static void SendOverPipe(DateTime since, params string[] lines)
    {
        // Polls up to 100 times, 100 ms apart, for a socket written since the given time; the pipe
        // name is the file name after the prefix.
        string socket = null;
        for (int i = 0; i < 100 && socket == null; i++, Thread.Sleep(100))
            socket = Directory.GetFiles("/tmp", "CoreFxPipe_*").FirstOrDefault(f => File.GetLastWriteTimeUtc(f) >= since);
        using (var pipe = new NamedPipeClientStream(".", Path.GetFileName(socket).Substring("CoreFxPipe_".Length), PipeDirection.InOut))
        {
            pipe.Connect(10000);
            var reader = new StreamReader(pipe);
            var writer = new StreamWriter(pipe) { AutoFlush = true, NewLine = "\n" };
            // The service speaks first with a non-empty line; the null read after the lines means
            // it has closed the connection.
            Assert.False(string.IsNullOrEmpty(reader.ReadLine()));
            foreach (string line in lines)
                writer.WriteLine(line);
            Assert.Null(reader.ReadLine());
        }
    }

    [Fact]
    public void TakesNewSettingsOverThePipe()
    {
        // One second back, so the socket made while the service starts up still passes the time
        // check.
        DateTime since = DateTime.UtcNow.AddSeconds(-1);
        using (var service = new RunningService("key3=Copy"))
        {
            // An empty first line and five 00 lines leave button 3 on Copy, as the next report
            // shows.
            SendOverPipe(since, "", "00", "00", "00", "00", "00");
            service.Report("04", "00");
            Assert.Equal(Keyboard("01", "06"), RunningService.WaitFor(service.VmultiLog, 1, "vmulti_keyboard")[0]);

            // Button 3 (function[9], data[36..39]) set to Paste.
            string function = "00 00 00 00 00 00 00 00 00 02 00 00";
            // 36 zeros, then 00 01 01 19 for data[36..39], then 8 zeros: 48 data bytes after the
            // 12 function bytes.
            string data = string.Join(" ", Enumerable.Repeat("00", 36)) + " 00 01 01 19 " + string.Join(" ", Enumerable.Repeat("00", 8));
            SendOverPipe(since, function + " " + data, "00", "00", "00", "00", "00");
            service.Report("04", "00");
            // Index 2 skips the first Copy's press and release; 19 is V in the letter table (0x04
            // + 21).
            Assert.Equal(Keyboard("01", "19"), RunningService.WaitFor(service.VmultiLog, 3, "vmulti_keyboard")[2]);
        }
    }

    [Fact]
    public void ReconnectsAndRestoresAfterReplug()
    {
        using (var service = new RunningService("key1=Right Button", "RGBMode=LED OFF"))
        {
            service.Report("01", "00");
            Assert.Equal(Mouse("02"), RunningService.WaitFor(service.VmultiLog, 1)[0]);
            service.Unplug();
            Thread.Sleep(3000);
            // service.ini changes while unplugged, so 0027=01 after replugging shows the file is
            // read again when the mouse comes back.
            service.SetIni("key1=Right Button", "RGBMode=LED always ON");
            service.Plug();
            Assert.Contains("0027=01", Writes(RunningService.WaitFor(service.DeviceOutput, 33)));
            // The service's log, a file whose name holds d: and a backslash, names the new LED
            // mode.
            Assert.Contains("LED always ON", RunningService.Lines(Path.Combine(service.Root, "d:\\MouseService.txt")));
            service.Report("01", "00");
            Assert.Equal(Mouse("02"), RunningService.WaitFor(service.VmultiLog, 3)[2]);

            // The log can't be written (a folder stands in its place): the mouse still reconnects.
            File.Delete(Path.Combine(service.Root, "d:\\MouseService.txt"));
            Directory.CreateDirectory(Path.Combine(service.Root, "d:\\MouseService.txt"));
            service.Unplug();
            Thread.Sleep(3000);
            service.Plug();
            service.Report("01", "00");
            Assert.Equal(Mouse("02"), RunningService.WaitFor(service.VmultiLog, 5)[4]);
        }
    }
}
