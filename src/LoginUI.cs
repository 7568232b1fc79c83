/*
 * Runs a two-step e-mail sign-in screen drawn with immediate-mode GUI. Step one takes an e-mail
 * and an optional name. Play sends the e-mail to checkMailExistance: if the server knows it, the
 * screen switches to a password step; if not, createUserEmail registers it, may go through
 * reserveUsername, then calls logIn. logIn copies the profile into PlayerPrefs, turns on
 * GameSelectionUI and disables this component. Every request coroutine parses its JSON reply on a
 * worker thread and checks a lock-guarded flag once per frame, while Global.LoadingEnable, Alert
 * and InputBox block input to the form.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Threading;



public class LoginUI : MonoBehaviour
{
	

	GUIStyle LableStyle;
	GUIStyle TextBoxstyle;

	
	GUISkin skin;
	Texture2D lblEmailLogin, btnplay, btnusefacebook;

	CustomUI UI;

	/// <summary>
	/// Raised by CustomUI.Button when the matching button is pressed; handlers are attached in
	/// OnEnable and removed in OnDisable.
	/// </summary>
	public event CustomUI.ButtonHandler playbtnHandler;
	public event CustomUI.ButtonHandler usefacebookbtnHandler;
	public event CustomUI.ButtonHandler forgotpassbtnHandler;

	string EmailAddress = string.Empty;
	string friendtxt = string.Empty;
	string password = string.Empty;

	/// <summary>
	/// False is step one, where the e-mail and name are editable. True is the password step, where
	/// the e-mail is shown read-only; checkMailExistance sets it when the server returns a known
	/// user_id, and Escape clears it.
	/// </summary>
	bool PasswordScreenEnable;

	/// <summary>
	/// Holds the raw text of the forgot-password reply's "success" node, which is tested for the
	/// character "0".
	/// </summary>
	string ForgotPasswordStatus = string.Empty;

	AlertUI Alert;
	InputBoxUI InputBox;

	JSONNode currJSON;


	void OnEnable()
	{
		// Runs on every enable, so the step and all typed fields are reset each time the screen is
		// shown.
		skin =  (GUISkin)Resources.Load("Skin/Login");

		PasswordScreenEnable = false;

		// The Login skin must define at least two custom styles: index 0 for labels and index 1
		// for text boxes.
		LableStyle = skin.customStyles[0];
		TextBoxstyle = skin.customStyles[1];

		

		lblEmailLogin = (Texture2D)Resources.Load("Login/lblEmailLogin");

		btnplay = (Texture2D)Resources.Load("Login/btnplay");
		btnusefacebook = (Texture2D)Resources.Load("Login/btnusefacebook");
	
		EmailAddress = string.Empty;
		friendtxt = string.Empty;
		password = string.Empty;
		ForgotPasswordStatus = string.Empty;

		UI = new CustomUI();
		// OnDisable removes these by building equal delegates (same target and method), so turning
		// the screen off and on again does not stack duplicate handlers.
		playbtnHandler += new CustomUI.ButtonHandler(OnPlayBtn_click);
		usefacebookbtnHandler += new CustomUI.ButtonHandler(Onusefacebookbtn_Click);
		forgotpassbtnHandler += new CustomUI.ButtonHandler(Onforgotpassbtn_Click);

		Alert = new AlertUI();
		InputBox = new InputBoxUI();
	}

	void OnDisable()
	{
		playbtnHandler -= new CustomUI.ButtonHandler(OnPlayBtn_click);
		usefacebookbtnHandler -= new CustomUI.ButtonHandler(Onusefacebookbtn_Click);
		forgotpassbtnHandler -= new CustomUI.ButtonHandler(Onforgotpassbtn_Click);
	}

	void Update()
	{
	
	}

	void OnGUI()
	{
		UI.SetMatrix();

		GUI.depth = 10;

		Global.ShowLogo();
		Global.TransperentScreen();

		// This is recomputed on every GUI event, so the form's buttons and the Escape handling
		// below stay inert while a dialog or the loading overlay is shown.
		if (Alert.Enable || Global.LoadingEnable || InputBox.Enable)
		{
			UI.disable = true;
		}
		else
		{
			UI.disable = false;
		}
		

		GUI.skin.settings.cursorColor = Color.black;
	
		UI.HoverStatus();
		UI.EaseAnimation(0.2f);

		UI.DrawTexture(new Rect(21.5f,200,677,97), Global.PanelHeader);
		UI.DrawTexture(new Rect(21.5f,297,677,800), Global.Panelbox);


		UI.DrawTexture(new Rect(203,220,314,57),lblEmailLogin);

		// On the password step the e-mail is drawn as a plain label, so it can't be changed
		// without pressing Escape to go back.
		if(PasswordScreenEnable)
		{
			UI.Label(new Rect(57.5f,350,457,30),"E-mail address.",LableStyle);
			UI.Label(new Rect(57.5f,400,604,97),EmailAddress,TextBoxstyle);

			UI.Label(new Rect(57.5f,547,295,30),"Password",LableStyle);
			password = UI.PasswordField(new Rect(57.5f,597,604,97),password,30,TextBoxstyle,"Password");
		}
		else
		{
			UI.Label(new Rect(57.5f,350,457,30),"Please enter your e-mail address.",LableStyle);
			EmailAddress = UI.TextField(new Rect(57.5f,400,604,97),EmailAddress,40,TextBoxstyle,"EmailAddress");

			UI.Label(new Rect(57.5f,547,295,30),"Help friends find you.",LableStyle);
			friendtxt = UI.TextField(new Rect(57.5f,597,604,97),friendtxt,30,TextBoxstyle,"friendtxt");
		}
	

		// One Play button serves both steps; OnPlayBtn_click chooses the request from
		// PasswordScreenEnable.
		UI.Button(new Rect(57.5f,724,604,90),btnplay, GUIStyle.none, playbtnHandler,null, true);
		UI.Button(new Rect(62,900,597,120),btnusefacebook, GUIStyle.none, usefacebookbtnHandler,null, true);
		UI.Button(new Rect(250,820,245,120),"forgot password?",LableStyle, true, forgotpassbtnHandler, true);


		// Dialogs are drawn after the form in the same pass, so they appear on top of it.
		if(Alert.Enable)
		{
			Alert.Rendrer();
			print("Here start");
		}
		
		
		if(InputBox.Enable)
		{
			InputBox.Rendrer();
		}
		
		if(!UI.disable)
		{
			// Escape on the password step goes back to step one and resets Starttime to replay the
			// ease animation. The return matters: the step flag is already false at this point, so
			// the next check would also match and leave for the home screen on the same key press.
			if(PasswordScreenEnable && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape && !Alert.Enable)
			{
				PasswordScreenEnable = false;
				UI.Starttime = Time.time;
				return;
			}

			// Escape on step one closes this screen and turns on HomeUI.
			if(!PasswordScreenEnable && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape && !Alert.Enable)
			{
				Global.Disableother();
				Camera.main.GetComponent<HomeUI>().enabled = true;
			}
		}
	}


	/// <summary>
	/// An empty e-mail does nothing. The coroutines are started by name, so these strings must
	/// match the method names.
	/// </summary>
	void OnPlayBtn_click()
	{
		if(EmailAddress != string.Empty)
		{
			if(PasswordScreenEnable)
				StartCoroutine("logIn");
			else StartCoroutine("checkMailExistance");
		}
	}

	void Onusefacebookbtn_Click()
	{
		// Facebook sign-in is handed to the Global component on the main camera through
		// SendMessage.
		Camera.main.GetComponent<Global>().SendMessage("FBLogin");
	}


	void Onforgotpassbtn_Click()
	{
		
		// The callback reads InputBox.InputText when Send is pressed, so the request uses whatever
		// text is in the box at that moment.
		InputBox.Intialise("Forgot Password?","Send","Enter Email",new CustomUI.ButtonHandler(() => {
		
			StartCoroutine(forgotPassword(InputBox.InputText));
		}),InputBoxUI.InputBoxtype.other);
	}


	/// <summary>
	/// Checks the address locally before any request; an invalid one only shows an alert.
	/// </summary>
	IEnumerator forgotPassword(string email)
	{
		if(!Global.IsEmail(email))
		{ 
			Alert.Intialise("Invalid Email.",AlertUI.AlertType.Ok,null);
		}
		else
		{
			Global.LoadingEnable = true;
			Global.Loadingtxt = "Sending New Password";
			
			string url = Global.serverName + "/ws/?c=user&func=forgotpassword";
			
			WWWForm form = new WWWForm();
			form.AddField("email_address",email);
			
			WWW w = new WWW(url,form);
			yield return w;
			if(w.error != null)
			{
				print("its error");
				Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
				Global.LoadingEnable = false;
				Global.Loadingtxt = string.Empty;
			}
			else
			{
				string data = w.text;
				object lockHandle = new object();
				bool done = false;;

				JSONNode N = null;

				// Parsing runs off the main thread so the GUI keeps drawing. N is assigned before
				// the flag is set, and the loop below yields one frame at a time until the flag is
				// seen.
				System.Threading.Thread myThread = new System.Threading.Thread(()=>{
					N = JSONNode.Parse(data);
					lock(lockHandle){
						done = true;
					}
				});
				myThread.Start();

				while(true){
					yield return null;
					lock(lockHandle){
						if(done)break;
					}
				}

				ForgotPasswordStatus = N["success"].ToString();
				
				
				// The "success" text is checked for the character "0": for example, 1 gives the
				// "sent" alert, and 0 shows the server's message instead.
				if(!ForgotPasswordStatus.Contains("0"))
				{
					Alert.Intialise("New Password sent.",AlertUI.AlertType.Ok,null);
				}
				else 
				{
					// Quote marks are removed and the text trimmed before it is shown.
					Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				}
				
				
			}
		}

	}



	IEnumerator checkMailExistance()
	{
		// An invalid address also clears the field, so the user starts again from an empty box.
		if(!Global.IsEmail(EmailAddress))
		{ 
			Alert.Intialise("Invalid Email Address",AlertUI.AlertType.Ok,null);
			EmailAddress = string.Empty;
		}
		else
		{
			
			Global.LoadingEnable = true;
			Global.Loadingtxt = "Checking Email";
			
			
			string url = Global.serverName + "/ws/?c=user&func=emailverify";
			
			WWWForm form = new WWWForm();
			form.AddField("email_address",EmailAddress);
			
			WWW w = new WWW(url,form);
			yield return w;
			if(w.error != null)
			{
				print("its error");
				Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
				Global.LoadingEnable = false;
				Global.Loadingtxt = string.Empty;
			}
			else
			{
				string data = w.text;
				object lockHandle = new object();
				bool done = false;;
				
				JSONNode N = null;
				
				System.Threading.Thread myThread = new System.Threading.Thread(()=>{
					N = JSONNode.Parse(data);
					lock(lockHandle){
						done = true;
					}
				});
				myThread.Start();
				
				while(true){
					yield return null;
					lock(lockHandle){
						if(done)break;
					}
				}

				int UserIdTemp = N["user_id"].AsInt;
				print(UserIdTemp);

				// A non-zero user_id means the account exists, so the password step opens. Zero,
				// which includes a missing field, leads to registration, and the loading overlay
				// stays up because createUserEmail turns it on again.
				if(UserIdTemp != 0)
				{
					PasswordScreenEnable = true;
					UI.Starttime = Time.time;

					Global.LoadingEnable = false;
					Global.Loadingtxt = string.Empty;
				}
				else
				{	
					StartCoroutine("createUserEmail");
				}
			}
		}
	}

	IEnumerator createUserEmail()
	{
		
		Global.LoadingEnable = true;
		Global.Loadingtxt = "Creating Account";
		
		
		string url = Global.serverName + "/ws/?c=user&func=register";
		
		WWWForm form = new WWWForm();
		form.AddField("email_address",EmailAddress);


		// Falls back to the literal "deviceToken" when GCM returns no registration id. The time
		// zone is sent as a TimeSpan string; for example, an offset of +5.5 hours becomes
		// "05:30:00".
		form.AddField("device_token",GCM.GetRegistrationId() != null ? GCM.GetRegistrationId() : "deviceToken");
		form.AddField("time_zone",System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).ToString());
		
		WWW w = new WWW(url,form);
		yield return w;
		if(w.error != null)
		{
			print("its error");
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			Global.LoadingEnable = false;
			Global.Loadingtxt = string.Empty;
		}
		else
		{
			string data = w.text;
			object lockHandle = new object();
			bool done = false;;
			
			JSONNode N = null;
			
			System.Threading.Thread myThread = new System.Threading.Thread(()=>{
				N = JSONNode.Parse(data);
				lock(lockHandle){
					done = true;
				}
			});
			myThread.Start();
			
			while(true){
				yield return null;
				lock(lockHandle){
					if(done)break;
				}
			}
			
			
			int UserIdTemp = N["user_id"].AsInt;
			string q2 = N["password"].ToString();
			string q3 = N["user_name"].ToString();
			
			// The registration reply carries a generated password and a user name, which are
			// stripped of quote marks before use.
			q2 = q2.Replace("\"",string.Empty).Trim();
			q3 = q3.Replace("\"",string.Empty).Trim();
			
			
			
			if(UserIdTemp != 0)
			{
				// The generated password goes into the password field so logIn can send it.
				// PlayerPrefs stores Global.PasswordHash of e-mail and password, not the raw
				// password.
				password = q2;
				
				PlayerPrefs.SetString("UserID",UserIdTemp.ToString());
				PlayerPrefs.SetString("UserPassword",Global.PasswordHash(EmailAddress,q2));
				PlayerPrefs.SetString("UserName",q3);
				
				// A name typed in step one is reserved before logging in; otherwise the login
				// starts at once.
				if(friendtxt != string.Empty)
				{
					StartCoroutine("reservingUsername");
				}
				else
				{
					StartCoroutine("logIn");
				}
			}
			else
			{
				// On failure, the reply's "password" field is shown as the message.
				Alert.Intialise(N["password"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				Global.LoadingEnable = false;
				Global.Loadingtxt = string.Empty;
			}
		}
	}


	IEnumerator reservingUsername()
	{
		
		Global.LoadingEnable = true;
		Global.Loadingtxt = "Reserving Username";
		
		
		string url = Global.serverName + "/ws/?c=user&func=reserve";
		
		WWWForm form = new WWWForm();
		form.AddField("email_address",EmailAddress);
		form.AddField("user_name",friendtxt);
		WWW w = new WWW(url,form);
		yield return w;
		if(w.error != null)
		{
			print("its error");
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			Global.LoadingEnable = false;
			Global.Loadingtxt = string.Empty;
		}
		else
		{
			string data = w.text;
			object lockHandle = new object();
			bool done = false;;
			
			JSONNode N = null;
			
			System.Threading.Thread myThread = new System.Threading.Thread(()=>{
				N = JSONNode.Parse(data);
				lock(lockHandle){
					done = true;
				}
			});
			myThread.Start();
			
			while(true){
				yield return null;
				lock(lockHandle){
					if(done)break;
				}
			}
			
			string q1 = N["success"].ToString();
			
			// Success is any "success" text that contains "1". The reserved name then replaces the
			// server-assigned UserName before login.
			if(q1.Contains("1"))
			{
				PlayerPrefs.SetString("UserName",friendtxt);
				print("name changed");
				StartCoroutine("logIn");
			}
			else 
			{
				Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				Global.LoadingEnable = false;
				Global.Loadingtxt = string.Empty;
			}
		}
	}


	IEnumerator logIn()
	{
		Global.LoadingEnable = true;
		Global.Loadingtxt = "Loading User Data";
		
		
		string url = Global.serverName + "/ws/?c=user&func=login";
		
		WWWForm form = new WWWForm();
		form.AddField("email_address",EmailAddress);
		form.AddField("password",password);
		
		// The device type is always sent as "android", with the same token fallback used at
		// registration.
		form.AddField("eDeviceType","android");
		form.AddField("device_token",GCM.GetRegistrationId() != null ? GCM.GetRegistrationId() : "deviceToken");
		
		
		WWW w = new WWW(url,form);
		yield return w;
		if(w.error != null)
		{
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			print(w.error.ToString());

		}
		else
		{
			
			string data = w.text;
			object lockHandle = new object();
			bool done = false;;
			
			JSONNode N = null;
			
			System.Threading.Thread myThread = new System.Threading.Thread(()=>{
				N = JSONNode.Parse(data);
				lock(lockHandle){
					done = true;
				}
			});
			myThread.Start();
			
			while(true){
				yield return null;
				lock(lockHandle){
					if(done)break;
				}
			}
			
			
			string q = N["success"].ToString();
			
			// On a rejected login the password is cleared so the user has to type it again.
			if(!q.Contains("1"))
			{
				Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);
				password = string.Empty;
			}
			else
			{
			
				print("check " + N["userInfo"]["user_id"].ToString().Replace("\"",string.Empty).Trim());

				// Coins, bombs and the eNoti flag are copied from userInfo. SettingMenu reads the
				// "Alert" key written here to draw its alert switch.
				PlayerPrefs.SetInt("UserCoins",N["userInfo"]["coins"].AsInt);
				PlayerPrefs.SetInt("UserBombs",N["userInfo"]["bombs"].AsInt);
				PlayerPrefs.SetInt("Alert",N["userInfo"]["eNoti"].AsInt);

				PlayerPrefs.SetString("UserID",N["userInfo"]["user_id"].ToString().Replace("\"",string.Empty).Trim());
				PlayerPrefs.SetString("UserPassword",Global.PasswordHash(EmailAddress,password));
				PlayerPrefs.SetString("UserEmail",EmailAddress);
				PlayerPrefs.SetString("UserName",N["userInfo"]["user_name"].ToString().Replace("\"",string.Empty).Trim());
			
				// The profile picture is requested only when the reply names one and no picture
				// has been loaded yet.
				if(N["userInfo"]["vProfilePic"] != null && Global.myProfilePic == null)
				{
					Camera.main.GetComponent<Global>().SendMessage("getMyProfilePic",N["userInfo"]["vProfilePic"].ToString().Replace("\"",string.Empty).Trim());
				}
				
				// The next screen gets refreshList or fetchFBUserInfo depending on
				// Global.loginwithFB. Disabling this component then runs OnDisable, which removes
				// its button handlers.
				Camera.main.GetComponent<GameSelectionUI>().enabled = true;	
				if(!Global.loginwithFB)
					Camera.main.GetComponent<GameSelectionUI>().SendMessage("refreshList");
				else Camera.main.GetComponent<GameSelectionUI>().SendMessage("fetchFBUserInfo");
				enabled = false;
			}
		}	
	}

}
