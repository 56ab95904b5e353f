using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


// File Purpose: This file calls the inforamtion of the levelup menu
//      UI positions for the button, text and background images 
//      to be overrided in the inspector, 
//      Assigns Skill Points to skills for a certain cost
public class LevelupControl : MonoBehaviour {

    //UI Text and Images
    public UITexture background;
    public UITexture attackIncrementImg;
    public UITexture defenseIncrementImg;
    public UITexture maxIntellectIncrementImg;
    public UITexture maxHealthIncrementImg;
    public UITexture maxEnergyIncrementImg;
    public UILabel attackLabel;
    public UILabel defenseLabel;
    public UILabel intellectLAbel;
    public UILabel healthLabel;
    public UILabel energyLabel;
    public UILabel usersAttackValue;
    public UILabel usersDefenseValue;
    public UILabel usersIntellectValue;
    public UILabel usersHealthValue;
    public UILabel usersEnergyValue;
    public UILabel pointsRemaining;
    public UILabel pointsRemainingValue;
    public UITexture backgroundImage;

    //Config value
    private RestAPICaller Rest;
    private SettingsParser settingsParse;
    private UIItemFactory itemFactory;

    /// <summary>
    /// GameObject.Find returns null when no object has that name, and the chained calls then throw.
    /// Both objects must exist when this screen starts.
    /// </summary>
    void Start(){
        //Get the gameobjects
        itemFactory = GameObject.Find("_UIItemFactoryManager").gameObject.GetComponent<UIItemFactory>();
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
    }
    
    void Update () {}
    
    //*****************************************************
    // Function Name: ButtonClicked
    // 1) Callback when the gameObject is clicked
    // 2) Directs to main menu
    // 3) none
    // Input:
    //      none
    // Ouput: none
    //*****************************************************//
    public void ButtonClicked(){
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }
    
