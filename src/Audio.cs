/*
 * Static audio facade backed by one persistent GameObject. This component's Awake creates the clip
 * cache and records that object, so the component must exist in a scene before any Play or Cache
 * call. Background music is handed to Bgm components added to that object, with activeBgm tracking
 * the latest one, while sound effects play as one-shot clips at the main camera. Volume and mute
 * settings live in static fields, and only the volumes are persisted by Save and Load.
 */
using UnityEngine;
using System.Collections.Generic;

public class Audio : MonoBehaviour
{
	public static Bgm activeBgm;

	private static bool bgmMuted, sfxMuted;
	private static float bgmVolume, sfxVolume;
	private static Dictionary<string, AudioClip> cacheList;
	
	public static GameObject obj = null;
	
	public static void New()
	{
		bgmVolume = sfxVolume = 0.5f;
	}

	public static void Save()
	{
		PlayerPrefs.SetFloat("audio_bgm_volume", bgmVolume);
		PlayerPrefs.SetFloat("audio_sfx_volume", sfxVolume);
	}

	public static void Load()
	{
		// PlayerPrefs.GetFloat returns 0 for a missing key, so loading without an earlier Save
		// leaves both volumes at 0.
		bgmVolume = PlayerPrefs.GetFloat("audio_bgm_volume");
		sfxVolume = PlayerPrefs.GetFloat("audio_sfx_volume");
	}
	
	void Awake() {
		cacheList = new Dictionary<string, AudioClip>();
		obj = transform.gameObject;
		DontDestroyOnLoad(obj);
	}

	public static void PlayBgm(string audioName, bool loop, float loopPoint = 0)
	{
        AudioClip audioClip = Resources.Load("Audio/" + audioName) as AudioClip;
		// Each call adds a fresh Bgm component to the persistent object and points activeBgm at
		// it.
		activeBgm = obj.AddComponent<Bgm>();
		activeBgm.Play(audioClip, bgmVolume, bgmMuted, loop, loopPoint);
	}
	
	public static void PlaySfx(string audioName, bool stayOnLoad = false)
	{
		// Muted or zero-volume effects return before any clip is looked up or loaded.
		if (!sfxMuted && sfxVolume > 0)
		{
			AudioClip audioClip;
			if (cacheList.ContainsKey(audioName))
			{
				audioClip = cacheList[audioName];
			}
			else
			{
				audioClip = Resources.Load("Audio/" + audioName) as AudioClip;
			}
			AudioSource.PlayClipAtPoint(audioClip, Camera.main.transform.position, sfxVolume);
			if (stayOnLoad)
			{
				// PlayClipAtPoint creates a temporary object named "One shot audio"; marking it
				// keeps the effect playing through a scene load.
				DontDestroyOnLoad(GameObject.Find("One shot audio"));
			}
		}
	}

	public static void CacheSfx(string audioName)
	{
		AudioClip audioClip = Resources.Load("Audio/" + audioName) as AudioClip;
		// The clip is loaded on every call, but a name that is already cached keeps its first
		// clip.
		if (!cacheList.ContainsKey(audioName))
		{
			cacheList.Add(audioName, audioClip);
		}
	}
	
	public static void FadeBgm(Bgm.FadeType fadeType, float time = 1)
	{
		activeBgm.Fade(fadeType, time);
	}

	public static void StopBgm()
	{
		activeBgm.Stop();
	}

	public static void SetMuteBgm(bool value)
	{
		bgmMuted = value;
		if (activeBgm != null) activeBgm.SetMute(value);
	}
	
	public static void SetMuteSfx(bool value)
	{
		sfxMuted = value;
	}

	public static void SetMute(bool value)
	{
		bgmMuted = sfxMuted = value;
	}

	public static bool IsBgmMuted()
	{
		return bgmMuted;
	}
	
	public static bool IsSfxMuted()
	{
		return sfxMuted;
	}

	public static void SetBgmVolume(float value)
	{
		// Volumes are clamped to 0..1, so 1.3 stores 1 and -0.2 stores 0.
		if (value < 0)
		{
			value = 0;
		}
		else if (value > 1)
		{
			value = 1;
		}
		bgmVolume = value;
		if (activeBgm != null) activeBgm.SetVolume(bgmVolume);
	}

	public static void SetSfxVolume(float value)
	{
		if (value < 0)
		{
			value = 0;
		}
		else if (value > 1)
		{
			value = 1;
		}
		sfxVolume = value;
	}

	public static void SetVolume(float value)
	{
		SetBgmVolume(value);
		SetSfxVolume(value);
	}

	public static void Pause()
	{
		activeBgm.Pause();
	}

	public static void Unpause()
	{
		activeBgm.Unpause();
	}

	public static float GetBgmVolume()
	{
		return bgmVolume;
	}
	
	public static float GetSfxVolume()
	{
		return sfxVolume;
	}
}
