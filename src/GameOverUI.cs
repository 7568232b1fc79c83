/*
 * Runs the game-over sequence after a guessing round, then the score-counter screen that follows.
 * OnEnable loads the skin and textures, sizes both video planes to the screen's aspect ratio, and
 * puts the local player's and opponent's pictures and names on the two photo quads. It then starts
 * the game-over movie and two coroutines. EnablePhoto reveals the photos, and Update grows them.
 * VideoFinish sets the flags and start times that OnGUI reads to drop coins, slide everything off
 * screen, swap to the new-record plane and roll the counter. The OK button advances a stored word
 * index and hands control to another screen component.
 */
using System.Collections;
using UnityEngine;

public class GameOverUI : MonoBehaviour
{
	CustomUI UI;
	GUISkin skin;
	/// <summary>
	/// Filled from the skin's custom styles 0 to 6. Style 1 is used for names, 2 for the message, 3
	/// for the word, 4 for "+1", 5 for the header, 6 for the counter and 7 for comment text.
	/// </summary>
	private GUIStyle Labelstyle1, Labelstyle2, Labelstyle3, Labelstyle4, Labelstyle5, Labelstyle6, Labelstyle7;
	Texture2D coin, okbtn, Headerbg;
	private MobileMovieTexture m_GameovermovieTexture;
	private MobileMovieTexture m_NewRecordmovieTexture;
	/// <summary>
	/// Static default picture, used for either photo when no profile texture is available.
	/// </summary>
	public static Texture2D photo1Texture;
	public static Texture2D Photo2Texture;
	/// <summary>
	/// Tail and body of the comment bubble drawn by ShowCommentView.
	/// </summary>
	public static Texture2D CommentLower, CommentUpper;
	
	public GameObject GameoverVideoPlane, NewRecordVideoPlane, GameoverMovie, NewRecordMovie;
	public GameObject Photo1, Photo2;
	public GameObject NamePos1, NamePos2, Center;
	
	/// <summary>
	/// Full photo size that Update lerps toward from zero.
	/// </summary>
	Vector3 InitialScale;
	float StartTimePhoto1;
	float StartTimePhoto2;
	float NoAnimationStartTime;
	float VideoAnimationStartTime;
	/// <summary>
	/// World y of the top screen edge at depth 1.6. It is set in VideoFinish to compute the plane's
	/// slide distance.
	/// </summary>
	float ChangeInYpos;
	float CoinAnimationStartTime;
	bool NoAnimationStart;
	bool VideoAnimationStart;
	bool CoinAnimationStart;
	
	/// <summary>
	/// Screen-space positions cached once in OnEnable. Their y counts up from the bottom, so OnGUI
	/// flips it with Screen.height - y.
	/// </summary>
	Vector3 Namepos1ScreenPos;
	Vector3 NamePos2ScreenPos;
	Vector3 CenterPos;
	Vector3 PlaneStartPos;
	Vector3 PlaneEndpos;

    /// <summary>
    /// Only read here. When correstAns is true, the counter animation rolls from this value to this
    /// value + 1.
    /// </summary>
    public static int counterToBe;
	
	/// <summary>
	/// Selects the message, the word list, whether coins appear, the header text and which stored
	/// word index advances.
	/// </summary>
	public static bool correstAns;
	
	string username1, username2;
	
	/// <summary>
	/// Subscribed in OnEnable and removed in OnDisable, so repeated enables do not stack handlers.
	/// </summary>
	public event CustomUI.ButtonHandler OkbtnHandler;
	
