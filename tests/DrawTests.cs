/*
 * Plays the draw screen end to end. SignedIn makes two accounts, StartDrawing opens a game from
 * the list and Send gets past the message box. Call posts form fields straight to the server. This
 * lets tests change coins or packs behind the game's back and, through Received, read back the
 * drawing JSON that was sent: strokes, undo entries and clear entries in mainArray. LineProbe and
 * the render-texture index show what happens between frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The draw screen and the kiss and colour-pack shop against the server stand-in. A game
/// is started with the first suggested player, whoever that is; what was sent is read back from
/// the server.
/// </summary>
public class DrawTests
{
	// The most points the drawing camera's line renderer held in one frame.
	class LineProbe : MonoBehaviour
	{
		public int Most;
		/// <summary>
		/// Keeps the highest count seen in any frame, so a drop later still shows; Most stays 0
		/// only if no frame ever had a vertex.
		/// </summary>
		void Update() { Most = Math.Max(Most, GameObject.Find("GamePlayCam").GetComponent<LineRenderer>().VertexCount); }
	}

	/// <summary>
	/// Kept as one string so that it can be repeated, as in Undo + Undo + Undo.
	/// </summary>
	const string Undo = "tap 505 1225\nwait 0.2\n";

	/// <summary>
	/// Fields come in name-then-value pairs, and a repeated name keeps its last value. The body is
	/// returned whatever the status, so a refused call comes back as success 0 rather than as an
	/// exception.
	/// </summary>
	static string Call(string c, string func, params string[] fields)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		for(int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		using(HttpClient http = new HttpClient())
			return http.PostAsync(Global.serverName + "/ws/?c=" + c + "&func=" + func, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	// The drawing the server holds for the current game.
	static JsonElement Received()
	{
		// The server writes a stored pattern starting with { or [ as raw JSON, so bPattern2 is an
		// object here. An unknown game or an unsent drawing has no bPattern2, and then GetProperty
		// throws.
		return JsonDocument.Parse(Call("play", "receivedrawingandroid", "iPlayID", Global.currPlayID.ToString())).RootElement.GetProperty("bPattern2");
	}

	static string Email()
	{
		return "d" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
	}

	// A new player at the game list, with the given coins; someone signed up before.
	static Game SignedIn(int coins = 100)
	{
		// The extra account means the server's suggestions, which list up to ten other players
		// with no open game with the caller, are never empty for the second account.
		AccountTests.SignUp(new Game(), Email());
		Game game = new Game();
		AccountTests.SignUp(game, Email());
		// updatecoins sets the total outright rather than adding to it, so SignedIn(369) leaves
		// exactly 369.
		if(coins != 100)
			Refresh(game, "user", "updatecoins", "iCoins", coins.ToString());
		return game;
	}

	// A server call for the signed-in player, then the game list reloaded.
	static void Refresh(Game game, string c, string func, params string[] fields)
	{
		// user_id goes first so that the server's WithUser finds the player. The reload then
		// carries the new coins or packs into PlayerPrefs and Global.
		Call(c, func, new[]{ "user_id", PlayerPrefs.GetString("UserID") }.Concat(fields).ToArray());
		Game.Get<GameSelectionUI>().SendMessage("refreshList");
		game.Run("wait 0.2");
	}

	// From the game list: a game with the first suggested player, its first word, "tap to draw".
	static void StartDrawing(Game game)
	{
		game.Run("tap 360 525\nwait 1\ntap 360 385\nwait 1\ntap 360 380\nwait 1\ntap 360 600\nwait 0.5");
	}

	// Send → the message box (with a message when given) → OK; the screen after.
	static string Send(Game game, string message)
	{
		// With no message, the text box is left untouched and the drawing's msg stays empty.
		string type = message == null ? string.Empty : "tap 355 636\ntype " + message + "\ndone\n";
		return game.Run("tap 360 1225\nwait 0.5\n" + type + "tap 259 751\nwait 1\nscreen");
	}

	static int Swatches(string screen)
	{
		// The default pack gives 3 swatches and packs 1 and 3 add 5 each, so 21 with 1 gives 8,
		// and 21, 3 and 1 give 13.
		return screen.Split('\n').Count(l => l.EndsWith("Drawscreen/colorpicker"));
	}

	static string S(JsonElement e, string key)
	{
		return e.GetProperty(key).GetString();
	}

	[Fact]
	public void DrawScreenDrawsBetweenTheMenusOffersToolsAndColoursAndQuits()
	{
		Game game = SignedIn();
		StartDrawing(game);
		LineProbe probe = new GameObject("probe").AddComponent<LineProbe>();
		// A drag across the upper menu at y 130 must not draw, while a drag on the canvas must.
		game.Run("drag 100 130 400 130");
		Assert.Equal(0, probe.Most);
		game.Run("drag 200 400 500 800");
		Assert.True(probe.Most > 0);

		string pencil = game.Run("tap 72 1225\nwait 0.3\nscreen");
		for(int size = 1; size <= 4; size++)
			Assert.Contains("texture 10," + (1186 - 95 * size) + " 124x81 Drawscreen/" + size + (size == 1 ? "sizeactive" : "sizeInactive"), pencil);
		// y 941 falls inside the size 3 button (901 to 982), which shows as active when the pencil
		// menu is opened again.
		Assert.Contains("texture 10,901 124x81 Drawscreen/3sizeactive", game.Run("tap 72 941\nwait 0.5\ntap 72 1225\nwait 0.3\nscreen"));
		string eraser = game.Run("tap 216 1225\nwait 0.6\nscreen");
		Assert.Contains("Drawscreen/rubberactive", eraser);
		// The eraser keeps its own size, still 1, in its column at x 154, apart from the pencil's
		// 3.
		Assert.Contains("texture 154,1091 124x81 Drawscreen/1sizeactive", eraser);

		string strip = game.Run("tap 64 128\nwait 0.2\nscreen");
		Assert.Equal(3, Swatches(strip));
		Assert.Contains("texture 50,85 29x86 Drawscreen/colorpickerhover", strip);

		Assert.Contains("Do you want to quit game ?", game.Run("tap 690 225\nwait 0.5\nscreen"));
		game.Run("tap 242 751\nwait 1");
		Assert.False(Game.Get<DrawscreenUI>().enabled);
		Assert.True(Game.Get<GameSelectionUI>().enabled);
	}

	[Fact]
	public void UpperTabClosesTheOpenColourStripAtTheFirstTapAndOpensItAtTheNext()
	{
		Game game = SignedIn();
		StartDrawing(game);
		Assert.Contains("texture 1,177 719x27 Drawscreen/Uppermenuline", game.Screen());
		// The line at y 177 marks the strip as open. A tap at y 190 closes it and moves the line
		// to y 0, and a tap at y 30 opens it again.
		Assert.Contains("texture 1,0 719x27 Drawscreen/Uppermenuline", game.Run("tap 390 190\nwait 0.5\nscreen"));
		Assert.Contains("texture 1,177 719x27 Drawscreen/Uppermenuline", game.Run("tap 390 30\nwait 0.5\nscreen"));
	}

	[Fact]
	public void SendStoresTheStrokesMayBeRetriedAndMovesTheGameToTheirTurn()
	{
		Game game = SignedIn();
		StartDrawing(game);
		game.Run("drag 200 400 500 800");
		Assert.Contains("Send Message", game.Run("tap 360 1225\nwait 0.5\nscreen"));
		string server = Global.serverName;
		// Nothing listens on port 1, so the send cannot connect and must offer a retry; the real
		// address is restored before retrying.
		Global.serverName = "http://127.0.0.1:1";
		Assert.Contains("Sending Failed..Try Again.", game.Run("tap 259 751\nwait 1\nscreen"));
		Global.serverName = server;
		game.Run("tap 358 755\nwait 0.5");
		// A send the server refuses may be retried too.
		int play = Global.currPlayID;
		// The server holds no play with this id and answers success 0, which must also offer a
		// retry.
		Global.currPlayID = 999999;
		Assert.Contains("Sending Failed..Try Again.", game.Run("tap 360 1225\nwait 0.5\ntap 259 751\nwait 1\nscreen"));
		Global.currPlayID = play;
		game.Run("tap 358 755\nwait 0.5");

		string sent = Send(game, "guess this");
		Assert.Contains("Drawing Sent.", sent);
		Assert.Contains("Share It.", sent);
		string list = game.Run("tap 358 755\nwait 1\nscreen");
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		// The server's Games list puts a sent play on the drawer's their-turn side, because the
		// guesser acts next.
		Assert.Contains("label 40,320 640x60 their turn\ntexture 20,390 680x130 GameSelection/rowbg", list);
		Assert.Contains("label 155,405 360x50 " + GameSelectionUI.currentPlayerData.PlayerName, list);

		JsonElement drawing = Received();
		Assert.Equal("guess this", S(drawing, "msg"));
		Assert.Equal(Global.currentWord.name, S(drawing, "wordDrawn"));
		JsonElement[] points = drawing.GetProperty("mainArray")[0].GetProperty("points").EnumerateArray().ToArray();
		// On a 1280-high screen, screen y 400 and 800 become 880 and 480; the first and last
		// points keep the ends of the drag.
		Assert.Equal("200,880 500,480", S(points[0], "x") + "," + S(points[0], "y") + " " + S(points[points.Length - 1], "x") + "," + S(points[points.Length - 1], "y"));
		// Every point lies on the dragged line (y up from the bottom).
		foreach(JsonElement p in points)
			Assert.Equal(880 - (int.Parse(S(p, "x")) - 200) * 4 / 3, int.Parse(S(p, "y")));
		Assert.Equal(1, drawing.GetProperty("mainArray").GetArrayLength());
	}

	[Theory]
	[InlineData(572, "save")]
	[InlineData(147, "facebook")]
	[InlineData(277, "twitter")]
	public void ShareSavesOrPostsThePictureThenShowsTheList(int x, string way)
	{
		// Both are logged out first so that the asserts at the end see only a login made by the
		// share itself.
		FB.Logout();
		TwitterAndroid.logout();
		Game game = SignedIn();
		StartDrawing(game);
		game.Run("drag 200 400 500 800");
		Send(game, null);
		game.Run("tap " + x + " 1197\nwait 0.5");
		if(way == "twitter")
		{
			Assert.Contains("Uploading Image On Twitter", game.Screen());
			Assert.False(Game.Get<GameSelectionUI>().enabled);
			// The Twitter upload keeps the list hidden until it finishes, hence the long wait.
			game.Run("wait 5");
		}
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		string file = way == "save" ? DrawscreenUI.ScreenShotName() : Path.Combine(game.Data, way + "_photo_1.png");
		// 0x89 is the first byte of the PNG signature.
		Assert.Equal(0x89, File.ReadAllBytes(file)[0]);
		if(way == "save")
		{
			Assert.Equal(Path.Combine(game.Data, "AdultDraw" + Global.currentWord.name + ".png"), file);
			File.Delete(file);
		}
		Assert.Equal(way == "facebook", FB.IsLoggedIn);
		Assert.Equal(way == "twitter", TwitterAndroid.isLoggedIn());
	}

	[Fact]
	public void ShopSellsKissesAndPacksWhoseColoursTheDrawScreenOffers()
	{
		Game game = SignedIn(5000);
		Assert.Contains("Are you sure to buy 10 Kisses for 369 coins ?", game.Run("tap 500 195\nwait 0.5\ntap 600 430\nwait 0.5\nscreen"));
		string header = game.Run("tap 242 751\nwait 1\nscreen");
		// 5000 - 369 = 4631 coins and 5 + 10 = 15 kisses, shown in the header's two labels.
		Assert.Contains("label 95,167 189x76 4631", header);
		Assert.Contains("label 443,167 131x76 15", header);
		Assert.Contains("Are you sure to buy Skywalker OG for 999 coins ?", game.Run("tap 360 1050\nwait 0.5\nscreen"));
		string shop = game.Run("tap 242 751\nwait 1\nscreen");
		// 4631 - 999 = 3632; once the pack is owned its price label goes away, and pack 1 follows
		// the default 21.
		Assert.Contains("label 95,167 189x76 3632", shop);
		Assert.DoesNotContain("label 545,974 100x35 999", shop);
		Assert.Equal(new List<int>{ 21, 1 }, Global.colorPurchased);

		game.Run("tap 50 195\nwait 1");
		StartDrawing(game);
		Assert.Equal(8, Swatches(game.Screen()));
		Assert.Contains("Skywalker OG", game.Run("tap 679 128\nwait 0.5\nscreen"));
		// Opening the shop from the draw screen sets bombpurchase. Leaving the shop must clear the
		// flag and return to the draw screen.
		Assert.True(DrawscreenUI.bombpurchase);
		game.Run("tap 50 195\nwait 0.5");
		Assert.False(Game.Get<BombPurchaseUI>().enabled);
		Assert.False(DrawscreenUI.bombpurchase);
		Assert.Contains("Drawscreen/sendbtn", game.Screen());
	}

	[Fact]
	public void ShopSellsAtExactlyThePriceAndSendsShortPlayersToTheCoinShop()
	{
		Game game = SignedIn(369);
		game.Run("tap 500 195\nwait 0.5\ntap 600 430\nwait 0.5\ntap 242 751\nwait 1");
		// 369 - 369 = 0, so the purchase goes through at exactly the price.
		Assert.Equal(0, PlayerPrefs.GetInt("UserCoins"));
		Assert.Equal(15, PlayerPrefs.GetInt("UserBombs"));

		Assert.Contains("You don't have enough coins.Would you like to get some?", game.Run("tap 600 430\nwait 0.5\nscreen"));
		// Turning down the coin-shop offer leaves the kisses at 15 and the kiss shop open.
		game.Run("tap 476 751\nwait 0.5");
		Assert.Equal(15, PlayerPrefs.GetInt("UserBombs"));
		Assert.True(Game.Get<BombPurchaseUI>().enabled);

		Assert.Contains("You don't have enough coins.", game.Run("tap 360 1050\nwait 0.5\nscreen"));
		// Accepting this time goes to the coin shop and does not buy the pack.
		game.Run("tap 242 751\nwait 0.5");
		Assert.Equal(new List<int>{ 21 }, Global.colorPurchased);
		Assert.False(Game.Get<BombPurchaseUI>().enabled);
		Assert.True(Game.Get<CoinPurchaseUI>().enabled);
	}

	[Fact]
	public void DrawingJsonHoldsStrokesThenUndoAndClearEntriesInOrder()
	{
		Game game = SignedIn();
		StartDrawing(game);
		// The steps are: third colour, pencil stroke, eraser, eraser stroke, undo, then clear at
		// 649 1225, which gives the four entries checked below.
		game.Run("tap 114 128\nwait 0.2\ndrag 200 400 200 800\ntap 216 1225\nwait 0.5\ndrag 400 400 400 800\n" + Undo + "tap 649 1225\nwait 0.2");
		Send(game, null);
		JsonElement drawing = Received();
		JsonElement[] e = drawing.GetProperty("mainArray").EnumerateArray().ToArray();
		Assert.Equal(4, e.Length);
		// A pencil stroke in the third colour (blue), then an eraser stroke in white.
		foreach(int i in new[]{ 0, 1 })
		{
			JsonElement c = e[i].GetProperty("color");
			Assert.Equal(i == 0 ? "0 0 1 1" : "1 1 1 1", S(c, "r") + " " + S(c, "g") + " " + S(c, "b") + " " + S(c, "a"));
			Assert.Equal(i.ToString(), S(e[i], "eraser"));
			Assert.Equal("1", S(e[i], "lineWidth"));
		}
		Assert.Equal("0 1", S(e[2], "clearAll") + " " + S(e[2], "undo"));
		Assert.Equal("1 0", S(e[3], "clearAll") + " " + S(e[3], "undo"));
		// Undo and clear entries carry only their flags, with no points.
		Assert.False(e[2].TryGetProperty("points", out _) || e[3].TryGetProperty("points", out _));
		JsonElement r = drawing.GetProperty("resolution");
		// The sender's screen is recorded as 720 by 1280 at 320 dpi, flagged as Android.
		Assert.Equal("720 1280 320 1", S(r, "width") + " " + S(r, "height") + " " + S(r, "dpi") + " " + S(r, "android"));
		Assert.Equal(Global.currentWord.coins.ToString(), S(drawing, "wordCoins"));
		Assert.Equal(string.Empty, S(drawing, "msg"));
	}

	[Fact]
	public void UndoStepsBackRoundTheFiveSnapshotsAtMostThreeTimesInARow()
	{
		Game game = SignedIn();
		StartDrawing(game);
		DrawscreenUI draw = Game.Get<DrawscreenUI>();
		Assert.Equal(5, draw.backUp.Count);
		for(int i = 0; i < 6; i++)
			game.Run("drag " + (100 + 80 * i) + " 400 " + (100 + 80 * i) + " 800");
		// Six strokes move the index round the five snapshots and leave it at 1.
		Assert.Equal(1, draw.currActiveRenderTex);
		game.Run(Undo + Undo + Undo);
		// Each undo steps back one slot round the ring: 1, 0, 4, 3.
		Assert.Equal(3, draw.currActiveRenderTex);
		// After three undos in a row the undo button is hidden, and a fourth tap changes nothing.
		Assert.DoesNotContain("button 443,1185", game.Screen());
		game.Run(Undo);
		Assert.Equal(3, draw.currActiveRenderTex);
		game.Run("drag 600 400 600 800\n" + Undo);
		// A new stroke moves the index to 4 and allows undo again, which steps back to 3.
		Assert.Equal(3, draw.currActiveRenderTex);

		Send(game, null);
		// Six strokes, three undos, a stroke and an undo; the refused fourth undo leaves no entry.
		Assert.Equal("SSSSSSUUUSU", string.Concat(Received().GetProperty("mainArray").EnumerateArray().Select(e => e.TryGetProperty("undo", out _) ? "U" : "S")));
	}

	[Fact]
	public void ColourStripListsTheOwnedPacksInPurchaseOrder()
	{
		Game game = SignedIn();
		// A price of 0 adds the pack without spending coins, and packs are kept in the order they
		// were bought.
		Refresh(game, "game", "buycolors", "colors", "3", "coins", "0");
		Refresh(game, "game", "buycolors", "colors", "1", "coins", "0");
		Assert.Equal(new List<int>{ 21, 3, 1 }, Global.colorPurchased);
		StartDrawing(game);
		Assert.Equal(13, Swatches(game.Screen()));
		// The fourth swatch is pack 3's first colour, after the default pack's three.
		game.Run("tap 164 128\nwait 0.2\ndrag 200 400 200 800");
		Send(game, null);
		JsonElement c = Received().GetProperty("mainArray")[0].GetProperty("color");
		Assert.Equal(new[]{ 1 / 255f, 90 / 255f, 229 / 255f }, new[]{ "r", "g", "b" }.Select(k => float.Parse(S(c, k))).ToArray());
	}
}
