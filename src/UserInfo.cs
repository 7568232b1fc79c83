/*
 * Fills in a default PlayerPrefs value on Start for each user, score and setting key that isn't
 * set yet, and leaves existing values untouched. This lets other screens read these keys before
 * any login.
 */
using UnityEngine;

public class UserInfo : MonoBehaviour {

	// Use this for initialization
	void Start () {

		if(!PlayerPrefs.HasKey("UserID"))
		{
			PlayerPrefs.SetString("UserID",string.Empty);
		}
		if(!PlayerPrefs.HasKey("UserPassword"))
		{
			PlayerPrefs.SetString("UserPassword",string.Empty);
		}
		
		if(!PlayerPrefs.HasKey("UserName"))
		{
			PlayerPrefs.SetString("UserName",string.Empty);
		}

		if(!PlayerPrefs.HasKey("UserEmail"))
		{
			PlayerPrefs.SetString("UserEmail",string.Empty);
		}
		
		if(!PlayerPrefs.HasKey("UserCoins"))
		{
			PlayerPrefs.SetInt("UserCoins",0);
		}
		
		if(!PlayerPrefs.HasKey("UserBombs"))
		{
			PlayerPrefs.SetInt("UserBombs",0);
		}

		if(!PlayerPrefs.HasKey("FBAccessToken"))
		{
			PlayerPrefs.SetString("FBAccessToken",string.Empty);
		}
		
		if(!PlayerPrefs.HasKey("CurrentCorrectWord"))
		{
			PlayerPrefs.SetInt("CurrentCorrectWord",0);
		}
		
		if(!PlayerPrefs.HasKey("CurrentInCorrectWord"))
		{
			PlayerPrefs.SetInt("CurrentInCorrectWord",0);
		}

		// Sound and notification alerts start switched on (1), while counters start at 0 and
		// strings start empty.
		if(!PlayerPrefs.HasKey("Sound"))
		{
			PlayerPrefs.SetInt("Sound",1);
		}

		if(!PlayerPrefs.HasKey("Alert"))
		{
			PlayerPrefs.SetInt("Alert",1);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
