/*
 * Plays pooled sound effects and background music that cross-fades between randomly drawn clips.
 * An effect takes an idle AudioSource from a fixed pool and gets a random clip plus the effect's
 * volume and pitch; LateUpdate returns finished sources to the pool. Music uses two sources: slot
 * 0 is the track being heard, and slot 1 fades in while it holds a clip. ProcessBgm starts fades
 * near a track's end and swaps the slots when a fade is done. A flasher effect switches the music
 * between the cruise and pursuit clip lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class SoundManager : SingletonMonoBehaviour<SoundManager>, ISerializationCallbackReceiver
{
    #region BGM

    /// <summary>
    /// Working copy of the current clip list; clips are removed as they are drawn, and the copy is
    /// refilled when empty.
    /// </summary>
    private List<AudioClip> bgmAudioClipPool;
    /// <summary>
    /// Length of a full fade in seconds; it also sets how fast the music volume slides toward its
    /// target outside a fade.
    /// </summary>
    [SerializeField]
    private float bgmCrossFadeTime = 0.3f;
    /// <summary>
    /// Seconds left in the current fade; zero or less means no fade is running.
    /// </summary>
    private float bgmFadeTimer;

    private AudioSource[] bgmAudioSource = new AudioSource[2];

    /// <summary>
    /// The looping flasher effect; while it is non-null, the pursuit clips and pursuit pitch curve
    /// are used.
    /// </summary>
    private AudioSource flasherAudioSource;
    /// <summary>
    /// Position and clip of the cruise track when the flasher started, used to resume that track if
    /// the same clip is drawn again.
    /// </summary>
    private float bgmPlaybackTime;
    private AudioClip bgmPlaybackClip;
    #endregion

    #region Sfx

    /// <summary>
    /// Number of effect sources created in OnEnable; when all of them are busy, a new effect is
    /// dropped and null is returned.
    /// </summary>
    [SerializeField]
    private int audioSourcesPoolSize = 64;

    /// <summary>
    /// Rebuilt from the two parallel lists below after deserialization.
    /// </summary>
    public Dictionary<SoundEffect, SoundData> sounds = new Dictionary<SoundEffect, SoundData>();

    // For unity serialization version
    [SerializeField, HideInInspector]
    private List<string> soundKeys = new List<string>();
    [HideInInspector, SerializeField]
    private List<SoundData> soundValues = new List<SoundData>();

    /// <summary>
    /// A pooled source sits in one of these two lists at a time, moved between them by
    /// PlaySfxInternal, Deactivate and Reset.
    /// </summary>
    private List<AudioSource> inactiveSourcesList = new List<AudioSource>();
    private List<AudioSource> activeSourcesList = new List<AudioSource>();

    #endregion

    #region Volume and enabled

    private static bool _isSoundEnable = true;
    private static bool _isMusicEnable = true;
    public static bool IsSoundEnable
    {
        get
        {
            return _isSoundEnable;
        }
        set
        {
            _isSoundEnable = value;
            // Idle sources are muted too, so a source taken from the pool later already has the
            // current setting.
            foreach (AudioSource source in SoundManager.instance.inactiveSourcesList)
            {
                source.mute = !value;
            }
            foreach (AudioSource source in SoundManager.instance.activeSourcesList)
            {   
                source.mute = !value;
            }

            // Saved to the player profile only when a profile exists.
            if (PlayerProfile.instance != null)
            {
                PlayerProfile.instance.Sound = _isSoundEnable;
            }
        }
    }

    public static bool IsMusicEnable
    {
        get
        {
            return _isMusicEnable;
        }
        set
        {
            _isMusicEnable = value;
            // Requires the music sources created in OnEnable to exist.
            _instance.bgmAudioSource[0].mute = !value;
            _instance.bgmAudioSource[1].mute = !value;
            if (PlayerProfile.instance != null)
            {
                PlayerProfile.instance.Music = _isMusicEnable;
            }
        }
    }

    /// <summary>
    /// Inspector multiplier applied on top of musicVolume.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    private float customMusicVolume = 1.0f;
    private float _musicVolume = 1.0f;
    public float musicVolume
    {
        get
        {
            return _musicVolume;
        }
        set
        {
            _musicVolume = value;
        }
    }
    /// <summary>
    /// For example, musicVolume 0.5 with customMusicVolume 0.8 gives 0.4.
    /// </summary>
    private float resultMusicVolume
    {
        get
        {
            return _musicVolume * customMusicVolume;
        }
    }

    #endregion

    #region Sound Data
    [Serializable]
    public class SoundData
    {
        public List<AudioClip> sounds = new List<AudioClip>();
        public float volume = 1.0f;
        public float pitch = 1.0f;

        private int lastSound = -1;

        public AudioClip GetRandomSound()
        {
            if (sounds.Count == 0) return null;
            if (sounds.Count == 1) return sounds[0];

            // Draws from one fewer slot and steps past the previous index, so no clip plays twice
            // in a row. With 3 clips and lastSound 1, a draw of 0 stays 0 and a draw of 1 becomes
            // 2. The first draw, with no previous index, is from every slot.
            int newSound = UnityEngine.Random.Range(0, lastSound < 0 ? sounds.Count : sounds.Count - 1);
            lastSound = lastSound >= 0 && newSound >= lastSound ? ++newSound : newSound;
            return sounds[lastSound];
        }
    }

    public void OnBeforeSerialize()
    {
        // Unity can't serialize dictionary = convert to lists
        soundKeys.Clear();
        soundValues.Clear();
        // Writes one key and one value per enum value, in enum order, and adds empty settings for
        // effects the table lacks, so both lists stay index-aligned and every effect gets an
        // entry.
        foreach (SoundEffect key in Enum.GetValues(typeof(SoundEffect)))
        {
            soundKeys.Add(key.ToString());
            if (!sounds.ContainsKey(key))
            {
                sounds.Add(key, new SoundData());
            }
            soundValues.Add(sounds[key]);
        }
    }

    public void OnAfterDeserialize()
    {
        // Unity can't serialize dictionary = restore dictionary from lists
        sounds.Clear();
        for (int i = 0; i < soundKeys.Count; ++i)
        {
            string key = soundKeys[i];
            try
            {
                // Keys are stored as names, so a renamed or removed enum value fails to parse and
                // is logged and dropped; each key pairs with soundValues by index.
                SoundEffect effect = (SoundEffect)Enum.Parse(typeof(SoundEffect), key);
                sounds.Add(effect, soundValues[i]);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
    #endregion

    #region Whole manager life cycle
    protected override void OnEnable()
    {
        base.OnEnable();
        #region BGM setup
        // Both music sources are 2D and don't loop, so a track ends on its own and ProcessBgm
        // picks the next one.
        for (int i = 0; i < bgmAudioSource.Length; ++i)
        {
            var source = new GameObject("bgm", typeof(AudioSource));
            source.transform.parent = this.transform;
            bgmAudioSource[i] = source.GetComponent<AudioSource>();
            bgmAudioSource[i].loop = false;
            bgmAudioSource[i].playOnAwake = false;
            bgmAudioSource[i].spatialBlend = 0.0f;
            UpdateBgmAudioClipPool();
        }
        #endregion
        #region Sfx setup
        for (int i = 0; i < audioSourcesPoolSize; ++i)
        {
            GameObject sourceObject = new GameObject("AudioSource", typeof(AudioSource));
            AudioSource source = sourceObject.GetComponent<AudioSource>();
            source.loop = false;
            source.playOnAwake = false;
            // New sources start inactive, under the manager, in the idle list.
            sourceObject.SetActive(false);
            sourceObject.transform.parent = this.transform;
            inactiveSourcesList.Add(source);
        }
        #endregion
        // Applied after the music sources exist, because the music setter mutes them.
        if (PlayerProfile.instance != null)
        {
            IsSoundEnable = PlayerProfile.instance.Sound;
            IsMusicEnable = PlayerProfile.instance.Music;
        }
    }

    protected override void OnDisable()
    {
        // Returns playing effects to the idle list first, so destroying that list removes every
        // effect source.
        Reset();
        foreach (AudioSource source in inactiveSourcesList)
        {
            DestroyImmediate(source.gameObject);
        }
        inactiveSourcesList.Clear();
        // OnEnable makes new music sources, so these go as well.
        foreach (AudioSource source in bgmAudioSource)
        {
            DestroyImmediate(source.gameObject);
        }
        base.OnDisable();
    }
    #endregion
    #region Specific manager life cycle and interface (public)
    /// <summary>
    /// Stops all effects by deactivating them and puts them back under the manager in the idle
    /// list; it also forgets the flasher, but leaves the music unchanged.
    /// </summary>
    public void Reset()
    {
        foreach (AudioSource source in activeSourcesList)
        {
            source.gameObject.SetActive(false);
            source.transform.parent = this.transform;
            inactiveSourcesList.Add(source);
        }
        activeSourcesList.Clear();
        flasherAudioSource = null;
    }

    public void SetPlayerCarFlasherState(bool isEnabled)
    {
        bool needNewClip = false;
        // On entering pursuit, remembers the cruise track's position and clip before the fade
        // replaces it.
        if (isEnabled && flasherAudioSource == null)
        {
            bgmPlaybackTime = bgmAudioSource[0].time;
            bgmPlaybackClip = bgmAudioSource[0].clip;
            // If the effect can't start, flasherAudioSource stays null, and the fade below still
            // draws from the cruise list.
            flasherAudioSource = PlaySfx2D(SoundEffect.PlayerCarFlasher, true);
            needNewClip = true;
        }
        else if (!isEnabled && flasherAudioSource != null)
        {
            Deactivate(flasherAudioSource);
            flasherAudioSource = null;
            needNewClip = true;
        }

        if (needNewClip)
        {
            if (bgmFadeTimer > 0)
            {
                // Catch up next clip if previous fade still isn't finished
                FinishBgmCrossFade();
            }
            // Rebuilt after flasherAudioSource changes, because that field chooses between the
            // pursuit and cruise clips.
            UpdateBgmAudioClipPool();
            StartBgmCrossFade(bgmCrossFadeTime);
            if (flasherAudioSource == null && bgmAudioSource[1].clip == bgmPlaybackClip)
            {
                // restore playback time when done chasing, if the same cruise clip was drawn
                bgmAudioSource[1].time = bgmPlaybackTime;
            }
        }
    }

    public AudioSource PlaySfx(SoundEffect effect, GameObject parent)
    {
        // The position defaults to zero, so the source sits at the parent's origin and stays
        // attached to it until deactivated.
        return PlaySfxInternal(effect, parent: parent.transform);
    }

    public AudioSource PlaySfx(SoundEffect effect, Vector3 position)
    {
        // Set as a local position while the source is still under the manager, so the position is
        // relative to the manager's transform.
        return PlaySfxInternal(effect, position);
    }

    public AudioSource PlaySfx2D(SoundEffect effect, bool loop = false)
    {
        // A spatial blend of 0 makes the sound 2D; the other overloads keep the default of 1,
        // which is fully 3D.
        return PlaySfxInternal(effect, spatialBlend: 0.0f, loop: loop);
    }

    public AudioSource PlaySfx2D(AudioClip clip, bool loop = false)
    {
        return PlaySfxInternal(clip, spatialBlend: 0.0f, loop: loop);
    }

    #endregion
    #region PlaySfxInternal methods
    AudioSource PlaySfxInternal(SoundEffect effect,
        Vector3 localPosition = default(Vector3), Transform parent = null, float spatialBlend = 1.0f, bool loop = false)
    {
        if (!sounds.ContainsKey(effect))
        {
            Debug.LogError("Can't find data sound for effect " + effect);
            return null;
        }
        var soundData = sounds[effect];
        // Volume and pitch are applied after the clip overload resets them to 1, and the name lets
        // StopSfx find this source.
        var source = PlaySfxInternal(soundData.GetRandomSound(), localPosition, parent, spatialBlend, loop);
        if (source)
        {
            source.name = effect.ToString();
            source.volume = soundData.volume;
            source.pitch = soundData.pitch;
        }
        else
        {
            Debug.LogError("PlaySfxInternal: can't find clip for " + effect + " effect");
        }
        return source;
    }

    AudioSource PlaySfxInternal(AudioClip clip,
        Vector3 localPosition = default(Vector3), Transform parent = null, float spatialBlend = 1.0f, bool loop = false)
    {
        if (!clip)
        {
            Debug.LogError("PlaySfxInternal clip is null");
            return null;
        }
        // With every pooled source busy, the sound is dropped.
        if (inactiveSourcesList.Count == 0)
        {
            return null;
        }
        var source = inactiveSourcesList.First();
        inactiveSourcesList.RemoveAt(0);
        activeSourcesList.Add(source);
        // Clears the previous effect name so StopSfx can't match a reused source, and the previous
        // effect's volume and pitch.
        source.name = "AudioSource";
        source.volume = 1.0f;
        source.pitch = 1.0f;
        source.clip = clip;
        if (parent != null)
        {
            source.transform.parent = parent;
        }
        source.transform.localPosition = localPosition;
        source.spatialBlend = spatialBlend;
        source.loop = loop;
        source.gameObject.SetActive(true);
        source.Play();
        return source;
    }
    #endregion


    public void StopSfx(SoundEffect effect)
    {
        string effectName = effect.ToString();
        int i = 0;
        // The index advances only when nothing was removed, since Deactivate takes the source out
        // of this list. Matching sources that have already stopped are left for LateUpdate.
        while (i < activeSourcesList.Count)
        {
            AudioSource source = activeSourcesList[i];
            if (source.name == effectName && source.isPlaying)
            {
                source.Stop();
                Deactivate(source);
            }
            else
            {
                ++i;
            }
        }
    }

    private void Deactivate(AudioSource source)
    {
        activeSourcesList.Remove(source);
        inactiveSourcesList.Add(source);
        source.gameObject.SetActive(false);
        // Back under the manager, as in Reset, so the object PlaySfx attached it to can't take it
        // along when destroyed.
        source.transform.parent = this.transform;
    }


    void LateUpdate()
    {
        // Walks the list the same removal-safe way as StopSfx. Finished sources go back to the
        // pool, while looping ones stay until stopped.
        for (int i = 0; i < activeSourcesList.Count; )
        {
            AudioSource source = activeSourcesList[i];
            if (!source.isPlaying)
            {
                Deactivate(source);
            }
            else
            {
                ++i;
            }
        }
        ProcessBgm();
    }

    void ProcessBgm()
    {
        // When the current track ends, the next drawn clip starts at the full target volume. With
        // both clip lists empty the clip is null, and this repeats each frame.
        if (!bgmAudioSource[0].isPlaying)
        {
            bgmAudioSource[0].clip = GetNextBgmAudioClip();
            bgmAudioSource[0].volume = resultMusicVolume;
            bgmAudioSource[0].Play();
        }

        // Handle crossfade
        if (bgmAudioSource[0].clip != null && bgmAudioSource[1].clip != null)
        {
            // Update fade time
            bgmFadeTimer -= Time.deltaTime;
            if (bgmFadeTimer <= 0)
            {
                // Swapping makes the faded-in source slot 0 and empties slot 1, which ends the
                // fade.
                FinishBgmCrossFade();
            }
            else
            {
                // The factor runs from 1 toward 0: with a fade time of 0.3 and 0.15 seconds left,
                // both sources play at half the target volume.
                float factor = (bgmFadeTimer / bgmCrossFadeTime);
                bgmAudioSource[0].volume = factor * resultMusicVolume;
                bgmAudioSource[1].volume = (1 - factor) * resultMusicVolume;
            }
        }
        else if (!Mathf.Approximately(bgmAudioSource[0].volume, resultMusicVolume))
        {
            // synch volume when no crossfade
            var dir = (bgmAudioSource[0].volume > resultMusicVolume) ? -1.0f : 1.0f;
            // Slides one full volume unit per bgmCrossFadeTime: with 0.3 seconds that is about 3.3
            // per second, so going from 1 to 0.5 takes 0.15 seconds.
            var partialVolume = (dir * Time.deltaTime) / bgmCrossFadeTime;
            // Stops at the target instead of stepping past it.
            var volume = bgmAudioSource[0].volume + partialVolume;
            bgmAudioSource[0].volume = dir > 0 ? Mathf.Min(volume, resultMusicVolume) : Mathf.Max(volume, resultMusicVolume);
        }

        if (bgmAudioSource[0].clip && bgmAudioSource[1].clip == null)
        {
            // Start fade when remaining time equal to cross fade time
            if (bgmAudioSource[0].time > bgmAudioSource[0].clip.length - bgmCrossFadeTime)
            {
                // The fade lasts exactly the remaining time, so the next track reaches full volume
                // as the current one ends; a 60 second clip at 59.8 seconds fades over 0.2
                // seconds.
                StartBgmCrossFade(bgmAudioSource[0].clip.length - bgmAudioSource[0].time);
            }
        }

        // Change pitch from player sped
        if (GamePlay.playerCar)
        {
            // The cruise curve applies without the flasher and the pursuit curve with it; without
            // the matching curve, the pitch stays 1.
            float resultPitch = 1.0f;
            if (playerCarSpeedToPitch != null && flasherAudioSource == null)
            {
                resultPitch = playerCarSpeedToPitch.Evaluate(GamePlay.playerCar.SpeedInKmH);
            }
            else if (playerCarSpeedToPitchPursuit != null && flasherAudioSource != null)
            {
                resultPitch = playerCarSpeedToPitchPursuit.Evaluate(GamePlay.playerCar.SpeedInKmH);
            }
            bgmAudioSource[0].pitch = resultPitch;
            bgmAudioSource[1].pitch = resultPitch;
        }
    }

    /// <summary>
    /// Clip lists for normal play and for while the flasher runs; the pool copies one of them.
    /// </summary>
    [SerializeField]
    public List<AudioClip> bgmCruise = new List<AudioClip>();
    [SerializeField]
    public List<AudioClip> bgmPursuit = new List<AudioClip>();

    /// <summary>
    /// Maps the player car's speed in km/h to music pitch, used for both music sources.
    /// </summary>
    [SerializeField]
    private AnimationCurve playerCarSpeedToPitch = new AnimationCurve();

    [SerializeField]
    private AnimationCurve playerCarSpeedToPitchPursuit = new AnimationCurve();
    

    AudioClip GetNextBgmAudioClip()
    {
        // Refilled only when empty, so each clip in the list plays once before any repeats, though
        // a clip can still repeat across a refill.
        if (bgmAudioClipPool.Count == 0)
        {
            UpdateBgmAudioClipPool();
        }
        AudioClip newClip = null;
        if (bgmAudioClipPool.Count > 0)
        {
            int newClipIdx = UnityEngine.Random.Range(0, bgmAudioClipPool.Count);
            newClip = bgmAudioClipPool[newClipIdx];
            bgmAudioClipPool.RemoveAt(newClipIdx);
        }
        return newClip;
    }
    void UpdateBgmAudioClipPool()
    {
        // A copy, so drawing clips never changes the serialized lists.
        bgmAudioClipPool = new List<AudioClip>(flasherAudioSource != null ? bgmPursuit : bgmCruise);
    }

    void StartBgmCrossFade(float fadeTime)
    {
        bgmFadeTimer = fadeTime;
        bgmAudioSource[1].clip = GetNextBgmAudioClip();
        // The incoming track starts silent in slot 1, and ProcessBgm raises it while lowering slot
        // 0.
        bgmAudioSource[1].volume = 0;
        bgmAudioSource[1].Play();
    }

    void FinishBgmCrossFade()
    {
        // Also used to cut a running fade short; slot 1 is stopped and cleared, so ProcessBgm sees
        // no fade.
        bgmFadeTimer = 0;
        var temp = bgmAudioSource[0];
        bgmAudioSource[0] = bgmAudioSource[1];
        bgmAudioSource[1] = temp;
        bgmAudioSource[0].volume = resultMusicVolume;
        bgmAudioSource[1].volume = 0;
        bgmAudioSource[1].Stop();
        bgmAudioSource[1].clip = null;
    }
}
