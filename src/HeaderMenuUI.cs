//  HeaderMenuUI.cs
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the top header bar on each GUI frame: a back button, coin and bomb counters with their
/// purchase buttons, and a settings button. It also switches which menu component on the main
/// camera is enabled. Its static fields are read and written by other screens, so navigation state
/// lives in Menustack and currentselectedMenu rather than in an instance.
/// </summary>
public class HeaderMenuUI : MonoBehaviour
{
    #region private members 	
    private GUISkin skin;
    private GUIStyle Lablestyle1, Lablestyle2 ;
    private Texture2D addbombbtn,addcoinbtn,backbtn,btnsetting,Turnlbl,Headerbg,addbombbg,addcoinbg;
    private Texture2D coin,bomb;
    private CustomUI UI;
    private float Ypos;
    #endregion

    #region public members    
    [HideInInspector]
    public bool Enable;
    /// <summary>
    /// When true, OnGUI draws the turn banner and moves the button row up from y 157 to y 123.
    /// </summary>
    public static bool turnlblEnable=false;
    /// <summary>
    /// Compared in OnGUI to hide the purchase buttons of the screen that is already open; several
    /// back-button branches set it back to gameselection.
    /// </summary>
    public static selectedMenu currentselectedMenu  = selectedMenu.gameselection;

    /// <summary>
    /// Names of opened screens, used as a navigation stack; only the last entry, and for
    /// CoinPurchaseUI the entry below it, decide where the back button goes.
    /// </summary>
    public static List<string> Menustack =new List<string>();

    #endregion

    #region Delegates
    public event CustomUI.ButtonHandler backbtnHandler;
    public event CustomUI.ButtonHandler addcoinbtnHandler;
    public event CustomUI.ButtonHandler addbombbtnHandler;
    public event CustomUI.ButtonHandler settingbtnHandler;
    #endregion

    #region MonoBehaviour fuctions
    void OnEnable()
    {
        // Ypos, Enable and the static GameSelectionUI.headerDisable are reset on every enable, so
        // a header left disabled shows as active again.
        Ypos=0;
        Enable=false;
        GameSelectionUI.headerDisable=false;
        skin       	    = (GUISkin)Resources.Load("Skin/HeaderMenu");
        // customStyles[0] styles the "your turn" label and customStyles[1] the coin and bomb
        // counts.
        Lablestyle1     = skin.customStyles[0];
        Lablestyle2     = skin.customStyles[1];
        //*********Textures************
        addbombbtn      = (Texture2D)Resources.Load("Common/Menu/addbombbtn");
        addcoinbtn      = (Texture2D)Resources.Load("Common/Menu/addcoinbtn");
        backbtn         = (Texture2D)Resources.Load("Common/Menu/backbtn");
        btnsetting      = (Texture2D)Resources.Load("Common/Menu/btnsetting");
        coin            = (Texture2D)Resources.Load("Common/Menu/coin");
        bomb            = (Texture2D)Resources.Load("Common/Menu/bomb");
        Headerbg        = (Texture2D)Resources.Load("Common/Menu/Headerbg");
        Turnlbl         = (Texture2D)Resources.Load("Common/Turnlbl");
        addcoinbg       = (Texture2D)Resources.Load("Common/Menu/addcoinbg");
        addbombbg       = (Texture2D)Resources.Load("Common/Menu/addbombbg");
        //*********Custom UI*****************
        UI              = new  CustomUI();
        // Handlers are added here and removed in OnDisable, so each enable holds one subscription;
        // removing with a new delegate works because delegates compare equal by target and method.
        backbtnHandler += new CustomUI.ButtonHandler(Onbackbtn_Click);
        addcoinbtnHandler +=new CustomUI.ButtonHandler(Onaddcoinbtn_Click);
        addbombbtnHandler+=new CustomUI.ButtonHandler(Onaddbombbtn_Click);
        settingbtnHandler +=new CustomUI.ButtonHandler(OnSettingbtn_Click);
     }

