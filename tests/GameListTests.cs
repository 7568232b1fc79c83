/*
 * Signs up new players through AccountTests.SignUp and drives the game list, word list, draw
 * screen, shops, settings, account and about screens with tap, drag, type and key commands. It
 * checks screen output, enabled components, PlayerPrefs and the server's records. Random names and
 * e-mails keep accounts apart on the shared server. EnsureOpponent signs up one extra player the
 * first time it runs, so a new player has someone among the suggested players. WordList chains
 * these steps into the usual starting point for the word-list, draw-screen and shop tests.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The game list and the screens reached from it, then the rules they rest on.
/// </summary>
public class GameListTests
{
	/// <summary>
	/// Command prefixes reused by the tests: Settings opens the settings menu, Account goes on from
	/// there to the account screen, and Ok dismisses a message box.
	/// </summary>
	const string Settings = "tap 670 180\nwait 0.5\n", Account = Settings + "tap 345 658\nwait 0.5\n", Ok = "tap 358 755\nwait 0.5\n";
	/// <summary>
	/// Static, so it outlives the per-test instances: the extra player is signed up once per run.
	/// </summary>
	static bool opponent;

	/// <summary>
	/// An "n" and eight hex digits of a new Guid, unique enough to keep accounts apart.
	/// </summary>
	static string NewName() { return "n" + Guid.NewGuid().ToString("N").Substring(0, 8); }

	static string NewEmail() { return NewName() + "@example.com"; }

	// Some player to suggest to a new one.
	static void EnsureOpponent()
	{
		if(!opponent)
			AccountTests.SignUp(new Game(), NewEmail());
		opponent = true;
	}

	// A new player starts a game with the first suggested player and opens its word list.
	static Game WordList()
	{
		EnsureOpponent();
		Game game = new Game();
		AccountTests.SignUp(game, NewEmail());
		game.Run("tap 360 525\nwait 0.5\ntap 360 385\nwait 0.5");
		return game;
	}

	static bool On<T>() where T : Behaviour { return Game.Get<T>().enabled; }

	[Fact]
	public void ListShowsHeaderAndGamesRefreshesAndBackAsksToQuit()
	{
		string email = NewEmail(), other = NewName();
		AccountTests.SignUp(new Game(), email);
		// Each new Game starts with empty preferences, so signing back in later needs the id and
		// the password the server holds.
		int id = int.Parse(PlayerPrefs.GetString("UserID"));
		string password = Game.PasswordOf(email);
		Game first = new Game();
		AccountTests.SignUp(first, NewEmail(), other);
		// A second player starts a game against the first by calling createNewGame with the first
		// player's id; the wait lets the request finish.
		Game.Get<GameSelectionUI>().SendMessage("createNewGame", id);
		first.Run("wait 0.2");

		Game game = new Game();
		// Signs the first player in by e-mail and password on a fresh Game.
		string list = game.Run("tap 368 1100\nwait 0.5\ntap 360 448\ntype " + email + "\ndone\ntap 360 769\nwait 0.5\ntap 360 645\ntype " + password + "\ndone\ntap 360 769\nwait 0.5\nscreen");
		foreach(string s in new[]{ "Common/Menu/backbtn", "label 95,167 189x76 100", "label 443,167 131x76 5", "Common/Menu/btnsetting", "label 40,320 640x60 their turn", "label 155,405 360x50 " + other, "suggested players" })
			Assert.Contains(s, list);

		// Coins and the their-turn list are wiped locally, so the refresh that follows must bring
		// both back from the server.
		PlayerPrefs.SetInt("UserCoins", 0);
		GameSelectionUI.theirTurnPlayerData.Clear();
		Assert.DoesNotContain(other, game.Run("screen"));
		// A downward drag on the list refreshes it.
		string refreshed = game.Run("drag 360 600 360 800\nwait 1\nscreen");
		Assert.Contains("label 95,167 189x76 100", refreshed);
		Assert.Contains(other, refreshed);

		Assert.Contains("Are you sure ?", game.Run("tap 50 180\nwait 0.5\nscreen"));
		// Confirming the quit prompt asks the runtime to quit.
		game.Run("tap 242 751");
		Assert.True(Runtime.QuitRequested);
	}

	[Fact]
	public void NewGameGoesOnTopAndOpensItsWordList()
	{
		EnsureOpponent();
		Game game = new Game();
		// The suggested player's name is read from the sign-up output's first suggested row.
		string name = Regex.Match(AccountTests.SignUp(game, NewEmail()), "label 155,475 360x50 (.*)").Groups[1].Value;
		string top = game.Run("tap 360 525\nwait 0.5\nscreen");
		// After the tap, the same name moves up from 475 to the top row at 335, with "just now"
		// under it.
		Assert.Contains("label 155,335 360x50 " + name + "\nlabel 155,390 360x40 just now", top);

		string words = game.Run("tap 360 385\nwait 0.5\nscreen");
		Assert.True(On<GameIntializationUI>());
		// The opened word list belongs to the game at the top of the your-turn list.
		Assert.Equal(GameSelectionUI.yourTurnPlayerData[0].playId, Global.currPlayID);
		foreach(string s in new[]{ "GameInitialization/chooseonelbl", "label 70,367 100x40 easy", "label 70,482 100x40 medium", "label 70,597 100x40 hard", "GameInitialization/wordcoin3", "specials!", "label 238,823 470x35 Romance" })
			Assert.Contains(s, words);
	}

	[Fact]
	public void ChoosingAWordOpensTheDrawScreen()
	{
		Game game = WordList();
		// Read before the taps, from the state WordList left.
		string word = GameIntializationUI.worddatalist[0].name, name = GameSelectionUI.currentPlayerData.PlayerName;
		Assert.Contains("TAP TO DRAW!", game.Run("tap 300 380\nwait 0.5\nscreen"));
		Assert.Contains("You are drawing " + word + " for " + name, game.Run("tap 360 640\nwait 0.5\nscreen"));
	}

	[Fact]
	public void HeaderBackShopsAndSettings()
	{
		Game game = WordList();
		game.Run("tap 50 180\nwait 0.5");
		Assert.True(On<GameSelectionUI>() && !On<GameIntializationUI>());
		// Going back leaves only LoginUI on the menu stack.
		Assert.Equal(new[]{ "LoginUI" }, HeaderMenuUI.Menustack);

		game.Run("tap 200 180\nwait 0.5");
		Assert.True(On<CoinPurchaseUI>());
		game.Run("tap 50 180\nwait 0.5\ntap 500 180\nwait 0.5");
		Assert.True(On<BombPurchaseUI>() && !On<CoinPurchaseUI>());

		string settings = game.Run("tap 50 180\nwait 0.5\n" + Settings + "screen");
		Assert.True(On<SettingMenu>() && On<GameSelectionUI>());
		// The list's "your turn" text is printed before the settings title, so the menu opens over
		// the list and the list stays up.
		Assert.Contains("your turn", settings.Substring(0, settings.IndexOf("SettingMenu/Settinglbl")));
	}

	[Fact]
	public void SettingsSwitchSoundAndAlertsOpenFeedbackAndClose()
	{
		Game game = new Game();
		AccountTests.SignUp(game, NewEmail());
		game.Run(Settings);
		string muted = game.Run("tap 521 398\nwait 0.5\ntap 521 528\nwait 0.5\ntap 345 918\nwait 0.5");
		Assert.True(PlayerPrefs.GetInt("Sound") == 0 && PlayerPrefs.GetInt("Alert") == 0);
		// With sound off, no sound lines are printed.
		Assert.DoesNotContain("sound:", muted);
		Assert.Contains("open url: http://www.sketchgame.example/#!blog/c1e7z", muted);

		game.Run("tap 607 222\nwait 0.5");
		Assert.True(!On<SettingMenu>() && !GameSelectionUI.disable);
		// Escape also closes the menu, and it raises no quit prompt.
		game.Run(Settings + "key Escape\nwait 0.5");
		Assert.True(!On<SettingMenu>() && On<GameSelectionUI>());
		Assert.DoesNotContain("Are you sure", game.Screen());
	}

	[Fact]
	public void AccountRenamesCancelsAndLogsOut()
	{
		string name = NewName();
		// Another player takes the name with a "t" added, so appending "t" below collides with
		// that name.
		AccountTests.SignUp(new Game(), NewEmail(), name + "t");
		Game game = new Game();
		AccountTests.SignUp(game, NewEmail(), name);
		game.Run(Account + "tap 360 268\ntype t\ndone\ntap 360 984\nwait 0.5");
		Assert.Contains("User name already taken.", game.Screen());
		Assert.Equal(name, PlayerPrefs.GetString("UserName"));
		// Dismisses the error, then leaves the account screen.
		game.Run(Ok + "tap 360 1099\nwait 0.5");
		Assert.True(On<GameSelectionUI>() && !On<AccountSettingUI>());

		game.Run(Account + "tap 360 268\ntype x\ndone\ntap 360 984\nwait 0.5");
		Assert.Equal(name + "x", PlayerPrefs.GetString("UserName"));
		Assert.True(On<GameSelectionUI>());

		game.Run(Account + "tap 360 1214\nwait 0.5");
		Assert.True(On<LoginUI>() && !On<AccountSettingUI>() && !On<GameSelectionUI>());
		// Logging out clears the stored user id.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("UserID"));
	}

	[Fact]
	public void AboutOpensSixLinksAndCloses()
	{
		Game game = new Game();
		AccountTests.SignUp(game, NewEmail());
		string about = Settings + "tap 345 788\nwait 0.5\n";
		string links = game.Run(about + "tap 360 260\ntap 350 524\ntap 350 639\ntap 360 828\ntap 360 957\ntap 360 1086");
		// Each of the six taps opens a different address.
		Assert.Equal(6, Regex.Matches(links, "open url: (.*)").Select(m => m.Groups[1].Value).Distinct().Count());

		foreach(string close in new[]{ "tap 675 75", "key Escape" })
		{
			// Each way of closing returns to the list with its header, then the about screen is
			// reopened for the next pass.
			game.Run(close + "\nwait 0.5");
			Assert.True(!On<AboutUI>() && On<GameSelectionUI>() && On<HeaderMenuUI>());
			Assert.Contains("Common/Menu/Headerbg", game.Screen());
			game.Run(about);
		}
	}

	[Fact]
	public void HeaderBackFollowsMenustack()
	{
		// The draw screen's "+" opens the kiss shop over it; the header's "+" coins then the coin shop.
		Game game = WordList();
		game.Run("tap 300 380\nwait 0.5\ntap 360 640\nwait 0.5\ntap 679 128\nwait 0.5\ntap 200 180\nwait 0.5");
		Assert.True(On<CoinPurchaseUI>() && !On<BombPurchaseUI>());
		game.Run("tap 50 180\nwait 0.5");
		Assert.True(On<BombPurchaseUI>() && !On<CoinPurchaseUI>());
		// The draw screen is still on the menu stack under the shops.
		Assert.Equal("DrawscreenUI", HeaderMenuUI.Menustack.Last());
		game.Run("tap 50 180\nwait 0.5");
		// Going back clears the draw screen's shop flag.
		Assert.True(On<DrawscreenUI>() && !On<BombPurchaseUI>() && !DrawscreenUI.bombpurchase);

		// From the list: kiss shop, coin shop, back to the kiss shop, back to the list.
		game.Run("tap 682 217\nwait 0.5\ntap 242 751\nwait 0.5\ntap 500 180\nwait 0.5\ntap 200 180\nwait 0.5\ntap 50 180\nwait 0.5");
		Assert.True(On<BombPurchaseUI>() && !On<CoinPurchaseUI>());
		game.Run("tap 50 180\nwait 0.5");
		Assert.True(On<GameSelectionUI>());
		Assert.Equal(new[]{ "LoginUI" }, HeaderMenuUI.Menustack);

		// A coin shop with nothing under it stays.
		game.Run("tap 200 180\nwait 0.5");
		// Emptying the stack leaves back with no screen to return to.
		HeaderMenuUI.Menustack.RemoveAt(0);
		game.Run("tap 50 180\nwait 0.5");
		Assert.True(On<CoinPurchaseUI>() && !On<GameSelectionUI>());
	}

	[Fact]
	public void SpecialsCostKissesOrOfferTheKissShop()
	{
		Game game = WordList();
		string bought = game.Run("tap 360 1118\nwait 0.5\nscreen");
		Assert.Contains("sound: Sounds/kiss", bought);
		// Buying the special leaves 2 kisses.
		Assert.Equal(2, PlayerPrefs.GetInt("UserBombs"));
		Assert.Contains("label 70,241 100x40 Special\nlabel 300,232 100x40 shell", bought);
		game.Run("tap 300 260\nwait 0.5");
		Assert.True(On<DrawscreenUI>() && Global.currentWord.name == "shell");

		// Back on the list a refresh brings the kisses the server was told.
		PlayerPrefs.SetInt("UserBombs", 0);
		// Leaves the draw screen for the list and refreshes it.
		game.Run("tap 360 640\nwait 0.5\ntap 682 217\nwait 0.5\ntap 242 751\nwait 0.5\ndrag 360 600 360 800\nwait 1");
		Assert.Equal(2, PlayerPrefs.GetInt("UserBombs"));

		// With 2 kisses, a second special is refused.
		Assert.Contains("You don't have enough kisses.", game.Run("tap 360 385\nwait 0.5\ntap 360 1118\nwait 0.5\nscreen"));
		game.Run("tap 242 751\nwait 0.5");
		// Accepting the offer opens the kiss shop in place of the word list, and no kisses are
		// spent.
		Assert.True(On<BombPurchaseUI>() && !On<GameIntializationUI>());
		Assert.Equal(2, PlayerPrefs.GetInt("UserBombs"));
	}

	[Fact]
	public void AccountPasswordBranches()
	{
		string name = NewName(), email = NewEmail();
		Game game = new Game();
		AccountTests.SignUp(game, email, name);
		string old = PlayerPrefs.GetString("UserPassword");
		// Fills any extra fields, then the new password and its confirmation, saves, and returns
		// the screen.
		Func<string, string, string> save = (fields, confirm) => game.Run(Account + fields + "tap 360 727\ntype pw1234\ndone\ntap 360 844\ntype " + confirm + "\ndone\ntap 360 984\nwait 0.5\nscreen");

		Assert.Contains("Password doesn't match.", save("", "pw1235"));
		game.Run(Ok + "tap 360 1099\nwait 0.5");

		// An edited e-mail field does not move the change to another account.
		Assert.DoesNotContain("Email address not found.", save("tap 360 448\ntype x\ndone\n", "pw1234"));
		// The server holds the new password as typed.
		Assert.Equal("pw1234", Game.PasswordOf(email));
		Assert.NotEqual(old, PlayerPrefs.GetString("UserPassword"));
		// Preferences keep a changed value that is not the typed password.
		Assert.NotEqual("pw1234", PlayerPrefs.GetString("UserPassword"));
		Assert.True(On<GameSelectionUI>() && !On<AccountSettingUI>());

		// A new name and password: both saved, then the list.
		save("tap 360 268\ntype x\ndone\n", "pw1234");
		Assert.Equal(name + "x", PlayerPrefs.GetString("UserName"));
		Assert.True(On<GameSelectionUI>() && !On<AccountSettingUI>());

		// The stored password closes the screen with no call: an unreachable server goes unnoticed.
		string server = Global.serverName;
		// Nothing answers on this port, so any server call would fail.
		Global.serverName = "http://127.0.0.1:1";
		Assert.DoesNotContain("Something went wrong.", save("", "pw1234"));
		// Restored so that the rest of the test talks to the real server again.
		Global.serverName = server;
		Assert.True(On<GameSelectionUI>() && !On<AccountSettingUI>());
	}
}
