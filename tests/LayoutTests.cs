using UnityEngine;
using Xunit;

/// <summary>
/// CustomUI's layout and animation, and the 0.2 s close of AlertUI and InputBoxUI.
/// </summary>
public class LayoutTests
{
	// Draws one CustomUI button each frame, as the screens do.
	class Probe : MonoBehaviour
	{
		public CustomUI UI;
		public bool Clicked;

		void OnGUI()
		{
			UI.SetMatrix();
			if(UI.Button(new Rect(500,1200,100,60),"probe"))
				Clicked = true;
		}
	}

	[Fact]
	public void RatioAndOffsetFitTheCanvasOnOtherScreens()
	{
		Game game = new Game();
		Game.Get<HomeUI>().enabled = false;
		Screen.SetResolution(2560, 1280, true);
		CustomUI wide = new CustomUI();
		Assert.Equal(1f, wide.ratio);
		Assert.Equal(920f, wide.Xoffset);
		Screen.SetResolution(720, 1600, true);
		CustomUI tall = new CustomUI();
		Assert.Equal(1f, tall.ratio);
		Assert.Equal(0f, tall.Xoffset);

		Screen.SetResolution(1440, 1920, true);
		CustomUI ui = new CustomUI();
		Assert.Equal(1.5f, ui.ratio);
		Assert.Equal(180f, ui.Xoffset);
		// A design rect lands 180 px in and scaled by 1.5, and a tap there hits it.
		Probe probe = new GameObject("probe").AddComponent<Probe>();
		probe.UI = ui;
		game.Run("tap 1000 1845");
		Assert.Contains("button 930,1800 150x90 probe", game.Screen());
		Assert.True(probe.Clicked);

		// While animating, the rect grows out of the screen centre (720,960 px here).
		ui.currOffset = 0f;
		Rect c = ui.ScreenCenterRect(new Rect(100,200,50,60));
		Assert.Equal(new Vector2(720, 960), new Vector2(c.x * ui.ratio, c.y * ui.ratio));
		Assert.Equal(0f, c.width);
		ui.currOffset = 0.5f;
		Assert.Equal(new Rect(120 + 230, 420, 25, 30), ui.ScreenCenterRect(new Rect(100,200,50,60)));
	}

	[Fact]
	public void EaseAnimationRunsOverItsTimeAndClamps()
	{
		new Game();
		CustomUI ui = new CustomUI();
		ui.Starttime = Time.time;
		for(int i = 0; i < 3; i++)
			Runtime.Frame();
		ui.EaseAnimation(0.2f);
		Assert.Equal(0.5f, ui.currOffset, 3);
		for(int i = 0; i < 6; i++)
			Runtime.Frame();
		ui.EaseAnimation(0.2f);
		// Exactly 1: labels show only then.
		Assert.Equal(1f, ui.currOffset);

		ui.closeanimation = true;
		ui.Starttime = Time.time;
		for(int i = 0; i < 3; i++)
			Runtime.Frame();
		ui.EaseAnimation(0.2f);
		Assert.Equal(0.5f, ui.currOffset, 3);
		for(int i = 0; i < 9; i++)
			Runtime.Frame();
		ui.EaseAnimation(0.2f);
		Assert.Equal(0f, ui.currOffset);
	}

	[Fact]
	public void AlertClosesAfterItsAnimation()
	{
		Game game = new Game();
		AlertUI alert = Game.Field<AlertUI>(Game.Get<HomeUI>(), "Alert");
		game.Run("key Escape\nwait 0.5\ntap 476 751");
		Assert.True(alert.Enable);
		// Shrinking: the panel is still drawn, the message is hidden.
		string closing = game.Run("screen");
		Assert.Contains("Alert/alertlbl", closing);
		Assert.DoesNotContain("Are you sure", closing);
		game.Run("wait 0.1");
		Assert.True(alert.Enable);
		game.Run("wait 0.1");
		Assert.False(alert.Enable);
		Assert.DoesNotContain("Alert/alertlbl", game.Run("screen"));
	}

	[Fact]
	public void InputBoxCancelClearsAndClosesAfterItsAnimation()
	{
		Game game = new Game();
		game.Run("tap 368 1100\nwait 0.5\ntap 372 880\nwait 0.5");
		InputBoxUI box = Game.Field<InputBoxUI>(Game.Get<LoginUI>(), "InputBox");
		Assert.True(box.Enable);
		Assert.Contains("Forgot Password?", game.Run("tap 355 636\ntype ann@example.com\nscreen"));
		Assert.Equal("ann@example.com", box.InputText);
		// The box takes at most 50 characters.
		game.Run("type " + new string('a', 40));
		Assert.Equal(50, box.InputText.Length);

		game.Run("tap 607 492");
		Assert.True(box.Enable);
		Assert.Equal(string.Empty, box.InputText);
		game.Run("wait 0.1");
		Assert.True(box.Enable);
		game.Run("wait 0.1");
		Assert.False(box.Enable);
		Assert.DoesNotContain("Forgot Password?", game.Run("screen"));
	}
}
