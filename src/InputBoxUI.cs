//  InputBoxUI.cs
using UnityEngine;

/// <summary>
/// A modal text-input panel that another component draws by calling Rendrer from its OnGUI; the
/// caller opens it with Intialise and reads InputText from its OK callback.
/// </summary>
public class InputBoxUI : MonoBehaviour
{
    #region private fields
    private GUISkin skin ;
    private GUIStyle LabelStyle1,LableStyle2,TextBoxStyle1,msgstyle;
    private Texture2D Okbtn,cancelbtn,Okbtn1,cancelbtn1;
    private bool closeAnimationEnable;
    #endregion
    public CustomUI UI;

    #region public fields
    public bool Enable ;
    [HideInInspector]
    public string InputDefaultText;
    [HideInInspector]
    public string HeaderText;
    [HideInInspector]
    public string btnText;
    [HideInInspector]
    public string InputText;

    public InputBoxtype currentInputBoxtype ;
    public KeyBoardInputUI KeyboardInput;
    #endregion
    #region Delegates
    public event CustomUI.ButtonHandler OkbtnHandler;
    public event CustomUI.ButtonHandler CancelbtnHandler;
    #endregion
    /// <summary>
    /// Resources are loaded and the default OK and cancel handlers are attached in the constructor
    /// rather than in OnEnable.
    /// </summary>
    public InputBoxUI ()
    {
        currentInputBoxtype     = InputBoxtype.other;
        UI                      = new CustomUI();
        skin                    = (GUISkin)Resources.Load("Skin/InputBox");
        LabelStyle1             = skin.customStyles[0];
        TextBoxStyle1           = skin.customStyles[1];
        LableStyle2             = skin.customStyles[2];
        InputText               = string.Empty;
        InputDefaultText        = string.Empty;
        HeaderText              = "Search by UserName";
        btnText                 = "Create";
        Enable                  = false;
        Okbtn                   = (Texture2D)Resources.Load("InputBox/Okbtn"); 
        cancelbtn               = (Texture2D)Resources.Load("InputBox/closebtn"); 
        Okbtn1                  = (Texture2D)Resources.Load("InputBox/alertOk"); 
        cancelbtn1              = (Texture2D)Resources.Load("Alert/cancelbtn");                                                  
        //*********Delegates***********
        OkbtnHandler             += new CustomUI.ButtonHandler(OnOkbtn_click);
        CancelbtnHandler         += new CustomUI.ButtonHandler(OnCancelbtn_Click);
    }
    void OnDisable()
    {
        OkbtnHandler             -= new CustomUI.ButtonHandler(OnOkbtn_click);
        CancelbtnHandler         -= new CustomUI.ButtonHandler(OnCancelbtn_Click);
    }

    //
    void Update(){               
    }
    public void Rendrer()
    {   
        // Nothing is drawn and no input is handled until Enable is set, normally by Intialise.
        if(Enable)
        {
            #region GUI_render
            UI.SetMatrix();
            UI.HoverStatus();
            Global.TransperentScreen();
            // Closing takes two steps: a handler records Starttime and sets closeanimation, and
            // once 0.2 s have passed this check hides the box; EaseAnimation is given the same
            // 0.2.
            if(UI.closeanimation && (Time.time-UI.Starttime)>=0.2f)
            { 
                UI.closeanimation=false;
                this.Enable=false;    
            }  
            UI.EaseAnimation(0.2f);
            UI.DrawTexture(new Rect(100,468,520,110), Global.PanelHeader);
            UI.Label(new Rect(100,468,520,110), HeaderText, LabelStyle1);
            UI.DrawTexture(new Rect(100,578,520,240), Global.Panelbox);
            // The returned text is stored back every frame, so InputText holds what the user has
            // typed; 50 and the control name INPUTTEXTFIELD are passed to CustomUI.TextField.
            InputText = UI.TextField(new Rect(130,588,450,97), InputText, 50,TextBoxStyle1,InputDefaultText,"INPUTTEXTFIELD");
             // The other type shows a corner close button and an OK button labelled with btnText;
             // OkCancel shows two image buttons instead.
             if(currentInputBoxtype == InputBoxtype.other)
            {
            UI.Button(new Rect(565,450, 85,85), Global.closebtn,GUIStyle.none, CancelbtnHandler,null,true);
            // Invisible click area under the Okbtn texture and the btnText label, which are drawn
            // after it in the same rectangle.
            UI.Button(new Rect(284,710, 148,91),string.Empty, GUIStyle.none, OkbtnHandler, true, true);
            UI.DrawTexture(new Rect(284,710, 148,91), Okbtn);
            UI.Label(new Rect(284,710, 148,91), btnText,LableStyle2);
            }else if(currentInputBoxtype == InputBoxtype.OkCancel)
            {
                UI.Button(new Rect(168,710,183,82), Okbtn1,GUIStyle.none, OkbtnHandler,null,true);
                UI.Button(new Rect(369,710,183,82), cancelbtn1,GUIStyle.none, CancelbtnHandler,null,true);
            }
           //**********Android BackButton**************
            if (!UI.disable && Input.GetKeyDown(KeyCode.Escape))                                                            //--android Back Button--
            {
                // Escape hides the box at once, with no close animation and without clearing
                // InputText.
                Enable = false;
                return;
            }
        #endregion
        }
    }
 
     #region  Event Handler function
    void OnOkbtn_click()
    {
        UI.Starttime          =Time.time;
        UI.closeanimation     =true;
    }
    void OnCancelbtn_Click()
    {
        // Cancel clears the text before closing, so a caller reading it afterwards sees an empty
        // string.
        InputText             = string.Empty;
        UI.Starttime          = Time.time;
        UI.closeanimation     = true;
    }
    #endregion
    public void Intialise(string _HeaderText, string _btnText, string _InputDefaultText, CustomUI.ButtonHandler OkButtonHandler, InputBoxtype boxtype = InputBoxtype.other  )
    {
        currentInputBoxtype         =   boxtype;
        // Setting the event to null drops OnOkbtn_click and any callback from an earlier call, so
        // each OK press runs only the handler built below.
        OkbtnHandler                =   null;
        Enable                      =   true;
        UI.Starttime                =   Time.time;
        HeaderText                  =   _HeaderText;
        btnText                     =   _btnText;
        InputDefaultText            =   _InputDefaultText;

        if(OkButtonHandler!=null)
        {
           // The caller's handler runs first, while InputText still holds the entered text;
           // clearing the fields and starting the close animation follow.
           OkbtnHandler             +=  ()=>{
                                            OkButtonHandler();   
                                            InputText               =   string.Empty;
                                            InputDefaultText        =   string.Empty;
                                            UI.Starttime            =   Time.time;
                                            UI.closeanimation       =   true;
                                        };

        }else
        {
          // Without a callback, OK only clears both text fields and starts closing.
          OkbtnHandler                  +=  ()=>{
                                            InputDefaultText        =   string.Empty;
                                            InputText               =   string.Empty;
                                            UI.Starttime            =   Time.time;
                                            UI.closeanimation       =   true;
                                        };
        }
    }

    #region EnumDeclaration 
    /// <summary>
    /// Chooses the button layout in Rendrer; other is the default both in the constructor and in
    /// Intialise's parameter.
    /// </summary>
    public enum InputBoxtype 
    {
        OkCancel,
        other
    }
    #endregion 
}   //Ending InputBoxUI
