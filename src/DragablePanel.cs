/*
 * Runs a scrollable IMGUI panel driven by EasyTouch swipes: swipe handlers move PanelCurrentPos
 * along one axis and record the speed of the release, AfterDrag then eases the position each
 * frame, and Begin/End open a GUI group shifted by that position. The swipe handlers and AfterDrag
 * share the flags dragStart, dragEnd and onceAfterdrag plus the timing fields. The host calls
 * AfterDrag every frame and brackets its panel contents with Begin and End. Position 0 is the
 * resting top or left edge, and negative values scroll the content toward its far end.
 */
using UnityEngine;

public class DragablePanel : MonoBehaviour {
	public enum DragablePanelType{Horizontal,Vertical};
	
	public Rect TouchboundArea;
	/// <summary>
	/// Allow Chay lanh Panel
	/// </summary>
	public bool RefreshingEnable;
	public bool RefreshEnd;
	public bool RefreshStart;

	/// <summary>
	/// DragPanel type 
	/// </summary>
	public DragablePanelType thisDragablePanelType;

	/// <summary>
	/// Kich hoat khas`nang? Keo. Default = true
	/// </summary>
	public bool dragEnable;
	
	/// <summary>
	/// bat dau keo panel 
	/// </summary>
	public bool dragStart;
	
	/// <summary>
	/// ket thuc keo panel
	/// </summary>
	public bool dragEnd;
	public bool dragInDir; // false tren dươi, true duoi len tren
	
	public bool Enable;
	
	public bool onceAfterdrag;

	public float PanelSize;

	public float PanelCurrentPos;
	/// <summary>
	/// tốc độ kéo panel
	/// </summary>
	public float dragSpeed;
	public float dragActionTime; 
	/// <summary>
	/// Vị  trí panel sau lần kéo này
	/// </summary>
	public float PanelPosAfterDrag;  // vi tri panel sau lan keo nay
	
	public float dragTime;

	public float dragEndTime;
	/// <summary>
	/// thời gian để kéo panel người dùng kéo xong 
	/// </summary>
	public float TotaldragTime;

	public float tempdragSpeed;
	public float dragEndStarttime;

	public float RefreshEndTime;

	/// <summary>
	/// Sets defaults and subscribes to EasyTouch's static events, so the handlers stay attached
	/// until Release removes them. TouchboundArea takes the screen size at construction and does
	/// not follow later resizes.
	/// </summary>
	public DragablePanel(){
		RefreshEnd = false;
		RefreshStart = false;
		RefreshingEnable = false;
		TouchboundArea = new Rect(0,0,Screen.width,Screen.height);
		thisDragablePanelType = DragablePanelType.Vertical;
		dragEnable = true;
		
	
		dragSpeed = 50;
		PanelCurrentPos = 0;
		PanelPosAfterDrag = 0;
		TotaldragTime = 0.3f;
		
		dragInDir = false;
		dragEnd = false;
		dragStart = false;
		
		onceAfterdrag = false;
		
		EasyTouch.On_Swipe += On_Drag;
		EasyTouch.On_SwipeStart += On_DragStart;
		EasyTouch.On_SwipeEnd += On_DragEnd;
		EasyTouch.On_TouchDown += On_TouchDown;
	}
	
	/// <summary>
	/// Takes the handlers off EasyTouch's events. A panel made with new gets no OnDisable, so its
	/// host calls this from its own.
	/// </summary>
	public void Release(){
		EasyTouch.On_Swipe -= On_Drag;
		EasyTouch.On_SwipeStart -= On_DragStart;
		EasyTouch.On_SwipeEnd -= On_DragEnd;
		EasyTouch.On_TouchDown -= On_TouchDown;
	}
	
