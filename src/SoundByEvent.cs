/*
 * Plays configured sound effects when lifecycle or UI events fire on this object. Awake groups the
 * inspector list by event into a lookup. Each event handler then plays every effect listed for its
 * event through the shared sound manager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sounds on events.
/// Methods OnClick() OnActivate() OnDeactivate() intended for UIEventListeners.
/// </summary>
public class SoundByEvent : MonoBehaviour
{
	public enum SoundEvent
	{
		None,

		Start,
		OnEnable,
		OnDisable,
		OnClick,
		OnActivate,
		OnDeactivate
	}

	[System.Serializable]
	public class Data
	{
		public SoundEvent soundEvent;
		public SoundEffect soundEffect;
	}

	public List<Data> sounds = new List<Data>();
	
	Dictionary<SoundEvent, List<Data>> _sounds = new Dictionary<SoundEvent, List<Data>>();
	
	/// <summary>
	/// Unity runs Awake before OnEnable and Start, so the lookup is filled by the time those
	/// handlers play sounds. Entries keep their list order, and several entries may share one
	/// event.
	/// </summary>
	void Awake()
	{
		foreach(var d in sounds)
		{
			if(_sounds.ContainsKey(d.soundEvent) == false)
			{
				_sounds.Add(d.soundEvent, new List<Data>());
			}
			
			List<Data> datas = _sounds[d.soundEvent];

			datas.Add(d);
		}
	}

	void Start () {
		
		PlaySounds(SoundEvent.Start);
	}
	
	void OnEnable()
	{
		PlaySounds(SoundEvent.OnEnable);
	}

	void OnDisable()
	{
		PlaySounds(SoundEvent.OnDisable);
	}
	
	void OnClick()
	{
		PlaySounds(SoundEvent.OnClick);
	}
	
	public void OnActivate()
	{
		PlaySounds(SoundEvent.OnActivate);
	}

	public void OnDeactivate()
	{
		PlaySounds(SoundEvent.OnDeactivate);
	}
	
	public void PlaySounds(SoundEvent soundEvent)
	{
		// An event with no entries plays nothing.
		if(_sounds.ContainsKey(soundEvent))
		{
			foreach(var data in _sounds[soundEvent])
			{
				PlaySound(data.soundEffect);
				
			}
		}
	}

	/// <summary>
	/// Each effect plays as 2D and without looping; PlaySoundLoop is the looping variant.
	/// </summary>
	public void PlaySound(SoundEffect soundEffect)
	{
	    SoundManager.instance.PlaySfx2D(soundEffect);
	}
	public void PlaySoundLoop(SoundEffect soundEffect)
	{
	    SoundManager.instance.PlaySfx2D(soundEffect, true);
	}

    public void StopSound(SoundEffect soundEffect)
    {
        SoundManager.instance.StopSfx(soundEffect);
    }
}
