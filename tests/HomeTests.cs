/*
 * Starts a fresh Game in each test and drives it with newline-separated script commands (tap x y,
 * wait seconds, key, type, done, screen). It then checks the text dump that Run returns, along
 * with the enabled flags, PlayerPrefs and Runtime state left behind. The tests cover the first
 * start, the e-mail login round trip and the quit alert.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start and the home screen.
/// </summary>
public class HomeTests
{
	[Fact]
	public void StartShowsHomeScreenAndCreatesSettings()
	{
		Game game = new Game();
		string screen = game.Run("screen");
		foreach(string texture in new[]{ "Home/upperbg", "Home/lowerbg", "Home/Loginwithfbbtn", "Home/UseEmailbtn" })
			Assert.Contains(texture, screen);
		// A first start stores Sound and Alert as 1 and creates some UserID key, whose value is
		// not checked.
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(1, PlayerPrefs.GetInt("Alert"));
		Assert.True(PlayerPrefs.HasKey("UserID"));
	}

	[Fact]
	public void UseEmailOpensLoginAndBackReturnsHome()
	{
		Game game = new Game();
		string login = game.Run("tap 368 1100\nwait 0.5\nscreen");
		Assert.Contains("Login/lblEmailLogin", login);
		Assert.Contains("Please enter your e-mail address.", login);
		Assert.False(Game.Get<HomeUI>().enabled);

		game.Run("tap 360 448\ntype ann@example.com");
		Assert.True(TouchScreenKeyboard.visible);
		Assert.Contains("ann@example.com", game.Run("screen"));

		game.Run("done\nkey Escape\nwait 0.5");
		Assert.True(Game.Get<HomeUI>().enabled);
		Assert.False(Game.Get<LoginUI>().enabled);
		Assert.Contains("Home/UseEmailbtn", game.Run("screen"));
	}

	[Fact]
	public void BackKeyAsksBeforeQuitting()
	{
		Game game = new Game();
		string alert = game.Run("key Escape\nwait 0.5\nscreen");
		Assert.Contains("Are you sure ?", alert);

		// The alert's right button at 476,751 only dismisses it; the left one at 242,751, tapped
		// below, plays the kiss sound and requests quit.
		game.Run("tap 476 751\nwait 0.5");
		Assert.DoesNotContain("Are you sure", game.Run("screen"));
		Assert.False(Runtime.QuitRequested);

		string quit = game.Run("key Escape\nwait 0.5\ntap 242 751");
		Assert.Contains("sound: Sounds/kiss", quit);
		Assert.True(Runtime.QuitRequested);
	}
}
