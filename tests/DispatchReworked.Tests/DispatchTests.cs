using System;
using System.Linq;
using Xunit;

namespace DispatchReworked.Tests
{
    public class DispatchTests
    {
        [Fact]
        public void K9UnitsComeAtTheLowStages()
        {
            GameRun run = GameRun.Start("K9/NotifyUnitAuthorization=true").Do("wanted 2;wait 1000;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01");
            var status = run.Until("wait 5000", s => run.Noticed("K9 units have been authorized"));
            run.Finish();

            string officer = status.Single(l => l.Contains("\"K9 Officer\""));
            string dog = status.Single(l => l.Contains("\"K9 Dog\""));
            Assert.Matches(@"S_[MF]_Y_Cop_01 .* blip 188/43 .* task VehicleChase\(player\) in \d+ seat Driver$", officer);
            Assert.Matches(@"weapon WEAPON_\w*(PISTOL|SHOTGUN)\w* ", officer);
            Assert.Matches(@"A_C_\w+ .* blip 442/43 .* seat Passenger$", dog);
            Assert.InRange(Distance(officer), 200, 450);
        }

        [Fact]
        public void PoliceAndFederalUnitsComeAtStageFour()
        {
            string[] notices = { "Tactical units are now responding", "Sniper units have been called", "Federal units have been called",
                "Calling for all avaliable IAA units", "Merryweather Operatives have been sanctioned", "Noose helicopters have authorized" };
            GameRun run = GameRun.Start("IAA/NotifyUnitAuthorization=true").Do("wanted 4");
            // The player moves between two places, so the units left behind despawn and make room.
            for (int round = 0; round < 100 && !notices.All(run.Noticed); round++)
            {
                run.Do("wait 20000;goto " + (1500 * (round % 2)) + " 0 0").Status();
            }
            run.Finish();

            Assert.All(notices, n => Assert.True(run.Noticed(n), n));
        }

        [Fact]
        public void TheNationalGuardComesAtStagesSixAndSeven()
        {
            string[] notices = { "The San Andreas National Guard has been called!", "Army Helicopters have authorized", "Heavy responders have been authorized",
                "Armored vehicles have been authorized", "The San Andreas National Airforce Guard has been called!" };
            // A high stage 6 threshold lowers the severity steps between the guard's unit types and
            // takes a wanted level of 5 straight on to stage 7. Soldiers killed make room for more.
            GameRun run = GameRun.Start("Dispatch Stage 6/KillThreshold=550", "Dispatch Stage 7/KillThreshold=1").Do("wanted 5");
            run.Until("wait 10000;" + string.Join(";", Enumerable.Repeat("kill S_M_Y_Marine_03", 5)), s => notices.All(run.Noticed), 80);
            run.Finish();

            Assert.All(notices, n => Assert.True(run.Noticed(n), n));
        }

        private static double Distance(string statusLine)
        {
            var (x, y, _) = GameRun.Position(statusLine);
            return Math.Sqrt(x * x + y * y);
        }
    }
}
