/*
 * Runs the drawing screen of a turn-based drawing game. It shows a tap-to-draw splash, then lets
 * the player draw by touch onto a render texture, undo, clear, send the drawing to the server, and
 * share or save it afterwards. Update turns each touch stroke into Bezier-smoothed LineRenderer
 * segments and mesh stamps, which GamePlayCam renders into rt, and keeps the stroke's screen
 * points in parallel lists that convertToJSON later serializes. After every stroke a coroutine
 * copies rt into a ring of backup textures, which undo steps back through. OnGUI draws the menus
 * through CustomUI and the panel helpers, and the upload and share paths end by handing control
 * back to the game selection screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using SimpleJSON;
using Facebook;

public class DrawscreenUI : MonoBehaviour
{

	#region Global variables
	private const string BEATS2_DIR = "AdultDraw";
	/// <summary>
	/// The value is compared exactly in Sizemenu: 10 lines the size column up with the pencil
	/// button and makes a tap set pencilsize, while 154 lines it up with the eraser button and
	/// makes a tap set erasersize.
	/// </summary>
	private float SizemenuXpos = 10; //:) the rencent x pos of the size panel dropdown  animation..
    /// <summary>
    /// Index i holds the art for size i+1, so the four entries match the four size buttons and the
    /// meshes m[0]..m[3].
    /// </summary>
    private Texture2D[] ActiveSizebtn = new Texture2D[4];
    private Texture2D[] InactiveSizebtn = new Texture2D[4];
    private CustomUI UI;
	/// <summary>
	/// Resets every per-session flag and list, loads all textures, builds the panels and the color
	/// strip, and subscribes the button and Twitter handlers. Each enable adds handlers with +=, so
	/// OnDisable has to remove the same ones, or they would fire twice on the next visit.
	/// </summary>
	private void OnEnable()
	{
		// Cleared so the new drawing can be sent exactly once through Onsendbtn_click.
		onceUpload=false;
		isGamePlayReady=false;
		// Started by name. Nothing can be drawn until it finishes and sets isGamePlayReady,
		// because Ontaptodrawbtn_click checks that flag.
		StartCoroutine("StartRenderTexture");
		// Requested now so upload can show the interstitial after a successful send, if it has
		// loaded by then.
		AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
		currentshare=share.none;
        takeHiResShot=false;
        bombpurchase=false;
        Sendmsg=false;
        ShareScreenUI=new CustomUI();
        ShareScreenUI.temp=false;
        skin=(GUISkin)Resources.Load("Skin/Drawscreen");
        // The four label styles are read by position from the skin's custom styles, so that order
        // in the skin must not change.
        LabelStyle1=skin.customStyles[0];
        LabelStyle2=skin.customStyles[1];
        LabelStyle3=skin.customStyles[2];
        LabelStyle4=skin.customStyles[3];
		UI=new CustomUI();
		InputBox=new InputBoxUI();
		UI.buttonClick=false;
		DrawingEnable=false;
		ColorPanel=new DragablePanel();
		// The strip's touch area starts 80 layout units from the top, right under the notification
		// bar drawn in UpperMenu, and is 100 units tall.
		ColorPanel.TouchboundArea=new Rect(0,80*UI.ratio,Screen.width,100*UI.ratio);
		ColorPanel.thisDragablePanelType=DragablePanel.DragablePanelType.Horizontal;
		ColorPanel.dragSpeed=5;
		colors=new List<Color>();
		// Flattens every purchased pack into one color list, in purchase order. If an id is listed
		// twice its colors appear twice, and ids with no matching pack add nothing.
		for (int i=0; i<Global.colorPurchased.Count; i++)
		{
			List<BombPurchaseUI.colorpack> colorpacklistTemp=BombPurchaseUI.colorpacklist.FindAll(color => color.id == Global.colorPurchased[i]);
			for (int j=0; j<colorpacklistTemp.Count; j++)
			{
				for (int k=0; k<colorpacklistTemp[j].colors.Count; k++)
					colors.Add(colorpacklistTemp[j].colors[k]);
			}
		}
		LowerPanel=new UpdownPanel();
		LowerPanel.thisPanelMotiontype=UpdownPanel.PanelMotionType.DOWNUP;
		LowerPanel.dragInDirection=true;  //false = DOWN   true = UP
		LowerPanel.panelCurrentpos=0;
		LowerPanel.dragFrom=0;
		// 108 matches the height of the lower menu background drawn in LowerMenu.
		LowerPanel.dragTo=108;
		LowerPanel.TouchboundArea=new Rect(0,Screen.height-80*UI.ratio,Screen.width,80*UI.ratio);
		
		UpperPanel=new UpdownPanel();
		UpperPanel.thisPanelMotiontype=UpdownPanel.PanelMotionType.UPDOWN;
		UpperPanel.dragInDirection=true;
		UpperPanel.dragInRevDirection=false;
		UpperPanel.panelCurrentpos=0;
		// -177 is the full upper menu height: the 80-unit notification bar plus the 97-unit color
		// strip, which is why UpperMenu puts its bottom line at YPos 177.
		UpperPanel.dragFrom=-177;
		UpperPanel.dragTo=0;
		UpperPanel.TouchboundArea=new Rect(0,0,Screen.width,80*UI.ratio);
		TapToDraw=false;
        SizemenuXpos=10;
        Ystartpos=0;
        Xpos=0;
        notificationtext="You are drawing "+Global.currentWord.name+" for "+GameSelectionUI.currentPlayerData.PlayerName;
        if(GameSelectionUI.currentPlayerData.profilepic!=null)
            profilepic=GameSelectionUI.currentPlayerData.profilepic;
        else
            profilepic=(Texture2D)Resources.Load("GameSelection/profilepic");
        // Sizes run from 1 to 4 and are used as m[size-1], so 1 selects the first mesh.
        erasersize=pencilsize=1; //:) the current selected size... 
        // Shown as the number on the right of the notification bar.
        NoofNotification=GameSelectionUI.currentPlayerData.totalCounter;
        ActiveSizebtn=new Texture2D[4];  //:)This is the array for the highlited size btn..
        InactiveSizebtn=new Texture2D[4];   //:)This is the un highlited size btn..
        eraserEnable=UndoEnable=PencilEnable=false; //:) For pencil and erase dropdown animation
        SizemenuAnimation=false; //:) For size dropdown animation
        Linedrawing=false; //flag to tell if pencil or eraser is down...
        TaptodrawbtnHandler+=Ontaptodrawbtn_click;  //:)CallBack for the tap to draw btn
        sendbtnHandler+=Onsendbtn_click;//:)Callback for send btn
        CancelbtnHandler+=OnCancelbtn_click;//:)Callback for close btn
        notificationbtnHandler+=OnNotificationbtn_Click;//:)Callback for notification btn
        addbtnHandler+=OnAddbtn_Click; //:)Callback for  add btn
        Drawscreenlogo=(Texture2D)Resources.Load("Drawscreen/Drawscreenlogo");
        Drawscreenbg=(Texture2D)Resources.Load("Drawscreen/Drawscreenbg");
        belowmenubg=(Texture2D)Resources.Load("Drawscreen/belowmenubg");
        deleteactive=(Texture2D)Resources.Load("Drawscreen/deleteInactive");
        pencilactive=(Texture2D)Resources.Load("Drawscreen/pencilactive");
        pencilInactive=(Texture2D)Resources.Load("Drawscreen/pencilInactive");
        eraseractive=(Texture2D)Resources.Load("Drawscreen/rubberactive");
        eraserInactive=(Texture2D)Resources.Load("Drawscreen/rubberInactive");
        undoactive=(Texture2D)Resources.Load("Drawscreen/UndoInactive");
        sendbtn=(Texture2D)Resources.Load("Drawscreen/sendbtn");
        belowmenuline=(Texture2D)Resources.Load("Drawscreen/belowmenuline");
        Uppermenuline=(Texture2D)Resources.Load("Drawscreen/Uppermenuline");
        upperColorbg=(Texture2D)Resources.Load("Drawscreen/upperColorbg");
        addbtn=(Texture2D)Resources.Load("Drawscreen/addbtn");
        colorpicker=(Texture2D)Resources.Load("Drawscreen/colorpicker");
        notficationbg=(Texture2D)Resources.Load("Drawscreen/notficationbg");
        notificationnobg=(Texture2D)Resources.Load("Drawscreen/notificationnobg");
        saveNsharebg=(Texture2D)Resources.Load("Drawscreen/saveNsharebg");
        sareToFacebook=(Texture2D)Resources.Load("Drawscreen/sareToFacebook");
        shareTwitter=(Texture2D)Resources.Load("Drawscreen/shareTwitter");
        saveToRoll=(Texture2D)Resources.Load("Drawscreen/saveToRoll");
        colorpickerhover=(Texture2D)Resources.Load("Drawscreen/colorpickerhover");
        // A cached downloaded picture for this user replaces the fallback whenever its texture is
        // set.
        GameSelectionUI.TextureContainer tempContainer=GameSelectionUI.TexContainer.Find(t=>t.playerId==GameSelectionUI.currentPlayerData.userId);
        if(tempContainer.tex!=null)
            profilepic=tempContainer.tex;
        for (int i=0; i<ActiveSizebtn.Length; i++)
            ActiveSizebtn[i]=(Texture2D)Resources.Load("Drawscreen/"+(i+1)+"sizeactive");
        for (int i=0; i<InactiveSizebtn.Length; i++)
            InactiveSizebtn[i]=(Texture2D)Resources.Load("Drawscreen/"+(i+1)+"sizeInactive");
        closebtn=(Texture2D) Resources.Load("Drawscreen/closebtn");
        sufflebtn=(Texture2D)Resources.Load("Drawscreen/sufflebtn");
        Alert=new AlertUI();
        // These lists run in parallel: index i of arrays, pointsColor, pointsSize, pointsEraser
        // and pointsUndo all describe the same recorded action, and convertToJSON relies on that
        // alignment.
        currPoints=new List<Vector3>();
        drawnGm=new List<rendererStruct>();
        points=new List<point>();
        arrays=new List<List<point>>();
        pointsColor=new List<Color>();
        pointsSize=new List<int>();
        pointsEraser=new List<int>();
        pointsUndo=new List<int>();
        currColor=Color.black;
        currSize=1;
        zCounter=980;
        globalI=0;
        globalJ=0;
        recording=true;
        currJSON=String.Empty;
        id=0;
        totalCnt=0;
        senderWidth=480;
        senderHeight=800;
        Ymax=0;
        Ymin=0;
        // Counts consecutive undos since the last stroke began; LowerMenu hides the undo button
        // once it reaches 3.
        currentUndo=0;
        // These events are static, so leaving them subscribed would keep calling this component
        // after it is disabled; OnDisable removes them.
        TwitterManager.loginSucceededEvent+=loginDidSucceedEvent;
        TwitterManager.loginFailedEvent+=loginDidFailEvent;
        TwitterManager.requestDidFinishEvent+=requestSucceededEvent;
        TwitterManager.requestDidFailEvent+=requestFailedEvent;
	}
	#endregion
	#region Perspective Code
	//Intialise the Rendertexture of perspective plane so that we can track a frame for buffer
	private RenderTexture rt;
	private RenderTexture TempRenderTexture;
	/// <summary>
	/// Creates the screen-sized canvas rt and fills it with disablePlaneImg as a blank page, then
	/// attaches it as the camera target. Five more textures, each also blanked, are appended to
	/// backUp for the undo ring. The camera is detached while the canvas is rebuilt.
	/// </summary>
	private IEnumerator StartRenderTexture()
	{
        currActiveRenderTex=0;
        three_point=new List<Vector3> ();
        GamePlayCam.targetTexture=null;
		rt=new RenderTexture(Screen.width,Screen.height,0,RenderTextureFormat.Default);
		yield return rt.Create();
        Graphics.Blit(disablePlaneImg,rt);
		GamePlayCam.targetTexture=rt;
		for (int a=0; a<5; a++)
		{
			TempRenderTexture=new RenderTexture(Screen.width,Screen.height,0,RenderTextureFormat.Default);
			yield return TempRenderTexture.Create();
            Graphics.Blit(disablePlaneImg,TempRenderTexture);
			backUp.Add(TempRenderTexture);
		}
		// Only now may the player leave the splash, since strokes and undo need rt and the backups
		// to exist.
		isGamePlayReady=true;
	}

	/// <summary>
	/// Stamp meshes indexed by size minus one, so at least four are expected.
	/// </summary>
	public Mesh[] m;
	private bool isGamePlayReady;
	/// <summary>
	/// Handles the clear button. After one frame it blanks rt, copies the blank canvas into every
	/// backup slot so undo cannot bring old strokes back, and records a clear-all action.
	/// </summary>
	private IEnumerator startGameplay()
	{
		yield return 0;
		GamePlayCam.targetTexture=null;
		three_point=new List<Vector3> ();
        Graphics.Blit(disablePlaneImg,rt);
		GamePlayCam.targetTexture=rt;
		for (int a=0; a<backUp.Count; a++)
		{
            Graphics.Blit(rt,backUp[a]);
		}
		clearScreenByUser();
	}
    private Mesh mCurr;
	public Material mat;
	public Material matLine;
	public int currActiveRenderTex;
	/// <summary>
	/// Waits one frame so the camera has rendered the finished stroke into rt, then snapshots rt
	/// into the current slot, blanks the slot after it, and advances with wrap-around. Example with
	/// five slots and currActiveRenderTex 4: rt goes to slot 4, index 5 wraps to 0 and slot 0 is
	/// blanked, and the counter becomes 0.
	/// </summary>
	private IEnumerator getBackupRendertexture()
	{
		yield return 0;
        Graphics.Blit(rt,backUp[currActiveRenderTex]);
        int index=currActiveRenderTex+1;
        if(index>backUp.Count-1)
            index-=backUp.Count;
        Graphics.Blit(disablePlaneImg,backUp[index]);
		currActiveRenderTex=currActiveRenderTex+1;
		if(currActiveRenderTex>backUp.Count-1)
			currActiveRenderTex=0;
		// The stroke now lives only in rt's pixels, so the line and the control window are emptied
		// for the next stroke.
		GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(0);
		three_point.Clear();
	}
    /// <summary>
    /// Sliding window of up to four world-space control points for the Bezier curve. Index 0 is
    /// overwritten with the last sampled curve point so that consecutive segments join.
    /// </summary>
    private List<Vector3> three_point;
	
	/// <summary>
	/// Ring of canvas snapshots. currActiveRenderTex is the slot the next finished stroke is copied
	/// into, and the slot after it is kept blank.
	/// </summary>
	public List<RenderTexture> backUp;
	public bool onceUpload;
    public Texture2D disablePlaneImg;
    /// <summary>
    /// Last point sampled on the curve. It is where the next segment starts and where the
    /// stroke-end stamps are drawn.
    /// </summary>
    private Vector3 bezier_generated_point;
	#endregion
	
	#region Drawing code .
	public Camera GamePlayCam;
	private UpdownPanel LowerPanel;
	private UpdownPanel UpperPanel;
	private DragablePanel ColorPanel;
    private AlertUI Alert;
    private GUISkin skin;
    private GUIStyle LabelStyle1;
    private GUIStyle LabelStyle2;
    private GUIStyle LabelStyle3;
    private GUIStyle LabelStyle4;
    private InputBoxUI InputBox;
	/// <summary>
	/// Releases the panels and every render texture, restores the black background and records a
	/// clear-all action. It then removes exactly the handlers OnEnable added.
	/// </summary>
	private void OnDisable()
	{
		ColorPanel.Release();
		LowerPanel.Release();
		UpperPanel.Release();
		GamePlayCam.targetTexture=null;
		RenderTexture.active = null;
		GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(0);
		if(rt!=null)
			rt.Release();
		if(backUp!=null)
		{
			for (int i=0; i<backUp.Count; i++)
			{
				backUp[i].Release();
			}
			backUp.Clear();
		}
		Camera.main.backgroundColor=new Color(0,0,0);
		clearScreenByUser();
		TaptodrawbtnHandler-=Ontaptodrawbtn_click;
        sendbtnHandler-=Onsendbtn_click;
        CancelbtnHandler-=OnCancelbtn_click;
        notificationbtnHandler-=OnNotificationbtn_Click;
        addbtnHandler-=OnAddbtn_Click; 
		TwitterManager.loginSucceededEvent-=loginDidSucceedEvent;
		TwitterManager.loginFailedEvent-=loginDidFailEvent;
		TwitterManager.requestDidFinishEvent-=requestSucceededEvent;
		TwitterManager.requestDidFailEvent-=requestFailedEvent;
	}
	/// <summary>
	/// Sets the touch areas of both panels and the vertical band (Ymin, Ymax) in which a stroke may
	/// start, then runs the stroke state machine for the first touch.
	/// </summary>
	private void Update()
	{
		//:)Sets the touchbound for checking touch event in the panel...
		if(LowerPanel.dragInDirection==false)
		{
			// Touch y is measured in pixels from the bottom. With LowerPanel.dragInDirection
			// false, strokes may start above 60*ratio; otherwise above 140*ratio, which keeps the
			// taller lower touch area out of the canvas.
			Ymin=60*UI.ratio;
			LowerPanel.TouchboundArea=new Rect(0,Screen.height-80*UI.ratio,Screen.width,80*UI.ratio);
			LowerPanel.TapArea=new Rect(260*UI.ratio+UI.Xoffset,Screen.height-50*UI.ratio,200*UI.ratio,50*UI.ratio);
			print("LowerPanel.TapArea  "+LowerPanel.TapArea+" Screen Height "+Screen.height);
		}
		else
		{
			Ymin=140*UI.ratio;
			LowerPanel.TouchboundArea=new Rect(0,Screen.height-130*UI.ratio,Screen.width,130*UI.ratio);
			LowerPanel.TapArea=new Rect(260*UI.ratio+UI.Xoffset,Screen.height-130*UI.ratio,200*UI.ratio,50*UI.ratio);
		}
        
        if(UpperPanel.dragInDirection==false)
		{
			
			// Mirrors the lower case for the top: the band ends 60*ratio below the top edge, or
			// 224*ratio below it when UpperPanel.dragInDirection is true.
			Ymax=Screen.height-60*UI.ratio;
			UpperPanel.TouchboundArea=new Rect(0,0,Screen.width,80*UI.ratio);
			UpperPanel.TapArea=new Rect(260*UI.ratio+UI.Xoffset,10*UI.ratio,260*UI.ratio,50*UI.ratio);
		}
		else
		{
			Ymax=Screen.height-224*UI.ratio;
			UpperPanel.TouchboundArea=new Rect(0,0,Screen.width,204*UI.ratio);
			UpperPanel.TapArea=new Rect(260*UI.ratio+UI.Xoffset,150*UI.ratio,260*UI.ratio,50*UI.ratio);
		}
		///:)Detects if the user can start drawing..
		if (Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// A stroke starts only if the touch hit no button this frame, the splash has been
				// dismissed, y is strictly between Ymin and Ymax, no modal is open, and the header
				// menu is off.
				if(!UI.buttonClick&&TapToDraw)
				{
					if(Input.GetTouch(0).position.y<Ymax&&Input.GetTouch(0).position.y>Ymin&&!UI.disable&&!Camera.main.GetComponent<HeaderMenuUI>().enabled)
						DrawingEnable=true;
					else
						DrawingEnable=false;
				}else
					DrawingEnable=false;
				// Panel dragging is locked while drawing. It is unlocked only at the end of a
				// touch that did not draw.
				if(DrawingEnable)  //:) Blocks the other panel from draggin while the user is drawing..
				{
					UpperPanel.dragEnable=false;
					LowerPanel.dragEnable=false;
					ColorPanel.dragEnable=false;
				}
			}
		
			//:) On Line Draw  begin use MESH TO DRAW ON SCREEN..
			if(Input.GetTouch(0).phase == TouchPhase.Began && DrawingEnable==true)
			{
				// Starting a new stroke resets the undo counter and shows the undo button again.
				Linedrawing=true;
				currentUndo=0;
				UndoEnable=false;
				points=new List<point>();
				point p1=new point((int)Input.GetTouch(0).position.x,(int)Input.GetTouch(0).position.y);
				points.Add(p1);
				// The eraser uses the same stamp mesh as the pencil but paints white, with its own
				// size.
				mCurr=isEraser==1?m[erasersize-1]:m[pencilsize-1];
				currSize=isEraser==1?erasersize:pencilsize;
				mat.color=isEraser==1?Color.white:currColor;
				matLine.color=mat.color;
				GamePlayCam.transform.GetComponent<LineRenderer>().material=matLine;
				// The line width is 0.308 world units per size step, so size 4 gives about 1.23.
				GamePlayCam.transform.GetComponent<LineRenderer>().SetWidth(currSize*0.308f,currSize*0.308f);
				Vector3 Pos=GamePlayCam.ScreenToWorldPoint(Input.GetTouch(0).position);
				bezier_generated_point=new Vector3(Pos.x,Pos.y,0);
				three_point.Add (new Vector3 (Pos.x, Pos.y, 0));
				// Stamps a round dot at the start point on layer 9 so a tap without movement still
				// leaves a mark.
				Graphics.DrawMesh(mCurr,bezier_generated_point,Quaternion.Euler(new Vector3(-90f,0,0)),mat, 9);
			}else if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
			{
				if(DrawingEnable==true)
				{
					Vector3 Pos = GamePlayCam.ScreenToWorldPoint(Input.GetTouch(0).position);
					// Points closer than 0.005 world units to the last accepted one are ignored,
					// so a stationary finger does not fill the window with duplicates.
					if (three_point.Count == 0 || ( three_point.Count > 0 && Vector3.Distance (new Vector3(Pos.x,Pos.y,0), three_point [three_point.Count - 1]) > 0.005f))
					{ 
					 three_point.Add (new Vector3(Pos.x,Pos.y,0));

					 // Keeps only the latest four control points.
					 if (three_point.Count > 4)
					 {
					  three_point.RemoveAt (0);
					 }

					 if (three_point.Count == 4)
					 {

					  GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(0);

					  // Replacing the first control point with the previous segment's end makes
					  // the new segment start exactly where the last one stopped.
					  three_point[0] = bezier_generated_point;

					  Vector3 B = Vector3.zero;
								// The sampling step is 0.01/dist, so control points farther apart
								// get finer steps. For example, dist 0.5 gives a step of 0.02 and
								// about 17 samples for t from 0 to 0.32.
								float dist=Vector3.Distance(three_point[0],three_point[1]);
					  int count_line_points = 1;
								print("HERE I MA ASM<SMN,lasmdn Talrator");
								// When the first two points coincide, no segment is sampled and
								// only the stamp is drawn.
								if(dist>0)
								{
					  // Only the first third of the curve is drawn while moving. The rest is
					  // redrawn from the next window, and the full curve is drawn only at touch
					  // end.
					  for (float t = 0; t <= 0.33f; t += 0.01f/dist)
						 {
					   /* Cubic Bezier Curve */
					   B = (1f - t) * (1f - t) * (1f - t) * three_point [0] 
						+ 3f * (1f - t) * (1f - t) * t * three_point [1] 
						+ 3f * (1f - t) * t * t * three_point [2] 
						+ t * t * t * three_point [3];

						   bezier_generated_point = B;

						   // Raising the vertex count by one and writing at count-2 appends one
						   // vertex. On the first pass the count becomes 1 and the sample goes to
						   // index 0.
						   GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(count_line_points++);
						   GamePlayCam.transform.GetComponent<LineRenderer>().SetPosition(count_line_points - 2, B);
                           
                          }
                          // Stamps the segment end to round off the join with the next segment.
                          Graphics.DrawMesh(mCurr,bezier_generated_point,Quaternion.Euler(new Vector3(-90f,0,0)),mat, 9);
                          print ("End POINT 1"+points);
								}
					  // The screen point is recorded only when a full window produced a segment,
					  // so the saved path is sparser than the raw touches.
					  point p2=new point((int)Input.GetTouch(0).position.x,(int)Input.GetTouch(0).position.y);
					  points.Add(p2);
					 }
					}
				}
			}
			
			// Finishes the stroke. It adds the final point, draws the whole remaining curve,
			// snapshots the canvas, and appends the stroke to the parallel lists.
			if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
			{	
				if(DrawingEnable)
				{
					Vector3 Pos = GamePlayCam.ScreenToWorldPoint(Input.GetTouch(0).position);
					if (three_point.Count == 0 || ( three_point.Count > 0 && Vector3.Distance (new Vector3(Pos.x,Pos.y,0), three_point [three_point.Count - 1]) > 0.005f))
					{ 
						three_point.Add (new Vector3(Pos.x,Pos.y,0));
					}
					if (three_point.Count > 4)
					{
						three_point.RemoveAt (0);
					}

					
					print ("End POINT 2"+bezier_generated_point);
		    		// The window always holds at least the point added when the stroke began, so
		    		// index 0 exists here.
		    		three_point[0] = bezier_generated_point;
					Graphics.DrawMesh(mCurr,bezier_generated_point,Quaternion.Euler(new Vector3(-90f,0,0)),mat, 9);
					GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(0);
					if (three_point.Count == 4)
					{
						int count_line_points = 1;
						Vector3 B = Vector3.zero;
						// The closing curve is sampled over the full range in steps of 0.05,
						// giving about 21 vertices.
						for (float t = 0; t <= 1f; t += 0.05f/*a little bit of smoothness*/)
						{
							/* Cubic Bezier Curve */
							B = (1f - t) * (1f - t) * (1f - t) * three_point [0] 
								+ 3f * (1f - t) * (1f - t) * t * three_point [1] 
								+ 3f * (1f - t) * t * t * three_point [2] 
								+ t * t * t * three_point [3];
							bezier_generated_point = B;
							GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(count_line_points++);
							GamePlayCam.transform.GetComponent<LineRenderer>().SetPosition(count_line_points - 2, B);
						}
					} 
					else if (three_point.Count == 3)
					{
						int count_line_points = 1;
						Vector3 B = Vector3.zero;
						for (float t = 0; t <= 1.0f; t += 0.05f /*a little bit of smoothness*/)
						{
							B = (1f - t) * (1f - t) *  three_point [0] + 2f * (1f - t) * t * three_point [1]  + t * t * three_point [2];
							bezier_generated_point = B;
							GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(count_line_points++);
							GamePlayCam.transform.GetComponent<LineRenderer>().SetPosition(count_line_points - 2, B);
						}
					}
					else if (three_point.Count == 2)
					{
						int count_line_points = 1;
						Vector3 B = Vector3.zero;
						for (float t = 0; t <= 1.0f; t += 0.05f/*a little bit of smoothness*/)
						{
							B = (1f - t) *  three_point [0] + t  * three_point [1];
							bezier_generated_point = B;
							GamePlayCam.transform.GetComponent<LineRenderer>().SetVertexCount(count_line_points++);
							GamePlayCam.transform.GetComponent<LineRenderer>().SetPosition(count_line_points - 2, B);
						}
					}
					Graphics.DrawMesh(mCurr,bezier_generated_point,Quaternion.Euler(new Vector3(-90f,0,0)),mat, 9);
					StartCoroutine(getBackupRendertexture());
					point p2=new point((int)Input.GetTouch(0).position.x,(int)Input.GetTouch(0).position.y);
					points.Add(p2);
					// The eraser is stored as white plus eraser flag 1, and undo code 0 marks a
					// stroke entry.
					pointsColor.Add(isEraser==1?Color.white:currColor);
					pointsSize.Add(currSize);
					pointsEraser.Add(isEraser);
					pointsUndo.Add(0);
					arrays.Add(points);
					Linedrawing=false;
				}else{
					UpperPanel.dragEnable=true;
					LowerPanel.dragEnable=true;
					ColorPanel.dragEnable=true;
					DrawingEnable=true;
				}
			}
		}
	}
	//The already drawn positions..
	private List<point> points;
    private List<List<point>> arrays;
    private List<Color> pointsColor;
    private List<int> pointsSize;
    private List<rendererStruct> drawnGm;//Stores all the struct of Gameobject geneareted..
    public GameObject rendererGmPrefab;
    public GameObject sphere;
    private GameObject rendererGm;
    private GameObject sphereGm;
    private GameObject sphereGmFirst;
    private List<int> pointsEraser;
    private List<int> pointsUndo;
    private float zCounter;
    private float currentUndo;
    //painting purpose only..
    private List<Vector3> currPoints;
    private List<Vector3> gizmos;
    private LineRenderer lineRenderer;
    private Color currColor;
    //PointsEnd
    private int pencilsize;
    private int erasersize;
    private int currSize;
    private int isEraser;
	//Reset and draw all part
	private bool recording;
	private bool recordingPlayedLast;
	private bool DrawingEnable;
	private bool Linedrawing;
	private int globalI;
	private int globalJ;
    private JSONNode currJSON;
    private int id;
    private int totalCnt;
    private bool TapToDraw;
    private bool eraserEnable;
    private bool UndoEnable;
    private bool PencilEnable;
    private bool SizemenuAnimation;
    public struct rendererStruct
    {
        public GameObject linePrefab;
        public GameObject startSphere;
        public GameObject endSphere;
    }
    /// <summary>
    /// A touch position in whole screen pixels, with y counted from the bottom as Input reports it.
    /// These values are sent as is together with the screen resolution.
    /// </summary>
    public struct point
    {
        public int x;
        public int y;
        public point(int no1, int no2)
        {
            x=no1;
            y=no2;
        }
    }
	#endregion
	#region UIINTERFACE
	//:) All the UI Code still as it is...
    private float YPos;
    private float SizemenuAnimationStartTime;
    private float Ystartpos;
    private float Xpos;
    private float Ymin;
    private float Ymax;
    private bool Sendmsg;
    public static bool bombpurchase;
    private int NoofNotification;
    [HideInInspector]
    public string notificationtext;
    //:)Textures
    private Texture2D Drawscreenlogo;
    private Texture2D Drawscreenbg;
    private Texture2D belowmenubg;
    private Texture2D sendbtn;
    private Texture2D belowmenuline;
    private Texture2D Uppermenuline;
    private Texture2D upperColorbg;
    private Texture2D addbtn;
    private Texture2D colorpicker;
    private Texture2D colorpickerhover;
    private Texture2D notficationbg;
    private Texture2D notificationnobg;
    private Texture2D deleteactive;
    private Texture2D pencilactive;
    private Texture2D pencilInactive;
    private Texture2D eraseractive;
    private Texture2D eraserInactive;
    private Texture2D undoactive;
    private Texture2D profilepic;
    private Texture2D closebtn;
    private Texture2D sufflebtn;
    private Texture2D saveNsharebg;
    private Texture2D sareToFacebook;
    private Texture2D shareTwitter;
    private Texture2D saveToRoll;
    private List<Color> colors;//List of colors the users has purhased with which he can draw..
    private int senderWidth;
    private int senderHeight;
    public event CustomUI.ButtonHandler TaptodrawbtnHandler;
    public event CustomUI.ButtonHandler sendbtnHandler;
    public event CustomUI.ButtonHandler CancelbtnHandler;
    public event CustomUI.ButtonHandler notificationbtnHandler;
    public event CustomUI.ButtonHandler addbtnHandler;
    /// <summary>
    /// Hides this screen and stops GamePlayCam while the purchase screen is open. Otherwise it
    /// draws either the splash or the canvas with both sliding menus, and any alert, input box or
    /// share panel on top.
    /// </summary>
    void OnGUI()
    {
        GamePlayCam.enabled=!bombpurchase;
        if(!bombpurchase)
        {
            UI.SetMatrix();
            // Any modal or loading overlay disables the buttons and freezes all three panels.
            if(Global.LoadingEnable||Alert.Enable||InputBox.Enable)
            {
                UI.disable=true;
                UpperPanel.dragEnable=false;
                LowerPanel.dragEnable=false;
                ColorPanel.dragEnable=false;
            }
            else
                UI.disable=false;
            if(InputBox.Enable)
                ShareScreenUI.disable=true;
            else
                ShareScreenUI.disable=takeHiResShot;
            ShareScreenUI.HoverStatus();
            UI.HoverStatus();
            if(!TapToDraw)
            {
                // An invisible full-screen button: any tap on the splash calls the tap-to-draw
                // handler.
                UI.Button(new Rect((0-UI.Xoffset)/UI.ratio,0,Screen.width/UI.ratio,Screen.height/UI.ratio),String.Empty,TaptodrawbtnHandler,true);
                UI.DrawTexture(new Rect((0-UI.Xoffset)/UI.ratio,0,Screen.width/UI.ratio,Screen.height/UI.ratio),Drawscreenbg);
                UI.DrawTexture(new Rect(66.5f,400,587,746),Drawscreenlogo);
                UI.Label(new Rect(260,285,200,60),"TAP TO DRAW!",LabelStyle1);
            }else
            {
                // Screen sizes are divided by UI.ratio throughout to turn pixels into the layout
                // units used after SetMatrix.
                if(rt)
                    GUI.DrawTexture(new Rect(0,0,Screen.width/UI.ratio,Screen.height/UI.ratio),rt);
                UpperPanel.AfterDrag();
                UpperPanel.Begin(new Rect(0,0,Screen.width/UI.ratio,Screen.height/UI.ratio));
                UpperMenu();
                UpperPanel.End();
                LowerPanel.AfterDrag();
                // If the lower panel starts dragging while the size menu is open, the menu is
                // closed and its retract animation starts.
                if(LowerPanel.dragStart && SizemenuAnimation)
                {
                    SizemenuAnimationStartTime=Time.time;
                    SizemenuAnimation=false;
                    PencilEnable=eraserEnable=false;
                }
                LowerPanel.Begin(new Rect(0,0,Screen.width/UI.ratio,Screen.height/UI.ratio));
                LowerMenu();
                Sizemenu ();
                LowerPanel.End();
                // Escape, which Android's back key also produces, acts like the close button.
                if(!UI.disable&&Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
                {
                    CancelbtnHandler();
                    return;
                }
                if(Alert.Enable)
                {
                    Alert.Rendrer();
                    // After a successful send, the share panel is drawn together with the alert.
                    if(Sendmsg)
                        ShareScreen();
                }
                if(InputBox.Enable)
                    InputBox.Rendrer();
            }
        }
    }
    //:)Lower Menu
    void LowerMenu()
    {
        YPos=Screen.height-162*UI.ratio;
        // Only this second value is used: the line sits 135*ratio above the bottom, and the
        // 108-unit bar is drawn below it.
        YPos=Screen.height-135*UI.ratio;
        UI.DrawTexture(new Rect((1-UI.Xoffset)/UI.ratio,YPos/UI.ratio,(Screen.width-1)/UI.ratio,27),belowmenuline);
        YPos=Screen.height-108*UI.ratio;
        UI.DrawTexture(new Rect((1-UI.Xoffset)/UI.ratio,YPos/UI.ratio,(Screen.width-1)/UI.ratio,108),belowmenubg);
        if(UI.Button(new Rect(10,YPos/UI.ratio+13,124,81),String.Empty,GUIStyle.none))
        {
            SizemenuAnimationStartTime=Time.time;
            PencilEnable=true;
            // The size column moves to the pencil only when the menu opens, so a closing menu
            // retracts from wherever it was.
            SizemenuAnimation=!SizemenuAnimation;
            eraserEnable=false;
            if(SizemenuAnimation)
                SizemenuXpos=10;
            // The pencil button always switches drawing back to color.
            isEraser=0;
        }
        GUI.color=UI.backupcolor;
        UI.DrawTexture(new Rect(10,YPos/UI.ratio+13,124,81),PencilEnable?pencilactive:pencilInactive);
        if(UI.Button(new Rect(154,YPos/UI.ratio+13,124,81),String.Empty,GUIStyle.none))
        {
            SizemenuAnimationStartTime=Time.time;
            eraserEnable=true;
            SizemenuAnimation=!SizemenuAnimation;
            if(SizemenuAnimation)
                SizemenuXpos=154;
            PencilEnable=false;
            isEraser=1;
        }
        GUI.color=UI.backupcolor;
        UI.DrawTexture(new Rect(154,YPos/UI.ratio+13,124,81),eraserEnable?eraseractive:eraserInactive);
        GUI.color=UI.backupcolor;
        UI.Button(new Rect(308,YPos/UI.ratio+1,105,105),sendbtn,GUIStyle.none,sendbtnHandler);
        // The undo button stops reacting once currentUndo reaches 3, because the ring of five
        // snapshots can only go back a few steps; its texture is still drawn.
        if(!UndoEnable && UI.Button(new Rect(443,YPos/UI.ratio+13,124,81),String.Empty,GUIStyle.none))
        {
            if(PencilEnable || eraserEnable)
            {
                if(SizemenuAnimation)
                    SizemenuAnimationStartTime=Time.time;
            }
            currentUndo++;
            if(currentUndo>=3)
                UndoEnable=true;
            SizemenuAnimation=false;
            undo();
        }
        UI.DrawTexture(new Rect(443,YPos/UI.ratio+13,124,81),undoactive);
        if(UI.Button(new Rect(587,YPos/UI.ratio+13,124,81),String.Empty,GUIStyle.none))
        {
            if(PencilEnable ||eraserEnable)
            {
                if(SizemenuAnimation)
                    SizemenuAnimationStartTime=Time.time;
            }
            SizemenuAnimation=false;
            isEraser=0; 
            // Starts the clear-all coroutine one frame later.
            StartCoroutine(startGameplay());
        }
        UI.DrawTexture(new Rect(587,YPos/UI.ratio+13,124,81),deleteactive);
    }
    //:)Size menu 
    void Sizemenu()
    {
        Ystartpos=YPos-50*UI.ratio;
        YPos-=81*UI.ratio;
        for (int sizeBtn=0; sizeBtn<4; sizeBtn++)
        {
            Texture2D tempInactive=InactiveSizebtn[sizeBtn];
            if(pencilsize==(sizeBtn+1) && PencilEnable&&SizemenuXpos==10)
                tempInactive=ActiveSizebtn[sizeBtn];
            else if(erasersize==(sizeBtn+1) && eraserEnable && SizemenuXpos == 154)
                tempInactive=ActiveSizebtn[sizeBtn];
            if(SizemenuAnimation)
            {
                // Lerp clamps its factor, so after 0.1 s button i stays 95 units above the one
                // below it.
                if(UI.Button(new Rect(SizemenuXpos,Mathf.Lerp(Ystartpos/UI.ratio,(YPos/UI.ratio-95*sizeBtn),(Time.time-SizemenuAnimationStartTime)/0.1f),124,81),String.Empty))
                {
                    if(SizemenuXpos == 10)
                        pencilsize=sizeBtn+1;
                    else
                        erasersize=sizeBtn+1;
                    SizemenuAnimationStartTime=Time.time;
                    SizemenuAnimation=false;
                }
                UI.DrawTexture(new Rect(SizemenuXpos,Mathf.Lerp(Ystartpos/UI.ratio,(YPos/UI.ratio-95*sizeBtn),(Time.time-SizemenuAnimationStartTime)/0.1f),124,81),tempInactive);
                
            }else if(Time.time-SizemenuAnimationStartTime<=0.25f)
            {
                // During the retract the buttons are drawn as buttons, but taps on them do
                // nothing.
                if(UI.Button(new Rect(SizemenuXpos,Mathf.Lerp((YPos/UI.ratio-95*sizeBtn),(Ystartpos/UI.ratio),(Time.time-SizemenuAnimationStartTime)/0.25f),124,81),String.Empty))
                {
                }
                UI.DrawTexture(new Rect(SizemenuXpos,Mathf.Lerp((YPos/UI.ratio-95*sizeBtn),Ystartpos/UI.ratio,(Time.time-SizemenuAnimationStartTime)/0.25f),124,81),tempInactive);
                GUI.color=UI.backupcolor;
            }else if(PencilEnable && SizemenuXpos == 154)
            {
                SizemenuXpos=10;
                SizemenuAnimationStartTime=Time.time;
                SizemenuAnimation=true;
            }else if(eraserEnable && SizemenuXpos == 10)
            {
                SizemenuXpos=154;
                SizemenuAnimationStartTime=Time.time;
                SizemenuAnimation=true;
            }
        }
    }
    //:)Draws the top menu...
    void UpperMenu()
    {
        ColorPanel.AfterDrag();
        YPos=0;
        UI.DrawTexture(new Rect(1-UI.Xoffset/UI.ratio,YPos,(Screen.width)/UI.ratio-1,80),notficationbg);
        UI.DrawTexture(new Rect(10-UI.Xoffset/UI.ratio,YPos+5,70,70),profilepic);
        UI.Label(new Rect(90-UI.Xoffset/UI.ratio,YPos+10,(Screen.width)/UI.ratio-200,80),notificationtext,LabelStyle2);
        UI.DrawTexture(new Rect((Screen.width-UI.Xoffset)/UI.ratio-124,YPos,125,80),notificationnobg);
        UI.Label(new Rect((Screen.width-UI.Xoffset)/UI.ratio-124,YPos,125,80),NoofNotification.ToString(),LabelStyle3);
        YPos=80;
        UI.DrawTexture(new Rect(1-UI.Xoffset/UI.ratio,YPos,(Screen.width)/UI.ratio-1,97),upperColorbg);
        UI.Button(new Rect((Screen.width-UI.Xoffset)/UI.ratio-83,YPos,84,97),String.Empty,GUIStyle.none,true,addbtnHandler);
        ColorPanel.Begin(new Rect((0-UI.Xoffset)/UI.ratio,YPos+2,10000,97));
        Xpos=0;
        for (int a=0; a<colors.Count; a++)
        {
            // Only swatches between 200 units left of the screen and the right edge are drawn or
            // clickable, but Xpos still advances for every color so the strip width stays correct.
            if(Xpos+ColorPanel.PanelCurrentPos>=-200 && Xpos+ColorPanel.PanelCurrentPos<=Screen.width/UI.ratio)
            {
                if(UI.Button(new Rect((0-UI.Xoffset)/UI.ratio+a*50,3,29,86),String.Empty,GUIStyle.none))
                {
                    // Choosing a color also switches drawing back from eraser to color.
                    currColor=colors[a];
                    isEraser=0;
                }
                GUI.color=colors[a];
                UI.DrawTexture(new Rect((0-UI.Xoffset)/UI.ratio+a*50,3,29,86),colorpicker);
                GUI.color=UI.backupcolor;
                if(currColor==colors[a])
                    UI.DrawTexture(new Rect((0-UI.Xoffset)/UI.ratio+a*50,3,29,86),colorpickerhover);
            }
            
            Xpos+=50;
        }
        // Sets how far the strip may scroll. For example, 30 colors give Xpos 1500; with
        // Screen.width/UI.ratio at 720, the limit is 1500+84-720 = 864.
        Rect PanelSize=new Rect(Xpos+84-Screen.width/UI.ratio,0,1200,200000);
        ColorPanel.PanelSize=PanelSize.xMin;
        ColorPanel.End();
        // Drawn after the strip so the add button image lies on top of the swatches, while the
        // earlier invisible button carries the handler.
        UI.Button(new Rect((Screen.width-UI.Xoffset)/UI.ratio-83,YPos,84,97),addbtn,GUIStyle.none);
        YPos=177;
        UI.DrawTexture(new Rect((1-UI.Xoffset)/UI.ratio,YPos,(Screen.width-1)/UI.ratio,27),Uppermenuline);
        UI.Button(new Rect((Screen.width-UI.Xoffset)/UI.ratio-60,195,60,60),String.Empty,CancelbtnHandler);
        UI.DrawTexture(new Rect((Screen.width-UI.Xoffset)/UI.ratio-60,195,45,45),closebtn);
        GUI.color=UI.backupcolor;
    }
    // Button Call Backs
    void Ontaptodrawbtn_click()
    {
        if(isGamePlayReady)
        {
            TapToDraw=true;
            Camera.main.backgroundColor=new Color(1,1,1,1);
        }
    }
    /// <summary>
    /// Asks for an optional message. On OK, onceUpload blocks a second upload while one is running
    /// or has succeeded.
    /// </summary>
    void Onsendbtn_click()
    {
        InputBox.Intialise("Send Message",String.Empty,"Enter Message",
                           new CustomUI.ButtonHandler(()=>{
            if(!onceUpload)
            {
                onceUpload=true;
                StartCoroutine("upload");
            }
        }),InputBoxUI.InputBoxtype.OkCancel);
    }
    /// <summary>
    /// After confirmation it returns to the game selection screen and disables this component,
    /// which runs OnDisable.
    /// </summary>
    void OnCancelbtn_click()
    {
        Alert.Intialise("Are you sure ?\nDo you want to quit game ?",AlertUI.AlertType.YesCancel,
                        new CustomUI.ButtonHandler(()=>{
            Global.Disableother();
            Camera.main.GetComponent<GameSelectionUI>().enabled=true;
            enabled=false;
        }));
    }
    string textFieldString;
    void OnNotificationbtn_Click()
    {
        //Notification Call Back
        
    }
    /// <summary>
    /// Opens the purchase screen and pushes this screen's name on the header menu stack. Setting
    /// bombpurchase hides this screen in OnGUI.
    /// </summary>
    void OnAddbtn_Click()
    {
        print("here");
        HeaderMenuUI.currentselectedMenu=HeaderMenuUI.selectedMenu.bombpurchase;
        Camera.main.GetComponent<BombPurchaseUI>().enabled=true;
        Camera.main.backgroundColor=new Color(0,0,0,0);
        HeaderMenuUI.Menustack.Add("DrawscreenUI");
        bombpurchase=true;
    }
    #endregion
	#region Line drawing* && clean object
	/// <summary>
	/// Records a clear-all action (undo code 1) with placeholder entries in the other lists,
	/// including a single zero point, so every list keeps the same length.
	/// </summary>
	private void clearScreenByUser()
	{
		pointsUndo.Add(1);
		pointsColor.Add(Color.white);
		pointsEraser.Add(0);
		pointsSize.Add(0);
		points=new List<point>();
		points.Add(new point());
		arrays.Add(points);
	}

// This method all the variable back to there default value..
	private void clearBeforeNewDrawing()
	{
		// All parallel lists are emptied together so their indexes stay aligned.
		arrays.Clear();
		points.Clear();
		pointsColor.Clear();
		pointsEraser.Clear();
		pointsSize.Clear();
		pointsUndo.Clear();
		recordingPlayedLast=false;
	}
    /// <summary>
    /// Builds the upload JSON. mainArray[i] mirrors action i: a stroke gets its color channels,
    /// eraser flag, width and point list, while clear-all and undo entries get only the flags
    /// clearAll and undo. All values are written as strings.
    /// </summary>
    void convertToJSON()
    {
        print("word coins is "+Global.currentWord.coins);
        totalCnt=0;
        string pattern="{\"bPattern\"}";
        JSONNode N=JSONNode.Parse(pattern);
        print(pointsUndo.Count+" c "+arrays.Count);
        for (int i=0; i<arrays.Count; i++)
        {
            // Codes 0, 1 and 2 mean stroke, clear all and undo, matching what Update,
            // clearScreenByUser and undo append.
            if(pointsUndo[i]==0)
            {
                N["mainArray"][i]["color"]["a"]=(pointsColor[i].a+string.Empty);
                N["mainArray"][i]["color"]["b"]=(pointsColor[i].b+string.Empty);
                N["mainArray"][i]["color"]["g"]=(pointsColor[i].g+string.Empty);
                N["mainArray"][i]["color"]["r"]=(pointsColor[i].r+string.Empty);
                N["mainArray"][i]["eraser"]=pointsEraser[i].ToString();
                N["mainArray"][i]["lineWidth"]=pointsSize[i].ToString();
                for (int j=0; j<arrays[i].Count; j++)
                {
                    N["mainArray"][i]["points"][j]["x"]=arrays[i][j].x.ToString();
                    N["mainArray"][i]["points"][j]["y"]=arrays[i][j].y.ToString();
                    // totalCnt ends as the number of points over all strokes.
                    totalCnt++;
                    
                }
            }else if(pointsUndo[i]==1)
            {
                int val=1;
                N["mainArray"][i]["clearAll"]=val.ToString();
                val=0;
                N["mainArray"][i]["undo"]=val.ToString();
            }else if(pointsUndo[i]==2)
            {
                int val=0;
                N["mainArray"][i]["clearAll"]=val.ToString();
                val=1;
                N["mainArray"][i]["undo"]=val.ToString();
            }
        }
        // The drawing device's pixel size and dpi are sent because the points are raw pixel
        // coordinates.
        N["resolution"]["width"]=Screen.width.ToString();
        N["resolution"]["height"]=Screen.height.ToString();
        N["resolution"]["dpi"]=Screen.dpi.ToString();
        N["resolution"]["android"]="1";
        N["wordDrawn"]=Global.currentWord.name;
        N["wordCoins"]=Global.currentWord.coins.ToString();
        // The message is left empty when the user kept the input box's default text.
        N["msg"]=InputBox.InputText==InputBox.InputDefaultText?String.Empty:InputBox.InputText;
        currJSON=N;
        print(N["mainArray"].Count);
    }
    /// <summary>
    /// Sends the drawing once. onceUpload is cleared again only when the user dismisses a
    /// failure alert (a network error or an answer without success).
    /// </summary>
    IEnumerator upload()
    {
        Global.LoadingEnable=true;
        Global.Loadingtxt="Sending...";
        convertToJSON();
        print("upload here"+currJSON);
        // The drawing is posted as form fields, with the JSON in bPattern2 and the stored coin and
        // bomb counts.
        string url=Global.serverName+"/ws/?c=play&func=senddrawing";
        WWWForm form=new WWWForm();		
        form.AddField("iPlayID",Global.currPlayID);
        form.AddField("bPattern2",currJSON.ToString());	
        form.AddField("iWordID",Global.currentWord.iWordID);
        form.AddField("iCoins",PlayerPrefs.GetInt("UserCoins"));
        form.AddField("iBombs",PlayerPrefs.GetInt("UserBombs"));
        print("uploading "+currJSON.ToString());
        WWW w=new WWW(url,form);
        yield return w;
        print("Response "+w.text);
        currJSON=null;
        if(w.error!=null)
        {
            Alert.Intialise("Sending Failed..Try Again.",AlertUI.AlertType.Ok,new CustomUI.ButtonHandler(()=>{
                onceUpload=false;
            }));
        }else{
            // The response is parsed on a worker thread while the coroutine checks a lock-guarded
            // flag once per frame, so the parse does not block a frame.
            string data=w.text;
            object lockHandle = new object();
            bool done=false;
            JSONNode N=null;
            System.Threading.Thread myThread=new System.Threading.Thread(()=>{
                N=JSONNode.Parse(data);
                lock(lockHandle)
                {
                    done=true;
                }
            });
            myThread.Start();
            while(true)
            {
                yield return null;
                lock(lockHandle)
                {
                    if(done)
                        break;
                }
            }
            // A missing parse result becomes an empty string, which contains no "1" and so counts
            // as a failure.
            string success=N==null?string.Empty:N["success"].ToString();
            if(success!=null && !success.Contains("1"))
            {
                Alert.Intialise("Sending Failed..Try Again.",AlertUI.AlertType.Ok,new CustomUI.ButtonHandler(()=>{
                    onceUpload=false;
                }));
            }else{
                print("before "+GameSelectionUI.yourTurnPlayerData.Count);
                // On success, the opponent is moved from the your-turn list to the front of the
                // their-turn list with the current UTC time, keeping the profile picture of the
                // matched entry.
                GameSelectionUI.PlayerData pTemp=GameSelectionUI.yourTurnPlayerData.Find(p=>p.PlayerName==GameSelectionUI.currentPlayerData.PlayerName);
                GameSelectionUI.yourTurnPlayerData.Remove(pTemp);
                print("after "+GameSelectionUI.yourTurnPlayerData.Count);
                GameSelectionUI.currentPlayerData.time=GameSelectionUI.UnixTimestampFromDateTime(DateTime.Now.ToUniversalTime());
                GameSelectionUI.currentPlayerData.profilepic=pTemp.profilepic;
                GameSelectionUI.theirTurnPlayerData.Insert(0,GameSelectionUI.currentPlayerData);
                // Shows the share panel together with the "Drawing Sent" alert.
                Sendmsg=true;
                if(AdMobAndroid.isInterstitalReady())
                    AdMobAndroid.displayInterstital();
                Alert.Intialise("Drawing Sent.",AlertUI.AlertType.Ok,new CustomUI.ButtonHandler(()=>{
                    Global.Disableother();
                    Camera.main.GetComponent<GameSelectionUI>().enabled=true;
                }));
            }
        }
        // Runs on every path, so the loading overlay is removed whether the send failed or
        // succeeded.
        Global.LoadingEnable=false;
    }
    #endregion
    #region UNDO
    /// <summary>
    /// Restores the snapshot two slots back, because the slot just before currActiveRenderTex holds
    /// the canvas after the latest stroke. It then blanks that slot and steps back with
    /// wrap-around. Example with five slots and currActiveRenderTex 2: slot 0 goes into rt, slot 1
    /// is blanked, and the counter becomes 1.
    /// </summary>
    public void undo()
    {
        int indexTexture=currActiveRenderTex-2;
        if(indexTexture<0)
            indexTexture+=backUp.Count;
        Graphics.Blit(backUp[indexTexture],rt);
        indexTexture=currActiveRenderTex-1;
        if(indexTexture<0)
            indexTexture+=backUp.Count;
        Graphics.Blit(disablePlaneImg,backUp[indexTexture]);
        currActiveRenderTex=currActiveRenderTex-1; 
        if(currActiveRenderTex<0)
            currActiveRenderTex=backUp.Count-1;
        
        // Records the undo (code 2) with placeholders so the server can replay it in order.
        pointsUndo.Add(2);
        pointsColor.Add(Color.white);
        pointsEraser.Add(0);
        pointsSize.Add(0);
        points=new List<point>();
        points.Add(new point());
        arrays.Add(points);
    }
    #endregion
    #region ShareScreen
    private CustomUI ShareScreenUI;
    
    public enum share
    {
        none,
        FB,
        Twitter,
        Save
    }
    public share currentshare;
    bool takeHiResShot;
    /// <summary>
    /// Draws the 200-unit share bar at the bottom with Facebook, Twitter and save buttons. Each
    /// button only sets currentshare and asks for a screenshot, after a login when one is needed.
    /// </summary>
    void ShareScreen()
    {
        ShareScreenUI.SetMatrix();	
        float tempYpos=Screen.height/UI.ratio-200;
        ShareScreenUI.DrawTexture(new Rect(0-UI.Xoffset/UI.ratio,tempYpos,Screen.width/UI.ratio,200),saveNsharebg);  
        ShareScreenUI.Label(new Rect(100,tempYpos+20,225,40),"Share It.",LabelStyle4);
        ShareScreenUI.Button(new Rect(100,tempYpos+70,95,95),sareToFacebook,GUIStyle.none,()=>{ 	
            ShareScreenUI.disable=true;
            currentshare=share.FB;
            if(FB.IsLoggedIn)
            {
                takeHiResShot=true;
            }
            else
            {
                // The login callback requests the screenshot whatever the login result.
                FBLogin();
            }
        });
        ShareScreenUI.Button(new Rect(230,tempYpos+70,95,95),shareTwitter,GUIStyle.none,()=>{
            ShareScreenUI.disable=true;
            currentshare=share.Twitter;
            if(TwitterAndroid.isLoggedIn())
            {
                takeHiResShot=true;
            }
            else
            {
                // Hides the alert and shows loading until a Twitter login event arrives.
                Alert.Enable=false;
                Global.LoadingEnable=true;
                Global.Loadingtxt="Processing...";
                TwitterAndroid.showLoginDialog();            
            }
        });
        ShareScreenUI.Label(new Rect(510,tempYpos+20,160,40),"Save It.",LabelStyle4);
        ShareScreenUI.Button(new Rect(525,tempYpos+70,95,95),saveToRoll,GUIStyle.none,()=>{ 
            currentshare=share.Save;
            takeHiResShot=true;
        });
    }
    /// <summary>
    /// Example: if "/mnt/sdcard/" exists and the word is "cat", the name is
    /// "/mnt/sdcard/AdultDrawcat.png". The same word overwrites the earlier file.
    /// </summary>
    public static string ScreenShotName()
    {
        return string.Format("{0}" + "AdultDraw" + "{1}.png", 
            SetDataPath(),
            Global.currentWord.name.ToString());
    }
    //Retriving SD Card
    #region SDCardFetch
    static string[] sdcardPaths = { "/mnt/sdcard", "/mnt/sd", "/sdcard", "/sd" };
    /// <summary>
    /// Unity calls this after a camera renders when the script sits on that camera. The flag is
    /// cleared here so each request takes exactly one screenshot.
    /// </summary>
    void OnPostRender() {
        if (takeHiResShot) {
            StartCoroutine(TakeScreenshot());
            takeHiResShot = false;
        }
    }
    static string SetDataPath()
    {
        string path = string.Empty;
        // Returns the first listed card folder that exists, with a trailing separator; otherwise
        // the app's persistent data folder, also with a trailing separator.
        foreach (string sdcardPath in sdcardPaths)
        {
            path = string.Format("{0}{1}", sdcardPath, Path.AltDirectorySeparatorChar);
            if (Directory.Exists(path))			// a valid path has been found!
                return path;
        }
        return Application.persistentDataPath + Path.AltDirectorySeparatorChar;
    }
    /// <summary>
    /// Waits for the end of the frame, copies rt (only the canvas, without menus) into a PNG,
    /// destroys rt, and then saves, posts to Facebook or posts to Twitter according to
    /// currentshare.
    /// </summary>
    IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();
        // create the texture
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels reads from the active render texture, so rt is made active before the read.
        RenderTexture.active=rt;
        //read screen contents into the texture
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        GamePlayCam.targetTexture=null;
        RenderTexture.active=null;
        // The canvas is gone after this, and each share branch below leaves the screen once it is
        // done.
        Destroy(rt);
        byte[] bytes=screenShot.EncodeToPNG();
        if(currentshare==share.Save)
        {
            string filename = ScreenShotName();
            File.WriteAllBytes(filename,bytes);
            
            Debug.Log(string.Format("Took screenshot to: {0}", filename));
            Global.Disableother();
            Camera.main.GetComponent<GameSelectionUI>().enabled=true;
            clearScreenByUser();
            enabled=false;
        }else if(currentshare==share.FB)
        {
            Alert.Enable=false;
            Global.Loadingtxt="Uploading Image On Facebook";
            Global.LoadingEnable=true;
            WWWForm form=new WWWForm();
            // The form field name carries the caption text, and the image is attached under a
            // fixed file name.
            form.AddBinaryData("I just drew a naughty picture on Adult-Draw",bytes,"AdultDraw.png");
            // The callback ignores the result and returns to game selection whether the post
            // worked or not.
            FB.API("me/photos",Facebook.HttpMethod.POST,
                               result => {
                                   
                                       Global.Loadingtxt=String.Empty;
                                       Global.LoadingEnable=false;
                                       
                                       Global.Disableother();
                                       Camera.main.GetComponent<GameSelectionUI>().enabled=true;
                                       clearScreenByUser();
                                       enabled=false;
                                   
                               },form);
        }else if(currentshare==share.Twitter)
        {
            Alert.Enable=false;
            Global.Loadingtxt="Uploading Image On Twitter";
            Global.LoadingEnable=true;
            TwitterAndroid.postStatusUpdate("I just drew a naughty picture on Adult-Draw!",bytes);
            // The Twitter request events are empty here, so leaving the screen relies on a fixed
            // delay instead.
            StartCoroutine(UploadCompleteonTwitter());
        }
    }
    /// <summary>
    /// Does the same as the Facebook post callback: clears loading, records a clear-all action and
    /// returns to game selection.
    /// </summary>
    public void CallBackAfterImageUpload(FBResult result)
    {
        Global.Loadingtxt=String.Empty;
        Global.LoadingEnable=false;
        
        Global.Disableother();
        Camera.main.GetComponent<GameSelectionUI>().enabled=true;
        clearScreenByUser();
        enabled=false;
    }
    
    public void FBLogin()
    {
        // Asks for the listed permissions; CallbackFromLogin then requests the screenshot.
        FB.Login("email,publish_actions,publish_stream",CallbackFromLogin);
    }
    public void CallbackFromLogin(FBResult result)
    {
        takeHiResShot=true;
    }
    //Share on Twitter
    public void intEvent()
    {
        TwitterAndroid.showLoginDialog();
    }
    /// <summary>
    /// After a successful Twitter login, the pending share goes ahead through OnPostRender.
    /// </summary>
    void loginDidSucceedEvent( string username )
    {
        takeHiResShot=true;
        Debug.Log(@"loginDidSucceedEvent.  username: " + username );
    }
    
    
    /// <summary>
    /// Clears loading and shows an alert. Dismissing it leaves the screen without sharing.
    /// </summary>
    void loginDidFailEvent( string error )
    {
        Global.Loadingtxt=String.Empty;
        Global.LoadingEnable=false;
        Alert.Intialise("Failed to Login.Try Again..",AlertUI.AlertType.Ok,
                        new CustomUI.ButtonHandler(()=>{
            Global.Loadingtxt=String.Empty;
            Global.LoadingEnable=false;
            
            Global.Disableother();
            Camera.main.GetComponent<GameSelectionUI>().enabled=true;
            clearScreenByUser();
            enabled=false;
        }));
        
        Debug.Log(@"loginDidFailEvent. error: " + error );
    }
    
    
    void requestSucceededEvent( object response )
    {
        
    }

    /// <summary>
    /// Waits a fixed five seconds after posting, then clears loading and returns to game selection.
    /// </summary>
    IEnumerator UploadCompleteonTwitter()
    {
        yield return new WaitForSeconds(5);
        Global.Loadingtxt=String.Empty;
        Global.LoadingEnable=false;
        
        Global.Disableother();
        Camera.main.GetComponent<GameSelectionUI>().enabled=true;
        clearScreenByUser();
        enabled=false;
    }
    void requestFailedEvent( string error )
    {
        
    }
    #endregion
    #endregion
}
