/*
 * Draws immediate-mode Unity GUI controls laid out for a 720x1280 reference screen. The
 * constructor derives one uniform scale factor and a horizontal centring offset, which SetMatrix
 * and ScreenCenterRect apply to every rect. EaseAnimation sets currOffset, and ScreenCenterRect
 * uses it to grow or shrink each rect toward screenCenter; labels appear only once it reaches
 * exactly 1. HoverStatus should run each frame before drawing, because the hover helpers depend on
 * the HoverEnable flag it sets. The text and password fields share one TouchScreenKeyboard, and
 * FieldSelected decides which field mirrors its text.
 */
using UnityEngine;
using System;

public class CustomUI 
{
    /// <summary>
    /// Caret texture that the text and password fields draw while their field is being edited.
    /// </summary>
    public static Texture2D cursor;
    /// <summary>
    /// The single on-screen keyboard shared by all text and password fields; it stays null until
    /// the first field is tapped.
    /// </summary>
    TouchScreenKeyboard keyboard;
    public int fontsize = 28, padding = 20;
    public delegate void ButtonHandler();
    /// <summary>
    /// currOffset is the open/close animation progress, from 0 (collapsed to screenCenter) to 1
    /// (full size); Starttime is the moment EaseAnimation measures from.
    /// </summary>
    public float currOffset, Starttime;
	public Rect screenCenter;
    /// <summary>
    /// True from a mouse press until its release, as set by HoverStatus; the ButtonHover overloads
    /// do nothing while it is false.
    /// </summary>
    public bool HoverEnable;
	public Color backupcolor;
	public Matrix4x4 backup;
	public float Xoffset, ratio, ScreenOriginalWidth ,ScreeenOriginalHeight;
	public bool disable,temp,closeanimation,buttonClick;
	public Rect Deletebtnrect;
	/// <summary>
	/// fieldName of the field that last opened the keyboard; only that field shows the keyboard's
	/// text.
	/// </summary>
	public string FieldSelected;
	
    public CustomUI()
    {
		temp = true;
		TouchScreenKeyboard.hideInput=true;
		FieldSelected=string.Empty;
		Deletebtnrect = new Rect(0,0,0,0);
		HoverEnable = false;
		buttonClick = false;
		closeanimation=false;
		disable=false;
        currOffset = 1.0f;
        Starttime = Time.time;
		ScreenOriginalWidth = 720;
		ScreeenOriginalHeight = 1280;
        screenCenter = new Rect(ScreenOriginalWidth/ 2, ScreeenOriginalHeight / 2, 100, 100);
		// Picks the smaller of the two axis scales so the reference layout fits the screen, e.g.
		// 1440x1920 gives 1920/1280 = 1.5 against 1440/720 = 2, so ratio = 1.5.
		ratio = (Screen.height/ScreeenOriginalHeight <= Screen.width/ScreenOriginalWidth) ? Screen.height/ScreeenOriginalHeight : Screen.width/ScreenOriginalWidth;
		// When height limits the scale, the spare width is split evenly: (1440 - 720*1.5)/2 = 180
		// pixels on each side; otherwise there is no horizontal offset.
		Xoffset = (Screen.height/ScreeenOriginalHeight <= Screen.width/ScreenOriginalWidth) ? ((Screen.width) - ScreenOriginalWidth*ratio)/2 : 0;
		backupcolor = new Color(1f,1f,1f,1f);
    }
	
	/// <summary>
	/// Also overwrites backupcolor, so ButtonHover(Rect) later restores this colour rather than the
	/// one that was active before.
	/// </summary>
	public void DisableUI()
	{
		GUI.enabled = false;
		backupcolor = GUI.color;
		GUI.color = new Color(1f,1f,1f,1f*2);
		backupcolor =new Color(1f,1f,1f,1f*2);
	}
	public void EnableUI()
	{
		GUI.enabled = true;
		GUI.color = new Color(1f,1f,1f,1f*1);
		backupcolor =new Color(1f,1f,1f,1f*1);
	}
	
    /// <summary>
    /// Mathf.Lerp clamps its fraction to 0..1, so with t = 0.5 and 0.25 s elapsed currOffset is
    /// 0.5, and from 0.5 s on it stays at 1 (or 0 when closing).
    /// </summary>
    public void EaseAnimation(float t)
    {
        if (!closeanimation)
            this.currOffset = Mathf.Lerp(0, 1, (Time.time - this.Starttime)/t);
        else
            this.currOffset = Mathf.Lerp(1, 0, (Time.time - this.Starttime)/t);
    }
	
