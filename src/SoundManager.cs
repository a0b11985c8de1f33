/*
 * Holds a global sound state with int and string conversions, spawns one-shot positional sounds on
 * temporary objects, and applies the global volume. SetState and SoundStateToInt share the codes 1
 * combat, 2 chestPuzzle, 3 ballPuzzle, with anything else meaning background.
 */
using UnityEngine;

using System;

using Boo.Lang.Runtime;

[Serializable]

public class SoundManager : MonoBehaviour

{
	public static SoundState soundState;
	public static string createSoundPrefix;
	public static int SoundStateToInt()
	{
		var ret = default(int);
		var state = SoundManager.soundState;
		if (state == SoundState.combat)
		{
			ret = 1;
		}
		else
		{
			if (state == SoundState.chestPuzzle)
			{
				ret = 2;
			}
			else
			{
				if (state == SoundState.ballPuzzle)
				{
					ret = 3;
				}
				else
				{
					ret = 0;
				}
			}
		}
		return ret;
	}

	public static string SoundStateToString()
	{
		// Remains "undefined" only for a state none of the four branches matches.
		string ret = "undefined";
		var state = SoundManager.soundState;
		if (state == SoundState.background)
		{
			ret = "background";
		}
		else
		{
			if (state == SoundState.combat)
			{
				ret = "combat";
			}
			else
			{
				if (state == SoundState.chestPuzzle)
				{
					ret = "chestPuzzle";
				}
				else
				{
					if (state == SoundState.ballPuzzle)
					{
						ret = "ballPuzzle";
					}
				}
			}
		}
		return ret;
	}

	public static void SetState(int iValue)
	{
		if (iValue == 1)
		{
			SoundManager.soundState = SoundState.combat;
		}
		else
		{
			if (iValue == 2)
			{
				SoundManager.soundState = SoundState.chestPuzzle;
			}
			else
			{
				if (iValue == 3)
				{
					SoundManager.soundState = SoundState.ballPuzzle;
				}
				else
				{
					SoundManager.soundState = SoundState.background;
				}
			}
		}
	}

	public static void CreateSound(AudioClip aclip, Vector3 pos, bool multiPlay)
	{
		SoundManager.CreateSound(aclip, 0.1f, 1f, pos, multiPlay);
	}

	public static void CreateSound(AudioClip aclip, float rolloff, float volume, Vector3 pos, bool multiPlay)
	{
		// Without multiPlay the clip is skipped while a root object named prefix plus clip name,
		// or that name plus "(clone)", still exists.
		if (!multiPlay)
		{
			if (GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("/", SoundManager.createSoundPrefix), aclip.name)) || GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("/", SoundManager.createSoundPrefix), aclip.name), "(clone)")))
			{
				return;
			}
		}
		var go = new GameObject();
		go.transform.position = pos;
		// This name is the one the duplicate check above searches for.
		go.name = RuntimeServices.op_Addition(SoundManager.createSoundPrefix, aclip.name);
		go.AddComponent("AudioSource");
		go.audio.clip = aclip;
		go.audio.rolloffFactor = rolloff;
		go.audio.volume = volume;
		go.audio.Play();
		// Removes the object half a second after the clip ends, which also lifts the duplicate
		// block for that clip.
		Destroy(go, go.audio.clip.length + 0.5f);
	}

	public static void SetGlobalVolume(int newVolume)
	{
		// Clamped to 0..100, stored, then scaled to the 0..1 listener volume; e.g. 150 becomes 100
		// and a volume of 1.0.
		newVolume = Mathf.Clamp(newVolume, 0, 100);
		Global.volume = newVolume;
		object[] alistenerArray = FindObjectsOfType(typeof(AudioListener));
		// AudioListener.volume is static, so each pass sets the same value; with no listener in
		// the scene it is not set at all.
		for (int  i = 0, count = alistenerArray.Length ; i < count; i++)
		{
			AudioListener.volume = newVolume * 0.01f;
		}
	}

	public void Main()
	{
	}

	static SoundManager()
	{
		SoundManager.soundState = SoundState.background;
		SoundManager.createSoundPrefix = "sound_";
	}
}
