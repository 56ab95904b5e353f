/*
 * Drives the citizens panel, which has a recruit view for incoming requests and responses and an
 * army view that pages through current citizens. Start resolves its helpers, sends a
 * delete-responses call, builds the first army page and hooks the footer invites button.
 * PlayerManager poll updates rebuild the recruit list while the citizen screen is current. Button
 * handlers send REST calls whose callbacks store the returned JSON on PlayerManager and rebuild
 * the affected list. Each row's GameObject name holds the request id or citizen name, and handlers
 * read it back through UIButton.current.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class CitizensControl : MonoBehaviour
{
    // public variables
    public UITexture backgroundImg;
    public UITexture background;
    public UITexture tabBar;
    public UITexture genericMsgBox;
    public UITexture myArmyBtn;
    public UITexture recruitBtn;
    public UITexture previousBtn;
    public UITexture nextBtn;
    public UITexture invite;

    public UILabel recruit;
    public UILabel myArmy;
    public UILabel description;
    public UILabel intruction;

    /// <summary>
    /// Start replaces whatever the inspector assigned with a lookup by path.
    /// </summary>
    public GameObject acceptAll;

    // private variables
    private int startCount;
    /// <summary>
    /// Inclusive index of the last citizen shown. AddCitizens derives it from startCount and clamps
    /// it to the last valid index.
    /// </summary>
    private int endCount;
    /// <summary>
    /// Encoded name of the row whose Dismiss was pressed. It is held here because the delete
    /// request is only sent later, from the alert's callback.
    /// </summary>
    private string citizenToDelete;
    public GameObject inviteField;

    private SettingsParser settingsParser;
    private RestAPICaller Rest;
    private UIItemFactory itemFactory;
    private SkinParser skin;
    private JSONNode screenJson;
    private ScreenParser screen;

    private PlayerManager playerManager;

    /// <summary>
    /// Subscribes each time the component is enabled. The matching removal is in OnDestroy.
    /// </summary>
    void OnEnable()
    {
        playerManager = SingeltonBase<PlayerManager>.Instance;
        playerManager.OnPollDataUpdate += OnScreenChangeHandler;
    }
    
    void OnDestroy()
    {
        // Removing the handler stops PlayerManager from calling into this component after it is
        // destroyed.
        playerManager.OnPollDataUpdate -= OnScreenChangeHandler;
    }

    // Use this for initialization
    void Start()
    {
        // These lookups go by object name and tag, so _UIItemFactoryManager, controller and the
        // MainController-tagged object must exist when Start runs.
        this.itemFactory = GameObject.Find ("_UIItemFactoryManager").GetComponent<UIItemFactory> ();
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
        this.settingsParser = GameObject.Find("controller").GetComponent<SettingsParser>();
        this.skin = GameObject.FindGameObjectWithTag ("MainController").GetComponent<SkinParser>();
        this.screen = GameObject.FindGameObjectWithTag ("MainController").GetComponent<ScreenParser>();
        // Only a placeholder. parseScreen replaces it before setControls or setArmySceneView reads
        // it.
        screenJson = new JSONNode();

        // The CitizensPanel clone must already sit under GameRoot with this child path, or the
        // chain of Find calls throws.
        acceptAll = GameObject.Find("GameRoot").transform.Find ("CitizensPanel(Clone)").Find ("RecruitView").Find ("acceptAll").gameObject;
        DelegateManager.ResponseDelegate resDelegate = deleteResponses;
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        // Sends no parameters. Its callback, deleteResponses, does nothing with the reply.
        Rest.callAPI(paramDict, RestAPICaller.APIType.DELETE_RESPONSES, resDelegate);

        // Builds the first army page, since startCount still holds its default of 0.
        AddCitizens();

        // The footer invites button switches this panel to the recruit view.
        EventDelegate.Add(GameObject.Find("GameRoot").transform.Find ("FooterPanel").Find ("Footer").Find ("footerInvites").GetComponent<UIButton>().onClick, clearScrollViewForFooterInvitesButton);
    }

    private void OnScreenChangeHandler()
    {
        // Only the citizen screen state triggers a rebuild. Every other state is ignored.
        PlayerManager.UpdateScreens currentScreen = playerManager.GetScreenState();
        
        switch (currentScreen) {

        case PlayerManager.UpdateScreens.CITIZEN_SCREEN:
            // this updates the citizen data on the main screens
            UpdateCitizenData ();
            break;
        }
    }



    // this sets the main controls on the screen
    public void setControls(JSONNode citizensNode, SkinParser skin)
    {
        string title = citizensNode ["title"];
        // The type of the first cell picks the skin group used for the background, the invite
        // image and both labels.
        string skinType = citizensNode ["cells"] [0] ["type"];

        Debug.Log ("Background Skin : " + citizensNode.ToString());

        // set skin items
        this.backgroundImg.GetComponent<UITexture>().mainTexture = skin.getImageByName (citizensNode["background"]);
        this.background.GetComponent<UITexture>().mainTexture = skin.getImage(skinType, "background");
        this.invite.GetComponent<UITexture>().mainTexture = skin.getImage(skinType, "invite_image");

        // set skin text values
        this.description.text = "Invite friends to join your empire. When you battle rivals, more citizens will help you achieve victory.";
        // The fixed text is assigned first and then handed to skin.setLabel with the description
        // entry for this skin type.
        skin.setLabel (this.description.gameObject, skinType, "description");
        this.intruction.text = "Enter your friend's code in the box below and press \"invite\" to add them to your citizens.";
        skin.setLabel (this.intruction.gameObject, skinType, "instruction");

        // set button events
        EventDelegate.Add(this.invite.GetComponent<UIButton>().onClick, SendRequest);

        // load the citizen data
        this.UpdateCitizenData();
    }

    // update data of the citizens on screen
    void UpdateCitizenData(){

        // Declared outside the loop. A response whose accepted field is neither "false" nor "true"
        // reuses the previous row's message, or null for the first row.
        string userMessage = null;

        // Container for recruit rows. Its children are removed so a rebuild doesn't stack rows on
        // the old ones.
        GameObject itemsTable = this.gameObject.transform.Find("RecruitView").gameObject.transform.Find("ScrollViewRecruit").gameObject;

        this.itemFactory.removeAllChildren (itemsTable);

        string template = "recruit_item";

        JSONNode citizenRequests = SingeltonBase<PlayerManager>.Instance.citizenRequests;
        JSONNode citizenResponses = SingeltonBase<PlayerManager>.Instance.citizenResponses;
        
        Debug.Log("Citizens Requests :  " + citizenRequests.ToString());
        Debug.Log("Citizens Resp  :  " + citizenResponses.ToString());

        // Rows stack downward from y = 185 in steps of 110, responses first and then requests. For
        // example, two responses and one request land at 185, 75 and -35.
        float totalHeight = 185f;

        // Accept-all is shown only while requests are pending.
        if(citizenRequests.Count > 0){

            this.acceptAll.gameObject.SetActive(true);

            EventDelegate.Add(this.acceptAll.GetComponent<UIButton>().onClick, AcceptAllClicked);
        }
        else{
            this.acceptAll.gameObject.SetActive(false);
        }

        // If the user rejected/accepted our request or responded in general
        if(citizenResponses.Count > 0){
            for(int i = 0; i < citizenResponses.Count; i++){
                Dictionary<string, string> dict = new Dictionary<string, string>();

                // The accepted flag arrives as a string and is matched against the literal text.
                if(((string)citizenResponses[i]["accepted"]).CompareTo("false") ==0){
                    userMessage = (string)citizenResponses[i]["sender_name"] +" denied your request.";
                }
                else if(((string)citizenResponses[i]["accepted"]).CompareTo("true")==0){
                    userMessage = (string)citizenResponses[i]["sender_name"] +" accepted your request.";
                }

                dict.Add("name", "RequestItem");
                dict.Add("description", userMessage);

                // GetUIItem picks the template named by the dict's name entry, and AddChild
                // instantiates it under the recruit container.
                GameObject uiResponse = NGUITools.AddChild(itemsTable, this.itemFactory.GetUIItem(dict));
                uiResponse.transform.localPosition = new Vector3(0f, totalHeight, 0);
                totalHeight -= 110;

                // The row takes the encoded sender name so ArmyProfileClicked, which reads the
                // profile button's parent name, can fetch that player's profile.
                uiResponse.name = SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters ((string)citizenResponses [i] ["sender_name"], false);

                // Only response rows move the description and shrink its font. Request rows keep
                // the template layout.
                uiResponse.transform.Find ("description").gameObject.transform.localPosition = new Vector3 (57, -142, 0);
                uiResponse.transform.Find ("description").GetComponent<UILabel> ().fontSize = 23;

                EventDelegate.Add(uiResponse.transform.Find ("profile").gameObject.GetComponent<UIButton>().onClick, ArmyProfileClicked);
            }
        }

        // Add the request data
        if(citizenRequests.Count > 0){

            for(int i = 0; i < citizenRequests.Count; i++){

                Dictionary<string, string> dict = new Dictionary<string, string>();

                userMessage = (string)citizenRequests[i]["sender_name"] + ", Level " + (string)citizenRequests[i]["sender_level"] + ", " + (string)citizenRequests[i]["sender_class"] + " of " + (string)citizenRequests[i]["sender_god"];

                dict.Add("name", "RequestItem");
                dict.Add("description", userMessage);

                GameObject ui = NGUITools.AddChild(itemsTable, this.itemFactory.GetUIItem(dict));
                ui.transform.localPosition = new Vector3(0f, totalHeight, 0);
                totalHeight -= 110;
                // The row is named with request_id because AcceptClicked and RejectClicked read
                // the clicked button's parent name as the id.
                ui.name = (string)citizenRequests[i]["request_id"];

                EventDelegate.Add(ui.transform.Find ("accept").gameObject.GetComponent<UIButton>().onClick, AcceptClicked);
                EventDelegate.Add(ui.transform.Find ("reject").gameObject.GetComponent<UIButton>().onClick, RejectClicked);

                EventDelegate.Add(ui.transform.Find ("profile").gameObject.GetComponent<UIButton>().onClick, profileClicked);

                // Here the profile button itself takes the sender name, because profileClicked
                // reads UIButton.current.name rather than the parent's name, which holds the
                // request id.
                ui.transform.Find ("profile").gameObject.name = SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters((string)citizenRequests[i]["sender_name"], false);


                // Accept and reject are switched on only for request rows. Response rows keep the
                // template's state.
                ui.transform.Find ("accept").gameObject.SetActive(true);
                ui.transform.Find ("reject").gameObject.SetActive(true);
            }
        }
    }



    /// <summary>
    /// Callback for the DELETE_RESPONSES call made in Start. It takes no action on the reply.
    /// </summary>
    private void deleteResponses(string response){

    }

    // AcceptAll responses
    void AcceptAllClicked(){
        // The parent name serves only as a guard, needing more than one character. The request
        // itself carries nothing but accept=true.
        string name = UIButton.current.transform.parent.name;

        if(name != null && name.Length > 1){
            Dictionary<string, string> _params = new Dictionary<string, string>();
            _params.Add("accept", "true");

            DelegateManager.ResponseDelegate resDelegate = accept_reject_Response;
            Rest.callAPI(_params, RestAPICaller.APIType.ACCEPT_ALL_REQUEST, resDelegate);
        }
    }

    /// <summary>
    /// Returns to the main menu state.
    /// </summary>
    public void ButtonClicked()
    {
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }
    
    // accepting the users request to join their army
    void AcceptClicked(){
        // The id comes from the row name set in UpdateCitizenData. Names of length 0 or 1 send
        // nothing.
        string request_id = UIButton.current.transform.parent.name;

        if(request_id != null && request_id.Length > 1){

            Dictionary<string, string> _params = new Dictionary<string, string>();
            _params.Add("accept", "true");
            _params.Add("request_id", request_id);
            
            DelegateManager.ResponseDelegate resDelegate = accept_reject_Response;
            // Accept and reject use the same API type and differ only in the accept flag.
            Rest.callAPI(_params, RestAPICaller.APIType.ACCETP_REQUEST, resDelegate);
        }
    }
    
    // rejecting the users request to join their army
    void RejectClicked(){
        string reject_request_id = UIButton.current.transform.parent.name;
        
        if(reject_request_id != null && reject_request_id.Length > 1){
            Dictionary<string, string> _params = new Dictionary<string, string>();
            _params.Add("accept", "false");
            _params.Add("request_id", reject_request_id);

            DelegateManager.ResponseDelegate resDelegate = accept_reject_Response;
            Rest.callAPI(_params, RestAPICaller.APIType.ACCETP_REQUEST, resDelegate);
        }
    }

    private void accept_reject_Response(string response){
        Debug.Log("User Accept/Reject Response : " + response);

        // Replaces the pending requests with the citizen_requests array from the reply, so the
        // rebuild below shows the server's current list.
        SingeltonBase<PlayerManager>.Instance.citizenRequests = JSONNode.Parse(response) ["citizen_requests"];

        // Reparses the recruit screen description and reapplies it. setControls itself calls
        // UpdateCitizenData, and the call that follows rebuilds the list once more.
        screenJson = screen.parseScreen("citizens_scene", "citizen_recruit_scene");
        setControls(screenJson, skin);

        UpdateCitizenData ();
    }

    // the second step of sending an invite request
    void SendRequest(){

        // The typed code is sent as-is as army_code.
        string invite = inviteField.GetComponent<UIInput> ().value;

        Dictionary<string, string> _params = new Dictionary<string, string>();
        _params.Add("army_code", invite);

        DelegateManager.ResponseDelegate resDelegate = inviteResponse;
        Rest.callAPI(_params, RestAPICaller.APIType.INVITE_CITIZEN, resDelegate);

    }

    // the third step of sending an invite request, response
   private void inviteResponse(string response)
    {
        // Success is judged by the RestAPICaller singleton's apiLastError, not by the content of
        // the reply.
        if(SingeltonBase<RestAPICaller>.Instance.apiLastError == RestAPICaller.APIERROR.OK)
        {
            JSONNode responseObj = JSONNode.Parse(response);
            
            // On success the reply is expected to carry the invited player's name.
            string messageString = "You have invited " + (string)responseObj["name"] + " to the army.";
            
            this.itemFactory.addMessageBox("Invite successful", messageString);
        }
        else
        {
            string errorString;
            switch(SingeltonBase<RestAPICaller>.Instance.apiLastError)
            {
                // Two specific error codes get their own messages, and any other failure falls
                // through to a generic one.
                case RestAPICaller.APIERROR.ERROR_2:
                    errorString = "The citizen is already in your army.";
                    break;
                case RestAPICaller.APIERROR.ERROR_3:
                    errorString = "The citizen has already been invited.";
                    break;
                default:
                    errorString = "Unable to invite citizen.";
                    break;
            }
            this.itemFactory.addMessageBox("Invite failed", errorString);
        }
    }
    
    // Function to Update the citizen data on screen
    void AddCitizens(){

        // clear out the army scroll view
        clearArmyScrollView ();

        // Container for army rows.
        GameObject itemsTable = this.gameObject.transform.Find("ArmyView").gameObject.transform.Find("ScrollViewArmy").gameObject;

        // The position read here is discarded. The container is moved to the world origin, and the
        // Vector2 converts to a Vector3 with z = 0.
        Vector2 v = itemsTable.transform.position;
        v = new Vector2(0, 0);
        itemsTable.transform.position = v;
        
        string template = "recruit_item";
        string template1 = "tab_bar";

        float finalItemBoxHeight = 0;

        Debug.Log ("if condi :::::");

        this.itemFactory.removeAllChildren (itemsTable);

        // The broadcast item comes first, above the citizen rows. Its name matches the constant
        // that clearArmyScrollView spares.
        GameObject broadCastItem = NGUITools.AddChild(itemsTable, (GameObject)Resources.Load("Prefabs/UIItemControls/WallSendMessage") );
        
        broadCastItem.transform.Find ("MessageBg").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("genericbox");
        
        broadCastItem.transform.Find ("cancelbutton").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName ("Cancel");
        broadCastItem.transform.Find ("messagebutton").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Message");
        broadCastItem.transform.Find ("MessageTab").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName ("tab_background");
        
        broadCastItem.name = SingeltonBase<Constants>.Instance.CATEGORY_ID_CITIZEN_BROADCAST.ToString();
        
        // Row spacing is 0.74 times the height of the broadcast background texture. With a
        // 200-pixel texture, rows are 148 apart, and row j sits at -148 × (j + 1), so the first
        // row is at -148, below the broadcast item.
        finalItemBoxHeight = broadCastItem.transform.Find ("MessageBg").GetComponent<UITexture>().mainTexture.height  * 0.74f;

        Debug.Log ("else condi :::::");

        // get the citizens json
        JSONNode citizensNode = SingeltonBase<PlayerManager>.Instance.citizens;

        Debug.Log("Citizens army :: " + citizensNode.ToString());

        // adjust your start and end count values accordingly
        endCount = startCount+15;

        if(endCount>(citizensNode.Count -1)){
            endCount = citizensNode.Count -1;
        }
        

        float boxheight = -275;

        if (citizensNode.Count > 0) {

            int j = 0;

            for(int i = startCount; i <= endCount; i++){

                Dictionary<string, string> dict = new Dictionary<string, string>();
                
                string userMessage = (string)citizensNode[i]["name"] + ", Level " + (string)citizensNode[i]["level"];
                
                dict.Add("name", "CitizenItem");
                dict.Add ("description", userMessage);
                
                GameObject ui = this.itemFactory.GetUIItem(dict);
                
                GameObject newChild = NGUITools.AddChild (itemsTable, this.itemFactory.GetUIItem (dict));

                newChild.transform.localPosition = new Vector3 (0, (finalItemBoxHeight * (j + 1)) * -1, 0);
                      
                // The row takes the encoded citizen name because DismissClicked and
                // ArmyProfileClicked read the clicked button's parent name.
                newChild.name = SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters((string)citizensNode[i]["name"], false);
                
                // the citizen dismiss button event
                EventDelegate.Add(newChild.transform.Find ("Dismiss").gameObject.GetComponent<UIButton>().onClick, DismissClicked);
                
                EventDelegate.Add(newChild.transform.Find ("profile").gameObject.GetComponent<UIButton>().onClick, ArmyProfileClicked);

                EventDelegate.Add(newChild.transform.Find ("nameClickedButton").gameObject.GetComponent<UIButton>().onClick, ArmyProfileClicked);

                j++;
            }

            // Places the paging buttons in the slot after the last row. With 16 rows spaced 148
            // apart this gives -2516, and the buttons are set 10 above that at -2506.
            boxheight = (finalItemBoxHeight * (j+1)) * -1;

            Debug.Log ("Army Box Total Height : " + boxheight);

            GameObject buttonsUI = NGUITools.AddChild(itemsTable, (GameObject)Resources.Load("Prefabs/UIItemControls/buttons") );
            
            buttonsUI.transform.Find ("next").GetComponent<UITexture>().mainTexture = skin.getImage(template1, "tab_image");
            
            buttonsUI.transform.Find ("previous").GetComponent<UITexture>().mainTexture = skin.getImage(template1, "tab_image");

            buttonsUI.transform.localPosition = new Vector3 (0, boxheight + 10, 0);
            
            // turn all buttons on and off initially
            buttonsUI.transform.Find ("next").GetComponent<UIButton>().gameObject.SetActive(false);
            buttonsUI.transform.Find ("previous").GetComponent<UIButton>().gameObject.SetActive(false);
            
            // only add the prev button if not on the first page
            if(startCount != 0){
                buttonsUI.transform.Find ("previous").GetComponent<UIButton>().gameObject.SetActive(true);
                EventDelegate.Add(buttonsUI.transform.Find ("previous").gameObject.GetComponent<UIButton>().onClick, previousPage);
            }
            
            // only add the next button if not on the last page
            if(endCount != (citizensNode.Count-1)){
                buttonsUI.transform.Find ("next").GetComponent<UIButton>().gameObject.SetActive(true);
                EventDelegate.Add(buttonsUI.transform.Find ("next").gameObject.GetComponent<UIButton>().onClick, nextPage);
            }
        }

        Debug.Log ("NAME :::::::::::::::" + this.transform.name);
    }

    private void nextPage(){
        
        Debug.Log ("next page");
        
        // Moves forward by 16, matching the inclusive range endCount - startCount + 1 that
        // AddCitizens shows.
        startCount = startCount + 15 + 1;
        
        // re-add the citizens
        AddCitizens();
    }
    
    private void previousPage(){
        
        Debug.Log ("previous page");
        
        // Moves back by 16 and clamps at 0 so the first page never starts at a negative index.
        startCount = startCount - 15 - 1;
        if(startCount < 0){
            startCount = 0;
        }
        
        // re-add the citizens
        AddCitizens();
    }

    // This function is for the profileClicked

    void profileClicked(){
        
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Reads the button's own name, which UpdateCitizenData set to the encoded sender name on
        // request rows.
        dict.Add("rival", UIButton.current.name);

        DelegateManager.ResponseDelegate resDelegate = rivalsProfileResponse;

        Rest.callAPI(dict, RestAPICaller.APIType.RIVAL_PROFILE_DATA, resDelegate);
        
    }

    // The function is for clicking the name of the user in the Army box.
    void ArmyProfileClicked(){

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Reads the row name, which holds the encoded citizen or sender name for army and response
        // rows.
        dict.Add("rival", UIButton.current.transform.parent.name);

        DelegateManager.ResponseDelegate resDelegate = rivalsProfileResponse;
        
        Rest.callAPI(dict, RestAPICaller.APIType.RIVAL_PROFILE_DATA, resDelegate);

    }

    // the response function for the rivals profile information
    private void rivalsProfileResponse(string response){

        // The raw profile reply and the RivalView flag are stored first, so they are already set
        // when the messages reply switches to the profile screen.
        SingeltonBase<GameManager>.Instance.RivalResponse = response;
        SingeltonBase<GameManager>.Instance.RivalView = true;

        JSONNode responseObj = JSONNode.Parse(response);

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // The messages request uses the name from the profile reply, encoded the same way as the
        // row names.
        dict.Add("player", SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters((string)responseObj["rival_profile"]["name"], false));

        DelegateManager.ResponseDelegate resDelegate = messageResponse;
        
        Rest.callAPI(dict, RestAPICaller.APIType.RIVAL_MESSAGES, resDelegate);
        
    }

    // This function is for Rival messages
    private void messageResponse(string response){

        // An empty reply leaves the current screen as it is and doesn't update the stored
        // messages.
        if(!string.IsNullOrEmpty(response)){
            SingeltonBase<PlayerManager>.Instance.rivalmessages = JSONNode.Parse (response);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.PROFILESCREEN);
        }

    }

    // dismiss the citizen from their army
    void DismissClicked(){

        DelegateManager.ResponseDelegate resDelegate = deleteCall;
        // Stored before the alert opens, because the deletion runs later in the alert's callback.
        citizenToDelete = UIButton.current.transform.parent.name;

        this.itemFactory.addAlertBox ("Delete Citizen", "Do you want to delete", resDelegate);
    }

    // alert yes or no function, delete call
    void deleteCall(string call){
        // Runs as the alert's response delegate. The call argument isn't read, and the request is
        // sent whenever the current button has a name.
        Dictionary<string, string> paramDict = new Dictionary<string, string>();

        if(UIButton.current.name != null) {

            paramDict.Add("name", citizenToDelete);

            DelegateManager.ResponseDelegate resDelegate = citizenDeleted;
            Rest.callAPI(paramDict, RestAPICaller.APIType.DELETE_CITIZEN, resDelegate);
        }
    }

    // citizen has been deleted response
    void citizenDeleted(string response){
        
        // Replaces the citizens list with the one in the reply.
        SingeltonBase<PlayerManager>.Instance.citizens = JSONNode.Parse (response) ["citizens"];

        screenJson = screen.parseScreen("citizens_scene", "citizen_recruit_scene");
        // setArmySceneView resets startCount, so after a deletion the army view shows the first
        // page again.
        setArmySceneView(screenJson, skin);

    }

    // set the header controls, this is a NGUI native header
    public void setHeaderControls(JSONNode citizensTabNode, SkinParser skin){

        string template = "tab_bar";
        // The tab titles must be a JSON array. The recruit tab takes its text from the first
        // entry.
        JSONArray tabNode = (JSONArray)citizensTabNode ["titles"];

        // get the citizens json
        JSONNode requestsObj = SingeltonBase<PlayerManager>.Instance.citizenRequests;
        JSONNode responseObj = SingeltonBase<PlayerManager>.Instance.citizenResponses;

        this.tabBar.GetComponent<UITexture>().mainTexture = skin.getImage(template, "background");

        GameObject headerRef = GameObject.Find("HeaderPanel").transform.Find("Header").gameObject;

        // Ties the tab bar to the header's frame so it follows the header's layout.
        this.itemFactory.setAnchors (this.tabBar.gameObject , headerRef, new Vector2(0.01f, 0f), new Vector2(0.99f, 0f), new Vector2(0, 3f), new Vector2(0, -54f));

        this.recruitBtn.GetComponent<UITexture>().mainTexture = skin.getImage(template, "tab_image");
        this.myArmyBtn.GetComponent<UITexture>().mainTexture = skin.getImage(template, "tab_image");

        
        // Applies the same accept-all rule as UpdateCitizenData: the button is visible only while
        // requests are pending.
        if(requestsObj.Count > 0){
            
            this.acceptAll.gameObject.SetActive(true);
            
            EventDelegate.Add(this.acceptAll.GetComponent<UIButton>().onClick, AcceptAllClicked);
        }
        else{
            this.acceptAll.gameObject.SetActive(false);
        }

        this.recruit.GetComponent<UILabel>().text = skin.getStringFromArray(tabNode, 0);
        skin.setLabel(this.recruit.gameObject, template, "tab");

        // The army tab label is only styled here. Its text isn't set.
        skin.setLabel (this.myArmy.gameObject, template, "tab");

    }

    // sets the army scene view
    public void setArmySceneView(JSONNode citizensTabNode, SkinParser skin){
        
        string title = (string)citizensTabNode["title"];
        string skinType = citizensTabNode ["cells"] [0] ["type"];
        
        string template = "message_item";
        string template1 = "citizen_request";
        string template2 = "settings";


        this.background.GetComponent<UITexture>().mainTexture = skin.getImage(skinType, "background");    // main background
        this.invite.GetComponent<UITexture>().mainTexture = skin.getImage(skinType, "invite_image");

        // Resets to the first page before rebuilding the army list.
        startCount = 0;

        AddCitizens();
    }

    // Clear the scroll view for the footer invites button.
    void clearScrollViewForFooterInvitesButton(){
        // Shows the recruit view and hides the army view.
        GameObject citizensPanel = GameObject.Find("CitizensPanel(Clone)");

        citizensPanel.transform.Find ("RecruitView").gameObject.SetActive (true);
        citizensPanel.transform.Find ("ArmyView").gameObject.SetActive (false);
    }


    // clear the scroll view for the army items
    void clearArmyScrollView(){

        // Collects every scroll view under this panel, so both the recruit and army lists are
        // cleared, not just the army list.
        UIScrollView[] uiScrollViewArray = this.transform.GetComponentsInChildren<UIScrollView> ();

        foreach (UIScrollView uiScrollView in uiScrollViewArray) {
            for(int i = 0; (i < uiScrollView.transform.childCount); i++)
            {

                // The broadcast item is kept. Unity's Destroy takes effect at the end of the
                // frame, so childCount and the indices stay stable during this loop.
                if(uiScrollView.gameObject.transform.GetChild(i).name != SingeltonBase<Constants>.Instance.CATEGORY_ID_CITIZEN_BROADCAST.ToString()){
                    Destroy(uiScrollView.transform.GetChild(i).gameObject);
                }

            }
        }

        // Frees assets that are no longer referenced after the rows are removed.
        Resources.UnloadUnusedAssets ();

    }

}
