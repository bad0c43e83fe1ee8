/*
 * Copies the host, the API library, the mod and, unless WithoutIni, an edited shipped ini into a
 * new temporary folder, then starts the host under mono with stdin and stdout redirected. A reader
 * thread queues every output line. Do only writes commands; lines leave the queue only in Status
 * and Finish, which keep them in order for Output and Notices. Finish must be the last call: it
 * quits the host, drains the queue, reads the mod's log and deletes the folder, so Log is set and
 * Notices are complete only after it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DispatchReworked.Tests
{
    /// <summary>
    /// One run of the game stand-in with the mod loaded, as a child process in a folder of its
    /// own, driven by host commands on stdin. Settings ("Section/Key=Value") change the shipped ini.
    /// </summary>
    internal sealed class GameRun
    {
        private readonly string folder;
        private readonly Process host;
        /// <summary>
        /// Fed by the output reader thread and marked complete when stdout closes, which is what
        /// lets the drain in Finish come to an end.
        /// </summary>
        private readonly BlockingCollection<string> pending = new BlockingCollection<string>();
        private readonly List<string> seen = new List<string>();

        private GameRun(string[] settings, bool withIni)
        {
            string game = GameFolder();
            // A fresh GUID-named folder keeps runs going at the same time from sharing files.
            folder = Path.Combine(Path.GetTempPath(), "dispatch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "scripts"));
            foreach (string file in new[] { "GameHost.exe", "GameApi.dll", "scripts/DispatchReworked.dll" })
            {
                File.Copy(Path.Combine(game, file), Path.Combine(folder, file));
            }
            if (withIni)
            {
                File.WriteAllLines(Path.Combine(folder, "scripts/DispatchReworked.ini"), Edit(File.ReadAllLines(Path.Combine(game, "scripts/DispatchReworked.ini")), settings));
            }
            host = Process.Start(new ProcessStartInfo("mono", "GameHost.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            host.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null)
                {
                    pending.CompleteAdding();
                }
                else
                {
                    pending.Add(e.Data);
                }
            };
            host.BeginOutputReadLine();
        }

        public static GameRun Start(params string[] settings) => new GameRun(settings, true);

        public static GameRun WithoutIni() => new GameRun(new string[0], false);

        /// <summary>Starts a run, gives it the commands and finishes it.</summary>
        public static GameRun Play(string commands, params string[] settings) => Start(settings).Do(commands).Finish();

        /// <summary>Commands separated by ';'.</summary>
        public GameRun Do(string commands)
        {
            // Each ';' becomes a newline, one host command a line, so "wanted 4;wait 5000" is two
            // commands; nothing here waits for them to run.
            host.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            host.StandardInput.Flush();
            return this;
        }

        /// <summary>Every entity but the player, one "kind handle model (x, y, z) ..." line each.</summary>
        public List<string> Status()
        {
            Do("status");
            int count = -1;
            var lines = new List<string>();
            // Lines before the header, such as notifications, go only to seen. The header gives N,
            // the entities besides the player, and N+1 lines follow with the player first: "time
            // 5000, 2 entities" reads three more.
            while (count < 0 || lines.Count < count + 1)
            {
                // False comes after 60 s with no line, or at once when the host has ended and the
                // queue is empty, and becomes a TimeoutException.
                Assert(pending.TryTake(out string line, TimeSpan.FromSeconds(60)), "the host gave no status");
                seen.Add(line);
                var header = Regex.Match(line, @"^\[status\] time \d+, (\d+) entities");
                if (header.Success)
                {
                    count = int.Parse(header.Groups[1].Value);
                }
                else if (count >= 0)
                {
                    lines.Add(line.Substring("[status] ".Length));
                }
            }
            Player = lines[0];
            return lines.Skip(1).ToList();
        }

        /// <summary>The player's line of the last status.</summary>
        public string Player { get; private set; }

        /// <summary>
        /// Repeats the commands, with a status after each round, until the condition holds or
        /// the rounds run out; returns the last status.
        /// </summary>
        public List<string> Until(string commands, Func<List<string>, bool> done, int rounds = 40)
        {
            List<string> status = Status();
            // done sees the first status before any command, so a condition that already holds
            // runs none; the last status comes back whether or not done ever held.
            for (int i = 0; i < rounds && !done(status); i++)
            {
                status = Do(commands).Status();
            }
            return status;
        }

        /// <summary>A value of the debug key's statistics notification (DebugModeOn must be set).</summary>
        public int Stat(string name)
        {
            Do("key Y").Status();
            // Last throws if no statistics notice was ever read, and a name missing from it leaves
            // an empty group that int.Parse rejects.
            string stats = Notices.Last(n => n.Contains("dispatchStage == "));
            return int.Parse(Regex.Match(stats, Regex.Escape(name) + @" == (-?\d+)").Groups[1].Value);
        }

        public bool Noticed(string text) => Notices.Any(n => n.Contains(text));

        public GameRun Finish()
        {
            host.StandardInput.WriteLine("quit");
            host.StandardInput.Close();
            // The timed wait can return before the reader thread has handled all output; the
            // untimed wait that follows waits for that too.
            Assert(host.WaitForExit(120000), "the host did not end");
            host.WaitForExit();
            // The queue is complete by now, so this takes the remaining lines and ends.
            seen.AddRange(pending.GetConsumingEnumerable());
            string log = Path.Combine(folder, "scripts/DispatchReworked.log");
            Log = File.Exists(log) ? File.ReadAllText(log) : null;
            Directory.Delete(folder, true);
            return this;
        }

        public string Log { get; private set; }

        public string Output => string.Join("\n", seen);

        public List<string> Notices => seen.Where(l => l.StartsWith("[notify] ")).Select(l => l.Substring(9)).ToList();

        /// <summary>The position in a status line.</summary>
        public static (float x, float y, float z) Position(string statusLine)
        {
            // Takes the first "(x, y, z)" triple in the line; a line without one gives empty
            // groups, and float.Parse throws.
            var m = Regex.Match(statusLine, @"\((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
            return (Number(m.Groups[1].Value), Number(m.Groups[2].Value), Number(m.Groups[3].Value));
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new TimeoutException(message);
            }
        }

        private static IEnumerable<string> Edit(string[] ini, string[] settings)
        {
            // Lines before the first header use the empty section, so they match only settings
            // written as "/Key=Value".
            string section = "";
            foreach (string line in ini)
            {
                if (line.StartsWith("["))
                {
                    section = line.Trim('[', ']');
                }
                // The key is all text before the first '=', spaces kept, so a line "Key = 1" is
                // matched only by "Section/Key =2"; case is ignored.
                string key = line.Split('=')[0];
                string change = settings.FirstOrDefault(s => s.StartsWith(section + "/" + key + "=", StringComparison.OrdinalIgnoreCase));
                // The first matching setting wins, and a setting that matches no line adds
                // nothing: "MISC/DebugModeOn=true" turns "DebugModeOn=false" under [MISC] into
                // "DebugModeOn=true".
                yield return change == null ? line : key + "=" + change.Substring(change.IndexOf('=') + 1);
            }
        }

        private static string GameFolder()
        {
            // Walks up from the test output folder until a bin/game folder holding GameHost.exe
            // turns up.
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
    }
}
