/*
 * Drives the e-mail account screens through scripted taps and typing, then checks PlayerPrefs,
 * which screens are enabled and the texts shown against what the server's accounts answer. SignUp
 * is also how the other test classes reach the game list with a fresh account.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The e-mail account screens against the server stand-in.
/// </summary>
public class AccountTests
{
	/// <summary>
	/// A new address for each call, because the server refuses an e-mail it already holds and keeps
	/// its accounts in memory across tests.
	/// </summary>
	static string NewEmail()
	{
		return "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
	}

	/// <summary>
	/// Home → "use e-mail" → the e-mail (and a name when given) → play.
	/// </summary>
	public static string SignUp(Game game, string email, string name = null)
	{
		string commands = "tap 368 1100\nwait 0.5\ntap 360 448\ntype " + email + "\ndone\n";
		if(name != null)
			commands += "tap 360 645\ntype " + name + "\ndone\n";
		// Returns the screen dump after submitting, for callers that want to check it.
		return game.Run(commands + "tap 360 769\nwait 0.5\nscreen");
	}

	[Fact]
	public void SignUpLogsTheNewPlayerIn()
	{
		Game game = new Game();
		string email = NewEmail(), name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);
		SignUp(game, email, name);
		Assert.Equal(email, PlayerPrefs.GetString("UserEmail"));
		Assert.Equal(name, PlayerPrefs.GetString("UserName"));
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserID"));
		// 100 coins and 5 kisses are what the server gives every new account.
		Assert.Equal(100, PlayerPrefs.GetInt("UserCoins"));
		Assert.Equal(5, PlayerPrefs.GetInt("UserBombs"));
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		Assert.False(Game.Get<LoginUI>().enabled);
	}

	[Fact]
	public void SignUpRefusesEmptyMalformedAndTakenNames()
	{
		Game first = new Game();
		string name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);
		// The first game takes the name, so the second game's attempt to use it must be refused.
		SignUp(first, NewEmail(), name);

		Game game = new Game();
		// Submitting with nothing typed stays on the login screen and raises no alert.
		game.Run("tap 368 1100\nwait 0.5\ntap 360 769\nwait 0.5");
		Assert.True(Game.Get<LoginUI>().enabled);
		Assert.DoesNotContain("Alert/okbtn", game.Screen());

		game.Run("tap 360 448\ntype not-an-email\ndone\ntap 360 769\nwait 0.5");
		Assert.Contains("Invalid Email Address", game.Screen());

		// The server refuses a name that another account holds, comparing without regard to case.
		game.Run("tap 358 755\nwait 0.5\ntap 360 448\ntype " + NewEmail() + "\ndone\ntap 360 645\ntype " + name + "\ndone\ntap 360 769\nwait 0.5");
		Assert.Contains("User name already taken.", game.Screen());
		Assert.True(Game.Get<LoginUI>().enabled);
	}

	[Fact]
	public void SignInAsksThePasswordAndChecksIt()
	{
		string email = NewEmail();
		SignUp(new Game(), email);
		string password = Game.PasswordOf(email);

		Game game = new Game();
		// A known e-mail with no name typed leads to the password step, with the e-mail shown as a
		// label.
		string screen = game.Run("tap 368 1100\nwait 0.5\ntap 360 448\ntype " + email + "\ndone\ntap 360 769\nwait 0.5\nscreen");
		Assert.Contains("label 58,400 604x97 " + email, screen);
		Assert.Contains("Password", screen);

		game.Run("key Escape\nwait 0.5");
		Assert.Contains("Please enter your e-mail address.", game.Screen());

		// The server gives this same text for an unknown e-mail or a wrong password.
		game.Run("tap 360 769\nwait 0.5\ntap 360 645\ntype wrong1\ndone\ntap 360 769\nwait 0.5");
		Assert.Contains("Invalid Email or Password.", game.Screen());
		// Once the alert is closed, the wrong password must no longer be on screen.
		Assert.DoesNotContain("wrong1", game.Run("tap 358 755\nwait 0.5\nscreen"));

		game.Run("tap 360 645\ntype " + password + "\ndone\ntap 360 769\nwait 0.5");
		Assert.Equal(email, PlayerPrefs.GetString("UserEmail"));
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		// The device keeps no plain password.
		Assert.NotEqual(password, PlayerPrefs.GetString("UserPassword"));
	}

	[Fact]
	public void ForgotPasswordAnswersEachCase()
	{
		string email = NewEmail();
		SignUp(new Game(), email);
		Game game = new Game();
		game.Run("tap 368 1100\nwait 0.5");
		// Each pair is the text typed and the alert expected: a registered address, an
		// unregistered one, and then text that is not an e-mail at all.
		foreach(string[] asked in new[]{ new[]{ email, "New Password sent." }, new[]{ NewEmail(), "Email address not found." }, new[]{ "nobody", "Invalid Email." } })
		{
			string screen = game.Run("tap 372 880\nwait 0.5\nscreen");
			Assert.True(screen.Contains("Forgot Password?"), screen + game.Log);
			game.Run("tap 355 636\ntype " + asked[0] + "\ndone\ntap 358 755\nwait 0.5");
			Assert.Contains(asked[1], game.Screen());
			game.Run("tap 358 755\nwait 0.5");
		}
	}

	[Fact]
	public void DebugLoginScreenSignsUpThenLogsIn()
	{
		string email = NewEmail(), name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Game game = new Game();
		// On the debug screen, an e-mail and a name with no password signs up and saves the name.
		game.Run("enable test2\ntap 60 60\ntype " + email + "\ndone\ntap 60 160\ntype " + name + "\ndone\ntap 60 450\nwait 0.2");
		Assert.Contains(name + " Username Saved", game.Screen());
		Assert.Equal(name, PlayerPrefs.GetString("UserName"));
		string id = PlayerPrefs.GetString("UserID"), password = Game.PasswordOf(email);
		Assert.NotEqual(password, PlayerPrefs.GetString("UserPassword"));

		// With the password typed, the same screen logs in and shows the raw server answer,
		// keeping the same user id.
		game.Run("tap 60 270\ntype " + password + "\ndone\ntap 60 450\nwait 0.2");
		Assert.Contains("\"success\":1", game.Screen());
		Assert.Equal(id, PlayerPrefs.GetString("UserID"));
		Assert.NotEqual(password, PlayerPrefs.GetString("UserPassword"));
	}

	[Fact]
	public void ConstantsDownloadsPlayFromTheServer()
	{
		Game game = new Game();
		game.Run("enable Constants\nwait 0.2");
		Assert.Contains("WWW ", game.Log.ToString());
		Assert.DoesNotContain("its error", game.Log.ToString());
	}
}
