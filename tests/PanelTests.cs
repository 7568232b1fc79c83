/*
 * Feeds simulated drags and taps through Game.Run into a DragablePanel or UpdownPanel, while a
 * Ticker calls the panel's AfterDrag from Update each frame so its position advances after that
 * frame's touch events. Positions read between waits check fling deceleration, springing back past
 * either end, the 100 px pull-to-refresh hold and the UpdownPanel's flip between -177 and 0. The
 * last test counts Dragstart lines in the game log to check that re-enabling a screen does not
 * double its listeners.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// DragablePanel and UpdownPanel fed by touch input through EasyTouch, AfterDrag run each frame.
/// Panels of earlier tests stay on EasyTouch's static events; they only move themselves.
/// </summary>
public class PanelTests
{
	// Calls Tick in Update, after EasyTouch's Update of the same frame, as the screens do.
	class Ticker : MonoBehaviour
	{
		/// <summary>
		/// Update calls Tick unguarded, so it must be assigned right after AddComponent, before the
		/// next frame runs.
		/// </summary>
		public System.Action Tick;
		void Update() { Tick(); }
	}

	static Game Start(System.Action tick)
	{
		Game game = new Game();
		Game.Get<HomeUI>().enabled = false;
		new GameObject("ticker").AddComponent<Ticker>().Tick = tick;
		return game;
	}

	static DragablePanel Dragable(out Game game)
	{
		DragablePanel p = new DragablePanel();
		game = Start(p.AfterDrag);
		return p;
	}

	[Fact]
	public void FlingGlidesSlowsAndStopsOrIsStoppedByATouch()
	{
		Game game;
		DragablePanel p = Dragable(out game);
		p.PanelSize = 5000;
		game.Run("drag 360 1000 360 700 10");
		float a = p.PanelCurrentPos;
		Assert.InRange(a, -600, -300);
		game.Run("wait 0.3");
		float b = p.PanelCurrentPos;
		game.Run("wait 0.3");
		float c = p.PanelCurrentPos;
		Assert.True(a - b > b - c && b - c > 0);
		game.Run("wait 1");
		float end = p.PanelCurrentPos;
		// 300 px dragged, then 3000 px/s falling to 0 over 1 s: about 1550 px more.
		Assert.InRange(end, -1900, -1800);
		game.Run("wait 0.5");
		Assert.Equal(end, p.PanelCurrentPos);

		game.Run("drag 360 1000 360 700 10\nwait 0.2\ntap 100 100");
		float held = p.PanelCurrentPos;
		game.Run("wait 0.5");
		Assert.Equal(held, p.PanelCurrentPos);
	}

	[Fact]
	public void PulledPastEitherEndSpringsBack()
	{
		Game game;
		DragablePanel p = Dragable(out game);
		p.PanelSize = 500;
		// With PanelSize 500 the allowed range is 0 to -500: pulling 200 px down overshoots 0 and
		// pulling 800 px up overshoots -500, and each settles back on its bound.
		game.Run("drag 360 300 360 500 10");
		Assert.InRange(p.PanelCurrentPos, 100, 200);
		game.Run("wait 2");
		Assert.InRange(p.PanelCurrentPos, 0, 1);

		game.Run("drag 360 1100 360 300 10");
		Assert.InRange(p.PanelCurrentPos, -800, -600);
		game.Run("wait 2");
		Assert.InRange(p.PanelCurrentPos, -501, -499);
	}

	[Fact]
	public void PullDownOf100PxStartsRefreshAndHoldsUntilItEnds()
	{
		Game game;
		DragablePanel p = Dragable(out game);
		p.PanelSize = 2000;
		p.RefreshingEnable = true;
		// A 60 px pull stays under the refresh threshold and springs back; the 150 px pull below
		// starts refresh and parks the panel at 100 until RefreshEnd is set.
		game.Run("drag 360 300 360 360 3\nwait 2");
		Assert.False(p.RefreshStart);
		Assert.InRange(p.PanelCurrentPos, 0, 1);

		game.Run("drag 360 300 360 450 10\nwait 2");
		Assert.True(p.RefreshStart);
		Assert.InRange(p.PanelCurrentPos, 99, 101);
		p.RefreshEnd = true;
		game.Run("wait 2");
		Assert.InRange(p.PanelCurrentPos, 0, 1);
	}

	// An upper menu as the drawing screen has: hidden at -177, shown at 0, grip at y 150-200.
	static UpdownPanel Updown(out Game game)
	{
		UpdownPanel p = new UpdownPanel();
		p.thisPanelMotiontype = UpdownPanel.PanelMotionType.UPDOWN;
		p.dragFrom = p.panelCurrentpos = -177;
		p.dragTo = 0;
		p.TouchboundArea = new Rect(0, 0, 720, 204);
		p.TapArea = new Rect(260, 150, 260, 50);
		game = Start(p.AfterDrag);
		return p;
	}

	[Fact]
	public void TapInsideItsAreaFlipsTheUpdownPanel()
	{
		Game game;
		UpdownPanel p = Updown(out game);
		game.Run("tap 390 600\nwait 0.3");
		Assert.Equal(-177f, p.panelCurrentpos);
		game.Run("tap 390 175");
		Assert.InRange(p.panelCurrentpos, -176, -1);
		game.Run("wait 0.3");
		Assert.Equal(0f, p.panelCurrentpos);
		game.Run("tap 390 175\nwait 0.3");
		Assert.Equal(-177f, p.panelCurrentpos);
	}

	[Fact]
	public void UpdownSwipeStaysInBoundsAndSettlesAfterRelease()
	{
		Game game;
		UpdownPanel p = Updown(out game);
		// Each extreme starts at the opposite end, so the asserts pass only if both -177 and 0
		// were reached; the per-frame Ticker also proves that neither was passed during the 400 px
		// drag.
		float min = 0, max = -177;
		new GameObject("bounds").AddComponent<Ticker>().Tick = () =>
		{
			min = Mathf.Min(min, p.panelCurrentpos);
			max = Mathf.Max(max, p.panelCurrentpos);
		};
		game.Run("drag 360 20 360 420 10\nwait 0.3\ndrag 360 200 360 0 10\nwait 0.3");
		Assert.Equal(-177f, min);
		Assert.Equal(0f, max);
		Assert.Equal(-177f, p.panelCurrentpos);

		// Half-way swipes: the panel goes on to the end the swipe points at.
		game.Run("drag 360 20 360 100 4");
		Assert.InRange(p.panelCurrentpos, -96, -1);
		game.Run("wait 0.3");
		Assert.Equal(0f, p.panelCurrentpos);
		game.Run("drag 360 150 360 100 2");
		Assert.InRange(p.panelCurrentpos, -176, -51);
		game.Run("wait 0.3");
		Assert.Equal(-177f, p.panelCurrentpos);
	}

	[Fact]
	public void ALeftScreensPanelsStopHearingSwipes()
	{
		Game game = new Game();
		// Split yields one more piece than there are matches, so the before-and-after difference
		// is the number of Dragstart lines that one drag adds.
		System.Func<int> dragStarts = () => {
			int before = game.Log.ToString().Split("Dragstart").Length;
			game.Run("drag 360 1250 360 1100");
			return game.Log.ToString().Split("Dragstart").Length - before;
		};
		game.Run("enable DrawscreenUI\nwait 0.1");
		int first = dragStarts();
		game.Run("disable DrawscreenUI\nenable DrawscreenUI\nwait 0.1");
		Assert.Equal(first, dragStarts());
	}
}
