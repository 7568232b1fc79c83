/*
 * Draws a draggable account settings screen with immediate-mode GUI, where the user can edit a
 * user name, e-mail and new password, then save, cancel or log out. OnEnable loads the skin and
 * textures, seeds the name and e-mail from PlayerPrefs and subscribes the three button events to
 * their click handlers; OnDisable unsubscribes them. Save runs changeUsername, which posts to the
 * server only for a changed name and then starts changePassword. Each request sets the Global
 * loading flags, and an AlertUI overlay reports failures. Cancel plays a 0.2 s fade, then hands
 * control back to GameSelectionUI; logout clears stored session data and switches to LoginUI.
 */
using UnityEngine;
using System.Collections;

public class AccountSettingUI : MonoBehaviour
{
	//Private variables
	private CustomUI UI;
	private AlertUI Alert;
	
	private Texture2D accountsettinglbl;
	private Texture2D passwordlbl;
	
	private GUIStyle LableStyle;
	private GUIStyle TextBoxstyle;

	private GUISkin skin;
	
	private DragablePanel AccountSettingPanel;
	
	private Texture2D Cancelbtn;
	private Texture2D Saveclosebtn;
	private Texture2D logoutbtn;
	
	private bool closeAnimationEnable;

	private JSONNode currJSON;
	private string UserName=string.Empty;
	private string email=string.Empty;
	private string Password=string.Empty;
	private string ConfirmPassword=string.Empty;
	
	/// <summary>
	/// Placeholder texts shown by the password fields; changePassword treats a Password equal to
	/// PasswordDefault the same as an empty one, meaning no password change was requested.
	/// </summary>
	private string PasswordDefault=string.Empty;
	private string ConfirmPasswordDefault=string.Empty;
	#region Delegates
	/// <summary>
	/// Subscribed in OnEnable and passed to UI.Button every frame; cancelbtnHandler is also fired
	/// by the close button, the Escape key and a successful password change.
	/// </summary>
	public  event CustomUI.ButtonHandler savebtnHandler;
	public  event CustomUI.ButtonHandler cancelbtnHandler;
	public  event CustomUI.ButtonHandler logoutbtnHandler;
	#endregion
	#region OnEnable OnDisable
	void OnEnable()
	{
		UI=new CustomUI();
		AccountSettingPanel=new DragablePanel();
		
		skin=Resources.Load("Skin/AccountSetting") as GUISkin;
		LableStyle=skin.customStyles[0];
		TextBoxstyle=skin.customStyles[1];

		savebtnHandler+=OnSavebtn_Click;
		cancelbtnHandler+=OnCancelbtn_Click;
		logoutbtnHandler+=OnLogoutbtn_Click;

		Cancelbtn=Resources.Load("AccountSetting/Cancelbtn") as Texture2D;
		Saveclosebtn=Resources.Load("AccountSetting/Saveclosebtn") as Texture2D;
		logoutbtn=Resources.Load("AccountSetting/logoutbtn") as Texture2D;
		accountsettinglbl=Resources.Load("AccountSetting/accountsettinglbl") as Texture2D;
		passwordlbl=Resources.Load("AccountSetting/passwordlbl") as Texture2D;
		PasswordDefault="New Password";
		ConfirmPasswordDefault="Retype Password";
		
		
		UserName=string.Empty;
		// Values are re-read from PlayerPrefs each time the component is enabled, so edits that
		// were not saved are lost when the screen is reopened.
		email=PlayerPrefs.GetString("UserEmail");
		UserName=PlayerPrefs.GetString("UserName");
		Password=string.Empty;
		ConfirmPassword=string.Empty;
		closeAnimationEnable=false;
		Alert=new AlertUI();
	}
	
	void OnDisable()
	{
		// Besides unsubscribing the events, the drag panel is released so that re-enabling can
		// build a fresh one in OnEnable.
		AccountSettingPanel.Release();
		savebtnHandler-=OnSavebtn_Click;
		cancelbtnHandler-=OnCancelbtn_Click;
		logoutbtnHandler-=OnLogoutbtn_Click;
	}
	#endregion
	#region Update Method
	void Update()
	{
		AccountSettingPanel.AfterDrag();	
	}	
	#endregion
	#region OnGui Method
	
