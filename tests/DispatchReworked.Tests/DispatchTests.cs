using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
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
            AssertCrewsFollowTheirDrivers(new[] { status }, "\"K9 Officer\"", "\"K9 Dog\"");
        }

        [Fact]
        public void PoliceAndFederalUnitsComeAtStageFour()
        {
            string[] notices = { "Tactical units are now responding", "Sniper units have been called", "Federal units have been called",
                "Calling for all avaliable IAA units", "Merryweather Operatives have been sanctioned", "Noose helicopters have authorized" };
            GameRun run = GameRun.Start("IAA/NotifyUnitAuthorization=true").Do("wanted 4");
            var statuses = new List<List<string>>();
            // The player moves between two places, so the units left behind despawn and make room.
            for (int round = 0; round < 100 && !notices.All(run.Noticed); round++)
            {
                statuses.Add(run.Do("wait 20000;goto " + (1500 * (round % 2)) + " 0 0").Status());
            }
            run.Finish();

            Assert.All(notices, n => Assert.True(run.Noticed(n), n));
            AssertCrewsFollowTheirDrivers(statuses, "\"Noose Member\"", "\"FIB Agent\"", "\"IAA Agent\"", "\"Merryweather Operative\"");
        }

        [Fact]
        public void TacticalTrucksWithNinePassengerSeatsMostlyComeWithFourLeftEmpty()
        {
            GameRun run = GameRun.Start("NOOSE/LocalCityVehicleModels=BARRACKS").Do("wanted 4");
            bool Trimmed(List<string> s) => s.Any(l => l.StartsWith("vehicle") && l.Contains(" BARRACKS ") && Crew(s, l).Count == 6);
            var status = run.Until(UpkeepTests.MakeRoom, Trimmed);
            run.Finish();

            Assert.True(Trimmed(status));
        }

        [Fact]
        public void TheNationalGuardComesAtStagesSixAndSeven()
        {
            string[] notices = { "The San Andreas National Guard has been called!", "Army Helicopters have authorized", "Heavy responders have been authorized",
                "Armored vehicles have been authorized", "The San Andreas National Airforce Guard has been called!" };
            // A high stage 6 threshold lowers the severity steps between the guard's unit types and
            // takes a wanted level of 5 straight on to stage 7. Soldiers killed make room for more.
            // Each kind of soldier draws its handgun from its own list.
            GameRun run = GameRun.Start("Dispatch Stage 6/KillThreshold=550", "Dispatch Stage 7/KillThreshold=1",
                "SANG Regular Infantry/HandgunModels=WEAPON_PISTOL", "SANG Juggernauts/HandgunModels=" + string.Join(", ", Enumerable.Repeat("WEAPON_APPISTOL", 12))).Do("wanted 5");
            run.Until("wait 10000;" + string.Join(";", Enumerable.Repeat("kill S_M_Y_Marine_03", 5)), s => notices.All(run.Noticed), 80);
            run.Finish();

            Assert.All(notices, n => Assert.True(run.Noticed(n), n));
            Assert.False(run.Noticed("Unknown error"));
        }

        [Fact]
        public void TheWholeGuardComesFromTheStartOfStageSeven()
        {
            string[] notices = { "Heavy responders have been authorized", "Armored vehicles have been authorized", "The San Andreas National Airforce Guard has been called!" };
            // Equal stage 6 and 7 thresholds take a wanted level of 5 to the very start of stage 7,
            // and a higher scaling ratio leaves room for every unit type without kills.
            GameRun run = GameRun.Start("Dispatch Stage 6/KillThreshold=550", "Dispatch Stage 7/KillThreshold=550", "Dispatch Scaler/ScalingRatio=2").Do("wanted 5");
            var statuses = new List<List<string>> { run.Until("wait 5000", s => run.Noticed("The San Andreas National Guard has been called!")) };
            // Four kills once the guard is about: 20 severity points into stage 7.
            run.Do(string.Join(";", Enumerable.Repeat("kill S_M_Y_Marine_03", 4)));
            for (int round = 0; round < 40 && !notices.All(run.Noticed); round++)
            {
                statuses.Add(run.Do("wait 10000").Status());
            }
            run.Finish();

            Assert.All(notices, n => Assert.True(run.Noticed(n), n));
            AssertCrewsFollowTheirDrivers(statuses, "\"Regular Soldier\"", "\"SANG Juggernaut\"", @"(?i)^vehicle \d+ (rhino|khanjali|apc) ");
            // Snipers sent once the guard is about are military ones.
            var lines = statuses.SelectMany(s => s).ToList();
            int guard = lines.Where(l => l.Contains("\"Regular Soldier\"")).Min(l => int.Parse(l.Split(' ')[1]));
            var snipers = lines.Where(l => l.Contains(" blip 432/") && int.Parse(l.Split(' ')[1]) > guard).ToList();
            Assert.NotEmpty(snipers);
            Assert.All(snipers, l => Assert.Matches(" weapon WEAPON_(HEAVYSNIPER|MARKSMANRIFLE)_MK2 ", l));
        }

        /// <summary>
        /// Each crew member seated in a vehicle whose crew or vehicle line matches a pattern is in
        /// the group that the vehicle's driver leads; each pattern matches some crew.
        /// </summary>
        private static void AssertCrewsFollowTheirDrivers(IEnumerable<List<string>> statuses, params string[] patterns)
        {
            foreach (string pattern in patterns)
            {
                int crews = 0;
                foreach (List<string> status in statuses)
                {
                    foreach (string vehicle in status.Where(l => l.StartsWith("vehicle")))
                    {
                        List<string> crew = Crew(status, vehicle);
                        string driver = crew.FirstOrDefault(l => l.EndsWith(" seat Driver"))?.Split(' ')[1];
                        var matched = crew.Where(l => Regex.IsMatch(vehicle + "\n" + l, pattern)).ToList();
                        Assert.All(matched, l => Assert.Contains(" group " + driver + " ", l));
                        crews += matched.Count;
                    }
                }
                Assert.True(crews > 0, pattern);
            }
        }

        private static List<string> Crew(List<string> status, string vehicle) => status.Where(l => Regex.IsMatch(l, " in " + vehicle.Split(' ')[1] + @" seat \w+$")).ToList();

        private static double Distance(string statusLine)
        {
            var (x, y, _) = GameRun.Position(statusLine);
            return Math.Sqrt(x * x + y * y);
        }
    }
}
