/*
 * Shows three static lists of players as one scrollable panel: games waiting on this player, games
 * waiting on the opponent, and suggested opponents. refreshList fills the lists from the server,
 * and OnGUI redraws them every frame. Pulling the panel down refreshes them. After a Facebook
 * login, fetchFBUserInfo sorts the friends through fbFriends, which then starts refreshList so
 * that friends who play are merged into the suggestions. Tapping a your-turn row opens the guess
 * screen or, with fetchWords, the word setup. Tapping a suggestion runs createNewGame, which moves
 * that player to the top of the your-turn list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The list of games after login: games waiting for the player, games waiting for the opponent
/// and suggested players to start a game with.
/// </summary>
public class GameSelectionUI : MonoBehaviour
{
	#region public member
	/// <summary>
	/// headerDisable is rewritten every frame by whichever screen is drawing. fromGuessScreen makes
	/// createNewGame send Global.bPattern2 and then fetch words.
	/// </summary>
	public static bool disable, headerDisable, fromGuessScreen;
	/// <summary>
	/// The game that was last tapped or created; createNewGame reuses it when its user id matches
	/// the new opponent.
	/// </summary>
	public static PlayerData currentPlayerData;
	/// <summary>
	/// OnGUI draws ToArray snapshots, so a list changed while drawing cannot break the foreach.
	/// </summary>
	public static List<PlayerData> yourTurnPlayerData = new List<PlayerData>();
	public static List<PlayerData> theirTurnPlayerData = new List<PlayerData>();
	public static List<PlayerData> SuggestedPlayerData = new List<PlayerData>();
	public static List<TextureContainer> TexContainer = new List<TextureContainer>();

	/// <summary>
	/// A struct, so every read is a copy. createNewGame edits its copy and inserts it back rather
	/// than changing the list in place. guess 1 marks a game whose turn is a guess, time is Unix
	/// seconds, and a null profilepic is drawn as defaultpic.
	/// </summary>
	public struct PlayerData
	{
		public int userId, playId;
		public string PlayerName;
		public Texture2D profilepic;
		public long time;
		public int guess;
		public string picURL;
		public int seen;
		public string fbUId;
		public int totalCounter, level;

		public PlayerData(int _userId, int _playId, string _PlayerName, Texture2D _profilepic, long _time, int _guess, string _picURL, int _seen, string _fbUId, int _totalCounter, int _level)
		{
			userId       = _userId;
			playId       = _playId;
			PlayerName   = _PlayerName;
			profilepic   = _profilepic;
			time         = _time;
			guess        = _guess;
			picURL       = _picURL;
			seen         = _seen;
			fbUId        = _fbUId;
			totalCounter = _totalCounter;
			level        = _level;
		}
	}

	public struct TextureContainer
	{
		public double playerId;
		public Texture2D tex;

		public TextureContainer(double _playerId, Texture2D _tex)
		{
			playerId = _playerId;
			tex      = _tex;
		}
	}
	#endregion

	#region private member
	private CustomUI UI;
	private AlertUI Alert;
	private DragablePanel GameSelectionPanel;
	private GUISkin skin;
	private GUIStyle LabelStyle1, LabelStyle2, LabelStyle3, LabelStyle4;
	private Texture2D rowbg, yourturn, theirturn, suggested, playbtn, guessbtn, defaultpic, facebookbtn;
	/// <summary>
	/// True while refreshList runs, so Update cannot start a second copy.
	/// </summary>
	private bool refreshing;
	/// <summary>
	/// The layout cursor: OnGUI resets it to 250, each Section adds 70, each Row adds 140, and the
	/// Facebook button adds 90.
	/// </summary>
	private float Ypos;
	#endregion

	#region MonoBehaviour functions
	void OnEnable()
	{
		HeaderMenuUI.currentselectedMenu = HeaderMenuUI.selectedMenu.gameselection;
		// The menu stack is reset to hold only LoginUI each time this list opens.
		HeaderMenuUI.Menustack.Clear();
		HeaderMenuUI.Menustack.Add("LoginUI");
		Camera.main.GetComponent<HeaderMenuUI>().enabled = true;

		skin        = (GUISkin)Resources.Load("Skin/GameSelection");
		LabelStyle1 = skin.customStyles[0];
		LabelStyle2 = skin.customStyles[1];
		LabelStyle3 = skin.customStyles[2];
		LabelStyle4 = skin.customStyles[3];
		rowbg       = (Texture2D)Resources.Load("GameSelection/rowbg");
		yourturn    = (Texture2D)Resources.Load("GameSelection/yourturn");
		theirturn   = (Texture2D)Resources.Load("GameSelection/theirturn");
		suggested   = (Texture2D)Resources.Load("GameSelection/suggested");
		playbtn     = (Texture2D)Resources.Load("GameSelection/playbtn");
		guessbtn    = (Texture2D)Resources.Load("GameSelection/guessbtn");
		defaultpic  = (Texture2D)Resources.Load("GameSelection/defaultpic");
		facebookbtn = (Texture2D)Resources.Load("GameSelection/facebookbtn");

		UI = new CustomUI();
		Alert = new AlertUI();
		GameSelectionPanel = new DragablePanel();
		// Enables the pull-to-refresh that Update watches through RefreshStart and RefreshEnd.
		GameSelectionPanel.RefreshingEnable = true;
	}

	void OnDisable()
	{
		GameSelectionPanel.Release();
		Camera.main.GetComponent<HeaderMenuUI>().enabled = false;
	}

	/// <summary>
	/// A refresh starts when the panel reports a pull that has not ended. refreshList sets
	/// RefreshEnd at its finish, and refreshing blocks duplicates while it runs.
	/// </summary>
	void Update()
	{
		GameSelectionPanel.AfterDrag();
		// Pulling the list down far enough asks the server for it again.
		if(GameSelectionPanel.RefreshStart && !GameSelectionPanel.RefreshEnd && !refreshing)
			StartCoroutine("refreshList");
	}

	void OnGUI()
	{
		UI.SetMatrix();
		GUI.depth = 20;
		UI.HoverStatus();

		// There are three states. When blocked, everything is off. While dragging, the rows ignore
		// taps but dragEnable keeps its last value. When idle, taps and dragging are on.
		if(Global.LoadingEnable || disable || Alert.Enable)
		{
			UI.disable = true;
			headerDisable = true;
			GameSelectionPanel.dragEnable = false;
		}
		else if(GameSelectionPanel.dragStart)
		{
			UI.disable = true;
			headerDisable = false;
		}
		else
		{
			UI.disable = false;
			headerDisable = false;
			GameSelectionPanel.dragEnable = true;
		}

		GameSelectionPanel.Begin(new Rect(0, 0, 2000, 100000));
		Ypos = 250;
		// The Facebook button appears only after a Facebook login and pushes the sections down by
		// 90.
		if(Global.loginwithFB)
		{
			UI.Button(new Rect(210, Ypos, 300, 80), facebookbtn, GUIStyle.none, OnFacebook_Click);
			Ypos += 90;
		}
		Section(yourturn, "your turn");
		foreach(PlayerData p in yourTurnPlayerData.ToArray())
			Row(p, Ago(p.time), p.guess == 1 ? guessbtn : playbtn, p.guess == 1 ? "guess" : "play", () => OnYourTurn_Click(p));
		Section(theirturn, "their turn");
		// Their-turn rows have no button and no handler, so they cannot be tapped.
		foreach(PlayerData p in theirTurnPlayerData.ToArray())
			Row(p, Ago(p.time), null, null, null);
		Section(suggested, "suggested players");
		foreach(PlayerData p in SuggestedPlayerData.ToArray())
			Row(p, "start a new game", playbtn, "play", () => StartCoroutine(createNewGame(p.userId)));
		// Example: without Facebook, with two, one and three rows, Ypos ends at 250 + 3·70 + 6·140
		// = 1300, and the scroll range is 1300 minus the screen height in GUI units.
		GameSelectionPanel.PanelSize = Ypos - Screen.height / UI.ratio;
		GameSelectionPanel.End();

		if(Alert.Enable)
			Alert.Rendrer();
	}
	#endregion

	#region Methods
	void Section(Texture2D bg, string title)
	{
		UI.DrawTexture(new Rect(20, Ypos, 680, 60), bg);
		UI.Label(new Rect(40, Ypos, 640, 60), title, LabelStyle1);
		Ypos += 70;
	}

	void Row(PlayerData p, string detail, Texture2D button, string buttonText, CustomUI.ButtonHandler handler)
	{
		// Only rows whose scrolled top lies between -500 and the screen height in GUI units are
		// drawn. Ypos advances either way, so skipping a row never shifts the rows below it.
		if(Ypos + GameSelectionPanel.PanelCurrentPos >= -500 && Ypos + GameSelectionPanel.PanelCurrentPos <= Screen.height / UI.ratio)
		{
			if(handler != null)
				UI.Button(new Rect(20, Ypos, 680, 130), string.Empty, GUIStyle.none, true, handler, true);
			UI.DrawTexture(new Rect(20, Ypos, 680, 130), rowbg);
			UI.DrawTexture(new Rect(35, Ypos + 15, 100, 100), p.profilepic != null ? p.profilepic : defaultpic);
			UI.Label(new Rect(155, Ypos + 15, 360, 50), p.PlayerName, LabelStyle2);
			UI.Label(new Rect(155, Ypos + 70, 360, 40), detail, LabelStyle3);
			if(button != null)
			{
				UI.DrawTexture(new Rect(530, Ypos + 25, 150, 80), button);
				UI.Label(new Rect(530, Ypos + 25, 150, 80), buttonText, LabelStyle4);
			}
		}
		Ypos += 140;
	}

	/// <summary>
	/// Uses whole-unit integer division, so 7199 seconds gives "1h ago". A time in the future makes
	/// seconds negative, which gives "just now".
	/// </summary>
	static string Ago(long time)
	{
		long seconds = UnixTimestampFromDateTime(DateTime.UtcNow) - time;
		if(seconds < 60)
			return "just now";
		if(seconds < 3600)
			return seconds / 60 + "m ago";
		if(seconds < 86400)
			return seconds / 3600 + "h ago";
		return seconds / 86400 + "d ago";
	}

	public static long UnixTimestampFromDateTime(DateTime date)
	{
		// The seconds since the Unix epoch, with the fraction cut off.
		return (long)(date - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>
	/// If the time string fails to parse, time stays 0 and Ago counts days since 1970. Picture, URL
	/// and level are left empty for these rows.
	/// </summary>
	static PlayerData ToPlayerData(JSONNode g)
	{
		long time;
		long.TryParse(g["time"].Value, out time);
		return new PlayerData(g["user_id"].AsInt, g["iPlayID"].AsInt, g["user_name"].Value, null, time,
			g["guess"].AsInt, string.Empty, g["seen"].AsInt, string.Empty, g["counter"].AsInt, 0);
	}

	/// <summary>
	/// The current game is recorded before the screens are switched. A guess turn opens
	/// GuessScreenUI. Otherwise the setup screen opens with wordFetchingCurrently already true, and
	/// it stays true until fetchWords ends.
	/// </summary>
	void OnYourTurn_Click(PlayerData p)
	{
		currentPlayerData = p;
		Global.currPlayID = p.playId;
		Global.Disableother();
		if(p.guess == 1)
		{
			Camera.main.GetComponent<GuessScreenUI>().enabled = true;
			return;
		}
		GameIntializationUI.wordFetchingCurrently = true;
		Camera.main.GetComponent<GameIntializationUI>().enabled = true;
		StartCoroutine("fetchWords");
	}

	void OnFacebook_Click()
	{
		Global.Disableother();
		Camera.main.GetComponent<FacebookUI>().enabled = true;
	}

	void ShowAlert()
	{
		// Only the Yes choice runs the lambda, which plays the kiss sound, hides every screen and
		// quits.
		Alert.Intialise("Are you sure ?\nDo you want to quit game ?", AlertUI.AlertType.YesCancel, () => {
			Global.SoundManager.SendMessage("PlayKissSound");
			Global.Disableother();
			Application.Quit();
		});
	}

	/// <summary>
	/// The player's games, coins, kisses and colour packs from the server.
	/// </summary>
	IEnumerator refreshList()
	{
		refreshing = true;
		Global.LoadingEnable = true;
		Global.Loadingtxt = "Loading Games";

		WWWForm form = new WWWForm();
		form.AddField("user_id", PlayerPrefs.GetString("UserID"));
		WWW w = new WWW(Global.serverName + "/ws/?c=play&func=games", form);
		yield return w;
		if(w.error != null)
		{
			Alert.Intialise("Something went wrong.", AlertUI.AlertType.Ok, null);
		}
		else
		{
			JSONNode N = JSON.Parse(w.text);
			// The server's balances overwrite the stored coins and bombs.
			PlayerPrefs.SetInt("UserCoins", N["coins"].AsInt);
			PlayerPrefs.SetInt("UserBombs", N["bombs"].AsInt);
			// Colour 21 is always owned and listed first. The server's colours follow, with
			// duplicates skipped.
			Global.colorPurchased.Clear();
			Global.colorPurchased.Add(21);
			foreach(JSONNode c in N["colors"].AsArray)
				if(!Global.colorPurchased.Contains(c.AsInt))
					Global.colorPurchased.Add(c.AsInt);
			// Each list is cleared and refilled entirely from the response, so rows from the last
			// load never linger.
			yourTurnPlayerData.Clear();
			foreach(JSONNode g in N["yourturn"].AsArray)
				yourTurnPlayerData.Add(ToPlayerData(g));
			theirTurnPlayerData.Clear();
			foreach(JSONNode g in N["theirturn"].AsArray)
				theirTurnPlayerData.Add(ToPlayerData(g));
			SuggestedPlayerData.Clear();
			foreach(JSONNode s in N["suggested"].AsArray)
				SuggestedPlayerData.Add(new PlayerData(s["user_id"].AsInt, 0, s["user_name"].Value, null, 0, 0, string.Empty, 0, string.Empty, 0, 0));
			// Facebook friends who play are suggested too, unless a game with them is open.
			if(FacebookUI.friendListWithApp != null)
				foreach(FacebookUI.FacebookFriendData f in FacebookUI.friendListWithApp)
					if(!yourTurnPlayerData.Exists(p => p.userId == f.gameUId) && !theirTurnPlayerData.Exists(p => p.userId == f.gameUId) && !SuggestedPlayerData.Exists(p => p.userId == f.gameUId))
						SuggestedPlayerData.Add(new PlayerData(f.gameUId, 0, f.Name, f.profilepic, 0, 0, f.picURL, 0, f.fbUId, 0, 0));
			Global.LoadingEnable = false;
			Global.Loadingtxt = string.Empty;
		}
		// These run after either outcome, so the panel's pull can finish and a later pull can
		// refresh again.
		refreshing = false;
		GameSelectionPanel.RefreshEnd = true;
	}

	/// <summary>
	/// Sorts the player's Facebook friends into those who play (with their user id on the server)
	/// and those to invite, then reloads the list.
	/// </summary>
	void fetchFBUserInfo()
	{
		// Only the response's "data" array is passed on to fbFriends.
		FB.API("me/friends", Facebook.HttpMethod.GET, result => StartCoroutine(fbFriends(JSON.Parse(result.Text)["data"])));
	}

	IEnumerator fbFriends(JSONNode friends)
	{
		List<string> ids = new List<string>();
		foreach(JSONNode f in friends.AsArray)
			ids.Add(f["id"].Value);
		WWWForm form = new WWWForm();
		// All friend ids go in one comma-joined field; the server answers with the ones that have
		// an account and their user ids.
		form.AddField("fb_ids", string.Join(",", ids.ToArray()));
		WWW w = new WWW(Global.serverName + "/ws/?c=user&func=fbfriends", form);
		yield return w;
		// On a network error players stays null, so every friend lands in the without-app list.
		JSONNode players = w.error == null ? JSON.Parse(w.text)["friends"] : null;
		FacebookUI.friendListWithApp = new List<FacebookUI.FacebookFriendData>();
		FacebookUI.friendListWithoutApp = new List<FacebookUI.FacebookFriendData>();
		foreach(JSONNode f in friends.AsArray)
		{
			// 0 means no account. Each friend is compared with every returned player, and the last
			// match on fb_id wins.
			int userId = 0;
			if(players != null)
				foreach(JSONNode p in players.AsArray)
					if(p["fb_id"].Value == f["id"].Value)
						userId = p["user_id"].AsInt;
			// Every friend starts with defaultpic; the picture URL is kept alongside it.
			FacebookUI.FacebookFriendData friend = new FacebookUI.FacebookFriendData(f["name"].Value, defaultpic, userId, f["id"].Value, f["picture"]["data"]["url"].Value);
			if(userId != 0)
				FacebookUI.friendListWithApp.Add(friend);
			else
				FacebookUI.friendListWithoutApp.Add(friend);
		}
		// Both lists are ordered by FacebookFriendData's own comparison.
		FacebookUI.friendListWithApp.Sort();
		FacebookUI.friendListWithoutApp.Sort();
		// Reloading merges the new with-app list into the suggestions, skipping anyone already in
		// a list.
		StartCoroutine("refreshList");
	}

	/// <summary>
	/// Fills the word list of GameIntializationUI for the game about to be drawn.
	/// </summary>
	IEnumerator fetchWords()
	{
		// On an error the word lists keep their previous contents, but the flag and the overlay
		// are still cleared below.
		GameIntializationUI.wordFetchingCurrently = true;
		WWWForm form = new WWWForm();
		form.AddField("user_id", PlayerPrefs.GetString("UserID"));
		WWW w = new WWW(Global.serverName + "/ws/?c=play&func=words", form);
		yield return w;
		if(w.error == null)
		{
			JSONNode N = JSON.Parse(w.text);
			GameIntializationUI.worddatalist = Words(N["words"]);
			GameIntializationUI.specialdatalist = new List<GameIntializationUI.Specialdata>();
			foreach(JSONNode s in N["specials"].AsArray)
				GameIntializationUI.specialdatalist.Add(new GameIntializationUI.Specialdata(s["bombs"].AsInt, s["category"].Value, Words(s["words"])));
		}
		GameIntializationUI.wordFetchingCurrently = false;
		Global.LoadingEnable = false;
		Global.Loadingtxt = string.Empty;
	}

	static List<GameIntializationUI.worddata> Words(JSONNode words)
	{
		// Index 0 is empty and levels are clamped to 0–3, so a level of 5 becomes "hard" and -1
		// becomes empty.
		string[] levels = { string.Empty, "easy", "medium", "hard" };
		List<GameIntializationUI.worddata> list = new List<GameIntializationUI.worddata>();
		foreach(JSONNode w in words.AsArray)
			list.Add(new GameIntializationUI.worddata(w["iWordID"].AsInt, levels[Mathf.Clamp(w["level"].AsInt, 0, 3)], w["name"].Value, w["coins"].AsInt));
		return list;
	}

	/// <summary>
	/// Starts a game with the given player, who then draws first. After a guess the new game carries
	/// the replay of that guess and its word list is fetched for drawing back.
	/// </summary>
	IEnumerator createNewGame(int userId)
	{
		Global.LoadingEnable = true;
		Global.Loadingtxt = "Creating Game";
		WWWForm form = new WWWForm();
		form.AddField("user_id", PlayerPrefs.GetString("UserID"));
		form.AddField("opponent_id", userId);
		// The replay pattern is sent only when the game follows a guess; otherwise the field is
		// empty.
		form.AddField("bPattern1", fromGuessScreen ? Global.bPattern2 : string.Empty);
		WWW w = new WWW(Global.serverName + "/ws/?c=play&func=newgame", form);
		yield return w;
		JSONNode N = w.error == null ? JSON.Parse(w.text) : null;
		// N is null on a network error. Either failure shows the server's message or a generic
		// one, then reloads the list to match the server.
		if(N == null || N["success"].AsInt != 1)
		{
			Alert.Intialise(N == null ? "Something went wrong." : N["message"].Value, AlertUI.AlertType.Ok, null);
			StartCoroutine("refreshList");
			yield break;
		}
		// List.Find returns a default PlayerData, with id 0 and a null name, when the user is in
		// no suggestion.
		PlayerData p = currentPlayerData.userId == userId ? currentPlayerData : SuggestedPlayerData.Find(s => s.userId == userId);
		// Any older rows for this user are removed first, so the new game appears exactly once, at
		// the top of your turn.
		SuggestedPlayerData.RemoveAll(s => s.userId == userId);
		yourTurnPlayerData.RemoveAll(y => y.userId == userId);
		p.playId = N["iPlayID"].AsInt;
		// guess 0 gives the row the play button, and the current time makes it read "just now".
		p.guess = 0;
		p.time = UnixTimestampFromDateTime(DateTime.UtcNow);
		yourTurnPlayerData.Insert(0, p);
		currentPlayerData = p;
		Global.currPlayID = p.playId;
		Global.LoadingEnable = false;
		Global.Loadingtxt = string.Empty;
		// The flag is cleared before fetching, so only this one game fetches words for drawing
		// back.
		if(fromGuessScreen)
		{
			fromGuessScreen = false;
			StartCoroutine("fetchWords");
		}
	}
	#endregion
}
