/*
 * Runs an in-game tutorial made of a welcome screen and eleven numbered screens under a cloned
 * tutorial panel. Start looks up the shared managers, the header, the footer and every screen,
 * then calls setTutorials. setTutorials skins the buttons and wires each per-screen Next button to
 * nextClicked. It then uses the profile's level and tutorial_screen values either to open one
 * screen or to leave at once by switching to the main menu and destroying this object. nextClicked
 * finds which screen the pressed button sits under, opens the following screen or exits, and
 * reports every press through the NEXT_SCREEN_TUTORIAL call. Each screen method hides the screen
 * before it in the sequence, fills its own textures and labels and then shows it, while a separate
 * two-image flow in nextButtonClicked keeps its state in NextBtn's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour whose fields are filled partly in the inspector (the public ones) and partly by
/// lookups in Start, so every other method depends on Start having run first.
/// </summary>
public class TutorialControl : MonoBehaviour
{

    /// <summary>
    /// Tutorial1 and Tutorial2 are the two images of the flow in nextButtonClicked, and their names
    /// double as the marker written into NextBtn.name. The two must have different names, or a
    /// second press would still look like the first step.
    /// </summary>
    public GameObject Tutorial1;
    public GameObject Tutorial2;
    /// <summary>
    /// The screen objects are private and are set only in Start through Transform.Find on the
    /// cloned panel, so they are null until Start has run. Every xScreenCalled method reads them.
    /// </summary>
    GameObject WelcomeScreen;
    GameObject firstScreen;
    GameObject secondScreen;
    GameObject thirdScreen;
    GameObject fourthScreen;
    GameObject fifthScreen;
    GameObject sixthScreen;
    GameObject seventhScreen;
    GameObject eighthScreen;
    GameObject ninthScreen;
    GameObject tenthScreen;
    GameObject eleventhScreen;
    /// <summary>
    /// NextBtn belongs to the two-image flow and is hidden in Start. The twelve per-screen buttons
    /// below are all wired to nextClicked in setTutorials, which tells them apart by their parent's
    /// name, not by these fields.
    /// </summary>
    public UIButton NextBtn;
    public UIButton welcomeScreenNextBtn;
    public UIButton firstScreenNextBtn;
    public UIButton secondScreenNextBtn;
    public UIButton thirdScreenNextBtn;
    public UIButton fourthScreenNextBtn;
    public UIButton fifthScreenNextBtn;
    public UIButton sixthScreenNextBtn;
    public UIButton seventhScreenNextBtn;
    public UIButton eighthScreenNextBtn;
    public UIButton ninthScreenNextBtn;
    public UIButton tenthScreenNextBtn;
    public UIButton eleventhScreenNextBtn;
    /// <summary>
    /// The header and footer are cached so Start only searches for them while the field is still
    /// null.
    /// </summary>
    GameObject menuFooter;
    GameObject menuHeader;
    /// <summary>
    /// itemFactory, skin and Rest are found in Start. itemFactory clears the loading view, skin
    /// supplies the skin images read by most screen methods, and Rest makes the progress call at
    /// the end of nextClicked.
    /// </summary>
    private UIItemFactory itemFactory;
    SkinParser skin;
    RestAPICaller Rest;
    /// <summary>
    /// Unity calls Start once, before the first frame in which this component is enabled. All
    /// lookups used elsewhere happen here, which is why setTutorials is the last step.
    /// </summary>
    void Start()
    {
        // GameObject.Find only returns active objects, so the objects named controller and
        // GameRoot must be active when this runs. If any lookup in this method finds nothing, the
        // chained GetComponent or Find call throws a NullReferenceException.
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();

        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        // Transform.Find without a slash searches only direct children but does include inactive
        // ones, so the screens can start hidden as long as they sit directly under the panel
        // clone.
        WelcomeScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("welcomeScreen").gameObject;
        
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
        // Any loading view left over from the previous state is removed before the tutorial shows.
        if (itemFactory.isLoadingView)
        {
            itemFactory.removeLoadingView();
        }

        // Unity's bool test treats both null and destroyed objects as false, so on first use the
        // footer is found, activated and refreshed by its FooterManager.
        if (!menuFooter)
        {
            menuFooter = GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").gameObject;
            menuFooter.SetActive(true);
            menuFooter.GetComponent<FooterManager>().setFooter();
        }
        // The header goes through the same find, activate and refresh steps through HeaderManager.
        if (!menuHeader)
        {
            menuHeader = GameObject.FindGameObjectWithTag("HeaderPanel").transform.Find("Header").gameObject;
            menuHeader.SetActive(true);
            menuHeader.GetComponent<HeaderManager>().setHeader();
        }
        
        // All twelve screens are looked up under the same panel path, and each lookup throws if
        // its child name is missing.
        WelcomeScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("welcomeScreen").gameObject;
        firstScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("firstScreen").gameObject;
        secondScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("secondScreen").gameObject;
        thirdScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("thirdScreen").gameObject;
        fourthScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("fourthScreen").gameObject;
        fifthScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("fifthScreen").gameObject;
        sixthScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("sixthScreen").gameObject;
        seventhScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("seventhScreen").gameObject;
        eighthScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("eighthScreen").gameObject;
        ninthScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("ninthScreen").gameObject;
        tenthScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("tenthScreen").gameObject;
        eleventhScreen = GameObject.Find("GameRoot").transform.Find("TutorialPanel(Clone)").Find("eleventhScreen").gameObject;
        // NextBtn is placed for the first image at (168, -195) and given Tutorial1's name, which
        // nextButtonClicked reads as the first step. It is then hidden along with both images, so
        // the two-image flow stays idle unless something shows it again.
        NextBtn.transform.localPosition = new Vector3(168f, -195f, 0f);
        Tutorial1.SetActive(false);
        Tutorial2.SetActive(false);
        NextBtn.name = Tutorial1.name;
        NextBtn.gameObject.SetActive(false);
        // setTutorials must follow the lookups above because it reads WelcomeScreen, NextBtn and
        // the button fields straight away.
        setTutorials();
    }

    /// <summary>
    /// Applies skin images, wires every per-screen Next button, then reads the stored profile JSON
    /// to either open one screen or leave the tutorial. The choice depends on both level and
    /// tutorial_screen together, so a stored screen that does not match the current level ends the
    /// tutorial instead of resuming it.
    /// </summary>
    public void setTutorials()
    {
        // These images come by name from the MainManager singleton's skin. The screen methods
        // mostly use the skin field found in Start instead.
        transform.Find("menuBackground").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("background");
        Tutorial1.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("tutorial1");
        Tutorial2.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("tutorial2");
        NextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        WelcomeScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        welcomeScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        firstScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        secondScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        thirdScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        fourthScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        fifthScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        sixthScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        seventhScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        eighthScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        ninthScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        tenthScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        eleventhScreenNextBtn.GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        // All twelve buttons share one handler. nextClicked works out which screen was left from
        // the pressed button's parent name, so each button must stay a direct child of its own
        // screen object.
        EventDelegate.Add(welcomeScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(firstScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(secondScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(thirdScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(fourthScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(fifthScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(sixthScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(seventhScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(eighthScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(ninthScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(tenthScreenNextBtn.onClick, nextClicked);
        EventDelegate.Add(eleventhScreenNextBtn.onClick, nextClicked);
        // profileResponse is the raw profile JSON held by GameManager. Each int.Parse below throws
        // if the field's text is not an integer.
        SimpleJSON.JSONNode profileDataResponse = SimpleJSON.JSONNode.Parse(SingeltonBase<GameManager>.Instance.profileResponse);
        // While tutorial_screen is below 13, the five footer buttons are disabled so the footer
        // cannot be used to leave. For example, a value of 9 disables them and 13 leaves them as
        // they were. Nothing in this class enables them again.
        if (int.Parse(profileDataResponse["tutorial_screen"]) < 13){
            GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").Find("footerHome").gameObject.GetComponent<UIButton>().isEnabled = false;
            GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").Find("footerQuest").gameObject.GetComponent<UIButton>().isEnabled = false;
            GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").Find("footerRivals").gameObject.GetComponent<UIButton>().isEnabled = false;
            GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").Find("footerGear").gameObject.GetComponent<UIButton>().isEnabled = false;
            GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").Find("footerInvites").gameObject.GetComponent<UIButton>().isEnabled = false;
        }
        // destroyTutorial collects every case that has no screen to show, so the exit steps run
        // once at the end. Traced: level 1 with tutorial_screen 3 opens thirdScreen, and level 2
        // with 8 opens eighthScreen. Level 2 with 3, or level 4 with any value, sets the flag and
        // leaves.
        bool destroyTutorial = false;
        if (int.Parse(profileDataResponse["level"]) == 1)
        {
           // At level 1, 0 opens the welcome screen and 1 to 7 open screens one to seven. Any
           // other value, such as 8, ends the tutorial.
           if (int.Parse(profileDataResponse["tutorial_screen"]) == 0){
                welcomeScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 1)
            {
                firstScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 2)
            {
                secondScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 3)
            {
                thirdScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 4)
            {
                fourthScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 5)
            {
                fifthScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 6)
            {
                sixthScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 7)
            {
                seventhScreenCalled();
            }
            else
            {
                destroyTutorial = true;
            }
        }
        else if (int.Parse(profileDataResponse["level"]) == 2)
        {
            // Level 2 only resumes at screen 8.
            if (int.Parse(profileDataResponse["tutorial_screen"]) == 8){
                eighthScreenCalled();
            }
            else
            {
                destroyTutorial = true;
            }
        }
        else if (int.Parse(profileDataResponse["level"]) == 3)
        {
            // Level 3 only resumes at screen 9.
            if (int.Parse(profileDataResponse["tutorial_screen"]) == 9){
                ninthScreenCalled();
            }
            else
            {
                destroyTutorial = true;
            }
        }
        else if (int.Parse(profileDataResponse["level"]) == 5)
        {
            // Level 5 resumes at screen 10 or 11. Level 4 and every level other than 1, 2, 3 or 5
            // fall to the final else and end the tutorial.
            if (int.Parse(profileDataResponse["tutorial_screen"]) == 10){
                tenthScreenCalled();
            }
            else if (int.Parse(profileDataResponse["tutorial_screen"]) == 11)
            {
                eleventhScreenCalled();
            }
            else
            {
                destroyTutorial = true;
            }
        }
        else
        {
            destroyTutorial = true;
        }
        // Leaving switches GameManager to the main menu state, destroys this tutorial object and
        // asks Unity to free assets that are no longer referenced.
        if (destroyTutorial){
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// A two-step handler for NextBtn that keeps its state in the button's name. The first press,
    /// while the name equals Tutorial1's, moves the button to (195, -240), renames it to
    /// Tutorial2's name and swaps the images. Any later press leaves to the main menu. It reads
    /// UIButton.current, so it has to run from an NGUI click event.
    /// </summary>
    public void nextButtonClicked()
    {
        if (UIButton.current.name == Tutorial1.name)
        {
            NextBtn.transform.localPosition = new Vector3(195f, -240f, 0f);
            NextBtn.name = Tutorial2.name;
            Tutorial1.SetActive(false);
            Tutorial2.SetActive(true);
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
    // After Press Next Button of Any Screen
    void nextClicked()
    {
        // UIButton.current is only set while NGUI dispatches an onClick, so this handler must be
        // called from a button event. The parent's name identifies the screen being left.
        string parentButtonName = UIButton.current.transform.parent.name;
        string currentButtonName = UIButton.current.name;
        Debug.Log("parentButtonName ::::  " + parentButtonName + " currentButtonName ::::::: " + currentButtonName);
        // Parent names of one character or fewer skip all screen changes, but the progress call at
        // the end still runs.
        if (parentButtonName != null && parentButtonName.Length > 1)
        {
            // The ads-tj and itunes parent names lead to no screen change here. Only the itunes
            // path logs the pressed button's name.
            if (parentButtonName.Equals("ads-tj"))
            {
            }
            else
            {
                Debug.Log("Else Condition Purchase Type : " + parentButtonName);
                if (parentButtonName.Equals("itunes"))
                {
                    Debug.Log("Start In App purchase for : " + currentButtonName);

                }
                else
                {
                    // Each case opens the screen after the one named, or leaves the tutorial.
                    // Screens seven, eight, nine and eleven end the tutorial because setTutorials
                    // opens the screen after each of them only at a higher level. Screen ten leads
                    // straight to eleven. A parent name not listed changes nothing.
                    switch (parentButtonName)
                    {
                        case "welcomeScreen":
                            Debug.Log("welcomeScreen");
                            firstScreenCalled();
                            break;
                        case "firstScreen":
                            Debug.Log("firstScreen");
                            secondScreenCalled();
                            break;
                        case "secondScreen":
                            Debug.Log("secondScreen");
                            thirdScreenCalled();
                            break;
                        case "thirdScreen":
                            Debug.Log("thirdScreen");
                            fourthScreenCalled();
                            break;
                        case "fourthScreen":
                            Debug.Log("fourthScreen");
                            fifthScreenCalled();
                            break;
                        case "fifthScreen":
                            Debug.Log("fifthScreen");
                            sixthScreenCalled();
                            break;
                        case "sixthScreen":
                            Debug.Log("sixthScreen");
                            seventhScreenCalled();
                            break;
                        case "seventhScreen":
                            Debug.Log("seventhScreen");
                            // Unity's Destroy takes effect at the end of the frame, so the rest of
                            // this method, including the progress call below, still runs after
                            // these exit steps.
                            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
                            Destroy(gameObject);
                            Resources.UnloadUnusedAssets();
                            break;
                        case "eighthScreen":
                            Debug.Log("eighthScreen");
                            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
                            Destroy(gameObject);
                            Resources.UnloadUnusedAssets();
                            break;
                        case "ninthScreen":
                            Debug.Log("ninthScreen");
                            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
                            Destroy(gameObject);
                            Resources.UnloadUnusedAssets();
                            break;
                        case "tenthScreen":
                             Debug.Log("tenthScreen");
                            eleventhScreenCalled();
                            break;
                        case "eleventhScreen":
                             Debug.Log("eleventhScreen");
                            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
                            Destroy(gameObject);
                            Resources.UnloadUnusedAssets();
                            break;
                    }
                }
            }
        }
        // The progress call is made after every press, whichever branch ran, with no post
        // variables; nextScreen receives the response. Rest must already have been set by Start.
        Dictionary<string, string> postVariables = new Dictionary<string, string>(); 
        DelegateManager.ResponseDelegate response = new DelegateManager.ResponseDelegate(nextScreen);
        Rest.callAPI(postVariables, RestAPICaller.APIType.NEXT_SCREEN_TUTORIAL, response);
    }
    // Calls the Next Screen API
    // API : NEXT_SCREEN_TUTORIAL
    void nextScreenApi(string call)
    {
        // Makes the same NEXT_SCREEN_TUTORIAL call as the end of nextClicked, with an empty set of
        // post variables and nextScreen as the callback.
        Dictionary<string, string> postVariables = new Dictionary<string, string>();
        DelegateManager.ResponseDelegate response = new DelegateManager.ResponseDelegate(nextScreen);
        Rest.callAPI(postVariables, RestAPICaller.APIType.NEXT_SCREEN_TUTORIAL, response);
    }
    // Called After NEXT_SCREEN_TUTORIAL API
    void nextScreen(string response)
    {
        // A non-empty response is only logged, and no screen or profile state changes here.
        if (!string.IsNullOrEmpty(response))
        {
            Debug.Log("Citizen Deleted : " + response);

        }
    }

    /// <summary>
    /// Only shows the welcome screen, whose background and button images were already set in
    /// setTutorials.
    /// </summary>
    void welcomeScreenCalled()
    {
        WelcomeScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides the welcome screen, skins a quest row from the quest_item skin group, starts two
    /// texture downloads and fills the labels with fixed values before showing the screen.
    /// </summary>
    void firstScreenCalled()
    {
        Debug.Log("firstScreenCalled");
        string path = "quest_item";
        
        WelcomeScreen.gameObject.SetActive(false);
        firstScreen.transform.Find("QuestItem").Find("questTabBar").GetComponent<UITexture>().mainTexture = skin.getImage(path, "template");
        firstScreen.transform.Find("QuestItem").Find("questProgressBar").Find("questProgressBarBG").GetComponent<UITexture>().mainTexture = skin.getImage(path, "mastery");
        firstScreen.transform.Find("QuestItem").Find("questInt").GetComponent<UITexture>().mainTexture = skin.getImage(path, "questint");
        firstScreen.transform.Find("QuestItem").Find("questGold").GetComponent<UITexture>().mainTexture = skin.getImage(path, "questgold");
        firstScreen.transform.Find("beginButton").GetComponent<UITexture>().mainTexture = skin.getImage(path, "begin_image");
        // The downloads run as coroutines started on this component, so Unity stops them if this
        // object is destroyed before they finish, and the images may appear after the screen is
        // already visible.
        StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(firstScreen.transform.Find("QuestItem").Find("questImage").GetComponent<UITexture>(),
                                                                           "http://assets.gamehost.example/static/client/iphoneX2/Quests/_0000s_0000_Visit-temple-of-Zeus.png","_0000s_0000_Visit-temple-of-Zeus.png"));
        StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(firstScreen.transform.Find("QuestItem").Find("QuestRewards").Find("0").GetComponent<UITexture>(),
                                                                           "http://assets.gamehost.example/static/client/iphoneX2/gear/_0001_pugio.png","_0001_pugio.png"));
        // The labels get fixed text, not values from the profile. RiskLbl is cleared here, while
        // the third screen sets it to Safe.
        firstScreen.transform.Find("QuestItem").Find("questInt").Find("questIntLbl").GetComponent<UILabel>().text = "1";
        firstScreen.transform.Find("QuestItem").Find("questGold").Find("questGoldLbl").GetComponent<UILabel>().text = "2";
        firstScreen.transform.Find("QuestItem").Find("questRedOut").Find("questRedOutLbl").GetComponent<UILabel>().text = "1";
        firstScreen.transform.Find("QuestItem").Find("RiskLbl").GetComponent<UILabel>().text = string.Empty;
        firstScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        firstScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows a quest completion report: hides the first screen, skins the success panel and
    /// navigation, downloads the reward image and sets fixed health, XP and gold text.
    /// </summary>
    void secondScreenCalled()
    {
        Debug.Log("secondScreenCalled");
        string path = "quest_item";
        string detailPath = "quest_detail_navigation";
        string detailItemPath = "quest_item_report";
        string upkeepPath = "income_upkeep_item";
        firstScreen.gameObject.SetActive(false);
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("QuestSuccess").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_QuestCompletion");
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("success").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_SUCCESS");
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("QestNav").GetComponent<UITexture>().mainTexture = skin.getImageByName("QuestDetails_TopNav");
        secondScreen.transform.Find("back").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_Back");
        secondScreen.transform.Find("QuestSuccessScroller").Find("QuestDetailItemBar(Clone)").Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(detailItemPath, "background");
        StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(secondScreen.transform.Find("QuestSuccessScroller").Find("QuestDetailItemBar(Clone)").Find("questItemBarImage").GetComponent<UITexture>(),
                                                                           "http://assets.gamehost.example/static/client/iphoneX2/gear/_0001_pugio.png","_0001_pugio.png"));
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("HealthValue").GetComponent<UILabel>().text = "100";
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("XpGainedValue").GetComponent<UILabel>().text = "1";
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("GoldValue").GetComponent<UILabel>().text = "2";
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("questMasteryProgress").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_MasteryFull");
        // UIProgressBar.value runs from 0 to 1, so 0.15 fills 15 percent of the mastery bar.
        secondScreen.transform.Find("QuestSuccessScroller").Find("Q_0001").Find("successFailure").Find("questMasteryProgress").GetComponent<UIProgressBar>().value = 0.15f;
        secondScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        secondScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Rebuilds the same quest row as the first screen, with RiskLbl set to Safe. Here the begin
    /// button is looked up inside QuestItem and disabled, so the screen's Next button is the only
    /// way on.
    /// </summary>
    void thirdScreenCalled()
    {
        Debug.Log("thirdScreenCalled");
        string path = "quest_item";
        secondScreen.gameObject.SetActive(false);
        thirdScreen.transform.Find("QuestItem").Find("questTabBar").GetComponent<UITexture>().mainTexture = skin.getImage(path, "template");
        thirdScreen.transform.Find("QuestItem").Find("questProgressBar").Find("questProgressBarBG").GetComponent<UITexture>().mainTexture = skin.getImage(path, "mastery");
        thirdScreen.transform.Find("QuestItem").Find("questInt").GetComponent<UITexture>().mainTexture = skin.getImage(path, "questint");
        thirdScreen.transform.Find("QuestItem").Find("questGold").GetComponent<UITexture>().mainTexture = skin.getImage(path, "questgold");
        thirdScreen.transform.Find("QuestItem").Find("beginButton").GetComponent<UITexture>().mainTexture = skin.getImage(path, "begin_image");
        thirdScreen.transform.Find("QuestItem").Find("beginButton").GetComponent<UIButton>().isEnabled = false;
        StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(thirdScreen.transform.Find("QuestItem").Find("questImage").GetComponent<UITexture>(),
                                                                           "http://assets.gamehost.example/static/client/iphoneX2/Quests/_0000s_0000_Visit-temple-of-Zeus.png","_0000s_0000_Visit-temple-of-Zeus.png"));
        StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(thirdScreen.transform.Find("QuestItem").Find("QuestRewards").Find("0").GetComponent<UITexture>(),
                                                                           "http://assets.gamehost.example/static/client/iphoneX2/gear/_0001_pugio.png","_0001_pugio.png"));
        thirdScreen.transform.Find("QuestItem").Find("questInt").Find("questIntLbl").GetComponent<UILabel>().text = "1";
        thirdScreen.transform.Find("QuestItem").Find("questGold").Find("questGoldLbl").GetComponent<UILabel>().text = "2";
        thirdScreen.transform.Find("QuestItem").Find("questRedOut").Find("questRedOutLbl").GetComponent<UILabel>().text = "1";
        thirdScreen.transform.Find("QuestItem").Find("RiskLbl").GetComponent<UILabel>().text = "Safe";
        thirdScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        thirdScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows a property shop row from the property_shop_item skin group, with the sell button
    /// disabled, and downloads the property image. The buy button sits directly under the screen
    /// rather than inside the row.
    /// </summary>
    void fourthScreenCalled()
    {
        Debug.Log("thirdScreenCalled");
        string path = "income_upkeep_item";
        string propertyPath = "property_shop_item";
        thirdScreen.gameObject.SetActive(false);
        fourthScreen.transform.Find("P_0001").Find("weaponsBg").GetComponent<UITexture>().mainTexture = skin.getImage(propertyPath, "icon_bg");
        fourthScreen.transform.Find("buyButton").GetComponent<UITexture>().mainTexture = skin.getImage(propertyPath, "buy_image");
        fourthScreen.transform.Find("P_0001").Find("sellButton").GetComponent<UITexture>().mainTexture = skin.getImage(propertyPath, "sell_image");
        fourthScreen.transform.Find("P_0001").Find("sellButton").GetComponent<UIButton>().isEnabled = false;
        fourthScreen.transform.Find("P_0001").Find("propertyIconCover").GetComponent<UITexture>().mainTexture = skin.getImage(propertyPath, "icon_cover");
        StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(fourthScreen.transform.Find("P_0001").Find("propertyImage").GetComponent<UITexture>(),
                                                                           "http://assets.gamehost.example/static/client/iphoneX2/properties/_0000_farm.png","_0000_farm.png"));
        fourthScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        fourthScreen.gameObject.SetActive(true);

    }
    /// <summary>
    /// Only swaps the fourth screen for this one and gives it the profile background.
    /// </summary>
    void fifthScreenCalled()
    {
        Debug.Log("fifthScreenCalled");
        fourthScreen.gameObject.SetActive(false);
        fifthScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        fifthScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows the recruit view with its invite button disabled, so Next is the only active control.
    /// </summary>
    void sixthScreenCalled()
    {
        Debug.Log("sixthScreenCalled");
        fifthScreen.gameObject.SetActive(false);
        sixthScreen.transform.Find("RecruitView").Find("background").GetComponent<UITexture>().mainTexture = skin.getImageByName("Citizens_0005_RecruitCitizens");
        sixthScreen.transform.Find("RecruitView").Find("invite").GetComponent<UITexture>().mainTexture = skin.getImageByName("Citizens_0003_InviteButton");
        sixthScreen.transform.Find("RecruitView").Find("invite").GetComponent<UIButton>().isEnabled = false;
        sixthScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");

        sixthScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Swaps the sixth screen for the seventh, and its Next button ends the tutorial for level 1.
    /// </summary>
    void seventhScreenCalled()
    {
        Debug.Log("seventhScreenCalled");
        sixthScreen.gameObject.SetActive(false);
        seventhScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        seventhScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides the seventh screen, which may already be inactive when setTutorials opens this screen
    /// directly at level 2, and shows the eighth screen.
    /// </summary>
    void eighthScreenCalled()
    {
        Debug.Log("eighthScreenCalled");
        seventhScreen.gameObject.SetActive(false);
        eighthScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        eighthScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Opens a two-part screen. The gear part and its nextButton start hidden, and the on-screen
    /// next control is wired to nextGearScreenClicked, so the second part only appears after that
    /// press.
    /// </summary>
    void ninthScreenCalled()
    {
        Debug.Log("ninthScreenCalled");
        eighthScreen.gameObject.SetActive(false);
        ninthScreen.transform.Find("nextButton").gameObject.SetActive(false);
        ninthScreen.transform.Find("nextGearTexture").gameObject.SetActive(false);
        ninthScreen.transform.Find("nextGearText").gameObject.SetActive(false);

        ninthScreen.transform.Find("next").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("Next");
        ninthScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        // This next control belongs to the first part only and is hidden again by
        // nextGearScreenClicked.
        EventDelegate.Add(ninthScreen.transform.Find("next").GetComponent<UIButton>().onClick, nextGearScreenClicked);
        ninthScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Switches the ninth screen to its second part. It hides the first part's next control,
    /// texture and text, gives nextGearTexture the profile background, then shows it with its text
    /// and nextButton.
    /// </summary>
    void nextGearScreenClicked()
    {
        ninthScreen.transform.Find("next").gameObject.SetActive(false);
        ninthScreen.transform.Find("nextButton").gameObject.SetActive(false);
        ninthScreen.transform.Find("Texture").gameObject.SetActive(false);
        ninthScreen.transform.Find("Text").gameObject.SetActive(false);
        ninthScreen.transform.Find("nextGearTexture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        ninthScreen.transform.Find("nextGearTexture").gameObject.SetActive(true);
        ninthScreen.transform.Find("nextGearText").gameObject.SetActive(true);
        ninthScreen.transform.Find("nextButton").gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows a rival row with the battle results and nextButton hidden. attackButtonClicked reveals
    /// them, so attack must be pressed before the screen's next control appears.
    /// </summary>
    void tenthScreenCalled()
    {
        Debug.Log("tenthScreenCalled");
        ninthScreen.gameObject.SetActive(false);
        tenthScreen.transform.Find("nextButton").gameObject.SetActive(false);
        tenthScreen.transform.Find("BattleResults").gameObject.SetActive(false);
        tenthScreen.transform.Find("RivalItem").GetComponent<UITexture>().mainTexture = skin.getImageByName("RivalsName");
        tenthScreen.transform.Find("RivalItem").Find("rivalProfile").GetComponent<UITexture>().mainTexture = skin.getImageByName("RivalsProfile");
        tenthScreen.transform.Find("RivalItem").Find("attackButton").GetComponent<UITexture>().mainTexture = skin.getImageByName("Attack");
        string path = "tab_bar";
        tenthScreen.transform.Find("tabBar").GetComponent<UITexture>().mainTexture = skin.getImage(path, "background");
        tenthScreen.transform.Find("tabBar").Find("rivalsBtn").GetComponent<UITexture>().mainTexture = skin.getImage(path, "tab_image");
        tenthScreen.transform.Find("tabBar").Find("bountiesBtn").GetComponent<UITexture>().mainTexture = skin.getImage(path, "tab_image");
        tenthScreen.transform.Find("tabBar").Find("leadersBtn").GetComponent<UITexture>().mainTexture = skin.getImage(path, "tab_image");
        tenthScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        // The attack button on the rival row is what leads on to the battle results part of this
        // screen.
        EventDelegate.Add(tenthScreen.transform.Find("RivalItem").Find("attackButton").GetComponent<UIButton>().onClick, attackButtonClicked);
        tenthScreen.gameObject.SetActive(true);
    }
    /// <summary>
    /// Replaces the rival row, tab bar and text with a victory report. The attack again button is
    /// disabled, so nextButton is the only way on.
    /// </summary>
    void attackButtonClicked()
    {
        tenthScreen.transform.Find("tabBar").gameObject.SetActive(false);
        tenthScreen.transform.Find("RivalItem").gameObject.SetActive(false);
        tenthScreen.transform.Find("Texture").gameObject.SetActive(false);
        tenthScreen.transform.Find("Text").gameObject.SetActive(false);
        tenthScreen.transform.Find("BattleResults").gameObject.SetActive(true);
        tenthScreen.transform.Find("nextButton").gameObject.SetActive(true);
        tenthScreen.transform.Find("BattleResults").Find("reportBG").GetComponent<UITexture>().mainTexture = skin.getImageByName("BattleVictory");
        tenthScreen.transform.Find("BattleResults").Find("reportBG").Find("rivalProfileButton").GetComponent<UITexture>().mainTexture = skin.getImageByName("RivalsProfile");
        tenthScreen.transform.Find("BattleResults").Find("resultBG").GetComponent<UITexture>().mainTexture = skin.getImageByName("BattleResults");
        tenthScreen.transform.Find("BattleResults").Find("attackAgainButton").GetComponent<UITexture>().mainTexture = skin.getImageByName("BattleTryAgain");
        tenthScreen.transform.Find("BattleResults").Find("attackAgainButton").GetComponent<UIButton>().isEnabled = false;
    }
    /// <summary>
    /// The last screen: hides the tenth, skins the temple view with the heal button disabled and
    /// shows it. Its Next button ends the tutorial through nextClicked.
    /// </summary>
    void eleventhScreenCalled()
    {
        Debug.Log("eleventhScreenCalled");
        tenthScreen.gameObject.SetActive(false);
        eleventhScreen.transform.Find("ScrollViewTemple").Find("backgroundTemple").GetComponent<UITexture>().mainTexture = skin.getImageByName("temple");
        eleventhScreen.transform.Find("ScrollViewTemple").Find("goldIcon").GetComponent<UITexture>().mainTexture = skin.getImageByName("gold");
        eleventhScreen.transform.Find("ScrollViewTemple").Find("healButton").GetComponent<UITexture>().mainTexture = skin.getImageByName("heal");
        eleventhScreen.transform.Find("ScrollViewTemple").Find("templeIcon").GetComponent<UITexture>().mainTexture = skin.getImageByName("TempleIcon");
        eleventhScreen.transform.Find("ScrollViewTemple").Find("healButton").GetComponent<UIButton>().isEnabled = false;
        eleventhScreen.transform.Find("Texture").GetComponent<UITexture>().mainTexture = SingeltonBase<MainManager>.Instance.skin.getImageByName("ProfileBG");
        eleventhScreen.gameObject.SetActive(true);
    }
}
