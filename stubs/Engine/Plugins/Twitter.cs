// Stand-in for the Twitter plug-in (TwitterAndroid, TwitterManager): the login dialog signs in the
// local user name at once; a status post with a picture saves the picture under
// Application.persistentDataPath. Events are raised at once.
using System;
using System.IO;
using UnityEngine;

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;

	internal static void LoginSucceeded(string username)
	{
		if (loginSucceededEvent != null)
			loginSucceededEvent(username);
	}

	internal static void RequestFinished(object response)
	{
		if (requestDidFinishEvent != null)
			requestDidFinishEvent(response);
	}
}

public static class TwitterAndroid
{
	static string user;

	public static bool isLoggedIn() { return user != null; }

	public static void showLoginDialog()
	{
		user = Environment.UserName;
		TwitterManager.LoginSucceeded(user);
	}

	public static void logout() { user = null; }

	public static void postStatusUpdate(string status, byte[] image)
	{
		string dir = Application.persistentDataPath;
		string file = Path.Combine(dir, "twitter_photo_" + (Directory.GetFiles(dir, "twitter_photo_*.png").Length + 1) + ".png");
		File.WriteAllBytes(file, image);
		Debug.Log("twitter status \"" + status + "\", picture saved: " + file);
		TwitterManager.RequestFinished(file);
	}
}
