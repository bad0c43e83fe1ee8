/*
 * Drives whole game runs through GameRun to check the mod's debug mode: a statistics notice on the
 * debug key, the key read from the ini and inert without debug mode, and native calls written to
 * the mod's log.
 */
using Xunit;

namespace DispatchReworked.Tests
{
    public class DebugTests
    {
        [Fact]
        public void TheDebugKeyShowsTheStatistics()
        {
            GameRun run = GameRun.Play("wanted 4;wait 5000;key U;key Y", "MISC/DebugModeOn=true");

            Assert.Single(run.Notices, n => n.StartsWith("~r~wantedSeverity == 85  ~g~dispatchStage == 4  ~b~Total Active Law Enforcement == "));
        }

        [Fact]
        public void TheDebugKeyIsReadFromTheIniAndDoesNothingWithoutDebugMode()
        {
            // Y and F5 are both pressed, and only one statistics notice may follow.
            GameRun chosen = GameRun.Play("wait 3000;key Y;key F5", "MISC/DebugModeOn=true", "MISC/DebugNotificationKey=F5");
            // With no settings the shipped ini runs as it is.
            GameRun off = GameRun.Play("wait 3000;key Y");

            Assert.Single(chosen.Notices, n => n.Contains("dispatchStage == "));
            Assert.False(off.Noticed("dispatchStage == "));
            Assert.DoesNotContain("NativeCaller:", off.Log);
        }

        [Fact]
        public void DebugModeLogsTheNativeCalls()
        {
            GameRun run = GameRun.Play("wanted 2;wait 3000", "MISC/DebugModeOn=true");

            Assert.Contains("NativeCaller: ARE_PLAYER_STARS_GREYED_OUT(Ped 1)", run.Log);
            Assert.Contains("NativeCaller: ENABLE_DISPATCH_SERVICE(1, True)", run.Log);
        }
    }
}
