// Stand-in for the Facebook SDK plug-in (FB, FBResult, Facebook.HttpMethod): login always succeeds
// with the account in facebook.json (next to the program); the Graph calls "me" and "me/friends"
// answer from that file, a photo post is saved under Application.persistentDataPath, and feed
// posts are recorded. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	/// <summary>Every Feed call, in order: toId, link, linkName, linkCaption, linkDescription.</summary>
	public static List<string[]> Feeds = new List<string[]>();

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }

	static JSONNode Account
	{
		get { return JSONNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "facebook.json"))); }
	}

	public static void Init(InitDelegate onInitComplete)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	/// <summary>
	/// The scope is ignored, and no permission is asked for or refused; the Facebook SDK requests
	/// the permissions listed in it from the user.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		IsLoggedIn = true;
		UserId = Account["me"]["id"];
		AccessToken = "local-token-" + UserId;
		JSONNode text = new JSONClass();
		text["is_logged_in"] = "true";
		text["user_id"] = UserId;
		text["access_token"] = AccessToken;
		if (callback != null)
			callback(new FBResult(text.ToString(), null));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = AccessToken = string.Empty;
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData = null)
	{
		// Anything after '?' is dropped, so fields or limits in the query don't change the answer,
		// unlike the Graph API, which applies them.
		string path = query.Split('?')[0].Trim('/');
		string text = string.Empty, error = null;
		if (!IsLoggedIn)
			error = "not logged in";
		else if (method == Facebook.HttpMethod.POST && path == "me/photos")
		{
			if (formData == null || formData.files.Count == 0)
				error = "no picture";
			else
			{
				string dir = Application.persistentDataPath;
				string file = Path.Combine(dir, "facebook_photo_" + (Directory.GetFiles(dir, "facebook_photo_*.png").Length + 1) + ".png");
				File.WriteAllBytes(file, formData.files[0].Item2);
				Debug.Log("facebook photo saved: " + file);
				text = "{\"id\":\"" + Path.GetFileNameWithoutExtension(file) + "\"}";
			}
		}
		else if (path == "me")
			text = Account["me"].ToString();
		else if (path == "me/friends")
			text = "{\"data\":" + Account["friends"].ToString() + "}";
		else
			error = "unsupported query: " + query;
		if (callback != null)
			callback(new FBResult(text, error));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", FacebookDelegate callback = null)
	{
		Feeds.Add(new[] { toId, link, linkName, linkCaption, linkDescription });
		Debug.Log("facebook feed to " + toId + ": " + linkName);
		if (callback != null)
			callback(new FBResult("{\"id\":\"" + UserId + "_" + Feeds.Count + "\"}", null));
	}
}