    /// <summary>
    /// Scales all later GUI drawing by ratio around the origin; ScreenCenterRect divides Xoffset by
    /// ratio so the offset comes out in real pixels after this scaling.
    /// </summary>
    public void SetMatrix()
    {
        GUI.matrix = Matrix4x4.TRS(
            new Vector3(0, 0, 0), 
            Quaternion.Euler(0, 0, 0), 
            new Vector3(1.0f * ratio, 1.0f * ratio, 1.0f)
        );
    }

    public void SetIdentityMatrix()
    {
        GUI.matrix = Matrix4x4.identity;
    }

    public void DrawTexture(Rect rect, Texture2D image)
    {
        GUI.DrawTexture(ScreenCenterRect(rect), image);
    }
    /// <summary>
    /// Draws an image button; while the hover image is showing, the button is drawn with no image
    /// so that only the hover texture is seen.
    /// </summary>
    public void Button(Rect rect, Texture2D image, GUIStyle style, ButtonHandler handler = null,Texture2D Hoverimage = null ,bool Selector = true)
    {
        // With no hover image the normal image is redrawn tinted; a supplied hover image is drawn
        // untinted.
        bool Onhover = this.ButtonHover(this.ScreenCenterRect(rect),Hoverimage == null ? image : Hoverimage,Hoverimage == null ? true :false);

        if (GUI.Button(this.ScreenCenterRect(rect), Onhover ? null : image, style))
        {
            if (handler != null)
            {
                handler();
            }

            if(Selector)
                Global.SoundManager.SendMessage("playSelectorSound");
            else if(!Selector)
                Global.SoundManager.SendMessage("PlayDeselectorSound");
        }
    }

    public bool Button(Rect rect, string text,bool Selector = true)
    {
        if (GUI.Button(this.ScreenCenterRect(rect), text))
            {
                if(Selector)
                    Global.SoundManager.SendMessage("playSelectorSound");
                else if(!Selector)
                    Global.SoundManager.SendMessage("PlayDeselectorSound");
                return true;
            }
        return false;
    }

    /// <summary>
    /// A list row that can be swiped: a horizontal drag over the row reveals a delete button at its
    /// right, and a tap elsewhere on the row runs handler.
    /// </summary>
    public void MouseMoveButton(Rect rect, string text, GUIStyle style,bool HoverEnable ,ButtonHandler handler,ButtonHandler Deletebtnhandler,Texture2D Deletebtn = null,bool Selector = true)
    {
		Event e = Event.current;
        // Delete area of 120x60 placed 210 units in from the row's right edge and 60 below its
        // top, in the same coordinates as the row.
        Rect Deletebtnrectposition = new Rect(this.ScreenCenterRect(rect).xMin+this.ScreenCenterRect(rect).width-210, this.ScreenCenterRect(rect).y + 60, 120, 60);
		bool dragged = false;
    	// Only drags moving more than 20 units sideways and at most 50 vertically in one event
    	// count as swipes.
    	if(e.isMouse ) 
    	{
    		if(this.ScreenCenterRect(rect).Contains(e.mousePosition))
    		{
    			if (e.type == EventType.MouseDrag)
    			{
    				if (Mathf.Abs(e.delta.x) > 20) 
    				{
    					if (Mathf.Abs(e.delta.y) <= 50)
    					{
							// A leftward drag shows the delete button and a rightward one hides it as
							// a zero rect, which cannot be hit and draws nothing.
							if(e.delta.x<0)
							{
								this.Deletebtnrect = Deletebtnrectposition;		
							}
							else
								this.Deletebtnrect = new Rect(0,0,0,0);
							Debug.Log("Mouse drag");
    					    dragged = true;
    					}
    				}
    			}
    		}
    	}

        // Skipping the row button while dragging or over the shown delete button keeps a delete tap
        // from also firing the row handler.
        if (!dragged && !this.Deletebtnrect.Contains(e.mousePosition))
        {
            if (GUI.Button(this.ScreenCenterRect(rect), text,style))
            {
                if (handler != null)
                {
                    handler();
                    if(Selector)
                        Global.SoundManager.SendMessage("playSelectorSound");
                    else if(!Selector)
                        Global.SoundManager.SendMessage("PlayDeselectorSound");
                }
            }
        	
        }
		
		// Tints GUI.color when the pointer is over the delete area; ButtonHover(Rect) leaves that
		// tint in place for later controls.
		bool deletebtnhover = HoverEnable ? this.ButtonHover(this.Deletebtnrect) : false;
		
		// The delete button reacts only while the pointer is also inside this row, so a delete
		// area left open on one row is not triggered from another row.
		if(this.ScreenCenterRect(rect).Contains(e.mousePosition)&& GUI.Button(this.Deletebtnrect,"",GUIStyle.none))
		{
			if (Deletebtnhandler != null)
			{
				Deletebtnhandler();
				// Hiding the delete area after deleting stops it from lingering over whatever row
				// is drawn there next.
				this.Deletebtnrect = new Rect(0,0,0,0);
			}
			if(Selector)
                Global.SoundManager.SendMessage("playSelectorSound");
            else if(!Selector)
                Global.SoundManager.SendMessage("PlayDeselectorSound");	
		}
		// Drawn after the buttons, so the delete texture sits on top of the row.
		GUI.DrawTexture(Deletebtnrect,Deletebtn);
    }

