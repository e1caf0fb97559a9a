using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_FirstLaunchTopsUpDonutsOpensSlotMachineUnderLogin()
        {
            using (var play = new Play())
            {
                string shown = play.Do("show");
                Assert.Contains("screen: AccountLogIn", shown);
                Assert.Contains("donuts: 500", shown);
                Assert.Contains("car: none", shown);
                Assert.Contains("screen: SlotMashine", play.Do("tap laterBtn"));
            }
        }
    }
}
