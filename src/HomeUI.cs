//  HomeUI.cs
using UnityEngine;

/// <summary>
/// Draws the start screen with a Facebook login button and an email button, and on Escape offers a
/// quit confirmation through an AlertUI it owns and renders itself.
/// </summary>
public class HomeUI : MonoBehaviour
{
    #region private member  
    
    private Texture2D   lowerbg,upperbg,Loginwithfbbtn,UseEmailbtn,UseEmailbtnhover;
    private AlertUI Alert;
    private CustomUI    UI;
    static CustomUI.ButtonHandler fi;
    #endregion

    #region Delegates
    public event CustomUI.ButtonHandler loginfbbtnHandler;
    public event CustomUI.ButtonHandler UseEmailbtnHandler;
    #endregion

    #region MonoBehaviour functions
    void OnEnable()
    {
        //*********Textures************
        lowerbg         = (Texture2D)Resources.Load("Home/lowerbg");
        upperbg         = (Texture2D)Resources.Load("Home/upperbg");
        Loginwithfbbtn  = (Texture2D)Resources.Load("Home/Loginwithfbbtn");
        UseEmailbtn     = (Texture2D)Resources.Load("Home/UseEmailbtn");
        UseEmailbtnhover= (Texture2D)Resources.Load("Home/UseEmailbtnhover");
        //*********Delegates***********
        loginfbbtnHandler         += new CustomUI.ButtonHandler(OnFacebookBtn_click);
        UseEmailbtnHandler        += new CustomUI.ButtonHandler(OnUseEmailBtn_Click);
        //*********Custom UI*****************
        UI = new  CustomUI();
        // A fresh CustomUI and AlertUI are created on every enable, so an alert that was open when
        // the component was disabled is not kept.
        Alert = new AlertUI();
     }
     
     void OnDisable()
     {

        loginfbbtnHandler            -= new CustomUI.ButtonHandler(OnFacebookBtn_click);
        UseEmailbtnHandler           -= new CustomUI.ButtonHandler(OnUseEmailBtn_Click);
     }

    void Update(){               
    }

    void OnGUI()
    {
        UI.SetMatrix();
        // Buttons and the Escape key are blocked while loading is shown or the alert is open, so
        // only the alert takes input.
        if(Global.LoadingEnable||Alert.Enable )
        {
            UI.disable =true;
        }else
        {
            UI.disable = false;
        }
         ShowHomeScreen();
         // The alert is rendered after the home screen so it draws on top.
         if(Alert.Enable)
        {
            Alert.Rendrer();          
        }
        if (!UI.disable &&  Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)                                                            //--android Back Button--
        {
            // The lambda runs only on Yes: it plays a sound and calls Global.Disableother before
            // quitting.
            Alert.Intialise("Are you sure ?\nDo you want to quit game ?", AlertUI.AlertType.YesCancel, () => {
                Global.SoundManager.SendMessage("PlayKissSound");
                Global.Disableother();
                Application.Quit();
                });
                return;
        }


    }
    #endregion 

    #region Methods 

    /// <summary>
    /// Callback function when we will click on the facebook button.
    /// </summary>
    void OnFacebookBtn_click()
    {
        Camera.main.GetComponent<Global>().SendMessage("FBLogin");
    }
    
    void OnUseEmailBtn_Click()
    {
        Camera.main.GetComponent<LoginUI>().enabled = true;
        // Disabling this component runs OnDisable, which removes both button handlers until it is
        // enabled again.
        this.enabled = false;
    }

    void ShowHomeScreen()
    {
       UI.HoverStatus();
       UI.DrawTexture(new Rect(0, -2, 720, 600),upperbg);
       // The lower background starts at y 600, where the 600-high upper image ends, and stretches
       // to the bottom and full width of the screen.
       UI.DrawTexture(new Rect(-UI.Xoffset/UI.ratio,600,Screen.width/UI.ratio,Screen.height/UI.ratio-600),lowerbg); 
       UI.Button(new Rect(50,700, 615, 235),Loginwithfbbtn,GUIStyle.none,loginfbbtnHandler,null,true);
       // Only the email button gets a hover texture.
       UI.Button(new Rect(71,1015, 594, 170),UseEmailbtn,GUIStyle.none,UseEmailbtnHandler,UseEmailbtnhover,true);

    }
    #endregion
}