    public void Button(Rect rect, string text, GUIStyle style,bool HoverEnable ,ButtonHandler handler,bool Selector = true)
    {
		bool mousehover = HoverEnable ? this.ButtonHover(this.ScreenCenterRect(rect)) : false;
        if (GUI.Button(this.ScreenCenterRect(rect), text,style))
        {
            if (handler != null)
                handler();
            if(Selector)
                Global.SoundManager.SendMessage("playSelectorSound");
            else if(!Selector)
                Global.SoundManager.SendMessage("PlayDeselectorSound");
        }
    }

    public bool Button(Rect rect, string text, GUIStyle style, ButtonHandler handler = null,bool active = true,bool Selector = true)
    {
        bool mousehover = this.ButtonHover(this.ScreenCenterRect(rect));
        if (GUI.Button(this.ScreenCenterRect(rect), text,style))
        {
            if (handler != null)
                handler();
            if(Selector)
                Global.SoundManager.SendMessage("playSelectorSound");
            else if(!Selector)
                Global.SoundManager.SendMessage("PlayDeselectorSound");
            return true;
        }
        return false;
    }
    /// <summary>
    /// Fires on mouse-down inside the rect rather than on release, and draws nothing itself;
    /// buttonClick stays true until a mouse-up event is seen.
    /// </summary>
    public bool Button(Rect rect, string text,ButtonHandler handler,bool active = true,bool Selector = true)
    {
        bool mousehover = this.ButtonHover(this.ScreenCenterRect(rect));
		Event e = Event.current;
		if (e.isMouse && e.type == EventType.MouseDown) 
		{
			Debug.Log("Mouse down");
			if(this.ScreenCenterRect(rect).Contains(e.mousePosition)){
				buttonClick = true;	
            	if (handler != null)
                	handler();
           		if(Selector)
                	Global.SoundManager.SendMessage("playSelectorSound");
            	else if(!Selector)
                	Global.SoundManager.SendMessage("PlayDeselectorSound");
            	return true;
        	}
		}else if (e.isMouse && e.type == EventType.MouseUp)
		{
			buttonClick =false;
		}
        return false;
    }
    /// <summary>
    /// Draws texture over r and restores GUI.color afterwards, so the grey tint affects only this
    /// hover image.
    /// </summary>
    public bool ButtonHover(Rect r,Texture texture,bool changealpha) 
	{
		Event e = Event.current;
		if (HoverEnable && r.Contains(e.mousePosition))
		{
			backupcolor = GUI.color;
			if(changealpha==true)
				GUI.color = new Color(0.62f,0.60f,0.60f,0.90f);

			GUI.DrawTexture(r,texture);
			GUI.color = backupcolor;
			return true;
		}
		return false;
	}

    /// <summary>
    /// Unlike the other overload, this one leaves GUI.color tinted when it hits and resets it to
    /// backupcolor when it misses.
    /// </summary>
    public bool ButtonHover(Rect r) 
    {
		Event e = Event.current;
		if (HoverEnable && r.Contains(e.mousePosition) )
		{
			GUI.color = new Color(0.62f,0.60f,0.60f,0.90f);		
			return true;
		}
		GUI.color = backupcolor;
		return false;
	}