    //*****************************************************
    // Function Name: setControls
    // 1) creation of the different values on the screen
    // 2) Sets the profile of the user from skin file
    // 3) Allows users to assign levelup points
    // Input:
    //      createNode - the json node file
    //      skin - the skin file
    // Ouput: none
    //*****************************************************//
    public void setControls(JSONNode createNode, SkinParser skin){

        //Sets the background of the menu
        JSONNode jsonResponse = JSON.Parse(SingeltonBase<GameManager>.Instance.profileResponse);
        // This is the skin section every increment image and label on this screen is looked up in.
        string element = "levelup_item";
        backgroundImage.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");

        //Sets background of levelup
        background.GetComponent<UITexture>().mainTexture = skin.getImageByName("Profile_LevelUp");

        //Levelup

        //Set Increment Images
        attackIncrementImg.GetComponent<UITexture>().mainTexture = skin.getImage(element, "increment_image");
        defenseIncrementImg.GetComponent<UITexture>().mainTexture = skin.getImage(element, "increment_image");
        maxIntellectIncrementImg.GetComponent<UITexture>().mainTexture = skin.getImage(element, "increment_image");
        maxHealthIncrementImg.GetComponent<UITexture>().mainTexture = skin.getImage(element, "increment_image");
        maxEnergyIncrementImg.GetComponent<UITexture>().mainTexture = skin.getImage(element, "increment_image");


        // Every button is disabled first and then enabled only as the point count allows, so the
        // enabled state depends only on the current profile and not on any earlier call.
        transform.Find("attackIncrementImg").GetComponent<UIButton>().isEnabled = false;
        transform.Find("defenseIncrementImg").GetComponent<UIButton>().isEnabled = false;
        transform.Find("maxIntellectIncrementImg").GetComponent<UIButton>().isEnabled = false;
        transform.Find("maxHealthIncrementImg").GetComponent<UIButton>().isEnabled = false;
        transform.Find("maxEnergyIncrementImg").GetComponent<UIButton>().isEnabled = false;
        

        // Energy costs 2 points (see the cost label), so it needs more than 1 point. With 3
        // points, all five buttons are enabled; with 1, all but energy. int.Parse throws if
        // levelup_points is not an integer string.
        if (int.Parse(jsonResponse["levelup_points"]) > 1)
        {
            transform.Find("maxEnergyIncrementImg").GetComponent<UIButton>().isEnabled = true;
        }
        // One point is enough for any of the four 1-point skills.
        if (int.Parse(jsonResponse["levelup_points"]) > 0)
        {
            transform.Find("attackIncrementImg").GetComponent<UIButton>().isEnabled = true;
            transform.Find("defenseIncrementImg").GetComponent<UIButton>().isEnabled = true;
            transform.Find("maxIntellectIncrementImg").GetComponent<UIButton>().isEnabled = true;
            transform.Find("maxHealthIncrementImg").GetComponent<UIButton>().isEnabled = true;
        }

        //Set Cost Label
        attackLabel.text = "COST: 1";
        skin.setLabel(attackLabel.gameObject, element, "points");
        defenseLabel.text = "COST: 1";
        skin.setLabel(defenseLabel.gameObject, element, "points");
        intellectLAbel.text = "COST: 1";
        skin.setLabel(intellectLAbel 
            .gameObject, element, "points");
        healthLabel.text = "COST: 1";

        skin.setLabel(healthLabel.gameObject, element, "points");
        // This 2 must stay in step with the "> 1" check above and the "< 2" check in addSkill.
        energyLabel.text = "COST: 2";
        skin.setLabel(energyLabel.gameObject, element, "points");


        //Current Users Skill Values
        usersAttackValue.text = (string)jsonResponse["attack_skill"];
        skin.setLabel(usersAttackValue.gameObject, element, "points");
        usersDefenseValue.text = (string)jsonResponse["defense_skill"]; 
        skin.setLabel(usersDefenseValue.gameObject, element, "points");
        usersIntellectValue.text = (string)jsonResponse["max_intellect"];    
        skin.setLabel(usersIntellectValue.gameObject, element, "points");
        usersHealthValue.text = (string)jsonResponse["max_health"];   
        skin.setLabel(usersHealthValue.gameObject, element, "points");
        usersEnergyValue.text = (string)jsonResponse["max_energy"];    
        skin.setLabel(usersEnergyValue.gameObject, element, "points");

        //set users skill points remaining label
        pointsRemaining.text = "Level Points Remaining";
        skin.setLabel(pointsRemaining.gameObject, element, "points_remaining");

        //set users skill points left
        pointsRemainingValue.text = (string)jsonResponse["levelup_points"];       
        skin.setLabel(pointsRemainingValue.gameObject, element, "points");

        //Add Delegates
        EventDelegate.Add(transform.Find("attackIncrementImg").GetComponent<UIButton>().onClick, new EventDelegate.Callback(addSkill));
        EventDelegate.Add(transform.Find("defenseIncrementImg").GetComponent<UIButton>().onClick, new EventDelegate.Callback(addSkill));
        EventDelegate.Add(transform.Find("maxIntellectIncrementImg").GetComponent<UIButton>().onClick, new EventDelegate.Callback(addSkill));
        EventDelegate.Add(transform.Find("maxHealthIncrementImg").GetComponent<UIButton>().onClick, new EventDelegate.Callback(addSkill));
        EventDelegate.Add(transform.Find("maxEnergyIncrementImg").GetComponent<UIButton>().onClick, new EventDelegate.Callback(addSkill));
    }
    //*****************************************************
    // Function Name: addSkill()
    // 1) Adds skill points to the skill that called the function
    // 2) Assigns skill points accordingly to the correct inputs
    // 3) Updates the users skill points
    // Input: none
    // Ouput: none
    //*****************************************************//
    public void addSkill(){

        // This reads the cached profile, which skillReport replaces after each successful
        // increment, so the energy check sees the latest point count.
        JSONNode jsonResponse = JSON.Parse(SingeltonBase<GameManager>.Instance.profileResponse);

        // UIButton.current is the button that fired this click. Its name must match both a case
        // below and the child names used with transform.Find.
        string buttonObjectName = UIButton.current.gameObject.name;
        Dictionary<string, string> param = new Dictionary<string, string>();
        string msg = "You need 2 or more skill points to increase your energy";


         switch(buttonObjectName){
            case "attackIncrementImg":
                param.Add("skill", "attack");
                DelegateManager.ResponseDelegate delAtkPoint = new DelegateManager.ResponseDelegate(skillReport);
                   // The "skill" value is the key sent to the server. All cases report back
                   // through skillReport, which refreshes every value regardless of which skill
                   // changed.
                   Rest.callAPI(param, RestAPICaller.APIType.INCREMENT_SKILL, delAtkPoint); //Call this when network request is required.
                break;
            case "defenseIncrementImg":
                param.Add("skill", "defense");
                DelegateManager.ResponseDelegate delDefPoint = new DelegateManager.ResponseDelegate(skillReport);
                   Rest.callAPI(param, RestAPICaller.APIType.INCREMENT_SKILL, delDefPoint); //Call this when network request is required.
                break;
            case "maxIntellectIncrementImg":
                param.Add("skill", "max_intellect");
                DelegateManager.ResponseDelegate delMaxIntPoint = new DelegateManager.ResponseDelegate(skillReport);
                   Rest.callAPI(param, RestAPICaller.APIType.INCREMENT_SKILL, delMaxIntPoint); //Call this when network request is required.
                break;
            case "maxHealthIncrementImg":
                param.Add("skill", "max_health");
                DelegateManager.ResponseDelegate delMaxhpPoint = new DelegateManager.ResponseDelegate(skillReport);
                   Rest.callAPI(param, RestAPICaller.APIType.INCREMENT_SKILL, delMaxhpPoint); //Call this when network request is required.
                break;
            case "maxEnergyIncrementImg":
                // With exactly 1 point the energy button can still be enabled, because skillReport
                // only disables buttons at 0. This check shows a message instead of calling the
                // server.
                if(int.Parse(jsonResponse["levelup_points"]) < 2){

                    addMessageBox("Assigning Skill Points", msg);

                } else {

                    param.Add("skill", "max_energy");
                    DelegateManager.ResponseDelegate delMaxMpPoint = new DelegateManager.ResponseDelegate(skillReport);
                       Rest.callAPI(param, RestAPICaller.APIType.INCREMENT_SKILL, delMaxMpPoint); //Call this when network request is required.
                }
                break;
            // Clicks from objects with any other name do nothing.
            default:
                break;
        }
    }

