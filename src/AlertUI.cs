/*
 * Modal alert overlay, drawn through Rendrer from its owner's OnGUI, showing either an OK button
 * or Yes and Cancel buttons over a transparent backdrop. Intialise sets the message and type,
 * clears the global loading indicator and rebuilds the OK and Yes handlers, so an optional caller
 * handler runs first and the close animation starts after it. Closing sets UI.closeanimation; 0.2
 * s later Rendrer clears Enable, which owners check before calling Rendrer.
 */
using UnityEngine;

public class AlertUI : MonoBehaviour {
	public CustomUI UI;
	
	[HideInInspector]
	public string msg=string.Empty;
	
	private GUISkin skin;
	private GUIStyle msgstyle;
	/// <summary>
	/// Counts Escape key-ups since the last Intialise or cancel.
	/// </summary>
	private int cnt;
	
	private Texture2D okbtn;
	private Texture2D alertlbl;
	private Texture2D cancelbtn;
	private Texture2D yesbtn;
	
	private bool closeAnimationEnable;
	
	public bool Enable;
	public AlertType currentAlertType;

	public enum AlertType
	{
		YesCancel,
		Ok
	}
	
	public AlertUI()
	{
		UI=new CustomUI();
		Enable=false;
		currentAlertType=AlertType.Ok;
		OkbtnHandler+=OnOKbtn_click;
		YesbtnHandler+=OnYesbtn_Click;
		CancelbtnHandler+=OnCancelbtn_Click;
		skin=Resources.Load("Skin/Alert") as GUISkin;
		msgstyle=skin.customStyles[0];
		okbtn=Resources.Load("Alert/okbtn") as Texture2D;
		alertlbl=Resources.Load("Alert/alertlbl") as Texture2D;
		cancelbtn=Resources.Load("Alert/cancelbtn") as Texture2D;
		yesbtn=Resources.Load("Alert/yesbtn") as Texture2D;
		closeAnimationEnable=false;
	}
	
	#region Delegates
	public event CustomUI.ButtonHandler OkbtnHandler;
	public event CustomUI.ButtonHandler YesbtnHandler;
	public event CustomUI.ButtonHandler CancelbtnHandler;
	#endregion
	void OnDisable()
	{
		OkbtnHandler-=OnOKbtn_click;
	}
	
	public void Rendrer()
	{
		
		UI.SetMatrix();
		
		Global.TransperentScreen();
		
		 
		UI.HoverStatus();
		
		// Once the 0.2 s close animation has elapsed, Enable turns off and the owner stops
		// rendering the alert.
		if(UI.closeanimation && Time.time-UI.Starttime>= 0.2f)
		{
			UI.closeanimation=false;
			Enable=false;
		}
		
		UI.EaseAnimation(0.2f);
		//panel1
		UI.DrawTexture(new Rect(100,468,520,110),Global.PanelHeader);
		UI.DrawTexture(new Rect(279.5f,496,161,54),alertlbl);
		//alertPopup
		UI.DrawTexture(new Rect(100,578,520,240),Global.Panelbox);
		UI.Label(new Rect(100,630,520,180),msg,msgstyle);
		
		if(currentAlertType==AlertType.Ok)
		{
			UI.Button(new Rect(284,710,148,91),okbtn,GUIStyle.none,OkbtnHandler,null,true);
		}
		else if(currentAlertType==AlertType.YesCancel)
		{
			UI.Button(new Rect(151,710,183,82),yesbtn,GUIStyle.none,YesbtnHandler,null,true);
			UI.Button(new Rect(385,710,183,82),cancelbtn,GUIStyle.none,CancelbtnHandler,null);
			
		}
		
		if(!UI.disable)
		{
			// The first Escape key-up after Intialise only increments cnt; the second calls
			// CancelbtnHandler, which resets cnt and starts closing. This holds for both alert
			// types.
			if(Enable && Event.current.type==EventType.keyUp ) 
			{
				if(Event.current.keyCode==KeyCode.Escape)
				{
					if(cnt>=1)
					{
				 		CancelbtnHandler();
					}
					else
					{
						cnt++;
					}
				}
			
			}
			
			
		}
		
		
	}
	
	void OnOKbtn_click()
	{
		UI.Starttime=Time.time;
		UI.closeanimation=true;
	}
	
	void OnYesbtn_Click()
	{
		
	}
	void OnCancelbtn_Click()
	{
		cnt=0;
		UI.Starttime=Time.time;
		UI.closeanimation=true;
	}
	
	public void Intialise(string _msg,AlertType _currentAlertType,CustomUI.ButtonHandler OkorYesbtnHandler)
	{
		cnt=0;
		Global.LoadingEnable=false;
		Global.Loadingtxt=string.Empty;
		
		UI.Starttime=Time.time;
		// Setting these to null drops every earlier subscription, including the constructor's, so
		// handlers do not pile up across alerts; CancelbtnHandler keeps its constructor
		// subscription.
		OkbtnHandler=null;
		YesbtnHandler=null;
		Enable=true;
		msg=_msg;
		currentAlertType=_currentAlertType;
		if(_currentAlertType==AlertType.Ok)
		{
			if(OkorYesbtnHandler!=null)
				OkbtnHandler+=()=>OkorYesbtnHandler();
		}
		else if(_currentAlertType==AlertType.YesCancel)
		{
			if(OkorYesbtnHandler!=null)
				YesbtnHandler+=()=>OkorYesbtnHandler();
		}
		
		OkbtnHandler+=()=>
		{
			 UI.Starttime=Time.time;
			UI.closeanimation=true;
		};
		
		
		YesbtnHandler+=()=>
		{
			 UI.Starttime=Time.time;
			UI.closeanimation=true;
		};
		
	}
	
	
	
}
