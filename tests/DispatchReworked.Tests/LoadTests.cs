/*
 * Checks start-up: the loaded notice and the log file, and that a missing ini or a ScalingRatio of
 * 69 gives the same warning. It also checks that per-type spawn switches in the ini take unit
 * types out of the rotation.
 */
using System.Linq;
using Xunit;

namespace DispatchReworked.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadsWithTheShippedSettingsAndCreatesTheLog()
        {
            GameRun run = GameRun.Play("wait 5000");

            Assert.Contains("~g~Dispatch Reworked has successfully loaded.", run.Notices);
            Assert.False(run.Noticed("WARNING"));
            Assert.Contains("Log file created!", run.Log);
        }

        [Fact]
        public void AMissingFileOrARatioOf69WarnsAndFallsBackToTheDefaults()
        {
            GameRun missing = GameRun.WithoutIni().Do("wait 5000").Finish();
            // DebugModeOn=true is set here so that the assertions below can show the whole file
            // was dropped along with the ratio, debug flag included.
            GameRun ratio69 = GameRun.Play("wait 5000;key Y", "Dispatch Scaler/ScalingRatio=69", "MISC/DebugModeOn=true");

            foreach (GameRun run in new[] { missing, ratio69 })
            {
                Assert.True(run.Noticed("WARNING. DispatchReworked.ini cannot be found"));
                Assert.Contains("~g~Dispatch Reworked has successfully loaded.", run.Notices);
            }
            // DebugModeOn defaults to off: no statistics and no native calls in the log.
            Assert.False(ratio69.Noticed("dispatchStage == "));
            Assert.DoesNotContain("NativeCaller:", ratio69.Log);
        }

        [Fact]
        public void UnitTypesDisabledInTheIniAreDropped()
        {
            GameRun run = GameRun.Start("NOOSE/EnableUnitSpawns=false", "MISC/DebugModeOn=true");
            // The run goes on until the federal call is noticed, so the stages that would bring
            // tactical units have passed by the time the notices are checked.
            run.Do("wanted 4").Until("wait 10000", s => run.Noticed("Federal units have been called"));
            run.Do("key Y").Finish();

            Assert.False(run.Noticed("Tactical units are now responding"));
            // This debug notice is compared as an exact string, so any change in the order or
            // values of the unit list breaks it.
            Assert.Contains(run.Notices, n => n.Contains("Unit Ints == 3, 7, 7, 3, 4, 4, 5, 6~"));
        }
    }
}