    /// <summary>
    /// Labels are hidden for the whole open/close animation, since currOffset must be exactly 1.
    /// </summary>
    public void Label(Rect rect, string text, GUIStyle style)
    {
		if(currOffset == 1.0f)
		{
        	GUI.Label(this.ScreenCenterRect(rect), text, style);
		}
    }

    /// <summary>
    /// Maps a reference-layout rect to GUI coordinates, adding the centring offset and, during
    /// animation, scaling it toward screenCenter.
    /// </summary>
    public Rect ScreenCenterRect(Rect rect)
    {
		if(currOffset == 1.0f)
		{
			return new Rect(Xoffset/ratio+rect.x, rect.y, rect.width, rect.height);
		}
		else
		{
        	// With screenCenter (360, 640), rect (100, 200, 200, 100) and currOffset 0.5: x = 360
        	// - 260*0.5 = 230, y = 640 - 440*0.5 = 420, size 100x50, then Xoffset/ratio is added
        	// to x (120 when Xoffset is 180 and ratio is 1.5).
        	return new Rect(Xoffset/ratio+(screenCenter.x - (screenCenter.x - rect.x) * currOffset), (screenCenter.y - (screenCenter.y - rect.y) * currOffset), rect.width * currOffset, rect.height * currOffset);
		}
	}
	
	
	/// <summary>
	/// A press while the UI is enabled also deactivates an open keyboard, which lets a tap outside
	/// a field close it.
	/// </summary>
	public void HoverStatus(){
		if(Input.GetMouseButtonDown(0) && !disable)
		{
			if(TouchScreenKeyboard.visible&&temp)
			{
				keyboard.active=false;
			}
			HoverEnable = true;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			HoverEnable = false;
		}
		
		if(disable){
			HoverEnable = false;
			this.DisableUI();
		}
		else
		{
			this.EnableUI();
		}
	}
	
	/// <summary>
	/// Returns the edited text, so callers must store the return value each frame to keep the
	/// changes.
	/// </summary>
	public string TextField(Rect rect, string currentTextIn, int maxlength, GUIStyle style, string defaultText, string fieldName)
	{
		string currentTextOut = currentTextIn;
		GUI.SetNextControlName(fieldName);
		// The invisible tap area exists only while no keyboard is active. The tap records
		// fieldName, so only that field mirrors keyboard.text while the keyboard is open.
		if (keyboard == null || (keyboard != null && !keyboard.active) )
		{
			Button(rect, string.Empty, GUIStyle.none,false, delegate
			{
				FieldSelected = fieldName;
				keyboard = TouchScreenKeyboard.Open(currentTextOut);
			});
		}
		
		if (keyboard != null && keyboard.active && FieldSelected == fieldName)
		{	
			// Trimming keyboard.text itself caps the input that is being typed, not just what is
			// shown.
			if (keyboard.text.Length > maxlength)
				keyboard.text = keyboard.text.Substring(0, maxlength);
			currentTextOut = keyboard.text;
			string innertext = (currentTextOut == string.Empty) ? defaultText : currentTextOut;

			// Leading characters are dropped until the text fits the rect, so the newest
			// characters next to the caret stay visible.
			while (style.CalcSize(new GUIContent(innertext)).x*ratio > rect.width*ratio)
			{
				innertext = innertext.Substring(1, innertext.Length-1);
			}

			Label(rect, innertext, style);
	
			// The caret is visible for the first half of each second, placed right after the
			// visible text and inset 20 units at top and bottom.
			if (Time.time % 1 < 0.5f)
				GUI.DrawTexture(new Rect(ScreenCenterRect(rect).xMin + style.CalcSize(new GUIContent(innertext)).x, ScreenCenterRect(rect).yMin + 20f*1, 2, ScreenCenterRect(rect).height - 40f*1), cursor);
		}
		else
		{

			Label(rect, (currentTextOut == string.Empty) ? defaultText : currentTextOut, style);
		}
		
		return currentTextOut;
	}

