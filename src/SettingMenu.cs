/*
 * Draws a settings overlay with sound and alert switches, buttons that open the account and about
 * screens, a feedback link and a close button. The rows are stacked by moving Ypos down in fixed
 * steps. Sound is toggled only in PlayerPrefs "Sound". The alert switch flips the local value
 * first, then asks the server to save it, and afterwards reloads the value from PlayerPrefs
 * "Alert", so a failed request puts the switch back. Disabling the menu in any way clears
 * GameSelectionUI.disable.
 */
using UnityEngine;
using System.Collections;

public class SettingMenu : MonoBehaviour {

	CustomUI UI;

	GUIStyle lablestyle;
	
	GUISkin skin;
	
	Texture2D aboutBtn;
	Texture2D accountbtn;
	Texture2D alertbtn;
	Texture2D feedbackBtn;
	Texture2D soundBtn;
	Texture2D bg;
	Texture2D Offsoundbtn, Onsoundbtn;
	Texture2D Settinglbl;
	Texture2D Settingbg;

	/// <summary>
	/// Holds 0 or 1 and mirrors PlayerPrefs "Alert"; it is flipped at once on click so the switch
	/// redraws before the server answers.
	/// </summary>
	int currAlertSettings;

	/// <summary>
	/// Row cursor reset to 350 each frame and moved down 130 per row, giving rows at 350, 480, 610,
	/// 740 and 870.
	/// </summary>
	float Ypos;

	public event CustomUI.ButtonHandler ClosebtnHandler;
	public event CustomUI.ButtonHandler AccountbtnHandler;
	public event CustomUI.ButtonHandler AlertbtnHandler;
	public event CustomUI.ButtonHandler FeedbackbtnHandler;
	public event CustomUI.ButtonHandler AboutbtnHandler;
	public event CustomUI.ButtonHandler soundbtnHandler;

	bool closeAnimationEnable = false;
	
	void OnEnable()
	{
		UI = new CustomUI();
		skin = (GUISkin)Resources.Load("Skin/SettingMenu");
		
		lablestyle = skin.customStyles[0];
		
		ClosebtnHandler += new CustomUI.ButtonHandler(OnClosebtn_Click);
		AccountbtnHandler += new CustomUI.ButtonHandler(OnAccountbtn_Click);
		AlertbtnHandler += new CustomUI.ButtonHandler(OnAlertbnt_Click);
		FeedbackbtnHandler += new CustomUI.ButtonHandler(OnFeedbackbtn_Click);
		AboutbtnHandler += new CustomUI.ButtonHandler(OnAboutbtn_Click);
		soundbtnHandler += new CustomUI.ButtonHandler(OnSoundbtn_Click);

		aboutBtn = (Texture2D)Resources.Load("SettingMenu/aboutBtn");
		accountbtn = (Texture2D)Resources.Load("SettingMenu/accountbtn");
		alertbtn = (Texture2D)Resources.Load("SettingMenu/alertbtn");
		feedbackBtn = (Texture2D)Resources.Load("SettingMenu/feedbackBtn");
		soundBtn = (Texture2D)Resources.Load("SettingMenu/soundBtn");
		bg = (Texture2D)Resources.Load("SettingMenu/SettingMainBg");
		Settinglbl = (Texture2D)Resources.Load("SettingMenu/Settinglbl");
		Settingbg = (Texture2D)Resources.Load("SettingMenu/Settingbg");
		Offsoundbtn = (Texture2D)Resources.Load("SettingMenu/Offsoundbtn");
		Onsoundbtn = (Texture2D)Resources.Load("SettingMenu/Onsoundbtn");

		closeAnimationEnable = false;
		currAlertSettings = PlayerPrefs.GetInt("Alert");
	}
	