    void OnDisable()
    {
        backbtnHandler    -= new CustomUI.ButtonHandler(Onbackbtn_Click);
        addcoinbtnHandler -= new CustomUI.ButtonHandler(Onaddcoinbtn_Click);
        addbombbtnHandler -= new CustomUI.ButtonHandler(Onaddbombbtn_Click);
        settingbtnHandler -= new CustomUI.ButtonHandler(OnSettingbtn_Click);

    }
//
    void Update(){               
    }
//
    void OnGUI()
    {
        UI.SetMatrix();
        GUI.depth = 5;
        if(!turnlblEnable){
            // Both header variants start at -Xoffset/ratio and span Screen.width/ratio, the same
            // left shift the left-side buttons use.
            UI.DrawTexture(new Rect(-UI.Xoffset/UI.ratio, 0, Screen.width/UI.ratio, 235), Headerbg);
             Global.ShowLogo();         
             //***Top Panel*/
            Ypos            = 157;
        }else{
            // In the turn-banner layout the background is 30 units shorter and the button row sits
            // 34 units higher than the default 157.
            UI.DrawTexture(new Rect(-UI.Xoffset/UI.ratio, 0, Screen.width/UI.ratio, 205), Headerbg);
            Ypos            = 123;
            UI.DrawTexture(new Rect(-UI.Xoffset/UI.ratio, 0, Screen.width/UI.ratio, 125), Turnlbl); 
            UI.Label(new Rect(260, 37.5f, 200, 60), "your turn", Lablestyle1);
        }
        UI.HoverStatus();       
        // headerDisable is copied into UI.disable every frame, and that flag also gates the Escape
        // check at the end.
        UI.disable =GameSelectionUI.headerDisable;
     //******************** Button Mangement ************

        UI.Button(new Rect(21.5f - UI.Xoffset/UI.ratio,Ypos, 56, 75), backbtn,GUIStyle.none, backbtnHandler,null,false);       
        //********AddCoins Button **********
     if(currentselectedMenu!=selectedMenu.coinpurchase){
        // The button is invisible (empty text, GUIStyle.none) and is drawn before the textures so
        // they appear over it; its width reaches from the left edge to 278+76, e.g. 264.5 when
        // Xoffset is 0, so the background strip and the plus icon both respond to clicks.
        UI.Button(new Rect(89.5f -UI.Xoffset/UI.ratio,Ypos,278-(89.5f-UI.Xoffset/UI.ratio)+76,76),string.Empty, GUIStyle.none, true, addcoinbtnHandler, true);//Add coin btn 
        UI.DrawTexture(new Rect(278,Ypos,76,76), addcoinbtn);
        UI.DrawTexture(new Rect(89.5f -UI.Xoffset/UI.ratio,Ypos,278-(89.5f-UI.Xoffset/UI.ratio),76),addcoinbg); 
    }else{
        // While the coin purchase screen is open no coin button exists, and the background alone
        // fills the whole width.
        UI.DrawTexture(new Rect(89.5f -UI.Xoffset/UI.ratio,Ypos,278-(89.5f-UI.Xoffset/UI.ratio)+76,76),addcoinbg);      
    }
        // Shows the stored UserCoins count; PlayerPrefs returns 0 when the key is absent.
        UI.Label(new Rect(95-UI.Xoffset/UI.ratio,Ypos+10,278-(89.5f-UI.Xoffset/UI.ratio),76),string.Empty+PlayerPrefs.GetInt("UserCoins"), Lablestyle2);
        UI.DrawTexture(new Rect(97.5f-UI.Xoffset/UI.ratio,Ypos+7,62,61), coin);
        // Restores GUI.color to UI.backupcolor before the bomb group is drawn.
        GUI.color =UI.backupcolor;

         //*********AddBombs Button ************
        if(!DrawscreenUI.bombpurchase){
        // This block and the settings button both sit inside the DrawscreenUI.bombpurchase check,
        // so neither is drawn while that flag is set; the bomb button is also hidden on the coin
        // and bomb purchase screens.
        if(currentselectedMenu!=selectedMenu.coinpurchase && currentselectedMenu!=selectedMenu.bombpurchase){
           // The hit area ends at Screen.width/ratio - Xoffset/ratio - 90, which is 12.5 units
           // left of the settings button; with a width of 720 and zero offset it spans 367 to 630,
           // 263 wide.
           UI.Button(new Rect(367,Ypos,Screen.width/UI.ratio-77.5f-UI.Xoffset/UI.ratio-379.5f,76),string.Empty, GUIStyle.none, true, addbombbtnHandler, true);//Add bomb btn 
             UI.DrawTexture(new Rect(367,Ypos,76,76), addbombbtn);
             // The background starts right after the 76-wide icon, so its width is 76 less than
             // the button's.
             UI.DrawTexture(new Rect(367+76,Ypos,Screen.width/UI.ratio-77.5f-UI.Xoffset/UI.ratio-455.5f,76),addbombbg);
        }else{
           UI.DrawTexture(new Rect(367,Ypos,Screen.width/UI.ratio-77.5f-UI.Xoffset/UI.ratio-379.5f,76),addbombbg);  
        }
           UI.Label(new Rect(367+76,Ypos+10,Screen.width/UI.ratio-77.5f-UI.Xoffset/UI.ratio-455.5f-56,76),string.Empty+PlayerPrefs.GetInt("UserBombs"), Lablestyle2);
           // The bomb icon is placed relative to the right edge, so it stays beside the settings
           // button on wider screens.
           UI.DrawTexture(new Rect(Screen.width/UI.ratio-91.5f-UI.Xoffset/UI.ratio-70,Ypos+17.5f,62,41), bomb);
           GUI.color =UI.backupcolor;
        //********Setting Buttuon *******************************
        UI.Button(new Rect(Screen.width/UI.ratio-77.5f-UI.Xoffset/UI.ratio,Ypos, 56, 75), btnsetting,GUIStyle.none, settingbtnHandler,null,true);
    }
        if(GameSelectionUI.headerDisable)
        {
            // A transparent image covers the full 235-high header while it is disabled.
            UI.DrawTexture(new Rect(-UI.Xoffset/UI.ratio, 0, Screen.width/UI.ratio, 235), Global.transperentimg);
        }

        //**********Android BackButton**************
        if (!UI.disable && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)                                                            //--android Back Button--
        {
            // Escape, which the Android back key sends, runs the same handler as the back button;
            // it is skipped while UI.disable is set.
            Onbackbtn_Click();
            return;
        }
    }//Ending_OnGUI
#endregion