	/// <summary>
	/// Same flow as the six-argument TextField but with no placeholder, and the fit test uses the
	/// animated rect width.
	/// </summary>
	public string TextField(Rect rect,string text ,int maxlength, GUIStyle style ,string fieldName)
	{
		if (keyboard == null || (keyboard != null && !keyboard.active) )
		{
			Button(rect, string.Empty, GUIStyle.none,false, delegate
			{
				FieldSelected = fieldName;
				keyboard = TouchScreenKeyboard.Open(text);
			});
		}

		if (keyboard != null && keyboard.active && FieldSelected == fieldName)
		{
			if (keyboard.text.Length > maxlength)
				keyboard.text = keyboard.text.Substring(0, maxlength);
			text = keyboard.text;
			string Innertext = text;
			while (style.CalcSize(new GUIContent(Innertext)).x*ratio > this.ScreenCenterRect(rect).width * ratio)
			{
				Innertext = Innertext.Substring(1, Innertext.Length-1);
			}

			Label(rect, Innertext, style);
			
			if (Time.time % 1f < 0.5f)
				GUI.DrawTexture(new Rect(this.ScreenCenterRect(rect).xMin + style.CalcSize(new GUIContent(Innertext)).x, this.ScreenCenterRect(rect).yMin + 20*1f, 2, rect.height - 40f*1), cursor);
		}
		else
		{
			Label(rect, text, style);
		}
		
		return text;
	}

	/// <summary>
	/// The keyboard shows the real text while the field displays one '*' per visible character.
	/// </summary>
	public string PasswordField(Rect rect, string text ,int maxlength, GUIStyle style, string fieldName)
	{
	
		GUI.SetNextControlName(fieldName);
		if (keyboard == null || (keyboard != null && !keyboard.active) )
		{
			Button(rect, string.Empty, GUIStyle.none,false, delegate
			{
				FieldSelected = fieldName;
				keyboard = TouchScreenKeyboard.Open(text);
			});
		}
		
		if (keyboard != null && keyboard.active && FieldSelected == fieldName)
		{
			text = keyboard.text;
			string Innertext = text;

			while (style.CalcSize(new GUIContent(Innertext)).x*ratio > rect.width*ratio)
			{
				Innertext = Innertext.Substring(1, Innertext.Length-1);
			}

			Label(rect, new string('*', Innertext.Length), style);
			
			if (Time.time % 1 < 0.5f)
				GUI.DrawTexture(new Rect(ScreenCenterRect(rect).xMin + style.CalcSize(new GUIContent(new string('*', Innertext.Length))).x, ScreenCenterRect(rect).yMin + 20f*1, 2, rect.height - 40f*1), cursor);
		}
		else
		{
			Label(rect, new string('*', text.Length), style);
		}

		return text;
	}
	
	/// <summary>
	/// An empty value shows defaultText unmasked; any typed text is masked with '*'.
	/// </summary>
	public string PasswordField(Rect rect, string currentTextIn, int maxlength, GUIStyle style, string defaultText, string fieldName)
	{
		string currentTextOut = currentTextIn;
		GUI.SetNextControlName(fieldName);
		if (keyboard == null || (keyboard != null && !keyboard.active) )
		{
			Button(rect, string.Empty, GUIStyle.none,false ,delegate
			{
				FieldSelected = fieldName;
				keyboard = TouchScreenKeyboard.Open(currentTextOut);
			});
		}
		
		if (keyboard != null && keyboard.active && FieldSelected == fieldName)
		{	
			if (keyboard.text.Length > maxlength)
				keyboard.text = keyboard.text.Substring(0, maxlength);
			currentTextOut = keyboard.text;
			string innertext = (currentTextOut == string.Empty) ? defaultText : currentTextOut;

			while (style.CalcSize(new GUIContent(innertext)).x*ratio > rect.width*ratio)
			{
				innertext = innertext.Substring(1, innertext.Length-1);
			}
			
			// The mask length follows the trimmed text, so the asterisks and caret stay inside the
			// rect.
			Label(rect, (currentTextOut == string.Empty) ? innertext : new string('*', innertext.Length), style);
	
			if (Time.time % 1 < 0.5f)
				GUI.DrawTexture(new Rect(ScreenCenterRect(rect).xMin + style.CalcSize(new GUIContent((currentTextOut == string.Empty) ? innertext : new string('*', innertext.Length))).x, ScreenCenterRect(rect).yMin + 20f*1, 2, rect.height - 40f*1), cursor);
		}
		else
		{
			Label(rect, (currentTextOut == string.Empty) ? defaultText : new string('*', currentTextOut.Length), style);
		}
		
		return currentTextOut;
	}
}