	void OnDisable()
	{
		ClosebtnHandler -= new CustomUI.ButtonHandler(OnClosebtn_Click);
		AccountbtnHandler -= new CustomUI.ButtonHandler(OnAccountbtn_Click);
		AlertbtnHandler -= new CustomUI.ButtonHandler(OnAlertbnt_Click);
		FeedbackbtnHandler -= new CustomUI.ButtonHandler(OnFeedbackbtn_Click);
		AboutbtnHandler -= new CustomUI.ButtonHandler(OnAboutbtn_Click);
		soundbtnHandler -= new CustomUI.ButtonHandler(OnSoundbtn_Click);

		// Runs on every way out (close, account, about), so the screen underneath always gets its
		// input back.
		GameSelectionUI.disable = false;
		UI.closeanimation = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		// Depth 0 draws in front of screens with a higher depth, such as the login screen's 10.
		GUI.depth = 0;
		UI.SetMatrix();
		
		Global.TransperentScreen();
		
		UI.HoverStatus();
		UI.EaseAnimation(0.2f);
		
		UI.DrawTexture(new Rect(100,205,520,870), bg);
		UI.DrawTexture(new Rect(245,270,230,65), Settinglbl);

		UI.Button(new Rect(565,180,85,85), Global.closebtn, GUIStyle.none, ClosebtnHandler, null, false);

		Ypos = 350;
		
		GUI.color = UI.backupcolor;
		// An invisible hit area covering only the switch, drawn before the row artwork; for sound
		// and alert only the switch can be clicked, while the later rows make the whole row a
		// button.
		UI.Button(new Rect(475,Ypos + 27,92,43), string.Empty,GUIStyle.none, false, soundbtnHandler, true);

		UI.DrawTexture(new Rect(130,Ypos,450,97),Settingbg);
		UI.DrawTexture(new Rect(120,Ypos + 7,83,83), soundBtn);
		
		// The switch image is read from PlayerPrefs on every repaint, so OnSoundbtn_Click shows
		// its change on the next frame.
		if(PlayerPrefs.GetInt("Sound") == 1)
		{
			UI.DrawTexture(new Rect(475,Ypos + 27,92,43),Onsoundbtn);
		}
		else
		{
			UI.DrawTexture(new Rect(475,Ypos + 27,92,43),Offsoundbtn);
		}

		UI.Label(new Rect(250,Ypos + 22,170,60), "sound",lablestyle);
		
		Ypos += 130;

		GUI.color = UI.backupcolor;
		UI.Button(new Rect(475,Ypos + 27,92,43), string.Empty,GUIStyle.none, false, AlertbtnHandler, true);

		UI.DrawTexture(new Rect(130,Ypos,450,97),Settingbg);
		UI.DrawTexture(new Rect(120,Ypos + 7,83,83), alertbtn);
		
		UI.Label(new Rect(250,Ypos + 22,170,60), "alert",lablestyle);
		
		if(currAlertSettings == 1)
		{
			UI.DrawTexture(new Rect(475,Ypos + 27,92,43),Onsoundbtn);
		}
		else
		{
			UI.DrawTexture(new Rect(475,Ypos + 27,92,43),Offsoundbtn);
		}
		
		Ypos += 130;

		GUI.color = UI.backupcolor;
		UI.Button(new Rect(120,Ypos,450,97), string.Empty,GUIStyle.none, true, AccountbtnHandler, true);

		UI.DrawTexture(new Rect(130,Ypos,450,97),Settingbg);
		UI.DrawTexture(new Rect(120,Ypos + 7,83,83), accountbtn);
		
		UI.Label(new Rect(250,Ypos + 22,170,60), "account",lablestyle);
		
		Ypos += 130;

		GUI.color = UI.backupcolor;
		UI.Button(new Rect(120,Ypos,450,97), string.Empty,GUIStyle.none, true, AboutbtnHandler, true);
		
		UI.DrawTexture(new Rect(130,Ypos,450,97),Settingbg);
		UI.DrawTexture(new Rect(120,Ypos + 7,83,83), aboutBtn);
		
		UI.Label(new Rect(250,Ypos + 22,170,60), "about",lablestyle);
		
		Ypos += 130;

		GUI.color = UI.backupcolor;
		UI.Button(new Rect(120,Ypos,450,97), string.Empty,GUIStyle.none, true, FeedbackbtnHandler, true);
		
		UI.DrawTexture(new Rect(130,Ypos,450,97),Settingbg);
		UI.DrawTexture(new Rect(120,Ypos + 7,83,83), feedbackBtn);
		
		UI.Label(new Rect(250,Ypos + 22,170,60), "feedback",lablestyle);
		
		Ypos += 130;

		if(!UI.disable && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
		{
			// The handler is never empty here because OnClosebtn_Click is attached in OnEnable.
			ClosebtnHandler.Invoke();
			return;
		}
	}
	
	/// <summary>
	/// Starts the closing animation and disables the menu 0.3 s later through CloseAnimation, which
	/// leaves time for the 0.2 s ease to play.
	/// </summary>
	void OnClosebtn_Click()
	{
		UI.Starttime = Time.time;
		UI.closeanimation = true;
		StartCoroutine("CloseAnimation");
	}
	
	void OnAccountbtn_Click()
	{
		Global.Disableother();
		
		Camera.mainCamera.GetComponent<AccountSettingUI>().enabled = true;
		
		enabled = false;
	}

	void OnAlertbnt_Click()
	{
		
		// 1 - x swaps 0 and 1; for example, 1 becomes 0.
		currAlertSettings = 1 - currAlertSettings;
		StartCoroutine("changeNotificationSettings");
	}
	
	void OnSoundbtn_Click()
	{
		if(PlayerPrefs.GetInt("Sound") == 1)
		{
			PlayerPrefs.SetInt("Sound",0);
		}
		else
		{
			PlayerPrefs.SetInt("Sound",1);
		}
	}

	void OnAboutbtn_Click()
	{
		Global.Disableother();
		
		Camera.mainCamera.GetComponent<AboutUI>().enabled = true;
		
		enabled = false;
	}

	void OnFeedbackbtn_Click()
	{
		Application.OpenURL("http://www.sketchgame.example/#!blog/c1e7z");
	}
	

	IEnumerator CloseAnimation()
	{
		yield return new WaitForSeconds(0.3f);	
		enabled = false;
	}

	IEnumerator changeNotificationSettings()
	{
		// The value is copied when the request starts, so a click while it is running doesn't
		// change what is sent or saved.
		int currTemp = currAlertSettings;
		
		string url = Global.serverName + "/ws/?c=user&func=notichange";
		
		WWWForm form = new WWWForm();
		form.AddField("user_id",PlayerPrefs.GetString("UserID"));
		form.AddField("eNoti",currTemp);
		
		WWW w = new WWW(url,form);
		yield return w;
		if(w.error == null)
		{
			JSONNode N = JSONNode.Parse(w.text);
			
			// The value is saved only when the server reports success 1. The reload below then
			// brings the local copy back in line with PlayerPrefs either way.
			if(N["success"].AsInt == 1)
			{
				PlayerPrefs.SetInt("Alert",currTemp);
				print("alert " + currTemp);
			}
		}
		currAlertSettings = PlayerPrefs.GetInt("Alert");
	}
}
