using UnityEngine;
using System;
using System.Collections.Generic;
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
	}

	void Start()
	{
		SoundManager = GameObject.Find("SoundManager");
		// The colour packs are defined once here; the draw screen and the shop read them.
		GetComponent<BombPurchaseUI>().SendMessage("DefineColorPack");
	}

	void OnGUI()
	{
		if(!LoadingEnable)
			return;
		if(UI == null)
			UI = new CustomUI();
		GUI.depth = -10;
		UI.SetMatrix();
		TransperentScreen();
		UI.DrawTexture(new Rect(260, 500, 200, 200), loadingimg);
		GUI.Label(UI.ScreenCenterRect(new Rect(60, 720, 600, 80)), Loadingtxt);
	}
	#endregion

	#region Methods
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

	public static bool IsEmail(string email)
	{
		return email != null && Regex.IsMatch(email, @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}$");
	}
	#endregion
}
