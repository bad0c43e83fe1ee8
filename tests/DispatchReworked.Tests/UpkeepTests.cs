using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DispatchReworked.Tests
{
    public class UpkeepTests
    {
        /// <summary>Away and back: the units left behind despawn, and new ones come.</summary>
        private const string MakeRoom = "goto 1500 0 0;wait 5000;goto 0 0 0;wait 5000";

        [Fact]
        public void KilledAndFarUnitsAreDroppedAndBlipsRestyled()
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            run.Until(MakeRoom, s => s.Any(l => l.Contains(" blip 432/")));
            // Sent as police snipers, restyled as federal ones at stage 4.
            var status = run.Do("wait 500").Status();
            Assert.Contains(status, l => l.Contains(" blip 432/53 \"Federal Sniper\" "));

            string model = status.First(l => l.Contains(" blip 432/")).Split(' ')[2];
            var alive = status.Where(l => l.Split(' ')[2] == model && !l.Contains(" health 0 ")).Select(Handle).ToList();
            var dead = run.Do("kill " + model + ";wait 1000").Status().Where(l => alive.Contains(Handle(l)) && l.Contains(" health 0 ")).ToList();
            Assert.Single(dead);
            Assert.Contains(" blip none ", dead[0]);

            var units = run.Status().Where(l => !l.Contains("blip none")).Select(Handle).ToList();
            var later = run.Do("goto 0 -2600 0;wait 10000").Status();
            run.Finish();
            Assert.NotEmpty(units);
            Assert.DoesNotContain(later, l => units.Contains(Handle(l)));
        }

        [Fact]
        public void OutOfPursuitBlipsTurnShortRange()
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            run.Until(MakeRoom, s => s.Any(l => l.Contains("Sniper\"")));
            var status = run.Do("wanted 0;wait 2000").Status();
            run.Finish();

            Assert.Contains(status, l => Regex.IsMatch(l, @" blip 406/\d+ "".+ Sniper"" .* task WanderAround"));
        }

        [Fact]
        public void UnitsChaseAttackAndStandDown()
        {
            GameRun run = GameRun.Start().Do("wanted 5");
            var chase = run.Until(MakeRoom, s => s.Any(l => l.Contains("\"NOOSE Helicopter\"")));
            string heli = chase.First(l => l.Contains("\"NOOSE Helicopter\"")).Split(' ')[1];
            string Pilot(System.Collections.Generic.List<string> s) => s.Single(l => l.EndsWith(" in " + heli + " seat Driver"));

            Assert.Contains(" task HeliMission(player) ", Pilot(chase));
            Assert.Contains(chase, l => l.EndsWith(" in " + heli + " seat Passenger") && l.Contains(" task FightAgainst(player) "));
            Assert.Contains(chase, l => l.Contains(" task VehicleChase(player) in "));

            var standDown = run.Do("wanted 0;wait 1000").Status();
            run.Finish();
            Assert.Contains(" task FleeFrom(player) ", Pilot(standDown));
            Assert.DoesNotContain(standDown, l => l.Contains("FightAgainst") || l.Contains("VehicleChase"));
        }

        [Fact]
        public void OnFootUnitsSearchWhereThePlayerWasLastSeen()
        {
            GameRun run = GameRun.Start().Do("wanted 2;wait 1000;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01");
            var status = run.Until("wait 5000", s => s.Any(l => l.Contains("\"K9 Officer\"")));
            string officer = status.Single(l => l.Contains("\"K9 Officer\""));
            string dog = status.Single(l => l.Contains("\"K9 Dog\"")).Split(' ')[1];

            // With the handler dead the dog gets out; the police then lose sight of the player.
            var search = run.Do("kill " + officer.Split(' ')[2] + ";grey on;wait 1000;goto 0 -700 0;wait 2000").Status();
            run.Finish();
            Assert.Matches(@" task (RunTo|GoTo)\(0, 0, 0\)$", search.Single(l => l.StartsWith("ped " + dog + " ")));
        }

        [Fact]
        public void DeathClearsAllUnits() => AssertClearedBy("die");

        [Fact]
        public void ArrestClearsAllUnits() => AssertClearedBy("arrest");

        private static void AssertClearedBy(string command)
        {
            GameRun run = GameRun.Start().Do("wanted 4");
            run.Until("wait 5000", s => s.Count(l => l.StartsWith("ped") && !l.Contains("health 0")) >= 8);
            var status = run.Do(command + ";wait 500").Status();
            run.Finish();

            Assert.DoesNotContain(status, l => l.StartsWith("ped") && !l.Contains("health 0"));
        }

        private static string Handle(string statusLine) => statusLine.Split(' ')[1];
    }
}
