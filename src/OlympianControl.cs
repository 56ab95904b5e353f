/*
 * Runs the Olympians screen. On start it reads the cached profile JSON and either opens one
 * pending editor (reassign points, change god, change name, change class) or shows the
 * tribute-coin shop. Shop rows store their purchase type and item name in GameObject names, which
 * buyItemClicked reads back to pick a buy method; these check the local tribute balance and call
 * the server through RestAPICaller. Successful callbacks pass the response to
 * PlayerManager.joinPoll, then open an editor or return to the main menu. GameManager flags set
 * before each call decide later which Done handler is wired and which branch it takes.
 */
using MiniJSON;
using Soomla.Store;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Attached to the Olympians panel. Most child lookups go through
/// GameObject.Find("OlympiansPanel(Clone)") or transform.Find, so the object names used here must
/// match the instantiated panel's hierarchy.
/// </summary>
public class OlympianControl: MonoBehaviour
{
    //References to the gameobject for different views
    public GameObject OlympiansView;
    /// <summary>
    /// Holds the namefield text input and its Done button. Shown for a paid name change and as the
    /// first step of a character reset.
    /// </summary>
    public GameObject ChangeNameView;
    /// <summary>
    /// Carries a ChangeGodControl whose settingsManager supplies GodSelected and ClassSelected. The
    /// same view serves god change, class change and the second step of a reset, with its
    /// sub-containers switched on or off per flow.
    /// </summary>
    public GameObject ChangeGodView;
    public GameObject ReassignPointsView;
    public GameObject CitizensRecruitView;
    /// <summary>
    /// Must carry a UIInput; SendRequest reads its value as the army code.
    /// </summary>
    public GameObject inviteField;


    
    //Olympians View
    public UITexture backgroundImg; 
    /// <summary>
    /// Receives the tribute_points_item skin background in the shop view; updateShopitems also
    /// projects its position into screen space.
    /// </summary>
    public UITexture background;
    public UITexture recruitViewBackground;
    /// <summary>
    /// Shows the recruit invite image. Once RenderCitizen has run it is also the button that calls
    /// SendRequest, so it needs a UIButton component.
    /// </summary>
    public UITexture invite;
    public UITexture backgroundImage;
    public UILabel description;
    /// <summary>
    /// Filled with fixed text in RenderCitizen and then styled through SkinParser.setLabel.
    /// </summary>
    public UILabel intruction;
    public UILabel tributeDescription;
    /// <summary>
    /// Shows the tribute_points balance rounded to a whole number.
    /// </summary>
    public UILabel tributeCoins;
    public UILabel tribute;

    //Reassign Point UI
    public UILabel usersAttackValue;
    /// <summary>
    /// Start replaces these inspector references with lookups under
    /// OlympiansPanel(Clone)/DistributePoints, so the lookups win if both are set.
    /// </summary>
    public UILabel usersDefenseValue;
    public UILabel usersIntellectValue;
    public UILabel usersHealthValue;
    public UILabel usersEnergyValue;
    /// <summary>
    /// Shows pointsToDistribute, the points freed by lowering stats and not yet spent.
    /// </summary>
    public UILabel distributedValue;
    /// <summary>
    /// Shows pointsReassigned, the points spent raising stats. SubPoints keeps this, together with
    /// the freed points, at 10 or less.
    /// </summary>
    public UILabel reassignedValue;
    /// <summary>
    /// AddPoints and SubPoints tell the add/subtract buttons apart by GameObject name, for example
    /// AttackAdd or HealthSubtract, not by the field that holds them.
    /// </summary>
    public UIButton addAttack;
    public UIButton subAttack;
    public UIButton addDefense;
    public UIButton subDefense;
    public UIButton addIntellect;
    public UIButton subIntellect;
    public UIButton addHealth;
    public UIButton subHealth;
    public UIButton addEnergy;
    public UIButton subEnergy;
    /// <summary>
    /// Start finds it; reassignPoints gives it the skin texture, and renderSkillsView enables it
    /// only when the edit is balanced.
    /// </summary>
    public GameObject DoneButton;

    //List Item
    public Transform listItemPrefab;
    /// <summary>
    /// Builds shop rows from key/value dictionaries and shows message boxes.
    /// </summary>
    private UIItemFactory itemFactory;  
 

    /// <summary>
    /// Every server call here goes through this. Handlers read Rest.apiLastError after the response
    /// to tell ERROR_0 from the failure codes.
    /// </summary>
    private RestAPICaller Rest;
    SkinParser skin;
    ScreenParser screen;
    SimpleJSON.JSONNode screenJson;

    /// <summary>
    /// Set for each shop row in updateShopitems. After the loop it holds whether the last row built
    /// was the reset item.
    /// </summary>
    private bool isResetCharacterItem;
    /// <summary>
    /// Item name compared with each row's name to spot the reset item; assigned in Start.
    /// </summary>
    private string strCharacterReset;


    /// <summary>
    /// Working copy of the item name for the latest buy call from citizenRecruit,
    /// buyReassignPoints, changeGod, changeName or changeClass, whatever the purchase is.
    /// </summary>
    private string changeNameId;
    /// <summary>
    /// Price of that purchase in whole tribute coins, compared with the local balance before the
    /// server is called.
    /// </summary>
    private int changeNamePrice;
    /// <summary>
    /// updateData is called on it after purchases and edits so the header shows new values.
    /// </summary>
    HeaderManager Header;


    //UI Values
    private int[] initialSkillPoints = new int[5];
    /// <summary>
    /// Both arrays use the index order 0 attack, 1 defense, 2 max intellect, 3 max health, 4 max
    /// energy. currentSkillPoints starts as a separate copy of the profile values and is changed by
    /// the +/- buttons.
    /// </summary>
    private int[] currentSkillPoints = new int[5];
    /// <summary>
    /// Points freed by lowering stats minus the points spent raising them. It must reach 0 before
    /// Done is enabled.
    /// </summary>
    private int pointsToDistribute;
    /// <summary>
    /// Points spent raising stats, counted after the health and energy weights. Done needs a value
    /// from 1 to 10.
    /// </summary>
    private int pointsReassigned;
    /// <summary>
    /// Every lookup runs before setControls at the end, because its branches use the labels,
    /// DoneButton, skin and Rest found here.
    /// </summary>
    void Start()
    {
        // Expects a HeaderPanel object with a Header child to exist when the panel starts.
        Header = GameObject.Find("HeaderPanel").transform.Find("Header").GetComponent<HeaderManager>();
        NotificationCenter.DefaultCenter.AddObserver(this, Constants.Instance.GAME_PLAYER_SHOP_ITEM_PURCHASED);
        NotificationCenter.DefaultCenter.AddObserver(this, Constants.Instance.GAME_PLAYER_SHOP_ITEMS_CHANGED);
        NotificationCenter.DefaultCenter.AddObserver(this, Constants.Instance.GAME_PLAYER_PROFILE_UPDATED);
        

        // Starts true; the change-class flows set it false.
        GameManager.Instance.OlympianView = true;
        // All sub-views start hidden, and setControls turns on whichever one the profile asks for.
        ChangeNameView.SetActive(false);
        ChangeGodView.SetActive(false);
        ReassignPointsView.SetActive(false);
        CitizensRecruitView.SetActive(false);
        // The parsers and the REST caller are components on the object tagged MainController.
        screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
        screenJson = new SimpleJSON.JSONNode();
        Rest = GameObject.FindGameObjectWithTag("MainController").GetComponent<RestAPICaller>();
        // Replaces the empty node made above with the olympians_scene definition passed to
        // setControls.
        screenJson = screen.parseScreen("olympians_scene", "olympians_scene");
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        strCharacterReset = "resetCharacter";
        // Overwrites the inspector references with the Points label under each stat row. Rows
        // named Attack, Defense, Intellect, Health and Energy must exist under DistributePoints.
        usersAttackValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Attack").transform.Find("Points").GetComponent<UILabel>();
        usersDefenseValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Defense").transform.Find("Points").GetComponent<UILabel>();
        usersIntellectValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Intellect").transform.Find("Points").GetComponent<UILabel>();
        usersHealthValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Health").transform.Find("Points").GetComponent<UILabel>();
        usersEnergyValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Energy").transform.Find("Points").GetComponent<UILabel>();
        distributedValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("DistributedPoints").GetComponent<UILabel>();
        reassignedValue = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("ReassignedPoints").GetComponent<UILabel>();
        DoneButton = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Done").gameObject; 


        setControls(screenJson, skin);

    }


