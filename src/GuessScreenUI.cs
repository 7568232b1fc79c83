/*
 * Replays another player's recorded drawing stroke by stroke into a render texture, then runs a
 * word-guess board where letter tiles move between a 12-tile pool (CharDataList) and an answer row
 * (UsedCharDataList). download fetches the round from the server, and convertFromJSON parses the
 * chosen pattern into parallel per-entry lists: strokes, clear-alls and undos, plus a timeline of
 * recorded guesses when replaying someone's guess. Update advances the replay cursors each frame
 * and hands canvas work to coroutines that keep a ring of backup render textures for undo;
 * waitThisFrame pauses Update while they work. The player's own tile moves are written into
 * newJSON as snapshots plus change lists, saved to Global.bPattern2, and PlayVideo then switches
 * to the game-over screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.Threading;

/// <summary>
/// Guessscreen UI handles all the gameplay .
/// </summary>
public class GuessScreenUI : MonoBehaviour {
	
	/// <summary>
	/// lastPhoto receives the finished canvas in takePhoto and is shown once the drawing replay
	/// ends; backUpRenderTex is a frozen copy of rt taken when the forward button is pressed.
	/// OnDisable releases both.
	/// </summary>
	public RenderTexture lastPhoto,backUpRenderTex;
	/// <summary>
	/// Prefab instantiated once per replayed stroke; its LineRenderer gets a cloned material and a
	/// width of size × 0.308. Update and the coroutines destroy every object tagged "lines".
	/// </summary>
	public GameObject myLineRenderer;
	/// <summary>
	/// Canvas that GamePlayCam renders into. Because the camera clears only depth, the pixels of
	/// earlier lines and meshes stay in rt from frame to frame.
	/// </summary>
	RenderTexture rt;
	RenderTexture TempRenderTexture;
	/// <summary>
	/// A stroke of lineWidth n draws its dots with m[n-1], so the array needs at least as many
	/// meshes as the largest width in the data.
	/// </summary>
	public Mesh[] m;
	Mesh mCurr;
	/// <summary>
	/// mat is recoloured for every stroke and used for the dots drawn with Graphics.DrawMesh;
	/// matLine takes the same colour and is cloned for each new line object.
	/// </summary>
	public Material mat;
	public Material matLine;
	/// <summary>
	/// Slot in the backUp ring that the next end-of-stroke snapshot will fill;
	/// getBackupRendertexture moves it forward and undoReplay moves it back, both wrapping around.
	/// </summary>
	public int currActiveRenderTex;
	/// <summary>
	/// Each event is subscribed in OnEnable to its click handler and removed in OnDisable;
	/// UI.Button raises it when the matching button is tapped.
	/// </summary>
	public event CustomUI.ButtonHandler TaptoPlaybtnHandler;
	public event CustomUI.ButtonHandler CancelbtnHandler;
	public event CustomUI.ButtonHandler SufflebtnHandler;
	public event CustomUI.ButtonHandler backbtnHandler;
	public event CustomUI.ButtonHandler addbtnHandler;
	/// <summary>
	/// Sliding window of up to four world-space points used as Bezier control points. The first
	/// entry is overwritten with the last generated curve point, so each new segment starts where
	/// the previous one stopped.
	/// </summary>
	List<Vector3> three_point;
	/// <summary>
	/// Ring of snapshots filled by StartRenderTexture (five textures). Each stroke end copies rt
	/// into the current slot, and an undo restores the slot two places back.
	/// </summary>
	public List<RenderTexture> backUp;   
	/// <summary>
	/// True while a canvas coroutine is between its first yield and its blits; Update draws nothing
	/// from the replay while it is set.
	/// </summary>
	bool waitThisFrame;
	/// <summary>
	/// Set by PlayVideo; every caller checks it first, so the hand-off to the game-over screen
	/// starts only once.
	/// </summary>
	bool playVideoCalled;
	private GameObject myLine;
	/// <summary>
	/// Holds one more than the number of positions in the current LineRenderer: each sample calls
	/// SetVertexCount(vertexCnt++) and then writes position vertexCnt-2.
	/// </summary>
	private int vertexCnt;
	/// <summary>
	/// Image blitted into rt and into backup slots to blank them.
	/// </summary>
	public Texture2D disablePlaneImg;
	/// <summary>
	/// Call when enable the object.
	/// Initialize all the Variable.
	/// CameraClearFlags is changed to depth.
	/// Load the saved drawing fro model class and get pattern1 and pattern2 
	/// convert all the saved bezier points as json obj
	/// </summary>
	void OnEnable()
	{		
		// Started by name so that OnDisable's release of render textures and the string-based
		// StopCoroutine calls apply to the same coroutine family.
		StartCoroutine("StartRenderTexture");
        AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
		// Clearing only depth keeps the colour buffer between renders, which is what lets replayed
		// strokes accumulate in rt.
		GamePlayCam.clearFlags=CameraClearFlags.Depth;
		Camera.main.backgroundColor=new Color(0f,0f,0f);
		RemovedChar=new List<chardata>();
		Recievedrawing=false;
	    GuessScreenUI.guessDataFetched=false;
		correct=false;
		GuessScreenUI.bombpurchase=false;
		// The skin must provide at least four custom styles; LabelStyle2 to LabelStyle4 are used
		// for the header text, counters and tile letters.
		skin=(GUISkin)Resources.Load("Skin/GuessScreen")	;
		bomb	=	(Texture2D)Resources.Load("Bombpurchase/bomb");
		LabelStyle1=skin.customStyles[0];
		LabelStyle2=skin.customStyles[1];
		LabelStyle3=skin.customStyles[2];
		LabelStyle4=skin.customStyles[3];
		UI=new CustomUI();
		// FillCharList below builds a pool from this word; convertFromJSON later sets GuessedWord
		// from the received data and, when guessing, rebuilds the pool from it.
		GuessedWord="MORNING";
		CharDataList=new List<chardata>();
		UsedCharDataList=new List<chardata>();
		FillCharList();
		colors=new List<Color>();
		// Runs for i from 0 to 10 inclusive, so eleven random colours are stored.
		for(int i=0;i<=10;i++)
			colors.Add(new Color(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f)));
		// The lower panel slides between offsets 0 and 337; the upper panel below slides between
		// -80 and 0.
		LowerPanel=new UpdownPanel();
		LowerPanel.thisPanelMotiontype=UpdownPanel.PanelMotionType.DOWNUP;
		LowerPanel.dragInDirection=true;
		LowerPanel.panelCurrentpos=0f;
		LowerPanel.dragFrom=0f;
		LowerPanel.dragTo=337f;

		UpperPanel=new UpdownPanel();
		UpperPanel.thisPanelMotiontype=UpdownPanel.PanelMotionType.UPDOWN;
		UpperPanel.dragInDirection=true;
		UpperPanel.dragInRevDirection=false;
		UpperPanel.panelCurrentpos=0f;
		UpperPanel.dragFrom=-80f;
		UpperPanel.dragTo=0f;
		TapToPlay=false;
		Ystartpos=0f;
		Xpos=0f;
		// Temporary header text; convertFromJSON replaces it with a replay or guessing message
		// once the data is parsed.
		notificationtext="You are guessing for "+GameSelectionUI.currentPlayerData.PlayerName+" drawing";
		NoofNotification=GameSelectionUI.currentPlayerData.totalCounter;
		// Local bomb count; convertFromJSONAndroid or convertFromJSONiOS overwrites it with the
		// recorded bombsWhenGuessing value when a guess is being replayed.
		NoOfBomb=PlayerPrefs.GetInt("UserBombs");
		// Removal in OnDisable uses new delegates for the same instance and method, which compare
		// equal, so these subscriptions are undone there.
		this.TaptoPlaybtnHandler+=new CustomUI.ButtonHandler(Ontaptoplaybtn_click);
		this.CancelbtnHandler+=new CustomUI.ButtonHandler(OnCancelbtn_click);
		this.SufflebtnHandler+=new CustomUI.ButtonHandler(OnSufflebtn_Click);
		this.backbtnHandler+=new CustomUI.ButtonHandler(Onbackbtn_Click);
		this.addbtnHandler+=new CustomUI.ButtonHandler(OnAddbtn_Click);
		playbtn=(Texture2D)Resources.Load("Drawscreen/Guess/playbtn");
		correctbg=(Texture2D)Resources.Load("Drawscreen/Guess/correctbg");
		enterwordbg=(Texture2D)Resources.Load("Drawscreen/Guess/enterwordbg");
		Incorrectbg=(Texture2D)Resources.Load("Drawscreen/Guess/Incorrectbg");
		usebombbtn=(Texture2D)Resources.Load("Drawscreen/Guess/usebombbtn");
		wordbg =(Texture2D)Resources.Load("Drawscreen/Guess/wordbg");
		Correctlblbg=(Texture2D)Resources.Load("Drawscreen/Guess/Correctlblbg");
		Incorrectlblbg=(Texture2D)Resources.Load("Drawscreen/Guess/Incorrectlblbg");
		forwardbtn=(Texture2D)Resources.Load("Drawscreen/Guess/forwardbtn");
		Drawscreenbg=(Texture2D)Resources.Load("Drawscreen/usebombbtn");
		belowmenubg=(Texture2D)Resources.Load("Drawscreen/belowmenubg");
		sendbtn=(Texture2D)Resources.Load("Drawscreen/sendbtn");
		belowmenuline=(Texture2D)Resources.Load("Drawscreen/belowmenuline");
		Uppermenuline=(Texture2D)Resources.Load("Drawscreen/Uppermenuline");
		upperColorbg=(Texture2D)Resources.Load("Drawscreen/upperColorbg");
		addbtn=(Texture2D)Resources.Load("Drawscreen/addbtn");
		round=(Texture2D)Resources.Load("Drawscreen/round");
		notficationbg=(Texture2D)Resources.Load("Drawscreen/notficationbg");
		notificationnobg=(Texture2D)Resources.Load("Drawscreen/notificationnobg");
		profilepic=(Texture2D)Resources.Load("GameSelection/profilepic");
		closebtn=(Texture2D)Resources.Load("Drawscreen/closebtn");
		backbtn=(Texture2D)Resources.Load("Drawscreen/backbtn");
		sufflebtn=(Texture2D)Resources.Load("Drawscreen/sufflebtn");
		wordlbl=(Texture2D)Resources.Load("Drawscreen/Guess/wordlbl");
		wordemptylbl=(Texture2D)Resources.Load("Drawscreen/Guess/wordemptylbl");
		correctwordlbl=(Texture2D)Resources.Load("Drawscreen/Guess/correctwordlbl");
		Incorrectwordlbl=(Texture2D)Resources.Load("Drawscreen/Guess/Incorrectwordlbl");
		Alert=new AlertUI();
		three_point=new List<Vector3>();
		drawnGm = new List<rendererStruct>();
		points=new List<point>();
		arrays=new List<List<point>>();
		pointsColor=new List<Color>();
		pointsSize=new List<int>();
		pointsEraser=new List<int>();
		pointsUndo=new List<int>();            
		currColor=Color.red;
		currSize=1;
		globalI=0;
		globalJ=0;
		recording=true;
		this.currJSON=(JSONNode)(string.Empty);
		N=JSONNode.Parse(string.Empty);
		id=0;
		totalCnt=0;
		textFieldString=string.Empty;
		// Default sender resolution; the JSON's resolution block replaces it before any point is
		// scaled.
		senderWidth=480;
		senderHeight=800;
		wordDrawnCnt=0;
		JSONCounter=0;
		guessVideoCompleted=false;
		// When playingFirstVideo is still set from the previous run, the data is already in
		// Global, so it is parsed again without a download; convertFromJSON then chooses the
		// pattern based on isBPattern1Null.
		if(!playingFirstVideo)
			StartCoroutine("download");
		else
			StartCoroutine(convertFromJSON());
		Camera.main.backgroundColor=new Color(0f,0f,0f,0f);
		// An existing replay timeline is kept; convertFromJSON builds a new one only when it
		// parses a recorded guess.
		if(videoList==null)
		{
			videoList=new List<List<charVideo>>();
		}
	}
	
	/// <summary>
	/// Allocates the screen-sized canvas and five backup textures, blanks each with
	/// disablePlaneImg, and points GamePlayCam at rt. Yielding the bool from Create only waits one
	/// frame per texture. Each call appends five more to backUp, and OnDisable clears the list so a
	/// later enable starts again from zero.
	/// </summary>
	IEnumerator StartRenderTexture()
	{
		currActiveRenderTex = 0;
		three_point = new List<Vector3>();
		
		// The camera is detached first so it does not render into a texture while the new one is
		// being set up.
		GamePlayCam.targetTexture = null;
		rt = new RenderTexture(Screen.width, Screen.height, 0,RenderTextureFormat.Default);
		yield return rt.Create();
		Graphics.Blit(disablePlaneImg, rt);
		GamePlayCam.targetTexture = rt;
		for(int i=0;i<5;i++)
		{
			TempRenderTexture = new RenderTexture (Screen.width, Screen.height, 0,RenderTextureFormat.Default);
			yield return TempRenderTexture.Create();
			Graphics.Blit(disablePlaneImg, TempRenderTexture);
			backUp.Add(TempRenderTexture);
		}
	}
	/// <summary>
	/// Replays a clear-all. After one frame with Update paused, it blanks rt and copies the blank
	/// canvas into every backup slot, so a later undo cannot bring back strokes from before the
	/// clear, then destroys the line objects. currActiveRenderTex is left unchanged.
	/// </summary>
	IEnumerator startGameplay()
	{
		waitThisFrame = true;
		print("clear");
		GamePlayCam.targetTexture = null;
		three_point = new List<Vector3>();
		yield return 0;
		Graphics.Blit(disablePlaneImg, rt);
		GamePlayCam.targetTexture = rt;
		
		for(int i=0;i<backUp.Count;i++)
		{
			Graphics.Blit(rt, backUp[i]);
		}
		
		GameObject[] deleteLine = GameObject.FindGameObjectsWithTag("lines");
		foreach(GameObject g in deleteLine)
			Destroy(g);
		
		
		waitThisFrame = false;
		
	}
	
	/// <summary>
	/// Runs at the end of each replayed stroke. The one-frame wait lets the camera render the
	/// finished line into rt; the coroutine then snapshots rt into the current slot, blanks the
	/// next slot, advances the index with wraparound and drops the line objects, whose pixels are
	/// now in rt. With five slots and current = 4: snapshot goes to 4, slot 0 is blanked, current
	/// becomes 0.
	/// </summary>
	IEnumerator getBackupRendertexture()
	{
		waitThisFrame = true;
		yield return 0;
		Graphics.Blit(rt, backUp[currActiveRenderTex]);
		int index = currActiveRenderTex + 1;
		if(index > backUp.Count-1)
		{
			index -= backUp.Count;
		}
		Graphics.Blit(disablePlaneImg, backUp[index]);
		currActiveRenderTex++;
		if(currActiveRenderTex > backUp.Count-1)
		{
			currActiveRenderTex = 0;
		}
		
		three_point.Clear();
		GameObject[] deleteLine = GameObject.FindGameObjectsWithTag("lines");
		foreach(GameObject g in deleteLine)
			Destroy(g);
		
		print("after "+globalI);
		waitThisFrame = false;		
	}
	
	
	
	/// <summary>
	/// Stops the name-started canvas coroutines before detaching the camera and releasing textures,
	/// so none of them blits into a released texture. Clearing backUp lets the next
	/// StartRenderTexture begin a fresh ring.
	/// </summary>
	void OnDisable()
	{
		LowerPanel.Release();
		UpperPanel.Release();
		StopCoroutine("getBackupRendertexture");
		StopCoroutine("startGameplay");
		StopCoroutine("undoReplay");
		GamePlayCam.targetTexture = null;
		RenderTexture.active = null;
		GameObject[] deleteLine = GameObject.FindGameObjectsWithTag("lines");
		foreach(GameObject g in deleteLine)
			Destroy(g);
		
		if(rt != null)
			rt.Release();
		
		if(lastPhoto != null)
			lastPhoto.Release();
		
		if(backUpRenderTex != null)
			backUpRenderTex.Release();
		
		if(backUp != null)
		{
			for(int i=0;i<backUp.Count;i++)
				backUp[i].Release();
			backUp.Clear();
		}
		this.TaptoPlaybtnHandler-= new CustomUI.ButtonHandler(Ontaptoplaybtn_click);
		this.CancelbtnHandler-= new CustomUI.ButtonHandler(OnCancelbtn_click);
		this.SufflebtnHandler-= new CustomUI.ButtonHandler(OnSufflebtn_Click);
		this.backbtnHandler-= new CustomUI.ButtonHandler(Onbackbtn_Click);
		this.addbtnHandler-= new CustomUI.ButtonHandler(OnAddbtn_Click);
		GamePlayCam.clearFlags=CameraClearFlags.Depth;
		
	}
	
	bool bombUsed;
	bool fastForwarding;
	bool fastForwardingReplay;
	bool goUntilLastFrame;
	bool WordGuessVideoCompleted;
	/// <summary>
	/// Drives both replays. In normal mode, the inner loop clears fastForwarding on its first pass
	/// and so handles one point per frame. With goUntilLastFrame it keeps looping until a canvas
	/// coroutine sets waitThisFrame, which happens at the next stroke end, clear-all or undo,
	/// because StartCoroutine runs a coroutine up to its first yield immediately. The flags are set
	/// again at the end of every frame until each replay reports completion.
	/// </summary>
	void Update(){
		
		GameObject[] deletel=GameObject.FindGameObjectsWithTag("lines");
		if(deletel.Length>1)
			print("here cnt ");
		if(TapToPlay)
		{			
			if(!waitThisFrame)
			{
				while(fastForwarding && !waitThisFrame)
				{
					if(!goUntilLastFrame)
						fastForwarding=false;
					else while(globalJ == 0 && pointsUndo.Count>(globalI+2) && pointsUndo[globalI+1] == 2)
					{
						print("from undo not");
						globalI+=2; // skip the next undo command in the array which would render on top of existing undo
					}
					// During fast-forward all segments of a stroke pile up in one LineRenderer.
					// Past 30000 vertices the existing lines are destroyed and a fresh line is
					// started with the current width; the check after the dispatch then steps back
					// one point and ends this frame's loop.
					if(!guessVideoCompleted && vertexCnt>30000)
					{
						GameObject[] linesToDestory = GameObject.FindGameObjectsWithTag("lines");
						foreach(GameObject g in linesToDestory)
							Destroy(g);
						vertexCnt=1;
						myLine=null;
						myLine = (GameObject)Instantiate(myLineRenderer, Vector3.zero, Quaternion.identity);
						Material temp = new Material(matLine);                        
						myLine.transform.GetComponent<LineRenderer>().SetVertexCount(0);
	                    myLine.transform.GetComponent<LineRenderer>().material=temp;
	                    myLine.transform.GetComponent<LineRenderer>().SetWidth(currSize* 0.308f, currSize * 0.308f);
					}
					// Entries are dispatched by their pointsUndo code: 0 is a stroke, 1 a
					// clear-all, 2 an undo. Once globalI passes the last entry, takePhoto finishes
					// the drawing replay.
					if(globalI<arrays.Count)
					{
						if(pointsUndo[globalI]==0)// meaning its a tap n drag
						{
							// First point of a stroke: sets up a new line and colour, where an
							// eraser stroke paints white, and stamps a dot mesh on layer 9. Sender
							// coordinates are scaled with integer arithmetic; with a sender width
							// of 480 and a 1080-pixel screen, x = 241 gives 241*1080/480 = 542
							// after truncation.
							if(globalJ == 0)
							{
								if(!goUntilLastFrame)
								{
									GameObject[] lines = GameObject.FindGameObjectsWithTag("lines");
									foreach(GameObject g in lines)
										Destroy(g);
								}
								myLine=null;
								myLine = (GameObject)Instantiate(myLineRenderer, Vector3.zero, Quaternion.identity);
								vertexCnt=1;
								isEraser=pointsEraser[globalI];
								if(isEraser==1)
									currColor=Color.white;
								else
									currColor=pointsColor[globalI];
								print(currColor);
								currSize=pointsSize[globalI];
	                            mCurr = isEraser==1? m[currSize-1] : m[(currSize-1)];
								mat.color=currColor;
								matLine.color=mat.color;
								Material temp = new Material(matLine);
								myLine.transform.GetComponent<LineRenderer>().material=temp;
								myLine.transform.GetComponent<LineRenderer>().SetWidth(currSize* 0.308f, currSize * 0.308f);
								Vector2 touchPoint = new Vector2((arrays[globalI][globalJ].x*Screen.width)/senderWidth,(arrays[globalI][globalJ].y*Screen.height)/senderHeight);
								Vector3 temp1 = GamePlayCam.ScreenToWorldPoint(new Vector3(touchPoint.x,touchPoint.y,0));
								bezier_generated_point=new Vector3(temp1.x,temp1.y,0);    
								three_point.Add(new Vector3(temp1.x,temp1.y,0));
								Graphics.DrawMesh(mCurr, bezier_generated_point, Quaternion.Euler(new Vector3(-90,0,0)), mat, 9);
								globalJ++;
							}
							else if(globalJ<arrays[globalI].Count-2)
							{
								Vector2 touchPoint = new Vector2((arrays[globalI][globalJ].x*Screen.width)/senderWidth,(arrays[globalI][globalJ].y*Screen.height)/senderHeight);
								Vector3 temp1 = GamePlayCam.ScreenToWorldPoint(new Vector3(touchPoint.x,touchPoint.y,0));								
								three_point.Add(new Vector3(temp1.x,temp1.y,0));
								if(three_point.Count > 4)
								{
									three_point.RemoveAt(0);
								}
								
								if(three_point.Count == 4)
								{
									if(!goUntilLastFrame)
									{
										myLine.transform.GetComponent<LineRenderer>().SetVertexCount(0);
										vertexCnt=1;
									}
									three_point[0] = bezier_generated_point;
									Vector3 BPFinal = Vector3.zero;
									float dis = Vector3.Distance(three_point[0], three_point[1]);
									// A zero distance skips the segment, since the step 0.01/dis
									// would not be finite.
									if(dis>0)
									{
										float aVal=0f;
										
										while(aVal<=0.33f)
										{
											BPFinal = Mathf.Pow(1f-aVal, 3f) * three_point[0] + Mathf.Pow(1f-aVal,2f) * 3f * aVal * three_point[1] + (1f-aVal) * 3f * Mathf.Pow(aVal, 2f) * three_point[2] + Mathf.Pow(aVal, 3f) * three_point[3];
											bezier_generated_point = BPFinal;
											myLine.transform.GetComponent<LineRenderer>().SetVertexCount(vertexCnt++);
											myLine.transform.GetComponent<LineRenderer>().SetPosition(vertexCnt-2,BPFinal);
											aVal += 0.01f/dis ;										
										}						
										Graphics.DrawMesh(mCurr, bezier_generated_point, Quaternion.Euler(new Vector3(-90,0,0)), mat, 9);
									}
								} 

								globalJ++;
							}						
							else
							{
								// A stroke of one point ends on that point.
								int lastJ=Mathf.Min(globalJ,arrays[globalI].Count-1);
								Vector2 touchPoint = new Vector2((arrays[globalI][lastJ].x*Screen.width)/senderWidth,(arrays[globalI][lastJ].y*Screen.height)/senderHeight);
								Vector3 temp1 = GamePlayCam.ScreenToWorldPoint(new Vector3(touchPoint.x,touchPoint.y,0));
								three_point.Add(new Vector3(temp1.x,temp1.y,0));
								if(three_point.Count > 4)
								{
									three_point.RemoveAt(0);
								}
								
								// Closing segment: the curve from the last generated point through
								// the remaining window is drawn in full (t from 0 to 1 in 0.05
								// steps) as a cubic, quadratic or straight line depending on
								// whether four, three or two points are held. A one-point stroke
								// has two identical points here, so it draws a line of zero
								// length.
								three_point[0] = bezier_generated_point;   
								Graphics.DrawMesh(mCurr, bezier_generated_point, Quaternion.Euler(new Vector3(-90,0,0)), mat, 9);
								
								
								
								if(!goUntilLastFrame)
								{
									myLine.transform.GetComponent<LineRenderer>().SetVertexCount(0);
									vertexCnt=1;
								}
								if(three_point.Count == 4)
								{
									Vector3 BPFinalP1 = Vector2.zero;
									for (float aVal= 0f; aVal<=1f ; aVal += 0.05f )
									{
										BPFinalP1 = Mathf.Pow(1f-aVal, 3f) * three_point[0] + Mathf.Pow(1f-aVal,2f) * 3f * aVal * three_point[1] + (1f-aVal) * 3f * Mathf.Pow(aVal, 2f) * three_point[2] + Mathf.Pow(aVal, 3f) * three_point[3];
										bezier_generated_point = BPFinalP1;				
										myLine.transform.GetComponent<LineRenderer>().SetVertexCount(vertexCnt++);
										myLine.transform.GetComponent<LineRenderer>().SetPosition(vertexCnt-2,BPFinalP1);
									}
								}
								else if(three_point.Count == 3)
								{
									Vector3 BPFinalP2 = Vector3.zero;
									for (float aVal=0f; aVal<=1f ; aVal +=0.05f )
									{
										BPFinalP2 = Mathf.Pow(1f-aVal, 2f) * three_point[0] + (1f-aVal) *2f * aVal * three_point[1] + Mathf.Pow(aVal, 2f) * three_point[2];
										bezier_generated_point = BPFinalP2;
										myLine.transform.GetComponent<LineRenderer>().SetVertexCount(vertexCnt++);
										myLine.transform.GetComponent<LineRenderer>().SetPosition(vertexCnt-2,BPFinalP2);
									} 
								}
								else if(three_point.Count == 2)
								{
									Vector3 BPFinalP3 = Vector3.zero;
									for (float aVal=0f; aVal<=1f ; aVal +=0.05f )
									{
										BPFinalP3 = (1f-aVal) * three_point[0] + aVal * three_point[1];
										bezier_generated_point = BPFinalP3;
										myLine.transform.GetComponent<LineRenderer>().SetVertexCount(vertexCnt++);
										myLine.transform.GetComponent<LineRenderer>().SetPosition(vertexCnt-2,BPFinalP3);
									} 
								}
								Graphics.DrawMesh(mCurr, bezier_generated_point, Quaternion.Euler(new Vector3(-90,0,0)), mat, 9);
								myLine = null;
								print("before "+globalI+" "+globalJ+" "+arrays[globalI][lastJ].x);
								// Runs synchronously up to its first yield, setting waitThisFrame,
								// which ends the fast-forward loop and keeps the next stroke from
								// drawing until the snapshot is taken.
								StartCoroutine("getBackupRendertexture");
								globalI++;
								globalJ=0;
							}
							
						}
						else if(pointsUndo[globalI]==1) //meaning its a cleared all so erase all and start
						{
							print("here1");
							StartCoroutine("startGameplay");
							globalI++;
							globalJ=0;
						}
						
						else if(pointsUndo[globalI]==2)
						{
							StartCoroutine("undoReplay");
							globalI++;
							globalJ=0;
						}
					}
					else
					{
						// takePhoto synchronously sets guessVideoCompleted and clears
						// fastForwarding, so the loop stops here and this branch is not reached
						// again.
						StartCoroutine(takePhoto());
					}
					if(!guessVideoCompleted && vertexCnt>30000)
					{
						print("ahi ayu1"+vertexCnt);
						if(globalJ > 0)
							globalJ--;
						fastForwarding=false;
					}
				}
				// Replay of a recorded guess, running alongside the drawing replay. Each snapshot
				// in lowerWordsList is applied once its timestamp (seconds since tap to play) has
				// passed; then each move in the matching videoList entry is applied at its own
				// timestamp. When goUntilLastFrame is set, timestamps are ignored and the loop
				// runs to the end in a single frame.
				if(playingFirstVideo)
				{
					while(fastForwardingReplay)
					{
						if(!goUntilLastFrame)
							fastForwardingReplay=false;
						if(globalIVideo<videoList.Count)
						{
							// shuffled marks that the current snapshot has been loaded, so its
							// board state is rebuilt only once before its moves are played.
							if(globalJVideo==0 && !shuffled)
							{
								double actTime = 0;
								// Timestamps were written with the "000.000" format, so "012.500"
								// parses to 12.5 seconds.
								actTime = double.Parse(lowerWordsList[globalIVideo].timestamp);
								if(goUntilLastFrame || Time.time - videoStartTime >= actTime)
								{
									videoPrevFrameTime = Time.time - videoStartTime;
									if(lowerWordsList[globalIVideo].isBombUsed==1)//bomb used
									{
										NoOfBomb--;
										bombUsed=true;
									}
									print("here once at "+UsedCharDataList.Count);
									CharDataList.Clear ();
									UsedCharDataList.Clear ();
									char[] lowerWords = lowerWordsList[globalIVideo].lowerWords;
									// In the pool snapshot a blank stands for a tile already
									// placed, so it becomes a used entry; in the answer-row
									// snapshot below the meaning is reversed, and a blank is an
									// empty slot.
									for(int i=0;i<12;i++)
									{
										chardata temp = new chardata(lowerWords[i], false);
										if(lowerWords[i] == ' ')
										{
											temp = new chardata(lowerWords[i], true);
										}
										else
										{
											temp = new chardata(lowerWords[i], false);
										}
										CharDataList.Add(temp);
									}
									
									char[] upperWords = lowerWordsList[globalIVideo].upperWords;
									for(int i=0;i<upperWords.Length;i++)
									{
										chardata temp = new chardata(upperWords[i], true);
										if(upperWords[i] == ' ')
										{
											print("this up "+upperWords[i]);										
											temp = new chardata(upperWords[i], false);
										}
										else
										{
											print("this down "+upperWords[i]);
											temp = new chardata(upperWords[i], true);
										}
										UsedCharDataList.Add(temp);
									}
									shuffled=true;
								}
							}
							else if(globalJVideo<videoList[globalIVideo].Count)
							{
								double actTime = 0;
								actTime = double.Parse(videoList[globalIVideo][globalJVideo].timestamp);			
								if(goUntilLastFrame || Time.time - videoStartTime >= actTime)
								{
									
									videoPrevFrameTime = Time.time - videoStartTime;
									if(globalJVideo==-1)
										globalJVideo=0;
									if(videoList[globalIVideo][globalJVideo].isUpperList==1)
									{
										// The recorded target index is passed on, so the tile
										// lands exactly where it did when the guess was made
										// rather than in the first free place.
										OnUpperChar_Click(videoList[globalIVideo][globalJVideo].currId, videoList[globalIVideo][globalJVideo].targetId);//from the upper list
									}
									else
									{
										OnLowerChar_Click(videoList[globalIVideo][globalJVideo].currId, videoList[globalIVideo][globalJVideo].targetId);//from lower list
									}
									globalJVideo++;
								}
								print("J COUNTER "+videoPrevFrameTime);
							}
							else
							{
								globalIVideo++;
								globalJVideo=0;
								shuffled=false;
							}
						}
						else
						{
							// All snapshots are played: the replay is marked finished and
							// CheckWord decides the result, which also starts PlayVideo in this
							// mode.
							fastForwardingReplay=false;
							WordGuessVideoCompleted=true;
							CheckWord();
						}
					}
				}
				else
				{
					globalIVideo=0;
				}
			
			} 
		}
		// Re-arms both loops for the next frame; takePhoto and the end of the guess timeline set
		// the completion flags that stop this.
		if(!guessVideoCompleted)
		{
			fastForwarding=true;
		}
		if(!WordGuessVideoCompleted)
		{
			fastForwardingReplay=true;
		}
		
	}
	/// <summary>
	/// ncGUI the main renderer method is split into to two methods lowerMenu and UpperMenu for easy maintenence
	/// </summary>
	
	void OnGUI()
	{
		// Nothing is drawn until convertFromJSON sets guessDataFetched. Touch and tap areas are
		// rebuilt each frame from UI.ratio, and panel dragging and buttons are disabled while an
		// alert or the loading overlay is showing. Before tap to play, only the header and the
		// play button are shown.
		if(guessDataFetched)
		{			
			LowerPanel.TouchboundArea=new Rect(0f,Screen.height-364f*UI.ratio,Screen.width,364f*UI.ratio);
			UpperPanel.TouchboundArea=new Rect(0f,0f,Screen.width,107*UI.ratio);
			if(!LowerPanel.dragInDirection)
				LowerPanel.TapArea=new Rect(UI.Xoffset+260f*UI.ratio,Screen.height-50f*UI.ratio,200f*UI.ratio,50f*UI.ratio);
			else
				LowerPanel.TapArea=new Rect(UI.Xoffset+260f*UI.ratio,Screen.height-364f*UI.ratio,200f*UI.ratio,50f*UI.ratio);
			if(!UpperPanel.dragInDirection)
				UpperPanel.TapArea=new Rect(UI.Xoffset+260f*UI.ratio,10f*UI.ratio,260f*UI.ratio,50*UI.ratio);
			else
				UpperPanel.TapArea=new Rect(UI.Xoffset+260f*UI.ratio,50f*UI.ratio,260f*UI.ratio,50*UI.ratio);
			UI.SetMatrix();
			UI.HoverStatus();
			if(Alert.Enable || Global.LoadingEnable)
			{
				UI.disable=true;
				UpperPanel.dragEnable=false;
				LowerPanel.dragEnable=false;
			}
			else
			{
				UpperPanel.dragEnable=true;
				LowerPanel.dragEnable=true;
				UI.disable=false;
			}
			if(TapToPlay)
				UpperPanel.AfterDrag();
			else
			{
				UpperPanel.panelCurrentpos=0;
				UpperPanel.dragEnable = false;
			}
			if(!TapToPlay)
			{               
				UpperPanel.Begin(new Rect(0f,0f,Screen.width/UI.ratio,Screen.height/UI.ratio));
				UpperMenu();
				UpperPanel.End();

				UI.Button(new Rect(175f,Screen.height/2/UI.ratio-126,370f,252f),playbtn,GUIStyle.none,this.TaptoPlaybtnHandler);
			}
			else
			{                
				// rt is shown during a normal replay. While fast-forwarding, the copy taken when
				// forward was pressed is shown instead, so the partly composed canvas is hidden;
				// after completion the final lastPhoto is shown.
				if(rt && goUntilLastFrame == false)
					GUI.DrawTexture(new Rect(0f, 0f, Screen.width/UI.ratio, Screen.height /UI.ratio), rt);
				else if(goUntilLastFrame == true && guessVideoCompleted==false)
				{		
					GUI.DrawTexture(new Rect(0f,0f,Screen.width/UI.ratio, Screen.height /UI.ratio), backUpRenderTex);
				}
				else
					GUI.DrawTexture(new Rect(0f,0f,Screen.width/UI.ratio, Screen.height /UI.ratio), lastPhoto);

                
				UpperPanel.Begin(new Rect(0f,0f,Screen.width/UI.ratio,Screen.height/UI.ratio));
                UpperMenu();
                UpperPanel.End();
				LowerPanel.AfterDrag();
                LowerPanel.Begin(new Rect(0,0,Screen.width/UI.ratio,Screen.height/UI.ratio));
                LowerMenu();
                LowerPanel.End();
				
				if(Alert.Enable)
					Alert.Rendrer();
			}
			
		}
	}
   /// <summary>
   /// Draws the answer row, bomb button and 12-tile pool. Tiles are clickable only while the player
   /// is guessing and the word is not yet correct. Once the count of filled slots equals the word
   /// length, the row switches to a Correct or Guess again banner and locks the panel drag; any
   /// other state resets correct to false.
   /// </summary>
   void LowerMenu()
	{
		YPos=Screen.height-364f*UI.ratio;
		if(!playingFirstVideo)
		{
			UI.Button(new Rect((Screen.width-UI.Xoffset)/UI.ratio-60f,YPos/UI.ratio-30,45,45),sufflebtn,GUIStyle.none,this.SufflebtnHandler);
			UI.Button(new Rect(15f-UI.Xoffset/UI.ratio,YPos/UI.ratio-30,45,45),backbtn,GUIStyle.none,new CustomUI.ButtonHandler(()=>
			{
				Alert.Intialise("Are you sure to back?", AlertUI.AlertType.YesCancel, new CustomUI.ButtonHandler(()=>
				{
					Global.Disableother();
					Camera.main.GetComponent<GameSelectionUI>().enabled=true;
				}));
			}));
		}
		List<chardata> Charlist	=	UsedCharDataList.FindAll(ch => ch.isUsed == true);
		if(Charlist.Count	==	GuessedWord.Length)
		{
			YPos=Screen.height-418f*UI.ratio;
			UI.DrawTexture(new Rect(135.5f,YPos/UI.ratio,449f,81f),correct?Correctlblbg:Incorrectlblbg);
			UI.Label(new Rect(135.5f,YPos/UI.ratio,449f,81f),correct?"Correct!":"Guess again!",LabelStyle4);
			YPos+=81f*UI.ratio;
			UI.DrawTexture(new Rect((1f-UI.Xoffset)/UI.ratio,YPos/UI.ratio,(Screen.width-1f)/UI.ratio,125f),correct?correctbg:Incorrectbg);	            
			LowerPanel.dragEnable=false;
		}
		else
		{
			correct=false;
			LowerPanel.dragEnable=true;
			YPos=Screen.height-364f*UI.ratio;
	        UI.DrawTexture(new Rect((1f-UI.Xoffset)/UI.ratio,YPos/UI.ratio,(Screen.width-1f)/UI.ratio,27f),belowmenuline);
			YPos+=27f*UI.ratio;
			UI.DrawTexture(new Rect((1f-UI.Xoffset)/UI.ratio,YPos/UI.ratio,(Screen.width-1f)/UI.ratio,125f),enterwordbg);
		}
		
		// Centres the answer row in a 720-unit width using 77 units per tile: for 7 letters, (720
		// - 539) / 2 = 90.5, so tiles start at 90.5, 167.5, 244.5 and so on.
		float padding = (720f - 77 * GuessedWord.Length)/2;
		for(int i=0;i<GuessedWord.Length;i++)
		{
			Rect temp = new Rect(padding+77*i,YPos/UI.ratio+25,70,70);
			if(UsedCharDataList.Count > i)
			{
				chardata chard = UsedCharDataList[i];
				if(chard.isUsed && chard.Name != ' ')
				{
					if(!playingFirstVideo && !correct)
					if(UI.Button(temp,string.Empty,GUIStyle.none,null,true,true))
					{
						OnUpperChar_Click(i);
					}
					Texture2D wordlbl1 = wordlbl;
					if(Charlist.Count	==	GuessedWord.Length)
						wordlbl1 = correct?correctwordlbl:Incorrectwordlbl;
					UI.DrawTexture(temp,wordlbl1);
					temp.yMin+=10;
					if(UsedCharDataList.Count > i)
						UI.Label(temp,UsedCharDataList[i].Name.ToString(),LabelStyle4);
				}
				else
				{
					GUI.color=UI.backupcolor;
					UI.DrawTexture(temp,wordemptylbl);
				}
			}
			else
			{
				GUI.color=UI.backupcolor;
				UI.DrawTexture(temp,wordemptylbl);
			}
		}
		
		YPos+=125f*UI.ratio;
		GUI.color=UI.backupcolor;
		UI.DrawTexture(new Rect((1f-UI.Xoffset)/UI.ratio,YPos/UI.ratio,(Screen.width-1f)/UI.ratio,213f),wordbg);
		// The button works only once per round, while the word is unsolved, bombs remain and the
		// player is guessing; the artwork and count below are drawn in every case.
		if(!bombUsed && !correct && NoOfBomb>0 && !playingFirstVideo)
		if(UI.Button(new Rect(30f-UI.Xoffset/UI.ratio,YPos/UI.ratio+10,93f,187f),string.Empty,GUIStyle.none,null,true,true))
		{
			OnBombbtn_Click();
		}
		UI.DrawTexture(new Rect(30f-UI.Xoffset/UI.ratio,YPos/UI.ratio+10,93f,187f),usebombbtn);
		UI.DrawTexture(new Rect(35f-UI.Xoffset/UI.ratio,YPos/UI.ratio+40,83f,54f),bomb);
		UI.Label(new Rect(30f-UI.Xoffset/UI.ratio,YPos/UI.ratio+145,93f,42f),NoOfBomb.ToString(),LabelStyle3);
		
		
		float i1 =0f;
		// Lays the pool out in two rows of six: i1 restarts at tiles 0 and 6, and tiles 6 to 11
		// sit 100 units lower. Tile 8 gets i1 = 2, so it is drawn at x = 140 + 180 = 320 in the
		// second row.
		for(int i=0;i<CharDataList.Count && i<12 ;i++)
		{
			float mulValue = 0f;
			if(i ==6 || i == 0)
				i1 = 0;
			else
				i1 ++;
			
			if(i>5)
				mulValue = 100;
			else
				mulValue =0;
			
			Rect temp = new Rect(140+(90*i1),YPos/UI.ratio+10+mulValue,80,80);	
			if(!CharDataList[i].isUsed)
			{
				if(!playingFirstVideo && !correct)
				if(UI.Button(temp,string.Empty,GUIStyle.none,null,true,true))
				{
					OnLowerChar_Click(i);
				}
				
				UI.DrawTexture(temp,wordlbl);			
				temp.yMin+=20;
				UI.Label(temp,CharDataList[i].Name.ToString(),LabelStyle4);	
			}
			else
			{
				GUI.color=UI.backupcolor;
				UI.DrawTexture(temp,wordemptylbl);
			}
		}

	}
	/// <summary>
	/// Header with profile picture, message and counter. After tap to play, the close button
	/// (guessing) or forward button (replaying) is added; both raise CancelbtnHandler and both
	/// disappear once forwardBtnClicked is set.
	/// </summary>
	void UpperMenu()
    {
        YPos = 0f;
        UI.DrawTexture(new Rect(1f-UI.Xoffset/UI.ratio, YPos, Screen.width/UI.ratio-1f, 80),notficationbg);
        UI.DrawTexture(new Rect(10f-UI.Xoffset/UI.ratio, YPos+5, 70, 70), profilepic);
        UI.Label(new Rect(90f-UI.Xoffset/UI.ratio, YPos+10, Screen.width/UI.ratio-200f, 80), notificationtext, LabelStyle2);
        UI.DrawTexture(new Rect((Screen.width-UI.Xoffset)/UI.ratio-124f, YPos, 125, 80), notificationnobg);
        UI.Label(new Rect((Screen.width-UI.Xoffset)/UI.ratio-124f, YPos, 125, 80), NoofNotification.ToString(), LabelStyle3);



        YPos = 80f;
		if(TapToPlay)
		{
	        UI.DrawTexture(new Rect((1f-UI.Xoffset)/UI.ratio, YPos, (Screen.width-1f)/UI.ratio, 27), Uppermenuline);
			if(!playingFirstVideo	&&	forwardBtnClicked==false)
	        	UI.Button(new Rect((Screen.width-UI.Xoffset)/UI.ratio-60, YPos+10, 45f, 45), closebtn, GUIStyle.none, this.CancelbtnHandler);
			if(playingFirstVideo	&&	forwardBtnClicked==false)
	        	UI.Button(new Rect(15f-UI.Xoffset/UI.ratio,YPos+10,45,45),forwardbtn,GUIStyle.none,this.CancelbtnHandler);

		}
    }
	/// <summary>
	/// Starts the round: shows an interstitial ad if one is ready and stores videoStartTime, the
	/// zero point for every recorded or replayed timestamp. newJSON is parsed from bPattern2 to
	/// receive the player's guess. JSONCounter starts at -1 because refreshGuess increments before
	/// writing, so the first snapshot lands at index 0.
	/// </summary>
	private void Ontaptoplaybtn_click()
	{
        if (AdMobAndroid.isInterstitalReady())
			AdMobAndroid.displayInterstital();
		TapToPlay=true;
		videoStartTime=Time.time;
		currJSON=(JSONNode)Global.bPattern2;
		newJSON=JSONNode.Parse(currJSON);
		print("New Json"+newJSON);
		JSONCounter=-1;
		wordDrawnCnt=0;            
	    if(!playingFirstVideo)
		{
			refreshGuess(0);
			newJSON["bombsWhenGuessing"]=(JSONNode)NoOfBomb.ToString();
		}
		
		Camera.main.backgroundColor=new Color(1f,1f,1f,1f);
		GamePlayCam.backgroundColor=new Color(1f,1f,1f,1f);
		UpperPanel.panelCurrentpos=0f;
		UpperPanel.dragEnable=true;
}
	/// <summary>
	/// In replay mode this is the forward button: it freezes the current canvas for display,
	/// allocates a blank lastPhoto and jumps globalI past the last clear-all from the current
	/// point, since anything before it is wiped anyway. For codes [0,0,1,0,1,0] from globalI = 0,
	/// globalI becomes 5 and startGameplay blanks the canvas. When guessing, it asks for
	/// confirmation, saves newJSON and ends the round.
	/// </summary>
	void OnCancelbtn_click()
	{
		if(playingFirstVideo)
		{
			forwardBtnClicked=true;
			goUntilLastFrame=true;
			backUpRenderTex=new RenderTexture(Screen.width,Screen.height,0);
			Graphics.Blit(disablePlaneImg, backUpRenderTex);            
			Graphics.Blit(rt,backUpRenderTex);
			lastPhoto = new RenderTexture (Screen.width,Screen.height,0);
			Graphics.Blit(disablePlaneImg,lastPhoto);
			bool found = false;
			for(int i=globalI;i<pointsUndo.Count;i++)
			{
				if(pointsUndo[i] == 1)// clearall
				{
					found = true;
					globalI = i+1;
					globalJ = 0;
				}
			}
			if(found)
			{
				print("found at "+globalI);
				StartCoroutine("startGameplay");
			}
			
			
		}
		else
		Alert.Intialise("Are you sure ?\nDo you want to quit game ? ", AlertUI.AlertType.YesCancel, ()=>
            {
			        Global.bPattern2 = newJSON.ToString();
					print(Global.bPattern2);
					if(!playVideoCalled)
					StartCoroutine("PlayVideo");
            }); 
	}
	/// <summary>
	/// Reshuffles the pool and opens a new recorded snapshot, so the replay shows the new order
	/// before any later moves.
	/// </summary>
	void OnSufflebtn_Click()
	{
		if(!playingFirstVideo && !correct)
		{
			SuffleList();
			refreshGuess(0);
		}
	}
	/// <summary>
	/// After confirmation, saves the recorded guess, marks the current player's entry as seen (it
	/// is removed, changed and added back at the end of the list), asks for a new game with that
	/// player and ends the round through PlayVideo.
	/// </summary>
	void Onbackbtn_Click()
	{
		Alert.Intialise("Are you sure ?\nYou don't want to guess right now ?", AlertUI.AlertType.YesCancel, ()=>
		                {
			Global.bPattern2 = newJSON.ToString();
							GameSelectionUI.PlayerData pTemp = GameSelectionUI.yourTurnPlayerData.Find(y => y.userId == GameSelectionUI.currentPlayerData.userId);
							GameSelectionUI.yourTurnPlayerData.Remove(pTemp);
							pTemp.seen = 1;
							GameSelectionUI.yourTurnPlayerData.Add(pTemp);
							print(Global.bPattern2);
							GameSelectionUI.fromGuessScreen = true;
							Camera.main.gameObject.SendMessage("createNewGame", GameSelectionUI.currentPlayerData.userId);
							Global.Disableother();
							if(!playVideoCalled)
							StartCoroutine("PlayVideo");
			enabled=false;
		}); 
	}
	/// <summary>
	/// Opens the bomb purchase screen over this one, pushes "DrawscreenUI" on the menu stack and
	/// sets the static bombpurchase flag.
	/// </summary>
	void OnAddbtn_Click()
	{
		print("here");
		HeaderMenuUI.currentselectedMenu = HeaderMenuUI.selectedMenu.bombpurchase;
		Camera.main.GetComponent<BombPurchaseUI>().enabled=true;
		Camera.main.backgroundColor=new Color(0f,0f,0f);
		HeaderMenuUI.Menustack.Add("DrawscreenUI");
		bombpurchase=true;

	}
	/// <summary>
	/// Chooses the data to replay: bPattern1, if it has not been played and is not empty, starts a
	/// guess replay and marks itself consumed so the next run takes bPattern2; otherwise the player
	/// guesses bPattern2. The JSON is parsed on a worker thread while the coroutine yields once per
	/// frame, then the resolution flag picks the Android or iOS reader, and every replay cursor and
	/// flag is reset.
	/// </summary>
	IEnumerator convertFromJSON()
	{
        string data=string.Empty;

        if (!isBPattern1Null && (Global.bPattern1!= string.Empty))
        {           
            data = Global.bPattern1;
            isBPattern1Null = true;
            playingFirstVideo = true;            
        }
        else
        {            
            data = Global.bPattern2;
            playingFirstVideo = false;         
        }
		GuessScreenUI.guessDataFetched=true;
		   // The worker thread writes only N and the done flag; done is read and written under the
		   // lock, and N is read only after done is seen true.
		   object lockHandle = new object ();
		            bool done = false;
		            Thread myThread = new Thread (() => 
		                                              {
		                N = JSONNode.Parse (data);
		                                                  lock (lockHandle) 
		                                                  {
		                                                      done = true;
		                                                  }
		                                              });
		            myThread.Start ();
		            while (true)
		            {
		                yield return null;
		                lock (lockHandle) 
		                {
		                    if (done == true)
		                        break;
		                }
		            }
		print("N"+N);
		// A value containing "1" selects the Android reader; anything else, including a missing
		// field, goes to the iOS reader.
		string temp2 = N["resolution"]["android"].ToString().Replace("\"","").Trim();
		if(temp2.Contains("1"))
		{
			convertFromJSONAndroid();
		}
		else
		{
			convertFromJSONiOS();
		}
		recording=false;
		globalI=0;
		globalJ=0;
		globalIVideo=0;
		globalJVideo=0;
		shuffled=false;
		guessVideoCompleted=false;  
        GuessedWord = Global.currentWord.name;

        if (playingFirstVideo)
        {
			notificationtext    =   "You are watching "+GameSelectionUI.currentPlayerData.PlayerName+" guess the word "+Global.currentWord.name;
			WordGuessVideoCompleted=false;
			if(Global.myProfilePic != null)//this is the current logged in user
				profilepic = Global.myProfilePic;
        }
        else
        {			
			notificationtext    =   "You are guessing "+GameSelectionUI.currentPlayerData.PlayerName+"'s drawing";   
			// When guessing, the pool is rebuilt because GuessedWord has just changed to the
			// received word.
			CharDataList=new List<chardata>();
			UsedCharDataList=new List<chardata>();
			FillCharList();
			GameSelectionUI.TextureContainer tempContainer = GameSelectionUI.TexContainer.Find(t=>t.playerId==GameSelectionUI.currentPlayerData.userId);
			if(tempContainer.tex != null)
				profilepic = tempContainer.tex;
        }

		bombUsed=false;
		goUntilLastFrame=false;
		fastForwarding=true;
		fastForwardingReplay=true;
		forwardBtnClicked=false;
		globalTimeVideo = Time.time;
		waitThisFrame=false;
		playVideoCalled=false;
	}
	/// <summary>
	/// Fills the five parallel lists with one index per mainArray entry, keeping them aligned for
	/// Update. An entry with exactly two keys is an undo (clearAll containing "0") or a clear-all,
	/// and gets white colour, size 0 and a single default point. Any other entry is a stroke whose
	/// point coordinates are parsed as floats and truncated to ints. When a guess is being
	/// replayed, its snapshots and moves are read as well.
	/// </summary>
	void convertFromJSONAndroid()
	{
		arrays.Clear();
		points.Clear();
		pointsColor.Clear();
		pointsEraser.Clear();
		pointsSize.Clear();
		pointsUndo.Clear();
		Global.Currentmsg = N["msg"].ToString().Replace("\"","").Trim();
		senderWidth = N["resolution"]["width"].AsInt;
		senderHeight = N["resolution"]["height"].AsInt;
		string str =N["wordDrawn"].ToString().Replace("\"","").Trim().ToUpper();
		Global.currentWord=new GameIntializationUI.worddata(1,"easy",str,N["wordCoins"].AsInt);
		for(int i=0;i<N["mainArray"].Count;i++)
		{			
			if(N["mainArray"][i].Count	==	2)
			{
				string temp1	=	N["mainArray"][i]["clearAll"].ToString();
				if(temp1.Contains("0"))
					pointsUndo.Add (2);
				else
					pointsUndo.Add (1);
				pointsColor.Add(Color.white);
				pointsEraser.Add(0);
				pointsSize.Add(0);
				points = new List<point>();
				points.Add(new point());   
				arrays.Add(points);
			}
			else
			{
				float colB=float.Parse(N["mainArray"][i]["color"]["b"].ToString().Replace("\"","").Trim());
				float colG=float.Parse(N["mainArray"][i]["color"]["g"].ToString().Replace("\"","").Trim());
				float colR=float.Parse(N["mainArray"][i]["color"]["r"].ToString().Replace("\"","").Trim());
				pointsColor.Add(new Color(colR,colG,colB));
				if(N["mainArray"][i]["eraser"].ToString().Contains("1"))
					pointsEraser.Add (1);
				else
					pointsEraser.Add (0);
				int linewidth=N["mainArray"][i]["lineWidth"].AsInt;                
				pointsSize.Add(linewidth);
				pointsUndo.Add(0);
				points = new List<point>();
				for(int j=0;j<N["mainArray"][i]["points"].Count;j++)
				{
					string temp3 = N["mainArray"][i]["points"][j]["x"].ToString().Replace("\"","").Trim();
					string temp4 = N["mainArray"][i]["points"][j]["y"].ToString().Replace("\"","").Trim();
					// Points with an empty x or y are skipped, so a stroke may hold fewer points
					// than its JSON array.
					if(temp3.Length	>	0 && temp4.Length > 0)
					{
						point p = new point((int)float.Parse(temp3),(int)float.Parse(temp4));
						points.Add(p);
					}
				}
				arrays.Add(points);
			}
			if(i==3)
				print("check "+arrays[i].Count+" "+N["mainArray"][i]["points"].Count);            
		}
		if(playingFirstVideo && N["wordGuess"].Count	>	0)
		{
			NoOfBomb = N["bombsWhenGuessing"].AsInt;
			videoList=new List<List<charVideo>>();
			lowerWordsList=new List<CharList>();
			for(int i=0;i<N["wordGuess"].Count;i++)
			{				
				// The pool snapshot always has 12 entries; "0" marks a used tile and becomes a
				// blank, and otherwise the first character of the value is kept.
				char[] lowerTempList = new char[12];
				for(int j=0;j<12;j++)
				{
					if(!N["wordGuess"][i]["lowerList"][j].ToString().Contains("0"))									
						lowerTempList[j] = (N["wordGuess"][i]["lowerList"][j].ToString().Replace("\"","").Trim())[0];
					else
						lowerTempList[j] = ' ';
				}
				
				int upperTempCount = N["wordGuess"][i]["upperList"].Count;
				char[] upperTempList = new char[upperTempCount];
				
				for(int j=0;j<upperTempCount;j++)
				{
					if(!N["wordGuess"][i]["upperList"][j].ToString().Contains("0"))
						upperTempList[j] = (N["wordGuess"][i]["upperList"][j].ToString().Replace("\"","").Trim())[0];
					else
						upperTempList[j] = ' ';
				}
				
				CharList temp = new CharList(N["wordGuess"][i]["timestamp"].ToString().Replace("\"","").Trim(),lowerTempList,upperTempList,N["wordGuess"][i]["iBombs"].AsInt);
				lowerWordsList.Add(temp);
				
				charVideoList = new List<charVideo>();
				for(int j=0;j<N["wordGuess"][i]["changelist"].Count;j++)
				{
					charVideo t = new charVideo(N["wordGuess"][i]["changelist"][j]["id"].AsInt,N["wordGuess"][i]["changelist"][j]["isupperlist"].AsInt,N["wordGuess"][i]["changelist"][j]["timestamp"].ToString().Replace("\"","").Trim(), N["wordGuess"][i]["changelist"][j]["targetId"].AsInt);
					charVideoList.Add(t);
				}
				videoList.Add(charVideoList);
			}
			
		}
		else
		{
				// Without a recorded guess, the bomb count comes from the local store.
				NoOfBomb=PlayerPrefs.GetInt("UserBombs");
		}
	}
	
	/// <summary>
	/// Same layout as the Android reader, except that the resolution arrives as strings and every
	/// coordinate is doubled, with y flipped against the doubled height. For a width of "320" and a
	/// height of "480" the sender size becomes 640×960, and a point (100, 50) becomes (200, 860).
	/// </summary>
	void convertFromJSONiOS()
	{
		arrays.Clear();
		points.Clear();
		pointsColor.Clear();
		pointsEraser.Clear();
		pointsSize.Clear();
		pointsUndo.Clear();
		string senderWidthStr = N["resolution"]["width"].ToString().Replace("\"","").Trim();
		string senderHeightStr = N["resolution"]["height"].ToString().Replace("\"","").Trim();
		
		Global.Currentmsg = N["msg"].ToString().Replace("\"","").Trim();
		print(senderWidthStr);
		senderWidth = int.Parse(senderWidthStr)*2;
		senderHeight = int.Parse(senderHeightStr)*2;
		string str =N["wordDrawn"].ToString().Replace("\"","").Trim().ToUpper();
		Global.currentWord=new GameIntializationUI.worddata(1,"easy",str,N["wordCoins"].AsInt);
		for(int i=0;i<N["mainArray"].Count;i++)
		{			
			if(N["mainArray"][i].Count	==	2)
			{
				string temp1	=	N["mainArray"][i]["clearAll"].ToString();
				if(temp1.Contains("0"))
					pointsUndo.Add (2);
				else
					pointsUndo.Add (1);
				pointsColor.Add(Color.white);
				pointsEraser.Add(0);
				pointsSize.Add(0);
				points = new List<point>();
				points.Add(new point());   
				arrays.Add(points);
			}
			else
			{
				float colB=float.Parse(N["mainArray"][i]["color"]["b"].ToString().Replace("\"","").Trim());
				float colG=float.Parse(N["mainArray"][i]["color"]["g"].ToString().Replace("\"","").Trim());
				float colR=float.Parse(N["mainArray"][i]["color"]["r"].ToString().Replace("\"","").Trim());
				pointsColor.Add(new Color(colR,colG,colB));
				if(N["mainArray"][i]["eraser"].ToString().Contains("1"))
					pointsEraser.Add (1);
				else
					pointsEraser.Add (0);
				int linewidth=N["mainArray"][i]["lineWidth"].AsInt;                
				pointsSize.Add(linewidth);
				pointsUndo.Add(0);
				points = new List<point>();
				for(int j=0;j<N["mainArray"][i]["points"].Count;j++)
				{
					string temp3 = N["mainArray"][i]["points"][j]["x"].ToString().Replace("\"","").Trim();
					string temp4 = N["mainArray"][i]["points"][j]["y"].ToString().Replace("\"","").Trim();
					if(temp3.Length	>	0 && temp4.Length > 0)
					{
						point p = new point((int)float.Parse(temp3)*2,senderHeight-(int)float.Parse(temp4)*2);
						points.Add(p);
					}
				}
				arrays.Add(points);
			}
		}
				
		if(playingFirstVideo && N["wordGuess"].Count	>	0)
		{
			NoOfBomb = N["bombsWhenGuessing"].AsInt;
			videoList=new List<List<charVideo>>();
			lowerWordsList=new List<CharList>();
			for(int i=0;i<N["wordGuess"].Count;i++)
			{				
				char[] lowerTempList = new char[12];
				for(int j=0;j<12;j++)
				{
					if(!N["wordGuess"][i]["lowerList"][j].ToString().Contains("0"))									
						lowerTempList[j] = (N["wordGuess"][i]["lowerList"][j].ToString().Replace("\"","").Trim())[0];
					else
						lowerTempList[j] = ' ';
				}
				
				int upperTempCount = N["wordGuess"][i]["upperList"].Count;
				char[] upperTempList = new char[upperTempCount];
				
				for(int j=0;j<upperTempCount;j++)
				{
					if(!N["wordGuess"][i]["upperList"][j].ToString().Contains("0"))
						upperTempList[j] = (N["wordGuess"][i]["upperList"][j].ToString().Replace("\"","").Trim())[0];
					else
						upperTempList[j] = ' ';
				}
				
				CharList temp = new CharList(N["wordGuess"][i]["timestamp"].ToString().Replace("\"","").Trim(),lowerTempList,upperTempList,N["wordGuess"][i]["iBombs"].AsInt);
				lowerWordsList.Add(temp);
				
				charVideoList = new List<charVideo>();
				for(int j=0;j<N["wordGuess"][i]["changelist"].Count;j++)
				{
					charVideo t = new charVideo(N["wordGuess"][i]["changelist"][j]["id"].AsInt,N["wordGuess"][i]["changelist"][j]["isupperlist"].AsInt,N["wordGuess"][i]["changelist"][j]["timestamp"].ToString().Replace("\"","").Trim(), N["wordGuess"][i]["changelist"][j]["targetId"].AsInt);
					charVideoList.Add(t);
				}
				videoList.Add(charVideoList);
			}			
		}
		else
		{
			NoOfBomb=PlayerPrefs.GetInt("UserBombs");
		}
	}
	
	/// <summary>
	/// Posts the play id to the server and polls until the request finishes. An error or empty
	/// reply returns to game selection. Otherwise the reply is parsed on a high-priority thread,
	/// its two patterns are stored in Global, the other screens are disabled and convertFromJSON is
	/// started. The loading overlay is cleared on both paths.
	/// </summary>
	IEnumerator download()
	{
		print("downloading");
		Global.LoadingEnable=true;
		Global.Loadingtxt="Fetching Data...";
		string url = Global.serverName+"/ws/?c=play&func=receivedrawingandroid";
		WWWForm form = new WWWForm();
		print("Iplay Id"+Global.currPlayID);
		form.AddField("iPlayID", Global.currPlayID);
		WWW w = new WWW(url, form);
		while(!w.isDone)
			yield return null;
		print(w.text);
		print("W TEXT "+w.text+"  "+Time.time);
		if (w.error != null || w.text.Trim() == string.Empty)
		{
			print("its error");
			Global.Disableother();
			Camera.main.GetComponent<GameSelectionUI>().enabled=true;
		}
		else
		{
			print("HERE  1 "+w.text);
			string data=w.text;
			yield return null;
			object lockHandle = new object ();
			bool done = false;
			// This local N shadows the field of the same name; only the patterns read from it
			// leave the coroutine.
			JSONNode N = null;
			Thread parseThread = new Thread (() =>
			{
				N = JSONNode.Parse (data);
				lock (lockHandle)
				{
					done = true;
				}
			});
			parseThread.Priority = System.Threading.ThreadPriority.Highest;
			parseThread.Start ();
			print("HERE  2 "+Time.time);
			while (true)
			{
				print("N "+N);
				yield return null;
				lock (lockHandle)
				{
					if (done == true)
						break;
				}
			}
			string pattern1 = N["bPattern1"].ToString();
			// isBPattern1Null tells convertFromJSON whether a recorded guess is available to
			// replay first.
			if(pattern1 != string.Empty)
			{
				Global.bPattern1 = pattern1;
				isBPattern1Null = false;
			}
			else
			{
				isBPattern1Null = true;
			}
			string pattern2 = N["bPattern2"].ToString();
			if(pattern2 != string.Empty)
				Global.bPattern2 = pattern2;
			StartCoroutine(convertFromJSON());
			Camera.main.GetComponent<GameSelectionUI>().enabled=false;
			Camera.main.GetComponent<CreateGameUI>().enabled=false;
			Camera.main.GetComponent<HeaderMenuUI>().enabled=false;
			print("now i "+globalI);
		}
		Global.LoadingEnable=false;
		Global.Loadingtxt=string.Empty;
	}
	
	/// <summary>
	/// One recorded tile move: the source index, whether it came from the answer row (1) or the
	/// pool (0), its timestamp string and the index it was placed at.
	/// </summary>
	public struct charVideo
	{
		public int currId;
		public int isUpperList;
		public string timestamp;
		public int targetId;
		
		public charVideo(int _currId,int _isUpperList, string _timestamp, int _targetId)
		{
			this.currId = _currId;
			this.isUpperList = _isUpperList;
			this.timestamp = _timestamp;
			this.targetId = _targetId;
		}
	}

	/// <summary>
	/// One recorded board snapshot: 12 pool letters and the answer-row letters with blanks for used
	/// or empty places, its timestamp and whether a bomb produced it.
	/// </summary>
	public struct CharList
	{
		public string timestamp;
		public char[] lowerWords;
		public char[] upperWords;
		public int isBombUsed;
		
		public CharList(string _timestamp, char[] _lowerWords, char[] _upperWords, int _isBombUsed)
		{
			this.timestamp = _timestamp;
			this.lowerWords = _lowerWords;
			this.upperWords = _upperWords;
			this.isBombUsed = _isBombUsed;
		}
	}
	
	/// <summary>
	/// Replays an undo. With strokes A then B and current = 2, slot 0 holds A, so rt is restored
	/// from slot 0, slot 1 (A+B) is blanked and current drops to 1, ready to be overwritten by the
	/// next stroke. Indices wrap, so at most the ring size minus one undos can be restored.
	/// </summary>
	IEnumerator undoReplay()
	{		
		waitThisFrame = true;
		yield return 0;
		
		int index = currActiveRenderTex - 2;
		if(index < 0)
		{
			index += backUp.Count;
		}
		Graphics.Blit(backUp[index], rt);
		
		index = currActiveRenderTex - 1;
		if(index < 0)
		{
			index += backUp.Count;
		}
		Graphics.Blit(disablePlaneImg, backUp[index]);
		currActiveRenderTex--;
		
		if(currActiveRenderTex < 0)
		{
			currActiveRenderTex = backUp.Count-1;
		}
		
		waitThisFrame = false;
	}
	void FillCharList()
	{
		CharDataList.Clear();
		char[] DataList    =   GuessedWord.ToUpper().ToCharArray();
		for(int i=0;i<DataList.Length && i<12;i++)
			CharDataList.Add(new chardata(DataList[i],false));
		while(CharDataList.Count<12)
		{
			char rchar = (char)UnityEngine.Random.Range((int)'A',(int)'Z'+1);
			List<chardata> temp = CharDataList.FindAll(ch=>ch.Name==rchar);
			print("Char"+rchar);
			if(temp.Count==0)
			  CharDataList.Add(new chardata(rchar,false));
		}
		SuffleList();
	}
	/// <summary>
	/// Swaps each tile with a random one at or after it, then sorts by isUsed so free tiles come
	/// before placed ones, and finally moves every tile in RemovedChar to the end. Contains
	/// compares by letter and isUsed together.
	/// </summary>
	void SuffleList()
	{
		for( int i = 0  ; i < CharDataList.Count ; i ++ )
		{
			chardata temp = CharDataList[i];
			int random = UnityEngine.Random.Range( i , CharDataList.Count ) ;
			CharDataList[i] = CharDataList[random] ;
			CharDataList[random] = temp ;
		}
		 CharDataList.Sort();
		List<chardata >templist = new List<chardata>();
		for(int i=0;i<CharDataList.Count;i++)
			if(!RemovedChar.Contains(CharDataList[i]))
			templist.Add(CharDataList[i]);
		for(int i=0;i<RemovedChar.Count;i++)
			templist.Add(RemovedChar[i]);
		CharDataList=templist;
	}
	/// <summary>
	/// Joins the letters of the filled slots among the first GuessedWord.Length places and compares
	/// them with GuessedWord; an empty slot gives a shorter string and so never matches. Coins are
	/// added only on the first correct check because correct guards the award.
	/// </summary>
	void CheckWord()
	{
		string guessedword=string.Empty;
		for(int i=0;i<UsedCharDataList.Count && i<GuessedWord.Length;i++)
			if(UsedCharDataList[i].isUsed)
				guessedword+=UsedCharDataList[i].Name.ToString();
		print("word is "+UsedCharDataList.Count);
			if(guessedword==GuessedWord)
			{
				if(playingFirstVideo)
				{
					if(!correct)
					PlayerPrefs.SetInt("UserCoins",PlayerPrefs.GetInt("UserCoins")+Global.currentWord.coins);
				    correct=true;
					print("check "+PlayerPrefs.GetInt("UserCoins"));
					if(!playVideoCalled)
					StartCoroutine("PlayVideo");
				}
				else
				{
					if(!correct)
					PlayerPrefs.SetInt("UserCoins",PlayerPrefs.GetInt("UserCoins")+Global.currentWord.coins);
					correct=true;
					Global.bPattern2 = newJSON.ToString();
					if(!playVideoCalled)
					StartCoroutine("PlayVideo");
				}
			}
			else
			{
				correct=false;
				// In replay mode a wrong result ends the round only after the whole recorded guess
				// has been played.
				if(playingFirstVideo && WordGuessVideoCompleted && !playVideoCalled)
					StartCoroutine("PlayVideo");
			}
	}
	/// <summary>
	/// Removes decoy letters: min(4 if the word is shorter than 9 letters else 3, 12 - length), so
	/// a 7-letter word loses 4 and a 10-letter word loses 2. FillCharList leaves exactly 12 -
	/// length decoys, so enough candidates exist. A free decoy is hidden in the pool; a placed
	/// decoy is taken out of the answer row. The pool is reshuffled, a snapshot flagged as a bomb
	/// is recorded and the new count is saved and sent to the server.
	/// </summary>
	void OnBombbtn_Click()
	{
		Global.SoundManager.SendMessage("PlayKissSound");
		bombUsed=true;
		int Count=0;
		int RemoveCharCount=Mathf.Min(GuessedWord.Length<9?4:3,12-GuessedWord.Length);
		RemovedChar.Clear();
		while(Count<RemoveCharCount)
		{
			print("HERE");
			int index    = UnityEngine.Random.Range(0,CharDataList.Count);
			chardata chardata=CharDataList[index];
			if(!GuessedWord.ToUpper().Contains(chardata.Name.ToString()) && !RemovedChar.Contains(chardata))
			{
				if(!chardata.isUsed)
				{
					int indx=CharDataList.IndexOf(chardata);
					chardata.isUsed=true;
					CharDataList.RemoveAt( indx );
					CharDataList.Insert( indx, chardata );
					RemovedChar.Add(chardata);
				}
				else
				{
					RemovedChar.Add(chardata);
					int indx=UsedCharDataList.IndexOf(chardata);
					chardata.isUsed=false;
					UsedCharDataList.RemoveAt( indx );
					UsedCharDataList.Insert( indx, chardata );
				}
				Count++;
			}
		}
		SuffleList();
		refreshGuess(1);
		NoOfBomb--;
		PlayerPrefs.SetInt("UserBombs",NoOfBomb);
		StartCoroutine("updateBombs");
	}
	/// <summary>
	/// Set by takePhoto when the drawing replay has finished; from then on recorded timestamps
	/// advance artificially by 0.1 second per entry.
	/// </summary>
	bool guessVideoCompleted;

	List<charVideo> charVideoList;
	List<List<charVideo>> videoList;
	List<CharList> lowerWordsList;
	
	bool shuffled;
	bool videoFastForwardAfterComplete;
	
	/// <summary>
	/// Static, so the choice of which pattern to play survives disabling and enabling the screen.
	/// </summary>
	public static bool isBPattern1Null = false;
	public static bool playingFirstVideo = false;

	/// <summary>
	/// Does nothing while a fast-forward is still running. Otherwise it sets the game-over counter
	/// (kept and incremented on a correct guess, reset to 0 otherwise), marks the player seen and
	/// requests a new game when guessing, waits 0.1 second after a wrong guess while guessing or 2
	/// seconds in the other cases, then switches to the game-over screen.
	/// </summary>
	IEnumerator PlayVideo()
	{
		if( (goUntilLastFrame && guessVideoCompleted) || (!goUntilLastFrame))
		{
			playVideoCalled=true;
			forwardBtnClicked=true;
			if(correct)
			{
				GameOverUI.counterToBe=GameSelectionUI.currentPlayerData.totalCounter;			
				GameOverUI.correstAns=true;
				GameSelectionUI.currentPlayerData.totalCounter++;
			}
			else
			{
				GameOverUI.counterToBe=GameSelectionUI.currentPlayerData.totalCounter;				
				GameOverUI.correstAns=false;
				GameSelectionUI.currentPlayerData.totalCounter=0;
			}
            if (!playingFirstVideo)
            {
				GameSelectionUI.fromGuessScreen=true;

                GameSelectionUI.PlayerData pTemp = GameSelectionUI.yourTurnPlayerData.Find(y => y.userId == GameSelectionUI.currentPlayerData.userId);
                GameSelectionUI.yourTurnPlayerData.Remove(pTemp);
                pTemp.seen = 1;
                GameSelectionUI.yourTurnPlayerData.Add(pTemp);
                Camera.main.gameObject.SendMessage("createNewGame", GameSelectionUI.currentPlayerData.userId);

            }
			if(!correct && !playingFirstVideo)
			{
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
			 yield return new WaitForSeconds(2f);
			}
			
			Global.Disableother();
			Camera.main.GetComponent<GameOverUI>().enabled=true;
			enabled=false;
		}
	}
	/// <summary>
	/// Returns the tile in answer slot id to the pool. Without a target it finds the pool entry
	/// with the same letter that is marked used; IndexOf compares letter and flag, so with repeated
	/// letters the first one is taken. The answer slot keeps the letter but is marked free. Moves
	/// made while guessing are recorded.
	/// </summary>
	void OnUpperChar_Click(int id, int targetid=-1)
	{			
		chardata temp=UsedCharDataList[id];
		int insertTo=0;
		if(targetid == -1)
		{
			insertTo=CharDataList.IndexOf(temp);
		}
		else
		{
			insertTo = targetid;
		}
		CharDataList.RemoveAt( insertTo );
		temp.isUsed=false;
		CharDataList.Insert( insertTo, temp );			
		UsedCharDataList.RemoveAt( id );
		UsedCharDataList.Insert( id, temp );
		if(!playingFirstVideo)
			recordingGuess(1, id, insertTo); //from upperlist to characters
	}
	/// <summary>
	/// Accepts the move only while the answer row has room, meaning fewer entries than letters or a
	/// free slot. The pool tile is marked used and placed in the first free slot or the recorded
	/// target, otherwise appended. When guessing, the move is recorded and the word is checked
	/// right away.
	/// </summary>
	void OnLowerChar_Click(int id, int targetid=-1)
	{
		
		List<chardata> empty    =   UsedCharDataList.FindAll(ch=>ch.isUsed==false);
		if(UsedCharDataList.Count<GuessedWord.Length || empty.Count>0)
		{
			chardata temp           =   CharDataList[id];
			temp.Name               =   CharDataList[id].Name;
			temp.isUsed             =   true;
			CharDataList.RemoveAt( id );
			CharDataList.Insert( id, temp );
			int insertAt=0;
			if(empty.Count>0)
			{
				if(targetid == -1)
					insertAt=UsedCharDataList.IndexOf(empty[0]);
				else
					insertAt=targetid;
				UsedCharDataList.RemoveAt( insertAt );
				UsedCharDataList.Insert( insertAt, temp );
			}
			else
			{
				insertAt=UsedCharDataList.Count;
				UsedCharDataList.Add(CharDataList[id]);
			}
			if(!playingFirstVideo)
			    recordingGuess(0, id, insertAt);  //from lower list to upperlist , targetId = actual position to insert
			
			if(!playingFirstVideo)
				CheckWord();
			print("len is"+UsedCharDataList.Count);
		}
	}
	/// <summary>
	/// Appends a move to the change list of the current snapshot (JSONCounter) at index
	/// wordDrawnCnt. Timestamps are seconds since tap to play formatted as "000.000" (12.5 gives
	/// "012.500"), or, after the drawing replay, globalTimeVideo advanced by 0.1 for each entry.
	/// </summary>
	void recordingGuess(int fromUpper, int id, int targetId)
	{
		newJSON["wordGuess"][JSONCounter]["changelist"][wordDrawnCnt]["isupperlist"]=(JSONNode)(fromUpper.ToString());
		newJSON["wordGuess"][JSONCounter]["changelist"][wordDrawnCnt]["id"]=(JSONNode)(id.ToString());
		if(guessVideoCompleted)
		{
			globalTimeVideo += 0.1f;
			newJSON["wordGuess"][JSONCounter]["changelist"][wordDrawnCnt]["timestamp"]=(JSONNode)(globalTimeVideo.ToString("000.000"));
		}
		else
		{
			newJSON["wordGuess"][JSONCounter]["changelist"][wordDrawnCnt]["timestamp"]=(JSONNode)((Time.time-videoStartTime).ToString("000.000"));
		}
		newJSON["wordGuess"][JSONCounter]["changelist"][wordDrawnCnt]["targetId"]=(JSONNode)(targetId.ToString());
		wordDrawnCnt ++;
	}        
	/// <summary>
	/// Opens a new snapshot: the answer row as letters or "0" for empty places, all 12 pool entries
	/// as letters or "0" for used tiles, a timestamp built the same way as in recordingGuess, and
	/// the bomb flag. wordDrawnCnt is reset so the following moves fill this snapshot's change
	/// list.
	/// </summary>
	void refreshGuess(int isBomb)
	{
		
		JSONCounter++;
		for(int i=0;i<GuessedWord.Length;i++)
		{
			if(UsedCharDataList.Count > i)
			{
				if(UsedCharDataList[i].isUsed)
					newJSON["wordGuess"][JSONCounter]["upperList"][i]=(JSONNode)UsedCharDataList[i].Name.ToString();
				else
					newJSON["wordGuess"][JSONCounter]["upperList"][i]=(JSONNode)"0";
			}
			else
				newJSON["wordGuess"][JSONCounter]["upperList"][i]=(JSONNode)"0";
		}
		// Reads exactly 12 pool entries, matching the pool size that FillCharList builds.
		for(int i=0;i<12;i++)
		{
			if(!CharDataList[i].isUsed)
				newJSON["wordGuess"][JSONCounter]["lowerList"][i]=(JSONNode)CharDataList[i].Name.ToString();
			else
				newJSON["wordGuess"][JSONCounter]["lowerList"][i]=(JSONNode)"0";            
		}
		if(guessVideoCompleted)
		{
			globalTimeVideo += 0.1f;
			newJSON["wordGuess"][JSONCounter]["timestamp"]=(JSONNode)(globalTimeVideo.ToString("000.000"));
		}
		else
		{
			newJSON["wordGuess"][JSONCounter]["timestamp"]=(JSONNode)((Time.time-videoStartTime).ToString("000.000"));
		}
		newJSON["wordGuess"][JSONCounter]["iBombs"]=(JSONNode)isBomb.ToString();
		wordDrawnCnt = 0;
	}
	/// <summary>
	/// Sends the stored bomb count for the stored user id to the server; a network error shows an
	/// alert and clears the loading overlay.
	/// </summary>
	IEnumerator updateBombs()
	{		
		string url = Global.serverName+"/ws/?c=user&func=updatebombs";
		WWWForm form = new WWWForm();
		form.AddField("user_id",PlayerPrefs.GetString("UserID"));
		form.AddField("iBombs", PlayerPrefs.GetInt("UserBombs"));
		WWW w = new WWW(url, form);
		yield return w;
		if (w.error != null)
		{
			print("its error");
			Alert.Intialise("Something went wrong.", AlertUI.AlertType.Ok,null);
			Global.LoadingEnable=false;
			Global.Loadingtxt=string.Empty;
		}
		else
		{
			string data=w.text;
			JSONNode N=JSONNode.Parse(data);
			int status=N["success"].AsInt;
			if(status	==	0)
			{ /* not updated*/} 
		}
	}
	bool forwardBtnClicked;
	/// <summary>
	/// Marks the drawing replay finished and waits three frames so that pending coroutine blits and
	/// the final line reach rt, then renders the camera once more and copies rt into lastPhoto.
	/// When guessing, it stores the elapsed time as the base for later recorded timestamps, then
	/// checks the word.
	/// </summary>
	IEnumerator takePhoto()
	{
		guessVideoCompleted=true;			
		fastForwarding=false;
		yield return 0;
		yield return 0;
		yield return 0;	
		
		GamePlayCam.Render();
		Graphics.Blit (rt, lastPhoto);
		Recievedrawing=true;

		if(!WordGuessVideoCompleted)
		{
			videoPrevFrameTime = Time.time-videoStartTime;  
			videoFastForwardAfterComplete = true;
		}
		if(!playingFirstVideo)
			globalTimeVideo=Time.time-videoStartTime;
		CheckWord();
	}

	#region drawing
    List<rendererStruct> drawnGm;
    public struct rendererStruct
    {
        public GameObject linePrefab;
        public GameObject startSphere;
        public GameObject endSphere;
    }
	/// <summary>
	/// Parallel to arrays: colour, eraser flag, line width and entry kind (0 stroke, 1 clear-all, 2
	/// undo) for each entry.
	/// </summary>
	List<Color> pointsColor;
	List<int> pointsEraser;
	List<int> pointsSize;
	List<int> pointsUndo; 
    Color currColor;
    int currSize, isEraser;
	bool recording;
	bool recordingPlayedLast;
	#endregion
	#region guess
	/// <summary>
	/// One letter tile. CompareTo orders free tiles before used ones for the sort in SuffleList,
	/// and the struct's default equality on letter and flag is what IndexOf, Contains and FindAll
	/// rely on.
	/// </summary>
	public struct chardata:IComparable
	{
		public char Name;
		public bool isUsed;
		public chardata(char c,bool used)
		{
			Name=c;
			isUsed=used;
		}
		public int CompareTo(object obj)
		{			
			chardata obj1=(chardata)obj;
			return isUsed.CompareTo(obj1.isUsed);
		}
	}
	
	int wordDrawnCnt;
	
	/// <summary>
	/// videoStartTime is the time of the tap to play; globalTimeVideo is the running base for
	/// timestamps recorded after the drawing replay.
	/// </summary>
	private float videoStartTime, videoPrevFrameTime, globalTimeVideo;
	
