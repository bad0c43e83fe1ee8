/*
 * Follows the dispatch stage and wanted severity through the debug statistics that Stat reads.
 * Stars set a floor on the stage, and kills add severity once per victim. An explosive weapon or
 * an armoured vehicle seen by a unit pushes the stage to 4, and losing the stars resets
 * everything. EscortedByK9 builds the shared setup for the two sight tests.
 */
using System;
using System.Linq;
using Xunit;

namespace DispatchReworked.Tests
{
    public class StageTests
    {
        private const string Debug = "MISC/DebugModeOn=true";

        [Fact]
        public void StarsSetTheStagesMinimumAndFallingStarsKeepIt()
        {
            GameRun run = GameRun.Start(Debug);
            run.Do("wanted 2;wait 3000");
            Assert.Equal(1, run.Stat("dispatchStage"));
            run.Do("wanted 5;wait 3000");
            Assert.Equal(6, run.Stat("dispatchStage"));
            run.Do("wanted 3;wait 3000");
            // Dropping from five stars to three leaves stage 6: stars only raise the stage's
            // minimum.
            Assert.Equal(6, run.Stat("dispatchStage"));
            run.Finish();
        }

        [Fact]
        public void KillsRaiseTheSeverityOnceEachAndThenTheStage()
        {
            GameRun run = GameRun.Start(Debug);
            run.Do("wanted 2;wait 3000;kill S_M_Y_Cop_01;wait 4000");
            Assert.Equal(5, run.Stat("wantedSeverity"));
            Assert.Equal(2, run.Stat("dispatchStage"));
            // Eight more seconds with no new kill leave the severity at 5, so one kill is counted
            // only once, while the stars still rise to 3.
            run.Do("wait 8000");
            Assert.Equal(5, run.Stat("wantedSeverity"));
            run.Status();
            Assert.Contains("wanted 3 ", run.Player);

            run.Do(string.Join(";", Enumerable.Repeat("kill S_M_Y_Cop_01", 8)) + ";wait 8000");
            // Eight more police kills at 5 each take the severity from 5 to 45, which lifts the
            // stage to 3.
            Assert.Equal(45, run.Stat("wantedSeverity"));
            Assert.Equal(3, run.Stat("dispatchStage"));
            run.Finish();
        }

        [Fact]
        public void VictimsScoreByTheirType()
        {
            GameRun medic = GameRun.Start(Debug).Do("wanted 2;wait 3000;kill S_M_M_Paramedic_01;wait 4000");
            GameRun civilian = GameRun.Start(Debug).Do("wanted 2;wait 3000;kill A_M_Y_Hipster_01;wait 4000");

            Assert.Equal(8, medic.Stat("wantedSeverity"));
            // A civilian adds only 1 or 2, too little to move the stage off 1, while a paramedic
            // adds a fixed 8.
            Assert.InRange(civilian.Stat("wantedSeverity"), 1, 2);
            Assert.Equal(1, civilian.Stat("dispatchStage"));
            medic.Finish();
            civilian.Finish();
        }

        [Fact]
        public void AnExplosiveShotInSightOfAUnitRaisesTheStageToFour()
        {
            GameRun run = EscortedByK9();
            run.Do("shoot WEAPON_PISTOL;wait 1000");
            Assert.Equal(2, run.Stat("dispatchStage"));
            Assert.False(run.Noticed("explosive"));

            run.Do("shoot WEAPON_GRENADELAUNCHER;wait 1000");
            Assert.Equal(4, run.Stat("dispatchStage"));
            Assert.True(run.Noticed("~b~Attention All Units: ~y~Please be advised, the suspect is using ~r~explosive ~w~weapondary!"));
            run.Finish();
        }

        [Fact]
        public void AnArmoredVehicleInSightOfAUnitRaisesTheStageToFour()
        {
            GameRun run = EscortedByK9();
            run.Do("vehicle RHINO;wait 1000");

            Assert.Equal(4, run.Stat("dispatchStage"));
            run.Finish();
        }

        [Fact]
        public void LosingTheStarsReturnsToStageZeroAndResetsTheCounters()
        {
            GameRun run = GameRun.Start(Debug).Do("wanted 4;wait 3000;kill S_M_Y_Cop_01;wait 4000;wanted 0;wait 3000");

            Assert.Equal(0, run.Stat("dispatchStage"));
            // Severity goes back to -1, not 0, and maxDispatch goes back to 0.
            Assert.Equal(-1, run.Stat("wantedSeverity"));
            Assert.Equal(0, run.Stat("maxDispatch"));
            run.Finish();
        }

        /// <summary>
        /// Three police kills at two stars bring a K9 unit (stage 2); the player then stands on its
        /// road, in front of it, where it can see him.
        /// </summary>
        private static GameRun EscortedByK9()
        {
            GameRun run = GameRun.Start(Debug).Do("wanted 2;wait 1000;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01;kill S_M_Y_Cop_01");
            var status = run.Until("wait 5000", s => s.Any(l => l.Contains("\"K9 Officer\"")));
            string car = status.First(l => l.StartsWith("vehicle"));
            var (x, y, _) = GameRun.Position(car);
            // A car whose y is a multiple of 100 sits on a road running along x, so the player
            // steps 10 along x toward the origin; otherwise the step is along y. For example, a
            // car at (350, 200) puts the player at (340, 200). On a zero coordinate Math.Sign
            // gives 0, so the player lands on the car itself.
            if (y % 100 == 0)
            {
                x -= 10 * Math.Sign(x);
            }
            else
            {
                y -= 10 * Math.Sign(y);
            }
            return run.Do(FormattableString.Invariant($"goto {x} {y} 0"));
        }
    }
}
