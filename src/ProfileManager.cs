/*
 * Builds and runs a five-tab profile screen. Start finds the helper components in the scene, skins
 * the background, tab bar and tab labels from parsed screen JSON, sends every tab click to
 * ButtonClicked, and then opens either the wall panel or the info panel. gotoScreen switches
 * panels by hiding all five and showing one. addInfoBar builds a name bar from the rival's profile
 * or the player's own, depending on GameManager.RivalView. In rival view it loads the block list,
 * fetching it if it is not cached, and BlockedAdd may then make the block icon a button that sends
 * a block request. The fields infoBar and playerName are set in addInfoBar and read later by
 * BlockedAdd, which can run from an API callback.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class ProfileManager : MonoBehaviour {
    /// <summary>
    /// Found in Start on the object named "controller". It makes the block-list and block-citizen
    /// requests.
    /// </summary>
    private RestAPICaller Rest;
    UIItemFactory itemFactory;
    public GameObject infoButton;
    public GameObject battlesButton;
    public GameObject gearsButton;
    public GameObject propertyButton;
    public GameObject wallButton;
    /// <summary>
    /// Public, but setControls overwrites it with the skin's tab image, so any value set in the
    /// Inspector does not survive Start.
    /// </summary>
    public Texture2D tabImage; 
    ScreenParser screen;
    SkinParser skin;
    /// <summary>
    /// Start reassigns this twice. setControls passes this field, not its parameter, on to
    /// ProfileInfoControl.
    /// </summary>
    JSONNode screenJson;
    public GameObject profileInfo;
    public GameObject profileBattles;
    public GameObject profileGears;
    public GameObject profileProperties;
    public GameObject profileWall;

    private GameObject profileInfoBox;

    /// <summary>
    /// gotoScreen has no case for NONE, so passing NONE hides every panel.
    /// </summary>
    public enum ProfileTab {
        NONE,
        INFO,
        BATTLES,
        GEAR,
        PROPERTY,
        WALL
    }

    Dictionary<int, string[]> dictEmojis = new Dictionary<int, string[]>();

    /// <summary>
    /// The lookups must come first because setControls calls addInfoBar, which uses itemFactory,
    /// skin and Rest.
    /// </summary>
    void Start () {
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
        screenJson = new JSONNode();
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();

        // This must be assigned before setControls runs, because setControls reads the field when
        // it calls ProfileInfoControl.
        screenJson = screen.parseScreen("profile_scene", "profile_info_scene");
        setControls(screenJson, skin);
        // The tab-bar node supplies the "titles" array that setButtons reads by index.
        screenJson = screen.parseScreen("profile_scene", "profile_tab_bar");
        setButtons(screenJson, skin);
        // All five buttons share one handler, which tells them apart by GameObject name.
        EventDelegate.Add(infoButton.GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(battlesButton.GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(gearsButton.GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(propertyButton.GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(wallButton.GetComponent<UIButton>().onClick, ButtonClicked);

        // Marks infoButton as the selected tab among the five buttons.
        GameManager.Instance.TabSelection(new GameObject[] {
          infoButton, battlesButton, gearsButton, propertyButton, wallButton
        }, infoButton);

        // The flag is cleared inside goToWallScreen, so the wall opens this way only once per
        // setting of the flag.
        if (GameManager.Instance.WallMessagesFromFeedsPanel == true) {
            goToWallScreen();
        } else {
            gotoScreen(ProfileTab.INFO);
        }
    }

    void Update() {}

    /// <summary>
    /// Throws if the "background" or "buttons" child is missing, because .gameObject is read from
    /// the result of Transform.Find.
    /// </summary>
    public void setControls(JSONNode createNode, SkinParser skin) {
        background = gameObject.transform.Find("background").gameObject;
        // Builds the name bar before the background texture is set. The bar becomes a child of
        // "buttons".
        addInfoBar();
        background.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
        GameObject tabs = gameObject.transform.Find("buttons").gameObject;
        string skinName = "tab_bar";
        // All five tab buttons share this single texture, and the tab bar gets the skin's
        // "background" image under the same skin name.
        tabImage = skin.getImage(skinName, "tab_image");
        tabs.GetComponent<UITexture>().mainTexture = skin.getImage(skinName, "background");
        infoButton.GetComponent<UITexture>().mainTexture = tabImage;
        battlesButton.GetComponent<UITexture>().mainTexture = tabImage;
        gearsButton.GetComponent<UITexture>().mainTexture = tabImage;
        propertyButton.GetComponent<UITexture>().mainTexture = tabImage;
        wallButton.GetComponent<UITexture>().mainTexture = tabImage;
        profileInfo.GetComponent<ProfileInfoControl>().setControlsInfo(screenJson, skin);
        profileInfo.GetComponent<ProfileInfoControl>().setControlsBattles(screenJson, skin);
    }

    /// <summary>
    /// Titles are read by index 0 to 4 in the order info, battles, gear, property, wall, so the
    /// JSON array must list them in that order.
    /// </summary>
    public void setButtons(JSONNode createNode, SkinParser skin) {
        JSONArray titles = skin.getArray(createNode, "titles");
        string skinName = "tab_bar";
        infoButton.transform.Find("label").GetComponent<UILabel>().text = skin.getStringFromArray(titles, 0);
        skin.setLabel(infoButton.transform.Find("label").gameObject, skinName, "tab");
        battlesButton.transform.Find("label").GetComponent<UILabel>().text = skin.getStringFromArray(titles, 1);
        skin.setLabel(battlesButton.transform.Find("label").gameObject, skinName, "tab");
        gearsButton.transform.Find("label").GetComponent<UILabel>().text = skin.getStringFromArray(titles, 2);
        skin.setLabel(gearsButton.transform.Find("label").gameObject, skinName, "tab");
        propertyButton.transform.Find("label").GetComponent<UILabel>().text = skin.getStringFromArray(titles, 3);
        skin.setLabel(propertyButton.transform.Find("label").gameObject, skinName, "tab");
        wallButton.transform.Find("label").GetComponent<UILabel>().text = skin.getStringFromArray(titles, 4);
        skin.setLabel(wallButton.transform.Find("label").gameObject, skinName, "tab");
    }

    /// <summary>
    /// UIButton.current is the NGUI button whose onClick is firing. The highlight moves before the
    /// switch, so a name matching no case still moves the highlight but leaves the panels
    /// unchanged.
    /// </summary>
    public void ButtonClicked() {
        string name = UIButton.current.name;
        GameManager.Instance.TabSelection(new GameObject[] {
          infoButton, battlesButton, gearsButton, propertyButton, wallButton
        }, UIButton.current.gameObject);
        if(name != null) {
            switch(name) {
                case "profileInfoBtn":
                    gotoScreen(ProfileTab.INFO);
                    break;
                case "profileBattlesBtn":
                    gotoScreen(ProfileTab.BATTLES);
                    break;
                case "profileGearBtn":
                    gotoScreen(ProfileTab.GEAR);
                    break;
                case "profilePropertyBtn":
                    gotoScreen(ProfileTab.PROPERTY);
                    break;
                case "profileWallBtn":
                    gotoScreen(ProfileTab.WALL);
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the flag first, so the next Start falls back to the info tab.
    /// </summary>
    public void goToWallScreen() {
        GameManager.Instance.WallMessagesFromFeedsPanel = false;
        gotoScreen(ProfileTab.WALL);
        Debug.Log("Go to wall screen");
    }

    /// <summary>
    /// Hiding every panel before activating one guarantees that at most one panel is visible.
    /// </summary>
    public void gotoScreen(ProfileTab profileTab) {
        profileInfo.SetActive(false);
        profileBattles.SetActive(false);
        profileGears.SetActive(false);
        profileProperties.SetActive(false);
        profileWall.SetActive(false);
        switch(profileTab) {
            case ProfileTab.INFO:
                profileInfo.SetActive(true);
                break;
            case ProfileTab.BATTLES:
                profileBattles.SetActive(true);
                break;
            case ProfileTab.GEAR:
                profileGears.SetActive(true);
                break;
            case ProfileTab.PROPERTY:
                profileProperties.SetActive(true);
                break;
            case ProfileTab.WALL:
                profileWall.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Set by addInfoBar and read by BlockedAdd, which may run later from the block-list response
    /// callback.
    /// </summary>
    private GameObject infoBar;
    private GameObject background;
    private string playerName;
    private void addInfoBar() {
        JSONNode profile;
        JSONNode citizens = PlayerManager.Instance.citizens;
        // A rival's data is nested under "rival_profile", while the player's own profile is the
        // root of profileResponse.
        if(GameManager.Instance.RivalView == true) {
            JSONNode jsonProfile = JSON.Parse(GameManager.Instance.RivalResponse);
            profile = jsonProfile["rival_profile"];
        } else {
            profile = JSON.Parse(GameManager.Instance.profileResponse);
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        playerName = profile["name"];
        // int.Parse throws if "level" is missing or not numeric. For example, "12" becomes "Level
        // : 12".
        int lvl = int.Parse(profile["level"]);
        param.Add("name", "InfoBarItem");
        if(GameManager.Instance.RivalView == true) {
            // In rival view the factory gets an empty name, but the "name" label is filled from
            // the profile just below anyway.
            param.Add("playerName", string.Empty);
        } else {
            param.Add("playerName", playerName);
        }
        param.Add("playerLevel", "Level : " + lvl);

        // The param dictionary describes the item to GetUIItem. Its result is added as a child of
        // the "buttons" object.
        infoBar = NGUITools.AddChild(transform.Find("buttons").gameObject, itemFactory.GetUIItem(param));
        infoBar.transform.Find("name").GetComponent<UILabel>().text = profile["name"];
        if(GameManager.Instance.RivalView == true) {
            // Shows the ally marker if any citizen's name matches the profile's name. Both sides
            // use the same ToString form, so they compare alike.
            for(int i = 0; i < citizens.Count; i++) {
                if(citizens[i]["name"].ToString().CompareTo(profile["name"].ToString()) == 0) {
                    infoBar.transform.Find("allyDiamond").gameObject.SetActive(true);
                }
            }
        }

        // The name is encoded, its emoji codes are turned into emoji text, and it is decoded again
        // before it is shown in the TextMeshPro "TextEmoji" label.
        string displayName = PlayerManager.Instance.EncodeNonAsciiCharacters(profile["name"], false);
        displayName = EmojiDictionary.Instance.convertCodeIntoEmojiText(displayName);
        displayName = PlayerManager.Instance.DecodeEncodedNonAsciiCharacters(displayName, false);

        infoBar.transform.Find("TextEmoji").GetComponent<TMPro.TextMeshProUGUI>().text = displayName.ToString();
        infoBar.transform.Find("TextEmoji").gameObject.SetActive(true);

        infoBar.GetComponent<UITexture>().mainTexture = skin.getImageByName("NameBar");
        // Always the viewer's own profile, whatever the view. It is compared with the shown
        // profile further down.
        JSONNode myProfile = JSON.Parse(GameManager.Instance.profileResponse);
        infoBar.transform.Find("block").GetComponent<UITexture>().mainTexture = skin.getImageByName("Block");
        skin.setLabelByColorAndFont(infoBar.transform.Find("name").gameObject, new Color(1f, 1f, 0f), "Futura-CondensedExtraBold");
        skin.setLabelByColorAndFont(infoBar.transform.Find("level").gameObject, new Color(1f, 1f, 0f), "Futura-CondensedExtraBold");
        itemFactory.setAnchors(infoBar, gameObject, new Vector2(0f, 0f), new Vector2(1, 0f), new Vector2(.8f, 0f), new Vector2(0.74f, 0f));
        // Sets the bar's world y to 250 after the anchors are applied.
        Vector2 pos = infoBar.transform.position;pos.y = 250;infoBar.transform.position = pos;

        // The block list is cached as a raw string in GameManager. If parsing it gives null, it is
        // fetched and BlockedUserData continues. Otherwise BlockedAdd runs at once.
        if(GameManager.Instance.RivalView == true) {
            JSONNode blockedUser = JSON.Parse(GameManager.Instance.BlockedUserList);
            if(blockedUser == null) {
                DelegateManager.ResponseDelegate blockedUserListDelegate = new DelegateManager.ResponseDelegate(BlockedUserData);
                Dictionary<string, string> blockedUserParam = new Dictionary<string, string>();
                Rest.callAPI(blockedUserParam, RestAPICaller.APIType.GET_BLOCK_LIST, blockedUserListDelegate);
            } else {
                BlockedAdd();
            }
        }

        // On the viewer's own profile the block icon is hidden.
        if(myProfile["name"].ToString().CompareTo(profile["name"].ToString()) == 0) {
            infoBar.transform.Find("block").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Makes the block icon clickable only when playerName is not already on the block list. An
    /// already-blocked player keeps an inert icon.
    /// </summary>
    private void BlockedAdd() {
        JSONNode blockedUser = JSON.Parse(GameManager.Instance.BlockedUserList);
        if(blockedUser["block_list"].Count > 0) {
            for(int i = 0; i < blockedUser["block_list"].Count; i++) {
                // ToString on a SimpleJSON string node gives its quoted form, so the quotes are
                // trimmed: "\"abc\"" becomes "abc", which can equal playerName.
                if(playerName == blockedUser["block_list"][i]["name"].ToString().Trim('"')) {
                    return;
                }
            }
        }

        // The icon needs a collider before NGUI sends it clicks. The collider is 38 by 38.
        infoBar.transform.Find("block").gameObject.AddComponent<BoxCollider>().size = new Vector3(38, 38, 0);
        infoBar.transform.Find("block").gameObject.AddComponent<UIButton>();
        EventDelegate.Add(infoBar.transform.Find("block").gameObject.GetComponent<UIButton>().onClick, addBlockClicked);
    }

    /// <summary>
    /// A null or empty response is ignored. The cache stays unset, so the next addInfoBar requests
    /// the list again.
    /// </summary>
    private void BlockedUserData(string response) {
        if(!string.IsNullOrEmpty(response)) {
            GameManager.Instance.BlockedUserList = response;
            BlockedAdd();
        }
    }

    /// <summary>
    /// Reads the target's name from the current profile JSON again, not from playerName, and
    /// encodes it the same way as the display name.
    /// </summary>
    private void addBlockClicked() {
        JSONNode profile;
        if(GameManager.Instance.RivalView == true) {
            JSONNode jsonProfile = JSON.Parse(GameManager.Instance.RivalResponse);
            profile = jsonProfile["rival_profile"];
        } else {
            profile = JSON.Parse(GameManager.Instance.profileResponse);
        }

        string encodedName = PlayerManager.Instance.EncodeNonAsciiCharacters(profile["name"], false);

        Dictionary<string, string> param = new Dictionary<string, string>();
        if(UIButton.current.name != null) {
            param.Add("name", encodedName);
            DelegateManager.ResponseDelegate blockDelegate = new DelegateManager.ResponseDelegate(citizenBlocked);
            Rest.callAPI(param, RestAPICaller.APIType.BLOCK_CITIZEN, blockDelegate);
        }

    }

    /// <summary>
    /// The response content is not read. Any callback shows the confirmation message.
    /// </summary>
    private void citizenBlocked(string response) {
        itemFactory.addMessageBox("Player Blocked", "This player will no longer be able to post on your wall or send you messages. You can unblock them in the settings screen.");
    }
}
