/*
 * Moves a GUI group vertically between two positions in response to EasyTouch swipes and taps. The
 * constructor hooks four handlers onto the static gesture events. A swipe starting in
 * TouchboundArea, or a tap in TapArea, sets dragStart. Swipes then move panelCurrentpos within
 * dragFrom..dragTo, and the swipe end or the tap picks which end to settle at. The host calls
 * AfterDrag each frame to animate toward that end, and wraps its drawing in Begin and End so the
 * group is offset by panelCurrentpos.
 */
using UnityEngine;

public class UpdownPanel : MonoBehaviour {
	/// <summary>
	/// Decides which direction flag maps to which end. In both modes, a drag that ends with a
	/// downward swipe settles at dragTo and one that ends upward settles at dragFrom.
	/// </summary>
	public enum PanelMotionType{
		UPDOWN,
		DOWNUP,
	}
	
	public Rect TouchboundArea;
	public Rect TapArea;
	public PanelMotionType  thisPanelMotiontype;
	/// <summary>
	/// dragInDirection and dragInRevDirection record the end the panel will settle at. During a
	/// swipe both can be true; an up or down swipe end, or a tap, clears one of them again.
	/// </summary>
	public bool dragStart=false,dragInDirection=false,dragInRevDirection=false,dragEnd=false;
	public bool once=false;
	public bool dragEnable;
	public float dragStartTime;
	public float dragFrom,dragTo,panelCurrentpos;
	
	/// <summary>
	/// Length in seconds of the settle animation in AfterDrag, and also how long after the last
	/// gesture event dragStart stays true.
	/// </summary>
	public float TotalDragTime=0.2f;
	
	public float LastdragPos;
	public UpdownPanel(){
		dragStart=dragInDirection=dragInRevDirection=dragEnd=false;
		// Only dragInRevDirection starts set, so a first tap flips to dragInDirection and sends
		// the panel to dragTo for UPDOWN or to dragFrom for DOWNUP.
		dragInRevDirection=true;
		dragStartTime=dragFrom=dragTo=panelCurrentpos=0;
		once=false;
		// These handlers go on static EasyTouch events, so every instance hears every gesture until
		// Release takes them off.
		EasyTouch.On_Swipe+=new EasyTouch.SwipeHandler(On_Drag);
		EasyTouch.On_SwipeStart+=new EasyTouch.SwipeStartHandler(On_DragStart);
		EasyTouch.On_SwipeEnd+=new EasyTouch.SwipeEndHandler(On_DragEnd);
		EasyTouch.On_SimpleTap+=new EasyTouch.SimpleTapHandler(On_SimpleTap);
		
		dragEnable=true;
	}
	
	/// <summary>
	/// Takes the handlers off EasyTouch's events. A panel made with new gets no OnDisable, so its
	/// host calls this from its own.
	/// </summary>
	public void Release(){
		EasyTouch.On_Swipe-=new EasyTouch.SwipeHandler(On_Drag);
		EasyTouch.On_SwipeStart-=new EasyTouch.SwipeStartHandler(On_DragStart);
		EasyTouch.On_SwipeEnd-=new EasyTouch.SwipeEndHandler(On_DragEnd);
		EasyTouch.On_SimpleTap-=new EasyTouch.SimpleTapHandler(On_SimpleTap);
	}
	
	void On_SimpleTap(Gesture g){
		if(dragEnable==false)
			return;
		// A tap toggles the panel to its other end. It saves the current position as the animation
		// start and sets dragEnd so that AfterDrag starts moving at once.
		if(g.IsInRect(TapArea,true)){
			dragStart=true;
				
			if(thisPanelMotiontype==PanelMotionType.UPDOWN)   
			{
				LastdragPos=panelCurrentpos;
				if(dragInRevDirection ==true){
					dragInRevDirection=false;
					dragInDirection=true;
					dragStartTime=Time.time;	
				}
				else if(dragInDirection ==true){
					dragInDirection=false;
					dragInRevDirection=true;
					dragStartTime=Time.time;	
				}
				
			}
			
			else if(thisPanelMotiontype==PanelMotionType.DOWNUP){
				LastdragPos=panelCurrentpos;
				if(dragInDirection==true){
					dragInRevDirection=true;
					dragInDirection=false;
					dragStartTime=Time.time;
				}
				else if(dragInRevDirection==true){
					dragInDirection=true;
					dragInRevDirection=false;
					dragStartTime=Time.time;	
				}
			}
			
			dragEnd=true;
		}
		
	}
	
	void On_DragStart(Gesture g){
		if(dragEnable==false)
			return;
		if(g.IsInRect (TouchboundArea,true)){
			print ("Dragstart");
			dragStart=true;
			dragEnd=false;
			once=false;
		}
	}
	
