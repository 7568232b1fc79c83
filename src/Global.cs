using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Holds what every screen shares: the server address, the common panel textures, the signed-in
/// player's game state, the word lists of the game-over screen and the loading overlay.
/// </summary>
public class Global : MonoBehaviour
{
	#region public member
	public static string serverName = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080";
	public static bool LoadingEnable;
	public static string Loadingtxt = "Loading...";
	public static Texture2D PanelHeader, Panelbox, PanelSectionLine, closebtn, transperentimg, logo, loadingimg;
	public static GameObject SoundManager;
	public static Texture2D myProfilePic;
	public static bool loginwithFB;
	public static GameIntializationUI.worddata currentWord;
	public static List<int> colorPurchased = new List<int>{21};
	public static string bPattern1 = string.Empty, bPattern2 = string.Empty;
	public static int currPlayID;
	public static string Currentmsg = string.Empty;
	public static List<WordItem> CorrectWordList, IncorrectWordList;

	public struct WordItem
	{
		public string Text;
	}
	#endregion

	private CustomUI UI;
	private AlertUI Alert;

	#region MonoBehaviour functions
	void Awake()
	{
		PanelHeader      = (Texture2D)Resources.Load("Common/PanelHeader");
		Panelbox         = (Texture2D)Resources.Load("Common/Panelbox");
		PanelSectionLine = (Texture2D)Resources.Load("Common/PanelSectionLine");
		closebtn         = (Texture2D)Resources.Load("Common/closebtn");
		transperentimg   = (Texture2D)Resources.Load("Common/transperentimg");
		logo             = (Texture2D)Resources.Load("Common/logo");
		loadingimg       = (Texture2D)Resources.Load("Common/loading");
		CustomUI.cursor  = (Texture2D)Resources.Load("Common/cursor");
		CorrectWordList   = LoadWordList("WordList/Correct");
		IncorrectWordList = LoadWordList("WordList/Incorrect");
		LoadingEnable = false;
		Alert = new AlertUI();
	}

	void Start()
	{
		SoundManager = GameObject.Find("SoundManager");
		// The colour packs are defined once here; the draw screen and the shop read them.
		GetComponent<BombPurchaseUI>().SendMessage("DefineColorPack");
	}

	void OnGUI()
	{
		GUI.depth = -10;
		if(Alert.Enable)
			Alert.Rendrer();
		if(!LoadingEnable)
			return;
		if(UI == null)
			UI = new CustomUI();
		UI.SetMatrix();
		TransperentScreen();
		UI.DrawTexture(new Rect(260, 500, 200, 200), loadingimg);
		GUI.Label(UI.ScreenCenterRect(new Rect(60, 720, 600, 80)), Loadingtxt);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Signs in with Facebook, then with the game server as that Facebook user, and opens the game
	/// list with the player's Facebook friends.
	/// </summary>
	void FBLogin()
	{
		FB.Login("email,publish_actions", result => {
			if(!FB.IsLoggedIn)
			{
				Alert.Intialise("Facebook login failed.", AlertUI.AlertType.Ok, null);
				return;
			}
			loginwithFB = true;
			PlayerPrefs.SetString("FBAccessToken", FB.AccessToken);
			FB.API("me", Facebook.HttpMethod.GET, me => StartCoroutine(fbServerLogin(JSON.Parse(me.Text))));
		});
	}

	IEnumerator fbServerLogin(JSONNode me)
	{
		LoadingEnable = true;
		Loadingtxt = "Loading User Data";
		WWWForm form = new WWWForm();
		form.AddField("fb_id", me["id"].Value);
		form.AddField("email_address", me["email"].Value);
		form.AddField("user_name", me["name"].Value);
		form.AddField("device_token", GCM.GetRegistrationId());
		WWW w = new WWW(serverName + "/ws/?c=user&func=fblogin", form);
		yield return w;
		JSONNode N = w.error == null ? JSON.Parse(w.text) : null;
		if(N == null || N["success"].AsInt != 1)
		{
			loginwithFB = false;
			Alert.Intialise(N == null ? "Something went wrong." : N["message"].Value, AlertUI.AlertType.Ok, null);
			yield break;
		}
		JSONNode user = N["userInfo"];
		PlayerPrefs.SetInt("UserCoins", user["coins"].AsInt);
		PlayerPrefs.SetInt("UserBombs", user["bombs"].AsInt);
		PlayerPrefs.SetInt("Alert", user["eNoti"].AsInt);
		PlayerPrefs.SetString("UserID", user["user_id"].Value);
		PlayerPrefs.SetString("UserEmail", me["email"].Value);
		PlayerPrefs.SetString("UserName", user["user_name"].Value);
		if(user["vProfilePic"] != null && myProfilePic == null)
			StartCoroutine(getMyProfilePic(user["vProfilePic"].Value));
		Disableother();
		GetComponent<GameSelectionUI>().enabled = true;
		GetComponent<GameSelectionUI>().SendMessage("fetchFBUserInfo");
	}

	IEnumerator getMyProfilePic(string url)
	{
		WWW w = new WWW(url);
		yield return w;
		if(w.error == null)
			myProfilePic = w.texture;
	}

	static List<WordItem> LoadWordList(string path)
	{
		List<WordItem> list = new List<WordItem>();
		TextAsset asset = (TextAsset)Resources.Load(path);
		if(asset != null)
			foreach(string line in asset.text.Split('\n'))
				if(line.Trim() != string.Empty)
					list.Add(new WordItem{ Text = line.Trim() });
		return list;
	}

	/// <summary>
	/// Dims the whole screen behind a panel.
	/// </summary>
	public static void TransperentScreen()
	{
		Matrix4x4 backup = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), transperentimg);
		GUI.matrix = backup;
	}

	public static void ShowLogo()
	{
		CustomUI UI = new CustomUI();
		UI.DrawTexture(new Rect(160, 10, 400, 200), logo);
	}

	/// <summary>
	/// Turns off every screen on the main camera, so the caller can enable the one it opens.
	/// </summary>
	public static void Disableother()
	{
		foreach(MonoBehaviour m in Camera.main.GetComponents<MonoBehaviour>())
			if(!(m is Global) && !(m is UserInfo))
				m.enabled = false;
	}

	/// <summary>
	/// What the device keeps of the account's password: a hash salted with the e-mail address, never
	/// the password itself.
	/// </summary>
	public static string PasswordHash(string email, string password)
	{
		byte[] salt = Encoding.UTF8.GetBytes("UserPassword:" + email.ToLowerInvariant());
		return Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32));
	}

	public static bool IsEmail(string email)
	{
		return email != null && Regex.IsMatch(email, @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}$");
	}
	#endregion
}
