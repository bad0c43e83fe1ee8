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
            Assert.DoesNotContain(run.Notices, n => n.Contains("WARNING"));
            Assert.Contains("Log file created!", run.Log);
        }
    }
}
