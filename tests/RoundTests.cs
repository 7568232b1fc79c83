/*
 * Plays the drawing-and-guessing round between fresh accounts on the server. NewPlayer signs a
 * player up in its own Game, StartAndDraw has one player start a match and send a drawing, and
 * SignIn reopens a player's Game from its Data so the other side can guess or watch. Letter taps
 * are computed from GuessScreenUI's CharDataList and GuessedWord, so scripts follow whatever
 * letters were dealt. Ask reads the web service directly to check what was stored. The later tests
 * inject drawing JSON through Open to check replay parsing, slot filling, the kiss and the
 * GameOver phrase index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Guessing, the guess replay, game over and a whole round between two players, then
/// the rules of the guess and game-over screens.
/// </summary>
public class RoundTests
{
	/// <summary>
	/// Holds the account name, the numeric user id read back after sign-up and the Game it was
	/// created in.
	/// </summary>
	class Player
	{
		public string Name;
		public int Id;
		public Game Game;
	}

	// Pick a word; a stroke, undo, a stroke, clear all, a stroke; send, OK, OK.
	const string DrawAndSend = "tap 360 380\nwait 0.5\ntap 360 640\nwait 0.5\ndrag 200 500 400 600\ntap 505 1225\ndrag 300 400 500 700\n"
		+ "tap 649 1225\nwait 0.2\ndrag 100 300 600 300\nwait 0.5\ntap 360 1225\nwait 0.5\ntap 259 750\nwait 1\ntap 358 755\nwait 0.5\n";

	// A new player, signed up and left on the game list.
	static Player NewPlayer()
	{
		Game game = new Game();
		// The name is "n" plus the first nine hex digits of a new Guid, so every run creates
		// distinct accounts; the e-mail is the name at example.com.
		Player p = new Player { Game = game, Name = "n" + Guid.NewGuid().ToString("N").Substring(0, 9) };
		AccountTests.SignUp(game, p.Name + "@example.com", p.Name);
		// UserID is stored as a string, so it is parsed rather than read with GetInt.
		p.Id = int.Parse(PlayerPrefs.GetString("UserID"));
		return p;
	}

	static Game SignIn(Player p)
	{
		// A new Game built on the earlier one's Data, then scripted through the e-mail login: Use
		// Email, e-mail field, continue at 360,769, password field, continue again.
		Game game = new Game(p.Game.Data);
		game.Run("tap 368 1100\nwait 0.5\ntap 360 448\ntype " + p.Name + "@example.com\ndone\ntap 360 769\nwait 0.5\ntap 360 645\ntype "
			+ Game.PasswordOf(p.Name + "@example.com") + "\ndone\ntap 360 769\nwait 0.5");
		return game;
	}

	// The player starts a game with the opponent as its suggested row does (put first: the server suggests
	// only ten players) and draws.
	static void StartAndDraw(Game game, Player opponent)
	{
		// Only the id and name are meaningful here; the other PlayerData arguments are zeros,
		// nulls and empty strings.
		GameSelectionUI.SuggestedPlayerData.Insert(0, new GameSelectionUI.PlayerData(opponent.Id, 0, opponent.Name, null, 0, 0, "", 0, "", 0, 0));
		Game.Get<GameSelectionUI>().SendMessage("createNewGame", opponent.Id);
		// The tap at 360,385 follows createNewGame before the shared drawing script runs.
		game.Run("wait 0.2\ntap 360 385\nwait 0.5\n" + DrawAndSend);
	}

	// Taps of free lower letters that spell word.
	static string Spell(string word)
	{
		// For each letter, Spell takes the lowest tile index 0-11 that is not yet picked for this
		// word, not already used and has that Name, so a repeated letter gets a different tile.
		// First throws if no such tile is left.
		List<GuessScreenUI.chardata> list = Game.Get<GuessScreenUI>().CharDataList;
		List<int> used = new List<int>();
		foreach(char c in word)
			used.Add(Enumerable.Range(0, 12).First(k => !used.Contains(k) && !list[k].isUsed && list[k].Name == c));
		return string.Concat(used.Select(Lower));
	}

	// The left edge of the word's slot i, as the screen prints it.
	static int Slot(int i)
	{
		// Slots are 77 px apart and centred on the 720 px width: for a three-letter word (720 -
		// 231) / 2 = 244.5 rounds away from zero to 245, and slot 1 is 321.5, giving 322.
		return (int)Math.Round((720 - 77 * Game.Get<GuessScreenUI>().GuessedWord.Length) / 2f + 77 * i, MidpointRounding.AwayFromZero);
	}

	// Taps of lower letter i and of slot i.
	static string Lower(int i) { return "tap " + (180 + 90 * (i % 6)) + " " + (1118 + 100 * (i / 6)) + "\n"; }

	/// <summary>
	/// Taps the middle of the 70 px slot: x + 35, and y 968 + 35 = 1003. Lower's grid works the
	/// same way with six columns, so index 7 is tapped at 270,1218.
	/// </summary>
	static string Upper(int i) { return "tap " + (Slot(i) + 35) + " 1003\n"; }

	// A drawing as DrawscreenUI sends it (a stroke, undo, an eraser stroke, clear all), with the guess replay when given.
	static string Drawing(string word, string guess = "")
	{
		// The JSON is written with single quotes and converted to double quotes at the end; guess
		// is spliced in before the closing brace, so it must start with a comma.
		return ("{'mainArray':[{'color':{'b':'0.5','g':'0','r':'1'},'eraser':'0','lineWidth':'2','points':[{'x':'10','y':'20'},{'x':'30','y':'40'},{'x':'50','y':'60'}]},"
			+ "{'clearAll':'0','undo':'1'},{'color':{'b':'0','g':'0','r':'0'},'eraser':'1','lineWidth':'3','points':[{'x':'5','y':'6'},{'x':'7','y':'8'}]},{'clearAll':'1','undo':'0'}],"
			+ "'resolution':{'width':'360','height':'640','android':'1'},'wordDrawn':'" + word + "','wordCoins':'2','msg':'hi'" + guess + "}").Replace('\'', '"');
	}

	// The guess screen of a drawing (or, with watch, the replay of its guess) as GameOverUI's OK opens it; play tapped.
	static GuessScreenUI Open(Game game, string drawing, bool watch)
	{
		Global.Disableother();
		GameSelectionUI.currentPlayerData = new GameSelectionUI.PlayerData(0, 0, "Ann", null, 0, 1, "", 0, "", 0, 0);
		Global.bPattern1 = Global.bPattern2 = drawing;
		GuessScreenUI.playingFirstVideo = true;
		// With watch false the screen opens as a plain guess, with watch true as the replay of the
		// guess in the drawing's wordGuess.
		GuessScreenUI.isBPattern1Null = !watch;
		game.Run("enable GuessScreenUI\nwait 0.2\ntap 360 640");
		return Game.Get<GuessScreenUI>();
	}

	// A has drawn for B; B, signed in, has opened A's game and tapped play.
	static Player[] Opened()
	{
		// B is created first so that A's match goes to an existing account; B then signs in on a
		// fresh Game and opens the top row at 360,385.
		Player b = NewPlayer(), a = NewPlayer();
		StartAndDraw(a.Game, b);
		b.Game = SignIn(b);
		// b.Game is replaced with the signed-in Game so that later p[1].Game uses refer to it.
		b.Game.Run("tap 360 385\nwait 1\ntap 360 640\nwait 1");
		return new[]{ a, b };
	}

	static void Shows(string screen, params string[] parts)
	{
		foreach(string part in parts)
			Assert.Contains(part, screen);
	}

	static JSONNode Ask(string call, string field, int value)
	{
		WWWForm form = new WWWForm();
		form.AddField(field, value);
		// The call path's slash becomes the func parameter, so "play/games" queries
		// ?c=play&func=games with the one posted field.
		return JSON.Parse(new WWW(Global.serverName + "/ws/?c=" + call.Replace("/", "&func="), form).text);
	}

	[Fact]
	public void GuessReplaysTheDrawingAndChecksTheWord()
	{
		Player b = NewPlayer(), a = NewPlayer();
		StartAndDraw(a.Game, b);
		Game game = SignIn(b);
		game.Run("tap 360 385");
		Assert.Contains("Fetching Data...", game.Screen());
		Shows(game.Run("wait 1\nscreen"), "Drawscreen/Guess/playbtn", "You are guessing " + a.Name + "'s drawing");
		game.Run("tap 360 640\nwait 2");
		// The replay's log lines must appear in this order: before 0, before 2, here1, then before
		// 4.
		Assert.Matches(@"before 0 [^\n]*\n(.*\n)*before 2 [^\n]*\n(.*\n)*here1\n(.*\n)*before 4 ", game.Log.ToString());

		GuessScreenUI g = Game.Get<GuessScreenUI>();
		string word = g.GuessedWord, order = string.Concat(g.CharDataList.Select(c => c.Name));
		game.Run("tap 682 908");
		Assert.NotEqual(order, string.Concat(g.CharDataList.Select(c => c.Name)));
		// Takes the first letters on offer that are not in the word, as many as the word has, so
		// spelling them fills every slot with a wrong answer.
		string wrong = new string(g.CharDataList.Select(c => c.Name).Where(c => !word.Contains(c)).Take(word.Length).ToArray());
		Assert.Contains("Guess again!", game.Run(Spell(wrong) + "screen"));
		string back = game.Run(Upper(1) + "screen");
		// Tapping filled slot 1 gives its letter back and leaves the empty-slot texture at that
		// slot's x.
		Assert.Contains("texture " + Slot(1) + ",968 70x70 Drawscreen/Guess/wordemptylbl", back);
		// All slots are emptied first so that the right word can be spelled from scratch.
		game.Run(string.Concat(Enumerable.Range(0, word.Length).Select(Upper)));
		int coins = PlayerPrefs.GetInt("UserCoins");
		Assert.Contains("Correct!", game.Run(Spell(word) + "screen"));
		Assert.Equal(coins + Global.currentWord.coins, PlayerPrefs.GetInt("UserCoins"));
		game.Run("wait 2");
		Assert.True(Game.Get<GameOverUI>().enabled);
	}

	[Fact]
	public void GameOverRunsItsTimelineThenDrawsBackToTheNewPlay()
	{
		Player[] p = Opened();
		Game game = p[1].Game;
		int phrase = PlayerPrefs.GetInt("CurrentCorrectWord");
		game.Run(Spell(Game.Get<GuessScreenUI>().GuessedWord) + "wait 2");
		// The dumps are taken 4.6, 6.4, 7.2 and 11.2 s after the first, following GameOverUI's
		// timeline: phrase only, guesser's name, both names, coins, then the record.
		string start = game.Run("screen"), names = game.Run("wait 4.6\nscreen"), both = game.Run("wait 1.8\nscreen");
		Shows(start, "the drawing was guessed correctly", Global.CorrectWordList[phrase].Text);
		Assert.DoesNotContain(p[1].Name, start);
		Assert.DoesNotContain("NEW RECORD!", start);
		Assert.Contains(p[1].Name, names);
		Assert.Contains(p[0].Name, both);
		string coins = game.Run("wait 0.8\nscreen");
		// One GameOver/Coin texture line is drawn per coin the word is worth.
		Assert.Equal(Global.currentWord.coins, coins.Split('\n').Count(l => l.EndsWith("GameOver/Coin")));
		string record = game.Run("wait 4\nscreen");
		Assert.DoesNotContain("the drawing was guessed correctly", record);
		Shows(record, "NEW RECORD!", "label 0,640 720x150 2");

		game.Run("tap 360 1076\nwait 0.5");
		// OK at 360,1076 moves the stored phrase index on by one.
		Assert.Equal(phrase + 1, PlayerPrefs.GetInt("CurrentCorrectWord"));
		int play = Global.currPlayID;
		game.Run(DrawAndSend);
		JSONNode games = Ask("play/games", "user_id", p[0].Id);
		// After B draws back, A's first yourturn game is this play with guess set, and its stored
		// pattern carries the wordGuess replay.
		Assert.Equal(play, games["yourturn"][0]["iPlayID"].AsInt);
		Assert.Equal(1, games["yourturn"][0]["guess"].AsInt);
		Assert.Contains("wordGuess", Ask("play/receivedrawingandroid", "iPlayID", play)["bPattern1"].ToString());
	}

	[Fact]
	public void DrawerWatchesTheGuessWithItsKissThenGuesses()
	{
		Player[] p = Opened();
		Game game = p[1].Game;
		string word = Game.Get<GuessScreenUI>().GuessedWord;
		// The tap at 76,1171 spends one kiss before spelling, so 4 is stored once the round ends.
		game.Run("tap 76 1171");
		game.Run(Spell(word) + "wait 12\ntap 360 1076\nwait 0.5\n" + DrawAndSend);
		Assert.Equal(4, PlayerPrefs.GetInt("UserBombs"));

		game = SignIn(p[0]);
		Assert.Contains("You are watching " + p[1].Name + " guess the word " + word, game.Run("tap 360 385\nwait 1\nscreen"));
		// Right after the tap at 37,112 the dump already shows every letter in its slot, Correct!
		// and the kiss count of 4.
		string end = game.Run("tap 360 640\ntap 37 112\nscreen");
		Shows(end, word.Select((c, i) => "label " + Slot(i) + ",978 70x60 " + c).Concat(new[]{ "Correct!", "label 30,1213 93x42 4" }).ToArray());
		Assert.Contains("You are guessing " + p[1].Name + "'s drawing", game.Run("wait 13.5\ntap 360 1076\nwait 1\nscreen"));
	}

	[Fact]
	public void WholeRoundMovesTheGameBetweenTurns()
	{
		Player b = NewPlayer(), a = NewPlayer();
		StartAndDraw(a.Game, b);
		Assert.Contains("label 155,405 360x50 " + b.Name, a.Game.Run("screen"));

		Game game = SignIn(b);
		Shows(game.Run("screen"), "label 155,335 360x50 " + a.Name, "label 530,345 150x80 guess");
		game.Run("tap 360 385\nwait 1\ntap 360 640\nwait 1");
		// The tap at 682,112 opens the give-up alert, and its left button at 242,751 confirms it.
		Assert.Contains("Are you sure ?", game.Run("tap 682 112\nwait 0.3\nscreen"));
		Assert.Contains("Unable to Guess the drawing", game.Run("tap 242 751\nwait 0.5\nscreen"));
		Assert.Contains("NEW MATCH", game.Run("wait 10\nscreen"));
		Assert.Contains("label 155,405 360x50 " + a.Name, game.Run("tap 360 1076\nwait 0.5\n" + DrawAndSend + "screen"));

		game = SignIn(a);
		Shows(game.Run("screen"), "label 155,335 360x50 " + b.Name, "label 530,345 150x80 guess");
		Assert.Contains("You are watching " + b.Name, game.Run("tap 360 385\nwait 1\nscreen"));
		// A watching B's failed guess is shown the same give-up message in the replay.
		Assert.Contains("Unable to Guess the drawing", game.Run("tap 360 640\nwait 3\nscreen"));
		game.Run("wait 10\ntap 360 1076\nwait 1\ntap 360 640\nwait 1");
		game.Run(Spell(Game.Get<GuessScreenUI>().GuessedWord));
		Assert.Contains("label 155,405 360x50 " + b.Name, game.Run("wait 12\ntap 360 1076\nwait 0.5\n" + DrawAndSend + "screen"));
		Assert.Equal(1, Ask("play/games", "user_id", b.Id)["yourturn"][0]["guess"].AsInt);
	}

	[Fact]
	public void ReplayReadsStrokesClearAndUndoAndPlaysTheGuessInTime()
	{
		Game game = new Game();
		GuessScreenUI g = Open(game, Drawing("cat", ",'bombsWhenGuessing':'3','wordGuess':[{'upperList':['0','0','0'],'lowerList':['C','A','T','X','Y','Q','W','E','R','U','I','O'],"
			+ "'timestamp':'0.0','iBombs':'0','changelist':[{'isupperlist':'0','id':'0','timestamp':'0.5','targetId':'0'},{'isupperlist':'0','id':'3','timestamp':'1.0','targetId':'1'},"
			+ "{'isupperlist':'1','id':'1','timestamp':'1.5','targetId':'3'}]},{'upperList':['C','0','0'],'lowerList':['0','A','T','X','0','0','0','0','R','U','I','O'],'timestamp':'2.0',"
			+ "'iBombs':'1','changelist':[{'isupperlist':'0','id':'1','timestamp':'2.5','targetId':'1'},{'isupperlist':'0','id':'2','timestamp':'3.0','targetId':'2'}]}]"), true);
		// Each mainArray entry gets a value in these lists, including the undo and clear entries.
		// Undo reads 0,2,0,1, so an undo entry stores 2 and a clear-all stores 1; eraser reads
		// 0,0,1,0 and size 2,0,3,0.
		Assert.Equal("0201 0010 2030", string.Join(" ", new[]{ "pointsUndo", "pointsEraser", "pointsSize" }.Select(f => string.Concat(Game.Field<List<int>>(g, f)))));
		Assert.Equal(new Color(1, 0, 0.5f).ToString(), Game.Field<List<Color>>(g, "pointsColor")[0].ToString());
		Assert.Equal("10,20 30,40 50,60", string.Join(" ", Game.Field<List<List<GuessScreenUI.point>>>(g, "arrays")[0].Select(q => q.x + "," + q.y)));
		// The word is upper-cased and the coin value and message are copied as given; the bomb
		// count is 3 from bombsWhenGuessing.
		Assert.Equal(new object[]{ "CAT", 2, "hi", 3 }, new object[]{ Global.currentWord.name, Global.currentWord.coins, Global.Currentmsg, g.NoOfBomb });

		// The dumps are 0.5 s apart and follow the changelist timestamps: C into slot 0, X into
		// slot 1, X back to lower tile 3, then the second state at 2.0.
		string c = game.Run("wait 0.5\nscreen"), cx = game.Run("wait 0.5\nscreen"), back = game.Run("wait 0.5\nscreen"), kiss = game.Run("wait 0.5\nscreen");
		Assert.Matches(@"before 0 [^\n]*\n(.*\n)*before 2 [^\n]*\n(.*\n)*here1\n", game.Log.ToString());
		string x = "label " + Slot(1) + ",978 70x60 X";
		Assert.Contains("label " + Slot(0) + ",978 70x60 C", c);
		Assert.DoesNotContain(x, c);
		Assert.Contains(x, cx);
		Assert.DoesNotContain(x, back);
		Assert.Contains("label 410,1098 80x60 X", back);
		Assert.Contains("label 30,1213 93x42 2", kiss);
		// In the second state iBombs 1 leaves the kiss count at 2, and the five '0' entries of its
		// lowerList are drawn as empty tiles.
		Assert.Equal(5, kiss.Split('\n').Count(l => l.EndsWith("80x80 Drawscreen/Guess/wordemptylbl")));
		Assert.Contains("Correct!", game.Run("wait 1\nscreen"));

		// A stroke of one point (a tap, as another sender may send it) ends as a dot and the replay goes on.
		int from = game.Log.GetStringBuilder().Length;
		Open(game, Drawing("cat").Replace("{\"x\":\"10\",\"y\":\"20\"},{\"x\":\"30\",\"y\":\"40\"},{\"x\":\"50\",\"y\":\"60\"}", "{\"x\":\"10\",\"y\":\"20\"}"), false);
		game.Run("wait 2");
		// The one-point stroke is logged with a single point and the replay still reaches the next
		// stroke.
		Assert.Matches(@"before 0 1 10\n(.*\n)*before 2 ", game.Log.ToString().Substring(from));
	}

	[Fact]
	public void LettersFillTheFirstFreeSlotAndOnlyTheWholeWordPays()
	{
		Game game = new Game();
		GuessScreenUI g = Open(game, Drawing("cat"), false);
		Func<char, int> at = ch => g.CharDataList.FindIndex(d => d.Name == ch);
		int x = g.CharDataList.FindIndex(d => !"CAT".Contains(d.Name)), coins = PlayerPrefs.GetInt("UserCoins");
		Func<string> slots = () => new string(g.UsedCharDataList.Select(d => d.isUsed ? d.Name : '_').ToArray());
		// C and X fill slots 0 and 1, then tapping slot 0 gives C back to its tile and leaves slot
		// 1 holding X.
		game.Run(Lower(at('C')) + Lower(x) + Upper(0));
		Assert.Equal("_" + g.CharDataList[x].Name, slots());
		Assert.False(g.CharDataList[at('C')].isUsed);
		// X goes to the first free slot, 0, ahead of A and T. The last C finds every slot full and
		// is not placed, so no word is completed and no coins are paid.
		game.Run(Upper(1) + Lower(x) + Lower(at('A')) + Lower(at('T')) + Lower(at('C')));
		Assert.Equal(g.CharDataList[x].Name + "AT", slots());
		Assert.Equal(coins, PlayerPrefs.GetInt("UserCoins"));
		// The wrong word given back keeps its letters in the slots: only placed letters make the word.
		game.Run(Upper(0) + Upper(1) + Upper(2) + Lower(at('C')));
		Assert.Equal("C__", slots());
		Assert.Equal(coins, PlayerPrefs.GetInt("UserCoins"));
		game.Run(Lower(at('A')) + Lower(at('T')));
		Assert.Equal("CAT", slots());
		// Completing CAT pays the drawing's wordCoins of 2.
		Assert.Equal(coins + 2, PlayerPrefs.GetInt("UserCoins"));
		// Every tap above moved a letter except the C that found the slots full, giving 13
		// changelist entries.
		Assert.Equal(13, JSON.Parse(Global.bPattern2)["wordGuess"][0]["changelist"].Count);
	}

	[Fact]
	public void KissTakesOnlyLettersOutsideTheWordAndIsStored()
	{
		Player p = NewPlayer();
		foreach(string word in new[]{ "fish", "fish", "telescope", "telescope", "lighthouse" })
		{
			// The bomb count is reset to 5 before each word so that a single kiss always leaves 4.
			PlayerPrefs.SetInt("UserBombs", 5);
			GuessScreenUI g = Open(p.Game, Drawing(word), false);
			// A word of ten letters leaves only two letters to take; the kiss must still end.
			Thread tap = new Thread(() => p.Game.Run("tap 76 1171\nwait 0.1")) { IsBackground = true };
			tap.Start();
			Assert.True(tap.Join(10000));
			List<GuessScreenUI.chardata> removed = Game.Field<List<GuessScreenUI.chardata>>(g, "RemovedChar");
			// fish gives min(4, 8) = 4 letters taken, telescope with 9 letters gives min(3, 3) =
			// 3, and lighthouse with 10 gives min(3, 2) = 2.
			Assert.Equal(Math.Min(word.Length < 9 ? 4 : 3, 12 - word.Length), removed.Count);
			Assert.DoesNotContain(removed, d => word.ToUpper().Contains(d.Name));
			// The removed letters are the last tiles of CharDataList, in the same order.
			Assert.Equal(string.Concat(removed.Select(d => d.Name)), string.Concat(g.CharDataList.Skip(12 - removed.Count).Select(d => d.Name)));
			Assert.Equal(4, g.NoOfBomb);
			Assert.Equal(4, Ask("play/games", "user_id", p.Id)["bombs"].AsInt);
		}
	}

	[Fact]
	public void OkMovesThePhraseIndexAndWrapsAtTheListEnd()
	{
		Game game = new Game();
		GameIntializationUI.worddatalist = new List<GameIntializationUI.worddata>();
		GameIntializationUI.specialdatalist = new List<GameIntializationUI.Specialdata>();
		// Each case gives the correct flag, the stored index and the expected next index: 31 goes
		// to 32 and 32 wraps to 0 for the correct list, 33 goes to 34 and 34 wraps to 0 for the
		// incorrect one.
		foreach(int[] c in new[]{ new[]{ 1, 31, 32 }, new[]{ 1, 32, 0 }, new[]{ 0, 33, 34 }, new[]{ 0, 34, 0 } })
		{
			string key = c[0] == 1 ? "CurrentCorrectWord" : "CurrentInCorrectWord";
			GameOverUI.correstAns = c[0] == 1;
			PlayerPrefs.SetInt(key, c[1]);
			PlayerPrefs.SetInt("Sound", c[1] == 31 ? 0 : 1);
			Assert.Contains((c[0] == 1 ? Global.CorrectWordList : Global.IncorrectWordList)[c[1]].Text, game.Run("enable GameOverUI\nscreen"));
			// The video is muted only while the sound is off.
			Assert.Equal(c[1] == 31, Game.Get<GameOverUI>().GameoverVideoPlane.GetComponent<AudioSource>().mute);
			// Waiting 10 s lets the game-over timeline finish before OK at 360,1076 is tapped.
			game.Run("wait 10\ntap 360 1076");
			Assert.Equal(c[2], PlayerPrefs.GetInt(key));
			Assert.True(Game.Get<GameIntializationUI>().enabled);
		}
	}
}
