/*
 * Drives the login and sign-up front end: WelcomeManager switches between five screen panels,
 * fills each from screen JSON and skin data, sends login and sign-up requests through
 * RestAPICaller, and reports outcomes in message boxes. StartWelcome must run first, because it
 * finds every panel, control and parser that the later methods use. messageBoxParent is shared
 * state: each request or validation sets it, and the message box created later is attached under
 * it and removed from it. SkinParser turns skin JSON entries into fonts, colours and textures read
 * from persistent storage, and SettingsParser looks up strings in a JSON table.
 */
using SimpleJSON;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sign-up answers (name, email, passwords, god and class) between screens, so the final
/// create request can gather them from every step.
/// </summary>
public class WelcomeManager : MonoBehaviour
{
    //variables
    public enum DisplayScreen { WELCOMESCREEN, CREATEUSERSCREEN, LOGINSCREEN, PLAYERGODSCREEN, PLAYERTERMSSCREEN }
    /// <summary>
    /// Passed as the first argument to every parseScreen call, paired with each screen's JSON name.
    /// </summary>
    private String loginOrCreate = "login_or_create";
    private RestAPICaller Rest;

    private SkinParser skin;
    private ScreenParser screen;
    /// <summary>
    /// Replaced on every screen change, so it always holds the JSON of the most recently shown
    /// screen.
    /// </summary>
    private JSONNode screenJson;
	private CWelcomeScreen welcomeControls;
	private CreateCharacterControl createCharacterControls;
	private PlayerGodControl playerGodControl;
	private PlayerTermsControl playerTermsControl;
	private LoginControl loginControl;
    

    /* screen objects */
    public GameObject mainPanel; 
    public GameObject welcomeScreen;
	public GameObject createUserScreen;
	public GameObject playerGodScreen;
	public GameObject playerTermsScreen;
	public GameObject loginScreen;
    public GameObject authenticating;
    public GameObject loadingData;
    /* dynamic Data */
    public string userName;
    public string userEmail;
    public string userPass1;
    public string userPass2;
    public string GodSelected;
    public string ClassSelected;
    /// <summary>
    /// createNewUser reads the keys "username", "useremail", "userpass1" and "userpass2" from this,
    /// so userData must supply them first.
    /// </summary>
    public Dictionary<string, string> newUserDict;

    private UIItemFactory itemFactory;
    /// <summary>
    /// Reassigned by each request and validation call; MessageBoxCall searches whichever object is
    /// held here at click time.
    /// </summary>
    public GameObject messageBoxParent;

    /// <summary>
    /// Finds objects by name or tag, so the welcome panel clone, the "controller" object and the
    /// tagged objects must already exist in the scene. It hides every sub-screen, leaving only the
    /// welcome screen visible, and sets up that screen's controls.
    /// </summary>
    public void StartWelcome() {
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
        
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.WELCOMESCREEN);

        itemFactory = (GameObject.Find("_UIItemFactoryManager")).GetComponent<UIItemFactory>();
        // The sub-screens below are found as children of this panel, so a null here stops the
        // method at the first child lookup.
        mainPanel = GameObject.Find("WelcomeScreenPanel(Clone)");
        /* Welcome Screen start */
        welcomeScreen = GameObject.FindGameObjectWithTag("WelcomeScreen");
        welcomeControls = welcomeScreen.GetComponent<CWelcomeScreen>();
        /* Welcome Screen end */
        
        /* Create Screen start */
        createUserScreen = mainPanel.transform.Find("characterCreateScreen").gameObject;
        createUserScreen.SetActive(false);
        createCharacterControls = createUserScreen.GetComponent<CreateCharacterControl>();
        /* Create Screen end */

        /* God Class Screen start */
        playerGodScreen = mainPanel.transform.Find("playerGodScreen").gameObject;
        playerGodScreen.SetActive(false);
        playerGodControl = playerGodScreen.GetComponent<PlayerGodControl>();
        /* God Class Screen end */

        /* Player Terms Screen start */
        playerTermsScreen = mainPanel.transform.Find("playerTermsScreen").gameObject;
        playerTermsScreen.SetActive(false);
       playerTermsControl =  playerTermsScreen.GetComponent<PlayerTermsControl>();
        /* Player Terms Screen end */