    //*****************************************************
    // Function Name: skillReport
    // 1) Creates a report for the game manager of the new skill points
    // 2) Sets report accordingly for the new skill points
    //      sets it as a string to a state manager to save the state
    // 3) Disables the buttons if the users level points are below 1
    // Input:
    //      Response - the report made
    // Ouput: none
    //*****************************************************//
    public void skillReport(string Response){
        // A null reply or one under 3 characters counts as failure. The cached profile and labels
        // are then left as they were.
        if(Response == null || Response.Length < 3){
            addMessageBox("Failed", "Try again later.");
        }else{
            // The reply becomes the new cached profile before anything else reads it, so later
            // addSkill checks use the server's counts.
            SingeltonBase<GameManager>.Instance.profileResponse = Response;
            PlayerManager.Instance.updateData();
            JSONNode jsonResponse = JSON.Parse(Response);

            usersAttackValue.text = (string)jsonResponse["attack_skill"];
            pointsRemainingValue.text = (string)jsonResponse["levelup_points"];
            usersDefenseValue.text = (string)jsonResponse["defense_skill"];   
            usersIntellectValue.text = (string)jsonResponse["max_intellect"];    
            usersHealthValue.text = (string)jsonResponse["max_health"];    
            usersEnergyValue.text = (string)jsonResponse["max_energy"];    
            // Buttons are only turned off here, never back on. Re-enabling happens only through
            // setControls.
            if(int.Parse(jsonResponse["levelup_points"]) < 1){
                transform.Find("attackIncrementImg").GetComponent<UIButton>().isEnabled = false;
                transform.Find("defenseIncrementImg").GetComponent<UIButton>().isEnabled = false;
                transform.Find("maxIntellectIncrementImg").GetComponent<UIButton>().isEnabled = false;
                transform.Find("maxHealthIncrementImg").GetComponent<UIButton>().isEnabled = false;
                transform.Find("maxEnergyIncrementImg").GetComponent<UIButton>().isEnabled = false;
            }
        }
            
      
    }
   

      
    //*****************************************************
    // Function Name: addMessageBox
    // 1) Creates a message box
    // 2) Creates a box over the current menu and allows 
    //      the user to call the messagebox to destroy it. 
    // Input:
    //      title - title of the box
    //      description - text inside of the box
    // Ouput: none
    //*****************************************************//
    private void addMessageBox(string title, string description){
        
        Dictionary<string,string> param = new Dictionary<string,string>();
        param.Add("name", "MessageBoxItem");
        param.Add("title", title);
        param.Add("description", description);
        // The item is parented under GameRoot, so it is drawn over the current menu.
        GameObject messageBoxItem = NGUITools.AddChild(GameObject.Find("GameRoot"), itemFactory.GetUIItem(param));
        EventDelegate.Add(messageBoxItem.transform.Find("Button").GetComponent<UIButton>().onClick, new EventDelegate.Callback(MessageBoxCall));
    }
    
    //*****************************************************
    // Function Name: MessageBoxCall
    // 1) Call back after the messages are displayed
    // 2) Allows the user to destory the message box
    // Input: none
    // Ouput: none
    //*****************************************************//
    private void MessageBoxCall(){
        // Unity names an instantiated copy "<prefab name>(Clone)". This finds the message box by
        // that name, so only the first match under GameRoot is destroyed.
        Destroy(GameObject.Find("GameRoot").transform.Find("MessageBoxItem(Clone)").gameObject);
    }
}
