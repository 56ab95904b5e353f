/*
 * Drives the quests panel through four stages that share one set of scroll views: category cells
 * built from the player's available quests, the quest rows of one category, a detail page for one
 * quest, and a report after a quest is begun. setControls fills the category scroller; clicking a
 * cell runs QuestTempClicked, which clears every scroll view and calls setQuestItem for the
 * category held in currentButtonName. A row's tab bar opens setQuestDetails, and any begin button
 * posts a BEGIN_QUEST request whose answer reaches QuestReport and then showQuestResult. Each
 * stage finds its quest through GameObject names: category cells carry the category, while rows,
 * detail pages and report boxes carry the quest code, and click handlers read those names back
 * from the clicked button's parents. The setControl flag decides whether a click's button name
 * replaces currentButtonName, so back buttons on detail and report pages return to the category
 * last listed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;


public class QuestControl : MonoBehaviour
{
    public UITexture background;
    public UITexture backgroundImage;
    /// <summary>
    /// Shared drag view whose scrollView is repointed by each stage (category, quest, detail or
    /// report scroller), so dragging moves whichever list was built last.
    /// </summary>
    public UIDragScrollView Container;

    public UITexture questDetailsBar;
    public UITexture questDescriptionBar;
    public UITexture questDetailsItemIntellectBar;
    public UITexture questDetailsItemGoldBar;
    public UITexture questDetailsItemExperienceBar;
    public UITexture questDetailsItemBar;
    public UITexture questDetailsBeginButton;
    public UITexture questDetailsBackButton;

    public UILabel questDetailsIntellectualTitle;
    public UILabel questDetailsIntellectualDescription;
    public UILabel questDetailsGoldTitle;
    public UILabel questDetailsGoldDescription;
    public UILabel questDetailsExperienceTitle;
    public UILabel questDetailsExperienceDescription;
    public UILabel questDetailsItemTitle;
    public UILabel questDetailsItemDescription;

    public UILabel questDescriptionBarTitle;
    public UILabel questDescriptionBarDescription;

    /// <summary>
    /// True only while the category cells are the built screen; setControls sets it and
    /// setQuestDetails and showQuestResult clear it. While true, QuestTempClicked takes the clicked
    /// button's name as the category; while false, back buttons keep the stored category.
    /// </summary>
    public bool setControl = false;
    /// <summary>
    /// Marks whether the quest report is the screen currently built: false after setControls, true
    /// at the end of showQuestResult.
    /// </summary>
    public bool showQuestRes = false;

    /// <summary>
    /// Category whose quests setQuestItem lists. Written from the clicked category cell's name in
    /// QuestTempClicked and from the quest's own category in setQuestDetails.
    /// </summary>
    string currentButtonName;
    public UILabel title;
    public UILabel subTitle;
    string questImage;

    string[] questScreenNames;
    /// <summary>
    /// Outcome lines read by risk level: index risk*2 is the success line and risk*2+1 the failure
    /// line, so the ten lines cover risk levels 0 to 4 (risk 3 gives index 6 on victory and 7 on
    /// defeat).
    /// </summary>
    string[] questFlavourText;

    private SkinParser skin;
    private ScreenParser screen;
    /// <summary>
    /// Parsed screen description; after Start it holds the region_menu_cells node, which
    /// TabBarClicked and the footer handler pass on to setQuestDetails and setControls.
    /// </summary>
    JSONNode screenJson;

    public string[] categoriesDict;

    private RestAPICaller Rest;
    private SettingsParser settingsParse;
    private UIItemFactory itemFactory;
    private Camera thisCamera;

    /// <summary>
    /// Display names read directly with a quest's integer risk_level, so valid levels are 0 to 4;
    /// for example risk_level 2 shows "Risky".
    /// </summary>
    private string[] sRiskLevelNames = new string[] { "Safe", "Low Risk", "Risky", "Hazardous", "Dangerous" };

    private List<string> listOfCat = new List<string>();

    /// <summary>
    /// Profile parsed at start; only its level field is used, to seed preveiousLevel.
    /// </summary>
    JSONNode levelUpInfo;
    /// <summary>
    /// Level the last report was compared against; showQuestResult shows the level-up box when the
    /// report's profile level is higher and then stores that level here.
    /// </summary>
    int preveiousLevel;

    void Start()
    {
        // The profile response is kept as text on GameManager, so it is parsed here to capture the
        // starting level; int.Parse throws if the level field is not an integer string.
        levelUpInfo = JSONNode.Parse(SingeltonBase<GameManager>.Instance.profileResponse);
        preveiousLevel = int.Parse(levelUpInfo["level"]);

        // Components are looked up by object name, so objects named controller,
        // _UIItemFactoryManager and Camera must exist in the scene when the panel starts.
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
        settingsParse = GameObject.Find("controller").GetComponent<SettingsParser>();
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        thisCamera = GameObject.Find("Camera").GetComponent<Camera>();

        questScreenNames = new string[] { "gaia_screen", "okeanos_screen", "erebos_screen", "tartarus_screen", "elysium_screen", "olympus_screen"};

        questFlavourText = new string[] { "An uneventful journey on a well worn path leads you to the reward.",
            "A wayward twig sends you stumbling forth over a cliff!",
            "With ample preparation you march forth and succeed.",
            "Taken by surprise, you are diverted from your goals!",
            "Ready for anything, your march to the goal cannot be stopped.",
            "Defeated in battle, you must retreat and put aside the goals of your quest.",
            "With careful steps you arrive at your goal.",
            "Expecting battle, though not defeat, you retreat to ponder new strategems and heal.",
            "With great relief you reach the goal of your quest, thanking the gods for your good fortune!",
            "Knowing the peril, bravery guided your steps.  Though not victorious, you withdraw and ponder your next move."
        };

        // The parsers come from the object tagged MainController; both must be attached there
        // before Start runs.
        screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
        // The navigate_quests node is parsed only to set the background; screenJson is then
        // replaced by region_menu_cells, whose entries carry the title and image that setControls
        // matches against each quest category.
        screenJson = screen.parseScreen("quests_scene", "navigate_quests");
        Debug.Log("Game object name : " + this.gameObject.name);
        this.gameObject.GetComponent<QuestControl>().setBackgroundImage(screenJson, skin);
        screenJson = screen.parseScreen("quests_scene", "region_menu_cells");
        // Category cells are built immediately at start, so the first thing the panel shows is the
        // category list.
        this.gameObject.GetComponent<QuestControl>().setControls(screenJson, skin);

        // Registers the footer quest button so that pressing it while a quest list, detail page or
        // report is showing rebuilds the category view; the
        // GameRoot/FooterPanel/Footer/footerQuest path must exist when Start runs.
        EventDelegate.Add(GameObject.Find("GameRoot").transform.Find("FooterPanel").Find("Footer").Find("footerQuest").GetComponent<UIButton>().onClick, clearScrollViewForFooterQuestButton);
    }

    void Update()
    {


    }

    public void setBackgroundImage(JSONNode createNode, SkinParser skin)
    {
        // Sets the backdrop from the skin image named background, whatever node is passed in.
        backgroundImage.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
    }

    /// <summary>
    /// Builds one category cell per distinct quest category and counts how many quests fall in
    /// each. Cells are children of QuestItemCategoryScroller named after the category; that name is
    /// how later quests of the same category find their cell, and how a click on the cell reports
    /// which category was chosen.
    /// </summary>
    public void setControls(JSONNode createNode, SkinParser skin)
    {
        String screen = "gaia_screen";
        String button = "nav_button";
        String button1 = "button";
        String texture;

        String region_screen = "region_menu_cells";
        String nav_button = "nav_button";

        // Each quest entry's category field drives the grouping below.
        JSONNode availableQuests = PlayerManager.Instance.questsToDo;
        // The drag view is pointed at the category scroller so dragging scrolls the cells built
        // here.
        Container.scrollView = transform.Find("QuestItemCategoryScroller").GetComponent<UIScrollView>();

        GameObject templateGameObject = transform.Find("QuestItemCategoryScroller").gameObject;

        Dictionary<int, string[]> tempDict = new Dictionary<int, string[]>();

        List<string> imageList = new List<string>();


        int count = 0;


        string tempImage = string.Empty;

        // Worked example for categories [A, A, B]: i=0 creates cell A with count 0 and the check
        // below then finds it and raises it to 1; i=1 finds A and raises it to 2 with the plural
        // subtitle; i=2 creates cell B with count 1, one cell height below A.
        for (int i = 0; i < availableQuests.Count; i++)
        {


            // The first quest always gets a fresh cell, seeded with count 0 because the lookup
            // after this block finds the new cell and adds one.
            if (i == 0)
            {
                // NGUITools.AddChild parents the loaded prefab under the scroller, so the cell can
                // be found by name through templateGameObject.
                GameObject categoryItem = NGUITools.AddChild(transform.Find("QuestItemCategoryScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestCategoryItem"));
                Transform questCellBack = categoryItem.transform.Find("cellBack");

                if (questCellBack != null)
                {

                    // Looks up the category's icon among the region menu cells; both sides are
                    // compared in their ToString form. If no title matches, tempImage keeps the
                    // image chosen for an earlier category.
                    for (int j = 0; j < createNode.Count; j++)
                    {
                        if (availableQuests[i]["category"].ToString().CompareTo(createNode[j]["title"].ToString()) == 0)
                        {
                            tempImage = createNode[j]["image"];
                        }
                    }

                    // Cells stack downward by whole cell heights; with a 120 high background the
                    // third cell (count 2) sits at y = -240.
                    float y = count * (questCellBack.GetComponent<UITexture>().height) * -1;
                    categoryItem.transform.localPosition = new Vector3(0, y, 0);

                    // The cell, its background and the label all carry the category name; the
                    // cellBack name is what QuestTempClicked reads from UIButton.current.
                    categoryItem.name = availableQuests[i]["category"];
                    templateGameObject.transform.Find(availableQuests[i]["category"]).name = availableQuests[i]["category"];
                    questCellBack.name = availableQuests[i]["category"];
                    categoryItem.transform.Find("questTitle").GetComponent<UILabel>().text = availableQuests[i]["category"];

                    // Background and arrow textures come from the skin's button section.
                    questCellBack.GetComponent<UITexture>().mainTexture = skin.getImage(button, "background_image");

                    GameObject questImageObject = categoryItem.transform.Find("questImage").gameObject;

                    questImageObject.GetComponent<UITexture>().mainTexture = skin.getImageByName(tempImage);
                    categoryItem.transform.Find("arrow").GetComponent<UITexture>().mainTexture = skin.getImage(button, "arrow");
                    // The child name includes a trailing space, so the prefab's subtitle label
                    // must be named the same way for Find to succeed.
                    categoryItem.transform.Find("questSubTitle ").GetComponent<UILabel>().text = "quest avaiable.";
                    categoryItem.transform.Find("questcount").GetComponent<UILabel>().text = "0";

                    // Clicking the cell background opens the quest list for this category.
                    EventDelegate.Add(questCellBack.GetComponent<UIButton>().onClick, QuestTempClicked);

                    count++;

                }

            }


            // A Unity Object converts to false when Find returns null, so this branch runs only
            // for a category with no cell yet.
            if (!templateGameObject.transform.Find(availableQuests[i]["category"]))

            {
                GameObject categoryItem = NGUITools.AddChild(transform.Find("QuestItemCategoryScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestCategoryItem"));
                Transform questCellBack = categoryItem.transform.Find("cellBack");

                if (questCellBack != null)
                {

                    for (int j = 0; j < createNode.Count; j++)
                    {
                        if (availableQuests[i]["category"].ToString().CompareTo(createNode[j]["title"].ToString()) == 0)
                        {
                            tempImage = createNode[j]["image"];
                        }
                    }

                    // Same stacking rule as above: count is the number of cells already made, so a
                    // new cell goes directly under the last one.
                    float y = count * (questCellBack.GetComponent<UITexture>().height) * -1;
                    categoryItem.transform.localPosition = new Vector3(0, y, 0);

                    categoryItem.name = availableQuests[i]["category"];
                    templateGameObject.transform.Find(availableQuests[i]["category"]).name = availableQuests[i]["category"];
                    questCellBack.name = availableQuests[i]["category"];
                    categoryItem.transform.Find("questTitle").GetComponent<UILabel>().text = availableQuests[i]["category"];

                    questCellBack.GetComponent<UITexture>().mainTexture = skin.getImage(button, "background_image");

                    GameObject questImageObject = categoryItem.transform.Find("questImage").gameObject;
                    questImageObject.GetComponent<UITexture>().mainTexture = skin.getImageByName(tempImage);
                    categoryItem.transform.Find("arrow").GetComponent<UITexture>().mainTexture = skin.getImage(button, "arrow");
                    categoryItem.transform.Find("questSubTitle ").GetComponent<UILabel>().text = "quest avaiable.";
                    // A cell made here already counts the current quest, unlike the first cell,
                    // which starts at 0 and is raised by the else branch.
                    categoryItem.transform.Find("questcount").GetComponent<UILabel>().text = "1";

                    EventDelegate.Add(questCellBack.GetComponent<UIButton>().onClick, QuestTempClicked);

                    count ++;
                }

            }
            else
            {

                // The running count lives only in the label text, so it is parsed back,
                // incremented and written again; a non-numeric label would make int.Parse throw.
                string sCount = templateGameObject.transform.Find(availableQuests[i]["category"]).Find("questcount").GetComponent<UILabel>().text;

                int icount = int.Parse(sCount);
                icount++;


                templateGameObject.transform.Find(availableQuests[i]["category"]).Find("questcount").GetComponent<UILabel>().text = icount.ToString();


                // The subtitle switches to the plural wording once a category holds more than one
                // quest.
                if (icount > 1)
                {
                    templateGameObject.transform.Find(availableQuests[i]["category"]).Find("questSubTitle ").GetComponent<UILabel>().text = "quests avaiable.";
                }
                if (icount <= 1)
                {
                    templateGameObject.transform.Find(availableQuests[i]["category"]).Find("questSubTitle ").GetComponent<UILabel>().text = "quest avaiable.";
                }
            }



        }

        // Lets QuestTempClicked take the clicked cell's name as the category from now on.
        setControl = true;
        showQuestRes = false;

    }

    /// <summary>
    /// Shared handler for category cells and for back buttons on detail and report pages. Only when
    /// setControl is true, meaning the category cells are built, does the clicked name replace
    /// currentButtonName; back buttons leave the stored category as it is and the same list is
    /// rebuilt.
    /// </summary>
    void QuestTempClicked()
    {

        if (setControl)
        {
            currentButtonName = UIButton.current.name;
        }
        // Clearing before rebuilding keeps only one stage's items in the scroll views.
        clearScrollView();
        setQuestItem(PlayerManager.Instance.questsToDo, skin);
    }

    /// <summary>
    /// Builds one row per quest whose category equals currentButtonName, read from PlayerManager's
    /// quest list. Each row is named after the quest code; TabBarClicked and BeginQuestClicked
    /// later read that name from the row to identify the quest.
    /// </summary>
    public void setQuestItem(JSONNode createNode, SkinParser skin)
    {
        String screenName = "quest_item";
        int count = 0;

        JSONNode availableQuests = PlayerManager.Instance.questsToDo;

        // The stored profile is parsed again here, so intellect checks use whatever profile text
        // GameManager holds now.
        JSONNode profileData = JSONNode.Parse(SingeltonBase<GameManager>.Instance.profileResponse);

        Debug.Log("Quest Tab Json Data" + availableQuests.ToString());

        // Rows live in QuestItemScroller, so dragging is pointed there.
        Container.scrollView = transform.Find("QuestItemScroller").GetComponent<UIScrollView>();
        for (int i = 0; i < availableQuests.Count; i++)
        {
            // Casting the node to string gives its plain value, which is compared with the
            // category name taken from the clicked cell.
            if (((string)availableQuests[i]["category"]).CompareTo(currentButtonName) == 0)
            {

                GameObject questItem = NGUITools.AddChild(transform.Find("QuestItemScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestItem"));
                // The row's name is the quest code; the begin button and tab bar sit directly
                // under it.
                questItem.name = availableQuests[i]["code"];


                Transform temp_Item_templateTabBar = questItem.transform.Find("questTabBar");

                if (temp_Item_templateTabBar != null)
                {

                    // Rows stack by the tab bar height; a 140 high bar puts the second matching
                    // quest (count 1) at y = -140.
                    float y = count * (temp_Item_templateTabBar.GetComponent<UITexture>().height) * -1;

                    questItem.transform.localPosition = new Vector3(0, y, 0);
                    temp_Item_templateTabBar.GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "template");
                    questItem.transform.Find("questProgressBar").Find("questProgressBarBG").GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "mastery");
                    // Progress is mastery_progress divided by mastery; 3 of 10 gives a bar value
                    // of 0.3.
                    float mastery = float.Parse(availableQuests[i]["mastery"]);
                    float mastery_progress = float.Parse(availableQuests[i]["mastery_progress"]);

                    questItem.transform.Find("questProgressBar").GetComponent<UIProgressBar>().value = mastery_progress / mastery;


                    questItem.transform.Find("questInt").GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "questint");
                    questItem.transform.Find("questInt").Find("questIntLbl").GetComponent<UILabel>().text = availableQuests[i]["intellect"];
                    // Both intellect values are rounded before comparing; a profile value of 9.6
                    // rounds to 10 and meets a requirement of 10, so the red overlay stays hidden.
                    if (Mathf.RoundToInt(float.Parse(profileData["intellect"])) < Mathf.RoundToInt(float.Parse(availableQuests[i]["intellect"])))
                    {
                        questItem.transform.Find("questInt").Find("RedOut").GetComponent<UITexture>().mainTexture = skin.getImageByName("RedOut");
                        questItem.transform.Find("questInt").Find("RedOut").gameObject.SetActive(true);
                    }



                    questItem.transform.Find("questGold").GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "questgold");
                    // The row shows only the minimum gold; the detail page shows the min-max
                    // range.
                    questItem.transform.Find("questGold").Find("questGoldLbl").GetComponent<UILabel>().text = availableQuests[i]["reward_gold_min"];

                    questItem.transform.Find("questRedOut").Find("questRedOutLbl").GetComponent<UILabel>().text = availableQuests[i]["reward_exp"];

                    // risk_level indexes sRiskLevelNames directly, so it must be 0 to 4.
                    questItem.transform.Find("RiskLbl").GetComponent<UILabel>().text = sRiskLevelNames[int.Parse(availableQuests[i]["risk_level"])];


                    questItem.transform.Find("questDescription").GetComponent<UILabel>().text = availableQuests[i]["description"];

                    Debug.Log("Quest image name " + availableQuests[i]["image"]);
                    // The quest image is fetched by file name from the remote quest image folder
                    // through GameManager's download coroutine, started on this component.
                    StartCoroutine(GameManager.Instance.DownloadTexture(questItem.transform.Find("questImage").GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/Quests/" + availableQuests[i]["image"], availableQuests[i]["image"]));

                    skin.setLabel(questItem.transform.Find("questDescription").gameObject, screenName, "description");


                    // The begin button is disabled when an unowned gear or property list has a
                    // first element or the rounded intellect falls short; only otherwise does it
                    // get the BeginQuestClicked handler.
                    if (availableQuests[i]["unowned_gear"][0] != null || availableQuests[i]["unowned_property"][0] != null || (Mathf.RoundToInt(float.Parse(profileData["intellect"])) < Mathf.RoundToInt(float.Parse(availableQuests[i]["intellect"]))))
                    {
                        questItem.transform.Find("beginButton").GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "begin_image");
                        questItem.transform.Find("beginButton").GetComponent<UIButton>().isEnabled = false;

                    }
                    else
                    {


                        questItem.transform.Find("beginButton").GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "begin_image");
                        EventDelegate.Add(questItem.transform.Find("beginButton").GetComponent<UIButton>().onClick, BeginQuestClicked);
                    }

                    // Requirement slots under QuestRequires are children named by index: property
                    // requirements take 0 to n-1 and gear requirements follow them, so with two
                    // properties the first gear slot is "2".
                    if (availableQuests[i]["property_req"].Count > 0)
                    {
                        // property_images is one comma separated string whose pieces line up with
                        // property_req entries by index; each property_req entry holds a code at
                        // [0] and a quantity at [1].
                        string[] questPropReqImages = availableQuests[i]["property_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);
                        Transform QuestRequiresTemplateMainBox = questItem.transform.Find("QuestRequires");

                        if (QuestRequiresTemplateMainBox != null)
                        {
                            if (availableQuests[i]["unowned_property"][0] != null)
                            {
                                // For each required property the unowned list is scanned: a code
                                // match shows the slot with its red overlay and stops the scan,
                                // while each non-matching entry met before it hides the overlay.
                                for (int j = 0; j < availableQuests[i]["property_req"].Count; j++)
                                {
                                    for (int k = 0; k < availableQuests[i]["unowned_property"].Count; k++)
                                    {
                                        if (availableQuests[i]["property_req"][j][0].ToString().Equals(availableQuests[i]["unowned_property"][k].ToString()))
                                        {
                                            StartCoroutine(GameManager.Instance.DownloadTexture(QuestRequiresTemplateMainBox.Find(j.ToString()).GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/properties/" + questPropReqImages[j], availableQuests[i]["property_req_name"][j]));
                                            QuestRequiresTemplateMainBox.Find(j.ToString()).Find("RedOut").GetComponent<UITexture>().mainTexture = skin.getImageByName("RedOut");
                                            QuestRequiresTemplateMainBox.Find(j.ToString()).Find("RedOut").gameObject.SetActive(true);
                                            QuestRequiresTemplateMainBox.Find(j.ToString()).gameObject.SetActive(true);
                                            // Quantities above one show a multiplier label; a
                                            // quantity of 3 reads "X3".
                                            if (int.Parse(availableQuests[i]["property_req"][j][1]) > 1)
                                            {
                                                QuestRequiresTemplateMainBox.transform.Find(j.ToString()).Find("unownedPropertyCount").gameObject.SetActive(true);
                                                QuestRequiresTemplateMainBox.transform.Find(j.ToString()).Find("unownedPropertyCount").GetComponent<UILabel>().text = "X" + availableQuests[i]["property_req"][j][1];
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            QuestRequiresTemplateMainBox.Find(j.ToString()).Find("RedOut").gameObject.SetActive(false);
                                        }

                                    }
                                }
                            }

                            // This pass runs when the first image name is non-empty and shows
                            // every property slot with its image and multiplier, owned or not; red
                            // overlays set above stay as they are.
                            if (questPropReqImages[0].Length > 0)
                            {
                                for (int j = 0; j < availableQuests[i]["property_req"].Count; j++)
                                {
                                    StartCoroutine(GameManager.Instance.DownloadTexture(QuestRequiresTemplateMainBox.Find(j.ToString()).GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/properties/" + questPropReqImages[j], availableQuests[i]["property_req_name"][j]));
                                    QuestRequiresTemplateMainBox.Find(j.ToString()).gameObject.SetActive(true);
                                    if (int.Parse(availableQuests[i]["property_req"][j][1]) > 1)
                                    {
                                        QuestRequiresTemplateMainBox.transform.Find(j.ToString()).Find("unownedPropertyCount").gameObject.SetActive(true);
                                        QuestRequiresTemplateMainBox.transform.Find(j.ToString()).Find("unownedPropertyCount").GetComponent<UILabel>().text = "X" + availableQuests[i]["property_req"][j][1];
                                    }
                                }
                            }

                        }
                    }

                    // Reward gear images line up by index with reward_gear_names, and each goes
                    // into the QuestRewards child named by that index, e.g. the second reward into
                    // child "1".
                    string[] questRewardGearImages = availableQuests[i]["reward_gear_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);

                    if (availableQuests[i]["reward_gear_names"].Count > 0)
                    {
                        Transform QuestRewardsTemplateMainBox = questItem.transform.Find("QuestRewards");
                        if (QuestRewardsTemplateMainBox != null)
                        {
                            for (int j = 0; j < availableQuests[i]["reward_gear_names"].Count; j++)
                            {
                                if (questRewardGearImages != null)
                                {
                                    StartCoroutine(GameManager.Instance.DownloadTexture(QuestRewardsTemplateMainBox.Find(j.ToString()).GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + questRewardGearImages[j], availableQuests[i]["reward_gear_names"][j]));
                                    QuestRewardsTemplateMainBox.Find(j.ToString()).gameObject.SetActive(true);
                                }
                            }
                        }
                    }

                    if (availableQuests[i]["gear_req"].Count > 0)
                    {

                        // Gear images are split the same way and line up by index with gear_req.
                        string[] questGearImages = availableQuests[i]["gear_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);
                        Transform QuestRequiresTemplateMainBox = questItem.transform.Find("QuestRequires");

                        if (QuestRequiresTemplateMainBox != null)
                        {
                            if (availableQuests[i]["unowned_gear"][0] != null)
                            {
                                for (int j = 0; j < availableQuests[i]["gear_req"].Count; j++)
                                {
                                    for (int k = 0; k < availableQuests[i]["unowned_gear"].Count; k++)
                                    {

                                        // Gear slots are offset past the property slots; with
                                        // property_req_name holding 2 names, gear j=1 uses slot
                                        // "3".
                                        int templateQuestGearRequirCount = availableQuests[i]["property_req_name"].Count + j;
                                        // A matching unowned entry shows the slot with the red
                                        // overlay and, for quantities above one, a multiplier; any
                                        // other entry loads the image and shows the slot. Unlike
                                        // the property scan there is no break, so every unowned
                                        // entry is checked for each requirement.
                                        if (availableQuests[i]["gear_req"][j][0].ToString().Equals(availableQuests[i]["unowned_gear"][k].ToString()))
                                        {
                                            StartCoroutine(GameManager.Instance.DownloadTexture(QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + questGearImages[j], availableQuests[i]["gear_req_name"][j]));

                                            QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).Find("RedOut").GetComponent<UITexture>().mainTexture = skin.getImageByName("RedOut");
                                            QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).Find("RedOut").gameObject.SetActive(true);
                                            QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).gameObject.SetActive(true);
                                            if (int.Parse(availableQuests[i]["gear_req"][j][1]) > 1)
                                            {
                                                QuestRequiresTemplateMainBox.transform.Find(templateQuestGearRequirCount.ToString()).Find("unownedGearCount").gameObject.SetActive(true);
                                                QuestRequiresTemplateMainBox.transform.Find(templateQuestGearRequirCount.ToString()).Find("unownedGearCount").GetComponent<UILabel>().text = "X" + availableQuests[i]["gear_req"][j][1];
                                            }
                                        }
                                        else
                                        {
                                            StartCoroutine(GameManager.Instance.DownloadTexture(QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + questGearImages[j], availableQuests[i]["gear_req_name"][j]));
                                            QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).gameObject.SetActive(true);
                                        }


                                    }
                                }
                            }

                            // This pass shows every gear requirement slot with its image and
                            // multiplier, skipping entries whose code equals the literal marker
                            // checked below.
                            for (int j = 0; j < availableQuests[i]["gear_req"].Count; j++)
                            {
                                int templateQuestGearRequirCount = availableQuests[i]["property_req_name"].Count + j;
                                Debug.Log("prop count plus gear :: " + templateQuestGearRequirCount + " Propert req count : " + availableQuests[i]["property_req"].Count + " ger Temp req count" + j + " Propert count array " + availableQuests[i]["property_req"]);
                                // A skipped entry still holds its slot index, so later gear keeps
                                // its position.
                                if (((string)availableQuests[i]["gear_req"][j][0]).CompareTo("X_0000") == 0)
                                {
                                    continue;
                                }
                                StartCoroutine(GameManager.Instance.DownloadTexture(QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + questGearImages[j], availableQuests[i]["gear_req_name"][j]));
                                QuestRequiresTemplateMainBox.Find(templateQuestGearRequirCount.ToString()).gameObject.SetActive(true);
                                if (int.Parse(availableQuests[i]["gear_req"][j][1]) > 1)
                                {
                                    QuestRequiresTemplateMainBox.transform.Find(templateQuestGearRequirCount.ToString()).Find("unownedGearCount").gameObject.SetActive(true);
                                    QuestRequiresTemplateMainBox.transform.Find(templateQuestGearRequirCount.ToString()).Find("unownedGearCount").GetComponent<UILabel>().text = "X" + availableQuests[i]["gear_req"][j][1];
                                }
                            }
                        }
                    }
                    // The tab bar's parent is the row named by quest code, which TabBarClicked
                    // uses to open the detail page.
                    EventDelegate.Add(questItem.transform.Find("questTabBar").GetComponent<UIButton>().onClick, TabBarClicked);
                    count++;
                }

            }
        }
    }


    /// <summary>
    /// Builds the detail page for the quest whose code equals QuestDetailName: the fixed
    /// description, intellect, gold and experience bars from the prefab, then one item bar per
    /// reward gear, required property and required gear, stacked downward. It also stores the
    /// quest's category in currentButtonName and clears setControl, so the back button rebuilds
    /// that category's list.
    /// </summary>
    public void setQuestDetails(JSONNode createNode, SkinParser skin, String QuestDetailName)
    {
        JSONNode questMainJson = PlayerManager.Instance.questsToDo;
        JSONNode profileData = JSONNode.Parse(SingeltonBase<GameManager>.Instance.profileResponse);


        // With more than five quests in the player's list, UICenterOnChild on the detail scroller
        // is turned off.
        if (questMainJson.Count > 5)
        {
            transform.Find("QuestDetailScroller").GetComponent<UICenterOnChild>().enabled = false;

        }
        Container.scrollView = transform.Find("QuestDetailScroller").GetComponent<UIScrollView>();

        // The page instance is named after the quest code; its begin button sits two levels below
        // (page, detailsBar, button), which BeginQuestClicked relies on.
        GameObject templateDetailItemTemplate = NGUITools.AddChild(transform.Find("QuestDetailScroller").gameObject, (GameObject)Resources.Load("Prefabs/Screens/QuestDetails"));

        templateDetailItemTemplate.name = QuestDetailName;
        Debug.Log("Quest Detail Name :::  " + QuestDetailName + "  Api Data for Quest Detail :::     " + questMainJson.ToString());


        string questData = questMainJson.ToString();


        // Item bars start at y = 16 and each added bar moves the next 113 lower: 16, -97, -210 and
        // so on across all three bar groups.
        float position = 16;
        float xposition = 0;


        string questCode = templateDetailItemTemplate.name;
        String screenName = "quest_detail_navigation";

        string screenNameGear = "quest_item_report";

        string screenNameItemBar = "income_upkeep_item";


        // These public fields are rebound to the new page each time, so they point at the most
        // recent detail page.
        questDetailsBar = templateDetailItemTemplate.transform.Find("detailsBar").Find("questDetailsBar").GetComponent<UITexture>();

        questDescriptionBar = templateDetailItemTemplate.transform.Find("descriptionBar").Find("questDescriptionBar").GetComponent<UITexture>();

        questDetailsItemIntellectBar = templateDetailItemTemplate.transform.Find("intellectBar").Find("questIntellectBar").GetComponent<UITexture>();

        questDetailsItemGoldBar = templateDetailItemTemplate.transform.Find("GoldBar").Find("questGoldBar").GetComponent<UITexture>();

        questDetailsItemExperienceBar = templateDetailItemTemplate.transform.Find("experienceBar").Find("questexperienceBar").GetComponent<UITexture>();

        questDetailsBeginButton = templateDetailItemTemplate.transform.Find("detailsBar").Find("questDetailsBeginButton").GetComponent<UITexture>();
        questDetailsBackButton = templateDetailItemTemplate.transform.Find("detailsBar").Find("questDetailsBackButton").GetComponent<UITexture>();


        for (int i = 0; i < questMainJson.Count; i++)
        {
            // Only the entry with a matching code fills the page; with no match the page stays an
            // unfilled prefab.
            if (String.Equals((string)questMainJson[i]["code"], questCode))
            {
                // Stored so the back button, which reuses QuestTempClicked with setControl false,
                // lists this quest's category.
                currentButtonName = questMainJson[i]["category"];

                questDetailsBar.GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "background");
                questDescriptionBar.GetComponent<UITexture>().mainTexture = skin.getImage(screenNameItemBar, "background");
                questDetailsItemIntellectBar.GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

                questDetailsItemGoldBar.GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

                questDetailsItemExperienceBar.GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");


                questDetailsBeginButton.GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "begin_image");

                // Same begin rule as the quest rows: disabled on a first unowned gear or property
                // element or a rounded intellect shortfall, enabled otherwise.
                if (questMainJson[i]["unowned_gear"][0] != null || questMainJson[i]["unowned_property"][0] != null || (Mathf.RoundToInt(float.Parse(profileData["intellect"])) < Mathf.RoundToInt(float.Parse(questMainJson[i]["intellect"]))))
                {

                    questDetailsBeginButton.GetComponent<UIButton>().isEnabled = false;
                }
                else
                {


                    questDetailsBeginButton.GetComponent<UIButton>().isEnabled = true;

                }

                questDetailsBackButton.GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "back_image");


                // The description bar is titled with the quest's category, not its own name.
                templateDetailItemTemplate.transform.Find("descriptionBar").Find("questDescriptionBarTitle").GetComponent<UILabel>().text = questMainJson[i]["category"];
                skin.setLabel(templateDetailItemTemplate.transform.Find("descriptionBar").Find("questDescriptionBarTitle").gameObject, screenNameGear, "description");


                templateDetailItemTemplate.transform.Find("descriptionBar").Find("questDescriptionBarDescription").GetComponent<UILabel>().text = questMainJson[i]["description"];
                skin.setLabel(templateDetailItemTemplate.transform.Find("descriptionBar").Find("questDescriptionBarDescription").gameObject, screenNameGear, "description");


                templateDetailItemTemplate.transform.Find("intellectBar").Find("questIntellectBarTitle").GetComponent<UILabel>().text = "Intellect";
                skin.setLabel(templateDetailItemTemplate.transform.Find("intellectBar").Find("questIntellectBarTitle").gameObject, screenNameGear, "title");


                // e.g. an intellect of 12 reads "12 intellect is required to begin."
                templateDetailItemTemplate.transform.Find("intellectBar").Find("questIntellectBarDescription").GetComponent<UILabel>().text = questMainJson[i]["intellect"] + " intellect is required to begin.";
                skin.setLabel(templateDetailItemTemplate.transform.Find("intellectBar").Find("questIntellectBarDescription").gameObject, screenNameGear, "description");


                templateDetailItemTemplate.transform.Find("GoldBar").Find("questGoldBarTitle").GetComponent<UILabel>().text = "Gold";
                skin.setLabel(templateDetailItemTemplate.transform.Find("GoldBar").Find("questGoldBarTitle").gameObject, screenNameGear, "title");



                // Gold shows as a range; min 50 and max 80 read "50 - 80 gold will be rewarded for
                // success."
                templateDetailItemTemplate.transform.Find("GoldBar").Find("questGoldBarDescription").GetComponent<UILabel>().text = questMainJson[i]["reward_gold_min"] + " - " + questMainJson[i]["reward_gold_max"] +
                    " gold will be rewarded for success.";
                skin.setLabel(templateDetailItemTemplate.transform.Find("GoldBar").Find("questGoldBarDescription").gameObject, screenNameGear, "description");


                templateDetailItemTemplate.transform.Find("experienceBar").Find("questexperienceBarTitle").GetComponent<UILabel>().text = "Experience";
                skin.setLabel(templateDetailItemTemplate.transform.Find("experienceBar").Find("questexperienceBarTitle").gameObject, screenNameGear, "title");

                templateDetailItemTemplate.transform.Find("experienceBar").Find("questexperienceBarDescription").GetComponent<UILabel>().text = questMainJson[i]["reward_exp"] + " experience will be rewarded for success.";
                skin.setLabel(templateDetailItemTemplate.transform.Find("experienceBar").Find("questexperienceBarDescription").gameObject, screenNameGear, "description");


                // create prefab per json with all details
                for (int j = 0; j < questMainJson[i]["reward_gear_names"].Count; j++)
                {
                    if (questMainJson[i]["reward_gear_names"].Count > 0)
                    {
                        // Each reward gear name gets its own bar as a child of the page, so the
                        // bars scroll with it.
                        GameObject templateItemBar = NGUITools.AddChild(templateDetailItemTemplate, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


                        // Both image lists are split on commas and read at index j, so each needs
                        // at least as many pieces as there are reward names.
                        string[] sRewardImages = questMainJson[i]["reward_gear_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);

                        string[] sGearImages = questMainJson[i]["gear_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);

                        templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");


                        if (questMainJson[i]["gear_req_name"][j] == string.Empty || questMainJson[i]["gear_req_name"][j] == null)
                        {
                            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = questMainJson[i]["reward_gear_names"][j];
                        }
                        else
                        {
                            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = questMainJson[i]["reward_gear_names"][j];
                        }


                        skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");

                        templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "This item is occasionally rewarded for success.";
                        skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");


                        GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

                        // The image comes from reward_gear_images when that node passes the check,
                        // otherwise from gear_images at the same index.
                        if (questMainJson[i]["reward_gear_images"] != null)
                        {
                            StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sRewardImages[j], sRewardImages[j]));
                        }
                        else
                        {
                            StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sGearImages[j], sGearImages[j]));

                        }

                        // Places the bar at the running position, then moves the position 113
                        // lower for the next bar of any group.
                        templateItemBar.transform.localPosition = new Vector2(xposition, position);
                        position -= 113;
                    }
                }


                // create prefab per json with all details
                for (int j = 0; j < questMainJson[i]["property_req_name"].Count; j++)
                {
                    if (questMainJson[i]["property_req_name"].Count > 0)
                    {
                        GameObject templateItemBar = NGUITools.AddChild(templateDetailItemTemplate, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


                        // Property images are read at the same index as property_req_name.
                        string[] sRewardImages = questMainJson[i]["property_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);


                        templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

                        if (questMainJson[i]["property_req_name"][j] == string.Empty || questMainJson[i]["property_req_name"][j] == null)
                        {
                            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = questMainJson[i]["property_req_name"][j];
                        }
                        else
                        {
                            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = questMainJson[i]["property_req_name"][j];
                        }


                        // Each unowned entry is compared in turn: a code match writes the "need"
                        // text (quantity 2 reads "you need 2 of these properties") and stops; a
                        // non-match before it writes the owned text, so the last write wins. With
                        // an empty unowned list the property reads as owned.
                        if (questMainJson[i]["unowned_property"].Count > 0)
                        {

                            for (int k = 0; k < questMainJson[i]["unowned_property"].Count; k++)
                            {
                                Debug.Log("unowned property :::::::: : " + questMainJson[i]["unowned_property"][k] + " owned property : " + questMainJson[i]["property_req"][j][0]);
                                if (questMainJson[i]["unowned_property"][k] != null && ((string)questMainJson[i]["unowned_property"][k]).CompareTo((string)questMainJson[i]["property_req"][j][0]) == 0)
                                {
                                    if (int.Parse(questMainJson[i]["property_req"][j][1]) > 1)
                                    {
                                        templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "To complete this quest, you need " + questMainJson[i]["property_req"][j][1] + " of these properties.";
                                        skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");



                                    }
                                    else
                                    {
                                        templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You need to own this property for this quest.";
                                        skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                                    }
                                    break;
                                }
                                else
                                {
                                    templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You own this required property.";
                                    skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                                }
                            }
                        }
                        else
                        {
                            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You own this required property.";
                            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                        }



                        GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

                        if (questMainJson[i]["property_req_name"] != null)
                        {
                            // Property pictures come from the properties folder, while gear
                            // pictures below come from the gear folder.
                            StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/properties/" + sRewardImages[j], sRewardImages[j]));
                        }


                        // Property bars continue the same column below the reward gear bars.
                        templateItemBar.transform.localPosition = new Vector2(xposition, position);
                        position -= 113;
                    }
                }


                // create prefab per json with all details
                for (int j = 0; j < questMainJson[i]["gear_req_name"].Count; j++)
                {

                    if (questMainJson[i]["gear_req_name"].Count > 0)
                    {
                        GameObject templateItemBar = NGUITools.AddChild(templateDetailItemTemplate, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));



                        // Gear images are read at index j, matching gear_req_name.
                        string[] sGearImages = questMainJson[i]["gear_images"].Value.Split(new string[] { "," }, StringSplitOptions.None);

                        templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

                        if (questMainJson[i]["gear_req_name"][j] == string.Empty || questMainJson[i]["gear_req_name"][j] == null)
                        {
                            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = questMainJson[i]["gear_req_name"][j];
                        }
                        else
                        {
                            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = questMainJson[i]["gear_req_name"][j];
                        }


                        skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");


                        // The text written depends on j only, so every pass over k writes the same
                        // result; an unowned match with quantity 3 reads "you need 3 of these
                        // gears", and no match or an empty unowned list reads as owned.
                        for (int k = 0; k < questMainJson[i]["gear_req"].Count; k++)
                        {
                            if (questMainJson[i]["unowned_gear"].Count > 0)
                            {
                                for (int l = 0; l < questMainJson[i]["unowned_gear"].Count; l++)
                                {

                                    if (((string)questMainJson[i]["unowned_gear"][l]).CompareTo((string)questMainJson[i]["gear_req"][j][0]) == 0)
                                    {
                                        if (int.Parse(questMainJson[i]["gear_req"][j][1]) > 1)
                                        {
                                            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "To complete this quest, you need " + questMainJson[i]["gear_req"][j][1] + " of these gears.";
                                            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                                        }
                                        else
                                        {
                                            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You need 1 of these gears for this quest.";
                                            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You own this required gear.";
                                        skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                                    }
                                }
                            }
                            else if (int.Parse(questMainJson[i]["gear_req"][j][1]) > 1)
                            {
                                templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You own this required gear.";
                                skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                            }
                            else
                            {
                                templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You own this required gear.";
                                skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");
                            }
                        }

                        GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

                        if (questMainJson[i]["gear_req_name"] != null)
                        {
                            StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sGearImages[j], sGearImages[j]));
                        }


                        // Gear requirement bars end the column, below reward gear and property
                        // bars.
                        templateItemBar.transform.localPosition = new Vector2(xposition, position);
                        position -= 113;
                    }
                }


                // The three fixed bars get fixed icons for experience, gold and intellect from the
                // gear asset folder.
                GameObject experienceImageSet = templateDetailItemTemplate.gameObject.transform.Find("experienceBar").gameObject.transform.Find("questexperienceBarImage").gameObject;

                GameObject GoldimageSet = templateDetailItemTemplate.gameObject.transform.Find("GoldBar").gameObject.transform.Find("questGoldBarImage").gameObject;

                GameObject InteliegenceImageSet = templateDetailItemTemplate.gameObject.transform.Find("intellectBar").gameObject.transform.Find("questIntellectBarImage").gameObject;

                StartCoroutine(GameManager.Instance.DownloadTexture(experienceImageSet.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + "XP.png", "XP.png"));

                StartCoroutine(GameManager.Instance.DownloadTexture(GoldimageSet.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + "gold.png", "gold.png"));

                StartCoroutine(GameManager.Instance.DownloadTexture(InteliegenceImageSet.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + "Intellect.png", "Intellect.png"));

                // Back rebuilds the category list through QuestTempClicked and begin posts the
                // quest; both handlers go on this page's freshly created buttons.
                EventDelegate.Add(questDetailsBackButton.GetComponent<UIButton>().onClick, QuestTempClicked);
                EventDelegate.Add(questDetailsBeginButton.GetComponent<UIButton>().onClick, BeginQuestClicked);
            }
        }
        // Cleared whether or not a quest matched, so a later QuestTempClicked keeps
        // currentButtonName.
        setControl = false;
    }

    /// <summary>
    /// Finds the quest code from the clicked button's parent name, or from the grandparent when the
    /// parent is the QestNav bar, then opens the detail page for it after clearing the scroll
    /// views. The page is built with screenJson, the region menu node kept since Start.
    /// </summary>
    public void TabBarClicked()
    {
        clearScrollView();
        JSONNode availableQuests = PlayerManager.Instance.questsToDo;

        // On a quest row the tab bar's parent is the row named by quest code; under QestNav the
        // code is one level higher.
        if (((UIButton.current).transform.parent).name == "QestNav")
        {
            setQuestDetails(screenJson, skin, ((UIButton.current).transform.parent.parent).name);
        }
        else
        {

            setQuestDetails(screenJson, skin, ((UIButton.current).transform.parent).name);
        }
    }

    /// <summary>
    /// Sends the BEGIN_QUEST request with quest_code read from the button's place in the object
    /// tree; QuestReport receives the response.
    /// </summary>
    void BeginQuestClicked()
    {
        DelegateManager.ResponseDelegate successDelegate = QuestReport;

        Dictionary<string, string> parameters = new Dictionary<string, string>();


        // On the detail page (detailsBar) and on the report (QestNav) the code is on the
        // grandparent, e.g. page, detailsBar, button; a quest row's begin button sits directly
        // under the row, so its parent carries the code.
        if ((UIButton.current).transform.parent.name == "detailsBar" || (UIButton.current).transform.parent.name == "QestNav")
        {
            parameters.Add("quest_code", (UIButton.current).transform.parent.parent.name);
        }
        else
        {
            parameters.Add("quest_code", (UIButton.current).transform.parent.name);
        }

        // The request is made through RestAPICaller, and QuestReport is passed as the success
        // delegate.
        Rest.callAPI(parameters, RestAPICaller.APIType.BEGIN_QUEST, successDelegate);
    }

    /// <summary>
    /// Handles the BEGIN_QUEST response. Any of the three listed API errors shows a failure box and
    /// returns before the scroll views or the loading view are touched; otherwise the views are
    /// cleared, the loading view removed, and a non-empty response is shown by showQuestResult
    /// before being passed to PlayerManager.finishQuest.
    /// </summary>
    public void QuestReport(string Response)
    {
        // apiLastError is read from the RestAPICaller state after the call, not from the response
        // text.
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 ||
          Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox("Quest Failed", "Unable to perform Quest");
            return;
        }

        clearScrollView();
        itemFactory.removeLoadingView();
        // Both tests hold only for a zero length response, which shows the failure title and
        // message from the settings strings.
        if (Response.Equals(string.Empty) && Response.Length < 1)
        {
            itemFactory.addMessageBox(settingsParse.getString("quest_transaction_failed"), settingsParse.getString("quest_transaction_failed_message"));
        }
        else
        {
            // The report is built before finishQuest receives the parsed response.
            showQuestResult(Response);

            PlayerManager.Instance.finishQuest(JSONNode.Parse(Response));


        }
    }

    /// <summary>
    /// Builds the report for a finished quest from the server response: a header box with the
    /// outcome, gold, experience and health, an optional encounter box, and a column of item bars
    /// for reward gear, found gear, rare gear, mastery rewards and mastery gold. It also decides
    /// whether try again is enabled, picks the flavour line by risk level, and shows a level-up box
    /// when the profile level rose since the last report.
    /// </summary>
    public void showQuestResult(string response)
    {
        Debug.Log("Response of Show Quest Result :::::::::::::::::::   " + response);
        clearScrollView();
        JSONNode result = JSONNode.Parse(response);
        // The raw response goes to PlayerManager.joinPoll before any layout is done.
        PlayerManager.Instance.joinPoll(response);
        JSONNode rewards = result["rewards"];

        JSONNode encounter = result["encounter"];
        // extras.available_quests is the post-quest list used to find the finished quest's risk
        // level and intellect requirement.
        JSONNode successData = result["extras"]["available_quests"];
        JSONNode questCode = result["quest_code"];
        JSONNode profileJson = result["profile"];
        JSONNode mastery = result["mastery"];
        JSONNode gear = rewards["reward_gear"];
        JSONNode Rare_gear = result["rare_gear"];

        long rewardMastery = 0;
        long rewardMasteryGold = 0;

        // Mastery rewards start at 0 and are filled only when the field passes the check, rounded
        // to the nearest whole number; "12.6" becomes 13. A value of 0 later means no mastery bar.
        if (!(mastery["reward_mastery"]).Equals(null))
        {
            rewardMastery = Mathf.RoundToInt(float.Parse(mastery["reward_mastery"]));
        }

        if (!(mastery["reward_mastery_gold"]).Equals(null))
        {
            rewardMasteryGold = Mathf.RoundToInt(float.Parse(mastery["reward_mastery_gold"]));
        }


        float xposition = 0;
        float yLowestPosition = 0;
        float encounterHeight = 0;
        float yposition;

        String screenName = "quests_completed";
        String screenNameGear = "quest_item_report";
        String screenNameItemBar = "info_banner";

        // The report lives in QuestSuccessScroller, which clearScrollView empties like the others.
        Container.scrollView = transform.Find("QuestSuccessScroller").GetComponent<UIScrollView>();

        GameObject completeQuestScreen = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestSuccessBox"));

        // The box is named by quest code so try again, under QestNav, resolves the code from its
        // grandparent.
        completeQuestScreen.name = (string)(result["quest_code"]);

        completeQuestScreen.transform.Find("successFailure").Find("QuestSuccess").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_QuestCompletion");

        completeQuestScreen.transform.Find("QestNav").GetComponent<UITexture>().mainTexture = skin.getImageByName("QuestDetails_TopNav");

        completeQuestScreen.transform.Find("QestNav").Find("back").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_Back");

        completeQuestScreen.transform.Find("QestNav").Find("tryagain").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_TryAgain");


        // The encounter box is built only when the encounter object has members.
        if (result["encounter"].Count > 0)
        {
            Debug.Log("encounter occured :::: " + encounter.ToString());

            GameObject encounterBox = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestEncounter"));
            encounterBox.transform.Find("success").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_EncounterBox");

            skin.setLabel(encounterBox.transform.Find("GoldValue").gameObject, screenNameGear, "description");
            encounterBox.transform.Find("GoldValue").GetComponent<UILabel>().text = (string)encounter["gold"];

            skin.setLabel(encounterBox.transform.Find("XpGainedValue").gameObject, screenNameGear, "description");
            encounterBox.transform.Find("XpGainedValue").GetComponent<UILabel>().text = (string)encounter["exp"];

            skin.setLabel(encounterBox.transform.Find("HealthValue").gameObject, screenNameGear, "description");
            encounterBox.transform.Find("HealthValue").GetComponent<UILabel>().text = (string)encounter["damage"];

            encounterBox.transform.Find("successLabel").GetComponent<UILabel>().text = (string)encounter["msg"];


            // The encounter box is fixed at y = -150 while keeping its x.
            Vector2 tempPosition = encounterBox.transform.localPosition;
            tempPosition.y = -150.0f;
            encounterBox.transform.localPosition = tempPosition;


            if (encounter["gear_name"].Value != string.Empty || encounter["gear_name"] != null)
            {

                GameObject templateItemBar = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));

                templateItemBar.name = "han g yehi ha";

                Vector2 tempPosition2 = templateItemBar.transform.localPosition;


                // This sets y on the encounter box's vector, so the gear bar lands at the
                // encounter box's x and y = 213.
                tempPosition.y = 213.0f;


                templateItemBar.transform.localPosition = tempPosition;


                templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

                if (encounter["gear_name"] == string.Empty || encounter["gear_name"] == null)
                {
                    templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = encounter["gear_name"];
                }
                else
                {
                    templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = encounter["gear_name"];
                }


                skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");


                templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = encounter["msg"];
                skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");


                GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

                if (encounter["gear_image"] != null)
                {
                    StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + encounter["gear_image"], encounter["gear_image"]));
                }


            }


            // Room reserved for the encounter: box height plus 120, so a 200 high box gives 320.
            encounterHeight = encounterBox.transform.Find("success").GetComponent<UITexture>().height + 120;

        }

        // Victory is read as the string "true"; anything else takes the failure branch.
        if (String.Equals((string)result["victory"], "true"))
        {
            completeQuestScreen.transform.Find("successFailure").Find("success").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_SUCCESS");


            skin.setLabel(completeQuestScreen.transform.Find("successFailure").Find("successLabel").gameObject, screenNameGear, "description");

            completeQuestScreen.transform.Find("successFailure").Find("questMasteryProgress").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_MasteryFull");

            float masteryTotal = float.Parse(mastery["mastery"]);
            float mastery_progress = float.Parse(mastery["mastery_progress"]);

            // Mastery progress uses the report's own mastery numbers; 9 of 10 gives 0.9.
            completeQuestScreen.transform.Find("successFailure").Find("questMasteryProgress").GetComponent<UIProgressBar>().value = mastery_progress / masteryTotal;

        }
        else
        {
            completeQuestScreen.transform.Find("successFailure").Find("success").GetComponent<UITexture>().mainTexture = skin.getImageByName("Quest_FAILURE");
            skin.setLabel(completeQuestScreen.transform.Find("successFailure").Find("successLabel").gameObject, screenNameGear, "description");
            // Writes the failure line for the matching quest; the loop near the end writes it
            // again with the same index.
            for (int i = 0; i < successData.Count; i++)
            {
                if (((string)successData[i]["code"]).CompareTo((string)questCode) == 0 && String.Equals((string)result["victory"], "false"))
                {
                    // Failure line index is risk*2+1; risk_level 2 gives index 5.
                    completeQuestScreen.transform.Find("successFailure").Find("successLabel").GetComponent<UILabel>().text = questFlavourText[(1 + (int.Parse(successData[i]["risk_level"]) * 2))];
                }
            }
        }


        skin.setLabel(completeQuestScreen.transform.Find("successFailure").Find("GoldValue").gameObject, screenNameGear, "description");
        completeQuestScreen.transform.Find("successFailure").Find("GoldValue").GetComponent<UILabel>().text = (string)rewards["reward_gold"];

        skin.setLabel(completeQuestScreen.transform.Find("successFailure").Find("XpGainedValue").gameObject, screenNameGear, "description");
        completeQuestScreen.transform.Find("successFailure").Find("XpGainedValue").GetComponent<UILabel>().text = (string)rewards["reward_exp"];

        skin.setLabel(completeQuestScreen.transform.Find("successFailure").Find("HealthValue").gameObject, screenNameGear, "description");
        completeQuestScreen.transform.Find("successFailure").Find("HealthValue").GetComponent<UILabel>().text = (string)result["profile"]["health"];



        // Header position before any encounter shift, used as the base for the shift below.
        yposition = completeQuestScreen.transform.Find("successFailure").transform.localPosition.y;


        // With an encounter, the header box moves down by encounterHeight, e.g. from y = 100 to
        // -220 with 320 reserved; when the encounter has no gear name it is set to y = 60 instead.
        if (encounterHeight > 0)
        {
            float tempPosition = yposition - encounterHeight;

            if (encounter["gear_name"].Value == string.Empty || encounter["gear_name"] == null)
            {
                tempPosition = 60;
            }



            completeQuestScreen.transform.Find("successFailure").transform.localPosition = new Vector2(xposition, tempPosition);

        }

        // The rewards object gets a gear bar only when it holds more than three members; only the
        // first comma piece of reward_gear_image is used.
        if (rewards.Count > 3)
        {

            GameObject templateItemBar = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


            string[] sRewardImages = rewards["reward_gear_image"].Value.Split(new string[] { "," }, StringSplitOptions.None);

            templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

            if (rewards["reward_gear_name"] == string.Empty || rewards["reward_gear_name"] == null)
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = rewards["reward_gear_name"];
            }
            else
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = rewards["reward_gear_name"];
            }


            skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");



            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "This item is occasionally rewarded for success.";
            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");


            GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

            if (rewards["reward_gear_image"] != null)
            {
                StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sRewardImages[0], sRewardImages[0]));
            }


            // Zero marks that no item bar is placed yet: the first goes to 200 - encounterHeight
            // and each later one 100 lower; with no encounter that is 200, 100, 0, and with 320
            // reserved it is -120, -220.
            if (yLowestPosition == 0)
            {
                yLowestPosition = 200 - encounterHeight;
            }
            else
            {
                yLowestPosition -= 100;
            }

            templateItemBar.transform.localPosition = new Vector2(xposition, yLowestPosition);

        }

        // Gear discovered on the quest gets its own bar with the discovery text, placed by the
        // same column rule.
        if (gear.Count > 0)
        {

            GameObject templateItemBar = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


            string[] sRewardImages = gear["reward_gear_image"].Value.Split(new string[] { "," }, StringSplitOptions.None);

            templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

            if (gear["reward_gear_name"] == string.Empty || gear["reward_gear_name"] == null)
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = gear["reward_gear_name"];
            }
            else
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = gear["reward_gear_name"];
            }


            skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");



            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "During your quest you discovered this item.";
            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");


            GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

            if (gear["reward_gear_image"] != null)
            {
                StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sRewardImages[0], sRewardImages[0]));
            }

            if (yLowestPosition == 0)
            {
                yLowestPosition = 200 - encounterHeight;
            }
            else
            {
                yLowestPosition -= 100;
            }

            templateItemBar.transform.localPosition = new Vector2(xposition, yLowestPosition);

        }


        // Rare gear reads its name and image from rare_gear fields and uses the same column rule.
        if (Rare_gear.Count > 0)
        {

            GameObject templateItemBar = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


            string[] sRewardImages = Rare_gear["rare_gear_image"].Value.Split(new string[] { "," }, StringSplitOptions.None);

            templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

            if (Rare_gear["rare_gear_name"] == string.Empty || Rare_gear["rare_gear_name"] == null)
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = Rare_gear["rare_gear_name"];
            }
            else
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = Rare_gear["rare_gear_name"];
            }


            skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");



            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "A very rare item found on your quest!";
            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");


            GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

            if (Rare_gear["rare_gear_image"] != null)
            {
                StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sRewardImages[0], sRewardImages[0]));
            }

            if (yLowestPosition == 0)
            {
                yLowestPosition = 200 - encounterHeight; 
            }
            else
            {
                yLowestPosition -= 100;
            }

            templateItemBar.transform.localPosition = new Vector2(xposition, yLowestPosition);

        }



        // Shown only when the rounded reward_mastery is positive; its image is the first comma
        // piece of reward_mastery_image.
        if (rewardMastery > 0)
        {

            GameObject templateItemBar = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


            string[] sRewardImages = mastery["reward_mastery_image"].Value.Split(new string[] { "," }, StringSplitOptions.None);

            templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");

            if (mastery["reward_mastery_name"] == string.Empty || mastery["reward_mastery_name"] == null)
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = mastery["reward_mastery_name"];
            }
            else
            {
                templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = mastery["reward_mastery_name"];
            }


            skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");



            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "A reward for mastering this quest!";
            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");


            GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

            if (mastery["reward_mastery_image"] != null)
            {
                StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + sRewardImages[0], sRewardImages[0]));
            }


            if (yLowestPosition == 0)
            {
                yLowestPosition = 200 - encounterHeight;
            }
            else
            {
                yLowestPosition -= 100;
            }

            templateItemBar.transform.localPosition = new Vector2(xposition, yLowestPosition);

        }

        // Mastery gold bar; a rounded value of 250 is titled "250 GOLD for Mastery" with the fixed
        // gold icon.
        if (rewardMasteryGold > 0)
        {

            GameObject templateItemBar = NGUITools.AddChild(transform.Find("QuestSuccessScroller").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/QuestDetailItemBar"));


            string[] sRewardImages = mastery["reward_gear_image"].Value.Split(new string[] { "," }, StringSplitOptions.None);

            templateItemBar.transform.Find("questItemBar").GetComponent<UITexture>().mainTexture = skin.getImage(screenNameGear, "background");
            templateItemBar.transform.Find("questItemBarTitle").GetComponent<UILabel>().text = rewardMasteryGold + " GOLD for Mastery";
            skin.setLabel(templateItemBar.transform.Find("questItemBarTitle").gameObject, screenNameGear, "title");


            templateItemBar.transform.Find("questItemBarDescription").GetComponent<UILabel>().text = "You have mastered the quest and have won gold";
            skin.setLabel(templateItemBar.transform.Find("questItemBarDescription").gameObject, screenNameGear, "description");



            GameObject itemBarImage = templateItemBar.transform.Find("questItemBarImage").gameObject;

            StartCoroutine(GameManager.Instance.DownloadTexture(itemBarImage.GetComponent<UITexture>(), "http://egame.game-assets.example/static/elysiumclient/iphoneX2/gear/" + "gold.png", "gold.png"));

            if (yLowestPosition == 0)
            {
                yLowestPosition = 200 - encounterHeight;
            }
            else
            {
                yLowestPosition -= 100;
            }

            templateItemBar.transform.localPosition = new Vector2(xposition, yLowestPosition);

        }


        // Try again starts disabled and is enabled below only when the quest is still in
        // extras.available_quests and the profile's rounded intellect meets its requirement.
        completeQuestScreen.transform.Find("QestNav").Find("tryagain").GetComponent<UIButton>().isEnabled = false;


        EventDelegate.Add(completeQuestScreen.transform.Find("QestNav").Find("back").GetComponent<UIButton>().onClick, QuestTempClicked);

        // Try again reuses BeginQuestClicked, which reads the code from the box above QestNav.
        EventDelegate.Add(completeQuestScreen.transform.Find("QestNav").Find("tryagain").GetComponent<UIButton>().onClick, BeginQuestClicked);


        for (int i = 0; i < successData.Count; i++)
        {
            if (((string)successData[i]["code"]).CompareTo((string)questCode) == 0)
            {
                // Intellect is rounded on both sides, as in the quest rows; 11.7 meets a
                // requirement of 12.
                if (Mathf.RoundToInt(float.Parse(profileJson["intellect"])) >= Mathf.RoundToInt(float.Parse(successData[i]["intellect"])))

                {
                    completeQuestScreen.transform.Find("QestNav").Find("tryagain").GetComponent<UIButton>().isEnabled = true;
                }

                if (String.Equals((string)result["victory"], "true"))
                {
                    completeQuestScreen.transform.Find("successFailure").Find("successLabel").GetComponent<UILabel>().text = questFlavourText[(int.Parse(successData[i]["risk_level"]) * 2)];
                }
                else if (String.Equals((string)result["victory"], "false"))
                {
                    completeQuestScreen.transform.Find("successFailure").Find("successLabel").GetComponent<UILabel>().text = questFlavourText[(1 + (int.Parse(successData[i]["risk_level"]) * 2))];
                }


            }
        }

        // The report is now the built screen; clearing setControl keeps currentButtonName for the
        // back button.
        showQuestRes = true;
        setControl = false;

        // A previous level of 4 and a profile level of 5 show the level-up box; the new level is
        // stored either way, so the box appears once per rise.
        if (preveiousLevel < int.Parse(profileJson["level"]))
        {
            SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox("Level Up", "Well done. You have reached a new level. You have new 'level up' points to spend from the 'Level Up' item on the HOME screen. Spend them wisely.");
        }

        preveiousLevel = int.Parse(profileJson["level"]);
    }

    /// <summary>
    /// Empties every UIScrollView under this panel, leaving the scroll views themselves, then asks
    /// Unity to unload assets no longer referenced. Destroy takes effect at the end of the frame,
    /// so childCount stays stable while the loop walks the children by index.
    /// </summary>
    void clearScrollView()
    {
        try
        {
            if (transform.childCount > 0)
            {
                UIScrollView[] scrollviews = GetComponentsInChildren<UIScrollView>();

                foreach (UIScrollView itemScroll in scrollviews)
                {
                    for (int i = 0; i < itemScroll.transform.childCount; i++)
                    {
                        Destroy(itemScroll.transform.GetChild(i).gameObject);
                    }
                }

                // Runs after the destroys are queued, so the assets of the removed items may not
                // yet count as unused on this call.
                Resources.UnloadUnusedAssets();
            }
        }
        catch (MissingReferenceException)
        {
            // A child already destroyed raises MissingReferenceException, which is logged and ends
            // the clearing.
            Debug.Log("Gameobject already Destroyed....!");
        }
    }

    /// <summary>
    /// Runs on the footer quest button. When the category scroller is empty and any of the list,
    /// detail or report scrollers has children, it clears everything and rebuilds the categories
    /// from screenJson; when categories are already showing, nothing happens.
    /// </summary>
    void clearScrollViewForFooterQuestButton()
    {
        try
        {
            // The panel is found by its instantiated name, which Unity suffixes with (Clone), so
            // this works only for a panel created from a prefab at runtime.
            if (GameObject.Find("QuestPanel(Clone)").transform.Find("QuestItemCategoryScroller").childCount == 0)
            {
                if (GameObject.Find("QuestPanel(Clone)").transform.Find("QuestItemScroller").childCount > 0 || GameObject.Find("QuestPanel(Clone)").transform.Find("QuestDetailScroller").childCount > 0 || GameObject.Find("QuestPanel(Clone)").transform.Find("QuestSuccessScroller").childCount > 0)
                {
                    clearScrollView();
                    // Rebuilding sets setControl again, so the next cell click takes its name as
                    // the category.
                    setControls(screenJson, skin);
                }
            }
        }
        catch (MissingReferenceException)
        {
            Debug.Log("Gameobject already Destroyed....!");
        }
    }
}
