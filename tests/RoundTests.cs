using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Guessing, the guess replay, game over and a whole round between two players (J21-J24), then
/// the rules of the guess and game-over screens.
/// </summary>
public class RoundTests
{
	class Player
	{
		public string Data, Email, Name;
		public int Id;
		public Game Game;
	}

	// A word is picked, then: a stroke, undo, a stroke, clear all, a stroke; send, OK, OK.
	const string DrawAndSend = "tap 360 380\nwait 0.5\ntap 360 640\nwait 0.5\ndrag 200 500 400 600\ntap 505 1225\ndrag 300 400 500 700\n"
		+ "tap 649 1225\nwait 0.2\ndrag 100 300 600 300\nwait 0.5\ntap 360 1225\nwait 0.5\ntap 259 750\nwait 1\ntap 358 755\nwait 0.5\n";

	// Scene.Build keeps the game's statics as the last test left them; a round starts as a fresh start has them.
	public RoundTests()
	{
		GuessScreenUI.playingFirstVideo = GuessScreenUI.isBPattern1Null = GameSelectionUI.fromGuessScreen = false;
		GameSelectionUI.disable = GameSelectionUI.headerDisable = HeaderMenuUI.turnlblEnable = false;
		DrawscreenUI.bombpurchase = Global.LoadingEnable = GameIntializationUI.wordFetchingCurrently = false;
		Global.bPattern1 = Global.bPattern2 = string.Empty;
	}

	// A new player, signed up and left on the game list.
	static Player NewPlayer()
	{
		Game game = new Game();
		Player p = new Player { Game = game, Data = game.Data, Email = "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com", Name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8) };
		AccountTests.SignUp(game, p.Email, p.Name);
		p.Id = int.Parse(PlayerPrefs.GetString("UserID"));
		return p;
	}

	static Game SignIn(Player p)
	{
		Game game = new Game(p.Data);
		game.Run("tap 368 1100\nwait 0.5\ntap 360 448\ntype " + p.Email + "\ndone\ntap 360 769\nwait 0.5\ntap 360 645\ntype "
			+ PlayerPrefs.GetString("UserPassword") + "\ndone\ntap 360 769\nwait 0.5");
		return game;
	}

	// The player on the game list starts a game with the opponent (as its suggested row does) and draws.
	static void StartAndDraw(Game game, Player opponent)
	{
		Game.Get<GameSelectionUI>().SendMessage("createNewGame", opponent.Id);
		game.Run("wait 0.2\ntap 360 385\nwait 0.5\n" + DrawAndSend);
	}

	// Taps of the lower letters that spell word (or, with other, that spell the first letters that are not in word).
	static string Spell(string word, bool other = false)
	{
		GuessScreenUI g = Game.Get<GuessScreenUI>();
		List<int> used = new List<int>();
		string taps = string.Empty;
		foreach(char c in word)
		{
			int i = Enumerable.Range(0, 12).First(k => !used.Contains(k) && !g.CharDataList[k].isUsed && (other ? !word.Contains(g.CharDataList[k].Name) : g.CharDataList[k].Name == c));
			used.Add(i);
			taps += "tap " + (180 + 90 * (i % 6)) + " " + (1118 + 100 * (i / 6)) + "\n";
		}
		return taps;
	}

	// The left edge of the word's slot i, as the screen prints it.
	static int Slot(int i)
	{
		return (int)Math.Round((720 - 77 * Game.Get<GuessScreenUI>().GuessedWord.Length) / 2f + 77 * i, MidpointRounding.AwayFromZero);
	}

	[Fact]
	public void J21_GuessReplaysTheDrawingAndChecksTheWord()
	{
		Player b = NewPlayer(), a = NewPlayer();
		StartAndDraw(a.Game, b);
		Game game = SignIn(b);
		game.Run("tap 360 385");
		Assert.Contains("Fetching Data...", game.Screen());
		string ready = game.Run("wait 1\nscreen");
		Assert.Contains("Drawscreen/Guess/playbtn", ready);
		Assert.Contains("You are guessing " + a.Name + "'s drawing", ready);

		string start = game.Run("tap 360 640\nwait 0.1\nscreen"), log = game.Log.ToString();
		Assert.DoesNotContain("before 4 ", log);
		log = game.Run("wait 2") + game.Log.ToString().Substring(log.Length);
		Assert.Matches(@"before 0 [^\n]*\n(.*\n)*before 2 [^\n]*\n(.*\n)*here1\n(.*\n)*before 4 ", log);

		GuessScreenUI guess = Game.Get<GuessScreenUI>();
		string word = guess.GuessedWord;
		Assert.Equal(Global.currentWord.name, word);
		Assert.Equal(12, guess.CharDataList.Count);
		Assert.Contains("Guess again!", game.Run(Spell(word, true) + "screen"));
		string back = game.Run("tap " + (Slot(1) + 35) + " 1003\nscreen");
		Assert.DoesNotContain("Guess again!", back);
		Assert.Contains("texture " + Slot(1) + ",968 70x70 Drawscreen/Guess/wordemptylbl", back);
		game.Run(string.Concat(Enumerable.Range(0, word.Length).Select(i => "tap " + (Slot(i) + 35) + " 1003\n")));
		Assert.Empty(guess.UsedCharDataList.FindAll(c => c.isUsed));

		string before = new string(guess.CharDataList.Select(c => c.Name).ToArray());
		game.Run("tap 682 908");
		Assert.NotEqual(before, new string(guess.CharDataList.Select(c => c.Name).ToArray()));
		int coins = PlayerPrefs.GetInt("UserCoins");
		string right = game.Run(Spell(word) + "screen");
		Assert.Contains("Correct!", right);
		Assert.Equal(coins + Global.currentWord.coins, PlayerPrefs.GetInt("UserCoins"));
		game.Run("wait 2");
		Assert.True(Game.Get<GameOverUI>().enabled);
		Assert.False(guess.enabled);
	}
}