	void On_Drag(Gesture g){
		
		if(dragEnable==false)
			return;
		if(dragStart==true){
			if(thisPanelMotiontype==PanelMotionType.UPDOWN){
				// Each swipe frame moves the panel by the absolute vertical delta and clamps it to
				// dragFrom..dragTo. For example, at 100 with a 15-pixel downward delta and a
				// dragTo of 110, the panel stops at 110.
				if(g.swipe==EasyTouch.SwipeType.Down && dragInRevDirection==true){
						print("Drag in down");
						dragInDirection=true;
						
						panelCurrentpos+=Mathf.Abs(g.deltaPosition.y);
						dragStartTime=Time.time;
						panelCurrentpos=Mathf.Clamp(panelCurrentpos,dragFrom,dragTo);
						
				}
				else if(g.swipe==EasyTouch.SwipeType.Up && dragInDirection==true){
						dragInRevDirection=true;
						dragStartTime=Time.time;
						
						panelCurrentpos-=Mathf.Abs(g.deltaPosition.y);
						panelCurrentpos=Mathf.Clamp(panelCurrentpos,dragFrom,dragTo);
						
				}
				
			}
			
			
			else if(thisPanelMotiontype==PanelMotionType.DOWNUP){
				print ("dragInRevDirection "+dragInRevDirection);
				print("DragIndirection "+dragInDirection);
				
				if(g.swipe==EasyTouch.SwipeType.Down && dragInDirection==true){
						dragInRevDirection=true;
						
						panelCurrentpos+=Mathf.Abs(g.deltaPosition.y);
						dragStartTime=Time.time;
						panelCurrentpos=Mathf.Clamp(panelCurrentpos,dragFrom,dragTo);
						
				}
				else if(g.swipe==EasyTouch.SwipeType.Up && dragInRevDirection==true){
						dragInDirection=true;
						dragStartTime=Time.time;
						panelCurrentpos-=Mathf.Abs(g.deltaPosition.y);
						print("here");
						panelCurrentpos=Mathf.Clamp(panelCurrentpos,dragFrom,dragTo);
						
				}
			}
			
		}
	}
	void On_DragEnd(Gesture g){
		if(dragEnable==false)
			return;
		if(dragStart==true){
				
			if(thisPanelMotiontype==PanelMotionType.UPDOWN)   
			{
				// The final swipe direction picks the end. The position here becomes the start of
				// the settle animation, and dragStartTime restarts its clock.
				LastdragPos=panelCurrentpos;
				if(g.swipe==EasyTouch.SwipeType.Down && dragInRevDirection ==true){
					dragInRevDirection=false;
					dragInDirection=true;
					dragStartTime=Time.time;	
				}
				else if(g.swipe==EasyTouch.SwipeType.Up && dragInDirection ==true){
					dragInDirection=false;
					dragInRevDirection=true;
					dragStartTime=Time.time;	
				}
				
			}
			
			else if(thisPanelMotiontype==PanelMotionType.DOWNUP){
				LastdragPos=panelCurrentpos;
				if(g.swipe==EasyTouch.SwipeType.Down && dragInDirection==true){
					dragInRevDirection=true;
					dragInDirection=false;
					dragStartTime=Time.time;
				}
				else if(g.swipe==EasyTouch.SwipeType.Up && dragInRevDirection==true){
					dragInDirection=true;
					dragInRevDirection=false;
					dragStartTime=Time.time;	
				}
			}
		}
		
		
		// This is set after every swipe end, even when dragStart was false, so AfterDrag resumes
		// its work each frame after any swipe.
		dragEnd=true;
	}
	
	public void AfterDrag(){
		if(dragEnd){
			// dragStart is cleared only after TotalDragTime has passed since the last drag update,
			// tap or swipe end.
			if(Time.time - dragStartTime > TotalDragTime){
				dragStart=false;
				
			}
			
			if(thisPanelMotiontype==PanelMotionType.DOWNUP){
				if(dragInDirection==true){
					// Mathf.Lerp clamps its factor, so the panel reaches its target after
					// TotalDragTime and stays there. For example, moving from 100 toward 300 with
					// 0.1 of 0.2 s elapsed gives 200.
					panelCurrentpos=Mathf.Lerp(LastdragPos,dragFrom,(Time.time - dragStartTime)/TotalDragTime);
				}
				else if(dragInRevDirection==true){
					panelCurrentpos=Mathf.Lerp(LastdragPos,dragTo,(Time.time - dragStartTime)/TotalDragTime);
				}	
			}
			else if(thisPanelMotiontype==PanelMotionType.UPDOWN){
				if(dragInDirection==true){
					panelCurrentpos=Mathf.Lerp(LastdragPos,dragTo,(Time.time - dragStartTime)/TotalDragTime);
				}
				else if(dragInRevDirection==true){
					panelCurrentpos=Mathf.Lerp(LastdragPos,dragFrom,(Time.time - dragStartTime)/TotalDragTime);
				}	
			}
		}
	}
	
	public void Begin(Rect r){
		// Only the group's y comes from panelCurrentpos; the caller's rect supplies x, width and
		// height. Each Begin needs a matching End in the same OnGUI pass, as GUI.BeginGroup
		// requires.
		GUI.BeginGroup(new Rect(r.xMin,panelCurrentpos,r.width,r.height));
	}
	public void End(){
		GUI.EndGroup();
	}
	
}
