using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutSavedLogInStartReachesLogIn()
        {
            using var run = new GameRun().Start(8);
            Assert.Equal("LogIn", run.Scene);
            run.AssertClean();
        }
    }
}
