/*
 * Checks how the mod reacts to where the player stands: it announces each change of jurisdiction,
 * can be kept quiet from the ini, and sends the local county's tactical cars or, at sea, boats.
 * Each test drives a GameRun with a script of commands separated by semicolons. It then reads the
 * run's notices, or the status lines that Until returns.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DispatchReworked.Tests
{
    public class JurisdictionTests
    {
        [Fact]
        public void MovingBetweenAreasChangesAndAnnouncesTheJurisdiction()
        {
            GameRun run = GameRun.Play("wait 3000;goto 0 1500 0;wait 1000;goto 0 0 0;wait 1000");

            var entered = run.Notices.Where(n => n.StartsWith("~b~You have entered the ~y~")).ToList();
            // Each notice loses its 27-character "~b~You have entered the ~y~" prefix and its last
            // four characters, leaving only the name. The order of names must follow the route:
            // LSPD at the start, BSCO at y 1500, then LSPD again back at the origin.
            Assert.Equal(new[] { "LSPD Jurisdiction", "BSCO Jurisdiction", "LSPD Jurisdiction" }, entered.Select(n => n.Substring(27, n.Length - 31)));
        }

        [Fact]
        public void NoAnnouncementWhenTurnedOffInTheIni()
        {
            GameRun run = GameRun.Play("wait 3000;goto 0 1500 0;wait 1000", "MISC/NotifyWhenJurisdictionChanges=false");

            Assert.False(run.Noticed("You have entered"));
        }

        [Fact]
        public void TheCountySendsItsOwnTacticalCars()
        {
            GameRun run = GameRun.Start().Do("goto 0 1500 0;wanted 4");
            var status = run.Until("wait 5000", s => s.Any(l => l.Contains("S_M_Y_Swat_01") && l.Contains(" in ")));
            run.Finish();

            string crew = status.First(l => l.Contains("S_M_Y_Swat_01") && l.Contains(" in "));
            // A crew line names its car after " in ", so the first word after it is the vehicle's
            // handle, which must then appear on a vehicle line with the sheriff2 model.
            string car = crew.Substring(crew.IndexOf(" in ") + 4).Split(' ')[0];
            Assert.Contains(status, l => l.StartsWith("vehicle " + car + " sheriff2 "));
        }

        [Fact]
        public void AtSeaUnitsComeByBoat()
        {
            GameRun run = GameRun.Start().Do("goto 2500 0 0;wanted 4");
            var status = run.Until("wait 5000", s => s.Count(l => l.StartsWith("vehicle")) >= 2);
            run.Finish();

            // Helicopters aside, every unit vehicle is a boat on the sea.
            var boats = status.Where(l => l.StartsWith("vehicle") && !Regex.IsMatch(l, "annihilator|frogger2")).ToList();
            Assert.NotEmpty(boats);
            // The first coordinate must be a four-digit number starting with 2, which places each
            // boat near the x of 2500 the player went to.
            Assert.All(boats, b => Assert.Matches(@"^vehicle \d+ (Predator|dinghy\d) \(2\d\d\d", b));
            Assert.True(run.Noticed("Ocean Jurisdiction"));
        }
    }
}
