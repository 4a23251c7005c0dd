/*
 * Plays audio clips loaded at startup from Resources/Sounds, keyed by clip name. Each one-shot
 * sound gets a temporary child AudioSource that is destroyed after the clip's length. Looping
 * sounds go to the shared loopSoundSource or, when a postfix is given, to a child object stored
 * under that postfix so StopLoopSound can find it. A delayed loop is counted down in Update and
 * then started on the shared source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer: MonoBehaviour
{

	public static SoundPlayer Instance;

	Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

	public AudioSource oneShotSoundsSource;
	public AudioSource loopSoundSource;
	public AudioSource[] sources;


	SortedList<string,GameObject>loopObjectsList = new SortedList<string,GameObject>();
	bool isSoundMuted;
	float delayedLoopPlay;
	float delayedPlay;
	AudioClip delayedLoopClip;
	AudioClip delayedClip;
	bool canStop;

	#region Methods
	void Awake()
	{
		Instance = this;
		GetAllSounds();
	}



	void Start()
	{

	}

	void Update()
	{
		if(delayedLoopPlay>0 && canStop)
		{
			delayedLoopPlay -=Time.deltaTime;
			if(delayedLoopPlay<=0)
			{

				delayedLoopPlay = 0;
				// Called with the default delay and postfix, so it plays on the shared source.
				PlayLoopSound(delayedLoopClip);
			}
		}
	}

	void GetAllSounds()
	{
		Object[]clips = Resources.LoadAll("Sounds");
		if(clips.Length>0)
		{
			// Each loaded asset is cast to AudioClip, so another asset type in the folder throws.
			// Two clips with the same name make Dictionary.Add throw.
			foreach (AudioClip item in clips) {
				sounds.Add(item.name,item);
			}
		}
		else
		{
			Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
		}
	}

	public void PlaySound(AudioClip clip)
	{
		// The test uses Unity's null check, so destroyed clips are treated as missing.
		if(clip)
		{
			if(sounds.ContainsKey(clip.name))
			{
				CreateOneShotObject(clip, clip.name);
			}
			else
				Debug.LogWarning("Can't find audioclip with name : "+clip.name);
		}
		else
		{
			Debug.LogWarning("Audioclip not attached to script");
		}
	}


	void CreateOneShotObject(AudioClip clip, string postfix)
	{

		GameObject go = new GameObject();
		go.transform.parent = this.transform;
		AudioSource aud = go.AddComponent<AudioSource>();
		go.name = "OneShotObject_" + postfix;
		aud.PlayOneShot(clip);
		Destroy(go, clip.length);
	}

	public void PlayLoopSound(AudioClip clip, float delay = 0, string postfix = "")
	{
		if(clip)
		{
		if(sounds.ContainsKey(clip.name))
		{
			
				if(delay == 0)
				{

					if(postfix == string.Empty)
					{
						
						// While the shared source is playing, a new clip is ignored rather than
						// replacing the current one.
						if(!loopSoundSource.isPlaying)
						{
							loopSoundSource.clip = sounds[clip.name];
							loopSoundSource.loop = true;
							loopSoundSource.Play();
						}

					}
					else
					{
						CreateLoopObject(clip, postfix);
					}
				}
				else
				{
					// Only one delayed loop is pending at a time; a later delayed call replaces
					// it.
					delayedLoopPlay = delay;
					delayedLoopClip = clip;
					canStop = true;
				}
			}
			else
				Debug.LogWarning("Can't find audioclip with name : "+clip.name);
		}
		else
		{
			Debug.LogWarning("Audioclip not attached to script");
		}
	}



	void CreateLoopObject(AudioClip clip, string postfix)
	{
		GameObject go = new GameObject();
		go.transform.parent = this.transform;
		AudioSource aud = go.AddComponent<AudioSource>();
		go.name = "LoopSoundObject_"+postfix;
		aud.clip = sounds[clip.name];
		aud.loop = true;
		aud.Play();
		// Reusing a postfix that is still in the list makes SortedList.Add throw
		// ArgumentException.
		loopObjectsList.Add(postfix,go);
	}

	public void StopLoopSound(string postfix = "")
	{
		
		if(postfix == string.Empty)
		{
			loopSoundSource.Stop();
			loopSoundSource.loop = false;
			loopSoundSource.clip = null;
			// Also cancels any loop still waiting in Update.
			StopDelayedSound();
		}
		else
			if(loopObjectsList.ContainsKey(postfix))
		{
			
			Destroy(loopObjectsList[postfix].gameObject);
			loopObjectsList.Remove(postfix);
		}

	}

	void StopDelayedSound()
	{
		if(canStop)
		{
			canStop = false;
			delayedLoopPlay = 0;
			delayedLoopClip = null;
		}
		
	}

	public void MuteSounds(bool flag)
	{
		// Only the sources in this array are muted; one-shot and postfix loop objects have their
		// own sources.
		foreach (AudioSource source in sources) {
			source.mute = flag;
		}
	}
	#endregion

	/// <summary>
	/// Affects only the shared loop source; postfix loops keep their pitch.
	/// </summary>
	public void SetLoopPitch(float value)
	{
		loopSoundSource.pitch = value;
	}

	public void SetLoopVolume(float value)
	{
		loopSoundSource.volume = value;
		if(loopObjectsList.Count>0)
		{
			foreach (GameObject item in loopObjectsList.Values) {
				item.GetComponent<AudioSource>().volume = value;
			}
		}
	}

	

}