	/// <summary>
	/// Clears the stored release speed so a fresh touch does not add to a previous flick. In
	/// vertical mode it is cleared only when the touch moves less than 5 pixels on y.
	/// </summary>
	void On_TouchDown(Gesture g){
		if(thisDragablePanelType==DragablePanelType.Horizontal){
			tempdragSpeed = 0;
		}
		else if(thisDragablePanelType==DragablePanelType.Vertical&&Mathf.Abs(g.deltaPosition.y)<5){
			tempdragSpeed = 0;
		}
	}
	/// <summary>
	/// A swipe counts only if it begins inside TouchboundArea. Setting dragSpeed back to 50 lets
	/// AfterDrag's inertia branch run again after the next release.
	/// </summary>
	void On_DragStart(Gesture g){
		if(g.IsInRect(TouchboundArea,true)&&dragEnable){
			RefreshEnd = false;
			RefreshStart = false;
			onceAfterdrag = false;
			
			dragStart = true;
			
			dragActionTime = 0;
			
			dragEnd = false;
			dragTime = 0;
			dragSpeed = 50;
			
			PanelPosAfterDrag = 0;
		}
	}
	void On_Drag(Gesture g){
		if(dragEnable&&dragStart){
			dragActionTime = g.actionTime;
			if (thisDragablePanelType == DragablePanelType.Vertical) {		
				// The bound is checked before the move, so a single large delta can carry the
				// position past -(PanelSize + screen size). Up and Left scroll toward negative
				// values.
				if (g.swipe == EasyTouch.SwipeType.Up && PanelCurrentPos >= -(PanelSize + Screen.height)) {	
					dragInDir = true;
					PanelCurrentPos -= Mathf.Abs (g.deltaPosition.y);
				} else if (g.swipe == EasyTouch.SwipeType.Down && PanelCurrentPos <= Screen.height) {
					PanelCurrentPos += Mathf.Abs (g.deltaPosition.y);
					dragInDir = false;
				}
			} else if (thisDragablePanelType == DragablePanelType.Horizontal) {
				if (g.swipe == EasyTouch.SwipeType.Left && PanelCurrentPos >= -(PanelSize + Screen.width)) {
					dragInDir = true;
					PanelCurrentPos -= Mathf.Abs (g.deltaPosition.x);
				} else if (g.swipe == EasyTouch.SwipeType.Right && PanelCurrentPos <= Screen.width) {
					PanelCurrentPos += Mathf.Abs (g.deltaPosition.x);
					dragInDir = false;
				}
			}
		}
	}
	/// <summary>
	/// In vertical mode tempdragSpeed gains swipeLength*10; for example, a 50-pixel swipe adds 500.
	/// In horizontal mode it gains swipeLength*2. It accumulates across flicks until On_TouchDown
	/// or AfterDrag clears it.
	/// </summary>
	void On_DragEnd(Gesture g){
		if(dragEnable&&dragStart){
			PanelPosAfterDrag = PanelCurrentPos;
			dragEnd = true;
			dragStart = false;
			dragTime = Time.time;
			if(thisDragablePanelType==DragablePanelType.Vertical){
				if(g.swipe==EasyTouch.SwipeType.Up||g.swipe==EasyTouch.SwipeType.Down){
					tempdragSpeed+=g.swipeLength*10;
				}
				else
					tempdragSpeed = 0;
			}
			else if(thisDragablePanelType==DragablePanelType.Horizontal){
				if(g.swipe==EasyTouch.SwipeType.Left||g.swipe==EasyTouch.SwipeType.Right){
					tempdragSpeed+=g.swipeLength*2;
				}
				else
					tempdragSpeed = 0;
			}
		}
	}
	
