/*
 * Fills the gear part of a profile screen with three parts: a gear-upkeep box (own profile only),
 * a four-tab bar, and a two-column grid of owned gear for the selected tab. Start loads the screen
 * layout and calls setControls. setControls positions the scroll view and container differently
 * for rival and own views, builds the tab bar and shows the Attack tab. Tab clicks go to
 * ButtonClicked, which sets gearButton (the filter addGearItem applies) and rebuilds the grid.
 * Gear data comes from the stored rival response in rival view and from PlayerManager otherwise.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;


public class ProfileGearsControl : MonoBehaviour
{

	ScreenParser screen;
	SkinParser skin;
	JSONNode screenJson;
	GameObject tabBar;
	UIItemFactory itemFactory;
	/// <summary>
	/// Filter used by addGearItem: either a code compared with each gear's battle_type, or loot to
	/// select gear whose is_loot is true; starts at the Attack tab's code.
	/// </summary>
	private String gearButton = "w";


	// Use this for initialization
	void Start()
	{
		screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
		skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();

		screenJson = new JSONNode();
		screenJson = screen.parseScreen("profile_scene", "profile_info_scene");

		setControls(screenJson, skin);
	}


	/// <summary>
	/// Builds the fixed parts of the panel and shows the Attack tab's gear. It looks up itemFactory
	/// itself, so it must run before addTabBar and addGearItem, which use that field.
	/// </summary>
	public void setControls(JSONNode createNode, SkinParser skin)
	{

		itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();

         
        var incomeUpkeepitemNodeData = new Dictionary<string, string>();

		var totalUpkeep = PlayerManager.Instance.upkeep;
		var incomeskinType = "income_upkeep_item";

		incomeUpkeepitemNodeData.Add("name", "incomeUpkeepItemBox");
		incomeUpkeepitemNodeData.Add("title", "Total Gear Upkeep = " + totalUpkeep);

		incomeUpkeepitemNodeData.Add("description", "Certain items of gear need gold to keep them working.");

		// In rival view no upkeep box is added; the scroll view and container move up and the
		// collider grows taller to use the freed space.
		if (GameManager.Instance.RivalView)
		{ 
			gameObject.transform.Find("ScrollView").localPosition = new Vector3(0, 27, 0);
			gameObject.transform.Find("Container").localPosition = new Vector3(0, -125, 0);
			gameObject.transform.Find("Container").GetComponent<BoxCollider>().size = new Vector3(726, 575, 0);
		}
		else
		{

		// Only the player's own profile gets the upkeep box, anchored to the profile panel.
		var incomeUpkeepGO = itemFactory.GetUIItem(incomeUpkeepitemNodeData);

		itemFactory.setAnchors(incomeUpkeepGO,
                                       GameObject.Find("ProfilePanel(Clone)"),
									   new Vector2(0f, 15),
									   new Vector2(1f, -15f),
									   new Vector2(0.671875f, 0f),
									   new Vector2(0.5614583f, 0f));

			NGUITools.AddChild(this.gameObject, incomeUpkeepGO);

            gameObject.transform.Find("ScrollView").localPosition = new Vector3(0, -78.5f, 0);
            gameObject.transform.Find("Container").localPosition = new Vector3(0, -170, 0);
			gameObject.transform.Find("Container").GetComponent<BoxCollider>().size = new Vector3(726, 490, 0);

		}
       
        // end of income upkeep


        addTabBar();

		addGearItem("Attack");



	}

	/// <summary>
	/// Rebuilds the grid from owned gear that passes the gearButton filter. Each match is
	/// instantiated, its image is downloaded asynchronously, and it is placed in a two-column grid.
	/// </summary>
	private void addGearItem(String cat)
	{

		clearScrollView();

		var xPadding = 300;

		var j = 0;
		var k = 0;

		float rowY = 45;
		float columnX = -140;

		JSONNode ownedGears;

		if (GameManager.Instance.RivalView)
		{
			// The stored rival profile reply is parsed again on each call.
			var rivalData = JSONNode.Parse(GameManager.Instance.RivalResponse);
			ownedGears = rivalData["rival_profile"]["gear_owned"];
		}
		else
		{
			ownedGears = PlayerManager.Instance.getOwnedGears();
		}


        Debug.Log("USer Gears :  " + ownedGears.ToString());
		for (var i = 0; i < ownedGears.Count; i++)
		{
			var type = (string)ownedGears[i]["category"];
			// is_loot is parsed whenever battle_type does not match, on any tab, so every entry
			// reaching that test needs true or false text there or bool.Parse throws.
			if ((gearButton.CompareTo((string)ownedGears[i]["battle_type"]) == 0 && gearButton != "loot") || (bool.Parse(ownedGears[i]["is_loot"]) && gearButton == "loot"))
			{
				var GearItemNodeData = new Dictionary<string, string>();

				var owned = (string)ownedGears[i]["count"];
				var upkeep = (string)ownedGears[i]["upkeep"];
				var attack = (string)ownedGears[i]["attack"];
				var defence = (string)ownedGears[i]["defense"];
				var itemname = (string)ownedGears[i]["name"];


				// --- add skintype to item

				GearItemNodeData.Add("name", "UserGear");
				GearItemNodeData.Add("skinType", "gear_shop_item");
				GearItemNodeData.Add("owned", owned);
				GearItemNodeData.Add("upkeep", upkeep);
				GearItemNodeData.Add("attack", attack);
				GearItemNodeData.Add("defence", defence);
				GearItemNodeData.Add("itemname", itemname);


				GameObject itemGo = itemFactory.GetUIItem(GearItemNodeData);

                
                float screenRes = Screen.width;

				GameObject addedItem;

				addedItem = NGUITools.AddChild(this.gameObject.transform.Find("ScrollView").gameObject, itemGo);

                // The image is fetched by coroutine and written to the item's texture when it
                // arrives; the grid is laid out without waiting for it.
                StartCoroutine(GameManager.Instance.DownloadTexture(addedItem.transform.Find("itemImage").GetComponent<UITexture>(),
                                                                        "http://assets.game.example/static/elysiumclient/iphoneX2/gear/" + ownedGears[i]["image"],
																		(string)ownedGears[i]["image"]));

                var addedItemWidget = addedItem.GetComponent<UIWidget>();

				var getPos = (Vector2)addedItem.transform.position;
				getPos.x = .1f;

				// k moves rowY down 200 on the third item and every second item after it, while
				// columnX alternates with j: items 0 and 1 sit at y 45, items 2 and 3 at -155,
				// item 4 at -355, with x at -140 then 140.
				if (k < 2)
				{

					k += 1;

				}
				else
				{

					k = 0;

					rowY -= 200;
					k += 1;
				}

				if ((j % 2) == 0)
				{
					columnX = -140;
				}
				else if ((j % 2) == 1)
				{
					columnX = 140;
				}

				addedItem.transform.localPosition = new Vector2(columnX, rowY);

				j++;
			}
		}

		// The scroll view returns to its start position after the grid is rebuilt.
		gameObject.transform.Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();

	}

	private void imageDownloaded(String done)
	{
	}

    /// <summary>
    /// Destroys every child of each UIScrollView under this object; Destroy is deferred to the end
    /// of the frame, so childCount stays fixed during the loop.
    /// </summary>
    private void clearScrollView()
    {
        UIScrollView[] scrollViews = transform.GetComponentsInChildren<UIScrollView>();

        foreach (UIScrollView scrollView in scrollViews)
        {
            for (int i = 0; i < scrollView.transform.childCount; ++i)
            {
                Destroy(scrollView.transform.GetChild(i).gameObject);
            }
        }

		Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Builds the tab bar from the titles in the gear_scene layout and anchors it to the profile
    /// panel. It adds one button per title and selects Attack. The closing lookups need children
    /// named Attack, Defense, Special and Loot, so the titles must include those four.
    /// </summary>
    void addTabBar()
	{
		JSONNode tabJson = new JSONNode();
		ScreenParser screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();

		tabJson = screen.parseScreen("gear_scene", "gear_tab_bar");

		var itemNode = new Dictionary<string, string>();
		String name = "Name";
		int height = 0;


		itemNode.Add("name", "TabBarButtons");

		var tabs = tabJson["titles"].AsArray;

		itemNode.Add("skinType", "tab_bar");
		tabBar = itemFactory.GetUIItem(itemNode);


		itemFactory.setAnchors(tabBar,
		                                GameObject.Find("ProfilePanel(Clone)"),
		                                new Vector2(0f, 0f),
		                                new Vector2(1f, 0f),
		                                new Vector2(0.7416667f, 0f),
		                                new Vector2(0.671875f, 0f));

		GameObject go = NGUITools.AddChild(this.gameObject, tabBar);


		for (int i = 0; i < tabs.Count; i++)
		{
			var tabNode = new Dictionary<string, string>();

			tabNode.Add("name", "TabBarButtonItem");
			tabNode.Add("skinType", "tab_bar");
			tabNode.Add("tabName", tabs[i]);

			GameObject itemGO = NGUITools.AddChild(go, itemFactory.GetUIItem(tabNode));

			// Each tab starts at 0.01 + i/count and spans a fixed 0.23 of the anchor width; with 4
			// tabs, the second runs from 0.26 to 0.49.
			float tabWidth = 1F / tabs.Count;
			float startPos = 0.01f + i * tabWidth;
			float endPos = startPos + 0.23f;

			// Named by its title so ButtonClicked can switch on the name and find its siblings.
			itemGO.name = tabs[i];

			itemFactory.setAnchors(itemGO,
			                       GameObject.Find("ProfilePanel(Clone)"),
			                       new Vector2(startPos, 0f),
								   new Vector2(endPos, 0f),
								   new Vector2(0.7416667f, 0f),
								   new Vector2(0.671875f, 0f));

		    EventDelegate.Add(itemGO.GetComponent<UIButton>().onClick, ButtonClicked);
		}

		GameManager.Instance.TabSelection(new GameObject[] {
				transform.Find("TabBarButtons(Clone)").Find("Attack").gameObject,
				transform.Find("TabBarButtons(Clone)").Find("Defense").gameObject,
                transform.Find("TabBarButtons(Clone)").Find("Special").gameObject,
				transform.Find("TabBarButtons(Clone)").Find("Loot").gameObject
		}, transform.Find("TabBarButtons(Clone)").Find("Attack").gameObject);

	}

	/// <summary>
	/// Highlights the clicked tab among its four siblings, clears the grid, sets gearButton for
	/// that tab and rebuilds; an unknown name leaves the grid empty.
	/// </summary>
	public void ButtonClicked()
	{

		GameManager.Instance.TabSelection(new GameObject[] {
		        UIButton.current.transform.parent.Find("Attack").gameObject,
		        UIButton.current.transform.parent.Find("Defense").gameObject,
                UIButton.current.transform.parent.Find("Special").gameObject,
				UIButton.current.transform.parent.Find("Loot").gameObject
		}, UIButton.current.gameObject);

		Debug.Log("Button Clicked\t" + UIButton.current.name);

		clearScrollView();

		switch (UIButton.current.name)
		{

			case "Attack":

                gearButton = "w";
			    addGearItem("Attack");
				break;

			case "Defense":

				gearButton = "a";
				addGearItem("Defence");

				break;

			case "Special":

                gearButton = "s";
                addGearItem("Special");

                break;
        
            case "Loot":

                gearButton = "loot";
                addGearItem("Loot");

                break;
            default:
				break;
		}

	}

}
