/*
 * Draws an About screen with Unity's immediate-mode GUI: header graphics, a share link, two follow
 * rows, and privacy, terms and donate buttons, each opening a web page through
 * Application.OpenURL. OnEnable builds the CustomUI helper and the panel, loads the skin styles
 * and textures, and hooks the private click methods onto the public events that OnGUI hands to
 * UI.Button. OnGUI fades the content in over 0.2 seconds. The close button or Escape starts the
 * reverse fade, after which CloseAnimation re-enables the selection and header screens on the main
 * camera and disables this one.
 */
using UnityEngine;
using System.Collections;

public class AboutUI : MonoBehaviour {

	/// <summary>
	/// Each event is passed to UI.Button in OnGUI as that button's click handler, and the Escape
	/// branch in OnGUI invokes cancelbtnHandler directly.
	/// </summary>
	public event CustomUI.ButtonHandler cancelbtnHandler;
	public event CustomUI.ButtonHandler privacypolicybtnHandler;
	public event CustomUI.ButtonHandler termbtnHandler;
	public event CustomUI.ButtonHandler donatebtnHandler;
	public event CustomUI.ButtonHandler FacebookbtnHandler;
	public event CustomUI.ButtonHandler TwitterbtnHandler;
	public event CustomUI.ButtonHandler sharelinkbtnHandler;
	
	
	private CustomUI UI;
	private GUISkin skin;
	private DragablePanel aboutPanel;
	private GUIStyle LableStyle1,LableStyle2,LableStyle3,LableStyle4;
	
	
	private Texture2D aboutuslbl,Followuslbl,Aboutbtnbg,twitterbtn,facebookBtn,
			   donatebtn,privacypolicybtn,termsofservicebtn;
	
	/// <summary>
	/// Chooses the fade direction in OnGUI: false fades in, true fades out. It is set to true only
	/// by OnCancelbtn_Click and reset on each OnEnable.
	/// </summary>
	bool closeAnimationEnable;
	
	void OnEnable(){
		// A new CustomUI and panel are built on every enable, so no state from the last opening
		// carries over.
		UI=new CustomUI();
		
		aboutPanel=new DragablePanel();
		skin = (GUISkin)Resources.Load("Skin/About");
    	// The four custom styles are taken by index, so their order in the About skin decides
    	// which label gets which style.
    	LableStyle1 = skin.customStyles[0];
    	LableStyle2 = skin.customStyles[1];
    	LableStyle3 = skin.customStyles[2];
    	LableStyle4 = skin.customStyles[3];
    	
    	closeAnimationEnable=false;
    	
    	// Every += here is undone by a matching -= in OnDisable, so turning the component off and
    	// on again leaves one subscription per event.
    	cancelbtnHandler+=OnCancelbtn_Click;
    	privacypolicybtnHandler+=OnPrivacyPolicybtn_Click;
    	termbtnHandler+=Ontermbtn_Click;
    	donatebtnHandler+=OnDonatebtn_Click;
    	FacebookbtnHandler+=OnFacebookbtn_Click;
    	TwitterbtnHandler+=OnTwitterbtn_Click;
    	sharelinkbtnHandler+=Onsharelinkbtn_Click;
    
    	aboutuslbl = (Texture2D)Resources.Load("About/aboutuslbl");
		Followuslbl=(Texture2D)Resources.Load("About/Followuslbl");
  		donatebtn=(Texture2D)Resources.Load("About/donatebtn");
  		privacypolicybtn=(Texture2D)Resources.Load("About/privacypolicybtn");
  		termsofservicebtn=(Texture2D)Resources.Load("About/termsofservicebtn");
		
		Aboutbtnbg=(Texture2D)Resources.Load("About/Aboutbtnbg");
		
		twitterbtn=(Texture2D)Resources.Load("About/twitterbtn");
		facebookBtn=(Texture2D)Resources.Load("About/facebookBtn");
	}
	
	
	void OnDisable(){
		aboutPanel.Release();
		cancelbtnHandler-=OnCancelbtn_Click;
    	privacypolicybtnHandler-=OnPrivacyPolicybtn_Click;
    	termbtnHandler-=Ontermbtn_Click;
    	donatebtnHandler-=OnDonatebtn_Click;
    	FacebookbtnHandler-=OnFacebookbtn_Click;
    	TwitterbtnHandler-=OnTwitterbtn_Click;
    	sharelinkbtnHandler-=Onsharelinkbtn_Click;
    
	}
	