	void OnEnable()
	{
		// Cleared before reassignment so the previous round's pictures are not shown.
		Photo1.transform.renderer.material.SetTexture("_MainTex",null);
		Photo2.transform.renderer.material.SetTexture("_MainTex",null);
		UI = new CustomUI();
		m_GameovermovieTexture = GameoverMovie.GetComponent<MobileMovieTexture>();
		m_NewRecordmovieTexture = NewRecordMovie.GetComponent<MobileMovieTexture>();
		OkbtnHandler += OnOKbtn_Click;
		skin  = Resources.Load ("Skin/GameOver") as GUISkin;
		// The GameOver skin must hold at least seven custom styles, or these index reads throw.
		Labelstyle1 = skin.customStyles[0];
		Labelstyle2 = skin.customStyles[1];
		Labelstyle3 = skin.customStyles[2];
		Labelstyle4 = skin.customStyles[3];
		Labelstyle5 = skin.customStyles[4];
		Labelstyle6 = skin.customStyles[5];
		Labelstyle7 = skin.customStyles[6];
		coin= Resources.Load("GameOver/Coin") as Texture2D;
		okbtn = Resources.Load("GameOver/okbtn") as Texture2D;
		Headerbg = Resources.Load("GameOver/Headerbg") as Texture2D;
		photo1Texture = Resources.Load("GameSelection/profilepic") as Texture2D;
		
		CommentLower = Resources.Load("GameOver/CommentLower") as Texture2D;
		CommentUpper = Resources.Load("GameOver/CommentUpper") as Texture2D;
		
		GameoverVideoPlane.active = true;
		
		// A stored Sound value of 0 mutes the video audio; any other value unmutes it.
		GameoverVideoPlane.GetComponent<AudioSource>().mute = PlayerPrefs.GetInt("Sound") ==0;
		
		// Height over width. For example, a 768 by 1024 screen gives 1.333.
		var AspectRatio = (Screen.height/ (float)Screen.width);
		print("Aspect Ratio"  + AspectRatio);
		
		Camera.main.backgroundColor = new Color(0.88f,0.0588f,0.0588f,1);
		
		GameoverVideoPlane.transform.position = new Vector3(0,0,1.6f);
		GameoverVideoPlane.transform.localScale = new Vector3(11.4f,0.1f,20.235f);
		// The base scale is grown by the fraction (1.775 - AspectRatio). At 1.333 the factor is
		// 1.442, so x becomes about 16.44 and z about 29.18. At 1.775 the scale is unchanged, and
		// taller screens shrink it.
		GameoverVideoPlane.transform.localScale = new Vector3(GameoverVideoPlane.transform.localScale.x + GameoverVideoPlane.transform.localScale.x * (1.775f - AspectRatio),0.1f, GameoverVideoPlane.transform.localScale.z + GameoverVideoPlane.transform.localScale.z *(1.775f-AspectRatio));
		NewRecordVideoPlane.transform.localScale = new Vector3(11.4f,0.1f,20.235f);
		NewRecordVideoPlane.transform.localScale = new Vector3(NewRecordVideoPlane.transform.localScale.x + NewRecordVideoPlane.transform.localScale.x * (1.775f - AspectRatio),0.1f, NewRecordVideoPlane.transform.localScale.z + NewRecordVideoPlane.transform.localScale.z *(1.775f-AspectRatio));
		InitialScale = new Vector3(1.719999f,0.9603244f,1);
		
		
		// Converted once, so OnGUI places names and the counter where these markers were at enable
		// time.
		Namepos1ScreenPos = Camera.main.WorldToScreenPoint(NamePos1.transform.position);
		NamePos2ScreenPos = Camera.main.WorldToScreenPoint(NamePos2.transform.position);
		CenterPos = Camera.main.WorldToScreenPoint(Center.transform.position);
		
	    // Photos start at zero scale so Update's lerp visibly grows them.
	    Photo1.transform.localScale = new Vector3(0,0,1);
		Photo2.transform.localScale = new Vector3(0,0,1);
		

		// When playingFirstVideo is true, the local player's picture goes on Photo2 and the
		// opponent's on Photo1. Otherwise the sides swap, and the names below follow the same
		// sides.
		if(Global.myProfilePic != null)
		{
			if(GuessScreenUI.playingFirstVideo)
			{
				Photo2.transform.renderer.material.SetTexture("_MainTex",Global.myProfilePic);
			}
			else
			{
				Photo1.transform.renderer.material.SetTexture("_MainTex",Global.myProfilePic);
			}
		}
		else
		{
			if(GuessScreenUI.playingFirstVideo)
			{
				Photo2.transform.renderer.material.SetTexture("_MainTex",photo1Texture);
			}
			else
			{
				Photo1.transform.renderer.material.SetTexture("_MainTex",photo1Texture);
			}
		}
		// Looks up the cached opponent texture by the current opponent's userId.
		GameSelectionUI.TextureContainer T = GameSelectionUI.TexContainer.Find(t => t.playerId == GameSelectionUI.currentPlayerData.userId);
		print("opp ID " + GameSelectionUI.currentPlayerData.userId + " and " + T.playerId);
		if(T.tex != null)
		{
			if(GuessScreenUI.playingFirstVideo)
			{
				Photo1.transform.renderer.material.SetTexture("_MainTex",T.tex);
			}
			else
			{
				Photo2.transform.renderer.material.SetTexture("_MainTex",T.tex);
			}
		}
		else
		{
			if(GuessScreenUI.playingFirstVideo)
			{
				Photo1.transform.renderer.material.SetTexture("_MainTex",photo1Texture);
			}
			else
			{
				Photo2.transform.renderer.material.SetTexture("_MainTex",photo1Texture);
			}
		}
		
		if(GuessScreenUI.playingFirstVideo)
		{
			// An empty or missing stored name falls back to "You". For the opponent, only a null
			// name is replaced with "Opponent".
			if(!string.IsNullOrEmpty(PlayerPrefs.GetString("UserName")))
			{
				username2 = PlayerPrefs.GetString("UserName");
			}
			else
			{
				username2 = "You";
			}
			if(GameSelectionUI.currentPlayerData.PlayerName != null)
			{
				username1 = GameSelectionUI.currentPlayerData.PlayerName;
			}
			else
			{
				username1 = "Opponent";
			}
		}
		else
		{
			if(!string.IsNullOrEmpty(PlayerPrefs.GetString("UserName")))
			{
				username1 = PlayerPrefs.GetString("UserName");
			}
			else
			{
				username1 = "You";
			}
			if(GameSelectionUI.currentPlayerData.PlayerName != null)
			{
				username2 = GameSelectionUI.currentPlayerData.PlayerName;
			}
			else
			{
				username2 = "Opponent";
			}
		}
		

		// Names are cut to ten characters, so "ABCDEFGHIJKL" is drawn as "ABCDEFGHIJ".
		if(username1.Length > 10)
		{
			username1 = username1.Substring(0,10);
		}
		if(username2.Length > 10)
		{
			username2 = username2.Substring(0,10);
		}
		
		// Photos stay hidden until EnablePhoto, and the flags are reset so a later enable replays
		// the whole sequence.
		Photo1.active = false;
		Photo2.active = false;
		NoAnimationStart = false;
		VideoAnimationStart = false;
		CoinAnimationStart = false;
		m_GameovermovieTexture.Play();
		// Both coroutines are started by name, and StopAllCoroutines in OnDisable halts them.
		StartCoroutine("VideoFinish");
		StartCoroutine("EnablePhoto");
	}
	void OnDisable()
	{
		// Stops the timed sequence so a disable part-way through does not swap planes afterward.
		StopAllCoroutines();
		m_GameovermovieTexture.onFinished -= OnFinished;
		OkbtnHandler -= OnOKbtn_Click;
		GameoverVideoPlane.active = false;
		Photo1.active = false;
		Photo2.active = false;
		NewRecordVideoPlane.active = false;
	}
	void Update () 
	{
		// The lerp factor is (now - start) / 0.3, clamped by Lerp. A photo is half size after 0.15
		// s and stays at InitialScale after 0.3 s.
		if(Photo1.active)
			Photo1.transform.localScale = Vector3.Lerp(new Vector3(0,0,1),InitialScale,(Time.time- StartTimePhoto1)/0.3f);
		if(Photo2.active)
			Photo2.transform.localScale = Vector3.Lerp(new Vector3(0,0,1),InitialScale,(Time.time- StartTimePhoto2)/0.3f);
	}
	IEnumerator EnablePhoto()
	{
		// Photo1 appears 4.5 s after enable and Photo2 at 6.3 s, both before VideoFinish's 7 s
		// mark.
		yield return new WaitForSeconds(4.5f);
		StartTimePhoto1 = Time.time;
		Photo1.active = true;
		yield return new WaitForSeconds(1.8f);
		StartTimePhoto2 = Time.time;
 		Photo2.active = true;
	}
	void OnGUI()
	{ 
		UI.SetMatrix();
		UI.HoverStatus();
		
		// Each element sits at a resting y. Once VideoAnimationStart is set, it lerps to that y
		// plus Screen.height/UI.ratio, sliding down off screen over 0.8 s together with the plane.
		if(GameoverVideoPlane.active)
		{
			//Message
			UI.Label(new Rect(0- UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp(30,Screen.height/UI.ratio + 30,(Time.time - VideoAnimationStartTime)/0.8f):30,Screen.width/UI.ratio,50),
				correstAns?"the drawing was guessed correctly":"Unable to Guess the drawing",Labelstyle2);
			//Word
			UI.Label(new Rect(0 - UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp(85,Screen.height/UI.ratio + 85,(Time.time - VideoAnimationStartTime)/0.8f):85,Screen.width/UI.ratio,70),
				correstAns?Global.CorrectWordList[PlayerPrefs.GetInt("CurrentCorrectWord")].Text:Global.IncorrectWordList[PlayerPrefs.GetInt("CurrentInCorrectWord")].Text,Labelstyle3);
			
			
			//Name 1
			if(Photo1.active)
			{
				// The 300-wide box starts 150 left of the marker's x, which centers the name on
				// it.
				UI.Label(new Rect(Namepos1ScreenPos.x/UI.ratio -150 -UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp((Screen.height -Namepos1ScreenPos.y)/UI.ratio,Screen.height/UI.ratio + (Screen.height -Namepos1ScreenPos.y)/UI.ratio,(Time.time - VideoAnimationStartTime)/0.8f)
				         :(Screen.height -Namepos1ScreenPos.y)/UI.ratio,300,50),username1,Labelstyle1);
			}
			//Name 2
			if(Photo2.active)
			{
				// Drawn before the name label so the label sits on top of the bubble.
				ShowCommentView(NamePos2ScreenPos.x/UI.ratio);
				
				UI.Label(new Rect(NamePos2ScreenPos.x/UI.ratio -150 - UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp((Screen.height -NamePos2ScreenPos.y)/UI.ratio,Screen.height/UI.ratio + (Screen.height -NamePos2ScreenPos.y)/UI.ratio,(Time.time - VideoAnimationStartTime)/0.8f)
				                  :(Screen.height -NamePos2ScreenPos.y)/UI.ratio,300,50),username2,Labelstyle1);

			}
			//coin
			if(Photo1.active && Photo2.active && correstAns)
			{
               // Uses currentWord.coins when the word has a name, otherwise one coin. Xpos centers
               // a row of 75-wide coins using integer division. For 3 coins on a 720-wide layout,
               // Xpos is 360 - 112 = 248.
               int NoofCoins = Global.currentWord.name != null?Global.currentWord.coins:1;
				float Xpos = Screen.width/UI.ratio/2 - (NoofCoins * 75)/2;
				// Set by VideoFinish 7 s after enable.
				if(CoinAnimationStart)
				{
					for (int i=0; i< NoofCoins; i++)
					{
						
					// Before the slide, coin i falls from H + 75 + i*205 to H - 130 over 0.2 +
					// 0.2i seconds, so coin 0 lands after 0.2 s and coin 2 after 0.6 s. During the
					// slide, coins move down by H over 1 s, not 0.8 s.
					UI.DrawTexture(new Rect(Xpos -UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp(Screen.height/UI.ratio - 130,Screen.height/UI.ratio + (Screen.height/UI.ratio - 130),(Time.time - VideoAnimationStartTime)/1)
				        :Mathf.Lerp(Screen.height/UI.ratio + 75 + i*205,Screen.height/UI.ratio - 130,(Time.time - CoinAnimationStartTime)/(0.2f+i*0.2f)),75,74),coin);
					UI.Label(new Rect(Xpos - UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp(Screen.height/UI.ratio - 55,Screen.height/UI.ratio + (Screen.height/UI.ratio - 55),(Time.time - VideoAnimationStartTime)/1)
				        :Mathf.Lerp(Screen.height/UI.ratio + 55 + i*205,Screen.height/UI.ratio - 55,(Time.time - CoinAnimationStartTime)/(0.2f+i*0.2f)),80,50),"+1",Labelstyle4);
					Xpos += 75;
					}
				}
			}
			//Video plane Animation
			if(VideoAnimationStart)
			{
				// Moves the plane in world space on the same 0.8 s timing as the labels.
				GameoverVideoPlane.transform.position = Vector3.Lerp(PlaneStartPos,PlaneEndpos,(Time.time - VideoAnimationStartTime)/0.8f);
			}
		}
		
		if(NewRecordVideoPlane.active)
		{
			UI.DrawTexture(new Rect(0-UI.Xoffset/UI.ratio,50, Screen.width/UI.ratio,124),Headerbg);
			UI.Label(new Rect(0- UI.Xoffset/UI.ratio,55,Screen.width/UI.ratio,124),correstAns?"NEW RECORD!":"NEW MATCH",Labelstyle5);
			// The OK button fires OkbtnHandler, which OnEnable wired to OnOKbtn_Click.
			UI.Button(new Rect(285.5f,Screen.height/UI.ratio - 250,149,92),okbtn,GUIStyle.none,OkbtnHandler,null,true);
			
			if(NoAnimationStart)
			{
				// Rolls the number inside a group 150 high that clips its contents. The old value
				// slides from 0 down to 150 while the new one enters from -150, over 0.8 s. A
				// wrong answer rolls a positive counter to "0". A wrong answer with a zero counter
				// shows "0" without animating.
				if(correstAns || counterToBe > 0)
				{
					GUI.BeginGroup(new Rect(0,CenterPos.y/UI.ratio,Screen.width/UI.ratio,150));
						  UI.Label(new Rect(0-UI.Xoffset/UI.ratio,Mathf.Lerp(0,150,(Time.time - NoAnimationStartTime)/0.8f),Screen.width/UI.ratio,150),counterToBe.ToString(),Labelstyle6);
						  UI.Label(new Rect(0-UI.Xoffset/UI.ratio,Mathf.Lerp(-150,0,(Time.time - NoAnimationStartTime)/0.8f),Screen.width/UI.ratio,150),correstAns?(counterToBe+1).ToString():"0",Labelstyle6);
					GUI.EndGroup();
				}
				else
				{
					UI.Label(new Rect(0-UI.Xoffset/UI.ratio,CenterPos.y/UI.ratio,Screen.width/UI.ratio,150),counterToBe.ToString(),Labelstyle6);
				}
			}
			else
			{
				// The counter shows statically until VideoFinish sets NoAnimationStart.
				UI.Label(new Rect(0-UI.Xoffset/UI.ratio,CenterPos.y/UI.ratio,Screen.width/UI.ratio,150),counterToBe.ToString(),Labelstyle6);
			}
		}
	}
	void OnFinished(MobileMovieTexture sender)
	{
	}
	IEnumerator VideoFinish()
	{  
		// Coins start falling 7 s after enable.
		yield return new WaitForSeconds(7);
		CoinAnimationStart = true;
		CoinAnimationStartTime = Time.time;
		if(correstAns)  
		{
			StartCoroutine("PlayCoinSound");
			// Waits 0.4 s per coin, 1.2 s for three coins. PlayCoinSound spaces its sounds 0.1 s
			// apart.
			yield return new WaitForSeconds(Global.currentWord.name != null?(Global.currentWord.coins)*0.4f:0.4f);
		}
		// The end y is twice the top-edge height below the start y of 0, which carries the plane
		// down past the bottom of the view.
		ChangeInYpos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,1.6f)).y;
		PlaneStartPos = new Vector3(GameoverVideoPlane.transform.position.x,0,GameoverVideoPlane.transform.position.z);
		PlaneEndpos = new Vector3(GameoverVideoPlane.transform.position.x, -2 * ChangeInYpos, GameoverVideoPlane.transform.position.z);
		VideoAnimationStart = true;
		VideoAnimationStartTime = Time.time;
		yield return new WaitForSeconds(1);
		CancelInvoke("PlayCoinSound");
		// This runs after the 1 s slide, so the 0.8 s animations have finished. Hiding the photos
		// also stops Update's scaling and OnGUI's name and coin drawing.
		GameoverVideoPlane.active = false;
		Photo2.active = false;
		Photo1.active = false;
		NewRecordVideoPlane.active = true;
		m_NewRecordmovieTexture.Play();
		yield return new WaitForSeconds(1);
		// The counter roll begins one second after the new-record movie starts.
		NoAnimationStartTime = Time.time;
		NoAnimationStart = true;
	}
	void OnOKbtn_Click()
	{
		if(correstAns)
		{
			
			// The correct-word index cycles 0 to 32 and then back to 0. The incorrect-word index
			// below cycles 0 to 34. OnGUI reads these indices as list positions on the next game
			// over.
			if(PlayerPrefs.GetInt("CurrentCorrectWord") < 32)
				PlayerPrefs.SetInt("CurrentCorrectWord", PlayerPrefs.GetInt("CurrentCorrectWord") + 1);
			else
				PlayerPrefs.SetInt("CurrentCorrectWord", 0);
		}
		else if(!correstAns)
		{
			if(PlayerPrefs.GetInt("CurrentInCorrectWord") < 34)
				PlayerPrefs.SetInt("CurrentInCorrectWord", PlayerPrefs.GetInt("CurrentInCorrectWord")+1);
			else
				PlayerPrefs.SetInt("CurrentInCorrectWord", 0);
		}
		// Returns to GuessScreenUI when playingFirstVideo is true, otherwise to
		// GameIntializationUI. Disabling this component runs OnDisable's cleanup.
		if(GuessScreenUI.playingFirstVideo)
		{
			NewRecordVideoPlane.active = false;//Show Starting UI
			Camera.main.GetComponent<GuessScreenUI>().enabled = true;
			this.enabled = false;
		}
		else
		{
			NewRecordVideoPlane.active = false;//Show Starting UI
			Camera.main.GetComponent<GameIntializationUI>().enabled = true;
			this.enabled = false;
		}
	}
	IEnumerator PlayCoinSound()
	{
		// Plays one coin sound per coin, each after a 0.1 s wait, through a SendMessage to the
		// SoundManager object.
		int NoofCoins = Global.currentWord.name != null?Global.currentWord.coins:1;
		for(int i=0; i< NoofCoins; i++)
		{
			yield return new WaitForSeconds(0.1f);
			Global.SoundManager.SendMessage("playcoingoldSound");
		}
		
	}
	void ShowCommentView(float XPos)
	{
		// The bubble is drawn only when there is a message.
		if(Global.Currentmsg != string.Empty)
		{
		// Len is the text height when wrapped to 245 wide. The body is Len + 20 tall, 256 wide and
		// centered on XPos, with its bottom edge 16 above the name's y. The 32-wide tail starts at
		// that edge. For Len = 40, the body spans nameY - 76 to nameY - 16. During the slide, the
		// bubble moves over 1 s rather than the names' 0.8 s.
		float Len = Labelstyle7.CalcHeight(new GUIContent(Global.Currentmsg.ToString()),245);
		
		UI.DrawTexture(new Rect(XPos - 16f- UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp((Screen.height -NamePos2ScreenPos.y)/UI.ratio - 20,Screen.height/UI.ratio + (Screen.height -NamePos2ScreenPos.y)/UI.ratio - 18,(Time.time - VideoAnimationStartTime)/1)
				         :(Screen.height -NamePos2ScreenPos.y)/UI.ratio - 16,32,25),CommentLower);
		UI.DrawTexture(new Rect(XPos - 128f - UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp((Screen.height -NamePos2ScreenPos.y)/UI.ratio - 20 - Len ,Screen.height/UI.ratio + (Screen.height -NamePos2ScreenPos.y)/UI.ratio - 16-Len,(Time.time - VideoAnimationStartTime)/1)
				         :(Screen.height -NamePos2ScreenPos.y)/UI.ratio - 16 - (Len+20),256,Len+20),CommentUpper);
		UI.Label(new Rect(XPos - 128f - UI.Xoffset/UI.ratio,VideoAnimationStart? Mathf.Lerp((Screen.height -NamePos2ScreenPos.y)/UI.ratio - 20 - Len,Screen.height/UI.ratio + (Screen.height -NamePos2ScreenPos.y)/UI.ratio - 16 - Len,(Time.time - VideoAnimationStartTime)/1)
				         :(Screen.height -NamePos2ScreenPos.y)/UI.ratio - 16 -Len,245,Len),Global.Currentmsg,Labelstyle7);
		}
	}
}
