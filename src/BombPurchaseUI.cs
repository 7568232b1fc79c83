/*
 * Draws a scrollable shop screen in Unity's immediate-mode GUI and sends kiss-bundle and
 * color-pack purchases to the game server. OnEnable loads the skin and textures and rebuilds the
 * three fixed bundles, and Update advances the drag panel each frame. OnGUI then lays out the rows
 * by moving a running ypos cursor down the panel. A row's button opens a confirmation alert, and
 * its Yes callback starts PurchaseBomb or PurchaseColor. Those coroutines set Global.LoadingEnable
 * while they wait, which OnGUI treats as a lock on every control. On success they write the
 * server's coin balance, bomb count or owned-pack list into PlayerPrefs or Global.colorPurchased,
 * which the next OnGUI pass reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
///  Handles all the Purchasing Activity in the Game.
/// </summary>
public class BombPurchaseUI : MonoBehaviour {
	
	/// <summary>
	/// Loaded from Resources in OnEnable; its first five custom styles feed the five label styles
	/// below.
	/// </summary>
	GUISkin skin;//Skin for Required Labels
	/// <summary>
	/// Rebuilt on every enable. While its Enable flag is set, OnGUI locks the shop's buttons,
	/// header and dragging, and renders it last so it sits over the panel.
	/// </summary>
	AlertUI Alert;//Alert Custom UI

	GUIStyle Labelstyle1;//Label Style
	GUIStyle LabelStyle2;//Label Style
	GUIStyle LabelStyle3;//Label Style
	GUIStyle LabelStyle4;//Label Style
	GUIStyle LabelStyle5;//Label Style

	Texture2D purchasebomblbl;//Texture for Purchase bomb label
	Texture2D Purchasebtn;//Texture for Purchase btn
	Texture2D colorslbl;//Texture for colors label
	Texture2D colorsymbol;//Texture for color symbol

	//coin symbol in buy color area
	Texture2D colorpackcoinsymbol; 
	
	/// <summary>
	/// Scroll container. PanelCurrentPos is the scroll offset used to cull rows, PanelSize is
	/// written at the end of each OnGUI pass, and dragStart and dragEnable decide whether the
	/// buttons respond.
	/// </summary>
	DragablePanel bombpurchasePanel;//To Make Panel Dragable
	
	/// <summary>
	/// One kiss bundle row. The symbol is drawn at its own pixel size, val is the count shown and
	/// sent as nos, price is compared with the UserCoins balance, and Extra is a caption line.
	/// </summary>
	public struct bombdata
	{
		public Texture2D symbol;
		public string val;
		public float price;
		public string Extra;

		public bombdata(Texture2D t,string v,float p,string s)
		{
			symbol=t;			
			val=v;
			price=p;
			Extra=s;
		}
		
	}

	Texture2D bombsymbol;//Bomb Symbol

	JSONNode currJSON;
	/// <summary>
	/// Index into colorpacklist, not a pack id; set when a pack row is pressed and read later by
	/// the confirmation callback.
	/// </summary>
	int currentSelectedColorPackid;
	/// <summary>
	/// Index into bombdatalist; it is saved at press time so the confirmation callback knows which
	/// bundle was chosen.
	/// </summary>
	int CurrentSelectBombDataid;

	/// <summary>
	/// Static, so its contents are shared by every instance and survive disable and enable; the ids
	/// in it are matched against Global.colorPurchased.
	/// </summary>
	public static List<colorpack> colorpacklist=new List<colorpack>();// Holds list of colorpack
	
	//Function That intializes the Bomb Purchasing UI
	void OnEnable()
	{
					
		// Marks bomb purchase as the active header menu and pushes this screen's name; each enable
		// adds one more entry to Menustack.
		HeaderMenuUI.currentselectedMenu=HeaderMenuUI.selectedMenu.bombpurchase;		
		HeaderMenuUI.Menustack.Add("BombPurchaseUI");//Set GUI for Heading
		
		UI=new CustomUI();//Initialize the Custom UI
		bombpurchasePanel=new DragablePanel();		
		// The skin must carry at least five custom styles, or the index reads below fail.
		skin=Resources.Load("Skin/Bombpurchase")as GUISkin;
		Labelstyle1=skin.customStyles[0];
		LabelStyle2=skin.customStyles[1];
		LabelStyle3=skin.customStyles[2];
		LabelStyle4=skin.customStyles[3];
		LabelStyle5=skin.customStyles[4];


		Purchasebtn=(Texture2D)Resources.Load("Bombpurchase/Purchasebtn");
		purchasebomblbl=(Texture2D)Resources.Load("Bombpurchase/purchasebomblbl");
		colorslbl=(Texture2D)Resources.Load("Bombpurchase/colorslbl");
		bombsymbol=(Texture2D)Resources.Load("Bombpurchase/bomb");
		colorsymbol=(Texture2D)Resources.Load("Bombpurchase/colorsymbol");
		colorpackcoinsymbol=(Texture2D)Resources.Load("Bombpurchase/colorpackcoinsymbol");
		
		// Cleared first so that enabling the screen again does not append a second set of the
		// three bundles.
		bombdatalist.Clear();
		bombdatalist.Add(new bombdata(bombsymbol,"10",369,""));
		bombdatalist.Add(new bombdata(bombsymbol,"20",698,"save 10%"));
		bombdatalist.Add(new bombdata(bombsymbol,"30",1589,"save 20%"));		


		// The header is switched on here and off again in OnDisable, so it is shown only while
		// this screen is active.
		Camera.main.GetComponent<HeaderMenuUI>().enabled=true;

		Alert=new AlertUI();
	}

	void OnDisable()
	{
		// Undoes OnEnable: releases the drag panel and hides the header component.
		bombpurchasePanel.Release();
		Camera.main.GetComponent<HeaderMenuUI>().enabled=false;
	}

	void Update()
	{
		// Runs each frame so a drag begun in OnGUI keeps moving the panel.
		bombpurchasePanel.AfterDrag();// Check for startdrag
	}
	
	/// <summary>
	/// Layout cursors rewritten on every OnGUI pass; ypos is the top of the next row in unscaled UI
	/// units.
	/// </summary>
	float ypos;
	float xpos;

	List<BombPurchaseUI.bombdata> bombdatalist=new List<BombPurchaseUI.bombdata>();
	/// <summary>
	/// Renders the UI.
	/// </summary>
	void OnGUI()
	{
        UI.SetMatrix();
        GUI.depth = 20;
		//If Drag Panel starts Begin the Dragable Panel
		bombpurchasePanel.Begin(new Rect(0f,0f,2000f,100000f));
		{
			// Content starts 260 units down. With the three bundles, the bomb header sits at 260,
			// its rows at 357, 507 and 657, and the color header at 857.
			ypos=260f;
			
			UI.HoverStatus();
			
			//If Any Loading Actvity Are happening Disable the Buttons.
			if(Global.LoadingEnable==true || GameSelectionUI.disable==true || Alert.Enable==true)
			{
				// A loading request, a disabled game selection screen or an open alert locks
				// buttons, header and dragging together; this is how a running purchase coroutine
				// blocks a second press.
				GameSelectionUI.headerDisable=true;
				UI.disable=true;
				bombpurchasePanel.dragEnable=false;
			}
			else{
				// While the panel is being dragged, buttons are disabled so the drag is not read
				// as a press, but the header stays live and dragEnable is left as it was.
				if(bombpurchasePanel.dragStart==true){
					UI.disable=true;
					GameSelectionUI.headerDisable=false;
				}
				else{
					GameSelectionUI.headerDisable=false;
					UI.disable=false;
					bombpurchasePanel.dragEnable=true;
				}
			}

			//First Label :Bomb Redemption
			UI.DrawTexture(new Rect(21.5f,ypos,677f,97f),Global.PanelHeader);
			UI.DrawTexture(new Rect(127.5f,ypos+18,465,61),this.purchasebomblbl);
			ypos+=97;
			
			//Looping To Display the Bombs
			for(int i=0;i<bombdatalist.Count;i++)
			{
					// A row is drawn only if its on-screen top is between -500 and one screen
					// height in UI units; for example ypos 357 with PanelCurrentPos -1000 gives
					// -643 and is skipped.
					if(ypos+bombpurchasePanel.PanelCurrentPos  >=-500 && ypos+bombpurchasePanel.PanelCurrentPos<=Screen.height/UI.ratio)
					{
						GUI.color=UI.backupcolor;

						//The box For Display Each Item,Both Bomb and Color
						UI.DrawTexture(new Rect(21.5f,ypos,677f,150f),Global.Panelbox);

						// The bundle icon uses the texture's own width and height, so a larger
						// image grows past the 150-unit row.
						UI.DrawTexture(new Rect(40,ypos+48,bombdatalist[i].symbol.width,bombdatalist[i].symbol.height),bombdatalist[i].symbol);	
						UI.DrawTexture(new Rect(21.5f,ypos-4,677f,4f),Global.PanelSectionLine);	
						// An invisible button covers the purchase image drawn just after it, so
						// the visible texture sits on top of the click area.
						UI.Button(new Rect(525f,ypos+30f,150,90f),"",GUIStyle.none,true,()=>{
							// The price is checked against the coin balance read fresh from
							// PlayerPrefs. For example, 698 against a balance of 500 takes the
							// coin-shop path.
							if(bombdatalist[i].price>PlayerPrefs.GetInt("UserCoins"))//If the User Dosen't Have Enough Coins Display the warning and give options
									Alert.Intialise("You don't have enough coins.Would you like to get some?",AlertUI.AlertType.YesCancel,()=>{									
										// Yes swaps screens by disabling this component and
										// enabling the coin shop on the main camera.
										Camera.main.GetComponent<BombPurchaseUI>().enabled=false;
										Camera.main.GetComponent<CoinPurchaseUI>().enabled=true;											
									});
							else{
								// The confirm callback reads this field rather than i, because a
								// lambda inside a for loop captures the one shared loop variable,
								// not its value at that pass.
								CurrentSelectBombDataid=i;
								print ("HERE");
								Alert.Intialise("Are you sure to buy "+ bombdatalist[i].val+" Kisses for " +bombdatalist[i].price+" coins ?"
								                ,AlertUI.AlertType.YesCancel,()=>{//Start the Bomb Purchase Coroutine
									StartCoroutine(PurchaseBomb(CurrentSelectBombDataid));
									
								});	
							}
						},true);
						
						UI.DrawTexture(new Rect(525f,ypos+30f,150,90f),Purchasebtn);
						UI.Label(new Rect(510f,ypos+60f,150,40),bombdatalist[i].price.ToString(),LabelStyle3);
						GUI.color=UI.backupcolor;
						UI.Label(new Rect(200,ypos+50,350,50),bombdatalist[i].val.ToString()+" Kisses",Labelstyle1);
						UI.Label(new Rect(200,ypos+100,350,40),bombdatalist[i].Extra,LabelStyle2);	
																
					}
					// Advances even when the row was culled, so later rows keep their positions
					// while scrolling.
					ypos+=150;
			
			}
			// A 50-unit gap separates the bundle list from the color header.
			ypos+=50;

			//UI For the ColorPack Purchase.
			GUI.color=UI.backupcolor;
			UI.DrawTexture(new Rect(21.5f,ypos,677f,97f),Global.PanelHeader);
			UI.DrawTexture(new Rect(261.5f,ypos+21.5f,197,54),colorslbl);
			ypos+=97;			
			// The loop below draws at most the first 20 packs. With the list DefineColorPack
			// builds, the three-color twenty-first entry is never reached by the five-swatch loop.
			int u;

			//Looping
			for(int i=0;i<colorpacklist.Count && i<20;i++)
			{
				// Same culling rule as the bundle rows, applied to 200-unit color rows.
				if(ypos+bombpurchasePanel.PanelCurrentPos >=-500 && ypos+bombpurchasePanel.PanelCurrentPos<=Screen.height/UI.ratio)
				{
					
					// Only packs missing from Global.colorPurchased get a clickable row; owned
					// packs are drawn for display only.
					if(!Global.colorPurchased.Contains(colorpacklist[i].id))
					{
						UI.Button(new Rect(21.5f,ypos+4,677f,196f),"",GUIStyle.none,true,()=>{
							// The list index is stored here for the Yes callback, which reads it
							// instead of the loop variable.
							currentSelectedColorPackid=i;
							if(colorpacklist[i].val>PlayerPrefs.GetInt("UserCoins"))
								Alert.Intialise("You don't have enough coins.Would you like to get some?",AlertUI.AlertType.YesCancel,()=>{									
									Camera.main.GetComponent<BombPurchaseUI>().enabled=false;
									Camera.main.GetComponent<CoinPurchaseUI>().enabled=true;											
								});
							else
								Alert.Intialise("Are you sure to buy "+ colorpacklist[i].Name+" for " +colorpacklist[i].val+" coins ?",AlertUI.AlertType.YesCancel,()=>{
									StopCoroutine("PurchaseColor");
									StartCoroutine(PurchaseColor(currentSelectedColorPackid));								
								});	
						},true);							
					}

					// The panel box is drawn after the invisible button, so the button only
					// supplies the click area for the whole row.
					UI.DrawTexture(new Rect(21.5f,ypos,677f,200f),Global.Panelbox);
					UI.DrawTexture(new Rect(21.5f,ypos-4,677f,4f),Global.PanelSectionLine);

					if(!Global.colorPurchased.Contains(colorpacklist[i].id))
					{
						// The coin symbol and price appear only on packs not yet owned.
						UI.DrawTexture(new Rect(650f,ypos+15,43f,43f),colorpackcoinsymbol);
						UI.Label(new Rect(545,ypos+20,100,35),colorpacklist[i].val.ToString(),LabelStyle4);
					}

					UI.Label(new Rect(45f,ypos+20,400,35),colorpacklist[i].Name.ToString(),LabelStyle5);

					// Swatches start 30 units in (600/20) and step 100, so the five land at x
					// 51.5, 151.5, 251.5, 351.5 and 451.5.
					xpos=600/20f;
					GUI.color=UI.backupcolor;

					//For Each Color Items in PackList
					for(u=0;u<5;u++)
					{
						if(!Global.colorPurchased.Contains(colorpacklist[i].id))
						{
							// Hovering an unowned row redraws its swatches at 0.3 alpha as press
							// feedback; owned rows always draw at full color.
							if(UI.ButtonHover(new Rect(21.5f,ypos+4,677f,196f)))
								GUI.color=new Color(colorpacklist[i].colors[u].r,colorpacklist[i].colors[u].g,colorpacklist[i].colors[u].b,0.3f);
							else GUI.color=colorpacklist[i].colors[u];
						}
						else GUI.color=colorpacklist[i].colors[u];

						UI.DrawTexture(new Rect(21.5f+xpos,ypos+60,43f,126f),colorsymbol);	
						xpos+=100;
						// Resets the tint after each swatch so the next draw is not coloured by
						// it.
						GUI.color=UI.backupcolor;
					}												
				}
				// Advances past culled rows too, keeping later rows in place.
				ypos+=200;
				GUI.color=UI.backupcolor;
			}


            //At End the Gui End Area
            Rect rect = new Rect(0f, ypos - Screen.height / UI.ratio, 1200f, 200000f);
			// The scroll limit is the content end minus one screen height in UI units. With 20
			// packs, ypos ends at 4954, so a 1280-unit screen gives 3674.
			bombpurchasePanel.PanelSize=rect.yMin;
		}
		bombpurchasePanel.End();
		
		// Drawn after the panel ends so the alert is not clipped or scrolled with the rows.
		if(Alert.Enable==true)//Display Generic Alert
			Alert.Rendrer();
	}	
	
	/// <summary>
	/// Define the Color List.
	/// </summary>
	void DefineColorPack()
	{
		//Hard Coded Colorpack List

		colorpack p=new colorpack();
		p.colors=new List<Color>();
		
		
		//First Color List
		
		p=new colorpack();
		// Each pack gets its own List, since colorpack is a struct and reusing one list object
		// would share colors between packs.
		p.colors=new List<Color>();
		// Ids run from 1 to 21; the server receives them as colors and returns them in its colors
		// array.
		p.id=1;
		p.Name="Skywalker OG";
		// Channels are given as 0–255 and divided by 255f into Unity's 0–1 range, e.g. 211/255f ≈
		// 0.827.
		p.colors.Add(new Color(211/255f,38/255f,38/255f));
		p.colors.Add(new Color(173/255f,1/255f,1/255f));
		p.colors.Add(new Color(251/255f,171/255f,1/255f));
		p.colors.Add(new Color(40/255f,53/255f,116/255f));
		p.colors.Add(new Color(1/255f,88/255f,1/255f));
		// Coin price, compared with UserCoins before buying and sent to the server as coins.
		p.val=999;
		// Appends without clearing, so each call adds another full set of packs.
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=2;
		p.Name="Lucky Seven Purp";
		p.colors.Add(new Color(204/255f,239/255f,120/255f));
		p.colors.Add(new Color(161/255f,221/255f,48/255f));
		p.colors.Add(new Color(243/255f,129/255f,24/255f));
		p.colors.Add(new Color(83/255f,27/255f,	88/255f));
		p.colors.Add(new Color(166/255f,57/255f,168/255f));
		p.val=888;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=3;
		p.Name="Northern Lights";
		p.colors.Add(new Color(1/255f,90/255f,229/255f));
		p.colors.Add(new Color(72/255f,145/255f,197/255f));
		p.colors.Add(new Color(1/255f,209/255f,196/255f));
		p.colors.Add(new Color(125/255f,183/255f,183/255f));
		p.colors.Add(new Color(206/255f,254/255f,254/255f));
		p.val=698;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=4;
		p.Name="Crystal Maiden";
		p.colors.Add(new Color(254/255f,115/255f,115/255f));
		p.colors.Add(new Color(33/255f,172/255f,147/255f));
		p.colors.Add(new Color(60/255f,60/255f,87/255f));
		p.colors.Add(new Color(218/255f,246/255f,246/255f));
		p.colors.Add(new Color(230/255f,251/255f,206/255f));
		p.val=777;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=5;
		p.Name="Amnesia Candy";
		p.colors.Add(new Color(253/255f,158/255f,178/255f));
		p.colors.Add(new Color(251/255f,128/255f,185/255f));
		p.colors.Add(new Color(142/255f,116/255f,184/255f));
		p.colors.Add(new Color(82/255f,45/255f,96/255f));
		p.colors.Add(new Color(32/255f,39/255f,96/255f));
		p.val=369;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=6;
		p.Name="Bitter Sweet Daze";
		p.colors.Add(new Color(96/255f,57/255f,19/255f));
		p.colors.Add(new Color(138/255f,94/255f,60/255f));
		p.colors.Add(new Color(254/255f,148/255f,142/255f));
		p.colors.Add(new Color(242/255f,227/255f,179/255f));
		p.colors.Add(new Color(246/255f,234/255f,221/255f));
		p.val=333;
		colorpacklist.Add(p);


		p=new colorpack();
		p.colors=new List<Color>();
		p.id=7;
		p.Name="Knock Out";
		p.colors.Add(new Color(140/255f,53/255f,35/255f));
		p.colors.Add(new Color(234/255f,123/255f,1/255f));
		p.colors.Add(new Color(254/255f,96/255f,1/255f));
		p.colors.Add(new Color(229/255f,50/255f,1/255f));
		p.colors.Add(new Color(254/255f,216/255f,1/255f));
		p.val=986;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=8;
		p.Name="Kali Mist";
		p.colors.Add(new Color(93/255f,81/255f,81/255f));
		p.colors.Add(new Color(189/255f,	30/255f,	45/255f));
		p.colors.Add(new Color(1/255f,165/255f,81/255f));
		p.colors.Add(new Color(246/255f,219/255f,30/255f));
		p.colors.Add(new Color(1/255f,3/255f,216/255f));
		p.val=869;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=9;
		p.Name="Island Maui Haze";
		p.colors.Add(new Color(214/255f,143/255f,229/255f));
		p.colors.Add(new Color(163/255f,238/255f,128/255f));
		p.colors.Add(new Color(55/255f,220/255f,216/255f));
		p.colors.Add(new Color(247/255f,88/255f,147/255f));
		p.colors.Add(new Color(247/255f,196/255f,10/255f));
		p.val=768;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=10;
		p.Name="Bluecheese";
		p.colors.Add(new Color(214/255f,196/255f,154/255f));
		p.colors.Add(new Color(221/255f,231/255f,219/255f));
		p.colors.Add(new Color(45/255f,186/255f,254/255f));
		p.colors.Add(new Color(71/255f,216/255f,254/255f));
		p.colors.Add(new Color(1/255f,128/255f,229/255f));
		p.val=555;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=11;
		p.Name="Sour Diesel";
		p.colors.Add(new Color(50/255f,180/255f,74/255f));
		p.colors.Add(new Color(145/255f,39/255f,142/255f));
		p.colors.Add(new Color(250/255f,175/255f,64/255f));
		p.colors.Add(new Color(195/255f,153/255f,108/255f));
		p.colors.Add(new Color(146/255f,	148/255f,151/255f));
		p.val=236;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=12;
		p.Name="Grapefruit Haze";
		p.colors.Add(new Color(1/255f,254/255f,1/255f));
		p.colors.Add(new Color(1/255f,254/255f,254/255f));
		p.colors.Add(new Color(254/255f,56/255f,254/255f));
		p.colors.Add(new Color(254/255f,40/255f,1/255f));
		p.colors.Add(new Color(254/255f,254/255f,40/255f));
		p.val=326;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=13;
		p.Name="Silver Thistle";
		p.colors.Add(new Color(229/255f,230/255f,231/255f));
		p.colors.Add(new Color(208/255f,210/255f,211/255f));
		p.colors.Add(new Color(146/255f,148/255f,151/255f));
		p.colors.Add(new Color(88/255f,89/255f,91/255f));
		p.colors.Add(new Color(35/255f,31/255f,32/255f));
		p.val=222;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=14;
		p.Name="White Rhino";
		p.colors.Add(new Color(252/255f,217/255f,203/255f));
		p.colors.Add(new Color(248/255f,172/255f,156/255f));
		p.colors.Add(new Color(244/255f,134/255f,116/255f));
		p.colors.Add(new Color(240/255f,91/255f,74/255f));
		p.colors.Add(new Color(236/255f,28/255f,36/255f));
		p.val=232;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=15;
		p.Name="Cream Caramel";
		p.colors.Add(new Color(252/255f,225/255f,173/255f));
		p.colors.Add(new Color(248/255f,	197/255f,	126/255f));
		p.colors.Add(new Color(244/255f,	174/255f,	86/255f));
		p.colors.Add(new Color(240/255f,	143/255f,	46/255f));
		p.colors.Add(new Color(240/255f,	112/255f,	1/255f));
		p.val=266;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=16;
		p.Name="Cali Gold";
		p.colors.Add(new Color(254/255f,248/255f,196/255f));
		p.colors.Add(new Color(249/255f,238/255f,148/255f));
		p.colors.Add(new Color(248/255f,231/255f,	93/255f));
		p.colors.Add(new Color(251/255f,231/255f,	60/255f));
		p.colors.Add(new Color(249/255f,222/255f,	27/255f));
		p.val=269;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=17;
		p.Name="Booger Kryptonite";
		p.colors.Add(new Color(161/255f,	234/255f,	153/255f));
		p.colors.Add(new Color(124/255f,	229/255f,	112/255f));
		p.colors.Add(new Color(93/255f,	226/255f,	78/255f));
		p.colors.Add(new Color(64/255f,	226/255f,	39/255f));
		p.colors.Add(new Color(39/255f,	213/255f,	9/255f));
		p.val=277;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=18;
		p.Name="Blue Balls";
		p.colors.Add(new Color(153/255f,194/255f,234/255f));
		p.colors.Add(new Color(111/255f,172/255f,229/255f));
		p.colors.Add(new Color(79/255f,154/255f,229/255f));
		p.colors.Add(new Color(39/255f,140/255f,226/255f));
		p.colors.Add(new Color(1/255f,128/255f,229/255f));
		p.val=278;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=19;
		p.Name="Snozberry";
		p.colors.Add(new Color(192/255f,153/255f,234/255f));
		p.colors.Add(new Color(167/255f,112/255f,229/255f));
		p.colors.Add(new Color(150/255f,79/255f,	229/255f));
		p.colors.Add(new Color(124/255f,39/255f,226/255f));
		p.colors.Add(new Color(103/255f,1/255f,228/255f));
		p.val=288;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=20;
		p.Name="Chocolope";
		p.colors.Add(new Color(163/255f,130/255f,120/255f));
		p.colors.Add(new Color(160/255f,	108/255f,	88/255f));
		p.colors.Add(new Color(144/255f,	78/255f,	51/255f));
		p.colors.Add(new Color(105/255f,	45/255f,	20/255f));
		p.colors.Add(new Color(94/255f,	28/255f,	1/255f));
		p.val=298;
		colorpacklist.Add(p);
		
		p=new colorpack();
		p.colors=new List<Color>();
		p.id=21;
		p.Name="Defualt";
		p.colors.Add(Color.black);
		p.colors.Add(Color.red);
		p.colors.Add(Color.blue);
		// A price of 0 passes any affordability check.
		p.val=0;
		colorpacklist.Add(p);
	}
	
	/// <summary>
	/// Purchases the color pack.
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="ListId">List identifier.</param>
	IEnumerator PurchaseColor(int ListId)
	{
		// ListId is a list index. The struct is copied out before the yield, so the id and price
		// sent are fixed at start.
		colorpack TempColorPack=colorpacklist[ListId];
		
		// Setting the loading flag makes OnGUI lock every control until the flag is cleared at the
		// end.
		Global.LoadingEnable=true;
		Global.Loadingtxt="Getting ColorPack";
		
		string url=Global.serverName+"/ws/?c=game&func=buycolors";
		
		WWWForm form=new WWWForm();
		form.AddField("user_id",PlayerPrefs.GetString("UserID"));
		print("Current Selected "+TempColorPack.id+" User ID"+PlayerPrefs.GetString("UserID"));

		// Sends the pack id, not the list index, with its price as text.
		form.AddField("colors",TempColorPack.id);
		form.AddField("coins",TempColorPack.val.ToString());
		
		WWW w=new WWW(url,form);
		// Suspends the coroutine until the request finishes, without blocking frames.
		yield return w;		
		currJSON=null;
		
		//If Request error then Display the Error Message
		if(w.error!=null)
		{
			print("its error");
			// A transport error shows a generic alert and leaves coins and owned packs unchanged.
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
		}
		else
		{
			string data=w.text;
			JSONNode N=null;
			N=JSON.Parse(data);
			// Success is read as text, and any success value whose text contains the character 1
			// counts as a purchase.
			string q=N["success"].ToString();
			
			//If We get success we Set the builder Data Locaaly
			if(q.Contains("1")){
				print (w.text);
				// The owned list is replaced by the server's full list rather than appended to, so
				// local state matches the server's reply.
				Global.colorPurchased.Clear();
				JSONArray Colorpacks=N["colors"].AsArray;
				for(int i=0;i<Colorpacks.Count;i++)
				{
					Global.colorPurchased.Add(Colorpacks[i].AsInt);
				}

				for(int i=0;i<Global.colorPurchased.Count;i++)
				{
					print ("COlOR PACK CODE "+Global.colorPurchased[i]);
				}

				// The balance comes from the server's reply, not from subtracting the price
				// locally.
				PlayerPrefs.SetInt("UserCoins",N["coins"].AsInt);
						
				//Play Success Sound
				Global.SoundManager.SendMessage("playcondominflatingSound");
			}
			else // Display the Error Message
			{
				// The JSON node's text form can carry surrounding quotes, which are removed before
				// the message is shown.
				Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);			
			}
		}
		
	
		// Reached on both the error and the response path, so the controls unlock either way.
		Global.LoadingEnable=false;
		Global.Loadingtxt=string.Empty;		
	}
	
	/// <summary>
	/// Purchases the bomb.
	/// </summary>
	/// <returns>The bomb.</returns>
	/// <param name="ListId">List identifier.</param>
	IEnumerator PurchaseBomb(int ListId)
	{	
		// Copied out before the request, like the color pack, so the count and price sent are
		// fixed at start.
		BombPurchaseUI.bombdata TempbomdData=bombdatalist[ListId];
		
		Global.LoadingEnable=true;
		Global.Loadingtxt="Getting Kisses";
				
		string url=Global.serverName+"/ws/?c=game&func=buybombs";
		
		WWWForm form=new WWWForm();		
		print ("Coins"+TempbomdData.val.ToString());
		form.AddField("user_id",PlayerPrefs.GetString("UserID"));
		// For the second bundle this sends nos "20" and coins "698".
		form.AddField("nos",TempbomdData.val);
		form.AddField("coins",TempbomdData.price.ToString());
		
		WWW w=new WWW(url,form);
		yield return w;		
		currJSON=null;
		
		//If Request error then Display the Error Message
		if(w.error!=null)
		{
			print("its error");
			Alert.Intialise("Something went wrong.",AlertUI.AlertType.Ok,null);
		}
		else
		{									
			JSONNode N=null;
			N=JSON.Parse(w.text);
			string q=N["success"].ToString();
			
			//If We get success we Set the builder Data Locaaly
			if(q.Contains("1")){				
				// Coins and bombs are both replaced by the server's values, so the UI shows what
				// the server recorded.
				PlayerPrefs.SetInt("UserCoins",N["coins"].AsInt);	
				PlayerPrefs.SetInt("UserBombs",N["bombs"].AsInt);
				//Play Success Sound
				Global.SoundManager.SendMessage("PlayKissSound");
			}
			else // Display the Error Message
			{
				Alert.Intialise(N["message"].ToString().Replace("\"",string.Empty).Trim(),AlertUI.AlertType.Ok,null);			
			}
		}			
		// Clears the lock on both error and response paths so OnGUI re-enables the buttons.
		Global.LoadingEnable=false;
		Global.Loadingtxt=string.Empty;		
	}
	
	//Stucture if Colorpack
	public struct colorpack
	{
		public int id;
		public string Name;
		public List<Color> colors;
		/// <summary>
		/// Price in coins; it is an int here, while bombdata.price is a float.
		/// </summary>
		public int val;
		public colorpack(int _id,string _Name,List<Color> c,int v)
		{
			id=_id;
			Name=_Name;
			colors=c;
			val=v;
		}
	}
	
	/// <summary>
	/// Created in OnEnable and used throughout OnGUI for scaling, drawing, hover checks and its
	/// disable flag.
	/// </summary>
	CustomUI UI;
	
}
