/*
 * Keeps the music and sound-effect sliders under this object in step with the Audio volumes while
 * the panel is enabled, and saves data through Data.Save when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
	private Slider bgmSlider;
	private Slider sfxSlider;

	private void OnEnable()
	{
		bgmSlider = transform.Find("Bgm/Slider").GetComponent<Slider>();
		// The slider gets its stored value before the listener is added, so this assignment does
		// not call back into Audio.
		bgmSlider.value = Audio.GetBgmVolume();
		bgmSlider.onValueChanged.AddListener(OnChangeBgmVolume);

		sfxSlider = transform.Find("Sfx/Slider").GetComponent<Slider>();
		sfxSlider.value = Audio.GetSfxVolume();
		sfxSlider.onValueChanged.AddListener(OnChangeSfxVolume);
	}

	private void OnDisable()
	{
		bgmSlider.onValueChanged.RemoveListener(OnChangeBgmVolume);
		sfxSlider.onValueChanged.RemoveListener(OnChangeSfxVolume);
		Data.Save();
	}

	private void OnChangeBgmVolume(float value)
	{
		Audio.SetBgmVolume(value);
	}

	private void OnChangeSfxVolume(float value)
	{
		Audio.SetSfxVolume(value);
	}
}
