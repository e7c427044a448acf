/*
 * Plays one music clip on an AudioSource created in Awake, handling looping from a chosen point
 * and timed fades. Stop removes both the source and this component.
 */
using UnityEngine;

public class Bgm : MonoBehaviour
{
	public enum FadeType
	{
		In,
		Out
	}

	private const float fadeUpdateTime = 0.05f;
	
	private AudioSource audioSource;
	private float volume;
	private FadeType fadeType;
	private float volumeRate;
	private float volumeRateStep;
	private float loopPoint;
	
	void Awake() {
		audioSource = gameObject.AddComponent<AudioSource>();
	}

	public void Play(AudioClip audioClip, float volume, bool mute, bool loop, float loopPoint)
	{
		this.volume = volume;
		this.loopPoint = loopPoint;

		audioSource.clip = audioClip;
		audioSource.volume = volume;
		audioSource.mute = mute;
		audioSource.playOnAwake = false;
		if (loop)
		{
			if (loopPoint == 0)
			{
				audioSource.loop = loop;
			}
			else
			{
				// A nonzero loop point loops manually: with a 60 s clip and loopPoint 10, Loop
				// first runs at 60 s and then every 50 s, restarting playback at 10 s.
				InvokeRepeating("Loop", audioClip.length, audioClip.length - loopPoint);
			}
		}
		audioSource.Play();
	}

	public void Pause()
	{
		audioSource.Pause();
	}

	public void Unpause()
	{
		audioSource.UnPause();
	}

	public void Stop()
	{
		CancelInvoke("Loop");
		Destroy(audioSource);
		Destroy(this);
	}

	private void Loop()
	{
		audioSource.time = loopPoint;
		audioSource.Play();
	}

	public void SetMute(bool value)
	{
		audioSource.mute = value;
	}

	public void SetVolume(float volume)
	{
		this.volume = volume;
		audioSource.volume = volume;
	}

	public void Fade(FadeType fadeType, float time)
	{
		this.fadeType = fadeType;
		volumeRate = fadeType == FadeType.In ? 0 : 1;
		// Volume changes by fadeUpdateTime/time each tick, so a 1 s fade moves 0.05 every 0.05 s
		// over about 20 ticks, scaled by the stored volume.
		volumeRateStep = fadeUpdateTime / time;
		InvokeRepeating("FadeUpdate", 0, fadeUpdateTime);
	}

	private void FadeUpdate()
	{
		if (fadeType == FadeType.In)
		{
			volumeRate += volumeRateStep;
			audioSource.volume = volumeRate * volume;
			if (volumeRate >= 1)
			{
				CancelInvoke("FadeUpdate");
			}
		}
		else
		{
			volumeRate -= volumeRateStep;
			audioSource.volume = volumeRate * volume;
			if (volumeRate <= 0)
			{
				CancelInvoke("FadeUpdate");
				// A finished fade-out stops the track and destroys this component.
				Stop();
			}
		}
	}
}
