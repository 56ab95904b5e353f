/*
 * Runs a property shop screen that lists properties, prices them and sends buy and sell requests.
 * Start looks up the REST caller, item factory and screen/skin parsers, sets the background, then
 * builds one PropertyBox row per purchasable property from PlayerManager's JSON. Each row is named
 * after its property code, and its buttons and amount field call back here, which find the row
 * again through its parent. A buy request is sent at once; a sell waits for a confirmation alert
 * and is sent from its callback. propertyReport then refreshes the touched row and the total
 * income label, and Update runs a gold countdown.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;
public class PropertiesControl : MonoBehaviour
{

	SkinParser skin;
	ScreenParser screen;
	JSONNode screenJson;
	public UITexture backgroundImage;
	public UITexture cellBackground;
	public UILabel cellBackgroundTitle;
	public UILabel cellBackgroundDescription;
	public UILabel cellBackgroundTitleValue;
	public UILabel timeRemaining;
	/// <summary>
	/// Resolved in Start from the object named "controller"; every buy and sell request goes
	/// through it, and propertyReport reads its apiLastError.
	/// </summary>
	RestAPICaller Rest = null; 
	SettingsParser settingsParse;
	UIItemFactory itemFactory;
	/// <summary>
	/// Code and Value hold the row code and amount last used by buyProperty or
	/// sellPropertyDialogue, so rebuilt or refreshed rows can put the same amount back into their
	/// field. Value starts at "1", so fresh rows show an amount of one.
	/// </summary>
	string Code = string.Empty;
	string Value = "1";
	/// <summary>
	/// Holds the pending sell request between sellPropertyDialogue, which fills it, and
	/// sellProperty, which sends it after the player confirms.
	/// </summary>
	Dictionary<string,string> dictTemp = new Dictionary<string, string>();
	double min = 0.0;
	double sec = 0.0;
	float fraction = 0.0f;
	float timecount = 0.0f;
	/// <summary>
	/// secondsLeft and dt drive the countdown: dt is the moment the gold timer ends. Because dt
	/// starts at the default DateTime, the first Update sees a negative span and loads the real
	/// timer.
	/// </summary>
	double secondsLeft;
	DateTime dt = new DateTime () ;

	// Use this for initialization
	void Start ()
	{
		// The lookups here and below run once; later methods rely on Rest, itemFactory, screen and
		// skin already being set.
		Rest = GameObject.Find ("controller").GetComponent<RestAPICaller> ();
		itemFactory = GameObject.Find ("_UIItemFactoryManager").gameObject.GetComponent<UIItemFactory> ();
		string profileResponse = SingeltonBase<GameManager>.Instance.profileResponse;
		JSONNode profileResponseJson = JSON.Parse (profileResponse);

		screen = GameObject.FindGameObjectWithTag ("MainController").GetComponent<ScreenParser> ();
		skin = GameObject.FindGameObjectWithTag ("MainController").GetComponent<SkinParser> ();
		screenJson = screen.parseScreen("property_scene","all_property_screen");
		
		
		// setControls runs before setControlsHeader; both clear the scroll view, and the header
		// pass builds the property rows.
		setControls(screenJson, skin);

		screenJson = screen.parseScreen ("property_screen_header");
		setControlsHeader(screenJson, skin);
		

	}


	// Update is called once per frame
	void Update ()
	{
		// While dt is still ahead, the label shows whole minutes and seconds left, e.g. 90 seconds
		// left reads 01:30. Once dt has passed, the next gold_seconds_left value is read from the
		// profile response GameManager holds at that moment, and a new end time is set that many
		// seconds from now.
		TimeSpan timeLeft = dt - DateTime.Now;
		if (timeLeft.TotalSeconds >= 0) {
			min = (secondsLeft / 60);
			sec = (secondsLeft % 60);
			timeRemaining.text = "Time Remaining: " + string.Format ("{00:00}:{1:00}", (int)timeLeft.TotalMinutes, timeLeft.Seconds);
			secondsLeft = (timeLeft.TotalSeconds);
		} else {
			JSONNode profileResponseJson = JSON.Parse(SingeltonBase<GameManager>.Instance.profileResponse);
			Debug.Log(SingeltonBase<GameManager>.Instance.profileResponse);
			// double.Parse throws if the timer field is not a plain number, which would break
			// Update on every frame.
			secondsLeft = double.Parse((string)profileResponseJson["timers"]["gold_seconds_left"]);

			dt= DateTime.Now.AddSeconds(secondsLeft);
		}
	}

	/// <summary>
	/// Hooked to a UI button; leaves this screen by switching GameManager to the main menu state.
	/// </summary>
	public void ButtonClicked ()
	{
		SingeltonBase<GameManager>.Instance.ChangeState (GameManager.GameState.MAINMENUSCREEN);
	}

	/// <summary>
	/// Clears old rows and sets the background image from the skin's "background" entry. The node
	/// argument is indexed at position 1.
	/// </summary>
	public void setControls(JSONNode propertiesNode, SkinParser skin){
		clearScrollView();
		string backgroundAtlas = (string)propertiesNode[1]["background"];
		backgroundImage.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
	}

	/// <summary>
	/// Builds the whole list. It first sums the income of every owned property into the header,
	/// then for each purchasable property it instantiates a PropertyBox under ScrollViewProperties.
	/// It matches that property against the owned list by name, fills labels and prices, places the
	/// row, and wires its buttons and amount field.
	/// </summary>
	public void setControlsHeader(JSONNode propertiesNode, SkinParser skin){
		clearScrollView();
		string propertyStats = (string)propertiesNode[1]["property_stats"];
		int InstantiatedItemCount = 0;
		int rowCount = 0;
		int amount = 0;
		float y = -20.0f;
		float x = 0f;
		int amountTemp = 0;
		string incomeUpkeepitem = "income_upkeep_item";
		string propertyShopItem = "property_shop_item";

		JSONNode all = SingeltonBase<PlayerManager>.Instance.getPropertyToBuy ();
		JSONNode ownedProperties = SingeltonBase<PlayerManager>.Instance.getOwnedProperties ();
		gameObject.transform.Find("cellBar").GetComponent<UITexture>().mainTexture = skin.getImage(incomeUpkeepitem,"background");

		

		cellBackgroundDescription.text = "Buy property with your gold to create an income ";
		skin.setLabel(cellBackgroundDescription.gameObject,incomeUpkeepitem,"description");

		for (int j = 0; j < ownedProperties.Count; j++) {
			// Each income string is parsed as float and rounded before adding, so "12.6" counts as
			// 13.
			amount = amount + Mathf.RoundToInt(float.Parse((string)ownedProperties [j] ["income"]));
		}
		cellBackgroundTitle.text = "Total Income From Property = " + amount;
		skin.setLabel (cellBackgroundTitle.gameObject, incomeUpkeepitem, "description");
		for (int i = 0; i < all.Count; i++) {
			string ownedCount = "0" ;
			double UnitCost = 0;
			double SellCost = 0;
			string Exist="false";
			GameObject nGUIWindow = NGUITools.AddChild(gameObject.transform.Find("ScrollViewProperties").gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/PropertyBox")); 
			// Every new row's amount field starts at Value, the amount last used in a buy or sell,
			// or "1" before any.
			nGUIWindow.transform.Find("propertyAmountField").GetComponent<UIInput>().value = Value;
			for (int j = 0; j < ownedProperties.Count; j++) {
				if (((string)all [i] ["name"]).CompareTo ((string)ownedProperties [j] ["name"]) == 0) {
					Exist="true";
					ownedCount = (string)ownedProperties [j] ["count"];
					string propertyAmountTemp =string.Empty;
					if(Code != string.Empty && Code == (string)all[i] ["code"]){
						nGUIWindow.transform.Find("propertyAmountField").GetComponent<UIInput>().value = Value;
						propertyAmountTemp = nGUIWindow.transform.Find("propertyAmountField").GetComponent<UIInput>().value;
					}else{
						propertyAmountTemp = nGUIWindow.transform.Find("propertyAmountField").GetComponent<UIInput>().value;
					}
					
					// Prices for an owned property depend on how many are owned and how many the
					// field asks for. With base 100, 2 owned and amount 3, buying costs unit_cost
					// ordinals 3, 4 and 5: 120+130+140 = 390. Selling refunds half of ordinals 2
					// and 1: 55+50 = 105. The sell loop stops at zero owned, so it never refunds
					// more units than are held.
					amountTemp = Mathf.RoundToInt(float.Parse( propertyAmountTemp));
					int baseCost = Mathf.RoundToInt(float.Parse((string)all [i] ["base_cost"]));
					int ownedCountTemp =  Mathf.RoundToInt(float.Parse((string)ownedProperties [j] ["count"]));
					
					for(int k = ownedCountTemp ;k <ownedCountTemp+amountTemp ;k++){
						
						UnitCost +=unit_cost(baseCost,k+1);
					}
					for(int k = ownedCountTemp ;k >0 && k>ownedCountTemp - amountTemp ;k--){
						
						SellCost +=unit_cost(baseCost,k)*0.5d;
					}
				}
			}
			
			// The row takes the property code as its name; ValueChanges, buyProperty,
			// sellPropertyDialogue and the refresh all find the row or its property through this
			// name.
			nGUIWindow.name = (string)all [i] ["code"];
			nGUIWindow.transform.Find("weaponsBg").GetComponent<UITexture>().mainTexture = skin.getImage(propertyShopItem,"icon_bg");
			nGUIWindow.transform.Find("buyButton").GetComponent<UITexture>().mainTexture = skin.getImage(propertyShopItem,"buy_image");
			nGUIWindow.transform.Find("sellButton").GetComponent<UITexture>().mainTexture = skin.getImage(propertyShopItem,"sell_image");
			nGUIWindow.transform.Find("propertyIconCover").GetComponent<UITexture>().mainTexture = skin.getImage(propertyShopItem,"icon_cover");
			nGUIWindow.transform.Find("farm").GetComponent<UILabel>().text = (string)all [i] ["name"];
			if (Exist.CompareTo ("true") == 0) {
				// Owned rows show the summed and rounded buy and sell totals. Unowned rows show
				// the raw base_cost string, and their sell label is set to "0" below because
				// ownedCount stays "0".
				nGUIWindow.transform.Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text = Math.Round(UnitCost).ToString();
				nGUIWindow.transform.Find("costLabelValue").GetComponent<UILabel>().text = Math.Round(UnitCost).ToString();
				nGUIWindow.transform.Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = Math.Round(SellCost).ToString();
				Exist="false";
			} else {

				nGUIWindow.transform.Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text = (string)all [i] ["base_cost"];
				nGUIWindow.transform.Find("costLabelValue").GetComponent<UILabel>().text = (string)all [i] ["base_cost"];

			}
			
			nGUIWindow.transform.Find("earnsLabelValue").GetComponent<UILabel>().text = (string)all [i] ["income"];
			nGUIWindow.transform.Find("ownedLabelValue").GetComponent<UILabel>().text = ownedCount;

			if(ownedCount == "0")
			{
				nGUIWindow.transform.Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text ="0";
			}

			// The image is fetched through GameManager's DownloadTexture coroutine, using the
			// property's image file name, so the picture appears after the row is already placed.
			StartCoroutine(SingeltonBase<GameManager>.Instance.DownloadTexture(nGUIWindow.transform.Find("propertyImage").GetComponent<UITexture>(), "http://cdn.example/static/gameclient/iphoneX2/properties/" +(string)all [i] ["image"] , (string)all [i] ["image"]));
			// Rows fill two per line. Items 0 and 1 sit at y -20; item 2 resets rowCount and drops
			// y by 308 to -328, where item 3 joins it; item 4 drops to -636. x alternates 0 and
			// 285 by even or odd index.
			if (rowCount < 2) {
				rowCount++;	
			} else {
				rowCount = 0;
				y = y - 308;
				rowCount  ++;
			}
			
			if (InstantiatedItemCount % 2 == 0) {
				
				x = 0.0f;
				
			} else if (InstantiatedItemCount % 2 == 1) {
				x = 285.0f;
			}
			nGUIWindow.transform.localPosition = new Vector2 (x, y);
			InstantiatedItemCount++;

			// The callbacks take no arguments; each one finds its row through NGUI's
			// UIButton.current or UIInput.current and that object's parent.
			EventDelegate.Add(nGUIWindow.transform.Find("sellButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(sellPropertyDialogue));
			EventDelegate.Add(nGUIWindow.transform.Find("buyButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(buyProperty));
			EventDelegate.Add(nGUIWindow.transform.Find("propertyAmountField").GetComponent<UIInput>().onChange, new EventDelegate.Callback(ValueChanges));
			EventDelegate.Add(nGUIWindow.transform.Find("propertyAmountField").GetComponent<UIInput>().onSubmit, new EventDelegate.Callback(ValueSubmit));
		}
	}

	void ValueSubmit(){
		try{
			int temp =  Mathf.RoundToInt(float.Parse(UIInput.current.value));
			if (temp < 1) {
			}
		}catch(System.Exception){

		}

	}

	/// <summary>
	/// Reprices one row as its amount field changes. The parent of the changed field is the row,
	/// whose name is the property code. Owned properties use the owned count from PlayerManager;
	/// unowned ones start from zero, so only the buy total grows and the sell total stays 0. An
	/// empty field returns early, so the player can clear it while typing.
	/// </summary>
	void ValueChanges(){
		string propertyCode = UIInput.current.transform.parent.gameObject.name;
		GameObject obj = UIInput.current.transform.parent.gameObject;
		JSONNode all = SingeltonBase<PlayerManager>.Instance.getPropertyToBuy ();
		JSONNode ownedProperties = SingeltonBase<PlayerManager>.Instance.getOwnedProperties ();
		List<string> ownedNames = new List<string>();
		for (int i = 0; i < ownedProperties.Count; i++) {
			ownedNames.Add(((object)ownedProperties [i] ["name"]).ToString());
		}
		for (int i = 0; i < all.Count; i++) {
			double UnitCost = 0;
			// Here the row's property is found by code, but ownership is checked by name, and the
			// owned entry is found by code again.
			if(propertyCode.CompareTo((string)all [i] ["code"]) == 0){
				if(ownedNames.Contains(((object)all [i] ["name"]).ToString())){
					for (int j = 0; j < ownedProperties.Count; j++) {
						if(propertyCode.CompareTo((string)ownedProperties[j] ["code"]) == 0){
							string inputValueTemp = obj.transform.Find("propertyAmountField").GetComponent<UIInput>().value;
							if(inputValueTemp.Equals(string.Empty)){
								return;
							}
							try{
								// Amounts are rounded to whole units in this branch. In the
								// unowned branch below they are parsed as double, so a fractional
								// amount like 2.5 runs the loop three times.
								int amountTemp = Mathf.RoundToInt(float.Parse( inputValueTemp));
								int baseCost = Mathf.RoundToInt(float.Parse((string)all [i] ["base_cost"]));  
								int ownedCountTemp =  Mathf.RoundToInt(float.Parse((string)ownedProperties [j] ["count"]));
								
								for(int k = ownedCountTemp ;k <ownedCountTemp+amountTemp ;k++){
									UnitCost +=unit_cost(baseCost,k+1);
									
								}
								
								double sellCostTemp = 0;
								for(int k = ownedCountTemp ;k >0 && k>ownedCountTemp - amountTemp ;k--){	
									
									sellCostTemp +=unit_cost(baseCost,k)*0.5d;
									
								}
								// Labels change only when the amount rounds above zero; zero or
								// negative input leaves the earlier prices on screen.
								if(Mathf.RoundToInt( float.Parse (obj.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value))>0){
									obj.transform.Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = Math.Round(sellCostTemp).ToString();
									obj.transform.Find ("buyButton").Find ("buyButtonValue").GetComponent<UILabel> ().text = Math.Round (UnitCost).ToString();
								}
							}catch(System.Exception){
								// Any parse failure, from the field or from the JSON strings, puts
								// "1" back in the field.
								obj.transform.Find("propertyAmountField").GetComponent<UIInput>().value = "1";
							}
						}
					}
				}else{
					string inputValueTemp = obj.transform.Find("propertyAmountField").GetComponent<UIInput>().value;
					
					if(inputValueTemp.Equals(string.Empty)){
						return;
					}
					
					try{
						double amountTemp = double.Parse(inputValueTemp);
						double baseCost = double.Parse((string)all [i] ["base_cost"]);  
						double SellCostTemp = 0.0;
						double ownedCountTemp =  0;
						
						// With nothing owned, the ordinals start at 1: base 50 and amount 2 give
						// 50 + 55 = 105. The sell loop cannot run because k starts at 0.
						for(double k = ownedCountTemp ;k <ownedCountTemp+amountTemp ;k++){
							
							UnitCost +=unit_cost(baseCost,k+1d);
							
						}
						
						for(double k = ownedCountTemp ;k >0 && k>ownedCountTemp - amountTemp ;k--){	
							
							SellCostTemp +=unit_cost(baseCost,k)*0.5d;
							
						}
						
						if(double.Parse (obj.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value)>0){
							obj.transform.Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = Math.Round(SellCostTemp).ToString();
							obj.transform.Find ("buyButton").Find ("buyButtonValue").GetComponent<UILabel> ().text = Math.Round (UnitCost).ToString();
						}
						
					}catch(System.Exception){
						obj.transform.Find("propertyAmountField").GetComponent<UIInput>().value = "1";
					}
				}
			}
		}
	}

	/// <summary>
	/// Price of the ordinal-th unit: base plus 10% of base for each unit before it. Ordinal 1 costs
	/// the base; base 200 at ordinal 4 costs 200 + 20×3 = 260. The 0.1f literal is a float, so
	/// results can differ from exact tenths by a tiny fraction, which Math.Round hides on the
	/// labels.
	/// </summary>
	double unit_cost(double base_cost, double ordinal) {

		return  base_cost + (base_cost* 0.1f)*(ordinal-1d);
	}
 
	/// <summary>
	/// Sends a buy request for the clicked row. Amounts below 1 are raised to 1, and the amount and
	/// row code are saved into Value and Code for the refresh. If the field does not parse, it is
	/// reset to "1" and Code and Value keep their old values.
	/// </summary>
	void buyProperty(){
		string profileResponse = SingeltonBase<GameManager>.Instance.profileResponse;
		JSONNode dataJson = SingeltonBase<PlayerManager>.Instance.getPropertyToBuy ();
		
		GameObject parentObject = UIButton.current.transform.parent.gameObject;
		Debug.Log("Property object name ...!!!    "+parentObject.name);
		string amount ;
		try{

			double tempValue = double.Parse( parentObject.transform.Find("propertyAmountField").GetComponent<UIInput>().value.ToString());

			Debug.Log("valueTemp : "+tempValue);
			if(tempValue<1){
				parentObject.transform.Find("propertyAmountField").GetComponent<UIInput>().value = "1";
			}

			amount = parentObject.transform.Find("propertyAmountField").GetComponent<UIInput>().value;


			Code = parentObject.name;
			Value =  parentObject.transform.Find("propertyAmountField").GetComponent<UIInput>().value;
		}catch(System.Exception){
			parentObject.transform.Find("propertyAmountField").GetComponent<UIInput>().value = "1";
			amount = parentObject.transform.Find("propertyAmountField").GetComponent<UIInput>().value;
		}


		JSONNode profileResponseJson = JSON.Parse(profileResponse);


		// The request carries the amount, buy flag "1" and the property name taken from the row's
		// "farm" label. The name is also stored so propertyReport knows which row to refresh.
		if (double.Parse(amount) > 0) {
			string propertyName =  parentObject.transform.Find("farm").GetComponent<UILabel>().text;
			Dictionary<string, string> dictTemp = new Dictionary<string, string>();
			dictTemp.Add ("amount", amount);
			dictTemp.Add ("buy", "1");
			dictTemp.Add ("property_name", propertyName);
						nameOfElementBoughtOrSold = propertyName;
						Debug.Log("Input field value \t\t\t\t " + amount+"  property " + propertyName);
			DelegateManager.ResponseDelegate onResponse = new DelegateManager.ResponseDelegate (propertyReport);
			Rest.callAPI (dictTemp, RestAPICaller.APIType.BUY_PROPERTY, onResponse);
		} else {
			addMessageBox("Invalid Ammount", "Please insert ammout 1 or more.");
		}

	}

	/// <summary>
	/// Set by buyProperty and sellPropertyDialogue before a request;
	/// updateBoughtOrSoldItemAndCellBar refreshes only the row whose property name equals it.
	/// </summary>
	string nameOfElementBoughtOrSold;
	/// <summary>
	/// Opens a sell confirmation only when the row's shown sell price is above zero, which rules
	/// out unowned properties. The amount is clamped between 1 and the owned count shown on the
	/// row, e.g. 7 typed with 4 owned becomes 4.
	/// </summary>
	void sellPropertyDialogue(){
		GameObject parentObject = UIButton.current.transform.parent.gameObject;
		string selllValue =  parentObject.transform.Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text;
		if (double.Parse(selllValue) > 0) { 
			JSONNode dataJson = SingeltonBase<PlayerManager>.Instance.getPropertyToBuy();
			string amount ;
			try {
				double tempValue = double.Parse (parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value.ToString ());
				if (tempValue < 1) {
					parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value = "1";
				} else if (tempValue > double.Parse (parentObject.transform.Find ("ownedLabelValue").GetComponent<UILabel> ().text)) {
					parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value = parentObject.transform.Find ("ownedLabelValue").GetComponent<UILabel> ().text;
				}
				amount = parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value;

				Code = parentObject.name;
				Value = parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value;
			} catch (System.Exception) {
				parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value = "1";
				amount = parentObject.transform.Find ("propertyAmountField").GetComponent<UIInput> ().value;
			}
			string propertyName =  parentObject.transform.Find("farm").GetComponent<UILabel>().text;
			Dictionary<string, string> dictTemp1 = new Dictionary<string, string>();
			dictTemp1.Add ("amount", amount);
			dictTemp1.Add ("buy", "0");
			dictTemp1.Add ("property_name", propertyName);
			nameOfElementBoughtOrSold = propertyName;
			// The request with buy flag "0" is kept in the field dictTemp, because the alert
			// callback receives only a response string.
			dictTemp = dictTemp1;
			DelegateManager.ResponseDelegate onResponse = new DelegateManager.ResponseDelegate (sellProperty);
			itemFactory.addAlertBox("Sell Property","Really sell "+amount+" "+propertyName+"?",onResponse);
		}else{
			parentObject.transform.Find("propertyAmountField").Find("depositLabel").GetComponent<UILabel>().text = "0";
		}
	}

	/// <summary>
	/// Confirmation callback from the alert. It ignores its argument and sends the stored request
	/// through the same BUY_PROPERTY call, where the "0" buy flag marks it as a sale.
	/// </summary>
	void sellProperty(string response){
		DelegateManager.ResponseDelegate onResponse = new DelegateManager.ResponseDelegate (propertyReport);


		Rest.callAPI (dictTemp, RestAPICaller.APIType.BUY_PROPERTY, onResponse);
	}



	/// <summary>
	/// Shared response handler for buy and sell. If Rest reports any of its three listed error
	/// values, it shows a failure box. Otherwise the response goes to PlayerManager.joinPoll before
	/// the parsers are fetched again and the touched row is refreshed from PlayerManager's data.
	/// </summary>
	public void propertyReport(string Response){
		Debug.Log ("API response from  property added  :::   " + Response);
		if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 ||
			Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 || Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3) {
			SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox ("Failed", "Unable to perform Transaction");
		} else {
			SingeltonBase<PlayerManager>.Instance.joinPoll(Response);
				screen = GameObject.FindGameObjectWithTag ("MainController").GetComponent<ScreenParser> ();
				skin = GameObject.FindGameObjectWithTag ("MainController").GetComponent<SkinParser> ();
				screenJson = screen.parseScreen ("property_screen_header");

				updateBoughtOrSoldItemAndCellBar (screenJson, skin);
		}

		
	}

	/// <summary>
	/// Updates the existing rows in place instead of rebuilding them. The total income label is
	/// summed again, and only the property named nameOfElementBoughtOrSold is repriced. Rows are
	/// found under ScrollViewProperties by code, so they must already exist from setControlsHeader.
	/// </summary>
	public void updateBoughtOrSoldItemAndCellBar(JSONNode propertiesNode, SkinParser skin){
		int InstantiatedItemCount = 0;
		int rowCount = 0;
		int amount = 0;
		float y = 28.0f;
		float x = 15.0f;
		string  PropertyCode=string.Empty;
		int amountTemp = 0;
		string incomeUpkeepitem = "income_upkeep_item";
		string propertyShopItem = "property_shop_item";
		
		JSONNode all = SingeltonBase<PlayerManager>.Instance.getPropertyToBuy ();
		JSONNode ownedProperties = SingeltonBase<PlayerManager>.Instance.getOwnedProperties ();
		Debug.Log ("Owned Properties Tab Json Data" + ownedProperties);
		cellBackgroundDescription.text = "Buy property with your gold to create an income.";

		List<string> properyNames = new List<string> ();
		for (int j = 0; j < ownedProperties.Count; j++) {
			amount = amount + Mathf.RoundToInt(float.Parse((string)ownedProperties [j] ["income"]));
			properyNames.Add(((object)ownedProperties [j] ["name"]).ToString());
		}

		cellBackgroundTitle.text = "Total Income From Property = " +amount;
		GameObject scrollView = gameObject.transform.Find("ScrollViewProperties").gameObject;
		for (int i = 0; i < all.Count; i++) {
			string ownedCount = "0" ;
			double UnitCost = 0;
			double SellCost = 0;
			double TopCost = 0.0;
			string Exist="false";
				if (((string)all [i] ["name"]).CompareTo (nameOfElementBoughtOrSold) == 0) {

					Debug.Log("Properties condition :::: " + properyNames.Contains(((object)all [i] ["name"]).ToString()));
						if (properyNames.Contains(((object)all [i] ["name"]).ToString())) {
							for (int j = 0; j < ownedProperties.Count; j++) {
						if (((string)all [i] ["name"]).CompareTo ((string)ownedProperties [j] ["name"]) == 0) {
							Debug.Log("Owned property: " + (string)ownedProperties [j]);
								PropertyCode = ((object)all [i] ["code"]).ToString ();
								Exist = "true";
								if (ownedProperties.Count > 0) {
									ownedCount = (string)ownedProperties [j] ["count"];

								} else {
									ownedCount = "0";
								}
							Debug.Log("Count Found %%%%%%%%%%%%%%%%%% "+ownedCount);

							string propertyAmountTemp =string.Empty;
							// When this property is the one last bought or sold, its field gets
							// the saved amount back, so the new prices are for that amount.
							if(Code != string.Empty && Code == (string)all[i] ["code"]){
								scrollView.transform.Find((string)all[i] ["code"]).Find("propertyAmountField").GetComponent<UIInput>().value = Value;
								propertyAmountTemp = scrollView.transform.Find((string)all[i] ["code"]).Find("propertyAmountField").GetComponent<UIInput>().value;
							}else{
								propertyAmountTemp = scrollView.transform.Find((string)all[i] ["code"]).Find("propertyAmountField").GetComponent<UIInput>().value;
							}

							amountTemp = Mathf.RoundToInt(float.Parse( propertyAmountTemp));
							int costTemp = Mathf.RoundToInt(float.Parse((string)all [i] ["base_cost"]));
							int ownedCountTemp =  Mathf.RoundToInt(float.Parse((string)ownedProperties [j] ["count"]));
							
							for(int k = ownedCountTemp ;k <ownedCountTemp+amountTemp ;k++){
								
								UnitCost +=unit_cost(costTemp,k+1);
							}
							for(int k = ownedCountTemp ;k >0 && k>ownedCountTemp - amountTemp ;k--){
								
								SellCost +=unit_cost(costTemp,k)*0.5f;
							}
							// This loop runs exactly once and gives the price of the next single
							// unit. With base 100 and 3 owned, it is unit_cost(100, 4) = 130,
							// shown in costLabelValue. setControlsHeader shows the full buy total
							// there instead.
							for(int k = ownedCountTemp ;k < ownedCountTemp+1 ;k++){
								
								TopCost += unit_cost (costTemp, k + 1f);
							}
							Debug.Log ("Property loop::  " + ((object)all [i] ["code"]).ToString()+" Property Code :: "+PropertyCode);
							scrollView.transform.Find((string)all [i] ["code"]).name = (string)all [i] ["code"];
							scrollView.transform.Find((string)all [i] ["code"]).Find("farm").GetComponent<UILabel>().text = (string)all [i] ["name"];
							if (Exist.CompareTo ("true") == 0) {
								scrollView.transform.Find((string)all [i] ["code"]).Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text = Math.Round(UnitCost).ToString();
								scrollView.transform.Find((string)all [i] ["code"]).Find("costLabelValue").GetComponent<UILabel>().text = Math.Round(TopCost).ToString(); 
								scrollView.transform.Find((string)all [i] ["code"]).Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = Math.Round(SellCost).ToString();
								Exist="false";
							} else {
								
								scrollView.transform.Find((string)all [i] ["code"]).Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text = (string)all [i] ["base_cost"];
								scrollView.transform.Find((string)all [i] ["code"]).Find("costLabelValue").GetComponent<UILabel>().text = (string)all [i] ["base_cost"];
								
							}
							scrollView.transform.Find((string)all [i] ["code"]).Find("ownedLabelValue").GetComponent<UILabel>().text = ownedCount;
							scrollView.transform.Find((string)all [i] ["code"]).Find("earnsLabelValue").GetComponent<UILabel>().text = (string)all [i] ["income"];
							if(ownedCount == "0")
							{
									scrollView.transform.Find((string)all[i] ["code"]).Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text ="0";
							}

							EventDelegate.Add(scrollView.transform.Find((string)all[i] ["code"]).Find("sellButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(sellPropertyDialogue));
							EventDelegate.Add(scrollView.transform.Find((string)all[i] ["code"]).Find("buyButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(buyProperty));
							EventDelegate.Add(scrollView.transform.Find((string)all[i] ["code"]).Find("propertyAmountField").GetComponent<UIInput>().onChange, new EventDelegate.Callback(ValueChanges));
							EventDelegate.Add(scrollView.transform.Find((string)all[i] ["code"]).Find("propertyAmountField").GetComponent<UIInput>().onSubmit, new EventDelegate.Callback(ValueSubmit));

							// Leaves the owned scan after the first name match, so a duplicate
							// owned entry is not applied twice.
							break;
						}
					}
				} else {
						// Reached when the property is no longer owned, e.g. after selling every
						// unit. Exist is still "false" here, so the row falls back to base cost
						// with a sell price of 0.
						scrollView.transform.Find((string)all [i] ["code"]).Find("ownedLabelValue").GetComponent<UILabel>().text = "0";	
						if (Exist.CompareTo ("true") == 0) {
							scrollView.transform.Find((string)all [i] ["code"]).Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text = Math.Round(UnitCost).ToString();
							scrollView.transform.Find((string)all [i] ["code"]).Find("costLabelValue").GetComponent<UILabel>().text =  Math.Round(UnitCost).ToString();
							scrollView.transform.Find((string)all [i] ["code"]).Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = Math.Round(SellCost).ToString();
							Exist="false";
							Debug.Log("Doesn't exist, false");
						} else {

							scrollView.transform.Find((string)all [i] ["code"]).Find("buyButton").Find("buyButtonValue").GetComponent<UILabel>().text = (string)all [i] ["base_cost"];
							scrollView.transform.Find((string)all [i] ["code"]).Find("costLabelValue").GetComponent<UILabel>().text = (string)all [i] ["base_cost"];
							scrollView.transform.Find((string)all [i] ["code"]).Find("sellButton").Find("sellButtonValue").GetComponent<UILabel>().text = "0";

						}
				}
					
					
				}
		}
		
		
	}

	/// <summary>
	/// Removes every row under ScrollViewProperties except a child named "cellBar", then asks Unity
	/// to unload assets nothing references any more. Unity's Destroy takes effect at the end of the
	/// frame, so childCount and the indices stay stable during the loop.
	/// </summary>
	void clearScrollView(){
		
		Transform contentpane = gameObject.transform.Find("ScrollViewProperties");
		for (int i = 0; i < contentpane.childCount; i++) {
			if(contentpane.GetChild(i).name != "cellBar"){
				Destroy (contentpane.GetChild (i).gameObject);
			}
		}
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Shows a one-button message box built by the item factory's "MessageBoxItem" template under
	/// GameRoot; its button closes it through MessageBoxCall.
	/// </summary>
	void addMessageBox(string title, string description){

		Dictionary<string, string> prop = new Dictionary<string, string>();
		prop.Add("name","MessageBoxItem");
		prop.Add("title",title);
		prop.Add("description",description);
		GameObject nGUIWindow = NGUITools.AddChild(GameObject.Find("GameRoot"), itemFactory.GetUIItem(prop)); 
		EventDelegate.Add(nGUIWindow.transform.Find("Button").GetComponent<UIButton>().onClick, new EventDelegate.Callback(MessageBoxCall));
	}

	void MessageBoxCall(){
		// Finds the box by the "(Clone)" name Unity gives instantiated copies. If several boxes
		// are open, Find returns the first match.
		Destroy (GameObject.Find("GameRoot").transform.Find("MessageBoxItem(Clone)").gameObject);
	}


	void updateData(){
	}
}