        /* Login Screen start */
        loginScreen = mainPanel.transform.Find("characterLoginScreen").gameObject;
        loginScreen.SetActive(false);
        // These two overlays sit inside the login screen; the login response swaps them from
        // "authenticating" to "loadingData" on success.
        authenticating = mainPanel.transform.Find("characterLoginScreen/background/authenticating").gameObject;
        loadingData = mainPanel.transform.Find("characterLoginScreen/background/loadingData").gameObject;
        
        
        loginControl = loginScreen.GetComponent<LoginControl>();
        /* Login Screen end */
        screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();

        screenJson = new JSONNode();
        // The empty node created on the line above is replaced at once by the parsed welcome
        // screen JSON.
        screenJson = screen.parseScreen(loginOrCreate, "welcome_screen");
        welcomeControls.setControls(screenJson, skin);
        
    }

    /// <summary>
    /// Acts as a fixed transition table: welcome to create or login, create to welcome or god, god
    /// to create or terms, terms back to god, and login back to welcome. Any other pair, including
    /// a screen to itself, does nothing.
    /// </summary>
    public void gotoScreen(DisplayScreen currentScreen, DisplayScreen nextScreen) {
        if (currentScreen == DisplayScreen.WELCOMESCREEN) {
			if (nextScreen == DisplayScreen.CREATEUSERSCREEN) {
				changeScreen ("create_new_player", createUserScreen, welcomeScreen);
			} else if (nextScreen == DisplayScreen.LOGINSCREEN) {
				changeScreen ("player_login_screen", loginScreen, welcomeScreen);
			}
		} else if (currentScreen == DisplayScreen.CREATEUSERSCREEN) {
			if (nextScreen == DisplayScreen.WELCOMESCREEN) {
				changeScreen ("welcome_screen", welcomeScreen, createUserScreen);
			} else if (nextScreen == DisplayScreen.PLAYERGODSCREEN) {
				changeScreen ("player_godclass_screen", playerGodScreen, createUserScreen);
			}
		} else if (currentScreen == DisplayScreen.PLAYERGODSCREEN) {
            if (nextScreen == DisplayScreen.CREATEUSERSCREEN){
				changeScreen ("create_new_player", createUserScreen, playerGodScreen);
            } else if (nextScreen == DisplayScreen.PLAYERTERMSSCREEN) {
				changeScreen ("player_terms_screen", playerTermsScreen, playerGodScreen);
			}
		} else if (currentScreen == DisplayScreen.PLAYERTERMSSCREEN) {
            if (nextScreen == DisplayScreen.PLAYERGODSCREEN){
				changeScreen ("player_godclass_screen", playerGodScreen, playerTermsScreen);
            }
		} else if (currentScreen == DisplayScreen.LOGINSCREEN) {
			if (nextScreen == DisplayScreen.WELCOMESCREEN){
				changeScreen ("welcome_screen", welcomeScreen, loginScreen);
			}
		}
    }
   
    /// <summary>
    /// Shows activeScreen and hides inactiveScreen, then fills the shown screen's controls from its
    /// JSON. The Unity tag of activeScreen selects which control component gets the data.
    /// </summary>
    private void changeScreen(
        string screenJsonName,
        GameObject activeScreen,
        GameObject inactiveScreen) {

        // The JSON is parsed before the switch so that the newly shown screen receives the current
        // data.
        screenJson = screen.parseScreen(loginOrCreate, screenJsonName);
        activeScreen.SetActive(true);
        inactiveScreen.SetActive(false);
		// A screen whose tag matches none of the five cases is shown with its controls left as
		// they were.
		switch (activeScreen.tag)
		{
            case "WelcomeScreen": welcomeControls.setControls (screenJson, skin);
                break;
            case "CharacterCreateScreen" : createCharacterControls.setControls (screenJson, skin);
                break;
            case "PlayerGodScreen" : playerGodControl.setControls (screenJson, skin);
				break;
            case "PlayerTermsScreen": playerTermsControl.setControls (screenJson, skin);
                break;
            case "CharacterLoginScreen": loginControl.setControls (screenJson, skin);
                break;
            default:
                break;
        }
        // Frees assets that nothing references any more, such as textures left over from the
        // screen that was just hidden.
        Resources.UnloadUnusedAssets();
    }
    
    private void OnGUI() {
        Event e = Event.current;
        if (e.isKey) {
        }

       
    }
   
    /// <summary>
    /// Shows a message box and then throws when the condition is false, which aborts the calling
    /// code path. Callers must catch the UnityException, or the rest of their handler is skipped.
    /// </summary>
    public void tryValidWithMessage(bool condition, string title, string message, GameObject parent) {
        if (!condition) {
            messageBoxParent = parent;
            addMessageBox(title,message);
            throw new UnityException(); 
        }
    }

    /// <summary>
    /// Builds the item through the factory under the name "MessageBoxItem", so Unity names the
    /// added instance "MessageBoxItem(Clone)", the name MessageBoxCall later searches for.
    /// </summary>
    private void addMessageBox(string title, string description) {
        // Any open loading view is removed first, so the box does not sit behind it.
        if (itemFactory.isLoadingView) {
            itemFactory.removeLoadingView();
        }
        Dictionary<string, string> args = new Dictionary<string,string>();
        args.Add("name", "MessageBoxItem"); 
        args.Add("title",title);
        args.Add("description",description);
        GameObject mgItem = NGUITools.AddChild(messageBoxParent, itemFactory.GetUIItem(args));
        // Binds the box's "Button" child to MessageBoxCall, which destroys the box when it is
        // clicked.
        EventDelegate.Add(mgItem.transform.Find("Button").GetComponent<UIButton>().onClick, MessageBoxCall);
    }

    /// <summary>
    /// Looks up the box under the current messageBoxParent. If a later call has changed that field,
    /// the search runs under the new parent instead.
    /// </summary>
    private void MessageBoxCall() {
        Destroy(messageBoxParent.transform.Find("MessageBoxItem(Clone)").gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Stores a reference to the caller's dictionary, not a copy.
    /// </summary>
    public void userData(Dictionary<string, string> userDict) {
        newUserDict = userDict;
    }

    /// <summary>
    /// Runs asynchronously: the result arrives in loginResponse through the response delegate.
    /// </summary>
    public void loginUser(Dictionary<string, string> dict, GameObject parent) {
        messageBoxParent = parent;
        DelegateManager.ResponseDelegate _response = new DelegateManager.ResponseDelegate(loginResponse);        
        Rest.callAPI(dict, RestAPICaller.APIType.LOGINAPI, _response);
    }

    /// <summary>
    /// Collects the god and class choices and the stored form values into the request. A missing
    /// key in newUserDict throws KeyNotFoundException before any request is sent.
    /// </summary>
    public void createNewUser(GameObject parent) {
        messageBoxParent = parent;
        Dictionary<string, string> signUpArgs = new Dictionary<string, string>();
        signUpArgs.Add("class", ClassSelected);
        signUpArgs.Add("god", GodSelected);
        signUpArgs.Add("username", newUserDict["username"]);
        signUpArgs.Add("email", newUserDict["useremail"]);
        signUpArgs.Add("password", newUserDict["userpass1"]);
        signUpArgs.Add("password2", newUserDict["userpass2"]);
        // Sets the sign-up flag on GameManager before the call goes out.
        SingeltonBase<GameManager>.Instance.SignUp = true;
        DelegateManager.ResponseDelegate _response = new DelegateManager.ResponseDelegate(signUpResponse);
        Rest.callAPI(signUpArgs, RestAPICaller.APIType.NEWUSER, _response);
    }

    /// <summary>
    /// Handles the sign-up result. It first checks error codes "1" and "2" in
    /// GameManager.SignUpResp, then creates a user from the response text or from the parsed node,
    /// and finally compares the requested name with the returned one.
    /// </summary>
    public void signUpResponse(string response) {
        string responseString = string.Empty;
        JSONNode tempNode = SimpleJSON.JSONNode.Parse(response);

        // A non-empty ApiResponse on the RestAPICaller singleton is read as a sign that the server
        // answered, so its error field is examined.
        JSONNode apiResponse = SingeltonBase<RestAPICaller>.Instance.ApiResponse;
        if (!apiResponse.ToString().Equals(string.Empty)) {
            // The error value is compared with the quotes included, because ToString on a JSON
            // string node keeps them: an error of "1" prints as "1" wrapped in quotes.
            if ((SingeltonBase<GameManager>.Instance.SignUpResp["error"].ToString().CompareTo("\"1\"") == 0))
            {
                SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox("Failed to create user", "That name invalid. Usernames must begin with a letter and be 4 to 20 characters in length.");
                return;
            }
            else if ((SingeltonBase<GameManager>.Instance.SignUpResp["error"].ToString().CompareTo("\"2\"") == 0))
            {
                SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox("Failed to create user", "That name is not available; please pick another.");
                return;
            }
            // Clears response, so the first create branch below is skipped. A user is then created
            // only through the NO_ERRORS branch, from tempNode.
            response = string.Empty;
            userName = string.Empty;
        } else {
            // When ApiResponse is empty, the last error is reset to NO_ERRORS. This makes the
            // second create branch available even when response is empty.
            Rest.apiLastError = RestAPICaller.APIERROR.NO_ERRORS;
        }
        if (!response.Equals(string.Empty)) {
            SingeltonBase<GameManager>.Instance.User = SingeltonBase<UserAccount>.Instance.createUserWith(response);
            userName = SingeltonBase<GameManager>.Instance.User.userName;
            SingeltonBase<PlayerData>.Instance.SavePlayerPrefs();
            SingeltonBase<Director>.Instance.authenticatedUser();
        }
        else if(Rest.apiLastError == RestAPICaller.APIERROR.NO_ERRORS)
        {
            SingeltonBase<GameManager>.Instance.User = SingeltonBase<UserAccount>.Instance.createUserWith(tempNode.ToString());
            userName = SingeltonBase<GameManager>.Instance.User.userName;
            SingeltonBase<PlayerData>.Instance.SavePlayerPrefs();
            SingeltonBase<Director>.Instance.authenticatedUser();
        }
        // Runs after either create branch. Because userName holds the account's stored name, any
        // difference from the requested name is reported to the player.
        handleApiErrors(newUserDict["username"], userName, "Failed to create user");
        PlayerPrefs.SetInt("sequence", 0);
    }

    /// <summary>
    /// An empty response counts as a failed login. On success the overlay changes to "loadingData",
    /// the user is built and saved, and Director is told that authentication finished.
    /// </summary>
    public void loginResponse(string response) {
        JSONNode parsedNode = JSONNode.Parse(response);
        if (!response.Equals(string.Empty))
        {
            authenticating.SetActive(false);
            loadingData.SetActive(true);
            SingeltonBase<GameManager>.Instance.User = SingeltonBase<UserAccount>.Instance.createUserWith(response);
            SingeltonBase<PlayerData>.Instance.SavePlayerPrefs();
            SingeltonBase<Director>.Instance.authenticatedUser();
            PlayerPrefs.SetInt("sequence", 0);
        }
        else{
            // On failure, the login background and the sound and music buttons under
            // messageBoxParent are shown again before the message box appears.
            authenticating.SetActive(false);
            messageBoxParent.transform.Find ("loginBackground").gameObject.SetActive (true);
            messageBoxParent.transform.Find ("loginSoundButton").gameObject.SetActive (true);
            messageBoxParent.transform.Find ("loginMusicButton").gameObject.SetActive (true);
            
            // This network message is the fallback for any error other than ERROR_1, ERROR_2 or
            // ERROR_3.
            string errorMessage = "Are you connected to the network?";
            switch (Rest.apiLastError) {
            case RestAPICaller.APIERROR.ERROR_1:
            case RestAPICaller.APIERROR.ERROR_2:
                errorMessage = "Check details and try again";
                break;
            case RestAPICaller.APIERROR.ERROR_3:
                errorMessage = "You are already logged-in on another device. To logout, open the game on the other device and select Log out from the Settings screen.";
                break;
            default:
                break;
            }
            addMessageBox("Login Failed", errorMessage);
        }
    }

    /// <summary>
    /// With no error, a mismatch such as requested "Abc" and stored "abc" (the comparison is
    /// case-sensitive) produces a "Username Changed" box and hides the terms screen's background
    /// and buttons. With any error, the error is mapped to a message under errorTitle.
    /// </summary>
    private void handleApiErrors(string requestedUserName, string normalizedUserName, string errorTitle)
    {        
        if (Rest.apiLastError == RestAPICaller.APIERROR.NO_ERRORS)
        {
            if (!requestedUserName.Equals(normalizedUserName))
            {
                addMessageBox("Username Changed", "The name you entered has been changed to meet our rules. Your username is " + normalizedUserName);
                playerTermsScreen.transform.Find("createBackground").gameObject.SetActive(false);
                playerTermsScreen.transform.Find("characterSoundButton").gameObject.SetActive(false);
                playerTermsScreen.transform.Find("characterMusicButton").gameObject.SetActive(false);
            }
        }
        else{
            
            // ERROR_1 and ERROR_2 get specific texts; every other error keeps this network
            // message.
            string errorMessage = "Are you connected to the network?";
            switch (Rest.apiLastError)
            {
                case RestAPICaller.APIERROR.ERROR_1: errorMessage = "That name invalid. Usernames must begin with a letter and be 4 to 20 characters in length."; break;
                case RestAPICaller.APIERROR.ERROR_2: errorMessage = "That name is not available; please pick another."; break;
            }
            addMessageBox(errorTitle, errorMessage);
        }
    }
  
    /// <summary>
    /// Needs at least two characters: "ab" passes, while "a" and null fail. The email and
    /// single-password checks below use the same rule.
    /// </summary>
    public bool userNameValid(string userName) {
        return (userName != null && userName.Length > 1);
    }

    public bool userEmailValid(string email) {
        return (email != null && email.Length > 1);
    }

    public bool singlePassValid(string pass) {
        return (pass != null && pass.Length > 1);
    }

    /// <summary>
    /// Both values must be non-null and identical, and pass1 must have at least two characters. For
    /// example, ("ab", "ab") is true, while ("a", "a") and ("ab", "ac") are false.
    /// </summary>
    public bool passValid(string pass1, string pass2) {
        if (pass1 == null || pass2 == null) {
            return false; 
        }
        if (pass1.Length > 1 && pass1.CompareTo(pass2) == 0) {
            return true; 
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// Loads a flat JSON table of strings when the component starts and returns values by key.
/// </summary>
public class SettingsParser : MonoBehaviour{
	private JSONNode stringsJson;

	/// <summary>
	/// getString relies on this having run, because stringsJson stays null until Start completes.
	/// </summary>
	void Start () {
		TextAsset dataAsset = Resources.Load ("JSonFiles/strings/english") as TextAsset;
		stringsJson = JSONNode.Parse (dataAsset.text);
	}

	public string getString (string name) {
		return stringsJson [name];
	}
} 

/// <summary>
/// Reads the skin JSON once at start. It then resolves entries into UILabel fonts and colours, and
/// into textures loaded from image files under the app's persistent data path.
/// </summary>
public class SkinParser : MonoBehaviour{
    public JSONNode skinJson;

    /// <summary>
    /// Inserted between the persistent data path and the image name; it starts and ends with a
    /// slash, so the pieces join without extra separators.
    /// </summary>
    public string resolution = "/720x1080/";
    private string extension = ".png";

    void Start()
    {
        TextAsset dataAsset = Resources.Load("JSonFiles/skins/skin1") as TextAsset;
            skinJson = JSONNode.Parse(dataAsset.text);
    }

    /// <summary>
    /// The button name is used twice: as the label text and as the key for the image inside the
    /// sItemName skin entry.
    /// </summary>
    public void setButton(GameObject mButton, string sButtonName, string sItemName) {
        JSONNode item = getItem(sItemName);
        mButton.GetComponent<UILabel>().text = sButtonName;
        mButton.GetComponent<UITexture>().mainTexture = getImage(sItemName, sButtonName);
    }

    private JSONNode getItem(string itemName) {
        return skinJson[itemName];
    }

    private JSONNode getObject(JSONNode node, string jObject) {
        return node[jObject];
    }

    /// <summary>
    /// Returns null when the skin has no image name for this key, and otherwise loads the file from
    /// disk.
    /// </summary>
    public Texture2D getImage(string skinType, string name) {
        string imgName = getImageName(getItem(skinType), name);
        if (string.IsNullOrEmpty(imgName)) {return null;}
        else {return createImage (imgName);}
    }

    public Texture2D getImageByName(string image) {
        return createImage(userDocumentFolder() + image + extension);
    }

    /// <summary>
    /// File.ReadAllBytes throws if the file is missing. The 0×0 texture is resized by LoadImage to
    /// the decoded image's own size.
    /// </summary>
    private Texture2D createImage(string imagePath) {
        byte[] fileData = File.ReadAllBytes(imagePath);
        Texture2D tex2D = new Texture2D(0, 0);
        tex2D.LoadImage(fileData);
        return tex2D;
    }

    /// <summary>
    /// For example, image name "btn" becomes persistentDataPath + "/720x1080/btn.png".
    /// </summary>
    public string getImageName(JSONNode itemType, string imageName) {
        string imgName = getString(itemType, imageName);

        if (string.IsNullOrEmpty(imgName)) {return null;}
        else {return userDocumentFolder() + imgName + extension; }
    }

    /// <summary>
    /// For font "title", the font name is read from item["title_font"]["font"] and loaded from
    /// Resources/Fonts, and the colour is read from item["title_color"].
    /// </summary>
    public void setLabel(GameObject labelObject,  string pItem, string font) {
        JSONNode item = getItem(pItem);
        string pFont = font + "_font";
        string pColor = font + "_color";
        labelObject.GetComponent<UILabel>().trueTypeFont = Resources.Load("Fonts/" + getFont(item, pFont)) as Font;
        labelObject.GetComponent<UILabel>().color = getFontColor(item, pColor);
    }

    public void setLabelByColorAndFont(GameObject labelObject, Color labelColor, string labelFont) {
        labelObject.GetComponent<UILabel>().trueTypeFont = Resources.Load("Fonts/" + labelFont) as Font;
        labelObject.GetComponent<UILabel>().color = labelColor;
    }

    public JSONArray getArray(JSONNode node, string objectName) {
        return node[objectName].AsArray;
    }

    private string getFont(JSONNode nodeFont, string fontName) {
        JSONNode node = getObject(nodeFont, fontName);
        return getString(node, "font");
    }

    /// <summary>
    /// Reads the entry as an array of RGB floats, such as [1, 0.5, 0], which gives Color(1, 0.5, 0)
    /// with alpha left at 1.
    /// </summary>
    private Color getFontColor(JSONNode nodeFont, string fontColorName) {
        JSONNode node = getObject(nodeFont, fontColorName);
        JSONArray array = node.AsArray;
        // A missing or empty colour array falls back to white.
        if (array.Count == 0)
        { return Color.white; }

        Color rgb = new Color(getFloatFromArray(array, 0), getFloatFromArray(array, 1), getFloatFromArray(array, 2));
        getString(array, fontColorName);
        return rgb;
    }

    private Color getFontColorByArray(JSONArray array) {
        return new Color(getFloatFromArray(array, 0), getFloatFromArray(array, 1), getFloatFromArray(array, 2));
    }

    private string getString(JSONNode node, string name) {
        return node[name];
    }

    public string getItemString(string skinType, string name) {
        JSONNode item = skinJson[skinType];
        return item[name];
    }

    public string getStringFromArray(JSONArray array, int index) {
        return array[index];
    }

    private float getFloatFromArray(JSONNode jObject, int index) {
        return jObject[index].AsFloat;
    }

    /// <summary>
    /// Forms the base path for every skin image: the platform's persistent data folder plus the
    /// resolution folder.
    /// </summary>
    public string userDocumentFolder() {
        return Application.persistentDataPath + userDeviceResolution();
    }

    public string userDeviceResolution() {
        return resolution;
    }
    
}
