/*
 * Runs the title screen: it scales the logo to the camera width, starts the title music and wires
 * the Play and Reset buttons. Play starts the opening animation until stage 1 is cleared; after
 * that it goes through a transition to the Menu scene. The opening ends in the Game scene, either
 * when its "trigger" event fires or when the skip button is pressed. Reset asks for confirmation
 * in a message box before it recreates and saves the save data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Title : MonoBehaviour
{
	[SerializeField] private GameObject transitionPrefab;
	[SerializeField] private GameObject messageBoxPrefab;
	[SerializeField] private GameObject openingPrefab;
	[SerializeField] private Transform  canvas;
	[SerializeField] private GameObject overlay;
	[SerializeField] private GameObject cheatSheet;

	private Transform title;
	private Button buttonPlay;
	private Button buttonSkipOpening;
	private GameObject imageSkipOpening;
	private GameObject messageBox;

	private void Start()
	{
		title             = canvas.FindChild("Title");
		buttonPlay        = canvas.FindChild("Button Play").GetComponent<Button>();
		buttonSkipOpening = canvas.FindChild("Button Skip Opening").GetComponent<Button>();
		imageSkipOpening  = GameObject.Find("Skip Opening");

		// The scale drops by 0.2 for every 4.8 units of width below 19.2, so a width of 19.2 gives
		// 1.0 and a width of 14.4 gives 0.8.
		var ratio = 1.0f - (19.2f - MainCamera.GetWidth()) / 4.8f * 0.2f;
		title.localScale = new Vector3(ratio, ratio, 1.0f);

		buttonPlay.onClick.AddListener(OnClickPlay);
		canvas.FindChild("Button Reset").GetComponent<Button>().onClick.AddListener(OnClickReset);
		// The skip button and its image stay hidden until InitializeOpening shows them.
		buttonSkipOpening.gameObject.SetActive(false);
		imageSkipOpening.SetActive(false);

		Audio.PlayBgm("bgm title", true, 3.4f);
		Audio.FadeBgm(Bgm.FadeType.In, 0.5f);
	}

	private void Destroy()
	{
		buttonPlay.onClick.RemoveListener(OnClickPlay);
		buttonSkipOpening.onClick.RemoveListener(OnClickSkipOpening);
	}

	private void OnClickPlay()
	{
		// The listener is removed first so that a second click cannot start the opening or a
		// transition twice.
		buttonPlay.onClick.RemoveListener(OnClickPlay);
		if (!Stage.IsCleared(1))
		{
			Stage.Select(1);
			InitializeOpening();
		}
		else
		{
			AddTransition(LoadMenu);
		}

		Audio.PlaySfx("sfx click");
	}

	private void OnClickReset()
	{
		// ConfirmReset runs only when Yes is pressed, and No just closes the box.
		ShowMessageBox("All progress including in-app purchases will be deleted.\nDo you want to reset save data?", ConfirmReset);
		Audio.PlaySfx("sfx click");
	}

	private void ConfirmReset()
	{
		// Deleting, then creating new data, then saving, in this order, replaces the stored data
		// with a new set.
		Data.Delete();
		Data.New();
		Data.Save();
	}

	private void OnClickSkipOpening()
	{
		buttonSkipOpening.onClick.RemoveListener(OnClickSkipOpening);
		LoadGame(null, null);
	}

	private void InitializeOpening()
	{
		Audio.FadeBgm(Bgm.FadeType.Out, 0.5f);
		var opening = Instantiate(openingPrefab).transform.FindChild("LWF").GetComponent<LWFObject>();
		opening.AddEventHandler("trigger", LoadGame);

		buttonSkipOpening.gameObject.SetActive(true);
		buttonSkipOpening.onClick.AddListener(OnClickSkipOpening);
		imageSkipOpening.transform.position = new Vector3(MainCamera.GetHalfWidth() - 1.1f, MainCamera.GetHalfHeight() - 0.5f);
		imageSkipOpening.SetActive(true);

		Audio.PlayBgm("bgm pre boss 1", true, 0.0f);
	}

	/// <summary>
	/// The messageBox field holds only the latest box, and CloseMessageBox later unsubscribes and
	/// hides that box.
	/// </summary>
	private void ShowMessageBox(string message, System.Action buttonYesHandler = null, System.Action buttonNoHandler = null)
	{
		messageBox = Instantiate(messageBoxPrefab);
		messageBox.transform.SetParent(canvas, false);
		messageBox.GetComponent<WindowTween>().Show(false);
		messageBox.GetComponent<MessageBox>().Show(message);
		// CloseMessageBox is subscribed before the caller's handlers, so it runs first for either
		// button.
		messageBox.GetComponent<MessageBox>().onClickYes += CloseMessageBox;
		messageBox.GetComponent<MessageBox>().onClickNo  += CloseMessageBox;
		if (buttonYesHandler != null)
		{
			messageBox.GetComponent<MessageBox>().onClickYes += buttonYesHandler;
		}

		if (buttonNoHandler != null)
		{
			messageBox.GetComponent<MessageBox>().onClickNo += buttonNoHandler;
		}

		messageBox.transform.position = new Vector2(0.0f, 0.0f);
		overlay.SetActive(true);
	}

	private void CloseMessageBox()
	{
		messageBox.GetComponent<MessageBox>().onClickYes -= CloseMessageBox;
		messageBox.GetComponent<MessageBox>().onClickNo  -= CloseMessageBox;
		messageBox.GetComponent<WindowTween>().Hide(false, false);
		overlay.SetActive(false);
	}

	private void AddTransition(System.Action callback)
	{
		var transition = Instantiate(transitionPrefab);
		transition.GetComponent<Transition>().onTrigger += callback;

		Audio.PlaySfx("sfx transition", true);
	}

	private void LoadMenu()
	{
		Audio.FadeBgm(Bgm.FadeType.Out, 0.5f);
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// The parameters let this method serve as the opening's event handler, and the skip button
	/// passes null for both.
	/// </summary>
	private void LoadGame(LWF.Movie movie, LWF.Button button)
	{
		Audio.FadeBgm(Bgm.FadeType.Out, 0.5f);
		SceneManager.LoadScene("Game");
	}
}
