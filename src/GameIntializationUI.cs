/*
 * Draws a scrollable IMGUI screen listing ordinary words and bomb-priced special categories, and
 * opens the drawing screen when a word is picked. OnEnable loads the skin and textures and enables
 * the header menu. Each OnGUI pass first decides whether input is blocked, then lays rows out top
 * to bottom inside a draggable panel. Buying a special deducts bombs in PlayerPrefs and then
 * updateBombs posts the new count, switching to that category's word list on success. The static
 * lists must be filled before OnGUI runs with wordFetchingCurrently false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameIntializationUI : MonoBehaviour
{
	#region variables
	
	//here we have declared the styles for the labeles in the custom UI
	GUIStyle LabelStyle1;
	GUIStyle LabelStyle2;
	GUIStyle LabelStyle3;
	GUIStyle LabelStyle4;
	
	CustomUI UI;
	DragablePanel GameIntializationPanel;
	
	GUISkin skin;
	Texture2D chooseonelbl;
	/// <summary>
	/// Only three coin icons exist, so rows after the third are drawn without one (see the Length
	/// check in OnGUI).
	/// </summary>
	Texture2D[] wordcoin = new Texture2D[3];
	Texture2D specialLabel;
	Texture2D bomb;
	
	//declared the list types
	public static List<worddata> worddatalist;
	public static List<Specialdata> specialdatalist;
	
	//declared the structure for the worddata
	public struct worddata
	{
		public int iWordID;
		public string level;
		public string name;
		public int coins;
		
		public worddata(int _iWordID, string _level, string _name, int _coins)
		{
			this.iWordID = _iWordID;
			this.level  = _level;
			this.name   = _name;
			this.coins  = _coins;
		}
	}
	
	//declared the structure for the specialdata
	public struct Specialdata
	{
		public int noofbomb;
		public string categoryName;
		public List<worddata> wordList;
		
		public Specialdata(int _noofbomb,string _categoryName, List<worddata> _wordList)
		{
			this.noofbomb = _noofbomb;
			this.categoryName  = _categoryName;
			this.wordList   = _wordList;
			
		}
		
	}
	public event CustomUI.ButtonHandler specialbtnHandler;
				
	float Ypos;
	bool specialWordListVisible;
	
	 /// <summary>
	 /// The special category just bought; its wordList drives the second view once
	 /// specialWordListVisible is set.
	 /// </summary>
	 Specialdata CurrentData;
	
	JSONNode currJSON;
	
	AlertUI Alert;
	
	/// <summary>
	/// While true, OnGUI draws nothing and OnEnable shows the loading text instead.
	/// </summary>
	public static bool wordFetchingCurrently;
	
	#endregion
	
	#region unity_main_methods
	
	//intializing the script on enable
	void OnEnable()
	{
		//setting the camera background colour
		Camera.main.backgroundColor = new Color(0f,0f,0f);
		specialWordListVisible=false;
		
		//intialising the customui and dragable panel
		UI = new CustomUI();
		GameIntializationPanel = new DragablePanel();
		HeaderMenuUI.turnlblEnable = true;
		
		skin = (GUISkin)Resources.Load("Skin/GameInitialization");
		
		// The GameInitialization skin needs at least four custom styles, or these lookups throw.
		LabelStyle1 = skin.customStyles[0];
		LabelStyle2 = skin.customStyles[1];		
		LabelStyle3 = skin.customStyles[2];
		LabelStyle4 = skin.customStyles[3];
		Ypos = 0;
		
		chooseonelbl = Resources.Load("GameInitialization/chooseonelbl") as Texture2D;	
		
		wordcoin[0] = Resources.Load("GameInitialization/wordcoin1") as Texture2D;	
		wordcoin[1] = Resources.Load("GameInitialization/wordcoin2") as Texture2D;		
		wordcoin[2] = Resources.Load("GameInitialization/wordcoin3") as Texture2D;	
		
		specialLabel = Resources.Load("GameInitialization/specialLabel") as Texture2D;		
		bomb = Resources.Load("GameInitialization/bomb") as Texture2D;	
		
		// The name is pushed onto the header's menu stack on every enable.
		HeaderMenuUI.Menustack.Add("GameIntializationUI");
		Camera.main.GetComponent<HeaderMenuUI>().enabled = true;
		
		Alert = new AlertUI();
		
		if(wordFetchingCurrently)
		{
			Global.LoadingEnable = true;
			Global.Loadingtxt    = "Fetching Word List";
		}
		
	}
	
	//disablling the script
	void OnDisable()
	{
		// Undoes the shared state set in OnEnable, so the next screen starts with the header label
		// off and the header menu disabled.
		GameIntializationPanel.Release();
		specialWordListVisible=false;
		HeaderMenuUI.turnlblEnable= false;
		GameSelectionUI.disable = false;
		Camera.main.GetComponent<HeaderMenuUI>().enabled = false;
	}
	
	#endregion
	
	#region unity_regular_methods

	void Update()
	{
		GameIntializationPanel.AfterDrag();
	}
	
	void OnGUI()
	{
		
		GUI.depth = 20;
		
		UI.SetMatrix();
		UI.HoverStatus();
		
		// Blocking has priority: loading, another screen or an open alert stop both buttons and
		// dragging; while a drag is in progress only buttons are disabled, so releasing a drag is
		// not taken as a click.
		if(Global.LoadingEnable || GameSelectionUI.disable || Alert.Enable)
		{
			UI.disable = true;
			GameSelectionUI.headerDisable = true;
			GameIntializationPanel.dragEnable = false;
		}
		else if(GameIntializationPanel.dragStart)
		{
			UI.disable = true;
			GameSelectionUI.headerDisable = false;
		}
		else
		{
			GameSelectionUI.headerDisable = false;
			UI.disable = false;
			GameIntializationPanel.dragEnable = true;
		}
		
		if(!wordFetchingCurrently)
		{
			//intiaising the starting of the panel
			GameIntializationPanel.Begin(new Rect(0,0,2000,100000));
			
				
				#region word_list
				
				if(!specialWordListVisible)
				{
					Ypos = 226;
					
					UI.DrawTexture(new Rect(21,Ypos,678,97), chooseonelbl);
						
					Ypos += 97;
					for(int i=0;i<worddatalist.Count;i++)
					{
						// Culls rows outside the visible band. For example, with Ypos 323 and
						// PanelCurrentPos -1000 the row sits at -677, below -500, so it is
						// skipped. Ypos still advances so later rows keep their place.
						if((Ypos+GameIntializationPanel.PanelCurrentPos>=-500) && (Ypos+GameIntializationPanel.PanelCurrentPos<=Screen.height/UI.ratio))
						{
							// The button has no style and draws nothing itself; the box and labels
							// drawn after it give the row its look.
							if(UI.Button(new Rect(70,Ypos,678,115),string.Empty,GUIStyle.none))
							{
								Global.currentWord = worddatalist[i];
								
								Global.Disableother();
								
								Camera.main.GetComponent<DrawscreenUI>().enabled = true;
								
							}
							
							UI.DrawTexture(new Rect(21.5f,Ypos,677,115),Global.Panelbox);
							UI.DrawTexture(new Rect(21.5f,Ypos-4,677,4),Global.PanelSectionLine);
							
							UI.Label(new Rect(70,Ypos+44,100,40),worddatalist[i].level,LabelStyle1);
							UI.Label(new Rect(300,Ypos+35,100,40),worddatalist[i].name,LabelStyle2);
							if(wordcoin.Length>i)
							{
								UI.DrawTexture(new Rect(605,Ypos+27.5f,62,60),wordcoin[i]);
							}
						}
						Ypos += 115;
					}
					
					GUI.color = UI.backupcolor;
					
					if(specialdatalist.Count>0)
					{
						UI.Label(new Rect(0,Ypos+50,720,50),"specials!",LabelStyle3);
					}
					
					Ypos += 110;
					
					#region special_list
					
					for(int i=0;i<specialdatalist.Count;i++)
					{
						if((Ypos+GameIntializationPanel.PanelCurrentPos>=-500) && (Ypos+GameIntializationPanel.PanelCurrentPos<=Screen.height/UI.ratio))
						{
							// This overload takes a callback. It spends bombs only if the stored
							// count covers the price, and otherwise offers to buy more.
							UI.Button(new Rect(22,Ypos,676,121),string.Empty,GUIStyle.none,true,()=>{
				
								if(PlayerPrefs.GetInt("UserBombs")>=specialdatalist[i].noofbomb)
								{
									Global.SoundManager.SendMessage("PlayKissSound");
										
									CurrentData = specialdatalist[i];
									
									// The count is lowered locally before the request, because
									// updateBombs reads this new value back from PlayerPrefs and
									// sends it.
									PlayerPrefs.SetInt("UserBombs",PlayerPrefs.GetInt("UserBombs")-specialdatalist[i].noofbomb);
									
									StartCoroutine("updateBombs");
								}
								else
								{	
									// Choosing Yes closes the other screens and opens the bomb
									// purchase screen.
									Alert.Intialise("You don't have enough kisses.Would you like to get some?",AlertUI.AlertType.YesCancel,delegate()
									{
										Global.Disableother();
										
										Camera.main.GetComponent<BombPurchaseUI>().enabled = true;
									});
								};
							});
							
							UI.DrawTexture(new Rect(22,Ypos,676,121),specialLabel);
							UI.Label(new Rect(50,Ypos+60,50,40),specialdatalist[i].noofbomb.ToString(),LabelStyle3);
							UI.DrawTexture(new Rect(106,Ypos+33.5f,83,54),bomb);
							
							UI.Label(new Rect(238,Ypos+45,470,35),specialdatalist[i].categoryName.ToString(),LabelStyle4);
						}
						
						Ypos += 140;
					}
					#endregion
					
				}
				
				#endregion
				
				#region special_list
				
				else if(specialWordListVisible)
				{
					// The special view starts at 100 instead of 226 and reuses the same row
					// layout, with the level replaced by the fixed text "Special".
					Ypos=100;
					
					UI.DrawTexture(new Rect(21,Ypos,678,97), chooseonelbl);
	
					Ypos += 97;
					for(int i=0;i<CurrentData.wordList.Count;i++)
					{
						
						if((Ypos+GameIntializationPanel.PanelCurrentPos>=-500) && (Ypos+GameIntializationPanel.PanelCurrentPos<=Screen.height/UI.ratio))
						{
							if(UI.Button(new Rect(70,Ypos,678,115),string.Empty,GUIStyle.none))
							{
								Global.currentWord = CurrentData.wordList[i];
								
								Global.Disableother();
								
								Camera.main.GetComponent<DrawscreenUI>().enabled = true;
								
							}
							
							UI.DrawTexture(new Rect(21.5f,Ypos,677,115),Global.Panelbox);
							UI.DrawTexture(new Rect(21.5f,Ypos-4,677,4),Global.PanelSectionLine);
							
							UI.Label(new Rect(70,Ypos+44,100,40),"Special",LabelStyle1);
							UI.Label(new Rect(300,Ypos+35,100,40),CurrentData.wordList[i].name,LabelStyle2);
							
						}
						Ypos += 115;
					}

					GUI.color = UI.backupcolor;
					
				}
				#endregion
				
				//finishing the starting of the panel
				GameIntializationPanel.PanelSize = new Rect(0,Ypos+60-Screen.height/UI.ratio,1200,200000).yMin;
				GameIntializationPanel.End();
				
				// The alert renders after End so it is drawn over the panel.
				if(Alert.Enable)
				{
					Alert.Rendrer();
				}
			}
	}
	#endregion
	
	/// <summary>
	/// Sends the user's stored bomb count to the server while the loading overlay is shown, then
	/// acts on the reply.
	/// </summary>
	IEnumerator updateBombs()
	{
		Global.LoadingEnable = true;
		Global.Loadingtxt    = "Loading Data..";
		
		string url = Global.serverName+"/ws/?c=user&func=updatebombs";
		
		WWWForm form = new WWWForm();
		form.AddField("user_id",PlayerPrefs.GetString("UserID"));
		form.AddField("iBombs",PlayerPrefs.GetInt("UserBombs"));
		
		
		WWW w = new WWW(url,form);
		
		yield return w;
		
		// A network error shows a generic alert and clears the loading state; the view does not
		// change.
		if(w.error != null)
		{
			print("its error");
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
			
			Global.LoadingEnable = false;
			Global.Loadingtxt    = string.Empty;
		}
		else
		{
			string data = w.text;
			
			JSONNode  N = JSONNode.Parse(data);
			
			// A success of 0 means the server refused; its message is shown with the JSON quotes
			// stripped off.
			int status = N["success"].AsInt;
			
			if(status == 0)
			{
				Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);		
			}
			else
			{
				// On success the special view opens, the header menu is hidden and the scroll
				// position returns to the top.
				specialWordListVisible = true;
				Camera.main.GetComponent<HeaderMenuUI>().enabled = false;
				GameIntializationPanel.PanelCurrentPos=0;
			}
			
			Global.LoadingEnable = false;
			Global.Loadingtxt    = string.Empty;
		}
	}
}
