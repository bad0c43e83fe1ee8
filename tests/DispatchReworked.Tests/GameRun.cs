using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DispatchReworked.Tests
{
    /// <summary>
    /// One run of the game stand-in with the mod loaded, in a folder of its own, with a scenario
    /// of host commands on stdin and, where given, settings changed in the shipped ini.
    /// </summary>
    internal sealed class GameRun
    {
        public string Output;
        public string Log;

        public IEnumerable<string> Notices => Lines("[notify] ");

        /// <summary>Settings are "Section/Key=Value"; a null ini removes the file.</summary>
        public static GameRun Start(string scenario, params string[] settings) => Start(scenario, settings, false);

        public static GameRun WithoutIni(string scenario) => Start(scenario, new string[0], true);

        private static GameRun Start(string scenario, string[] settings, bool removeIni)
        {
            string game = GameFolder();
            string folder = Path.Combine(Path.GetTempPath(), "dispatch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "scripts"));
            foreach (string file in new[] { "GameHost.exe", "GameApi.dll", "scripts/DispatchReworked.dll" })
            {
                File.Copy(Path.Combine(game, file), Path.Combine(folder, file));
            }
            if (!removeIni)
            {
                File.WriteAllLines(Path.Combine(folder, "scripts/DispatchReworked.ini"), Edit(File.ReadAllLines(Path.Combine(game, "scripts/DispatchReworked.ini")), settings));
            }

            var start = new ProcessStartInfo("mono", "GameHost.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write(scenario.Replace(";", "\n") + "\nquit\n");
                host.StandardInput.Close();
                var run = new GameRun { Output = host.StandardOutput.ReadToEnd() };
                host.WaitForExit();
                string log = Path.Combine(folder, "scripts/DispatchReworked.log");
                run.Log = File.Exists(log) ? File.ReadAllText(log) : null;
                Directory.Delete(folder, true);
                return run;
            }
        }

        private static IEnumerable<string> Edit(string[] ini, string[] settings)
        {
            string section = "";
            foreach (string line in ini)
            {
                if (line.StartsWith("["))
                {
                    section = line.Trim('[', ']');
                }
                string key = line.Split('=')[0];
                string change = settings.FirstOrDefault(s => s.StartsWith(section + "/" + key + "=", StringComparison.OrdinalIgnoreCase));
                yield return change == null ? line : key + "=" + change.Substring(change.IndexOf('=') + 1);
            }
        }

        private static string GameFolder()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string game = Path.Combine(dir.FullName, "bin", "game");
                if (File.Exists(Path.Combine(game, "GameHost.exe")))
                {
                    return game;
                }
            }
            throw new DirectoryNotFoundException("bin/game with GameHost.exe: build stubs/GameHost first");
        }

        public IEnumerable<string> Lines(string prefix) => Output.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).TrimEnd('\r'));

        /// <summary>The "[status]" lines of the status command given at the given place in the scenario (0 first).</summary>
        public List<string> Status(int index = 0)
        {
            var blocks = Regex.Split(Output, @"(?=\[status\] time )").Where(b => b.StartsWith("[status] time ")).ToList();
            return blocks[index].Split('\n').Where(l => l.StartsWith("[status] ")).Select(l => l.Substring(9).TrimEnd('\r')).ToList();
        }
    }
}