	void Update () {
		aboutPanel.AfterDrag();
	}
	
	
	void OnGUI(){

		UI.SetMatrix();
		
		UI.HoverStatus();
		
		
		// Mathf.Lerp clamps its factor to 0..1, so the offset moves between 0 and 1 over 0.2 s
		// from UI.Starttime and then holds. For example, 0.1 s into a close gives 0.5.
		if(!closeAnimationEnable)
		UI.currOffset=Mathf.Lerp(0,1,(Time.time -UI.Starttime)/0.2f);		
		else
		UI.currOffset=Mathf.Lerp(1,0,(Time.time -UI.Starttime)/0.2f);	
		
		// While loading, the UI is disabled and dragging is off. During a drag only the UI is
		// disabled, and otherwise both are enabled again. UI.disable also gates the Escape check
		// at the end.
		if(Global.LoadingEnable==true){
			UI.disable=true;
			aboutPanel.dragEnable=false;
	
		}
		else if(aboutPanel.dragStart==true){
			UI.disable=true;
		}else {
			UI.disable=false;
			aboutPanel.dragEnable=true;
		}
		aboutPanel.Begin(new Rect(0,0,2000,10000));
		
		GUI.color=UI.backupcolor;
		UI.DrawTexture(new Rect(39,50,642,97),Global.PanelHeader);
		UI.DrawTexture(new Rect(236,80.5f,170,36),aboutuslbl);
		
		UI.DrawTexture(new Rect(39,147,642,170),Global.Panelbox);
		UI.Label(new Rect(39,180,642,40),"Share your ideas with us here:",LableStyle1);
		// An empty, style-less button covers the same rect as the label drawn after it, so clicks
		// on the link text reach sharelinkbtnHandler.
		UI.Button(new Rect(39,240,642,40),string.Empty,GUIStyle.none,true,sharelinkbtnHandler,true);
		UI.Label(new Rect(39,240,642,40),"http://example-app.example",LableStyle2);

		GUI.color=UI.backupcolor;
		UI.Button(new Rect(630,30,90,90),Global.closebtn,GUIStyle.none,cancelbtnHandler,null,false);
		
		GUI.color=UI.backupcolor;
		UI.DrawTexture(new Rect(39,357,642,97),Global.PanelHeader);
		UI.DrawTexture(new Rect(235.5f,388,178,35),Followuslbl);
		
		UI.DrawTexture(new Rect(39,454,642,290),Global.Panelbox);
		GUI.color=UI.backupcolor;
		// The Twitter and Facebook rows follow one pattern: an invisible 570 by 90 button first,
		// then the row background, the icon and two labels over it.
		UI.Button(new Rect(65,479,570,90),string.Empty,GUIStyle.none,true,TwitterbtnHandler,true);
		
		UI.DrawTexture(new Rect(75,479,570,90),Aboutbtnbg);
		UI.DrawTexture(new Rect(65,482.5f,83,83),twitterbtn);
		UI.Label(new Rect(170,505,141,35),"Twitter",LableStyle3);
		UI.Label(new Rect(170,540,210,30),"Follow us on twitter",LableStyle4);
		
		GUI.color=UI.backupcolor;
		UI.Button(new Rect(65,594,570,90),string.Empty,GUIStyle.none,true,FacebookbtnHandler,true);
		
		UI.DrawTexture(new Rect(75,594,570,90),Aboutbtnbg);
		UI.DrawTexture(new Rect(65,597.5f,83,83),facebookBtn);
		UI.Label(new Rect(170,620,141,60),"Facebook",LableStyle3);
		UI.Label(new Rect(170,655,210,30),"Follow us on facebook",LableStyle4);
		
		GUI.color=UI.backupcolor;
		UI.Button(new Rect(39,784,642,89),privacypolicybtn,GUIStyle.none,privacypolicybtnHandler,null,true);
		UI.Button(new Rect(39,913,642,89),termsofservicebtn,GUIStyle.none,termbtnHandler,null,true);
		UI.Button(new Rect(39,1042,642,89),donatebtn,GUIStyle.none,donatebtnHandler,null,true);
		
		///Drag Panel Size.
		Rect r=new Rect(0,1241-(Screen.height/UI.ratio),1200,200000);
		aboutPanel.PanelSize=r.yMin;
		
		aboutPanel.End();
		// Escape acts like the close button, but only while loading or dragging has not disabled
		// the UI. The return ends this pass.
		if(!UI.disable){
			if(Event.current.type==EventType.KeyDown){
   				if(Event.current.keyCode==KeyCode.Escape){
   					cancelbtnHandler();
   					return;
   				}
   			}
		}
		
		
		
	}
	void OnCancelbtn_Click(){
 		// Resetting Starttime restarts the 0.2 s Lerp in OnGUI, which now runs from 1 to 0.
 		UI.Starttime=Time.time;
		closeAnimationEnable=true;
		// The coroutine is started by its name string, so renaming CloseAnimation would stop it
		// from starting.
		StartCoroutine("CloseAnimation");
		
	}
	
	void OnPrivacyPolicybtn_Click(){
    	Application.OpenURL("https://policy-portal.truste.com/core/privacy-policy/EXAMPLE-LLC/00000000-0000-0000-0000-000000000000");
	}
    
    void Ontermbtn_Click(){
    	Application.OpenURL("http://www.example-app.example/#!contact/c18qv");
	}
    
    void OnDonatebtn_Click(){
    	Application.OpenURL("http://www.example-app.example/#!donate/cz3a");
	}
    
    void OnFacebookbtn_Click(){
    	Application.OpenURL("https://www.facebook.com/examplepage");
	}
    
    void OnTwitterbtn_Click(){
    	Application.OpenURL("https://twitter.com/examplepage");
	}
	
	void Onsharelinkbtn_Click(){
    	Application.OpenURL("http://example-app.example");
	}

	
	IEnumerator CloseAnimation(){
		// The 0.3 s wait outlasts the 0.2 s fade-out, so the content has fully faded before the
		// other screens come back.
		yield return new WaitForSeconds(0.3f);
		Camera.mainCamera.GetComponent<GameSelectionUI>().enabled=true;
  		Camera.mainCamera.GetComponent<HeaderMenuUI>().enabled=true;
  		// Disabling this component runs OnDisable, which releases the panel and removes the event
  		// handlers.
  		this.enabled=false;
	}
	
	
}
