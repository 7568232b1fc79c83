/*
 * Drives the game with tap, wait and screen commands to check Facebook sign-in from both entry
 * points, the friends screen's invite, share, letter-jump and play tabs, logout, and how friends
 * are split between players and non-players. Tests first register friends on the server through
 * Post, so the server's answer decides which tab a friend lands on. FacebookUI's private letter
 * bucketing is called by reflection, and its header positions are checked against a 53 header and
 * a 135 row. Dispose resets the static Facebook and friend-list state after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook sign-in, the friends screen and logout, and FacebookUI's list rules.
/// The Facebook stand-in signs in Dana (stubs/Engine/facebook.json).
/// </summary>
public class FacebookTests : IDisposable
{
	/// <summary>
	/// Facebook ids of the signed-in user's friends, matched against each friend's fbUId.
	/// Registering one of them on the server moves that friend from the invite tab to the play tab.
	/// </summary>
	const string Aaron = "100002210458817", Anna = "100009306718452", Mira = "100005518730092", Priya = "100008150936624";

	// Facebook state is static: no test leaves it for the next one.
	public void Dispose()
	{
		// xUnit calls Dispose after every test. Clearing Feeds lets the next test read its own
		// shares from the end of the list, and nulling both lists drops any list a test assigned
		// by hand.
		FB.Logout();
		FB.Feeds.Clear();
		Global.loginwithFB = false;
		FacebookUI.friendListWithApp = FacebookUI.friendListWithoutApp = null;
	}

	static JSONNode Post(string call, Dictionary<string, string> fields)
	{
		using(HttpClient http = new HttpClient())
		{
			// The call's slash becomes the func parameter: "user/fblogin" posts to
			// "/ws/?c=user&func=fblogin".
			string url = Global.serverName + "/ws/?c=" + call.Replace("/", "&func=");
			// Blocks on Result for both the post and the body, so the test waits for the server's
			// answer before parsing it.
			return JSON.Parse(http.PostAsync(url, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result);
		}
	}

	/// <summary>
	/// Makes a friend of Dana's a player on the server, as their own Facebook sign-in does.
	/// </summary>
	static int Register(string fbId, string name)
	{
		// The e-mail is built from the Facebook id, so each id gets its own address; the new
		// player's server id is returned.
		return Post("user/fblogin", new Dictionary<string, string>{
			{ "fb_id", fbId }, { "email_address", fbId + "@example.com" }, { "user_name", name }, { "device_token", "x" } })["userInfo"]["user_id"].AsInt;
	}

	static FacebookUI.FacebookFriendData Friend(string name)
	{
		// Only the name matters to the bucketing tests: gameUId is 0 and fbUId is "1" for every
		// such friend.
		return new FacebookUI.FacebookFriendData(name, null, 0, "1", string.Empty);
	}

	[Fact]
	public void SignInFromHomeAndFromTheLoginScreen()
	{
		Game game = new Game();
		// Registered before sign-in so that the signed-in user's suggested players include this
		// friend.
		int mira = Register(Mira, "Mira Okafor");
		game.Run("tap 357 817\nwait 1");
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		Assert.True(Global.loginwithFB);
		Assert.Equal("Dana Whitfield", PlayerPrefs.GetString("UserName"));
		Assert.Equal("dana.whitfield@example.com", PlayerPrefs.GetString("UserEmail"));
		// Kept to compare with the second sign-in.
		string id = PlayerPrefs.GetString("UserID");
		Assert.NotEqual(string.Empty, id);
		Assert.Contains(GameSelectionUI.SuggestedPlayerData, p => p.userId == mira && p.PlayerName == "Mira Okafor");
		Assert.Contains("button 210,250 300x80 GameSelection/facebookbtn", game.Screen());

		FB.Logout();
		game = new Game();
		game.Run("tap 368 1100\nwait 0.5\ntap 360 960\nwait 1");
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		Assert.False(Game.Get<LoginUI>().enabled);
		// The new Game has an empty preferences folder, so an equal UserID shows that the server
		// gives the same Facebook account the same player.
		Assert.Equal(id, PlayerPrefs.GetString("UserID"));
	}

	[Fact]
	public void FriendsScreenInvitesSharesJumpsAndPlays()
	{
		Game game = new Game();
		int aaron = Register(Aaron, "Aaron Blake");
		string invite = game.Run("tap 357 817\nwait 1\ntap 360 290\nwait 1\nscreen");
		Assert.True(Game.Get<FacebookUI>().enabled);
		Assert.Contains("label 160,203 500x60 Anna Zimmer", invite);
		// The B header at 318 is the A header at 130, plus 53, plus one row of 135.
		Assert.Contains("label 30,318 53x53 B", invite);
		Assert.Contains("label 160,391 500x60 bella cruz", invite);
		Assert.Contains("Invite to AdultDraw!", invite);
		// A registered friend already plays, so that friend is left off the invite tab.
		Assert.DoesNotContain("Aaron Blake", invite);

		Assert.Contains("Shared on Fb successfully.", game.Run("tap 300 300\nwait 0.5\nscreen"));
		// The last feed entry's first item is the target id: the first share goes to the tapped
		// friend.
		Assert.Equal(Anna, FB.Feeds[FB.Feeds.Count - 1][0]);
		Assert.Contains("Shared on Fb successfully.", game.Run("tap 358 755\nwait 0.5\ntap 570 1220\nwait 0.5\nscreen"));
		// The second share goes to the user's own feed.
		Assert.Equal(FB.UserId, FB.Feeds[FB.Feeds.Count - 1][0]);

		// C's header comes to the top, under the title, with its friend below it.
		string jump = game.Run("tap 358 755\nwait 0.5\ntap 685 225\nwait 0.5\nscreen");
		Assert.Contains("label 30,127 53x53 C", jump);
		Assert.Contains("label 160,200 500x60 Carlos Mendes", jump);

		game.Run("tap 50 60\nwait 0.5");
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		Assert.False(Game.Get<FacebookUI>().enabled);

		// The play tab lists the friend registered at the start of the test.
		string play = game.Run("tap 360 290\nwait 1\ntap 150 1220\nwait 0.5\nscreen");
		Assert.Contains("label 160,203 500x60 Aaron Blake", play);
		Assert.Contains("Play a new Game!", play);
		string list = game.Run("tap 300 250\nwait 1\nscreen");
		Assert.True(Game.Get<GameSelectionUI>().enabled);
		// The first row under "your turn" (340).
		Assert.Contains("label 155,425 360x50 Aaron Blake", list);
		// A new game with that friend is the first your-turn entry and becomes the current play.
		Assert.Equal(aaron, GameSelectionUI.yourTurnPlayerData[0].userId);
		Assert.True(Global.currPlayID > 0);
		Assert.Equal(Global.currPlayID, GameSelectionUI.yourTurnPlayerData[0].playId);

		// A friend whose turn it already is: the server refuses, and the list holds only the server's games.
		int priya = Register(Priya, "Priya Nair");
		// The server creates a game started by that friend against the signed-in user.
		Post("play/newgame", new Dictionary<string, string>{ { "user_id", priya.ToString() }, { "opponent_id", PlayerPrefs.GetString("UserID") } });
		// Replacing the play tab's list makes that friend its only row.
		FacebookUI.friendListWithApp = new List<FacebookUI.FacebookFriendData>{ new FacebookUI.FacebookFriendData("Priya Nair", null, priya, Priya, string.Empty) };
		Assert.Contains("It is Priya Nair's turn.", game.Run("tap 360 290\nwait 1\ntap 150 1220\nwait 0.5\ntap 300 1040\nwait 1\nscreen"));
		string refused = game.Run("tap 358 755\nwait 0.5\nscreen");
		// Exactly one line ends with the name, so no second row was added locally.
		Assert.Single(refused.Split('\n'), l => l.EndsWith("Priya Nair"));
		Assert.DoesNotContain(GameSelectionUI.yourTurnPlayerData, p => p.userId == priya);
		Assert.Contains(GameSelectionUI.theirTurnPlayerData, p => p.userId == priya);
		Assert.Equal(aaron, GameSelectionUI.yourTurnPlayerData[0].userId);
	}

	[Fact]
	public void LogoutSignsOutOfFacebook()
	{
		Game game = new Game();
		game.Run("tap 357 817\nwait 1\ntap 670 195\nwait 0.5\ntap 345 658\nwait 0.5\ntap 360 1214\nwait 0.5");
		Assert.False(FB.IsLoggedIn);
		Assert.False(Global.loginwithFB);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("FBAccessToken"));
		Assert.True(Game.Get<LoginUI>().enabled);
		Assert.Contains("Login/btnusefacebook", game.Screen());
	}

	[Fact]
	public void FinalListBucketsNamesByFirstLetterWithHeaderPositions()
	{
		new Game();
		FacebookUI ui = Game.Get<FacebookUI>();
		List<FacebookUI.FacebookFriendData> friends = new List<FacebookUI.FacebookFriendData>{
			Friend("Aaron"), Friend("bella"), Friend("2Fast"), Friend("al"), Friend("zoe") };
		// FillFinalList is private, so it is invoked by reflection and its result read from the
		// private FinalData field.
		typeof(FacebookUI).GetMethod("FillFinalList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ui, new object[]{ friends });
		List<FacebookUI.NameWiseFilteredData> final = Game.Field<List<FacebookUI.NameWiseFilteredData>>(ui, "FinalData");

		// One bucket per letter, empty ones too; lower case joins its letter, a digit goes to '#'.
		Assert.Equal(27, final.Count);
		Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXYZ#", string.Concat(final.ConvertAll(f => f.CharName)));
		// Within a bucket, names keep their input order and case.
		Assert.Equal(new[]{ "Aaron", "al" }, final[0].data.ConvertAll(f => f.Name));
		Assert.Equal(new[]{ "bella" }, final[1].data.ConvertAll(f => f.Name));
		Assert.Equal(new[]{ "zoe" }, final[25].data.ConvertAll(f => f.Name));
		Assert.Equal(new[]{ "2Fast" }, final[26].data.ConvertAll(f => f.Name));
		// Each header: 53 after the previous one plus 135 per row under it.
		Assert.Equal(130f, final[0].CharCurrentPos);
		// The A bucket holds two rows: 130 + 53 + 270 = 453.
		Assert.Equal(130f + 53 + 2 * 135, final[1].CharCurrentPos);
		Assert.Equal(453f + 53 + 135, final[2].CharCurrentPos);
		// C through Y are empty, so each adds only 53: 641 + 23 × 53 = 1860.
		Assert.Equal(641f + 23 * 53, final[25].CharCurrentPos);
		// Z holds one row: 1860 + 53 + 135 = 2048.
		Assert.Equal(1860f + 53 + 135, final[26].CharCurrentPos);
	}

	[Fact]
	public void IndexJumpStopsAtTheEndOfTheList()
	{
		Game game = new Game();
		FacebookUI.friendListWithApp = new List<FacebookUI.FacebookFriendData>();
		FacebookUI.friendListWithoutApp = new List<FacebookUI.FacebookFriendData>{ Friend("Aaron"), Friend("bella"), Friend("Carlos"), Friend("2Fast") };
		// Opens FacebookUI directly on these hand-set lists instead of signing in.
		Global.Disableother();
		Game.Get<FacebookUI>().enabled = true;
		// '#' at 1913 cannot reach the top: the list stops with its last row on the footer (1160).
		string end = game.Run("wait 1\ntap 685 1065\nwait 0.5\nscreen");
		// Working from 130, A, B and C each take 188, which puts D at 694; then 23 empty buckets ×
		// 53 put # at 1913. The last row ends on the footer at 1025 + 135 = 1160, with its header
		// 53 above it at 972.
		Assert.Contains("label 30,972 53x53 #", end);
		Assert.Contains("button 0,1025 620x135", end);
		Assert.Contains("label 160,1045 500x60 2Fast", end);
	}

	[Fact]
	public void FriendListsSplitByTheServersAnswer()
	{
		Game game = new Game();
		int aaron = Register(Aaron, "Aaron Blake");
		// Signs in without the home screen, then asks GameSelectionUI to fetch the friends by
		// message name; the wait lets the answer arrive.
		FB.Login("email", null);
		Game.Get<GameSelectionUI>().SendMessage("fetchFBUserInfo");
		game.Run("wait 0.5");
		Assert.Contains(FacebookUI.friendListWithApp, f => f.fbUId == Aaron && f.gameUId == aaron);
		Assert.All(FacebookUI.friendListWithApp, f => Assert.NotEqual(0, f.gameUId));
		Assert.Contains(FacebookUI.friendListWithoutApp, f => f.Name == "Carlos Mendes" && f.gameUId == 0);
		// The friends list has nine friends in all, split between the two lists.
		Assert.Equal(9, FacebookUI.friendListWithApp.Count + FacebookUI.friendListWithoutApp.Count);
		// Both lists in name order, as FacebookUI's letter index reads them.
		foreach(List<FacebookUI.FacebookFriendData> list in new[]{ FacebookUI.friendListWithApp, FacebookUI.friendListWithoutApp })
			Assert.Equal(list.OrderBy(f => f.Name, StringComparer.CurrentCulture), list);

		// No answer: nobody plays.
		Global.serverName = "http://127.0.0.1:1";
		// Nothing answers on port 1 of loopback. Each new Game sets serverName again, so the
		// change ends with this test.
		Game.Get<GameSelectionUI>().SendMessage("fetchFBUserInfo");
		game.Run("wait 0.5");
		Assert.Empty(FacebookUI.friendListWithApp);
		// With no answer, all nine friends fall to the list without the app.
		Assert.Equal(9, FacebookUI.friendListWithoutApp.Count);
	}
}
