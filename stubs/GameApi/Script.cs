// Stand-in for the game's scripting library: scripts, settings files, notifications, the game
// clock and the player. The game stand-in (stubs/GameHost) drives these through the internals.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA.Math;

[assembly: InternalsVisibleTo("GameHost")]

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        /// <summary>Milliseconds of game time between two ticks; 0 ticks every frame.</summary>
        public int Interval { get; set; }

        internal int LastTick;

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

        internal void RaiseKey(KeyEventArgs e, bool down) => (down ? KeyDown : KeyUp)?.Invoke(this, e);
    }

    public sealed class ScriptSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads an ini file; a missing file gives empty settings.</summary>
        public static ScriptSettings Load(string path)
        {
            var settings = new ScriptSettings();
            if (!File.Exists(path))
            {
                return settings;
            }
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                }
                else if (line.Contains("=") && !line.StartsWith(";"))
                {
                    int eq = line.IndexOf('=');
                    settings.values[section + "]" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return settings;
        }

        /// <summary>The value of a key, or the default when the key is missing or does not parse.</summary>
        public T GetValue<T>(string section, string key, T defaultValue)
        {
            if (!values.TryGetValue(section + "]" + key, out string text))
            {
                return defaultValue;
            }
            try
            {
                if (typeof(T).IsEnum)
                {
                    return (T)Enum.Parse(typeof(T), text, true);
                }
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                return defaultValue;
            }
        }
    }

    public static class UI
    {
        /// <summary>
        /// The message goes to the console as plain text instead of appearing in the game's
        /// on-screen feed.
        /// </summary>
        public static void Notify(string message) => Console.WriteLine("[notify] " + message);
    }

    public static class Game
    {
        public static int GameTime { get; internal set; }
        public static bool IsLoading { get; internal set; } = true;
        public static bool IsScreenFadedOut { get; internal set; }
        public static int MaxWantedLevel { get; set; } = 5;
        public static Player Player { get; } = new Player();
        internal static int ClockHours = 12;
    }

    public sealed class Player
    {
        private int wantedLevel;

        internal Player()
        {
            Character = new Ped(new Model("player_zero"), Vector3.Zero, 0f) { IsPersistent = true };
            Character.CurrentPedGroup = new PedGroup();
        }

        public Ped Character { get; }
        public bool IsAlive => Character.IsAlive;
        public bool IgnoredByPolice { get; set; }
        internal bool StarsGreyedOut;
        internal int LastArrest = -1;

        public int WantedLevel
        {
            get => wantedLevel;
            set => wantedLevel = System.Math.Max(0, System.Math.Min(value, Game.MaxWantedLevel));
        }

        /// <summary>The player aims at an entity while shooting with it in clear sight.</summary>
        public bool IsTargetting(Entity entity) => Character.IsShooting && !World.Raycast(Character.Position, entity.Position, IntersectOptions.Map).DitHitAnything;
    }
}