	/// <summary>
	/// AfterDrag relies on Time.deltaTime, so it is meant to run once per frame.
	/// </summary>
	public void AfterDrag(){
		if(dragEnable){
			// After the host sets RefreshEnd, a panel held at 100 eases back to 0.
			if(RefreshingEnable&&RefreshEnd){
				PanelCurrentPos = Mathf.Lerp(PanelCurrentPos,0,Time.deltaTime*5);
			}
			if(dragEnd){
				
				if(thisDragablePanelType==DragablePanelType.Vertical){
					// The first frame that inertia has stopped records the current position as the
					// base for snapping.
					if(dragSpeed <= 0&&!onceAfterdrag){
						onceAfterdrag = true;
						dragEndStarttime = Time.time;

						PanelPosAfterDrag = PanelCurrentPos;
					}
					if(PanelPosAfterDrag<0&&PanelPosAfterDrag>-PanelSize&&dragSpeed > 0){
						// Inertia fades linearly to zero over one second after release. With
						// tempdragSpeed 500, the speed is 250 after 0.5 s, which moves the panel
						// 250*deltaTime pixels that frame.
						dragSpeed = Mathf.Lerp(tempdragSpeed,0,(Time.time-dragTime)/1);
						if(dragInDir)
							PanelCurrentPos-= dragSpeed*Time.deltaTime;
						else
							PanelCurrentPos+= dragSpeed*Time.deltaTime;
						PanelPosAfterDrag = PanelCurrentPos;
					}
					else{
						// Past the start edge, the panel eases back to 0 by a fixed share each
						// frame. With refreshing enabled, a pull of at least 100 raises
						// RefreshStart and holds the panel at 100 instead.
						if(PanelPosAfterDrag>=0){
							if(!RefreshingEnable){
								print("Panelsize:"+PanelSize);
								PanelCurrentPos = Mathf.Lerp(PanelCurrentPos,0,Time.deltaTime*5);
							}
							else if(!RefreshEnd){
								if(PanelPosAfterDrag>=100){
									print("HERE "+RefreshStart);
									RefreshStart = true;
									PanelCurrentPos = Mathf.Lerp(PanelCurrentPos,100,Time.deltaTime*5);
								}
								else{
									PanelCurrentPos = Mathf.Lerp(PanelCurrentPos,0,Time.deltaTime*5);
								}
							}
						}
						else if(PanelPosAfterDrag<=-PanelSize){
							// This test reduces to PanelSize > 0. Content without length eases
							// back to 0 instead of to -PanelSize.
							if(PanelSize+Screen.height>Screen.height){
								PanelCurrentPos = Mathf.Lerp(PanelCurrentPos,-PanelSize,Time.deltaTime*5);
							}
							else{
								PanelCurrentPos = Mathf.Lerp(PanelCurrentPos,0,Time.deltaTime*5);
							}
						}
						tempdragSpeed = 0;
					}				
				}
				else if(thisDragablePanelType==DragablePanelType.Horizontal){
					if(dragSpeed <= 0&&!onceAfterdrag){
						onceAfterdrag = true;
						dragEndStarttime = Time.time;

						PanelPosAfterDrag = PanelCurrentPos;
					}
					if(PanelPosAfterDrag<0&&PanelPosAfterDrag>-PanelSize&&dragSpeed > 0){
						dragSpeed = Mathf.Lerp(tempdragSpeed,0,(Time.time-dragTime)/1);
						if(dragInDir)
							PanelCurrentPos-= dragSpeed*Time.deltaTime;
						else
							PanelCurrentPos+= dragSpeed*Time.deltaTime;
						PanelPosAfterDrag = PanelCurrentPos;
					}
					else if(PanelPosAfterDrag>0){
						// Horizontal snapping uses time rather than a per-frame share: it reaches
						// the target TotaldragTime after release. With 0.3 s and a start of 60,
						// the value is 30 after 0.15 s.
						PanelCurrentPos = Mathf.Lerp(PanelPosAfterDrag,0,(Time.time-dragTime)/TotaldragTime);
					}
					else if(PanelPosAfterDrag<-PanelSize){
						if(PanelSize+Screen.width>Screen.width){
							PanelCurrentPos = Mathf.Lerp(PanelPosAfterDrag,-PanelSize,(Time.time-dragTime)/TotaldragTime);
						}
						else{
							PanelCurrentPos = Mathf.Lerp(PanelPosAfterDrag,0,(Time.time-dragTime)/TotaldragTime);
						}	
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Call this only inside OnGUI, and always pair it with End. It moves only the scrolled axis
	/// and keeps the other coordinate of PanelRect.
	/// </summary>
	public void Begin(Rect PanelRect){
		if(thisDragablePanelType==DragablePanelType.Vertical){
			GUI.BeginGroup(new Rect(PanelRect.xMin,PanelCurrentPos,PanelRect.width,PanelRect.height));
		}
		else if(thisDragablePanelType==DragablePanelType.Horizontal){
			GUI.BeginGroup(new Rect(PanelCurrentPos,PanelRect.yMin,PanelRect.width,PanelRect.height));
		}
	}
	
	public void End(){
		GUI.EndGroup();
	}

}