     #region  Methods 
//***********************BackButton Click************
         void Onbackbtn_Click()
         {
            // On the login screen, back asks GameSelectionUI to show its alert instead of
            // navigating.
            if(Menustack.Count>=1 && Menustack[Menustack.Count-1]=="LoginUI")
            {
                Camera.main.GetComponent<GameSelectionUI>().SendMessage("ShowAlert");
                return ;
            }
            // Leaving the draw screen's bomb purchase clears the flag, closes BombPurchaseUI and
            // sets the camera background to RGB 190 grey; Menustack is left unchanged.
            if(Menustack[Menustack.Count-1]=="DrawscreenUI"){
                DrawscreenUI.bombpurchase=false;
                Camera.main.GetComponent<BombPurchaseUI>().enabled =false;
                currentselectedMenu = selectedMenu.gameselection;
                Camera.main.backgroundColor   = new Color(190/255f,190/255f,190/255f);
            }
            else if(Menustack[Menustack.Count-1] == "CoinPurchaseUI"){    
                    // Coin purchase returns to what lies beneath it: bomb purchase, the draw
                    // screen's bomb purchase, or otherwise game selection; with fewer than two
                    // entries nothing changes.
                    if(Menustack.Count >= 2)
                    {
                        if(Menustack[Menustack.Count-2] == "BombPurchaseUI")
                        {
                            print("HERE I am");
                            // Global.Disableother runs and BombPurchaseUI is enabled; neither
                            // Menustack nor currentselectedMenu changes in this branch.
                            Global.Disableother();
                            Camera.main.GetComponent<BombPurchaseUI>().enabled       = true;
                            return;
                        }
                        if(Menustack[Menustack.Count-2] == "DrawscreenUI"){
                            // Only CoinPurchaseUI is switched off here, without
                            // Global.Disableother, and DrawscreenUI is pushed so the next back
                            // press takes the draw-screen branch above.
                            Camera.main.GetComponent<CoinPurchaseUI>().enabled       = false;
                            Camera.main.GetComponent<BombPurchaseUI>().enabled       = true;
                            currentselectedMenu = selectedMenu.bombpurchase;
                            Menustack.Add("DrawscreenUI");
                            return;
                        }
                            Global.Disableother();
                            Camera.main.GetComponent<GameSelectionUI>().enabled      = true;
                            currentselectedMenu = selectedMenu.gameselection;
                    }
            }
            else{
              
                        // Any other top entry returns to game selection and resets the stack to
                        // just LoginUI, so the next back press shows the alert.
                        Global.Disableother();
                        Camera.main.GetComponent<GameSelectionUI>().enabled      = true;
                        currentselectedMenu = selectedMenu.gameselection;
                        Menustack.Clear();
                        Menustack.Add("LoginUI");
            
            }
         }

//***********************Onaddcoinbtn_Click******
        void Onaddcoinbtn_Click(){
            // From the draw screen only BombPurchaseUI is closed before coin purchase opens; from
            // anywhere else Global.Disableother runs first.
            if(Menustack[Menustack.Count-1]=="DrawscreenUI")
            {
              Camera.main.GetComponent<BombPurchaseUI>().enabled =false;
            }else
            {
                Global.Disableother();
            }
            Camera.main.GetComponent<CoinPurchaseUI>().enabled = true;
         } 

//***********************Onaddbombbtn_Click******
         void Onaddbombbtn_Click(){
                Global.Disableother();
                Camera.main.GetComponent<BombPurchaseUI>().enabled = true;
        }

//***********************OnSettingbtn_Click******
        void OnSettingbtn_Click()
        {
            // Sets the static GameSelectionUI.disable before enabling SettingMenu.
            GameSelectionUI.disable = true;
            Camera.main.GetComponent<SettingMenu>().enabled = true;


        }
  /// <summary>
  /// Values for currentselectedMenu; OnGUI tests coinpurchase and bombpurchase to decide which
  /// purchase buttons to draw.
  /// </summary>
  public enum selectedMenu
  {
      bombpurchase,
      coinpurchase,
      gameselection,
      Loginscreen
  }

  #endregion //********Ending Methods********
}
