/*
 * Boots the game into its first scene and drives it the way a player would, by invoking button
 * handlers, stepping the host clock and dispatching animation events. The tests cover boot, saving
 * and restoring every kind of progress, the reset dialog, the settings sliders, music and sound
 * effects, and the scene transition. Saves go to a temporary prefs file, and booting again with
 * the same file stands in for restarting the app. Scene changes are read from Host.Scene.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Boot, title, reset, saves, settings, music and the scene transition.
/// </summary>
public class StartTests
{
	private static void Tap(string name)
	{
		// Invokes the click handlers directly, with no pointer event or raycast involved, so the
		// button only has to exist and be active to be found.
		GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
	}

	private static string Music()
	{
		// Equals(null) catches a destroyed music object as well as a missing one, since Unity's
		// objects compare equal to null once destroyed.
		return Audio.activeBgm.Equals(null) ? null : Audio.activeBgm.Get<AudioSource>("audioSource").clip.name;
	}

	[Fact]
	public void BootMakesTheUidOnceLoadsEverythingAndStartsTheServices()
	{
		string file = Path.GetTempFileName();
		Play.Boot(file);
		string uid = PlayerPrefsX.GetString("uid");
		// The uid is created on the first boot as a 40-character string and kept in the prefs.
		Assert.Equal(40, uid.Length);
		Assert.Equal(50, Data.GetGold());
		Assert.Equal("Stage 1", Stage.GetCaption(1));
		Assert.Equal(150, Stage.GetReward(1));
		Assert.True(Heyzap.HeyzapAds.started);
		Assert.Equal(uid, OmniataSDK.Omniata.Instance.launchedUserId);
		Assert.NotNull(IAPManager.Instance);
		Data.AddGold(25);
		Data.Save();
		// Saved to the file and then cleared in memory, so the 75 read after the next boot can
		// only have come from the file.
		Data.New();

		Play.Boot(file);
		Assert.Equal(uid, PlayerPrefsX.GetString("uid"));
		Assert.Equal(75, Data.GetGold());

		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under a culture that writes decimals with a comma, the config values must still parse as
		// 0.012, 0.8 and 1.2.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Play.Boot();
			Assert.Equal((0.012f, 0.8f), (EnemyStatus.GetStatusValue(Enemy.Id.ZombieBoy, EnemyStatus.Status.Speed), EnemyStatus.GetSize(Enemy.Id.ZombieBoy).x));
			Assert.Equal(0.012f, RefugeeStatus.GetStatusValue(Refugee.Id.Normal, RefugeeStatus.Status.Speed));
			Assert.Equal(1.2f, UpgradeTree.GetValue(UpgradeTree.Branch.Refugee, 1));
		}
		finally
		{
			// The previous culture is restored even when an assertion fails, so later tests are
			// not parsed under de-DE.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void PlayOnANewSaveShowsTheOpeningThenLoadsGame()
	{
		Play.Boot();
		Assert.Equal("bgm title", Music());
		Tap("Button Play");
		// On a new save, Play selects stage 1 and switches to the pre-boss music, with the
		// skip-opening button showing.
		Assert.Equal(1, Stage.GetSelectedStage());
		Assert.Equal("bgm pre boss 1", Music());
		Assert.NotNull(GameObject.Find("Button Skip Opening"));
		Assert.NotNull(GameObject.Find("Skip Opening"));
		// The second tap on Play starts the opening animation, and exactly one copy of it exists.
		Tap("Button Play");
		Assert.Equal(1, Play.Count("Opening(Clone)"));

		// The opening's trigger event is what loads the Game scene.
		GameObject.Find("Opening(Clone)").transform.FindChild("LWF").GetComponent<LWFObject>().DispatchEvent("trigger");
		Assert.Equal("Game", Host.Scene);
	}

	[Fact]
	public void TitleScalesWithTheCameraAndFadesItsMusicIn()
	{
		Play.Boot(null, 4f / 3f);
		// At a 4:3 aspect the title is scaled to 0.8, checked to three decimals.
		Assert.Equal(0.8f, GameObject.Find("Canvas").transform.FindChild("Title").localScale.x, 3);
		AudioSource source = Audio.activeBgm.Get<AudioSource>("audioSource");
		Host.Step(0.1f);
		// The title music fades in from silence. After 0.1 s it is between 0.05 and 0.2, and by
		// 0.6 s it has reached 0.5.
		Assert.InRange(source.volume, 0.05f, 0.2f);
		Host.Step(0.5f);
		Assert.Equal(0.5f, source.volume, 2);
		Host.Step(3.5f);
		Assert.Equal(3.4f, source.time, 3);
	}

	[Fact]
	public void SkipOpeningLoadsGameAndAClearedSaveGoesThroughTheTransitionToMenu()
	{
		Play.Boot();
		Tap("Button Play");
		Tap("Button Skip Opening");
		Assert.Equal("Game", Host.Scene);

		Stage.Select(1);
		Stage.Start();
		Stage.Clear(1);
		Data.Save();
		Play.Boot(null);
		// Booting with no prefs file loads no named scene, so Host.Scene is null.
		Assert.Null(Host.Scene);
		Stage.Select(1);
		Stage.Clear(1);
		Tap("Button Play");
		Assert.Null(GameObject.Find("Button Skip Opening"));
		// Once a stage has been cleared, Play skips the opening and goes through the transition,
		// which needs one step before its trigger fires.
		Host.Step(0.1f);
		GameObject.Find("Transition(Clone)").transform.FindChild("LWF").GetComponent<LWFObject>().DispatchEvent("trigger");
		Assert.Equal("Menu", Host.Scene);
		// The transition object is still there after Menu has loaded.
		Assert.NotNull(GameObject.Find("Transition(Clone)"));
	}

	[Fact]
	public void ResetYesRecreatesAndSavesTheSaveAndNoOnlyCloses()
	{
		Play.Boot();
		Data.AddGold(100);
		Tap("Button Reset");
		// The message box needs 0.2 s of steps before its text and overlay can be checked.
		Host.Step(0.2f);
		Assert.StartsWith("All progress", GameObject.Find("Text Message").GetComponent<Text>().text);
		Assert.True(GameObject.Find("Overlay").activeSelf);
		Tap("Button No");
		Host.Step(0.2f);
		Assert.Null(GameObject.Find("Message Box(Clone)"));
		// Answering No closes the box and leaves the gold at 50 + 100 = 150.
		Assert.Equal(150, Data.GetGold());

		Tap("Button Reset");
		Host.Step(0.2f);
		Tap("Button Yes");
		Assert.Equal(50, Data.GetGold());
		// Yes resets the gold to 50 and writes it to the prefs straight away, with no separate
		// Data.Save call.
		Assert.Equal(50, PlayerPrefsX.GetInt("gold"));
	}

	[Fact]
	public void EveryProgressSurvivesARestart()
	{
		string file = Path.GetTempFileName();
		Play.Boot(file);
		Data.AddGem(9);
		Data.tutorialShootIntroduced = true;
		UpgradeTree.LevelUp(UpgradeTree.Branch.Critical);
		HeroStatus.LevelUp(Hero.Id.Sniper, HeroStatus.Status.Damage);
		HeroStatus.Unlock(Hero.Id.Rocketeer);
		EnemyStatus.Introduce(Enemy.Id.Wolf);
		RefugeeStatus.Introduce(Refugee.Id.Super);
		Ability.Unlock(Ability.Id.Stop);
		Achievement.Submit(3, Achievement.Type.Sum, 7);
		Item.AddStock(Item.Id.Heal, 2);
		GoldPack.ClaimFree();
		Stage.Select(1);
		Stage.Clear(2);
		Audio.SetSfxVolume(0.25f);
		Data.Save();
		Data.New();

		Play.Boot(file);
		// The 9 gems added plus 2 paid by clearing with 2 gems give 11.
		Assert.Equal(11, Data.GetGem());
		Assert.True(Data.tutorialShootIntroduced);
		Assert.Equal(1, UpgradeTree.GetLevel(UpgradeTree.Branch.Critical));
		Assert.Equal(1, HeroStatus.GetLevel(Hero.Id.Sniper, HeroStatus.Status.Damage));
		Assert.True(HeroStatus.IsUnlocked(Hero.Id.Rocketeer));
		Assert.True(EnemyStatus.IsIntroduced(Enemy.Id.Wolf));
		Assert.True(RefugeeStatus.IsIntroduced(Refugee.Id.Super));
		Assert.True(Ability.IsUnlocked(Ability.Id.Stop));
		// The Sum achievement's goal is 50, so 7 submitted reads as 7/50.
		Assert.Equal(7f / 50, Achievement.GetProgress(3), 3);
		Assert.Equal(2, Item.GetStock(Item.Id.Heal));
		Assert.False(GoldPack.IsFreeCooldownReady());
		Assert.Equal(2, Stage.GetGemAcquired(1));
		Assert.True(Stage.IsCleared(1));
		Assert.Equal(0.25f, Audio.GetSfxVolume());

		Data.Delete();
		// Data.Delete removes the save that was written above.
		Assert.False(Data.HasSavedData());
	}

	[Fact]
	public void SettingsSlidersSetTheVolumesAndHidingSaves()
	{
		Play.Boot();
		GameObject panel = Play.Object("Settings");
		// The panel stays inactive until its sliders exist, so Settings only starts on activation,
		// when it can find Bgm/Slider and Sfx/Slider.
		panel.SetActive(false);
		Slider bgm = Play.Object("Slider", Play.Object("Bgm", panel)).Add<Slider>();
		Slider sfx = Play.Object("Slider", Play.Object("Sfx", panel)).Add<Slider>();
		panel.Add<Settings>();
		panel.SetActive(true);
		// On activation the bgm slider shows the current music volume, 0.5.
		Assert.Equal(0.5f, bgm.value);
		bgm.value = 0.8f;
		sfx.value = 0.3f;
		Assert.Equal(0.8f, Audio.GetBgmVolume());
		Assert.Equal(0.8f, Audio.activeBgm.Get<AudioSource>("audioSource").volume);
		Assert.Equal(0.3f, Audio.GetSfxVolume());
		panel.SetActive(false);
		// Hiding the panel stores the volume in the prefs.
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("audio_bgm_volume"));
		bgm.value = 0.1f;
		// Once the panel is hidden, moving its slider no longer changes the volume.
		Assert.Equal(0.8f, Audio.GetBgmVolume());
	}

	[Fact]
	public void MusicLoopsPausesMutesFadesOutAndEffectsPlay()
	{
		Play.Boot();
		Audio.StopBgm();
		Audio.PlayBgm("bgm pre boss 1", true);
		AudioSource source = Audio.activeBgm.Get<AudioSource>("audioSource");
		Assert.True(source.loop && source.isPlaying);
		Audio.Pause();
		Assert.False(source.isPlaying);
		Audio.Unpause();
		Audio.SetMuteBgm(true);
		Assert.True(source.mute && source.isPlaying);
		Audio.SetBgmVolume(2);
		// A volume of 2 is clamped to 1.
		Assert.Equal(1, source.volume);
		Audio.FadeBgm(Bgm.FadeType.Out, 0.5f);
		Host.Step(0.3f);
		Assert.InRange(source.volume, 0.2f, 0.6f);
		Host.Step(0.3f);
		// A 0.5 s fade-out destroys the music object. After 0.6 s both the source and activeBgm
		// compare equal to null.
		Assert.True(Audio.activeBgm.Equals(null) && source.Equals(null));
		// The volume can be set and read back while no music is playing.
		Audio.SetBgmVolume(0.4f);
		Assert.Equal(0.4f, Audio.GetBgmVolume());

		Audio.PlaySfx("sfx click", true);
		Audio.PlaySfx("sfx hero shot 1");
		Assert.Equal(2, Play.Count("One shot audio"));
		UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
		// Loading a scene removes one of the two effects; the one started with true is kept.
		Assert.Equal(1, Play.Count("One shot audio"));
		Host.Step(0.12f);
		// The effect still playing ends within 0.12 s and its object is removed.
		Assert.Equal(0, Play.Count("One shot audio"));
		Audio.SetMuteSfx(true);
		Audio.PlaySfx("sfx click");
		Audio.SetMuteSfx(false);
		// A muted effect creates no one-shot object, even after mute is turned off again.
		Assert.Equal(0, Play.Count("One shot audio"));
	}

	[Fact]
	public void TransitionIsKeptAcrossALoadAndCallsBackOnItsTrigger()
	{
		Play.Boot();
		GameObject transition = Play.Object("Transition");
		int calls = 0;
		transition.Add<Transition>().onTrigger += () => calls++;
		LWFObject lwf = Play.Object("LWF", transition).Add<LWFObject>();
		// One step lets the new components start before the scene load.
		Host.Step(0.02f);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
		lwf.DispatchEvent("trigger");
		Assert.Equal(1, calls);
		// The transition survives the load, and its trigger calls onTrigger exactly once.
		Assert.False(transition.Equals(null));
	}
}
