/*
 * Tests the VK, Google Play, Facebook-event and share flows by tapping through screens and then
 * checking VkApi state, VkStandIn records and the Play log. VkStandIn is read to see what the game
 * sent, such as event values, group membership and requests, and is seeded directly when a test
 * needs a known leaderboard. The last test drives loaders that no screen uses through RunLoader
 * and checks each loader's Error and results.
 */
using System.Collections;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        /// <summary>Runs a loader's coroutine on the scene's coroutine host until it ends.</summary>
        private static void RunLoader(Play play, IEnumerator loader)
        {
            // StartCoroutine needs a MonoBehaviour, and the scene's ScreenController serves as the
            // host.
            var host = ScreenController.instance;
            bool done = false;
            // Wrap yields the loader as a nested coroutine, which Unity runs to its end, and then
            // sets done; WaitFor fails the test if that does not happen within 5.
            host.StartCoroutine(Wrap(loader, () => done = true));
            Assert.True(play.WaitFor(() => done, 5));
        }

        private static IEnumerator Wrap(IEnumerator inner, System.Action done)
        {
            yield return inner;
            done();
        }

        [Fact]
        public void J24_VkLoginAndLogoutFromLoginScreenAndOptions()
        {
            using (var play = new Play())
            {
                Assert.Contains("screen: SlotMashine", play.Do("tap loginBtn"));
                Assert.True(VkApi.VkApiInstance.IsUserLoggedIn);
                play.Do("tap AgainButton", "tap NextButton");
                // Options shows the logged-in user's name in vkProfileLabel; logging out must drop
                // that label, and logging in from Options must bring it back.
                Assert.Contains("vkProfileLabel=Petrov Ivan", play.Do("tap OptionsButton"));
                string outside = play.Do("tap vkLogoutButton");
                Assert.False(VkApi.VkApiInstance.IsUserLoggedIn);
                Assert.DoesNotContain("vkProfileLabel", outside);
                Assert.Contains("vkProfileLabel=Petrov Ivan", play.Do("tap vkLoginButton"));
            }
        }

        [Fact]
        public void J25_LeaderboardsShowThePlayersPlaceAndARunsScoreIsSent()
        {
            using (var play = new Play().ToMain())
            {
                play.Do("tap LeaderBoardButton");
                // Before login the friends tab is not offered, so the game-level Do reports
                // nothing to tap.
                Assert.StartsWith("nothing to tap", play.game.Do("tap leaderboardFriendsButton"));
                string global = play.Do("tap vkLoginButton", "wait 1");
                Assert.Contains("nameLabel=1. Olga Smirnova | placeLabel=1 | scoreLabel=1,500", global);
                // The player's own row shows on the global board at place 3 with score 0 before
                // any score is sent.
                Assert.Contains("nameLabel=Ivan Petrov | placeLabel=3 | scoreLabel=0", global);
                play.Do("key escape");
                play.ToResult();
                int score = GamePlay.score;
                // The run's score must have been recorded as the score event for user 1001.
                Assert.Equal(score, VkStandIn.GetEventValue(1001, VkStandIn.ScoreActivity));
                string friends = play.Do("tap restartBtn", "tap LeaderBoardButton", "wait 1", "tap leaderboardFriendsButton", "wait 1");
                // Expected friends-board place from the score: above 1500 gives 1, above 800 gives
                // 2, otherwise 3; for example, 900 gives 2. N0 adds group separators, as in 1,500.
                int place = score > 1500 ? 1 : score > 800 ? 2 : 3;
                Assert.Contains("nameLabel=Ivan Petrov | placeLabel=" + place + " | scoreLabel=" + score.ToString("N0"), friends);
            }
            // A board without scores still shows the player's row; a second login event replaces the running load.
            using (var play = new Play().ToMain())
            {
                VkStandIn.Reset();
                VkStandIn.AddUser(1001, "Ivan", "Petrov");
                VkStandIn.SetPlayer(1001);
                play.Do("tap LeaderBoardButton");
                // With two logins back to back, only one leaderboard load may survive, which is
                // checked by finding exactly one leaderboard line in the log.
                VkApi.VkApiInstance.Login();
                VkApi.VkApiInstance.Login();
                Assert.Contains("nameLabel=Ivan Petrov | placeLabel=1 | scoreLabel=0", play.Do("wait 1"));
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.log.ToString(), "Vk app leaderboard"));
            }
        }

        [Fact]
        public void J26_JoiningAGroupAsksFirstThenOpensItsPage()
        {
            using (var play = new Play().LoggedIn())
            {
                play.Do("tap LeaderBoardButton", "wait 1", "tap vkJoinOurVkGroupButon");
                // Tapping join only asks for confirmation; membership and opened URLs stay empty
                // until the confirm button is tapped.
                Assert.False(VkStandIn.IsMember(92311102));
                Assert.Empty(Application.openedUrls);
                play.Do("tap vkJoinOurConfirmButton", "wait 1");
                Assert.True(VkStandIn.IsMember(92311102));
                Assert.Equal("http://vk.com/public92311102", Application.openedUrls.Single());
            }
        }

        [Fact]
        public void J27_InvitingAFriendGoesThroughTheNativePluginAndBack()
        {
            using (var play = new Play().LoggedIn())
            {
                string list = play.Do("tap OptionsButton", "tap vkInviteFriendsButton", "wait 1");
                Assert.Contains("nameLabel=Anna Volkova", list);
                Assert.DoesNotContain("Olga", list);
                play.Do("tap row1/_addButton", "wait 1");
                // The add button on row 1 must send exactly one request, starting with that
                // friend's id, log a successful VK InviteFriend event and then hide itself.
                Assert.StartsWith("invite 1004 ", VkStandIn.SentRequests.Single());
                Assert.Contains("[FB] InviteFriend {SocialName=VK, InviteSuccess=True}", play.log.ToString());
                Assert.Null(Example.Game.FindActive("row1/_addButton"));
            }
        }

        [Fact]
        public void J28_GooglePlaySignInAchievementsLeaderboardAndName()
        {
            using (var play = new Play().ToMain())
            {
                // The achievements button stays hidden until Google Play sign-in.
                Assert.Null(Example.Game.FindActive("achievementsBtn"));
                string signedIn = play.Do("tap OptionsButton", "tap signInGoogleBtn");
                Assert.True(SocialHelper.instance.isSignIn);
                Assert.Contains("PlayerNameLabel=Player", signedIn);
                play.Do("tap achievementsBtn", "key escape", "tap LeaderBoardButton", "tap googlePlayButton");
                string log = play.log.ToString();
                Assert.Contains("[Social] achievements UI", log);
                Assert.Contains("[Social] leaderboard UI", log);
            }
        }

        [Fact]
        public void J29_ScreensAndButtonsLogFacebookEvents()
        {
            using (var play = new Play().ToMain())
            {
                play.ToResult();
                play.Do("tap universalBtn", "wait 1");
                string log = play.log.ToString();
                Assert.Contains("[FB] Init", log);
                // Screen names carry Unity's (Clone) suffix, which marks instantiated objects.
                Assert.Contains("[FB] ShowScreen {ScreenName=MainScreen(Clone)}", log);
                Assert.Contains("[FB] ShowScreen {ScreenName=ResultScreen(Clone)}", log);
                Assert.Contains("[FB] PressVideo", log);
            }
        }

        [Fact]
        public void J30_BothSharesWriteAPngAndShareIt()
        {
            using (var play = new Play())
            {
                string png = System.IO.Path.Combine(play.data, "share.png");
                play.Do("tap laterBtn", "tap AgainButton", "tap ShareNewCarButton", "wait 1");
                // 0x89 is the first byte of the PNG signature; the file is then deleted, so the
                // second share must write it again.
                Assert.Equal(0x89, System.IO.File.ReadAllBytes(png)[0]);
                Assert.Contains("Share: " + png + " | НОВАЯ ТАЧКА", play.log.ToString());
                System.IO.File.Delete(png);
                play.Do("tap NextButton");
                play.ToResult();
                play.Do("tap ShareButton");
                Assert.True(System.IO.File.Exists(png));
                Assert.Contains("Share: " + png + " | НОВЫЙ РЕКОРД", play.log.ToString());
                Assert.True(PolaroidFrame.isShowScreenshot);
            }
        }

        [Fact]
        public void J31_LoadersThatNoScreenCallsWorkAgainstTheStandIn()
        {
            using (var play = new Play().LoggedIn())
            {
                var level = new VkSendLevelLoader();
                // Send or Load returns the coroutine that RunLoader drives, and the results are
                // read from the loader afterwards.
                RunLoader(play, level.Send("1001", 3));
                Assert.Null(level.Error);
                Assert.Equal(3, VkStandIn.GetEventValue(1001, VkStandIn.LevelActivity));

                var appEvent = new VkSendAppEventLoader();
                RunLoader(play, appEvent.Send("1001", 5));
                Assert.Null(appEvent.Error);
                // App event 5 must be recorded for user 1001 with value 1, while the level loader
                // recorded the level it was passed, 3.
                Assert.Equal(1, VkStandIn.GetEventValue(1001, 5));

                var levels = new VkUsersLevelLoader();
                RunLoader(play, levels.Send(new[] { "1001", "1002" }));
                Assert.Null(levels.Error);
                Assert.Equal(2, levels.UserWithLevelList.Count);

                var friends = new VkFriendsLoader();
                RunLoader(play, friends.Load(10, 0));
                Assert.Null(friends.Error);
                Assert.Equal(3, friends.TotalFriendsCount);
                Assert.Contains(friends.VkUserList, u => u.first_name == "Olga");
            }
        }
    }
}
