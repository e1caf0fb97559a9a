using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        private static AudioSource[] Playing(string clip)
        {
            return Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null && a.clip.name == clip).ToArray();
        }

        [Fact]
        public void J22_SoundAndMusicTogglesMuteTheSourcesAndStick()
        {
            using (var play = new Play().ToMain())
            {
                Assert.NotEmpty(Playing("cruise"));
                play.Do("tap OptionsButton", "tap soundBtn", "tap musicBtn");
                Assert.False(SoundManager.IsSoundEnable);
                Assert.False(PlayerProfile.instance.Music);
                Assert.True(Playing("cruise").All(a => a.mute));
                play.Do("key escape", "tap TapToPlayButton");
                Assert.True(Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip.name != "cruise").All(a => a.mute));
                play.Do("quit");
                play.Restart().Do("tap laterBtn");
                Assert.False(SoundManager.IsSoundEnable);
                Assert.False(SoundManager.IsMusicEnable);
                play.Do("tap OptionsButton");
                UICamera.Tap(Example.Game.FindActive("soundBtn"));
                Assert.True(SoundManager.IsSoundEnable);
                Assert.Contains(Playing(SoundEffect.MenuCheckboxCheck.ToString()), a => !a.mute);
            }
        }

        [Fact]
        public void J23_ProfileSurvivesARestart()
        {
            using (var play = new Play().ToMain())
            {
                string car = PlayerProfile.instance.SelectedCar;
                play.ToResult();
                int best = PlayerProfile.instance.TopScore;
                play.Do("tap universalBtn", "wait 1", "tap restartBtn", "tap OptionsButton", "tap musicBtn", "quit");
                string shown = play.Restart().Do("tap laterBtn");
                Assert.Contains("screen: MainScreen", shown);
                Assert.Contains("donuts: 50  score: 0  top: " + best + "  car: " + car, shown);
                Assert.False(PlayerProfile.instance.IsCarLocked(car));
                Assert.False(PlayerProfile.instance.Music);
                Assert.False(PlayerRewardVideo.instance.isEnableGift);
            }
        }
    }
}