#endregion
/************************************************************************/
/*				drawing data												*/
/************************************************************************/
	int globalI,globalJ;
	/// <summary>
	/// Cursor into the recorded guess: snapshot index and move index within that snapshot.
	/// </summary>
	int globalIVideo,globalJVideo;
	/// <summary>
	/// A point in the sender's pixel space, scaled to the local screen during replay.
	/// </summary>
	public struct point
	{
		public int x;
		public int y;
		public point(int no1,int no2)
		{
			x=no1;
			y=no2;
		}
	}
	/// <summary>
	/// One list of points per mainArray entry; undo and clear-all entries hold a single default
	/// point.
	/// </summary>
	List<List<point>> arrays;
	List<point> points;
	int id;
	int totalCnt;
	string textFieldString;
	int senderWidth;
	int senderHeight;
	JSONNode currJSON;
	/// <summary>
	/// newJSON is the received pattern plus the player's recorded guess and is saved to
	/// Global.bPattern2; N is the parsed pattern being replayed; JSONCounter is the index of the
	/// current snapshot.
	/// </summary>
	JSONNode newJSON;
	JSONNode N;
	int JSONCounter;
	/************************************************************************/

#region Guess screen
    public static bool bombpurchase,guessDataFetched;
	/// <summary>
	/// Set by the play button; before it is set, OnGUI shows only the header and play button and
	/// Update does not replay anything.
	/// </summary>
	bool TapToPlay;
	public int NoofNotification;
	public int NoOfBomb;
	[HideInInspector]
	public string notificationtext;
	float YPos,Ystartpos,Xpos;
	bool Recievedrawing;

	Texture2D playbtn;
	Texture2D Drawscreenbg;
	Texture2D belowmenubg;
	Texture2D sendbtn;
	Texture2D belowmenuline;
	Texture2D Uppermenuline;
	Texture2D upperColorbg;
	Texture2D addbtn;
	Texture2D round;
	Texture2D notficationbg;
	Texture2D notificationnobg;
	Texture2D correctbg;
	Texture2D enterwordbg;
	Texture2D Incorrectbg;
	Texture2D usebombbtn;
	Texture2D bomb;
	Texture2D wordbg;
	Texture2D Correctlblbg;
	Texture2D Incorrectlblbg;
	Texture2D profilepic;
	Texture2D closebtn;
	Texture2D backbtn;
	Texture2D sufflebtn;
	Texture2D forwardbtn;
	Texture2D wordlbl;
	Texture2D wordemptylbl;
	Texture2D correctwordlbl;
	Texture2D Incorrectwordlbl;
#endregion
	/// <summary>
	/// Set once CheckWord matches the word; it blocks further tile moves, the bomb button and a
	/// second coin award.
	/// </summary>
	bool correct;

	public string GuessedWord; // need to set from back end
    CustomUI UI;
    UpdownPanel LowerPanel;
    UpdownPanel UpperPanel;
    public Camera GamePlayCam;
    AlertUI Alert;

    GUISkin skin;
    GUIStyle LabelStyle1;
	GUIStyle LabelStyle2,LabelStyle3,LabelStyle4;
    List<Color> colors;
	Vector3 bezier_generated_point;
	/// <summary>
	/// CharDataList is the 12-tile pool and UsedCharDataList is the answer row; a placed letter
	/// stays in the pool marked used so it can be found again when it is returned.
	/// </summary>
	public List<chardata> CharDataList,UsedCharDataList;
	/// <summary>
	/// Decoy tiles taken out by the bomb; SuffleList always moves them to the end of the pool.
	/// </summary>
	List<chardata> RemovedChar;
	
}
