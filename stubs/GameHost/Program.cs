// Stand-in for the game with its script loader, a console program. It loads each dll in scripts/
// under the working folder, creates one instance of each public Script subclass, ends loading, and
// then runs each script's Tick on its Interval as game time advances. Commands come on stdin, one
// a line; notifications print as "[notify] text". An exception from a script is printed and stops
// that script, as the loader does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;

namespace GameHost
{
    internal static class Program
    {
        /// <summary>
        /// Each frame moves game time on by a fixed 10 ms, unlike the game, whose frame time
        /// follows the frame rate; "wait n" runs n/10 frames rounded up, so wait 25 runs three and
        /// wait 0 none.
        /// </summary>
        private const int FrameTime = 10;
        private static readonly List<Script> scripts = new List<Script>();
        private static int comeBackAt = -1;

        private static void Main()
        {
            var output = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            Console.SetOut(output);

            foreach (string dll in Directory.GetFiles("scripts", "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes().Where(t => t.IsPublic && !t.IsAbstract && t.IsSubclassOf(typeof(Script))))
                {
                    try
                    {
                        scripts.Add((Script)Activator.CreateInstance(type));
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.WriteLine("[error] " + type.Name + " failed to start: " + e.InnerException);
                    }
                }
            }
            Game.IsLoading = false;
            Console.WriteLine("[host] loaded " + scripts.Count + " scripts");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Run(words);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("[host] cannot read '" + line + "': " + e.Message);
                }
            }
        }

        private static void Run(string[] words)
        {
            Ped me = Game.Player.Character;
            string arg = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "wait":
                    for (int left = int.Parse(arg); left > 0; left -= FrameTime)
                    {
                        Frame();
                    }
                    break;
                case "wanted":
                    Game.Player.WantedLevel = int.Parse(arg);
                    break;
                case "grey":
                    Game.Player.StarsGreyedOut = arg == "on";
                    break;
                case "goto":
                    var place = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                    if (me.CurrentVehicle != null)
                    {
                        me.CurrentVehicle.Position = place;
                    }
                    else
                    {
                        me.Position = place;
                    }
                    break;
                case "hour":
                    Game.ClockHours = int.Parse(arg);
                    break;
                case "vehicle":
                    me.LeaveVehicle();
                    Vehicle car = World.CreateVehicle(arg, me.Position, me.Heading);
                    if (car == null)
                    {
                        throw new ArgumentException("no vehicle model " + arg);
                    }
                    me.SetIntoVehicle(car, VehicleSeat.Driver);
                    break;
                case "leave":
                    me.LeaveVehicle();
                    break;
                case "shoot":
                    if (!me.Weapons.Give(arg, 100, true, true).IsPresent)
                    {
                        throw new ArgumentException("no weapon " + arg);
                    }
                    me.lastShot = Game.GameTime;
                    break;
                case "kill":
                    Kill(arg);
                    break;
                case "die":
                    me.Kill();
                    FadeOut();
                    break;
                case "arrest":
                    Game.Player.LastArrest = Game.GameTime;
                    FadeOut();
                    break;
                case "key":
                    var key = new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), arg, true));
                    // Key down and key up reach every script back to back with no frame between
                    // them, unlike the game, where they follow the real key's press and release.
                    Raise(s => s.RaiseKey(key, true));
                    Raise(s => s.RaiseKey(key, false));
                    break;
                case "status":
                    Status();
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>One frame: the clock moves on, and each script whose interval has passed ticks.</summary>
        private static void Frame()
        {
            Game.GameTime += FrameTime;
            if (comeBackAt >= 0 && Game.GameTime >= comeBackAt)
            {
                // Back from death or arrest: alive, and the screen fades in.
                comeBackAt = -1;
                Game.Player.Character.Health = Game.Player.Character.MaxHealth;
                Game.IsScreenFadedOut = false;
            }
            Raise(s =>
            {
                if (Game.GameTime - s.LastTick >= s.Interval)
                {
                    s.LastTick = Game.GameTime;
                    s.RaiseTick();
                }
            });
        }

        private static void Raise(Action<Script> action)
        {
            foreach (Script script in scripts.ToArray())
            {
                try
                {
                    action(script);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[error] " + script.GetType().Name + " stopped: " + e);
                    scripts.Remove(script);
                }
            }
        }

        /// <summary>Death or arrest ends the wanted level, and the screen fades out.</summary>
        private static void FadeOut()
        {
            Game.Player.WantedLevel = 0;
            Game.IsScreenFadedOut = true;
            // The player comes back after 4000 ms of game time where he stood, unlike the game,
            // which respawns him at a hospital or police station.
            comeBackAt = Game.GameTime + 4000;
        }

        /// <summary>The player kills the nearest living ped of the model, or one made beside him.</summary>
        private static void Kill(string modelName)
        {
            Ped me = Game.Player.Character;
            var model = new Model(modelName);
            Ped victim = World.GetAllPeds().Where(p => p != me && p.Model == model && p.IsAlive).OrderBy(p => p.Position.DistanceTo(me.Position)).FirstOrDefault()
                ?? World.CreatePed(model, me.Position + new Vector3(2f, 0f, 0f), 0f);
            if (victim == null)
            {
                throw new ArgumentException("no ped model " + modelName);
            }
            victim.Kill();
            victim.killer = me;
        }

        private static void Status()
        {
            Ped me = Game.Player.Character;
            Entity[] entities = World.Entities.Where(e => e != me).ToArray();
            Console.WriteLine("[status] time " + Game.GameTime + ", " + entities.Length + " entities");
            Console.WriteLine("[status] player " + me.Position + " health " + me.Health + " wanted " + Game.Player.WantedLevel
                + " vehicle " + (me.CurrentVehicle?.Model.ToString() ?? "none"));
            foreach (Entity e in entities)
            {
                string where = e is Ped p && p.CurrentVehicle != null ? " in " + p.CurrentVehicle.Handle + " seat " + p.SeatIndex : "";
                string task = e is Ped ped ? " weapon " + (ped.Weapons.Current.Name ?? "none") + (ped.CurrentPedGroup != null ? " group " + ped.CurrentPedGroup : "") + " task " + ped.Task : "";
                Console.WriteLine("[status] " + e.GetType().Name.ToLowerInvariant() + " " + e.Handle + " " + e.Model + " " + e.Position + " health " + e.Health
                    + " blip " + e.CurrentBlip + task + where);
            }
        }
    }
}
