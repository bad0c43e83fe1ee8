/*
 * Checks unit upkeep: dead and distant units are dropped, blips are restyled, and units are tasked
 * to chase, fight, search or fly a helicopter mission. When the stars go, units stand down, flee
 * or wander, and death or arrest clears them all. Status lines are split on spaces: word 1 is the
 * handle and word 2 the model. Handles found in one status are matched in a later one. MakeRoom
 * sends the player away and back, so new units arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DispatchReworked.Tests
{
    public class UpkeepTests
    {
        /// <summary>Away and back: the units left behind despawn, and new ones come.</summary>
        internal const string MakeRoom = "goto 1500 0 0;wait 5000;goto 0 0 0;wait 5000";

        [Fact]
        public void KilledAndFarUnitsAreDroppedAndBlipsRestyled()
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            run.Until(MakeRoom, s => s.Any(IsSniper));
            // Sent as police snipers, restyled as federal ones at stage 4.
            var status = run.Do("wait 500").Status();
            Assert.Contains(status, l => l.Contains(" blip 432/53 \"Federal Sniper\" "));

            // The sniper's model is used for the kill command, which takes a model rather than a
            // handle, so living peds of that model are remembered by handle to find which of them
            // died.
            string model = status.First(IsSniper).Split(' ')[2];
            var alive = status.Where(l => l.Split(' ')[2] == model && !l.Contains(" health 0 ")).Select(Handle).ToList();
            // Exactly one of the remembered snipers may turn up dead, and its blip must be gone.
            var dead = run.Do("kill " + model + ";wait 1000").Status().Where(l => alive.Contains(Handle(l)) && l.Contains(" health 0 ")).ToList();
            Assert.Single(dead);
            Assert.Contains(" blip none ", dead[0]);

            // Handles of the living peds are taken once the first one appears. After ten seconds
            // at y -2600, none of those handles may remain in the status, which shows that far
            // units were dropped.
            var units = run.Until("wait 5000", s => s.Any(l => l.StartsWith("ped") && !l.Contains(" health 0 "))).Where(l => !l.Contains(" health 0 ")).Select(Handle).ToList();
            var later = run.Do("goto 0 -2600 0;wait 10000").Status();
            run.Finish();
            Assert.NotEmpty(units);
            Assert.DoesNotContain(later, l => units.Contains(Handle(l)));
        }

        [Fact]
        public void HighAboveTheParkNearUnitsStay()
        {
            GameRun run = GameRun.Start().Do("goto 0 5500 0;wanted 4");
            string car = run.Until("wait 5000", s => s.Any(l => l.StartsWith("vehicle"))).First(l => l.StartsWith("vehicle"));
            var (x, y, _) = GameRun.Position(car);
            // 160 above the park, 80 from the car across the block beside its road, which hides it.
            if (y % 100 == 0)
            {
                y += 80;
            }
            else
            {
                x += 80;
            }
            // The player stands 160 up, beside the road rather than on it, and waits eight
            // seconds. The car's handle must still be present.
            var status = run.Do(FormattableString.Invariant($"goto {x} {y} 160;wait 8000")).Status();
            run.Finish();

            Assert.Contains(status, l => Handle(l) == Handle(car));
        }

        [Fact]
        public void UnitsChaseAndAttackWhileWantedAndStandDownAfter()
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            run.Until(MakeRoom, s => s.Any(IsSniper) && s.Any(l => l.Contains(" task VehicleChase(player) in ")));
            // Units are first tasked at the task pass after the one they came in.
            var pursuit = run.Do("wait 500").Status();
            Assert.Contains(" task FightAgainst(player)", pursuit.First(IsSniper));
            Assert.Contains(pursuit, l => l.Contains(" task VehicleChase(player) in ") && l.EndsWith(" seat Driver"));

            var after = run.Do("wanted 0;wait 2000").Status();
            run.Finish();
            Assert.DoesNotContain(after, l => l.Contains("FightAgainst") || l.Contains("VehicleChase"));
            // Snipers stay about, wandering, with a short-range blip.
            Assert.Contains(after, l => Regex.IsMatch(l, @" blip 406/\d+ "".+ Sniper"" short-range .* task WanderAround"));
        }

        [Fact]
        public void HelicoptersFlyAMissionAtThePlayerAndLeaveAfter()
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            bool IsHeli(string l) => l.Contains("\"NOOSE Helicopter\"");
            // Units do not move in the stand-in: the player goes under the helicopter, where it stays in sight.
            string found = run.Until(MakeRoom, s => s.Any(IsHeli), 100).First(IsHeli), heli = Handle(found);
            var (x, y, _) = GameRun.Position(found);
            var pursuit = run.Do(FormattableString.Invariant($"goto {x} {y} 0;wait 500")).Status();
            // Pilot finds the one ped seated as driver of this helicopter, so the same check works
            // on the status both before and after the stars go.
            string Pilot(List<string> s) => s.Single(l => l.EndsWith(" in " + heli + " seat Driver"));

            Assert.Contains(" task HeliMission(player) ", Pilot(pursuit));
            Assert.Contains(pursuit, l => l.EndsWith(" in " + heli + " seat Passenger") && l.Contains(" task FightAgainst(player) "));

            var after = run.Do("wanted 0;wait 1000").Status();
            run.Finish();
            Assert.Contains(" task FleeFrom(player) ", Pilot(after));
        }

        [Fact]
        public void OnFootUnitsSearchWhereThePlayerWasLastSeen()
        {
            GameRun run = GameRun.Start().Do("wanted 2;wait 1000;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01");
            var status = run.Until("wait 5000", s => s.Any(l => l.Contains("\"K9 Officer\"")));
            string officer = status.Single(l => l.Contains("\"K9 Officer\""));
            string dog = Handle(status.Single(l => l.Contains("\"K9 Dog\"")));
            var (x, y, _) = GameRun.Position(officer);
            // Halving the officer's coordinates gives the point halfway to it. For example, an
            // officer at (300, 400) gives "150 200 0", and the dog must then end up on RunTo(150,
            // 200, 0).
            string seen = FormattableString.Invariant($"{x / 2} {y / 2} 0");

            // The player is last seen halfway to the unit. With its handler dead the dog gets out.
            var search = run.Do("goto " + seen + ";wait 1000;kill " + officer.Split(' ')[2] + ";grey on;goto 0 -700 0;wait 1000").Status();
            run.Finish();
            Assert.EndsWith(" task RunTo(" + seen.Replace(" ", ", ") + ")", search.Single(l => Handle(l) == dog));
        }

        [Fact]
        public void EveryUnitStandsDownWhenTheStarsGo()
        {
            // Tactical teams and snipers alone, so a sniper always finds room.
            GameRun run = GameRun.Start("FIB/EnableUnitSpawns=false", "IAA/EnableUnitSpawns=false", "Merryweather/EnableUnitSpawns=false", "NOOSE Helicopters/EnableUnitSpawns=false")
                .Do("wanted 4;wait 5000;grey on");
            // A sniper sent while the stars are greyed out searches.
            bool Searching(string l) => IsSniper(l) && Regex.IsMatch(l, " task (GoTo|GuardCurrentPosition)");
            string sniper = run.Until("wait 5000", s => s.Any(Searching)).First(Searching);
            var (x, y, _) = GameRun.Position(sniper);

            // The player stands beside it, so it stays about.
            var after = run.Do(FormattableString.Invariant($"goto {x} {y} 0;wanted 0;wait 500")).Status();
            run.Finish();
            Assert.Contains(" task WanderAround(", after.Single(l => Handle(l) == Handle(sniper)));
        }

        [Fact]
        public void DeathClearsAllUnits() => AssertClearedBy("die");

        [Fact]
        public void ArrestClearsAllUnits() => AssertClearedBy("arrest");

        private static void AssertClearedBy(string command)
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            // At least eight living peds must be out before death or arrest, so an empty status
            // afterwards really shows units being cleared.
            run.Until("wait 5000", s => s.Count(l => l.StartsWith("ped") && !l.Contains("health 0")) >= 8);
            var status = run.Do(command + ";wait 500").Status();
            run.Finish();

            Assert.DoesNotContain(status, l => l.StartsWith("ped") && !l.Contains("health 0"));
        }

        /// <summary>
        /// Word 1 of a status line is the handle, for both ped and vehicle lines, which lets units
        /// be followed across separate statuses.
        /// </summary>
        private static string Handle(string statusLine) => statusLine.Split(' ')[1];

        /// <summary>
        /// Blip sprite 432 marks a sniper at the higher stages; dead ones are left out so that only
        /// a live sniper counts.
        /// </summary>
        private static bool IsSniper(string statusLine) => statusLine.Contains(" blip 432/") && !statusLine.Contains(" health 0 ");
    }
}
