/*
 * Checks that the sound and music toggles mute live audio sources and persist across a restart,
 * that SoundManager's pooled sources are moved and reset when reused, and that the profile
 * survives a restart. Playing finds the sources currently playing a clip with a given name and
 * skips any source that has no clip.
 */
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
                // Sound is off, so every source still playing the cruise clip must be muted rather
                // than stopped.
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

                // Pooled sources leave the object they played on, and carry no old volume.
                var sm = SoundManager.instance;
                var holder = new GameObject("holder");
                holder.transform.position = new Vector3(0, 0, 100);
                // Volume 0.5 is set on one effect's entry, so that a reused source can later be
                // checked for leftover volume.
                sm.sounds[SoundEffect.MenuCarScroll].volume = 0.5f;
                play.Do("wait 1");
                // Sixty-four plays attached to holder at z = 100 occupy the pooled sources; the
                // next play at (5, 0, 0) must come back at that position and not at holder's.
                for (int i = 0; i < 64; i++) sm.PlaySfx(SoundEffect.MenuCarScroll, holder);
                play.Do("wait 1");
                Assert.Equal(new Vector3(5, 0, 0), sm.PlaySfx(SoundEffect.MenuCarScroll, new Vector3(5, 0, 0)).transform.position);
                Object.Destroy(holder);
                play.Do("wait 0.1");
                // A one-channel clip of 4410 samples at 44100 Hz, 0.1 seconds long, played in 2D
                // must start at volume 1 whatever a reused source held before.
                var raw = sm.PlaySfx2D(AudioClip.Create("raw", 4410, 1, 44100, false));
                Assert.True(raw && raw.volume == 1f);
                // After the component is turned off and on, PlaySfx2D must still return a live
                // source; Unity's bool conversion fails on a null or destroyed object.
                sm.enabled = false;
                sm.enabled = true;
                Assert.True(sm.PlaySfx2D(SoundEffect.MenuCarScroll));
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
                // After the restart, the main screen must show 50 donuts, a score of 0, the top
                // score reached before quitting and the car selected at the start.
                Assert.Contains("donuts: 50  score: 0  top: " + best + "  car: " + car, shown);
                Assert.False(PlayerProfile.instance.IsCarLocked(car));
                Assert.False(PlayerProfile.instance.Music);
                Assert.False(PlayerRewardVideo.instance.isEnableGift);
            }
        }
    }
}