	void OnGUI()
	{
		
		UI.SetMatrix();
		
		
		// Begin and End bracket all the panel drawing so the controls move with the drag offset.
		AccountSettingPanel.Begin(new Rect(0,0,2000,10000));


		GUI.skin.settings.cursorColor=Color.black;
		 
		UI.HoverStatus();
		
		// A loading overlay or an open alert disables both the controls and dragging; while a drag
		// is in progress only the controls are disabled.
		if(Global.LoadingEnable || Alert.Enable)
		{
			UI.disable=true;
			AccountSettingPanel.dragEnable=false;
		}
		else if(AccountSettingPanel.dragStart)
		{
			UI.disable=true;
		}
		else
		{
			UI.disable=false;
			AccountSettingPanel.dragEnable=true;
		}

		// Mathf.Lerp clamps its factor to 0..1, so the offset ramps over 0.2 s from Starttime. For
		// example, 0.1 s after opening it is Lerp(0,1,0.5)=0.5; while closing it runs from 1 back
		// to 0.
		if(!closeAnimationEnable)
			UI.currOffset=Mathf.Lerp(0,1,(Time.time-UI.Starttime)/0.2f);
		else 
		{
			UI.currOffset=Mathf.Lerp(1,0,(Time.time-UI.Starttime)/0.2f);
		}
		
		
		//panel1
		UI.DrawTexture(new Rect(39,50,642,97),Global.PanelHeader);
		UI.DrawTexture(new Rect(201,77,318,43),accountsettinglbl);
		//frame
		UI.DrawTexture(new Rect(39,147,642,380),Global.Panelbox);

		UI.Button(new Rect(630,30,90,90),Global.closebtn,GUIStyle.none,cancelbtnHandler);
		
		UI.Label(new Rect(57.5f,180,295,30),"User Name",LableStyle);
		UserName=UI.TextField(new Rect(57.5f,220,604,97),UserName,30,TextBoxstyle,"UserName");
		UI.Label(new Rect(57.5f,350,295,30),"E-mail",LableStyle);
		email=UI.TextField(new Rect(57.5f,400,604,97),email,50,TextBoxstyle,"Email");
		
		//panel2
		UI.DrawTexture(new Rect(39,552,642,97),Global.PanelHeader);
		UI.DrawTexture(new Rect(39,649,642,265),Global.Panelbox);
		UI.DrawTexture(new Rect(245,569,184,43),passwordlbl);
		
		Password=UI.PasswordField(new Rect(57.5f,679,604,97),Password,50,TextBoxstyle,PasswordDefault,"Password");
		ConfirmPassword=UI.PasswordField(new Rect(57.5f,796,604,97),ConfirmPassword,50,TextBoxstyle,ConfirmPasswordDefault,"ConfirmPassword");
		
		UI.Button(new Rect(39,939,642,90),Saveclosebtn,GUIStyle.none,savebtnHandler,null,true);		
		UI.Button(new Rect(39,1054,642,90),Cancelbtn,GUIStyle.none,cancelbtnHandler);
		UI.Button(new Rect(39,1169,642,90),logoutbtn,GUIStyle.none,logoutbtnHandler,null,true);

		//DragPanel
		Rect size=new Rect(0,1259-Screen.height/UI.ratio,1200,200000);
		AccountSettingPanel.PanelSize=size.yMin;
		AccountSettingPanel.End();
		
		// Drawn after End, so the alert sits outside the draggable area and on top of it.
		if(Alert.Enable)
		{
			Alert.Rendrer();
			print ("Here start");
		}
		
		// Escape closes the screen only when the controls are enabled, so it does nothing while
		// loading, while an alert is open or during a drag.
		if(!UI.disable)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				cancelbtnHandler.Invoke();
			}
		}
	}
	#endregion
	#region methods
	void OnSavebtn_Click()
	{
		StartCoroutine("changeUsername");
	}
	
	void OnCancelbtn_Click()
	{
		// Resetting Starttime makes the closing lerp in OnGUI start at 1 from the moment of the
		// click.
		UI.Starttime=Time.time;
		closeAnimationEnable=true;
		StartCoroutine("CloseAnimation");
	}
	
	void OnLogoutbtn_Click()
	{
		StartCoroutine("logout");
	}
	
	IEnumerator CloseAnimation()
	{
		// The 0.3 s wait outlasts the 0.2 s fade before the screen is swapped.
		yield return new WaitForSeconds(0.3f);
		Camera.mainCamera.GetComponent<GameSelectionUI>().enabled=true;
		this.enabled=false;
	}
	#region changePassword
	IEnumerator changePassword()
	{
		// There are three cases. If the passwords differ, an alert is shown and both fields reset
		// to their placeholders. If no new password was given, or its hash equals the stored one,
		// the screen just closes. Otherwise the new password is posted. For example, "abc" and
		// "abd" take the first branch.
		if(Password!=PasswordDefault && Password!=string.Empty && Password!=ConfirmPassword)
		{
			Alert.Intialise("Password doesn't match.",AlertUI.AlertType.Ok,null);
			Password=PasswordDefault;
			ConfirmPassword=ConfirmPasswordDefault;
		}
		else if(Password==PasswordDefault || Password==string.Empty || PlayerPrefs.GetString("UserPassword")==Global.PasswordHash(PlayerPrefs.GetString("UserEmail"),Password))
		{
			UI.Starttime=Time.time;
			closeAnimationEnable=true;
			StartCoroutine("CloseAnimation");		
		}
		else if(Password!=PasswordDefault && Password!=string.Empty)
		{
			Global.LoadingEnable=true;
			Global.Loadingtxt="Reserving Password";
			string url=Global.serverName+"/ws/?c=user&func=changepass";
			WWWForm form=new WWWForm();
			form.AddField("email_address",PlayerPrefs.GetString("UserEmail"));
			form.AddField("password",Password);
			WWW w=new WWW(url,form);
			yield return w;
			if(w.error!=null)
			{
				Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			}
			else
			{
				currJSON=w.text;
				print(currJSON);
				var N =JSONNode.Parse(currJSON);
				// The success flag is read as text, so Contains("1") matches both 1 and "1".
				string q1 = N["success"].ToString();
				if( q1.Contains("1")==true ) 
				{
					// Storing the new hash means that saving the same password again takes the
					// close-only branch.
					PlayerPrefs.SetString("UserPassword",Global.PasswordHash(PlayerPrefs.GetString("UserEmail"),Password));
					print("password changed");
					cancelbtnHandler();
				}
				else 
				{
					// ToString of a JSON string keeps its quotes, so they are stripped before
					// display.
					Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				}
			}
			// The loading flags are cleared after either outcome of the request.
			Global.LoadingEnable=false;
			Global.Loadingtxt=string.Empty;
		}
	}
	#endregion
	#region changeUsername
	IEnumerator changeUsername()
	{
		// The reserve request is sent only when the name is non-empty and differs from the stored
		// one.
		if(UserName!=string.Empty && UserName!=PlayerPrefs.GetString("UserName"))
		{		
			Global.LoadingEnable=true;
			Global.Loadingtxt="Reserving Username";
			string url=Global.serverName+"/ws/?c=user&func=reserve";
		
		
			WWWForm form=new WWWForm();
			form.AddField("email_address",PlayerPrefs.GetString("UserEmail"));
			form.AddField("user_name",UserName);
			WWW w=new WWW(url,form);
			yield return w;
			if(w.error!=null)
			{
				Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			}
			else
			{
				currJSON=w.text;
				print(currJSON);
				var N =JSONNode.Parse(currJSON);
				string q1 = N["success"].ToString();
				if( q1.Contains("1")==true ) 
				{
					PlayerPrefs.SetString("UserName",UserName);
					print("name changed");
					// With no new password entered, the close handler runs at once; changePassword
					// is still started in both cases.
					if(Password==PasswordDefault || Password==string.Empty)
						cancelbtnHandler();
					StartCoroutine("changePassword");
				}
				else 
				{
					string q2 = N["message"].ToString();
					Alert.Intialise(q2.Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				}
			}
			Global.LoadingEnable=false;
			Global.Loadingtxt=string.Empty;
		}
		else
		{
			// An unchanged or empty name skips straight to the password step.
			StartCoroutine("changePassword");
		}
	}
	#endregion
	#region logout
	IEnumerator logout()
	{
		// The Twitter session is ended before the server request, whatever that request returns.
		if(TwitterAndroid.isLoggedIn ())
		{
			TwitterAndroid.logout();
		}
		print("Id "+PlayerPrefs.GetString("UserID"));
		Global.LoadingEnable=true;
		Global.Loadingtxt="Logging Out...";
		string url=Global.serverName+"/ws/?c=user&func=logout";
		
		WWWForm form=new WWWForm();
		form.AddField("user_id",PlayerPrefs.GetString("UserID"));
		WWW w=new WWW(url,form);
		yield return w;
		if(w.error!=null)
		{
			print("its error");
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			Global.LoadingEnable=false;
			Global.Loadingtxt=string.Empty;
		}
		else
		{
			print("logout "+w.text);
			string data=w.text;
			var N = JSONNode.Parse(data);
			// Unlike the other handlers, success is read as an int here, and 0 means failure with
			// a message.
			int q = N["success"].AsInt;
			if( q == 0 ) 
			{
				Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				
			}
			else 
			{
				// Stored identity, counters and the Facebook token are cleared so LoginUI starts
				// without a session.
				PlayerPrefs.SetString("UserID",string.Empty);
				PlayerPrefs.SetString("UserPassword",string.Empty);
				PlayerPrefs.SetString("UserName",string.Empty);
				PlayerPrefs.SetString("UserEmail",string.Empty);
				PlayerPrefs.SetInt("UserCoins",0);
				PlayerPrefs.SetInt("UserBombs",0);
				PlayerPrefs.SetString ("FBAccessToken",string.Empty);
				Global.myProfilePic=null;
				if(Global.loginwithFB)
					FB.Logout();
				Global.loginwithFB=false;
				GameSelectionUI.yourTurnPlayerData.Clear();
				GameSelectionUI.theirTurnPlayerData.Clear();
				GameSelectionUI.SuggestedPlayerData.Clear();
				Global.Disableother();
				Global.bPattern1=string.Empty;
				Global.bPattern2=string.Empty;
				// The screen is swapped only on success; on failure the user stays here with an
				// alert.
				Camera.main.GetComponent<LoginUI>().enabled=true;
				this.enabled=false;
				
				Global.LoadingEnable=false;
				Global.Loadingtxt=string.Empty;
			}
		}
	}
	#endregion
	#endregion
	
	
}
