// Collection fixture of the program tests: sets the environment the program needs and runs the panel
// stand-in (stubs/PanelStandIn) on 127.0.0.1:80 for the whole test run, recording its output lines.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConfigCentral.Tests
{
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<StandIn> { }

    public class StandIn : IDisposable
    {
        static readonly List<string> lines = new List<string>();
        readonly Process process;
        // Scratch directory of the stand-ins' PATH links and logs, removed with the stand-in.
        readonly string links;

        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(d, "stubs"))) d = Path.GetDirectoryName(d.TrimEnd('/'));
            return d;
        }

        public StandIn()
        {
            // Principal broadcasts discovery on every interface: keep the program off real networks.
            if (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                throw new InvalidOperationException("run the program tests in a loopback-only namespace: unshare -n bash -c 'ip link set lo up; ...'");
            string stubs = Path.Combine(Root, "stubs"), exe = Path.Combine(stubs, "PanelStandIn/bin/Debug/net48/PanelStandIn.exe");
            if (!File.Exists(exe)) throw new FileNotFoundException("build the stand-in first: dotnet build stubs/PanelStandIn/PanelStandIn.csproj", exe);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(stubs, "registry"));
            // The URL opener and the control panel stand-ins, under the names Mono runs them by (see their files).
            links = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cc-links-" + Guid.NewGuid())).FullName;
            Directory.CreateDirectory(Path.Combine(links, "http:"));
            foreach (string[] l in new[] { new[] { "url-opener.sh", "http:/127.0.0.1" }, new[] { "url-opener.sh", "http:/127.0.0.1:80" }, new[] { "control-panel.sh", "control.exe" } })
                Process.Start(new ProcessStartInfo("ln", "-s \"" + Path.Combine(stubs, l[0]) + "\" \"" + Path.Combine(links, l[1]) + "\"") { UseShellExecute = false }).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", links + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("URL_OPENER_LOG", UrlOpenerLog = Path.Combine(links, "url-opener.log"));
            Environment.SetEnvironmentVariable("CONTROL_PANEL_LOG", ControlPanelLog = Path.Combine(links, "control-panel.log"));
            process = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" --ip 127.0.0.1 --port 80 --data stubs/PanelStandIn/data")
                { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add("ERR " + e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (WaitForLine("LISTEN", 20) == null)
                throw new Exception("panel stand-in did not start: " + string.Join("\n", Lines));
        }

        /// <summary>Where the URL opener and the control panel stand-ins append each URL or argument line.</summary>
        public static string UrlOpenerLog, ControlPanelLog;

        /// <summary>Whether a stand-in's log file holds the line (waits for it up to the timeout).</summary>
        public static bool WaitForLogLine(string log, string line, int timeoutSeconds = 10) =>
            Ui.WaitUntil(() => File.Exists(log) && File.ReadAllLines(log).Contains(line), timeoutSeconds);

        /// <summary>A second panel on ip:80, from a copy of the stand-in's data that edit changes (by file name);
        /// it answers until disposed.</summary>
        public static IDisposable Variant(string ip, Action<Dictionary<string, JObject>> edit)
        {
            string data = Path.Combine(Root, "stubs/PanelStandIn/data"), dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cc-panel-" + Guid.NewGuid())).FullName;
            var files = Directory.GetFiles(data, "*.json").ToDictionary(Path.GetFileName, f => JObject.Parse(File.ReadAllText(f)));
            edit(files);
            foreach (var f in files) File.WriteAllText(Path.Combine(dir, f.Key), f.Value.ToString());
            var listening = new ManualResetEventSlim();
            var p = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Root, "stubs/PanelStandIn/bin/Debug/net48/PanelStandIn.exe") + "\" --ip " + ip + " --port 80 --data \"" + dir + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true } };
            p.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("LISTEN")) listening.Set(); };
            p.Start();
            p.BeginOutputReadLine();
            if (!listening.Wait(TimeSpan.FromSeconds(20))) throw new Exception("panel variant did not start");
            return new Stop(() => { p.Kill(); p.WaitForExit(5000); Directory.Delete(dir, true); });
        }

        class Stop : IDisposable
        {
            readonly Action stop;
            public Stop(Action stop) { this.stop = stop; }
            public void Dispose() => stop();
        }

        public static List<string> Lines { get { lock (lines) return lines.ToList(); } }

        public static void ClearLog() { lock (lines) lines.Clear(); }

        /// <summary>The first output line (since ClearLog) containing s, e.g. "RX 02"; null after the timeout.</summary>
        public static string WaitForLine(string s, int timeoutSeconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            do
            {
                string l = Lines.FirstOrDefault(x => x.Contains(s));
                if (l != null) return l;
                Thread.Sleep(50);
            } while (DateTime.Now < end);
            return null;
        }

        public void Dispose()
        {
            try { process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
            Directory.Delete(links, true);
        }
    }
}
