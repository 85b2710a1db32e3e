using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// The built service under mono-service in a temp layout: bin/ holds the exe and the native
/// stand-ins, service.ini lies beside bin/, mouse/ holds the stand-in mouse's folder and
/// vmulti.log gets the reports sent through vmulti.
/// </summary>
sealed class RunningService : IDisposable
{
    static readonly string Built = typeof(RunningService).Assembly
        .GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ServiceBin").Value;

    public readonly string Root = Path.Combine(Path.GetTempPath(), "mouseservice-" + Guid.NewGuid().ToString("N"));
    readonly Process process;

    public string Ini { get { return Path.Combine(Root, "service.ini"); } }
    public string Device { get { return Path.Combine(Root, "mouse", "0946_2543"); } }
    public string VmultiLog { get { return Path.Combine(Root, "vmulti.log"); } }
    public string DeviceOutput { get { return Path.Combine(Device, "output"); } }

    /// <summary>Starts the service with the shipped service.ini, less the settings given.</summary>
    public RunningService(params string[] settings)
    {
        string bin = Path.Combine(Root, "bin");
        Directory.CreateDirectory(bin);
        Directory.CreateDirectory(Path.Combine(Root, "mouse"));
        foreach (string file in new[] { "MouseService.exe", "libvmultiDLL.so", "libkernel32.so" })
            File.Copy(Path.Combine(Built, file), Path.Combine(bin, file));
        SetIni(settings);
        Plug();
        var start = new ProcessStartInfo("mono-service", "-l:" + Root + "/lock --no-daemon " + bin + "/MouseService.exe")
        {
            UseShellExecute = false
        };
        start.EnvironmentVariables["USBK_STUB_DIR"] = Path.Combine(Root, "mouse");
        start.EnvironmentVariables["VMULTI_LOG"] = VmultiLog;
        process = Process.Start(start);
    }

    /// <summary>Writes the shipped service.ini with each "key=value" given in place of its key's line.</summary>
    public void SetIni(params string[] settings)
    {
        string ini = File.ReadAllText(Path.Combine(Built, "../service.ini"));
        foreach (string setting in settings)
        {
            string key = setting.Substring(0, setting.IndexOf('='));
            ini = Regex.Replace(ini, "^" + key + "=.*$", setting, RegexOptions.Multiline);
        }
        File.WriteAllText(Ini, ini);
    }

    public void Plug()
    {
        Directory.CreateDirectory(Device);
    }

    public void Unplug()
    {
        Directory.Delete(Device, true);
    }

    /// <summary>Sends mouse reports: each a first byte in hex, the other seven bytes zero.</summary>
    public void Report(params string[] firstBytes)
    {
        foreach (string b in firstBytes)
            File.AppendAllText(Path.Combine(Device, "input"), b + " 00 00 00 00 00 00 00\n");
    }

    public static string[] Lines(string file)
    {
        return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
    }

    /// <summary>Waits up to 15 s until the file holds at least count lines that match.</summary>
    public static string[] WaitFor(string file, int count, string match = "")
    {
        for (int i = 0; ; i++)
        {
            string[] lines = Lines(file).Where(l => l.StartsWith(match)).ToArray();
            if (lines.Length >= count || i == 150)
                return lines;
            Thread.Sleep(100);
        }
    }

    /// <summary>Stops the service as the README says: kill the pid in its lock file. True if it ended cleanly.</summary>
    public bool Stop()
    {
        Process.Start("kill", File.ReadAllText(Path.Combine(Root, "lock")).Trim()).WaitForExit();
        return process.WaitForExit(10000) && process.ExitCode == 0;
    }

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill();
        process.WaitForExit(5000);
        Directory.Delete(Root, true);
    }
}
