/*
 * Builds and refreshes a gear shop screen with Unity and NGUI. Start looks up shared controllers,
 * sets the background, adds a four-button tab bar and an upkeep banner, then fills the attack
 * list. Each tab click records the tab in currentButtonName and sets the static gearButton filter.
 * It then clears every child scroll view and rebuilds a two-column grid of widgets from
 * PlayerManager's gear lists, loading each image in a coroutine. Typed amounts are remembered in
 * enteredAmounts and rescale the buy and sell labels. Buy and confirmed sell requests both end in
 * skillReport, which passes the reply to PlayerManager and patches only the affected widget and
 * the upkeep banner.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class GearManager : MonoBehaviour
{
    /// <summary>
    /// Battle-type code that the builders compare against each gear's battle_type field: "w" for
    /// Attack, "a" for Defense, "s" for Special and "loot" for Loot. Being static, it keeps its
    /// value across instances and scene loads, which is why Start sets it to "w" again before the
    /// first build.
    /// </summary>
    public static string gearButton = "w";
    private GameObject background;
    /// <summary>
    /// Drag surface whose scrollView each builder points at the tab it fills, so dragging scrolls
    /// only the visible list. It is public and not assigned in this class, so it has to be set in
    /// the inspector before any builder runs.
    /// </summary>
    public UIDragScrollView Container;
    /// <summary>
    /// Request built by sellGear (amount, buy flag "0", gear_name) and held until the confirmation
    /// alert calls confirmSellGear. Each sell click replaces it, so only the latest request is ever
    /// sent.
    /// </summary>
    private Dictionary<string, string> pendingSellRequest = new Dictionary<string, string>();
    /// <summary>
    /// Template returned by the item factory for the item being built; each builder overwrites it
    /// per item just before cloning it into a scroll view.
    /// </summary>
    private GameObject gearItem;
    private GameObject gearItemLoot;
    private UIItemFactory itemFactory;
    /// <summary>
    /// Grid state after the last placed item (x, y, item count, row counter), written by the
    /// Attack, Defense and Special builders and passed on to addLootItem.
    /// </summary>
    private float lootTableX;
    private float lootTableY;
    private int lootGearNo;
    private int lootRowIndex;
    /// <summary>
    /// Name from the itemName label of the latest buy or sell. updateBoughtOrSoldItemAndCellBar
    /// matches it against catalog names to find the one widget to patch when the server replies.
    /// </summary>
    private string nameOfElementBoughtOrSold;
    /// <summary>
    /// REST caller found on the "controller" object; skillReport checks its apiLastError after each
    /// reply.
    /// </summary>
    private RestAPICaller Rest;
    private ScreenParser screen;
    private JSONNode screenJson;
    private SettingsParser settingsParse;
    private SkinParser skin;
    private GameObject tabBar;
    /// <summary>
    /// Amounts typed per item, keyed "Tab,GearName" (for example "Attack,Dagger"), so a value
    /// survives switching tabs. ValueChanges writes it and every builder reads it back into the new
    /// widget's field and label.
    /// </summary>
    private Dictionary<string, string> enteredAmounts = new Dictionary<string, string>();

    /// <summary>
    /// When Code is non-empty and equals a gear's "code" field, updateBoughtOrSoldItemAndCellBar
    /// forces that gear's amount field to Value ("1") after a transaction. While Code is empty the
    /// field keeps whatever the user typed.
    /// </summary>
    private string Code = string.Empty, Value = 1.ToString();
    /// <summary>
    /// Active tab name ("Attack", "Defense", "Special" or "Loot"). It decides which scroll view the
    /// post-transaction update patches, and it is the tab key used for handlers re-attached there.
    /// </summary>
    private string currentButtonName = string.Empty;


    /// <summary>
    /// Order matters here. The factory, REST caller and parsers must be found before any builder
    /// runs, and screenJson must be parsed before addTabBar reads its titles. The first list shown
    /// is Attack, so gearButton is set to "w" just before addGearItemAttack filters by it.
    /// </summary>
    private void Start()
    {
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
        // Both parsers come from the object tagged MainController. If no such object exists,
        // FindGameObjectWithTag returns null and Start throws here.
        screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
        screenJson = new JSONNode();
        // Replaces the empty node created above with the gear scene's tab bar description; its
        // "titles" array drives addTabBar.
        screenJson = screen.parseScreen("gear_scene", "gear_tab_bar");
        setControls(screenJson, skin);
        addTabBar();
        addUpKeepInfo();
        gearButton = "w";
        addGearItemAttack("Attack");
        currentButtonName = "Attack";
        // Attach ClearFunction To Gear Button On Footer
        EventDelegate.Add(
            GameObject.Find("GameRoot").transform.Find("FooterPanel").Find("Footer").Find("footerGear")
                .GetComponent<UIButton>().onClick, clearScrollViewForFooterGearButton);
    }

    /// <summary>
    /// Needs a child named "background" that carries a UITexture; the texture is the skin's
    /// "background" image.
    /// </summary>
    public void setControls(JSONNode createNode, SkinParser skin)
    {
        background = gameObject.transform.Find("background").gameObject;
        background.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
    }

    // Adding Tab Bar To Gear Scene
    private void addTabBar()
    {
        // Builds a container from the factory, clones it under this panel, and then adds one
        // button per entry in screenJson's titles.
        var temp = new Dictionary<string, string>();
        var objType = "Name";
        var responseIndex = 0;
        temp.Add("name", "TabBarButtons");
        var titlesArray = screenJson["titles"].AsArray;
        temp.Add("skinType", "tab_bar");
        tabBar = itemFactory.GetUIItem(temp);
        itemFactory.setAnchors(tabBar, gameObject, new Vector2(0f, 0f), new Vector2(1f, 0f),
            new Vector2(0.87f, 0f), new Vector2(0.8f, 0f));
        // The selection code below finds this copy as "TabBarButtons(Clone)", the name Unity gives
        // an instantiated object.
        var thisTabBar = NGUITools.AddChild(gameObject, tabBar);
        for (var i = 0; i < titlesArray.Count; i++)
        {
            var descriptionTitles = new Dictionary<string, string>();
            descriptionTitles.Add("name", "TabBarButtonItem");
            descriptionTitles.Add("skinType", "tab_bar");
            descriptionTitles.Add("tabName", titlesArray[i]);
            var tabBar = NGUITools.AddChild(thisTabBar, itemFactory.GetUIItem(descriptionTitles));
            // Anchors come from the button's index. With four titles the step is 0.25, so tab 0
            // spans 0.01–0.24, tab 1 0.26–0.49, tab 2 0.51–0.74 and tab 3 0.76–0.99, leaving a gap
            // of 0.02 between neighbours.
            var noOfItems = 1f / titlesArray.Count;
            var itemStart = 0.01f + i * noOfItems;
            var itemEnd = itemStart + 0.23f;
            // Each button is renamed to its title so that ButtonClicked and the default selection
            // can find it by name. The selection below needs titles named Attack, Defense, Special
            // and Loot, or Find returns null and the .gameObject access throws.
            tabBar.name = titlesArray[i];
            itemFactory.setAnchors(tabBar, gameObject, new Vector2(itemStart, 0f), new Vector2(itemEnd, 0f),
                new Vector2(0.87f, 0f), new Vector2(0.8f, 0f));

            // All tab buttons share one handler, which tells them apart through UIButton.current.
            EventDelegate.Add(tabBar.GetComponent<UIButton>().onClick, ButtonClicked);
        }

        // For Default Selection Of The Gear Scene Button
        GameManager.Instance.TabSelection(new GameObject[]
        {
            transform.Find("TabBarButtons(Clone)").Find("Attack").gameObject,
            transform.Find("TabBarButtons(Clone)").Find("Defense").gameObject,
            transform.Find("TabBarButtons(Clone)").Find("Special").gameObject,
            transform.Find("TabBarButtons(Clone)").Find("Loot").gameObject
        }, transform.Find("TabBarButtons(Clone)").Find("Attack").gameObject);
    }

    /// <summary>
    /// Runs as an NGUI click callback, where UIButton.current is the pressed tab; the sibling tabs
    /// are found through its parent. gearButton must be set before the builder runs, because every
    /// builder filters on it. A name outside the four cases still updates currentButtonName but
    /// rebuilds nothing.
    /// </summary>
    public void ButtonClicked()
    {
        GameManager.Instance.TabSelection(new GameObject[]
        {
            UIButton.current.transform.parent.Find("Attack").gameObject,
            UIButton.current.transform.parent.Find("Defense").gameObject,
            UIButton.current.transform.parent.Find("Special").gameObject,
            UIButton.current.transform.parent.Find("Loot").gameObject
        }, UIButton.current.gameObject);

        currentButtonName = UIButton.current.name;
        switch (currentButtonName)
        {
            case "Attack":
                gearButton = "w";
                addGearItemAttack("Attack");
                break;
            case "Defense":
                gearButton = "a";
                addGearItemDefense("Defense");
                break;
            case "Special":
                gearButton = "s";
                addGearItemSpecial("Special");
                break;
            case "Loot":
                gearButton = "loot";
                addGearItemLoot("Loot");
                break;
        }
    }

    // Add Upkeep Information
    private void addUpKeepInfo()
    {
        // Creates the banner with total upkeep as it stands at this call. skillReport rewrites its
        // title after each transaction by finding it as "incomeUpkeepItemBox(Clone)".
        var title = new Dictionary<string, string>();
        var gearUpkeep = PlayerManager.Instance.upkeep;
        var scrollViewHights = 50;
        title.Add("name", "incomeUpkeepItemBox");
        title.Add("title", "Total Gear Upkeep = " + gearUpkeep);
        title.Add("description", "Certain gear items need gold to keep them working");
        var incomeUpkeepItemBox = itemFactory.GetUIItem(title);
        itemFactory.setAnchors(incomeUpkeepItemBox, gameObject, new Vector2(0f, 15f), new Vector2(1f, -15f),
            new Vector2(0.802f, 0f), new Vector2(0.707f, 0f));

        NGUITools.AddChild(gameObject, incomeUpkeepItemBox);
    }

    /// <summary>
    /// Fills ScrollViewDefense with every gear whose battle_type equals gearButton ("a" here). It
    /// clears all scroll views, merges owned gears into the catalog list, clones one factory item
    /// per match and places it in a two-column grid. It then restores any typed amount, enables or
    /// disables buy and sell by price, wires the handlers, and finally passes the grid state to
    /// addLootItem.
    /// </summary>
    private void addGearItemDefense(string tabName)
    {
        // To Clear Gear Panels
        clearScrollView();

        var imageString = "image";
        var battleType = "battle_type";
        var responseName = "name";
        var attack = "Attack";
        var defence = "Defence";
        var statefulDefence = "Speciality Defence";
        var battleTypeDefine = "Defence";
        var firstRow = "false";
        var scrollViewHigh = 55; // Height of ScrollView Item Select
        var itemX = -142.5; // X pos to align items on left for first time 
        var itemCounter = 0;
        // rowCount goes 1, 2 and resets on every third placement, which is what moves the grid
        // down a row.
        var rowCount = 0;

        // The catalog is extended with any owned gear whose name it lacks. An item that is owned
        // but not in the catalog still appears if its battle_type matches.
        var ownedGears = PlayerManager.Instance.getOwnedGears();
        var gears = PlayerManager.Instance.getGears();
        for (var i = 0; i < ownedGears.Count; i++)
        {
            var alreadyListed = false;
            for (var j = 0; j < gears.Count; j++)
                if (gears[j]["name"].CompareTo(ownedGears[i]["name"]) == 0)
                {
                    alreadyListed = true;
                    break;
                }

            if (!alreadyListed)
                gears.Add(ownedGears[i]);
        }

        // Scroll View Controler Code
        Container.scrollView = transform.Find("ScrollViewDefense").GetComponent<UIScrollView>();

        // Only gears that match the tab's code become widgets. Every entry, matched or not, still
        // runs the loot-state block at the end of the loop body.
        for (var i = 0; i < gears.Count; i++)
        {
            var innerCounter = 0;
            if (gearButton.CompareTo(gears[i][battleType]) == 0)
            {
                var gearTemp = new Dictionary<string, string>();
                // The owned count defaults to "0". If several owned entries share the name, the
                // last one's count wins.
                var owned = "0";
                for (var j = 0; j < ownedGears.Count; j++)
                    if (gears[i][responseName].CompareTo(ownedGears[j][responseName]) == 0)
                        owned = ownedGears[j]["count"];
                var gearUpkeep = gears[i]["upkeep"];
                var gearAttack = gears[i]["attack"];
                var gearDefence = gears[i]["defense"];
                var gearName = gears[i]["name"];
                var gearBuyAmount = gears[i]["cost"];
                // The sell price is half the cost, using integer division: cost "250" and cost
                // "251" both give "125". Without a cost, the server's sell_price is used as it is.
                // A cost that is not a whole number makes long.Parse throw, and the build stops
                // there.
                long baseSell = 0;
                string gearSellAmount;
                if (gearBuyAmount != null)
                {
                    baseSell = long.Parse(gearBuyAmount);
                    gearSellAmount = (baseSell / 2).ToString();
                }
                else
                {
                    gearSellAmount = gears[i]["sell_price"];
                }

                // Keys the item factory reads to fill the widget's labels; "cost" and "buyamount"
                // carry the same value.
                gearTemp.Add("name", "GearItem");
                gearTemp.Add("skinType", "gear_shop_item");
                gearTemp.Add("owned", owned);
                gearTemp.Add("upkeep", gearUpkeep);
                gearTemp.Add("attack", gearAttack);
                gearTemp.Add("defence", gearDefence);
                gearTemp.Add("itemname", gearName);
                gearTemp.Add("buyamount", gearBuyAmount);
                gearTemp.Add("sellamount", gearSellAmount);
                gearTemp.Add("cost", gearBuyAmount);
                gearItem = itemFactory.GetUIItem(gearTemp);
                var width = Screen.width;
                var itemInstance = NGUITools.AddChild(gameObject.transform.Find("ScrollViewDefense").gameObject,
                    gearItem);
                // The image loads in a coroutine on this component, so it arrives after the grid
                // is laid out. It stops if this object is deactivated or destroyed.
                StartCoroutine(GameManager.Instance.DownloadTexture(
                    itemInstance.transform.Find("itemImage").GetComponent<UITexture>(),
                    "http://cdn.gamehost.example/static/gameclient/iphoneX2/gear/" + gears[i][imageString],
                    gears[i][imageString]));
                // The widget takes the gear's name. ValueChanges, the enteredAmounts key and the
                // post-transaction update all find it by this name later.
                itemInstance.name = gears[i][responseName];
                var itemWidget = itemInstance.GetComponent<UIWidget>();
                var templocalPos = (Vector2) itemInstance.transform.position;

                templocalPos.x = 0.1f;
                // Rows are 300 units apart and two items wide. Placements 1 and 2 sit at y = 55,
                // placement 3 resets rowCount and drops to y = -245, and placement 5 drops to y =
                // -545. The parity of itemCounter before its increment picks the column: even
                // counts go to x = -142.5, odd ones to x = 142.5.
                if (rowCount < 2)
                    rowCount++;
                else
                {
                    rowCount = 0;
                    scrollViewHigh -= 300;
                    rowCount++;
                }

                if (itemCounter % 2 == 0)
                    itemX = -142.5;
                else if (itemCounter % 2 == 1) itemX = 142.5;
                itemInstance.transform.localPosition = new Vector2((float) itemX, scrollViewHigh);
                itemCounter++;
                var tempLbl = string.Empty;
                if (enteredAmounts != null)
                {
                    // The amount is restored into both the input and its label, because buyGear
                    // and ValueChanges read the label while sellGear reads the input.
                    if (enteredAmounts.ContainsKey(tabName + "," + itemInstance.name))
                    {
                        if (enteredAmounts.TryGetValue(tabName + "," + itemInstance.name, out tempLbl))
                        {
                            itemInstance.transform.Find("amountField").GetComponent<UIInput>().value = tempLbl;
                            itemInstance.transform.Find("amountField/depositLabel").GetComponent<UILabel>().text =
                                tempLbl;
                        }
                    }
                }

                // Sell is disabled when the price text is null, empty or "0". A cost of "1" halves
                // to "0", so such an item can be bought but not sold.
                if (gearSellAmount == null)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearSellAmount == string.Empty)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearSellAmount == "0") itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                // Buy is disabled for the same three cases of the cost, so entries that only carry
                // a sell_price cannot be bought here.
                if (gearBuyAmount == null)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearBuyAmount == string.Empty)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearBuyAmount == "0") itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                // Handlers are attached to each new clone. The lambda captures tabName, so amounts
                // typed into it are stored under this tab's key.
                EventDelegate.Add(itemInstance.transform.Find("sellButton").GetComponent<UIButton>().onClick, sellGear);
                EventDelegate.Add(itemInstance.transform.Find("buyButton").GetComponent<UIButton>().onClick, buyGear);
                EventDelegate.Add(itemInstance.transform.Find("amountField").GetComponent<UIInput>().onChange,
                    () => ValueChanges(tabName));
            }

            // Adding Loot Item In Last
            lootTableX = (float) itemX;
            // itemX, scrollViewHigh, itemCounter and rowCount change only when an item is placed,
            // so after the loop these fields hold the state of the last placed item. Once any pass
            // sees an odd count, firstRow stays "True".
            lootTableY = (float) scrollViewHigh;
            lootGearNo = itemCounter;
            lootRowIndex = rowCount;
            if (lootGearNo % 2 == 1) firstRow = "True";
        }

        // If entries exist but none matches, the values passed are x = -142.5, y = 55, count 0 and
        // row 0.
        addLootItem(lootTableX, lootTableY, lootGearNo, lootRowIndex, firstRow, tabName);
    }

    // Adding Attack List Contents To Gear Scene
    private void addGearItemAttack(string tabName)
    {
        // To Clear Gear Panels
        clearScrollView();

        // Same flow as the Defense builder, filling ScrollViewAttack for gearButton "w". The one
        // difference is that a restored amount also resets the two price labels.
        var imageString = "image";
        var battleType = "battle_type";
        var responseName = "name";
        var attack = "Attack";
        var defence = "Defence";
        var statefulDefence = "Speciality Defence";
        var battleTypeDefine = "Defence";
        var firstRow = "false";
        var rowCount = 0;
        var itemCounter = 0;
        var scrollViewHigh = 55; // Height of ScrollView Item Select
        var itemX = -142.5; // X pos to align items on left for first time 


        var ownedGears = PlayerManager.Instance.getOwnedGears();
        var gears = PlayerManager.Instance.getGears();
        for (var i = 0; i < ownedGears.Count; i++)
        {
            var alreadyListed = false;
            for (var j = 0; j < gears.Count; j++)
                if (gears[j]["name"].CompareTo(ownedGears[i]["name"]) == 0)
                {
                    alreadyListed = true;
                    break;
                }

            if (!alreadyListed)
                gears.Add(ownedGears[i]);
        }

        // Scroll View Controler Code
        Container.scrollView = transform.Find("ScrollViewAttack").GetComponent<UIScrollView>();
        for (var i = 0; i < gears.Count; i++)
        {
            var innerCounter = 0;
            if (gearButton.CompareTo(gears[i][battleType]) == 0)
            {
                var gearTemp = new Dictionary<string, string>();
                var gearTempTemp = new Dictionary<string, string>();
                var owned = "0";
                for (var j = 0; j < ownedGears.Count; j++)
                    if (gears[i][responseName].CompareTo(ownedGears[j][responseName]) == 0)
                        owned = ownedGears[j]["count"];
                var gearUpkeep = gears[i]["upkeep"];
                var gearAttack = gears[i]["attack"];
                var gearDefence = gears[i]["defense"];
                var gearName = gears[i]["name"];
                var gearBuyAmount = gears[i]["cost"];
                // baseSell keeps the full unit cost. It stays 0 when the gear has no cost, and
                // that is the value the buy label shows on restore in that case.
                long baseSell = 0;
                string gearSellAmount;
                if (gearBuyAmount != null)
                {
                    baseSell = long.Parse(gearBuyAmount);
                    gearSellAmount = (baseSell / 2).ToString();
                }
                else
                {
                    gearSellAmount = gears[i]["sell_price"];
                }

                gearTemp.Add("name", "GearItem");
                gearTemp.Add("skinType", "gear_shop_item");
                gearTemp.Add("owned", owned);
                gearTemp.Add("upkeep", gearUpkeep);
                gearTemp.Add("attack", gearAttack);
                gearTemp.Add("defence", gearDefence);
                gearTemp.Add("itemname", gearName);
                gearTemp.Add("buyamount", gearBuyAmount);
                gearTemp.Add("sellamount", gearSellAmount);
                gearTemp.Add("cost", gearBuyAmount);
                gearItem = itemFactory.GetUIItem(gearTemp);
                var width = Screen.width;
                var itemInstance = NGUITools.AddChild(
                    gameObject.transform.Find("ScrollViewAttack").gameObject,
                    gearItem);
                StartCoroutine(GameManager.Instance.DownloadTexture(
                    itemInstance.transform.Find("itemImage").GetComponent<UITexture>(),
                    "http://cdn.gamehost.example/static/gameclient/iphoneX2/gear/" + gears[i][imageString],
                    gears[i][imageString]));
                itemInstance.name = gears[i][responseName];
                var itemWidget = itemInstance.GetComponent<UIWidget>();
                var templocalPos = (Vector2) itemInstance.transform.position;
                templocalPos.x = 0.1f;
                if (rowCount < 2)
                    rowCount++;
                else
                {
                    rowCount = 0;
                    scrollViewHigh -= 300;
                    rowCount++;
                }

                if (itemCounter % 2 == 0)
                    itemX = -142.5;
                else if (itemCounter % 2 == 1) itemX = 142.5;
                itemInstance.transform.localPosition = new Vector2((float) itemX, scrollViewHigh);
                itemCounter++;
                var tempLbl = string.Empty;
                if (enteredAmounts != null)
                {
                    if (enteredAmounts.ContainsKey(tabName + "," + itemInstance.name))
                    {
                        if (enteredAmounts.TryGetValue(tabName + "," + itemInstance.name, out tempLbl))
                        {
                            itemInstance.transform.Find("amountField").GetComponent<UIInput>().value = tempLbl;
                            itemInstance.transform.Find("amountField/depositLabel").GetComponent<UILabel>().text =
                                tempLbl;
                            // On restore, the labels show one-unit prices: half the cost for sell
                            // and the full cost for buy. ValueChanges rescales them by the amount
                            // on the next edit.
                            itemInstance.transform.Find("sellButton/sellButtonValue").GetComponent<UILabel>().text =
                                gearSellAmount;
                            itemInstance.transform.Find("buyButton/buyButtonValue").GetComponent<UILabel>().text =
                                baseSell.ToString();
                        }
                    }
                }

                if (gearSellAmount == null)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearSellAmount == string.Empty)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearSellAmount == "0") itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                if (gearBuyAmount == null)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearBuyAmount == string.Empty)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearBuyAmount == "0") itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                EventDelegate.Add(itemInstance.transform.Find("sellButton").GetComponent<UIButton>().onClick,
                    sellGear);
                EventDelegate.Add(itemInstance.transform.Find("buyButton").GetComponent<UIButton>().onClick, buyGear);
                EventDelegate.Add(itemInstance.transform.Find("amountField").GetComponent<UIInput>().onChange,
                    () => ValueChanges(tabName));
            }

            // Adding Loot Item In Last
            lootTableX = (float) itemX;
            lootTableY = (float) scrollViewHigh;
            lootGearNo = itemCounter;
            lootRowIndex = rowCount;
            if (lootGearNo % 2 == 1) firstRow = "True";
        }

        addLootItem(lootTableX, lootTableY, lootGearNo, lootRowIndex, firstRow, tabName);
    }

    /// <summary>
    /// Same flow as the Defense builder, filling ScrollViewSpecial for gearButton "s". Restoring an
    /// amount does not touch the price labels here.
    /// </summary>
    private void addGearItemSpecial(string tabName)
    {
        // To Clear Gear Panels
        clearScrollView();

        var imageString = "image";
        var battleType = "battle_type";
        var responseName = "name";
        var attack = "Attack";
        var defence = "Defence";
        var statefulDefence = "Speciality Defence";
        var battleTypeDefine = "Defence";
        var firstRow = "false";
        var rowCount = 0;
        var itemCounter = 0;
        var scrollViewHigh = 55; // Height of ScrollView Item Select 
        var itemX = -142.5; // X pos to align items on left for first time

        var ownedGears = PlayerManager.Instance.getOwnedGears();
        var gears = PlayerManager.Instance.getGears();
        for (var i = 0; i < ownedGears.Count; i++)
        {
            var alreadyListed = false;
            for (var j = 0; j < gears.Count; j++)
                if (gears[j]["name"].CompareTo(ownedGears[i]["name"]) == 0)
                {
                    alreadyListed = true;
                    break;
                }

            if (!alreadyListed)
                gears.Add(ownedGears[i]);
        }

        // Scroll View Controler Code
        Container.scrollView = transform.Find("ScrollViewSpecial").GetComponent<UIScrollView>();
        for (var i = 0; i < gears.Count; i++)
        {
            var innerCounter = 0;
            if (gearButton.CompareTo(gears[i][battleType]) == 0)
            {
                var gearTemp = new Dictionary<string, string>();
                var owned = "0";
                for (var j = 0; j < ownedGears.Count; j++)
                    if (gears[i][responseName].CompareTo(ownedGears[j][responseName]) == 0)
                        owned = ownedGears[j]["count"];
                var gearUpkeep = gears[i]["upkeep"];
                var gearAttack = gears[i]["attack"];
                var gearDefence = gears[i]["defense"];
                var gearName = gears[i]["name"];

                // Same halving rule as the other tabs: cost "9" gives a sell price of "4".
                var gearBuyAmount = gears[i]["cost"];
                long baseSell = 0;
                string gearSellAmount;
                if (gearBuyAmount != null)
                {
                    baseSell = long.Parse(gearBuyAmount);
                    gearSellAmount = (baseSell / 2).ToString();
                }
                else
                {
                    gearSellAmount = gears[i]["sell_price"];
                }
                gearTemp.Add("name", "GearItem");
                gearTemp.Add("skinType", "gear_shop_item");
                gearTemp.Add("owned", owned);
                gearTemp.Add("upkeep", gearUpkeep);
                gearTemp.Add("attack", gearAttack);
                gearTemp.Add("defence", gearDefence);
                gearTemp.Add("itemname", gearName);
                gearTemp.Add("buyamount", gearBuyAmount);
                gearTemp.Add("sellamount", gearSellAmount);
                gearTemp.Add("cost", gearBuyAmount);

                gearItem = itemFactory.GetUIItem(gearTemp);
                var width = Screen.width;
                var itemInstance = NGUITools.AddChild(
                    gameObject.transform.Find("ScrollViewSpecial").gameObject,
                    gearItem);
                StartCoroutine(GameManager.Instance.DownloadTexture(
                    itemInstance.transform.Find("itemImage").GetComponent<UITexture>(),
                    "http://cdn.gamehost.example/static/gameclient/iphoneX2/gear/" + gears[i][imageString],
                    gears[i][imageString]));
                itemInstance.name = gears[i][responseName];
                var itemWidget = itemInstance.GetComponent<UIWidget>();
                var templocalPos = (Vector2) itemInstance.transform.position;
                templocalPos.x = 0.1f;
                if (rowCount < 2)
                    rowCount++;
                else
                {
                    rowCount = 0;
                    scrollViewHigh -= 300;
                    rowCount++;
                }

                if (itemCounter % 2 == 0)
                    itemX = -142.5;
                else if (itemCounter % 2 == 1) itemX = 142.5;
                itemInstance.transform.localPosition = new Vector2((float) itemX, scrollViewHigh);
                itemCounter++;
                var tempLbl = string.Empty;
                if (enteredAmounts != null)
                {
                    if (enteredAmounts.ContainsKey(tabName + "," + itemInstance.name))
                    {
                        if (enteredAmounts.TryGetValue(tabName + "," + itemInstance.name, out tempLbl))
                        {
                            itemInstance.transform.Find("amountField").GetComponent<UIInput>().value = tempLbl;
                            itemInstance.transform.Find("amountField/depositLabel").GetComponent<UILabel>().text =
                                tempLbl;
                        }
                    }
                }

                if (gearSellAmount == null)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearSellAmount == string.Empty)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
               else  if (gearSellAmount == "0") itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                if (gearBuyAmount == null)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearBuyAmount == string.Empty)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearBuyAmount == "0") itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                EventDelegate.Add(itemInstance.transform.Find("sellButton").GetComponent<UIButton>().onClick, sellGear);
                EventDelegate.Add(itemInstance.transform.Find("buyButton").GetComponent<UIButton>().onClick, buyGear);
                EventDelegate.Add(itemInstance.transform.Find("amountField").GetComponent<UIInput>().onChange,
                    () => ValueChanges(tabName));
            }


            // Adding Loot Item In Last
            lootTableX = (float) itemX;
            lootTableY = (float) scrollViewHigh;
            lootGearNo = itemCounter;
            lootRowIndex = rowCount;
            if (lootGearNo % 2 == 1) firstRow = "True";
        }

        // The Special tab also ends by passing the last placed item's grid state to addLootItem.
        addLootItem(lootTableX, lootTableY, lootGearNo, lootRowIndex, firstRow, tabName);
    }

    /// <summary>
    /// Unlike the other tabs, the Loot builder walks the owned list rather than the catalog,
    /// keeping entries whose is_loot text equals "true". It fills the plain ScrollView with the
    /// same grid and price rules, always disables buy, and does not call addLootItem.
    /// </summary>
    private void addGearItemLoot(string tabName)
    {
        // To Clear Gear Panels
        clearScrollView();

        // Counter
        var row = 0;
        var itemCounter = 0;
        var innerCounter = 0;
        var scrollViewHigh = 55; // Height of ScrollView Item Select
        var itemX = -142.5; // X pos to align items on left for first time

        // Flags
        var lootFound = "true";

        var ownedGears = PlayerManager.Instance.getOwnedGears();
        var gears = PlayerManager.Instance.getGears();

        for (var i = 0; i < ownedGears.Count; i++)
        {
            var alreadyListed = false;
            for (var j = 0; j < gears.Count; j++)
                if (gears[j]["name"].CompareTo(ownedGears[i]["name"]) == 0)
                {
                    alreadyListed = true;
                    break;
                }

            if (!alreadyListed)
                gears.Add(ownedGears[i]);
        }


        // Scroll View Controler Code
        Container.scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();

        // Widget data comes from ownedGears, so items the player does not own never appear in this
        // tab.
        Debug.Log("Gears Json from API: " + ownedGears);
        for (var i = 0; i < ownedGears.Count; i++)
        {
            innerCounter = 0;
            // An entry counts as loot only when its is_loot text compares equal to "true"
            // (case-sensitive).
            if (lootFound.CompareTo(ownedGears[i]["is_loot"]) == 0)
            {

                var gearTemp = new Dictionary<string, string>();
                var owned = "0";
                for (var j = 0; j < ownedGears.Count; j++)
                    if (gears[i]["name"].CompareTo(ownedGears[j]["name"]) == 0)
                        owned = ownedGears[j]["count"];
                var gearUpkeep = ownedGears[i]["upkeep"];
                var gearAttack = ownedGears[i]["attack"];
                var gearDefence = ownedGears[i]["defense"];
                var gearName = ownedGears[i]["name"];

                // The count shown is this entry's own count, replacing whatever the loop above
                // set.
                owned = ownedGears[i]["count"];
                var gearCost = ownedGears[i]["cost"];
                long baseSell = 0;
                string sellAmount;

                // Same pricing as the other tabs: the cost halves for sell, and without a cost
                // sell_price is used.
                if (gearCost != null)
                {
                    baseSell = long.Parse(gearCost);
                    sellAmount = (baseSell / 2).ToString();
                }
                else
                {
                    sellAmount = ownedGears[i]["sell_price"];
                }

                Debug.Log(gearCost);
                Debug.Log(sellAmount);

                gearTemp.Add("name", "GearItem");
                gearTemp.Add("skinType", "gear_shop_item");
                gearTemp.Add("owned", owned);
                gearTemp.Add("upkeep", gearUpkeep);
                gearTemp.Add("attack", gearAttack);
                gearTemp.Add("defence", gearDefence);
                gearTemp.Add("itemname", gearName);
                gearTemp.Add("buyamount", gearCost);
                gearTemp.Add("sellamount", sellAmount);
                gearTemp.Add("cost", gearCost);
                gearItem = itemFactory.GetUIItem(gearTemp);
                var width = Screen.width;
                var itemInstance = NGUITools.AddChild(
                    gameObject.transform.Find("ScrollView").gameObject,
                    gearItem);
                StartCoroutine(GameManager.Instance.DownloadTexture(
                    itemInstance.transform.Find("itemImage").GetComponent<UITexture>(),
                    "http://cdn.gamehost.example/static/gameclient/iphoneX2/gear/" + ownedGears[i]["image"],
                    ownedGears[i]["image"]));
                itemInstance.name = ownedGears[i]["name"];
                var itemWidget = itemInstance.GetComponent<UIWidget>();
                var templocalPos = (Vector2) itemInstance.transform.position;
                templocalPos.x = 0.1f;
                // Placement uses the local row counter in the same way as the other tabs: two
                // items per row, with rows 300 apart.
                if (row < 2)
                    row++;
                else
                {
                    row = 0;
                    scrollViewHigh -= 300;
                    row++;
                }

                if (itemCounter % 2 == 0)
                    itemX = -142.5;
                else if (itemCounter % 2 == 1) itemX = 142.5;
                itemInstance.transform.localPosition = new Vector2((float) itemX, scrollViewHigh);
                itemCounter++;
                var tempLbl = string.Empty;
                if (enteredAmounts != null)
                {
                    if (enteredAmounts.ContainsKey(tabName + "," + itemInstance.name))
                    {
                        if (enteredAmounts.TryGetValue(tabName + "," + itemInstance.name, out tempLbl))
                        {
                            itemInstance.transform.Find("amountField").GetComponent<UIInput>().value = tempLbl;
                            itemInstance.transform.Find("amountField/depositLabel").GetComponent<UILabel>().text =
                                tempLbl;
                        }
                    }
                }

                if (sellAmount == null)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (sellAmount == string.Empty)
                    itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                else if (sellAmount == "0") itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
                if (gearCost == null)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearCost == string.Empty)
                    itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                else if (gearCost == "0") itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                EventDelegate.Add(itemInstance.transform.Find("sellButton").GetComponent<UIButton>().onClick,
                    sellGear);
                // Buy is always off for loot, overriding the price checks above, and no buy
                // handler is attached.
                itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
                EventDelegate.Add(itemInstance.transform.Find("amountField").GetComponent<UIInput>().onChange,
                    () => ValueChanges(tabName));
            }
        }
    }

    /// <summary>
    /// Runs on each edit of an amount field, with the tab the widget was built in. It finds the
    /// gear by the widget's name in the catalog and stores the label text in enteredAmounts. For a
    /// positive number it rescales both price labels. Example: a percentage of 40 gives 0.4; with
    /// base_cost 100, cost 120 and amount 3, sell shows round(100 × 0.4 × 3) = 120 and buy shows
    /// round(120 × 3) = 360.
    /// </summary>
    private void ValueChanges(string tabName)
    {
        var name = UIInput.current.transform.parent.gameObject.name;
        var root = UIInput.current.transform.parent.gameObject;
        var gears = PlayerManager.Instance.getGears();
        for (var i = 0; i < gears.Count; i++)
            if (gears[i]["name"].CompareTo(name) == 0)
            {
                // The depreciation percentage is read from the cached client response on every
                // edit. It goes through long.Parse outside the try, so it must be a whole number.
                var json = JSONNode.Parse(GameManager.Instance.clientResponse);
                var gear_depreciation_percentage = long.Parse(json["gear_depreciation_percentage"]);
                var gear_percentage = gear_depreciation_percentage / 100f;
                var baseCost = gears[i]["cost"];
                var defaultCost = 0.0;
                // A missing cost leaves defaultCost at 0. The buy label parses baseCost again
                // inside the try.
                if (baseCost != null) defaultCost = double.Parse(baseCost);
                var enteredAmount = root.transform.Find("amountField").Find("depositLabel").GetComponent<UILabel>().text;

                // The text is stored before the empty check. Clearing the field therefore records
                // an empty amount, and the next rebuild restores the field as empty.
                if (enteredAmounts.ContainsKey(tabName + "," + name))
                    enteredAmounts[tabName + "," + name] = enteredAmount;
                else
                    enteredAmounts.Add(tabName + "," + name, enteredAmount);
                if (enteredAmount.Equals(string.Empty))
                    return;
                // Any parse failure (a non-numeric amount, a missing base_cost or cost) is
                // swallowed and both labels keep their previous text. Zero or negative amounts
                // also leave them unchanged.
                try
                {
                    if (double.Parse(enteredAmount) > 0)
                    {
                        root.transform.Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = Math.Round(double.Parse(gears[i]["base_cost"]) * gear_percentage * double.Parse(enteredAmount)).ToString();
                        root.transform.Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text =
                            Math.Round(double.Parse(baseCost) * double.Parse(enteredAmount)).ToString();
                    }
                }
                catch (Exception)
                {
                }
            }
    }

    /// <summary>
    /// Reads the amount from the label of the widget whose buy button was clicked, and sends it
    /// only if it is a whole number above 0. For "3", the request is amount "3", buy "1" and
    /// gear_name from the itemName label, with skillReport as the callback. Empty, zero, negative
    /// or non-numeric input shows a message box and sends nothing.
    /// </summary>
    private void buyGear()
    {
        var str = GameManager.Instance.profileResponse;
        var json1 = JSONNode.Parse(str);
        var root = UIButton.current.transform.parent.gameObject;
        var amount = root.transform.Find("amountField").Find("depositLabel").GetComponent<UILabel>().text;
        long count;
        if (long.TryParse(amount, out count) && count > 0)
        {
            var gears = PlayerManager.Instance.getGears();
            var gearName = root.transform.Find("itemName").GetComponent<UILabel>().text;
            var temp = new Dictionary<string, string>();
            temp.Add("amount", amount);
            temp.Add("buy", 1.ToString());
            temp.Add("gear_name", gearName);
            // Recorded before the call, so skillReport knows which widget to patch when the reply
            // arrives.
            nameOfElementBoughtOrSold = gearName;
            DelegateManager.ResponseDelegate load = skillReport;
            Rest.callAPI(temp, RestAPICaller.APIType.BUY_GEAR, load);
        }
        else
        {
            addMessageBox("Invalid Ammount", "Please insert ammout 1 or more.");
        }
    }

    /// <summary>
    /// Clamps the typed amount to the range 1..owned and writes the result back: with 5 owned, 9
    /// becomes 5 and 0 becomes 1. If the field or the ownedAmount label fails to parse, the field
    /// is reset to 1. The request then waits in pendingSellRequest while an alert asks for
    /// confirmation.
    /// </summary>
    private void sellGear()
    {
        var profile = JSONNode.Parse(GameManager.Instance.profileResponse);
        var gears = PlayerManager.Instance.getGears();
        var root = UIButton.current.transform.parent.gameObject;
        string amount;
        try
        {
            var ammount = long.Parse(root.transform.Find("amountField").GetComponent<UIInput>().value);
            var owned = long.Parse(root.transform.Find("ownedAmount").GetComponent<UILabel>().text);
            if (ammount < 1)
                root.transform.Find("amountField").GetComponent<UIInput>().value = 1.ToString();
            else if (ammount > owned)
                root.transform.Find("amountField").GetComponent<UIInput>().value = owned.ToString();
            amount = root.transform.Find("amountField").GetComponent<UIInput>().value;
        }
        catch (Exception ex)
        {
            root.transform.Find("amountField").GetComponent<UIInput>().value = 1.ToString();
            amount = root.transform.Find("amountField").GetComponent<UIInput>().value;
        }

        var gearName = root.transform.Find("itemName").GetComponent<UILabel>().text;
        var temp = new Dictionary<string, string>();
        temp.Add("amount", amount);
        // Buy flag "0" marks a sale; buying and selling use the same BUY_GEAR API type.
        temp.Add("buy", 0.ToString());
        temp.Add("gear_name", gearName);
        nameOfElementBoughtOrSold = gearName;
        pendingSellRequest = temp;
        DelegateManager.ResponseDelegate load = confirmSellGear;
        // The alert box is given confirmSellGear as its callback; nothing is sent to the server
        // from here.
        itemFactory.addAlertBox("Sell Gear", "Really sell " + amount + " " + gearName + "?", load);
    }

    /// <summary>
    /// Sends the request stored by the latest sellGear call; the argument passed by the alert is
    /// not read.
    /// </summary>
    private void confirmSellGear(string response)
    {
        DelegateManager.ResponseDelegate load = skillReport;
        Rest.callAPI(pendingSellRequest, RestAPICaller.APIType.BUY_GEAR, load);
    }

    /// <summary>
    /// Shared reply handler for buy and sell. On any of the three listed API errors it shows a
    /// failure box and leaves the screen as it is. Otherwise joinPoll runs first, because the
    /// widget update and the banner below both read PlayerManager's lists and upkeep.
    /// </summary>
    public void skillReport(string Response)
    {
        if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 ||
            Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3)
        {
            MainManager.Instance.itemFactory.addMessageBox("Failed", "Unable to perform Transaction");
            return;
        }

        PlayerManager.Instance.joinPoll(Response);
        updateBoughtOrSoldItemAndCellBar(screenJson, skin);
        transform.Find("incomeUpkeepItemBox(Clone)").Find("title").GetComponent<UILabel>().text = "Total Gear Upkeep = " + PlayerManager.Instance.upkeep;
    }

    /// <summary>
    /// Patches only the widget of the gear named in nameOfElementBoughtOrSold, inside the active
    /// tab's scroll view, instead of rebuilding the list. The widget is found by name, so it has to
    /// exist in the active tab, or Find returns null and the label updates throw.
    /// </summary>
    public void updateBoughtOrSoldItemAndCellBar(JSONNode gearsNode, SkinParser skin)
    {
        var itemCounter = 0;
        var rowCount = 0;
        var innerCounter = 0;
        var scrollViewHigh = 28; // Height of ScrollView Item Select
        var itemX = 15; // X pos to align items on left for first time
        var selectedGears = string.Empty;
        long ValueForSale = 0;
        var income_upkeep_itemString = "income_upkeep_item";
        var property_shop_itemString = "property_shop_item";


        var gears = PlayerManager.Instance.getGears(); // Gears Json Data
        var ownedGears = PlayerManager.Instance.getOwnedGears(); //Owned Gears Json Data
        Debug.Log("Gears Tab Json Data" + gears);

        Debug.Log("Owned Gears Tab Json Data" + ownedGears);

        var ownedTempGears = new List<string>();

        // Names of owned gears, used to test whether the transacted item is still owned.
        for (var k = 0; k < ownedGears.Count; k++) ownedTempGears.Add(ownedGears[k]["name"].ToString());

        GameObject tabScrollView = null;
        // Works out the scroll view and gearButton again from currentButtonName. Any other name
        // leaves tabScrollView null.
        switch (currentButtonName)
        {
            case "Attack":
                gearButton = "w";
                Debug.Log("attack Button " + gearButton);
                tabScrollView = transform.Find("ScrollViewAttack").gameObject;
                Debug.Log(tabScrollView.name + " Attack button");
                break;
            case "Defense":
                gearButton = "a";
                Debug.Log("defense Button " + gearButton);
                tabScrollView = transform.Find("ScrollViewDefense").gameObject;
                break;
            case "Special":
                gearButton = "s";
                Debug.Log("special Button " + gearButton);
                tabScrollView = transform.Find("ScrollViewSpecial").gameObject;
                break;
            case "Loot":
                gearButton = "loot";
                Debug.Log("Loot Button " + gearButton);
                tabScrollView = transform.Find("ScrollView").gameObject;
                break;
        }

        //Code For Checking Any Missing Items
        for (var i = 0; i < gears.Count; i++)
        {
            var number = "0";
            double attackTemp = 0;
            double defenseTemp = 0;
            double specialtyTemp = 0;
            var hasOwned = "false";
            Debug.Log("Gear Info name  :  " + (string) gears[i]["name"] + " Name of item Bough or sold  : " +
                      nameOfElementBoughtOrSold);
            // Only the catalog entry whose name matches the transacted name is touched; every
            // other entry passes through.
            if (gears[i]["name"].CompareTo(nameOfElementBoughtOrSold) == 0)
            {
                Debug.Log("Gears condition :::: " + ownedTempGears.Contains(gears[i]["name"].ToString()));
                // If the gear is still owned, its labels are refreshed from the owned entry.
                // Otherwise the else branch sets the owned label to 0 and leaves the widget in
                // place.
                if (ownedTempGears.Contains(gears[i]["name"].ToString()))
                {
                    //Code For Items Present And Using UpDate For That
                    for (var j = 0; j < ownedGears.Count; j++)
                        if (ownedGears[j]["name"].CompareTo(nameOfElementBoughtOrSold) == 0)
                        {
                            Debug.Log("Owned Gear: " + (string) ownedGears[j]);
                            selectedGears = gears[i]["name"].ToString();
                            hasOwned = "true";
                            if (ownedGears.Count > 0)
                                number = ownedGears[j]["count"];
                            else
                                number = "0";

                            Debug.Log("Count Found %%%%%%%%%%%%%%%%%% " + number + "  name : " +
                                                                   tabScrollView.transform.Find(gears[i]["name"]).name);

                            Debug.Log(" Gear Button " + gearButton +
                                      tabScrollView.transform
                                          .Find(gears[i]["name"]).Find("amountField")
                                          .GetComponent<UIInput>().value);
                            var amountText = string.Empty;
                            // When Code is set and equals this gear's code, the field is first
                            // forced to Value. In every case the field's current text becomes the
                            // amount.
                            if (Code != string.Empty)
                            {
                                if (Code == gears[i]["code"])
                                {
                                    tabScrollView.transform.Find(gears[i]["name"]).Find("amountField")
                                        .GetComponent<UIInput>().value = Value;
                                    amountText = tabScrollView.transform.Find(gears[i]["name"]).Find("amountField")
                                        .GetComponent<UIInput>().value;
                                }
                                else
                                {
                                    amountText = tabScrollView.transform.Find(gears[i]["name"]).Find("amountField")
                                        .GetComponent<UIInput>().value;
                                }
                            }
                            else
                            {
                                amountText = tabScrollView.transform.Find(gears[i]["name"]).Find("amountField")
                                    .GetComponent<UIInput>().value;
                            }

                            // These parses need numeric text in the amount field, base_cost and
                            // the owned count. Otherwise long.Parse throws and the labels below
                            // stay as they were.
                            ValueForSale = long.Parse(amountText);
                            var baseCost = long.Parse(gears[i]["base_cost"]);
                            var ownedCount = long.Parse(ownedGears[j]["count"]);

                            Debug.Log("Gear loop ::  " + gears[i]["name"] + " Gear Code :: " + selectedGears);
                            tabScrollView.transform.Find(gears[i]["name"]).name = gears[i]["name"];
                            tabScrollView.transform.Find(gears[i]["name"]).Find("itemName")
                                .GetComponent<UILabel>().text = gears[i]["name"];
                            if (hasOwned.CompareTo("true") == 0)
                                hasOwned = "false";
                            // The owned label shows the server's new count, and a count of "0"
                            // also sets the sell price label to "0".
                            tabScrollView.transform.Find(gears[i]["name"]).Find("ownedAmount")
                                .GetComponent<UILabel>().text = number;
                            tabScrollView.transform.Find(gears[i]["name"]).Find("upKeepAmount")
                                .GetComponent<UILabel>().text = gears[i]["upkeep"];
                            if (number == "0")
                                tabScrollView.transform.Find(gears[i]["name"])
                                    .Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text
                                    = "0";
                           
                            // Handlers are added again on the existing widget, and onSubmit is
                            // wired to ValueSubmit, which the builders do not attach.
                            EventDelegate.Add(tabScrollView.transform.Find(gears[i]["name"]).Find("sellButton")
                                .GetComponent<UIButton>().onClick, sellGear);
                            EventDelegate.Add(tabScrollView.transform.Find(gears[i]["name"]).Find("buyButton")
                                .GetComponent<UIButton>().onClick, buyGear);
                            EventDelegate.Add(tabScrollView.transform.Find(gears[i]["name"]).Find("amountField")
                                .GetComponent<UIInput>().onChange, () => ValueChanges(currentButtonName));
                            EventDelegate.Add(tabScrollView.transform.Find(gears[i]["name"]).Find("amountField")
                                .GetComponent<UIInput>().onSubmit, ValueSubmit);
                            // Stops at the first owned entry with this name.
                            break;
                        }
                }
                else
                {
                    // Code For New Items And Will Create New UI
                    tabScrollView.transform.Find(gears[i]["name"]).Find("ownedAmount").GetComponent<UILabel>()
                        .text = 0.ToString();
                    if (hasOwned.CompareTo("true") == 0)
                    {
                        hasOwned = "false";
                        Debug.Log("Doesn't exist, false");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the price by 10% of the base for each unit after the first: base 100 at ordinal 3
    /// gives 100 + 100 × 0.1 × 2 = 120. The factor is a float literal widened to double, so the
    /// last digits may differ from exact tenths.
    /// </summary>
    private double unit_cost(double base_cost, double ordinal)
    {
        return base_cost + base_cost * 0.1f * (ordinal - 1);
    }

    private void ValueSubmit()
    {
        try
        {
            var amount = long.Parse(UIInput.current.value);
            if (amount < 1)
            {
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Adds a popup with one button under GameRoot; the button removes it through MessageBoxCall.
    /// </summary>
    private void addMessageBox(string title, string description)
    {
        var messageBox = new Dictionary<string, string>();
        messageBox.Add("name", "MessageBoxItem");
        messageBox.Add("title", title);
        messageBox.Add("description", description);
        var inAppPopUp = NGUITools.AddChild(GameObject.Find("GameRoot"),
            itemFactory.GetUIItem(messageBox));

        EventDelegate.Add(inAppPopUp.transform.Find("Button").GetComponent<UIButton>().onClick, MessageBoxCall);
    }

    /// <summary>
    /// Destroys the first child named "MessageBoxItem(Clone)" under GameRoot, so with several
    /// popups open each click removes one of them.
    /// </summary>
    private void MessageBoxCall()
    {
        Destroy(GameObject.Find("GameRoot").transform.Find("MessageBoxItem(Clone)").gameObject);
    }

    /// <summary>
    /// Empties every UIScrollView found among this object's active children, not only the current
    /// tab's, so no other tab's widgets remain after a switch. Destroy is deferred to the end of
    /// the frame, so childCount stays fixed and the index loop visits each child once.
    /// </summary>
    private void clearScrollView()
    {
        Debug.Log("Gear Manager object name : " + transform.name);
        var scrollViews = GetComponentsInChildren<UIScrollView>();

        foreach (var scrollView in scrollViews)
        {
            for (var i = 0; i < scrollView.transform.childCount; i++)
            {
                Destroy(scrollView.transform.GetChild(i).gameObject);
            }
        }

        // Asks Unity to release assets that nothing references any more; the call runs
        // asynchronously.
        Resources.UnloadUnusedAssets();
    }

    // Clear Scroll View For Footer Gear Button
    private void clearScrollViewForFooterGearButton()
    {
        // Runs on every footer Gear click. It rebuilds through Start only when the attack list has
        // no children, so a screen that is already filled stays as it is. If the panel has been
        // destroyed, the MissingReferenceException is logged and ignored.
        try
        {
            if (GameObject.Find("GearsPanel(Clone)").transform.Find("ScrollViewAttack").childCount == 0)
            {
                clearScrollView();
                Start();
            }
        }
        catch (MissingReferenceException ex)
        {
            Debug.Log("Gameobject already Destroyed....!");
        }
    }

    public enum GearTab
    {
        NONE,
        ATTACK,
        DEFENCE,
        SPECIAL,
        LOOT
    }
}
