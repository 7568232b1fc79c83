/*
 * Draws a small login form with Unity's immediate-mode GUI and runs a chain of server requests
 * from its button. The Login button starts checkMailExistance, which posts the email. A nonzero
 * user_id continues to logIn, and zero continues to createUserEmail, which starts
 * reservingUsername when a username was typed. The coroutines share the input fields, uID and
 * response, store results in PlayerPrefs, and response is what the label shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class test2 : MonoBehaviour {

	private string emailID;
	private string username;
	private string password;
	private string response;
	private JSONNode currJSON;
	private int uID;

	// Use this for initialization
	void Start () {
		emailID = string.Empty;
		username = string.Empty;
		password = string.Empty;
		uID = 0;
		// Until a request replaces it, the label shows the device's current UTC offset as text.
		response = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		// OnGUI runs on every GUI event, so each field must be assigned back or the typed text is
		// lost.
		emailID = GUI.TextField (new Rect (10, 10, 100, 100), emailID);
		username = GUI.TextField (new Rect (10, 110, 100, 100), username);
		password = GUI.TextField (new Rect (10, 220, 100, 100), password);
		if(GUI.Button(new Rect(10, 400, 100, 100), "Login"))
		{ StartCoroutine("checkMailExistance");}
		GUI.Label(new Rect(120, 10, 100, 100), string.Empty+response);
	}

	IEnumerator checkMailExistance()
	{
		 string url = Global.serverName+"/ws/?c=user&func=emailverify";

		 WWWForm form = new WWWForm();

		 form.AddField ("email_address", emailID);

		 WWW w = new WWW (url, form);
		 // The coroutine pauses here until the request finishes; when w.error is set, only a
		 // message is printed and the chain stops.
		 yield return w;
		 if (w.error != null) {
			print ("its error");
		} else {
			currJSON = w.text;
			JSONNode N = JSONNode.Parse(currJSON);
			string q1 = N["user_id"].ToString();

			// Drops the first and last character, so a quoted value such as "42" becomes 42 before
			// int.Parse.
			q1 =q1.Substring(1,q1.Length-2);
			uID = int.Parse(q1);
			// A nonzero id means the server already knows this email.
			if(uID != 0)
			{ StartCoroutine("logIn");}
			else
			{ StartCoroutine("createUserEmail");}
		}

	
	}

	IEnumerator createUserEmail()
	{
		print("no user");
		string url = Global.serverName+"/ws/?c=user&func=register";
		
		WWWForm form = new WWWForm();
		
		form.AddField ("email_address", emailID);
		form.AddField ("device_token",GCM.GetRegistrationId());
		form.AddField ("time_zone",System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).ToString());
		
		WWW w = new WWW (url, form);
		yield return w;
		if (w.error != null) {
			print ("its error");
		} else {
			currJSON = w.text;
			JSONNode N = JSONNode.Parse(currJSON);
			string q1 = N["user_id"].ToString();
			string q2 = N["password"].ToString();
			string q3 = N["user_name"].ToString();
			q1 =q1.Substring(1,q1.Length-2);
			q2 =q2.Substring(1,q2.Length-2);
			q3 =q3.Substring(1,q3.Length-2);
			uID = int.Parse(q1);
			if(uID != 0)
			{
				response = string.Empty+uID;
				PlayerPrefs.SetString("UserID",q1);
				// What is stored is a hash of the email and the password the server generated, not
				// the password itself.
				PlayerPrefs.SetString("UserPassword",Global.PasswordHash(emailID,q2));
				PlayerPrefs.SetString("UserName",q3);
				response = "email created";
				// reservingUsername sends the uID parsed just above, so it must run after this
				// step.
				if(username != string.Empty)
				{ StartCoroutine("reservingUsername");}
			}
		}
		yield return 0;
	}

	IEnumerator reservingUsername()
	{
		string url = Global.serverName+"/ws/?c=user&func=reserve";
		
		WWWForm form = new WWWForm();
		
		form.AddField ("user_id", uID);
		form.AddField ("user_name",username);
		
		WWW w = new WWW (url, form);
		yield return w;
		if (w.error != null) {
			print ("its error");
		} else {
			currJSON = w.text;
			JSONNode N = JSONNode.Parse(currJSON);
			string q1 = N["success"].ToString();

			// Any success text that contains the character 1 counts as saved.
			if(q1.Contains("1"))
			{ 
				response = username+" Username Saved";
				PlayerPrefs.SetString("UserName",username);
			}
			else
			{ print(string.Empty);}
		}
		yield return 0;
	}

	IEnumerator logIn()
	{
		string url = Global.serverName+"/ws/?c=user&func=login";
		
		WWWForm form = new WWWForm();
		
		form.AddField ("email_address", emailID);
		form.AddField ("password",password);
		form.AddField ("eDeviceType","android");

		
		WWW w = new WWW (url, form);
		yield return w;
		if (w.error != null) {
			print ("its error");
		} else {
			// This reply is checked as raw text before parsing, so such a response is never parsed
			// as JSON.
			if(w.text.Contains("Invalid Email")){
				print("Invalid Email");
			}else{
				currJSON = w.text;
				JSONNode N = JSONNode.Parse(currJSON);
				string q1 = N["userInfo"]["bombs"].ToString();
				string q2 = N["userInfo"]["coins"].ToString();
				q1 =q1.Substring(1,q1.Length-2);
				q2 =q2.Substring(1,q2.Length-2);
				PlayerPrefs.SetInt("UserBombs",int.Parse(q1));
				PlayerPrefs.SetInt("UserCoins",int.Parse(q2));
				// Here the id is cleaned by removing every quote and trimming, instead of cutting
				// off the end characters.
				PlayerPrefs.SetString("UserID",N["userInfo"]["user_id"].ToString().Replace("\"",string.Empty).Trim());
				PlayerPrefs.SetString("UserPassword",Global.PasswordHash(emailID,password));
				PlayerPrefs.SetString("UserEmail",emailID);
				PlayerPrefs.SetString("UserName",N["userInfo"]["user_name"].ToString().Replace("\"",string.Empty).Trim());
				response = w.text;
			}
		}
		yield return 0;
	}

	void convertToJSON()
	{
		string R1 = "{\"bPattern\"}";
		JSONNode N = JSONNode.Parse (R1);
		// Screen size and dpi are stored as strings under a resolution object.
		N["resolution"]["width"] = Screen.width.ToString();
		N["resolution"]["height"] = Screen.height.ToString();
		N["resolution"]["dpi"] = Screen.dpi.ToString();
		N["resolution"]["android"] = "1";
		N["wordDrawn"]= "Swimming";
		currJSON = N;
		print (N["mainArray"].Count);
	}



	void convertFromJSON()
	{
	}



}
