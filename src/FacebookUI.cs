/*
 * Runs an immediate-mode Facebook friends screen that shows a scrolling list of friends grouped
 * under letter headers, a header bar, a footer with Play, Invite and Share buttons, and an A–Z/#
 * index for jumping through the list. The static friend lists come from outside this class. On
 * enable it loads its textures and skin and starts coroutines that fetch friends' profile
 * pictures, caching them in GameSelectionUI.TexContainer. FillFinalList groups the list for the
 * active mode into 27 letter buckets with precomputed panel positions, and updateList rebuilds
 * them every 10 seconds so pictures fetched in the meantime appear. Each frame OnGUI draws buttons
 * first and textures over them, then the list, header, footer and any alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one mode at a time through PlayEnable and InviteEnable; that mode decides which list fills
/// FinalData and what clicking a row does.
/// </summary>
public class FacebookUI : MonoBehaviour {
    CustomUI UI;
    
    
    // Skin
    GUISkin skin;    
    /// <summary>
    /// Taken from the Facebook skin's customStyles in order, so that skin must define at least five
    /// custom styles or OnEnable throws.
    /// </summary>
    GUIStyle Lablestyle1;
    GUIStyle LabelStyle2;
    GUIStyle LabelStyle3;
    GUIStyle LabelStyle4;
    GUIStyle LabelStyle5;
    
    
    // Panel  
    DragablePanel FacebookPanel;          
    
    // Images               
    Texture2D InviteEnablebtn;
    Texture2D InviteDisablebtn;
    Texture2D PlayDisablebtn;
    Texture2D playEnblebtn;
    Texture2D ShareDisablebtn;
    Texture2D ShareEnablebtn;
    Texture2D Headerbg;
    Texture2D Redbg;
    Texture2D backbtn;
    Texture2D lowerbg;    
    Texture2D Panelbox;
    Texture2D PanelSectionLine;   
    Texture2D letterbg;
    Texture2D profilepic;    
    
    // Variable
    float LowePos;
    /// <summary>
    /// Running vertical cursor in panel coordinates, reset to 130 (just under the header) at the
    /// start of each list pass.
    /// </summary>
    float Ypos;     
    /// <summary>
    /// Play and Invite are set as exclusive modes by their handlers; Share is set by its own button
    /// and cleared only by the other two.
    /// </summary>
    bool PlayEnable;
    bool ShareEnable;
    bool InviteEnable;    
    /// <summary>
    /// Scroll animation state used by the letter index: start offset, target offset, and the
    /// Time.time the jump began.
    /// </summary>
    float PanelPos;
    float PanelEndPos;
    float PanelAnimationStartTime;    
    
    /// <summary>
    /// Ordering goes by Name only, and CompareTo throws if handed anything but this struct. Lookups
    /// such as IndexOf and Remove use the default value equality over all fields, so a copy whose
    /// profilepic was replaced no longer matches the stored item.
    /// </summary>
    public struct FacebookFriendData : IComparable {    
       
        public string Name;
        public string fbUId;
        public string picURL; 
        public int gameUId;        
        public Texture2D profilepic;

        public FacebookFriendData(string _Name, Texture2D _profilepic, int _gameUId, string _fbUId, string _picURL)
        {            
            Name = _Name;
            profilepic = _profilepic;
            gameUId = _gameUId;
            fbUId = _fbUId;
            picURL = _picURL;
        }

        public int CompareTo(object obj) {
            FacebookFriendData item = (FacebookFriendData)obj;
            return this.Name.CompareTo(item.Name);
        }
    }   
    
    /// <summary>
    /// One letter bucket: the friends whose names fall under CharName, and the panel Y of that
    /// bucket's header.
    /// </summary>
    public struct NameWiseFilteredData
    {
        public List<FacebookFriendData> data;
        public char CharName;
        public float CharCurrentPos;


        public NameWiseFilteredData(List<FacebookFriendData> _data, char _CharName, float _CharCurrentPos)
        {
            data = _data;
            CharName = _CharName;
            CharCurrentPos = _CharCurrentPos;
        }

    }

    public static List<FacebookFriendData> friendListCurrent;
    public static List<FacebookFriendData> friendListWithoutApp;
    public static List<FacebookFriendData> friendListWithApp;
    
    /// <summary>
    /// Empty until the first fill; each fill replaces it with exactly 27 buckets, including empty
    /// letters.
    /// </summary>
    List<NameWiseFilteredData> FinalData;

    AlertUI Alert;
        
   
    
    public event CustomUI.ButtonHandler playbtnHandler;
    public event CustomUI.ButtonHandler InvitebtnHandler;
    public event CustomUI.ButtonHandler SharebtnHandler;
    public event CustomUI.ButtonHandler backbtnHandler;

    /// <summary>
    /// Runs on every enable and builds fresh UI, panel and alert helpers each time, while the
    /// static friend lists keep their contents across enables.
    /// </summary>
    void OnEnable() {
        Alert = new AlertUI();

        UI = new CustomUI();
        FacebookPanel = new DragablePanel();

        if (friendListWithoutApp == null) {
            friendListWithoutApp = new List<FacebookFriendData>();
        }
        
        if (friendListWithApp == null) {
            friendListWithApp = new List<FacebookFriendData>();
        }

        profilepic = (Texture2D)Resources.Load("GameSelection/profilepic");
        InviteEnablebtn = (Texture2D)Resources.Load("Facebook/InviteEnablebtn");
        InviteDisablebtn = (Texture2D)Resources.Load("Facebook/InviteDisablebtn");
        PlayDisablebtn = (Texture2D)Resources.Load("Facebook/PlayDisablebtn");
        playEnblebtn = (Texture2D)Resources.Load("Facebook/playEnblebtn");
        ShareDisablebtn = (Texture2D)Resources.Load("Facebook/ShareDisablebtn");
        ShareEnablebtn = (Texture2D)Resources.Load("Facebook/ShareEnablebtn");
        Headerbg = (Texture2D)Resources.Load("Common/Menu/Headerbg");
        Redbg = (Texture2D)Resources.Load("Common/Turnlbl");
        backbtn = (Texture2D)Resources.Load("Facebook/backbtn");
        lowerbg = (Texture2D)Resources.Load("Facebook/lowerbg");;            
        Panelbox = (Texture2D)Resources.Load("Common/Panelbox");
        PanelSectionLine = (Texture2D)Resources.Load("Common/PanelSectionLine");             
        letterbg = (Texture2D)Resources.Load("Facebook/letterbg");
        skin = (GUISkin)Resources.Load("Skin/Facebook");
        Lablestyle1 = skin.customStyles[0];
        LabelStyle2 = skin.customStyles[1];
        LabelStyle3 = skin.customStyles[2];
        LabelStyle4 = skin.customStyles[3];
        LabelStyle5 = skin.customStyles[4];
        
        LowePos = 0f;
        Ypos = 0f;        
        PlayEnable = ShareEnable = InviteEnable = false;
                
        playbtnHandler += OnPlaybtn_Click;        
        SharebtnHandler += OnSharebtn_Click;
        InvitebtnHandler += OnInvitebtn_Click;
        backbtnHandler += OnBackbtn_Click;            
        
        // Starts at most ten picture chains, for indices 0 to 9; each chain then starts index
        // id+10 when it finishes, so chain 3 covers indices 3, 13, 23 and so on.
        for (int i = 0; i < 10; i++) {
            if (friendListWithoutApp.Count > i)
                StartCoroutine(getProfilePicofFBfrindWithoutApp(friendListWithoutApp[i], i));
        }

        for (int i = 0; i < 10; i++) {
            if (friendListWithApp.Count > i)
                StartCoroutine(getProfilePicofFBfrindWithApp(friendListWithApp[i], i));
        }
        
        // The list stays empty until updateList first runs half a second later.
        this.FinalData = new List<NameWiseFilteredData>();        
        // Invite is the starting mode, so the first fill uses friends without the app.
        InviteEnable = true;
        // Called by name, so renaming updateList silently stops the refresh.
        InvokeRepeating("updateList", 0.5f, 10f);
    }
    
    /// <summary>
    /// Removing the handlers keeps a later OnEnable from attaching them twice, which would fire
    /// each click twice.
    /// </summary>
    void OnDisable() {        
        FacebookPanel.Release();
        playbtnHandler -= OnPlaybtn_Click;        
        SharebtnHandler -= OnSharebtn_Click;
        InvitebtnHandler -= OnInvitebtn_Click;
        backbtnHandler -= OnBackbtn_Click;
        CancelInvoke("updateList");
    }

    void Update() {                
       FacebookPanel.AfterDrag();
    }
    
    /// <summary>
    /// Decides input state first: loading, a disabled game screen or an open alert blocks every
    /// control and dragging, while an active drag blocks only the buttons.
    /// </summary>
    void OnGUI() {                
        UI.SetMatrix();                
        if (Global.LoadingEnable || GameSelectionUI.disable || Alert.Enable) {
            GameSelectionUI.headerDisable = true;
            UI.disable = true;
            FacebookPanel.dragEnable = false;            
        }
        else {
            if (FacebookPanel.dragStart) {
                UI.disable = true;
                GameSelectionUI.headerDisable = false;
            }
            else {
                GameSelectionUI.headerDisable = false;
                UI.disable = false;
                FacebookPanel.dragEnable = true;
            }   
    
        }
        UI.HoverStatus();        
        
        
        //  Button Section 
        UI.Button(new Rect(0 - UI.Xoffset / UI.ratio, 0, 100, 130), string.Empty, GUIStyle.none, true, backbtnHandler);
                
        // Invisible hit areas that sit under the footer textures drawn below. They use LowePos
        // from the previous frame, so on the first frame LowePos is 0 and they sit at the top of
        // the screen.
        UI.Button(new Rect(56, LowePos / UI.ratio + 23 / 2f, 372 / 2f, 194 / 2f), string.Empty, GUIStyle.none, true, playbtnHandler);
        UI.Button(new Rect(267, LowePos / UI.ratio + 23 / 2f, 372 / 2f, 194 / 2f), string.Empty, GUIStyle.none, true, InvitebtnHandler);
        UI.Button(new Rect(478, LowePos / UI.ratio + 23 / 2f, 372 / 2f, 194 / 2f), string.Empty, GUIStyle.none, true, SharebtnHandler);
                        
        // FriendList UI           
        FacebookFriendListUI();
                
        // Title Section                
        UI.DrawTexture(new Rect((0 - UI.Xoffset) / UI.ratio, 0, Screen.width / UI.ratio, 130), Headerbg);
        // The header is drawn after the list so rows scrolled up slide under it.
        UI.DrawTexture(new Rect((0 - UI.Xoffset) / UI.ratio, 0, Screen.width / UI.ratio, 125), Redbg);                
        UI.Label(new Rect((0-UI.Xoffset)/UI.ratio, 0, Screen.width/UI.ratio,125), "facebook", Lablestyle1);
        UI.DrawTexture(new Rect(30 - UI.Xoffset / UI.ratio, 38f, 58 / 2f, 49), backbtn);        
                                  
        // Footer  Section      
        GUI.color = UI.backupcolor;
        // Footer top in screen pixels, 120 GUI units above the bottom; with a height of 1136 and a
        // ratio of 1 it is 1016.
        LowePos = (Screen.height - (120 * UI.ratio));
        UI.DrawTexture(new Rect((0 - UI.Xoffset) / UI.ratio, LowePos / UI.ratio, Screen.width / UI.ratio, 120), lowerbg);
        // The active mode draws its Disable texture and the other buttons draw their Enable
        // textures. Once Share is on, Play and Invite both show their Enable textures.
        UI.DrawTexture(new Rect(56, LowePos / UI.ratio + 23 / 2f, 372 / 2f, 194 / 2f), PlayEnable && !ShareEnable ? PlayDisablebtn : playEnblebtn);
        UI.DrawTexture(new Rect(267, LowePos / UI.ratio + 23 / 2f, 372 / 2f, 194 / 2f), InviteEnable && !ShareEnable ? InviteDisablebtn : InviteEnablebtn);
        UI.DrawTexture(new Rect(478, LowePos / UI.ratio + 23 / 2f, 372 / 2f, 194 / 2f), ShareEnable ? ShareDisablebtn : ShareEnablebtn);
        
        // Key Action
        if (!UI.disable && Input.GetKeyDown(KeyCode.Escape)) {
            backbtnHandler();
            return;
        }
        
        // Drawn last so the alert sits above everything else.
        if (Alert.Enable) {            
            Alert.Rendrer();
            print("Here start");
        }
    }
    
    /// <summary>
    /// Draws the scrolling list inside the draggable panel, sets the panel's scroll limit, then
    /// draws the letter index outside the panel so the index does not scroll.
    /// </summary>
    void FacebookFriendListUI() {                                      
            
        // Panel Animation
        if (Time.time - PanelAnimationStartTime <= 0.5f)
            FacebookPanel.PanelCurrentPos = Mathf.Lerp(PanelPos, PanelEndPos, (Time.time - PanelAnimationStartTime) / 0.2f);

        Ypos = 130f;                    
        FacebookPanel.Begin(new Rect(0, 0, Screen.width / UI.ratio, 10000000f));
        
        for (int i = 0; i < FinalData.Count; i++) {
            
            // Name Separator
            if (Ypos + FacebookPanel.PanelCurrentPos >= 0 && Ypos + FacebookPanel.PanelCurrentPos <= Screen.height / UI.ratio) {
                GUI.color = UI.backupcolor;
                UI.DrawTexture(new Rect((0 - UI.Xoffset) / UI.ratio, Ypos, Screen.width / UI.ratio, 53), letterbg);
                UI.Label(new Rect(30 - UI.Xoffset / UI.ratio, Ypos, 53, 53), FinalData[i].CharName.ToString(), LabelStyle2);                        
            }
            
            // The 53 header height and the 135 row height must match the values FillFinalList
            // uses, or letter jumps land off target.
            Ypos = Ypos + 53;
            
            for (int j = 0; j < FinalData[i].data.Count; j++) {
                   
                if (Ypos + FacebookPanel.PanelCurrentPos >= 0 && Ypos + FacebookPanel.PanelCurrentPos <= Screen.height / UI.ratio) {                                               
                    
                    GUI.color=UI.backupcolor;
                    // Copies of the loop indices, so each row's click lambda keeps its own row
                    // rather than the loop's final values.
                    int tempi = i;
                    int tempj = j;
                    UI.Button(new Rect(0 - UI.Xoffset / UI.ratio, Ypos, 620, 135), string.Empty, GUIStyle.none, true, () => {
                        if (FB.IsLoggedIn) {
                            if (InviteEnable) {                                
                                FB.Feed(toId: FinalData[tempi].data[tempj].fbUId, link: "http://www.sketchparty.example",
                                linkName: "Let's Play Adult Draw!",
                                linkCaption: "www.sketchparty.example",
                                linkDescription: "Draw me a naughty pic on Adult-Draw ! Try out this cool Adult-Draw app on store", callback: callBackHere);
                            }
                            else if (PlayEnable) {
                                Global.Disableother();
                                Camera.main.GetComponent<GameSelectionUI>().enabled = true;
                                
                                GameSelectionUI.currentPlayerData = new GameSelectionUI.PlayerData(FinalData[tempi].data[tempj].gameUId, 0, FinalData[tempi].data[tempj].Name, FinalData[tempi].data[tempj].profilepic, GameSelectionUI.UnixTimestampFromDateTime(DateTime.UtcNow), 0, string.Empty, 1, string.Empty, 0,0);
                                GameSelectionUI.yourTurnPlayerData.Insert(0,GameSelectionUI.currentPlayerData);        
                                Camera.main.GetComponent<GameSelectionUI>().SendMessage("createNewGame", FinalData[tempi].data[tempj].gameUId);                                                            
                                
                                // Dropping the friend from the with-app list and from the
                                // suggestions keeps them out of the Play list after the next
                                // refill.
                                friendListWithApp.Remove(FinalData[tempi].data[tempj]);
                                var suggestedElement =
                                    GameSelectionUI.SuggestedPlayerData.Find(
                                        p1 => p1.userId == FinalData[tempi].data[tempj].gameUId);
                                GameSelectionUI.SuggestedPlayerData.Remove(suggestedElement);
                            }
                        }
                    });
                    
                    UI.DrawTexture(new Rect(0 - UI.Xoffset / UI.ratio, Ypos, Screen.width / UI.ratio, 135), Panelbox);
                    UI.DrawTexture(new Rect(41.5f - UI.Xoffset / UI.ratio, Ypos + 20, 200 / 2f, 200 / 2f), FinalData[i].data[j].profilepic);
                    UI.Label(new Rect(160 - UI.Xoffset / UI.ratio, Ypos + 20, 1000 / 2f, 120 / 2f), FinalData[i].data[j].Name.ToString(), LabelStyle3);
                    if(InviteEnable)
                        UI.Label(new Rect(160 - UI.Xoffset/UI.ratio, Ypos+ 70, 1000/2f, 120/2f), "Invite to AdultDraw!", LabelStyle5);
                    else if (PlayEnable)
                        UI.Label(new Rect(160 - UI.Xoffset / UI.ratio, Ypos + 70, 1000 / 2f, 120 / 2f), "Play a new Game!", LabelStyle5);                        
                    UI.DrawTexture(new Rect(0 - UI.Xoffset / UI.ratio, Ypos - 4f, Screen.width / UI.ratio, 4), PanelSectionLine);    
                }                                                    
                Ypos = Ypos + 135;                                                                        
            }            
        }     
    
        // Scrolling calculation for Panel
        Rect position = new Rect(0, Ypos - Screen.height / UI.ratio + 120, 0, 0);
        
        FacebookPanel.PanelSize = position.yMin; 
        
        FacebookPanel.End(); 
        
        // Called after End, so the index is drawn in screen coordinates.
        ListSearch();
    }

    /// <summary>
    /// Draws 27 index buttons, A to Z from char codes 65–90 and '#' in place of 91, stepping 35
    /// units down from y 140. A click scrolls the panel to that letter's bucket. Clicks within 0.2
    /// s of the last jump are ignored.
    /// </summary>
    void ListSearch() {
               
        float startYPos = 140;
        // Enalist Search    
        for (int i = 65; i <= 91; i++) {

            
            char character = (char)i;
            if (i == 91)
                character = '#';
            if (UI.Button(new Rect(670 + UI.Xoffset / UI.ratio, startYPos, 30, 30), character.ToString(), LabelStyle4) && Time.time - PanelAnimationStartTime > 0.2f)
            {
            
                List<NameWiseFilteredData> CurrData = FinalData.FindAll(pos => pos.CharName == character);

                // FillFinalList adds one bucket per letter, so this fails only while FinalData is
                // still empty.
                if (CurrData.Count >= 1)
                {
                    print("CLICK HERE");
                    PanelPos = FacebookPanel.PanelCurrentPos;
                    FacebookPanel.dragEnd = false;
                    // Places the bucket header at panel y 127; a header at 588 gives a target of
                    // −461.
                    PanelEndPos = -CurrData[0].CharCurrentPos + 127;
                    
                    // Clamps the jump so it never scrolls past the end of the content.
                    if (-PanelEndPos > FacebookPanel.PanelSize)
                        PanelEndPos = -FacebookPanel.PanelSize;
                    
                    PanelAnimationStartTime = Time.time;
                }

            }
             GUI.color = UI.backupcolor;
            startYPos = startYPos+35;
        }
    }
    
    // OnClickPlay ButtonHandler
    void OnPlaybtn_Click() {
        PlayEnable = true;
        ShareEnable = InviteEnable = false;
        FillFinalList(friendListWithApp);                
    }

    /// <summary>
    /// Shows the success message, or a failure message when FBResult holds an error.
    /// </summary>
    void callBackHere(FBResult fb) {
        Alert.Intialise(string.IsNullOrEmpty(fb.Error)?"Shared on Fb successfully.":"Something went wrong.",AlertUI.AlertType.Ok, null);
    }
    // OnClick Share ButtonHandler
    void OnSharebtn_Click() {
        ShareEnable = true;
        if (FB.IsLoggedIn)
            FB.Feed(toId: FB.UserId, link: "http://www.sketchparty.example",
                linkName: "Let's Play Adult Draw!",
                linkCaption: "www.sketchparty.example",
                linkDescription: "Draw me a naughty pic on Adult-Draw ! Try out this cool Adult-Draw app on store", callback: callBackHere);
        
    }
    
    // OnClick Invite Button Handler
    void OnInvitebtn_Click() {
        InviteEnable = true;
        ShareEnable = PlayEnable = false;        
        FillFinalList(friendListWithoutApp);
    }
    
    // OnClick Back Button Handler
    void OnBackbtn_Click() {
         Global.Disableother();
         Camera.main.GetComponent<GameSelectionUI>().enabled = true;
    }
    
    /// <summary>
    /// Timer callback that rebuilds the buckets for the current mode so newly fetched pictures show
    /// up.
    /// </summary>
    void updateList() {
        if (InviteEnable == true) {
            FillFinalList(friendListWithoutApp);
        }
        else if (PlayEnable == true) {
            FillFinalList(friendListWithApp);
        }
    }

    /// <summary>
    /// Reuses a picture from the shared cache matched by gameUId, or else downloads it and caches
    /// it. Because pd is a struct copy, the picture is stored by finding the item by value,
    /// removing it and inserting the updated copy at the same index. It ends by starting the chain
    /// for index id+10.
    /// </summary>
    IEnumerator getProfilePicofFBfrindWithApp(FacebookFriendData pd, int id) {
        GameSelectionUI.TextureContainer tempContainer =
                    GameSelectionUI.TexContainer.Find(t => t.playerId == pd.gameUId);
            // Find returns a default container with a null tex when nothing matches, which sends
            // the item down the download branch.
            if(tempContainer.tex != null)
            {
                int index = friendListWithApp.IndexOf(pd);
                friendListWithApp.Remove(pd);
                pd.profilepic = tempContainer.tex;
                if (friendListWithApp != null)
                    friendListWithApp.Insert(index, pd);
                
            }
            else
            {
                string url = pd.picURL;
                WWW w = new WWW(url);
                yield return w;                      
                if (w.error == null) {
                    // The list may change while the download is pending, so the item is looked up
                    // again and skipped if it is gone.
                    int index = friendListWithApp.IndexOf(pd);
                    if (index >= 0) {

                        friendListWithApp.Remove(pd);
                        pd.profilepic = w.texture;
                        
                        if (friendListWithApp != null )
                            friendListWithApp.Insert(index, pd);
                        
                    }

                    GameSelectionUI.TexContainer.Add(new GameSelectionUI.TextureContainer(pd.gameUId, w.texture));                        
                }
            }
            
            // In the cache branch nothing has yielded yet, so the next link starts at once and
            // runs up to its own first wait.
            if (friendListWithApp.Count > id + 10) {
                StartCoroutine(getProfilePicofFBfrindWithApp(friendListWithApp[id + 10], id + 10));
            }        
    }

    /// <summary>
    /// Does the same as the with-app version for friends without the app, but matches the cache by
    /// comparing playerId as text with fbUId. New cache entries use the parsed fbUId, which throws
    /// FormatException unless fbUId is numeric.
    /// </summary>
    IEnumerator getProfilePicofFBfrindWithoutApp(FacebookFriendData pd, int id) {
        GameSelectionUI.TextureContainer tempContainer =
                    GameSelectionUI.TexContainer.Find(t => t.playerId.ToString() == pd.fbUId.ToString());
            
            if(tempContainer.tex != null)
            {
                int index = friendListWithoutApp.IndexOf(pd);
                friendListWithoutApp.Remove(pd);
                pd.profilepic = tempContainer.tex;
                if (friendListWithoutApp != null)
                    friendListWithoutApp.Insert(index, pd);
                
            }
            else
            {
                string url = pd.picURL;
                WWW w = new WWW(url);
                yield return w;
                     
                if (w.error == null) {
                    int index = friendListWithoutApp.IndexOf(pd);
                    if (index >= 0) {

                        friendListWithoutApp.Remove(pd);
                        pd.profilepic = w.texture;                                
                        if (friendListWithoutApp != null)
                            friendListWithoutApp.Insert(index, pd);
                        
                    }                    
                    GameSelectionUI.TexContainer.Add(new GameSelectionUI.TextureContainer(Double.Parse(pd.fbUId), w.texture));
                }                
            }

            if (friendListWithoutApp.Count > id + 10) {
                StartCoroutine(getProfilePicofFBfrindWithoutApp(friendListWithoutApp[id + 10], id + 10));
            }
    }
    
    /// <summary>
    /// Builds 27 buckets for A–Z and '#', matching names by their first letter in either case. It
    /// accumulates each bucket's header position with the same 53 and 135 heights the list uses
    /// when drawing.
    /// </summary>
    void FillFinalList(List<FacebookFriendData> list) {       

        FinalData = new List<NameWiseFilteredData>();
        NameWiseFilteredData Obj = new NameWiseFilteredData();

        float currYPos = 130;
        for (int i = 65; i <= 91; i++) {
            Obj = new NameWiseFilteredData();
            char c = (char)i;
            if (i == 91) {
                c = '#';
                
            }
            Obj.CharName = c;
            List<FacebookFriendData> temp = list.FindAll(ch => ch.Name.StartsWith(c.ToString()) || ch.Name.StartsWith(c.ToString().ToLower()));
            // For '#', the StartsWith result is replaced by every name whose first character is
            // not an ASCII letter. That pass reads Name[0], so an empty Name throws here.
            if (i == 91) {
                temp = list.FindAll(ch => ((ch.Name[0] >= 'A' && (ch.Name[0]) <= 'Z') ||
                    (ch.Name[0] >= 'a' && (ch.Name[0] <= 'z'))) == false);
            }
            
            // FindAll copies the matching structs, so later picture updates in the source list
            // show only after the next fill.
            Obj.data = temp;
            
            // CharCurrentPos is the position of this letter's 53-unit header, before its rows. For
            // example, 'A' is at 130, and 3 names under it put the next letter at 130 + 53 + 3 * 135
            // = 588.
            Obj.CharCurrentPos = currYPos;
            currYPos = currYPos + (135 * temp.Count);
            currYPos = currYPos + 53; // offset.
            FinalData.Add(Obj);           
        }
    }
}
