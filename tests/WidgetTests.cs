/*
 * Builds the game's UI and effect components by hand with Play.Object and Play.Add, steps the host
 * clock, and checks layout, tween timing, clamping and event routing. The helpers Window and
 * Victory put together the child objects those components look up. A component's Awake or Start
 * can depend on its children existing, so objects are created in the order the component expects,
 * and some are kept inactive until they are complete. The timings in the asserts are the tween
 * lengths that the tests expect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// HUD, message box, windows, effects, widgets, victory, animation loading and number formats.
/// </summary>
public class WidgetTests
{
	[Fact]
	public void HudPadsItsDisplaysByTheCameraWidth()
	{
		Play.Boot();
		GameObject hud = Play.Object("HUD");
		hud.SetActive(false);
		GameObject bottom = Play.Object("Bottom", hud);
		HorizontalLayoutGroup ability = Play.Object("Ability Display", bottom).Add<HorizontalLayoutGroup>();
		GridLayoutGroup life = Play.Object("Life Display", bottom).Add<GridLayoutGroup>();
		GridLayoutGroup ammo = Play.Object("Ammo Display", bottom).Add<GridLayoutGroup>();
		HorizontalLayoutGroup stage = Play.Object("Stage Display", bottom).Add<HorizontalLayoutGroup>();
		Button items = Play.Object("Items", hud).Add<Button>();
		GameObject selection = Play.Object("Selection", items.gameObject);
		hud.Add<HUD>("buttonItems", items);
		hud.SetActive(true);
		Host.Step(0.02f);
		// At the default 16:9 aspect, the life, ammo and stage displays get 50 units of padding on
		// each side.
		Assert.Equal((50, 50, 50, 50, 50, 50), (life.padding.left, life.padding.right, ammo.padding.left, ammo.padding.right, stage.padding.left, stage.padding.right));
		// The ability display gets half as much, 25 on each side.
		Assert.Equal((25, 25), (ability.padding.left, ability.padding.right));
		// The items button's selection marker starts hidden.
		Assert.False(selection.activeSelf);
	}

	private static GameObject Window()
	{
		// WindowTween needs a CanvasGroup on the same object, so that component is added first.
		GameObject window = Play.Object("Window");
		window.Add<CanvasGroup>();
		window.Add<WindowTween>();
		return window;
	}

	[Fact]
	public void MessageBoxShowsItsTextAndCallsTheHandlerOfTheButtonTapped()
	{
		Play.Boot();
		GameObject gameObject = Play.Object("Message Box");
		Button yes = Play.Object("Button Yes", gameObject).Add<Button>();
		Button no = Play.Object("Button No", gameObject).Add<Button>();
		Text text = Play.Object("Text Message", Play.Object("Content", gameObject)).Add<Text>();
		MessageBox box = gameObject.Add<MessageBox>();
		var taps = new List<string>();
		box.onClickYes += () => taps.Add("yes");
		box.onClickNo += () => taps.Add("no");
		box.Show("Sure?");
		Assert.Equal("Sure?", text.text);
		yes.onClick.Invoke();
		no.onClick.Invoke();
		Assert.Equal(new[] { "yes", "no" }, taps);
		// Each button tap plays a click sound, so two one-shots are playing.
		Assert.Equal(2, Play.Count("One shot audio"));
		gameObject.SetActive(false);
		yes.onClick.Invoke();
		// A box that has been deactivated ignores taps, and the count stays at two.
		Assert.Equal(2, taps.Count);
	}

	[Fact]
	public void WindowsFadeAndScaleInThenOutAndDeactivateOrDestroy()
	{
		Play.Boot();
		GameObject window = Window();
		CanvasGroup group = window.GetComponent<CanvasGroup>();
		window.GetComponent<WindowTween>().Show();
		Assert.Equal(0, group.alpha);
		Host.Step(0.06f);
		// Show starts from alpha 0. Halfway through the 0.12 s tween the alpha is about 0.6 and
		// the scale just under 1.
		Assert.InRange(group.alpha, 0.5f, 0.7f);
		Assert.InRange(window.transform.localScale.x, 0.97f, 0.99f);
		Host.Step(0.06f);
		Assert.Equal((1f, 1f), (group.alpha, window.transform.localScale.x));
		window.GetComponent<WindowTween>().Hide();
		// Hide makes the group non-interactable at once, before the fade has finished.
		Assert.False(group.interactable);
		Host.Step(0.12f);
		Assert.False(window.activeSelf);
		// Show(true) skips the tween and shows the window fully at once.
		window.GetComponent<WindowTween>().Show(true);
		Assert.Equal((1f, true), (group.alpha, window.activeSelf));
		// This hide destroys the window instead of deactivating it.
		window.GetComponent<WindowTween>().Hide(false, true);
		Host.Step(0.12f);
		Assert.True(window.Equals(null));

		GameObject tutorial = Play.Object("Tutorial");
		tutorial.transform.position = new Vector3(1, 1);
		tutorial.Add<CanvasGroup>();
		tutorial.Add<TutorialTween>().Show(1, 0);
		// Show(1, 0) starts the panel 0.4 to the left of its position and slides it back over 0.32
		// s while fading in.
		Assert.Equal(0.6f, tutorial.transform.position.x, 4);
		Host.Step(0.32f);
		Assert.Equal((1f, 1f), (tutorial.transform.position.x, tutorial.GetComponent<CanvasGroup>().alpha));
		tutorial.GetComponent<TutorialTween>().Hide();
		Host.Step(0.32f);
		Assert.True(tutorial.Equals(null));
	}

	[Fact]
	public void FloatingTextAndEffectsDriftFadeAndAreDestroyed()
	{
		Play.Boot();
		GameObject text = Play.Object("Text");
		CanvasGroup group = text.Add<CanvasGroup>();
		text.Add<TextEffectTween>();
		// The floating text stays fully opaque for the first 0.3 s while rising 0.15 to 0.2.
		Host.Step(0.3f);
		Assert.Equal(1, group.alpha);
		Assert.InRange(text.transform.position.y, 0.15f, 0.2f);
		Host.Step(0.3f);
		Assert.InRange(group.alpha, 0.4f, 0.6f);
		Host.Step(0.24f);
		// It fades out after that and is destroyed before 0.84 s.
		Assert.True(text.Equals(null));

		GameObject effect = Play.Object("Effect");
		SpriteRenderer sprite = Play.Object("Sprite", effect).Add<SpriteRenderer>();
		effect.Add<EffectTransform>();
		Host.Step(0.16f);
		// The effect's sprite fades in, stays opaque, fades out again and is destroyed by about
		// 4.56 s.
		Assert.InRange(sprite.color.a, 0.4f, 0.6f);
		Host.Step(1);
		Assert.Equal(1, sprite.color.a);
		Host.Step(2.1f);
		Assert.InRange(sprite.color.a, 0.4f, 0.6f);
		Host.Step(1.3f);
		Assert.True(effect.Equals(null));
	}

	[Fact]
	public void WidgetsCountClampSortSwapSpritesAndRouteThePointer()
	{
		Play.Boot();
		Text text = Play.Object("Gold").Add<Text>();
		// Counts from 0 to 1500 over 1 second with a ticking sound.
		text.gameObject.Add<NumberAnimator>().StartAnimate(0, 1500, 1, true);
		Host.Step(0.5f);
		// Halfway through, the number is between 700 and 800.
		Assert.InRange(int.Parse(text.text.Replace(",", "")), 700, 800);
		Assert.True(Play.Count("One shot audio") > 0);
		Host.Step(0.6f);
		// The final value is written with a thousands separator.
		Assert.Equal("1,500", text.text);
		Host.Step(0.2f);
		Assert.Equal(0, Play.Count("One shot audio"));
		text.GetComponent<NumberAnimator>().StartAnimate(1500, 1500, 1, true);
		Host.Step(0.2f);
		// When start and end are equal, no ticking sound is played.
		Assert.Equal(0, Play.Count("One shot audio"));

		Bar bar = Play.Bar(Play.Object("Unit"));
		bar.value = 1.5f;
		// Values are clamped to the range 0 to 1, and the bar's x scale follows the value.
		Assert.Equal((1f, 1f), (bar.value, bar.Get<Transform>("bar").localScale.x));
		bar.value = -1;
		Assert.Equal(0, bar.value);
		bar.sortingOrder = 7;
		// The bar is drawn one sorting order above its background.
		Assert.Equal((8, 7), (bar.Get<Transform>("bar").GetComponent<SpriteRenderer>().sortingOrder, bar.Get<Transform>("background").GetComponent<SpriteRenderer>().sortingOrder));

		var sprites = new[] { new Sprite(), new Sprite() };
		GameObject image = Play.Object("Image");
		Image picture = image.Add<Image>();
		image.Add<MultiImage>("sprites", sprites).index = 1;
		// Setting index shows the sprite at that position in the array.
		Assert.Same(sprites[1], picture.sprite);

		PointerEvent pointer = Play.Object("Pointer").Add<PointerEvent>();
		var events = new List<string>();
		pointer.OnClick += o => events.Add("click");
		pointer.OnLeftClick += o => events.Add("left click");
		pointer.OnRightDown += o => events.Add("right down");
		pointer.OnDown += o => events.Add("down");
		pointer.OnMiddleUp += o => events.Add("middle up");
		pointer.OnEnter += o => events.Add("enter");
		pointer.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
		pointer.OnPointerDown(new PointerEventData { button = PointerEventData.InputButton.Right });
		pointer.OnPointerUp(new PointerEventData { button = PointerEventData.InputButton.Middle });
		pointer.OnPointerEnter(new PointerEventData());
		// A button-specific event fires before the general one, as with left click before click
		// and right down before down.
		Assert.Equal(new[] { "left click", "click", "right down", "down", "middle up", "enter" }, events);
	}

	private static Victory Victory()
	{
		GameObject gameObject = Play.Object("Victory");
		var gems = new LWFObject[3];
		for (int i = 0; i < 3; i++)
		{
			gems[i] = Play.Object("Gem " + (i + 1), gameObject).Add<LWFObject>();
			// The gems start inactive; Victory turns them on when the badge fires its trigger.
			gems[i].gameObject.SetActive(false);
		}
		return gameObject.Add<Victory>("lwfBadge", Play.Object("Badge", gameObject).Add<LWFObject>(),
			"lwfShine", Play.Object("Shine", gameObject).Add<LWFObject>(), "lwfGemList", gems);
	}

	[Fact]
	public void VictoryShowsGemsOneByOneShinesAtThreeThenFinishesAndCompletes()
	{
		Play.Boot();
		Victory victory = Victory();
		LWFObject badge = victory.Lwf("lwfBadge");
		LWFObject[] gems = victory.Get<LWFObject[]>("lwfGemList");
		int completed = 0;
		victory.onComplete += () => completed++;
		victory.Show(3, false);
		// The shine stays hidden until the last gem has shown.
		Assert.False(victory.transform.FindChild("Shine").gameObject.activeSelf);
		badge.DispatchEvent("trigger");
		Assert.True(gems[2].gameObject.activeSelf);
		// Only the first gem starts its show animation. The next one waits for this one's complete
		// event and then a delay.
		Assert.Equal(("show", null), (gems[0].GetLabel("_root.mc"), gems[1].GetLabel("_root.mc")));
		Assert.Equal(new[] { "sfx gem 1" }, Play.Sounds());
		gems[0].DispatchEvent("complete");
		Host.Step(0.72f);
		gems[1].DispatchEvent("complete");
		Host.Step(0.72f);
		Assert.Equal("show", gems[2].GetLabel("_root.mc"));
		Assert.Equal(new[] { "sfx gem 2" }, Play.Sounds());
		gems[2].DispatchEvent("complete");
		// The third gem's complete turns the shine on and moves the badge to its finish label.
		Assert.True(victory.transform.FindChild("Shine").gameObject.activeSelf);
		Assert.Equal("finish", badge.GetLabel("_root.mc"));
		badge.DispatchEvent("finish");
		// The badge's finish event hides the shine and the gems again.
		Assert.False(victory.transform.FindChild("Shine").gameObject.activeSelf || gems[0].gameObject.activeSelf);
		badge.DispatchEvent("complete");
		// onComplete is raised by the badge's complete event, once per Show.
		Assert.Equal(1, completed);
		Host.Step(1);
		victory.Show(1, false);
		badge.DispatchEvent("trigger");
		Assert.Equal(new[] { "sfx gem 2" }, Play.Sounds());
		badge.DispatchEvent("complete");
		Assert.Equal(2, completed);

		Victory none = Victory();
		none.Show(0, true);
		none.Lwf("lwfBadge").DispatchEvent("trigger");
		// With no gems, the trigger moves the badge straight to finish.
		Assert.Equal("finish", none.Lwf("lwfBadge").GetLabel("_root.mc"));
	}

	[Fact]
	public void LoaderLoadsFromItsSourceAndPlayOnceRemovesItsParentWhenComplete()
	{
		Play.Boot();
		GameObject effect = Play.Object("Effect");
		LWFLoader loader = Play.Object("LWF", effect).Add<LWFLoader>("source", "enemy 3", "playOnce", true);
		Host.Step(0.02f);
		// The path is built as LWFAssets/<source>.swf/<source>.
		Assert.Equal("LWFAssets/enemy 3.swf/enemy 3", loader.path);
		loader.DispatchEvent("complete");
		// With playOnce set, the complete event destroys the loader's parent object as well.
		Assert.True(effect.Equals(null));
	}

	[Fact]
	public void NumbersGetThousandsSeparatorsAndLeadingZeros()
	{
		Assert.Equal(new[] { "999", "1,000", "1,234,567" }, new[] { 999, 1000, 1234567 }.Select(GlobalServices.ToCurrencyFormat));
		// ShowDigit pads to the width given but does not cut a longer number down to it.
		Assert.Equal(("007", "1234"), (GlobalServices.ShowDigit(7, 3), GlobalServices.ShowDigit(1234, 3)));
		// Substring returns what follows the prefix, which is how an item id is read from a config
		// key.
		Assert.Equal("2", GlobalServices.Substring("item_price_2", "item_price_"));
	}
}