    /// <summary>
    /// Leaves the Olympians screen for the main menu state.
    /// </summary>
    public void ButtonClicked()
    {
        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }



    /// <summary>
    /// Chooses what the screen shows from the cached profile JSON. The flags are checked in a fixed
    /// order: reassign points, change god, change name, change class. The first true one opens its
    /// editor and the rest are not looked at. With none true, it asks for the shop list and skins
    /// the tribute header using the skin argument.
    /// </summary>
    public void setControls(SimpleJSON.JSONNode createNode, SkinParser skin)
    {
       
        string data = GameManager.Instance.profileResponse;
        SimpleJSON.JSONNode data1 = SimpleJSON.JSONNode.Parse(data);
       
        if (data1["can_reassign_points"].AsBool == true)
        {
            
            Debug.Log("Can reassign points");
            // Hides the shop list so only the reassign editor is visible.
            GameObject.Find("OlympiansPanel(Clone)").transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
            ReassignPointsView.SetActive(true);
            reassignPoints();

        }
        else if (data1["can_change_god"].AsBool == true)
        {
            Debug.Log("can_change_god");
            GameObject.Find("OlympiansPanel(Clone)").transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
            ChangeGodView.SetActive(true);
            // Clearing the reset flag and setting the god flag makes changeGodButtonAfter wire
            // Done. changeGodButtonClicked then sends a god change instead of swapping views.
            GameManager.Instance.OlympianResetCharacter = false;
            GameManager.Instance.OlympianView = true;
            GameManager.Instance.OlympianChangeGod = true;
            changeGodButtonAfter();

        }
        else if (data1["can_change_name"].AsBool == true)
        {
            Debug.Log("can_change_name");
            // With the reset flag false, changeNameButtonAfter wires Done to
            // changeNameButtonClicked, which then sends a plain name change.
            GameManager.Instance.OlympianResetCharacter = false;
            GameManager.Instance.OlympianChangeGod = false;
            GameObject.Find("OlympiansPanel(Clone)").transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
            ChangeNameView.SetActive(true);            
            changeNameButtonAfter();
        }
        else if (data1["can_change_class"].AsBool == true)
        {
            Debug.Log("can_change_class");
            GameManager.Instance.OlympianResetCharacter = false;
            GameManager.Instance.OlympianChangeGod = false;
            // The class flag lets changeClassAfter wire Done to changeClassButtonClicked. The shop
            // list is hidden inside changeClassAfter, not here.
            GameManager.Instance.OlympianChangeClass = true;
            GameManager.Instance.OlympianView = false;
            ChangeGodView.SetActive(true);            
            changeClassAfter();
        }

        else
        {
            // Asks PlayerManager for the shop list; updateShopitems builds rows from
            // PlayerManager.shopItems.
            PlayerManager.Instance.getShopItems();
                                  

            // tribute_points is stored as text and must parse as a float, or float.Parse throws.
            // Convert.ToInt64 rounds to the nearest whole number with ties going to even, so
            // "12.5" shows 12 and "13.5" shows 14.
            long tribute_coin = System.Convert.ToInt64 (float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));


            string tributeSkinType = "tribute_points_item";
            string shopSkinType = "shop_item";



            string recruitSkinType = "recruit_item";
          

           
            // The textures come from the skin: a named background plus the tribute and recruit
            // images.
            backgroundImage.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
            background.GetComponent<UITexture>().mainTexture = skin.getImage(tributeSkinType, "background");


            invite.GetComponent<UITexture>().mainTexture = skin.getImage(recruitSkinType, "invite_image");
           
           
            // Each label gets fixed text first. setLabel then applies the skin style for the given
            // skin type and key.
            tributeDescription.text = "Use tribute coins to receive powerful bonuses.";
            skin.setLabel(tributeDescription.gameObject, shopSkinType, "cost");

            tribute.text = "Tribute Coins";
            skin.setLabel(tribute.gameObject, tributeSkinType, "points");

            tributeCoins.text = tribute_coin.ToString();
            skin.setLabel(tributeCoins.gameObject, tributeSkinType, "points");

        }
    }


    /// <summary>
    /// Builds one row per shop item from PlayerManager.shopItems, starting at index 1, so element 0
    /// never gets a row. The row GameObject is named after the item's purchase_type and its buy
    /// button after the item's name. buyItemClicked reads both back later.
    /// </summary>
    void updateShopitems()
    {
        SimpleJSON.JSONNode data = PlayerManager.Instance.shopItems;
        Debug.Log("Data : " + data.ToString());

        for (int index = 1; index < data.Count; ++index)
        {


            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("description", (string)data[index]["description"]);
            dictionary.Add("cost", (string)data[index]["cost"]);
            dictionary.Add("name", "ShopItem");
            // Rows are parented under ScrollViewOlympians/Item, a child of this object.
            GameObject itemParent = transform.Find("ScrollViewOlympians").Find("Item").gameObject;
            // AddChild creates the item returned by GetUIItem under itemParent.
            GameObject row = NGUITools.AddChild(itemParent, itemFactory.GetUIItem(dictionary));
            // The row's box widget height sets the vertical spacing between rows.
            float height = row.transform.Find("box").gameObject.GetComponent<UIWidget>().height;
          
            Camera component = GameObject.Find("Camera").GetComponent<Camera>();
            Vector2 vector = (Vector2)component.WorldToScreenPoint(this.background.transform.position); // To get background board as origin(0,0,0)
            // Rows stack downward by index. With a box height of 80, index 1 sits at y = -80 and
            // index 2 at y = -160; y = 0 stays empty because index 0 is skipped.
            row.transform.localPosition =  new Vector2(0f, height * ((float)-index)); 
            row.name = (string)data[index]["purchase_type"];
            string itemName = (string)data[index]["name"];
            if (itemName.Equals(this.strCharacterReset))
            {
                this.isResetCharacterItem = true;
            }
            else
                this.isResetCharacterItem = false;
            GameObject button = row.transform.Find("buyButton").gameObject;
            // Every row's buy button calls buyItemClicked, which works out the item from the
            // button and row names.
            EventDelegate.Add(button.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.buyItemClicked));
            button.name = (string)data[index]["name"];

            // The store price is used when GetPrice finds one for this item name; otherwise the
            // server's cost is shown. buyItemClicked later parses this same label text as the
            // price.
            string itemPrice = GetPrice((string)data[index]["name"]);
            if (itemPrice == string.Empty)
                row.transform.Find("price").GetComponent<UILabel>().text = (string)data[index]["cost"];
            else
                row.transform.Find("price").GetComponent<UILabel>().text = itemPrice;
        }
    }

    /// <summary>
    /// Sends the text of inviteField as army_code to INVITE_CITIZEN; inviteResponse handles the
    /// reply.
    /// </summary>
    void SendRequest()
    {
        string armyCode = inviteField.GetComponent<UIInput>().value;

        Dictionary<string, string> requestData = new Dictionary<string, string>();
        requestData.Add("army_code", armyCode);

        DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(inviteResponse);
        Rest.callAPI(requestData, RestAPICaller.APIType.INVITE_CITIZEN, responseHandler);
    }

    /// <summary>
    /// On ERROR_0 the invited citizen's name comes from the response's name field and the screen
    /// returns to the main menu. On failure the screen stays open so another code can be tried.
    /// ERROR_2 and ERROR_3 get their own messages and all other errors a general one.
    /// </summary>
    private void inviteResponse(string response)
    {
        if (RestAPICaller.Instance.apiLastError == RestAPICaller.APIERROR.ERROR_0)
        {
            SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse(response);

            string soldierName = data["name"];
            string descriptionText = "You have invited " + soldierName + " to the army.";
            itemFactory.addMessageBox("Invite successful", descriptionText);
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
        }
        else
        {
            string descriptionText = "";

            switch (RestAPICaller.Instance.apiLastError)
            {
                case RestAPICaller.APIERROR.ERROR_2:
                    descriptionText = "The citizen is already in your army."; 
                    break;
                case RestAPICaller.APIERROR.ERROR_3:
                    descriptionText = "The citizen has already been invited.";
                    break;
                default:
                    descriptionText = "Unable to invite citizen."; 
                    break;
            }
            itemFactory.addMessageBox("Invite failed", descriptionText);
        }
    }

    /// <summary>
    /// UIButton.current is the button that raised the click, so its name is the item name and its
    /// parent's name is the purchase type set in updateShopitems. Purchase type ads-tj does nothing
    /// and itunes goes to the app store. Any other type is paid in tribute coins and handled by
    /// item name; names not listed are ignored.
    /// </summary>
    void buyItemClicked()
    {
        string strPurchaseType = UIButton.current.transform.parent.name;           
        string rowItemName = UIButton.current.name;

        // A null or one-character purchase type ignores the click.
        if (strPurchaseType != null && strPurchaseType.Length > 1)
        {
                     
            if (strPurchaseType.Equals("ads-tj"))
            {
            }
            else
            {
                Debug.Log("Purchase Type : " + strPurchaseType);
                if (strPurchaseType.Equals("itunes"))
                {
                    startItunesPurchase(rowItemName);
                    Debug.Log("Start In App purchase for : " + rowItemName);
                }
                else
                {
                    int itemPrice = 0;
                    float valueFloatPrice = 0f;
                    // The price label is parsed after trimming $ from both ends. If parsing fails
                    // the price stays 0, so the local balance check passes and the server decides.
                    // Convert.ToInt32 rounds with ties to even: "$4.99" becomes 5 and "2.5"
                    // becomes 2.
                    var isPriceValid = float.TryParse(UIButton.current.transform.parent.transform.Find("price").GetComponent<UILabel>().text.Trim(new char[]{ '$' }), out valueFloatPrice);
                    itemPrice = Convert.ToInt32(valueFloatPrice);
                    switch (rowItemName)
                    {
                        // Reset makes no buy call here. The reset flag is set first because
                        // resetCharacter reads it to decide whether to wire the name view's Done
                        // button.
                        case "resetCharacter":
                            GameManager.Instance.OlympianResetCharacter = true;
                            GameManager.Instance.OlympianChangeGod = false;
                            GameManager.Instance.OlympianView = false;
                            GameManager.Instance.OlympianChangeClass = false;
                            resetCharacter("hello");
                            break;
                        case "guardian1":
                            buyShopItem(rowItemName, itemPrice);
                            break;                       
                        case "guardian8":
                            buyShopItem(rowItemName, itemPrice);
                            break;
                        case "refillIntellect":
                            buyShopItem(rowItemName, itemPrice);
                            break;
                        case "refillEnergy":
                            buyShopItem(rowItemName, itemPrice);
                            break;
                        case "oneHourIncome":
                            buyShopItem(rowItemName, itemPrice);
                            break;
                        case "addGhost":
                            Debug.Log("ADD ARMY");
                            buyShopItem(rowItemName, itemPrice);
                            break;
                        // Clearing the reset flag makes buyChangeName wire Done to
                        // changeNameButtonClicked for a plain name change.
                        case "changeName":
                            GameManager.Instance.OlympianResetCharacter = false;
                            GameManager.Instance.OlympianChangeGod = false;
                            changeName(rowItemName, itemPrice);
                            break;
                        // The god flag must be true before changeGod's callback runs, because
                        // buyChangeGod only wires Done when it is set.
                        case "changeGod":
                            GameManager.Instance.OlympianResetCharacter = false;
                            GameManager.Instance.OlympianView = false;
                            GameManager.Instance.OlympianChangeGod = true;
                            changeGod(rowItemName, itemPrice);
                            break;
                        // The class flag must be true before buyChangeClass runs, because it only
                        // wires Done when the flag is set.
                        case "changeClass":
                            GameManager.Instance.OlympianResetCharacter = false;
                            GameManager.Instance.OlympianChangeGod = false;
                            GameManager.Instance.OlympianChangeClass = true;
                            GameManager.Instance.OlympianView = false;
                            changeClass(rowItemName, itemPrice);
                            break;
                        case "elevenHourIncome":
                            buyShopItem(rowItemName, itemPrice);
                            break;

                        // Shows the DistributePoints panel before buying; after a successful
                        // purchase, buyreassign fills it through reassignPoints.
                        case "reassign10Points":
                            var distributePoints = GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").gameObject;
                            distributePoints.SetActive(true);
                            buyReassignPoints(rowItemName, itemPrice);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps each of five recognised product names to its BuyGameAssests pack and asks IAPStore to
    /// buy that item id. An unrecognised name does nothing, and no result is returned here.
    /// </summary>
    void startItunesPurchase(string productID)
    {
        switch (productID)
        {
            case "com.galrevel.elysium.elysiumtributecoins10":
                Debug.Log("ORDER ID :::::: " + BuyGameAssests.TENTRIBUTE_PACK.ItemId);
                IAPStore.BuyStoreItem(BuyGameAssests.TENTRIBUTE_PACK.ItemId);
                break;
            case "com.galrevel.elysium.elysiumtributecoins100":
                IAPStore.BuyStoreItem(BuyGameAssests.HUNDREDTRIBUTE_PACK.ItemId);
                break;
            case "com.galrevel.elysium.elysiumtributecoins250":
                IAPStore.BuyStoreItem(BuyGameAssests.TWOFIFTYTRIBUTE_PACK.ItemId);
                break;
            case "com.galrevel.elysium.elysiumtributecoins500":
                IAPStore.BuyStoreItem(BuyGameAssests.FIVEHUNDTRIBUTE_PACK.ItemId);
                break;
            case "com.galrevel.elysium.elysiumtributecoins1000":
                IAPStore.BuyStoreItem(BuyGameAssests.THOUSANDTRIBUTE_PACK.ItemId);
                break;
        }    
    }

    /// <summary>
    /// Reports the last purchase recorded in PlayerManager.purchasedShopItem. A non-null itemId
    /// counts as success; its message is shown, or text built from description when message is
    /// null. On failure the text depends on purchase_type: itunes gets a general failure message,
    /// all other types a not-enough-coins message.
    /// </summary>
    private void purchasedShopItem()
    {
        if (PlayerManager.Instance.purchasedShopItem["itemId"] != null)
        {
            string errorMessage = (string)PlayerManager.Instance.purchasedShopItem["message"];
            if (errorMessage == null)
            {
                errorMessage = "You have purchased " + (string)PlayerManager.Instance.purchasedShopItem["description"];
            }

            itemFactory.addMessageBox("Purchase Successful", errorMessage);

            // These four item names go on to showScreen; other purchases only show the message.
            if (PlayerManager.Instance.purchasedShopItem["name"].Equals("changeName"))
            {
                showScreen();
            }
            else if (PlayerManager.Instance.purchasedShopItem["name"].Equals("changeGod"))
            {
                showScreen();
            }
            else if (PlayerManager.Instance.purchasedShopItem["name"].Equals("changeClass"))
            {
                showScreen();
            }
            else if (PlayerManager.Instance.purchasedShopItem["name"].Equals("reassign10Points"))
            {
                showScreen();
            }

        }
        else
        {
            if (PlayerManager.Instance.purchasedShopItem["purchase_type"].Equals("itunes"))
                itemFactory.addMessageBox("Purchase Failed", "Your purchase was unsuccessful at this time.");
            else
                itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins.  Buy some from the Olympians Menu.");
        }
    }

    /// <summary>
    /// First step of a character reset: shows the name view, hides the shop list, and moves the god
    /// view to y = -90 with its header, class container and first info box turned on for the second
    /// step. buyItemClicked sets the reset flag just before calling, so Done gets wired below.
    /// </summary>
    void resetCharacter(string st)
    {
        ChangeNameView.SetActive(true);
        


        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);


        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").transform.localPosition = new Vector3(0f, -90f, 0f);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("topHeader").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("ClassContainer").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("infoBox1").gameObject.SetActive(true);

        if (GameManager.Instance.OlympianResetCharacter == true)
        {
            // The name view's Done goes to changeNameButtonClicked, which in reset mode opens the
            // god view instead of sending the name.
            EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("Done").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeNameButtonClicked));
        }
    }

    /// <summary>
    /// Buys an item through BUY_SHOP_ITEM after checking the local balance; buyCitizenRecruit opens
    /// the recruit screen on success. With too few coins, the state changes to the main menu before
    /// the message box is added.
    /// </summary>
    void citizenRecruit(string productID, int productPrice)
    {
        changeNameId = productID;
        changeNamePrice = productPrice;

        long tributeCoin = System.Convert.ToInt64(float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));


        // Example: tribute_points "9.6" rounds to 10, so a price of 10 passes and 11 fails.
        if (tributeCoin >= changeNamePrice)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("name", changeNameId);
            DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(buyCitizenRecruit);
            Rest.callAPI(data, RestAPICaller.APIType.BUY_SHOP_ITEM, responseHandler);
        }
        else
        {
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins. Buy some from Olympians Menu.");
        }

        

    }

    /// <summary>
    /// ERROR_1 to ERROR_3 count as failure and show a message through MainManager's item factory.
    /// The same check opens the purchase and edit callbacks below.
    /// </summary>
    private void buyCitizenRecruit(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);

        itemFactory.addMessageBox("Purchase Successful", "You have purchased Add Army"); // recruit the new citizens

        // Switches screenJson to the citizen recruit definition, so later reads of the field see
        // that screen, not the Olympians one.
        screenJson = screen.parseScreen("citizens_scene", "citizen_recruit_scene");
        RenderCitizen(screenJson, skin);
    }

    /// <summary>
    /// Skins and fills the recruit view from a screen definition. The first cell's type is the skin
    /// key for the view's background, invite image and label styles. The invite texture is wired to
    /// SendRequest here, so inviting only works after this has run.
    /// </summary>
    public void RenderCitizen(SimpleJSON.JSONNode citizensNode, SkinParser skin)
    {
         CitizensRecruitView.SetActive(true);

        string screenTitle = (string)citizensNode["title"];
        // The first cell's type is the skin key, so the definition needs at least one cell.
        string screenName = (string)citizensNode["cells"][0]["type"];
        Debug.Log("Background Skin : " + (string)citizensNode["background"]);

        backgroundImage.GetComponent<UITexture>().mainTexture = skin.getImageByName((string)citizensNode["background"]);
        recruitViewBackground.GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "background");
        invite.GetComponent<UITexture>().mainTexture = skin.getImage(screenName, "invite_image");
        description.text = "Invite friends to join your empire. When you battle rivals, more citizens will help you achieve victory.";
        skin.setLabel(description.gameObject, screenName, "description");

        intruction.text = "Enter your friend's code in the box below and press \"invite\" to add them to your citizens.";
        skin.setLabel(intruction.gameObject, screenName, "instruction");

        EventDelegate.Add(invite.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.SendRequest));

    }

    /// <summary>
    /// Same balance check and BUY_SHOP_ITEM call as the other buy methods; buyreassign handles the
    /// reply.
    /// </summary>
    void buyReassignPoints(string productID, int productPrice)
    {
        changeNameId = productID;
        changeNamePrice = productPrice;

        long tribute_coin = System.Convert.ToInt64(float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));
        if (tribute_coin >= changeNamePrice)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("name", changeNameId);
            DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(buyreassign);
            Rest.callAPI(data, RestAPICaller.APIType.BUY_SHOP_ITEM, responseHandler);
        }
        else
        {
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins. Buy some from Olympians Menu.");
        }
    }

    /// <summary>
    /// After a successful purchase, hides the shop list and loads the stat editor with the
    /// profile's current stats.
    /// </summary>
    private void buyreassign(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        itemFactory.addMessageBox("Purchase Successful", "You have purchased Reassign 10 Attack/Defense points");
        reassignPoints();


    }

    /// <summary>
    /// Sets up the stat editor. It reads the five stats from the profile into two separate arrays,
    /// the fixed start and the editable copy, zeroes both counters, renders, and wires every +/-
    /// button and Done. Each profile field must hold integer text, or int.Parse throws.
    /// </summary>
    void reassignPoints()
    {
        Debug.Log(" reassign points function");
        SimpleJSON.JSONNode profile = SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse);
        //Initial point values
        //Attack
        //Defense
        //MAX_INTELLECT
        //MAX_HEATH
        //MAX_ENERGY


        DoneButton.GetComponent<UITexture>().mainTexture = skin.getImageByName("Done");
        // Done starts disabled; renderSkillsView enables it only when the edit is balanced.
        DoneButton.GetComponent<UIButton>().isEnabled = false;        
        // Each array gets its own parses, so editing currentSkillPoints never changes the starting
        // values.
        initialSkillPoints = new[] {
                int.Parse((string)profile["attack_skill"]),
                int.Parse((string)profile["defense_skill"]),
                int.Parse((string)profile["max_intellect"]),
                int.Parse((string)profile["max_health"]),
                int.Parse((string)profile["max_energy"])
            };
        currentSkillPoints = new[] { 
                int.Parse((string)profile["attack_skill"]),
                int.Parse((string)profile["defense_skill"]),
                int.Parse((string)profile["max_intellect"]),
                int.Parse((string)profile["max_health"]),
                int.Parse((string)profile["max_energy"])
            };

        //Initialized
        usersAttackValue.text = (string)profile["attack_skill"];
        usersDefenseValue.text = (string)profile["defense_skill"];
        usersIntellectValue.text = (string)profile["max_intellect"];
        usersHealthValue.text = (string)profile["max_health"];
        usersEnergyValue.text = (string)profile["max_energy"];
        pointsToDistribute = 0;
        pointsReassigned = 0;
        renderSkillsView();

        // All add buttons share AddPoints and all subtract buttons share SubPoints; both handlers
        // tell the stats apart by UIButton.current.name.
        EventDelegate.Add(addAttack.onClick, new EventDelegate.Callback(this.AddPoints));
        EventDelegate.Add(subAttack.onClick, new EventDelegate.Callback(this.SubPoints));

        EventDelegate.Add(addDefense.onClick, new EventDelegate.Callback(this.AddPoints));
        EventDelegate.Add(subDefense.onClick, new EventDelegate.Callback(this.SubPoints));

        EventDelegate.Add(addIntellect.onClick, new EventDelegate.Callback(this.AddPoints));
        EventDelegate.Add(subIntellect.onClick, new EventDelegate.Callback(this.SubPoints));

        EventDelegate.Add(addHealth.onClick, new EventDelegate.Callback(this.AddPoints));
        EventDelegate.Add(subHealth.onClick, new EventDelegate.Callback(this.SubPoints));

        EventDelegate.Add(addEnergy.onClick, new EventDelegate.Callback(this.AddPoints));
        EventDelegate.Add(subEnergy.onClick, new EventDelegate.Callback(this.SubPoints));

        // Done sends the edited stats through reassignButtonClicked.
        EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("DistributePoints").Find("Done").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.reassignButtonClicked));
    }

    /// <summary>
    /// Shows each stat as its starting value, or as "start to current" when they differ. For
    /// example, attack 20 lowered to 17 reads "20 to 17".
    /// </summary>
    private void renderSkillsView()
    {
        if (initialSkillPoints[0] == currentSkillPoints[0])
        {
            usersAttackValue.text = initialSkillPoints[0].ToString();
        }
        else
        {
            usersAttackValue.text = initialSkillPoints[0].ToString() + " to " + currentSkillPoints[0].ToString();
        }
        if (initialSkillPoints[1] == currentSkillPoints[1])
        {
            usersDefenseValue.text = initialSkillPoints[1].ToString();
        }
        else
        {
            usersDefenseValue.text = initialSkillPoints[1].ToString() + " to " + currentSkillPoints[1].ToString();
        }
        if (initialSkillPoints[2] == currentSkillPoints[2])
        {
            usersIntellectValue.text = initialSkillPoints[2].ToString();
        }
        else
        {
            usersIntellectValue.text = initialSkillPoints[2].ToString() + " to " + currentSkillPoints[2].ToString();
        }
        if (initialSkillPoints[3] == currentSkillPoints[3])
        {
            usersHealthValue.text = initialSkillPoints[3].ToString();
        }
        else
        {
            usersHealthValue.text = initialSkillPoints[3].ToString() + " to " + currentSkillPoints[3].ToString();
        }
        if (initialSkillPoints[4] == currentSkillPoints[4])
        {
            usersEnergyValue.text = initialSkillPoints[4].ToString();
        }
        else
        {
            usersEnergyValue.text = initialSkillPoints[4].ToString() + " to " + currentSkillPoints[4].ToString();
        }

        distributedValue.text = pointsToDistribute.ToString();
        reassignedValue.text = pointsReassigned.ToString();

        // Done needs 1 to 10 points reassigned and nothing left to distribute. Reassigned 3 with
        // distribute 0 enables it; reassigned 3 with distribute 1 does not.
        if(pointsReassigned > 0 && pointsReassigned < 11 && pointsToDistribute == 0)
            DoneButton.GetComponent<UIButton>().isEnabled = true;
        else
            DoneButton.GetComponent<UIButton>().isEnabled = false;
    }

    /// <summary>
    /// Recomputes both counters from scratch by comparing each current stat with its start. Health
    /// counts one point per 10 by integer division toward zero, so +15 is 1 point and -15 is -1.
    /// Energy counts two points per 1. Rises add to pointsReassigned, falls to pointsToDistribute,
    /// and the rises are then taken off the falls.
    /// </summary>
    private void updateSkillPoints()
    {
        pointsToDistribute = 0;
        pointsReassigned = 0;

        //current - initial

        //health (value)/10
        //(enery value) x2

        //if is negative add to distributions
        //if is positive add to reassigned

        for (int i = 0; i < 5; ++i)
        {
            int change = currentSkillPoints[i] - initialSkillPoints[i];
            if (i == 3)
            {
                // The health buttons move it by 10, so this division normally gets a multiple of
                // 10.
                change = change/10;
            }
            else if (i == 4)
            {
                // One energy point costs two freed points.
                change = change * 2;
            }

            if (change > 0)
            {
                pointsReassigned += change;
            }
            else
            {
                pointsToDistribute += -1 * change;
            }
        }

        //subtract distrubuted points when points reassigned
        pointsToDistribute -= pointsReassigned;
        // Example: attack 20 to 17, health 100 to 110 and energy 5 to 6 give falls of 3 and rises
        // of 1 + 2 = 3. That leaves distribute 0 and reassigned 3, so Done is enabled.
        renderSkillsView();
    }

    /// <summary>
    /// Spends freed points on a stat and does nothing while pointsToDistribute is 0 or less. Health
    /// rises by 10 because 10 health counts as one point. Energy needs at least 2 freed points
    /// because it costs 2.
    /// </summary>
    private void AddPoints()
    {
        if (pointsToDistribute <= 0) {
            return;
        }
        // The button name picks the stat; an unknown name changes nothing but still recomputes.
        string button = UIButton.current.name;
        switch (button)
        {
            case "AttackAdd":
                currentSkillPoints[0] += 1;
                break;
            case "DefenseAdd":
                currentSkillPoints[1] += 1;
                break;
            case "IntellectAdd":
                currentSkillPoints[2] += 1;
                break;
            case "HealthAdd":
                currentSkillPoints[3] += 10;
                break;
            case "EnergyAdd":
                // With only 1 point left, the energy click is skipped and the counters stay as
                // they were.
                if (pointsToDistribute < 2) {
                    break;
                }
                currentSkillPoints[4] += 1;
                break;
        }
        updateSkillPoints();
    }

    /// <summary>
    /// Frees points by lowering a stat. Attack and defense stop at 1. Intellect only drops while
    /// above 10, health only while above 100 (by 10 each time), and energy only while above 3.
    /// After each drop the counters are recomputed, and the drop is undone if reassigned plus
    /// distribute would go over 10.
    /// </summary>
    private void SubPoints()
    {

        string button = UIButton.current.name;
        switch (button)
        {
            case "AttackSubtract":
                if (currentSkillPoints[0] <= 1) {
                    return;
                }
                    currentSkillPoints[0] -= 1;
                    updateSkillPoints();
                    // Cap example: after freeing 10 attack points, an 11th click makes distribute
                    // 11, so the point is restored and the final recompute shows 10 again.
                    if (pointsReassigned + pointsToDistribute > 10)
                    {
                        currentSkillPoints[0] += 1;
                    }
                break;
            case "DefenseSubtract":
                if (currentSkillPoints[1] <= 1) {
                    return;
                }
                    currentSkillPoints[1] -= 1;
                    updateSkillPoints();
                    if (pointsReassigned + pointsToDistribute > 10)
                    {
                        currentSkillPoints[1] += 1;
                    }
                break;
            case "IntellectSubtract":
                if (currentSkillPoints[2] <= 1) {
                    return;
                }
                // At the floor the switch breaks instead of returning, so the final recompute
                // still runs.
                if (currentSkillPoints[2] <= 10)
                {
                    break;
                }
                    currentSkillPoints[2] -= 1;
                    updateSkillPoints();
                    if (pointsReassigned + pointsToDistribute > 10)
                    {
                        currentSkillPoints[2] += 1;
                    }
                break;
            case "HealthSubtract":
                if (currentSkillPoints[3] <= 1) {
                    return;
                }
                if (currentSkillPoints[3] <= 100)
                {
                    break;                   
                }
                    currentSkillPoints[3] -= 10;
                    updateSkillPoints();
                    if (pointsReassigned + pointsToDistribute > 10)
                    {
                        currentSkillPoints[3] += 10;
                    }
                break;
            case "EnergySubtract":
                if (currentSkillPoints[4] <= 1) {
                    return;
                }
                if (currentSkillPoints[4] <= 3)
                {
                    break;                   
                }
                    currentSkillPoints[4] -= 1;
                    updateSkillPoints();
                    if (pointsReassigned + pointsToDistribute > 10)
                    {
                        currentSkillPoints[4] += 1;
                    }
                break;
        }
        // Recomputes again so the counters match any drop undone above.
        updateSkillPoints();
    }

    /// <summary>
    /// Sends the new absolute stat values, not the changes. The string dictionary is turned into
    /// JSON text and parsed back with MiniJSON, so skills goes into the request as a nested object
    /// rather than as a string.
    /// </summary>
    private void reassignButtonClicked()
    {
        Dictionary<string, string> skills = new Dictionary<string, string>();
        skills.Add("attack", currentSkillPoints[0].ToString());
        skills.Add("defense", currentSkillPoints[1].ToString());
        skills.Add("max_intellect", currentSkillPoints[2].ToString());
        skills.Add("max_health", currentSkillPoints[3].ToString());
        skills.Add("max_energy", currentSkillPoints[4].ToString());

        var requestData = new Dictionary<string, object>();

        Debug.Log("Name of new class selected ::: " + skills["attack"] + skills["defense"] + skills["max_intellect"] + skills["max_health"] + skills["max_energy"]);
        var jsonString = MainManager.Instance.Rest.FromDictionaryToJson(skills);
        var jsonDict = Json.Deserialize(jsonString);
        requestData.Add("skills", jsonDict);

        DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(reassigned);

        Rest.callAPI(requestData, RestAPICaller.APIType.REASSIGN_POINTS, responseHandler);
    }

    /// <summary>
    /// On ERROR_1 to ERROR_3 it shows a failure message and stays. Otherwise it passes the response
    /// to joinPoll, refreshes the header and returns to the main menu.
    /// </summary>
    void reassigned(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
        Debug.Log("ALL RESPONSE :::::: " + response.ToString());
        Header.updateData();
        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }

    /// <summary>
    /// Buys the god-change item after the local balance check; buyChangeGod opens the god view.
    /// </summary>
    void changeGod(string productID, int productPrice)
    {
       
        changeNameId = productID;
        changeNamePrice = productPrice;

        long tribute_coin = System.Convert.ToInt64(float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));

        if (tribute_coin >= changeNamePrice)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("name", changeNameId);
            DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(buyChangeGod);
            Rest.callAPI(data, RestAPICaller.APIType.BUY_SHOP_ITEM, responseHandler);
        }

        else
        {
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins. Buy some from Olympians Menu.");
        }
    }

    /// <summary>
    /// Opens the god picker after purchase and wires its DoneButton only while OlympianChangeGod is
    /// set, which the changeGod case in buyItemClicked does.
    /// </summary>
    private void buyChangeGod(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        ChangeGodView.SetActive(true);

        itemFactory.addMessageBox("Purchase Successful", "You have purchased Change your god");

        if (GameManager.Instance.OlympianChangeGod == true)
        {
            // The handler is added to the click list of the DoneButton inside createBackground.
            EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeGodButtonClicked));
        }

    }

    /// <summary>
    /// Only acts for a button named DoneButton while the god flag is set. Once ChangeGodControl
    /// validates the choice, reset mode just swaps the name view for the god view; otherwise the
    /// god change is sent.
    /// </summary>
    void changeGodButtonClicked()
    {
        string button = UIButton.current.name;
        switch (button)
        {
            case "DoneButton":
                if (GameManager.Instance.OlympianChangeGod == true)
                {

                    // A false result leaves the view open with the choice unsent.
                    bool isvalidate = ChangeGodView.GetComponent<ChangeGodControl>().validateGodClass();
                    if (isvalidate == false)
                    {
                        return;
                    }
                    if (GameManager.Instance.OlympianResetCharacter == true)
                    {
                        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").gameObject.SetActive(false);
                        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").gameObject.SetActive(true);

                    }
                    else
                    {
                        changeGodOnClick();
                    }

                }
                break;     
        }
    }

    /// <summary>
    /// Sends the god picked in ChangeGodControl's settingsManager to CHANGE_GOD; godChanged handles
    /// the reply.
    /// </summary>
    private void changeGodOnClick()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string strSelectedGod = ChangeGodView.GetComponent<ChangeGodControl>().settingsManager.GodSelected;      
        
        data.Add("god", strSelectedGod);
        DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(godChanged);
        Rest.callAPI(data, RestAPICaller.APIType.CHANGE_GOD, responseHandler);
    }

    /// <summary>
    /// On success, passes the response to joinPoll and returns to the main menu. ERROR_1 to ERROR_3
    /// show a failure message and stay.
    /// </summary>
    void godChanged(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);

        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }

    /// <summary>
    /// Buys the name-change item after the local balance check; buyChangeName opens the name view.
    /// </summary>
    void changeName(string productID, int productPrice)
    {
        changeNameId = productID;
        changeNamePrice = productPrice;

        long tribute_coin = System.Convert.ToInt64(float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));

        if (tribute_coin >= changeNamePrice)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("name", changeNameId);
            DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(buyChangeName);
            Rest.callAPI(data, RestAPICaller.APIType.BUY_SHOP_ITEM, responseHandler);
        }
        else
        {
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins. Buy some from Olympians Menu.");
        }

    }



    /// <summary>
    /// Opens the name view after purchase. Done is wired to changeNameButtonClicked only outside
    /// reset mode, because resetCharacter does its own wiring in reset mode.
    /// </summary>
    private void buyChangeName(string response)
    {
        Debug.Log("Buy Change Name : " + response);
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        ChangeNameView.SetActive(true);

        itemFactory.addMessageBox("Purchase Successful", "You have purchased Change your name");
        Header.updateData();
        if (GameManager.Instance.OlympianResetCharacter == false)
        {
            EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("Done").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeNameButtonClicked));
        }
    }


    /// <summary>
    /// Lays out the shared god view for picking a class only: the view at y = -90, DoneButton moved
    /// to (168, -290), header, class container and first info box on, gods container and second
    /// info box off. buyChangeClass repeats this layout after a purchase.
    /// </summary>
    void changeClassAfter()
    {
        Header.updateData();
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").transform.localPosition = new Vector3(0f, -90f, 0f);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").transform.localPosition = new Vector3(168f, -290f, 0f);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("topHeader").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("ClassContainer").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("infoBox1").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("GodsContainer").gameObject.SetActive(false);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("infoBox2").gameObject.SetActive(false);
        ChangeGodView.SetActive(true);

        if (GameManager.Instance.OlympianChangeClass == true)
        {
            EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeClassButtonClicked));
        }
    }

    /// <summary>
    /// Opens the name view when the profile already allows a name change and refreshes the header.
    /// Done is wired for a plain change unless reset mode is on.
    /// </summary>
    void changeNameButtonAfter()
    {
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        ChangeNameView.SetActive(true);
               
        {
            // A ChangeNameView child found on this object is activated as well; if there is none,
            // this step is skipped.
            Transform tempActiveChangeNameView = transform.Find("ChangeNameView");
            if (tempActiveChangeNameView != null)
            {
                tempActiveChangeNameView.gameObject.SetActive(true);
                Debug.Log("active");
            }
            Header.updateData();
            if (GameManager.Instance.OlympianResetCharacter == false)
            {
                EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("Done").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeNameButtonClicked));
            }
        }

    }


    /// <summary>
    /// Opens the god view when the profile already allows a god change. Done is wired only while
    /// the god flag is set, which setControls does before calling.
    /// </summary>
    void changeGodButtonAfter()
    {
        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        ChangeGodView.SetActive(true);

        if (GameManager.Instance.OlympianChangeGod == true)
        {
            EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeGodButtonClicked));
        }
    }


    /// <summary>
    /// Handles the name view's Done. Outside reset mode, an empty name shows a message and stops;
    /// otherwise the name is sent. In reset mode the name stays in the field and the god view
    /// opens, with its DoneButton now also running sendNameChangeCall to send name, god and class
    /// together.
    /// </summary>
    void changeNameButtonClicked()
    {
        string button = UIButton.current.name;
        switch (button)
        {
            case "Done":
                bool isvalidate = validateNameClass();

                if (isvalidate == false && GameManager.Instance.OlympianResetCharacter == false)
                    return;
                if (GameManager.Instance.OlympianResetCharacter == true)
                {
                    string txtfield = GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView/namefield").GetComponent<UIInput>().value;
                    // validateNameClass has already shown the empty-name message, so this return
                    // is silent.
                    if (txtfield == string.Empty)
                        return;
                    GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").gameObject.SetActive(false);
                    GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").gameObject.SetActive(true);
                    // The name stays in namefield; sendNameChangeCall reads it back from there.
                    EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(sendNameChangeCall));
                }
                else
                {
                    changeNameOnClick();
                }

                break;
            

        }
    }

    /// <summary>
    /// Last step of a reset. Once the god/class choice validates, it sends the name (read again
    /// from the name view's field), god and class to RESET_PLAYER.
    /// </summary>
    void sendNameChangeCall()
    {
        bool isvalidate = ChangeGodView.GetComponent<ChangeGodControl>().validateGodClass();
        if (isvalidate == false)
        {
            return;
        }
        DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(nameChangeResponse);

        Dictionary<string, string> data = new Dictionary<string, string>();
        string strSelectedGod = ChangeGodView.GetComponent<ChangeGodControl>().settingsManager.GodSelected;
        string strSelectedClass = ChangeGodView.GetComponent<ChangeGodControl>().settingsManager.ClassSelected;
        string txtfield = GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("namefield").GetComponent<UIInput>().value;
        data.Add("name", txtfield);
        data.Add("god", strSelectedGod);
        data.Add("class", strSelectedClass);
        Rest.callAPI(data, RestAPICaller.APIType.RESET_PLAYER, responseHandler);
    }

    /// <summary>
    /// Success needs a response longer than one character and ERROR_0. On ERROR_1 to ERROR_3 both
    /// editors close and the shop list returns, with a message only for ERROR_2.
    /// </summary>
    private void nameChangeResponse(string response)
    {
       
        if (response != null && response.Length > 1 && Rest.apiLastError == RestAPICaller.APIERROR.ERROR_0)
        {
             SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse(response);
            // Rebuilds the account from the returned name and user_id while keeping the existing
            // user key.
            UserAccount userAccount = SingeltonBase<UserAccount>.Instance.createUserWith((string)data["name"], (string)data["user_id"], GameManager.Instance.User.userKey);
            // Stores the rebuilt account so later reads of GameManager.User see the new name and
            // user_id.
            GameManager.Instance.User = userAccount;
            Rest.callInitialPoll();
            ChangeGodView.SetActive(false);
            ChangeNameView.SetActive(false);
            gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(true);

            Header.updateData();

        }else if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            if(Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2)
            {
                MainManager.Instance.itemFactory.addMessageBox("Failed to reset player", "That name is not available; please pick another.");
            }

            ChangeGodView.SetActive(false);
            ChangeNameView.SetActive(false);
            gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(true);            
            return;

        }
    }

    /// <summary>
    /// Turns the last API error into a message box. ERROR_0 only gives a message when the
    /// normalized name differs from the requested one. ERROR_1 and ERROR_2 get name-rule and
    /// name-taken messages; any other error asks about the network.
    /// </summary>
    void handleApiErrors(string requestedUserName, string normalizedUserName, string errorTitle)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_0) {
            if (!requestedUserName.Equals(normalizedUserName)) {
                itemFactory.addMessageBox("Username Changed", "The name you entered has been changed to meet our rules. Your username is " + normalizedUserName);
            }
        }
        else
        {
            string descriptionText = "Are you connected to the network?";
            
            switch (Rest.apiLastError)
            {
                case RestAPICaller.APIERROR.ERROR_1:
                    descriptionText = "That name invalid. Usernames must begin with a letter and be 4 to 20 characters in length."; 
                    break;
                case RestAPICaller.APIERROR.ERROR_2:
                    descriptionText = "That name is not available; please pick another.";
                    break;
                    
            }
            itemFactory.addMessageBox(errorTitle, descriptionText);
        }
    }

    /// <summary>
    /// Only rejects an empty name field, showing a message before returning false.
    /// </summary>
    bool validateNameClass()
    {
        string button = UIButton.current.name;
        string txtfield = GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("namefield").GetComponent<UIInput>().value;
        if(txtfield == string.Empty)
        {
            itemFactory.addMessageBox("Invalid Username", "Please enter a valid Username");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends the name field's text to CHANGE_NAME; nameChanged handles the reply.
    /// </summary>
    void changeNameOnClick()
    {
         Dictionary<string, string> data = new Dictionary<string, string>();        
        string txtfield = GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("namefield").GetComponent<UIInput>().value;
        data.Add("name", txtfield);
        DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(nameChanged);
        Rest.callAPI(data, RestAPICaller.APIType.CHANGE_NAME, responseHandler);
    }

    /// <summary>
    /// On ERROR_1 to ERROR_3 the name view stays open for another try, with a message only for
    /// ERROR_2. On success it passes the response to joinPoll, refreshes the header and goes to the
    /// main menu.
    /// </summary>
    void nameChanged(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2)
            {
                MainManager.Instance.itemFactory.addMessageBox("Failed to reset character name", "That name is not available; please pick another.");
            }

            return;
        }

        PlayerManager.Instance.joinPoll(response);
        Header.updateData();
        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }

    /// <summary>
    /// Buys the class-change item after the local balance check; buyChangeClass opens the class
    /// picker.
    /// </summary>
    void changeClass(string productID, int productPrice)
    {
        changeNameId = productID;
        changeNamePrice = productPrice;

        long tribute_coin = System.Convert.ToInt64(float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));

        if (tribute_coin >= changeNamePrice)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("name", changeNameId);
            DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(buyChangeClass);
            Rest.callAPI(data, RestAPICaller.APIType.BUY_SHOP_ITEM, responseHandler);
        }
        else
        {
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins. Buy some from Olympians Menu.");
        }
    }


    /// <summary>
    /// After a successful purchase it refreshes the header, shows the class-only layout and wires
    /// Done while the class flag is set.
    /// </summary>
    void buyChangeClass(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
        Header.updateData();

        gameObject.transform.Find("ScrollViewOlympians").gameObject.SetActive(false);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").transform.localPosition = new Vector3(0f, -90f, 0f);
        // Same positions as changeClassAfter, so both paths show the class picker the same way.
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").transform.localPosition = new Vector3(168f, -290f, 0f);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("topHeader").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("ClassContainer").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("infoBox1").gameObject.SetActive(true);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("GodsContainer").gameObject.SetActive(false);
        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("infoBox2").gameObject.SetActive(false);
        ChangeGodView.SetActive(true);

        itemFactory.addMessageBox("Purchase Successful", "You have purchased Change your class");

        if (GameManager.Instance.OlympianChangeClass == true)
        {
            EventDelegate.Add(GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").Find("createBackground").Find("DoneButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(changeClassButtonClicked));
        }
    }

    /// <summary>
    /// Works like changeGodButtonClicked but is gated by the class flag; outside reset mode it
    /// sends the class change.
    /// </summary>
    void changeClassButtonClicked()
    {
        string button = UIButton.current.name;
        switch (button)
        {
            case "DoneButton":
                if (GameManager.Instance.OlympianChangeClass == true)
                {

                    bool isvalidate = ChangeGodView.GetComponent<ChangeGodControl>().validateGodClass();
                    if (isvalidate == false)
                    {
                        return;
                    }
                    if (GameManager.Instance.OlympianResetCharacter == true)
                    {
                        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").gameObject.SetActive(false);
                        GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeGodView").gameObject.SetActive(true);

                    }
                    else
                    {
                        changeClassOnClick();
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Sends the class picked in ChangeGodControl's settingsManager to CHANGE_CLASS; classChanged
    /// handles the reply.
    /// </summary>
    private void changeClassOnClick()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string strSelectedClass = ChangeGodView.GetComponent<ChangeGodControl>().settingsManager.ClassSelected;
       
        data.Add("class", strSelectedClass);
        DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(classChanged);
        Rest.callAPI(data, RestAPICaller.APIType.CHANGE_CLASS, responseHandler);
    }

    /// <summary>
    /// On success, passes the response to joinPoll, refreshes the header and returns to the main
    /// menu.
    /// </summary>
    void classChanged(string response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }
        PlayerManager.Instance.joinPoll(response);
        Header.updateData();
        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }


    /// <summary>
    /// Reads the four profile flags with bool.Parse, so each must be the text true or false in any
    /// letter case, or it throws. The order here is name, god, class, reassign.
    /// </summary>
    void showScreen()
    {


        string data = GameManager.Instance.profileResponse;
        SimpleJSON.JSONNode data1 = SimpleJSON.JSONNode.Parse(data);

       


        if (bool.Parse((string)data1["can_change_name"]) == true)
        {
        }
        else if (bool.Parse((string)data1["can_change_god"]) == true)
        {
        }
        else if (bool.Parse((string)data1["can_change_class"]) == true)
        {
        }
        else if (bool.Parse((string)data1["can_reassign_points"]) == true)
        {
        }


    }

    /// <summary>
    /// Generic purchase for items with no follow-up editor. It uses the same rounded tribute_points
    /// balance check, and finishBuyShopItem handles the reply.
    /// </summary>
    public void buyShopItem(string itemName, int itemPrice)
    {
        long tribute_coin = System.Convert.ToInt64(float.Parse((string)SimpleJSON.JSONNode.Parse(GameManager.Instance.profileResponse)["tribute_points"]));
        Debug.Log("Tribute Coins:::::");
        if (tribute_coin >= itemPrice)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            Debug.Log("Tribute Coins:::::");
            data.Add("name", itemName);
            DelegateManager.ResponseDelegate responseHandler = (DelegateManager.ResponseDelegate)(finishBuyShopItem);
            Rest.callAPI(data, RestAPICaller.APIType.BUY_SHOP_ITEM, responseHandler);
        }
        else
        {
            GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
            itemFactory.addMessageBox("Purchase Failed", "You don't have enough Tribute Coins. Buy some from Olympians Menu.");
        }
		

    }

    /// <summary>
    /// Parses the response before checking the error. On success the state changes to the main menu
    /// first, then the message from shop_item.message in the response is shown.
    /// </summary>
    private void finishBuyShopItem(string response)
    {
        SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse(response);
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
            return;
        }

        PlayerManager.Instance.joinPoll(response);
         GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
         itemFactory.addMessageBox("Purchase Successful", (string)data["shop_item"]["message"]);
        Header.updateData();


    }

    void profileUpdate()
    {


    }

    /// <summary>
    /// Returns the store's price-and-currency text for one of the five recognised coin-pack names.
    /// Any other name, an uninitialized SoomlaStore, an item missing from StoreInfo, or an item not
    /// bought with market money gives an empty string, which updateShopitems takes as a cue to show
    /// the server cost.
    /// </summary>
    public string GetPrice(string itemName)
    {
        double formattedPrice = 0.0;
        string productID = string.Empty;
        switch (itemName)
        {
            case "com.galrevel.elysium.elysiumtributecoins10":
                productID = BuyGameAssests.TENTRIBUTE_PACK.ItemId;
                break;
            case "com.galrevel.elysium.elysiumtributecoins100":
                productID = BuyGameAssests.HUNDREDTRIBUTE_PACK.ItemId;
                break;
            case "com.galrevel.elysium.elysiumtributecoins250":
                productID = BuyGameAssests.TWOFIFTYTRIBUTE_PACK.ItemId;
                break;
            case "com.galrevel.elysium.elysiumtributecoins500":
                productID = BuyGameAssests.FIVEHUNDTRIBUTE_PACK.ItemId;
                break;
            case "com.galrevel.elysium.elysiumtributecoins1000":
                productID = BuyGameAssests.THOUSANDTRIBUTE_PACK.ItemId;
                break;


        }

        if (productID != string.Empty)
        {
            // Price lookups need SoomlaStore to be initialized; until then the shop shows server
            // costs.
            if (SoomlaStore.Initialized)
            {
                var purchasableItem = (StoreInfo.GetItemByItemId(productID) as PurchasableVirtualItem);

                if (purchasableItem != null)
                {
                    // The as cast gives null for any purchase type other than PurchaseWithMarket.
                    PurchaseType purchaseType = purchasableItem.PurchaseType as PurchaseWithMarket;
                    if (purchaseType == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return (purchaseType as PurchaseWithMarket).MarketItem.MarketPriceAndCurrency;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }

        }
        else
        {
            return string.Empty;
        }
    }


    
}
