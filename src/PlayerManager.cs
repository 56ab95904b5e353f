using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MiniJSON;
using SimpleJSON;
using System.Text.RegularExpressions;
using UnityEngine;

public class PlayerManager : SingeltonBase<PlayerManager> {
	
	public delegate void OnPollDataUpdateHandler();                // Define the type of delegate
	public event OnPollDataUpdateHandler OnPollDataUpdate;         // Define the event

	public enum UpdateScreens{
		NONE,
		HOME_SCREEN,
		SETTING_SCREEN,
		MESSAGES_SCREEN,
		CITIZEN_SCREEN,
		QUEST_SCREEN
	}
	
	public string name;
	public Dictionary<string, string> profile;
	public JSONNode PlayerProfile;
	public Dictionary<string, string> clan;
	public JSONNode ownedProperty;
	public JSONNode propertyToBuy;
	public JSONNode ownedGear;
	public JSONNode gearToBuy;

   	public JSONNode questsToDo;
    public JSONNode questsCompleted;
	   

    public long health;
    public long goldInBank;
    public long gold;
    public long level;
    public long army_size;
    public long income;
    public long upkeep;
    public long quests_done;
    public long battles_won;
    public long battles_lost;
    public long num_attacks;
    public long num_kills;
    public long num_deaths;
    public string classType;
    public string god;
    public long attack;
    public long defense;
    public long max_intellect;
    public long max_health;
    public long max_energy;
    public long levelup_points;
    public long tribute_points;
	public JSONNode messages;
	
	public JSONNode rivalmessages;
    public JSONNode extras;
	public JSONNode rivalProfile;
	public JSONNode rivalsToFight;
	public JSONNode bounties;
	public JSONNode citizenRequests;
	public JSONNode citizenResponses;
	public JSONNode citizens;


	public ArrayList blockList;

	public JSONNode shopItems;
	public JSONNode purchasedShopItem;

	public JSONNode battleResults;

    private RestAPICaller Rest;
    private HeaderManager Header;

	private UpdateScreens currentScreen = UpdateScreens.NONE;

	private JSONNode TimerResponse;

	/// <summary>
	/// The event is raised on every call, even when the screen is unchanged.
	/// </summary>
	public void SetScreenState(UpdateScreens Screen){
		
		currentScreen = Screen;

		if (OnPollDataUpdate != null) {		// Raise the event
			OnPollDataUpdate();
		}
	}

	public UpdateScreens GetScreenState(){
		return currentScreen;
	}

	public override void Awake(){
		// This keeps the manager alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}

	// Use this for initialization
	void Start () {

		// Both objects are found by name when Start runs, and a missing one makes GetComponent
		// throw NullReferenceException.
		Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();

        Header = GameObject.Find("HeaderPanel").transform.Find("Header").GetComponent<HeaderManager>();
	}

	public void createUserProfile(String dictionary){
	}

	public void callInitailPoll(){
	}

	public void callNextPoll(){
	}

	public void pollResponse(String response){
		// Null and empty responses stop here because joinPoll calls Equals on its argument.
		if (response != null && response.Length > 0){
			joinPoll(response);
		}
	}
	
	public void joinPoll(String pollResult){
		
		if (!pollResult.Equals(string.Empty)) {
			JSONNode N = JSON.Parse (pollResult);
			
			if (N ["profile"] != null) {
				// The profile is handed over as text so that updateProfile can reparse it.
				// GameManager keeps the same text.
				updateProfile (N ["profile"].ToString ());

				SingeltonBase<GameManager>.Instance.profileResponse = N ["profile"].ToString ();
			}
			
			if (N ["extras"] != null) {
				extras = N ["extras"];
				
				string extrasText = N ["extras"].ToString ();
				if (extras ["available_quests"] != null){
					questsToDo = extras ["available_quests"];
				}
			}
			
			if (N ["messages"] != null) {
				messages = N ["messages"];
				
				Debug.Log ("Has Messages Data " + N ["messages"].ToString());
			}
			if (N ["citizens"] != null) {
				
				if (!N ["citizens"]["citizens"].Equals(citizens)){
					citizens = N ["citizens"]["citizens"];
				}
				
				// The screen event fires only when requests or responses differ in serialized text
				// from the stored copies, or when either stored copy is null. Citizens alone
				// changing does not raise it.
				if (citizenRequests == null || !N ["citizens"]["requests"].ToString().Equals(citizenRequests.ToString()) ||
				    citizenResponses == null || !N ["citizens"]["responses"].ToString().Equals(citizenResponses.ToString())){
					
					if (!N ["citizens"]["requests"].Equals(citizenRequests)){
						citizenRequests = N ["citizens"]["requests"];
					}
					if (!N ["citizens"]["responses"].Equals(citizenResponses)){
						citizenResponses = N ["citizens"]["responses"];
					}
					
					SetScreenState (UpdateScreens.CITIZEN_SCREEN);
				}
			}

		}

        // The header is refreshed on every poll, including an empty one.
        updateData();
		
	}

	public void updateProfile(string profile){
		PlayerProfile = JSON.Parse (profile);
		
		// The counters go through float with InvariantCulture so that "12.0" parses with a dot on
		// any device locale. Mathf.RoundToInt rounds halves to even, so "12.5" gives 12 and "13.5"
		// gives 14.
		health 			= Mathf.RoundToInt (float.Parse((string) PlayerProfile["health"], CultureInfo.InvariantCulture));
		// Gold values are parsed straight to long, so they must be whole-number strings. A decimal
		// point throws FormatException.
		goldInBank 		= long.Parse((string) PlayerProfile["gold_in_bank"]);
		gold 			= long.Parse((string) PlayerProfile["gold"]);
		level 			= Mathf.RoundToInt (float.Parse((string) PlayerProfile["level"], CultureInfo.InvariantCulture));
		army_size 		= Mathf.RoundToInt (float.Parse((string) PlayerProfile["army_size"], CultureInfo.InvariantCulture));
		income 			= Mathf.RoundToInt (float.Parse((string) PlayerProfile["income"], CultureInfo.InvariantCulture));
		upkeep 			= Mathf.RoundToInt (float.Parse((string) PlayerProfile["upkeep"], CultureInfo.InvariantCulture));
		quests_done 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["quests_done"], CultureInfo.InvariantCulture));
		battles_won 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["battles_won"], CultureInfo.InvariantCulture));
		battles_lost 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["battles_lost"], CultureInfo.InvariantCulture));
		num_attacks 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["num_attacks"], CultureInfo.InvariantCulture));
		num_kills 		= Mathf.RoundToInt (float.Parse((string) PlayerProfile["num_kills"], CultureInfo.InvariantCulture));
		num_deaths 		= Mathf.RoundToInt (float.Parse((string) PlayerProfile["num_deaths"], CultureInfo.InvariantCulture));
		classType 		= (string) PlayerProfile["class"];
		god 			= (string) PlayerProfile["god"];
		attack 			= Mathf.RoundToInt (float.Parse((string) PlayerProfile["attack_skill"], CultureInfo.InvariantCulture));
		defense 		= Mathf.RoundToInt (float.Parse((string) PlayerProfile["defense_skill"], CultureInfo.InvariantCulture));
		max_intellect 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["max_intellect"], CultureInfo.InvariantCulture));
		max_health 		= Mathf.RoundToInt (float.Parse((string) PlayerProfile["max_health"], CultureInfo.InvariantCulture));
		max_energy 		= Mathf.RoundToInt (float.Parse((string) PlayerProfile["max_energy"], CultureInfo.InvariantCulture));
		levelup_points 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["levelup_points"], CultureInfo.InvariantCulture));
		tribute_points 	= Mathf.RoundToInt (float.Parse((string) PlayerProfile["tribute_points"], CultureInfo.InvariantCulture));
	}

    public void evalData(string response)
    {
		if (response.Equals(string.Empty) && response.Length < 1)
            return;
		
		// The header is refreshed before the timers are read from the response.
		SingeltonBase<GameManager>.Instance.profileResponse = response;
		
		updateData();
		
		JSONNode N = JSON.Parse (response);
		
		TimerResponse = N["timers"];
		
    }
	
	/// <summary>
	/// The four getters below need extras to have been set by joinPoll or finishQuest first.
	/// </summary>
	public JSONNode getOwnedGears(){
		
		return extras ["gear_owned"];
	}
	
	public JSONNode getOwnedProperties(){
		
		return extras ["property_owned"];
	}
	
	public JSONNode getPropertyToBuy(){
		
		return extras ["property_to_purchase"];
	}
	
	public JSONNode getGears(){
		
		return extras ["gear_to_purchase"];
	}
	
	public void finishBountyList(JSONNode result){

		bounties = result["bounty_list"];
    }

    public void finishQuest(JSONNode response)
    {
		// Only the stored profile text changes here. The numeric fields keep their values until
		// updateProfile runs again.
		SingeltonBase<GameManager>.Instance.profileResponse = response["profile"].ToString ();
		
		extras = response["extras"];
		
		updateData();
    }

	public void setPlayerProfile(JSONNode response){

		SingeltonBase<GameManager>.Instance.profileResponse = response["profile"].ToString ();
	}


	/// <summary>
	/// This returns null when no category id matches. Ids are read with int.Parse, so a non-numeric
	/// id throws FormatException.
	/// </summary>
	public JSONNode getMessagesOfCategory(JSONNode messagesDict, int category){
		
		for (int i = 0; i < messagesDict ["categories"].Count; i++) {
			if(category == int.Parse(messagesDict ["categories"][i]["id"])){
				return messagesDict ["categories"][i]["messages"];
			}
		}
		
		return null;
	}
	public JSONNode getMessagesOfPrivateCategory(JSONNode messagesDict, int category){
		
		for (int i = 0; i < messagesDict ["categories"].Count; i++) {
			if(category == int.Parse(messagesDict ["categories"][i]["id"])){
				return messagesDict ["categories"][i]["new_messages"];
			}
		}
		
		return null;
	}

	
	public string getTotalCountOfMessagesOfCategory(JSONNode messagesDict, int category){
		
		for (int i = 0; i < messagesDict ["categories"].Count; i++) {
			if(category == int.Parse(messagesDict ["categories"][i]["id"])){
				// Category 4 reports new_total instead of total.
				if(category != 4){
					return messagesDict ["categories"][i]["total"];
				}
				else{
					return messagesDict ["categories"][i]["new_total"];
				}
			}
		}
		
		return null;
	}
	/// <summary>
	/// Only category 4 gets an answer, and any other id returns null.
	/// </summary>
	public string getTotalCountOfMessagesOfPrivateCategory(JSONNode messagesDict, int category){
		
		for (int i = 0; i < messagesDict ["categories"].Count; i++) {
		
			if(messagesDict ["categories"][i]["id"].AsInt == 4){
				if(category == int.Parse(messagesDict ["categories"][i]["id"])){
					return messagesDict ["categories"][i]["new_total"];
				}
			}
		}
		
		return null;
	}
	/// <summary>
	/// Category 4 reads new_unread, and the others read unread.
	/// </summary>
	public string getTotalUnreadOfMessagesOfCategory(JSONNode messagesDict, int category){
		
		for (int i = 0; i < messagesDict ["categories"].Count; i++) {
			
			if(messagesDict ["categories"][i]["id"].AsInt != 4){
				
				if(category == int.Parse(messagesDict ["categories"][i]["id"])){
					return messagesDict ["categories"][i]["unread"];
				}
			}
			else{
				
				if(category == int.Parse(messagesDict ["categories"][i]["id"])){
					return messagesDict ["categories"][i]["new_unread"];
				}
			}
		}
		
		return null;
	}

	public void deleteCategoryMessage(int categoryID, int messageID){

		for (int i = 0; i < messages ["categories"].Count; i++) {
			
			if(categoryID == int.Parse(messages["categories"][i]["id"])){
				
				if(categoryID != 4){
					
					for (int j = 0; j < messages["categories"][i]["messages"].Count; j++) {
						
						if(messageID == int.Parse(messages["categories"][i]["messages"][j]["id"])){
							
							// The unread counter drops only when the removed message was unread,
							// while the total always drops by one.
							if(bool.Parse(messages["categories"][i]["messages"][j]["unread"])){
								messages["categories"][i]["unread"] = new JSONData(int.Parse(messages["categories"][i]["unread"]) - 1);
							}
							
							Debug.Log("Messages count " + messages["categories"][i]["messages"].Count + 
							          " Message id  :: " + j + 
							          "  Message id  			" + messages["categories"][i]["messages"][j]["id"] +
							          "   Message id ::: " + messageID);
							
							messages ["categories"][i]["messages"].Remove(j);
							messages["categories"][i]["total"] = new JSONData(int.Parse (messages["categories"][i]["total"]) - 1);
						}
					}
				}
				else{
					
					for (int j = 0; j < messages["categories"][i]["new_messages"].Count; j++) {
						
						if(messageID == int.Parse(messages["categories"][i]["new_messages"][j]["id"])){
							
							if(bool.Parse(messages["categories"][i]["new_messages"][j]["unread"])){
								messages["categories"][i]["new_unread"] = new JSONData(int.Parse(messages["categories"][i]["new_unread"]) - 1);
							}
							
							messages ["categories"][i]["new_messages"].Remove(j);
							messages["categories"][i]["new_total"] = new JSONData(int.Parse (messages["categories"][i]["new_total"]) - 1);
						}
					}
				}
			}
		}
		
	}

	public void deleteCategory(int categoryID){
		
		for (int i = 0; i < messages ["categories"].Count; i++) {
			
			if(categoryID == int.Parse(messages["categories"][i]["id"])){
				
				if(categoryID != 4){

					messages["categories"][i]["unread"] = new JSONData(0);
					
					
					// Clearing replaces the list with a fresh empty array and zeroes both
					// counters.
					messages["categories"][i]["messages"] = new JSONArray();
					messages["categories"][i]["total"] = new JSONData(0);
				}
				else{
					messages["categories"][i]["new_unread"] = new JSONData(0);
					
					Debug.Log("Category 4 deleted s 					Total messages : " + messages["categories"][i]["messages"].Count);
					messages["categories"][i]["new_messages"] = new JSONArray();
					
					messages["categories"][i]["new_total"] = new JSONData(0);
				}
			}
		}
	}
	
	public void readCategoryMessage(int categoryID, int messageID){
		// Category 4 keeps its list and counter under new_messages and new_unread, and every other
		// category uses messages and unread.
		string list = categoryID != 4 ? "messages" : "new_messages";
		string unread = categoryID != 4 ? "unread" : "new_unread";
		
		for (int i = 0; i < messages ["categories"].Count; i++) {
			
			if(categoryID == int.Parse(messages["categories"][i]["id"])){
				
				for (int j = 0; j < messages["categories"][i][list].Count; j++) {
					
					// Only messages still marked unread are changed, so reading the same message
					// twice decrements the counter once.
					if(messageID == int.Parse(messages["categories"][i][list][j]["id"]) && bool.Parse(messages["categories"][i][list][j]["unread"])){
						
						messages["categories"][i][list][j]["unread"] = new JSONData(false);
						messages["categories"][i][unread] = new JSONData(int.Parse(messages["categories"][i][unread]) - 1);
					}
				}
			}
		}
		
	}

	public void readCategory(int categoryID){
		
		for (int i = 0; i < messages ["categories"].Count; i++) {
			
			if(categoryID == int.Parse(messages["categories"][i]["id"])){
				
				if(categoryID != 4){
					
					messages["categories"][i]["unread"] = new JSONData(0);
					
					for (int j = 0; j < messages["categories"][i]["messages"].Count; j++) {
						
						messages["categories"][i]["messages"][j]["unread"] = new JSONData(false);
					}
				}
				else{
					messages["categories"][i]["new_unread"] = new JSONData(0);

					Debug.Log("Unread Cat Count : " + messages["categories"][i]["unread"]);

					for (int j = 0; j < messages["categories"][i]["new_messages"].Count; j++) {
						
						messages["categories"][i]["new_messages"][j]["unread"] = new JSONData(false);
					}
				}
			}
		}
	}


	public Dictionary<string, string> getCategoryIdLimites(JSONNode messagesDict){
		
		JSONArray newMsgArray = new JSONArray ();
		Dictionary<string, string> catIdLimit = new Dictionary<string, string> ();
		
		Debug.Log ("getmore		" + messagesDict);
		if (messagesDict ["categories"].Count > 0) {
			
			for (int i = 0; i < messagesDict ["categories"].Count; i++) {
				
				// The list here is chosen by the category name "Private Messages", not by id 4 as
				// elsewhere in this class.
				if (messagesDict ["categories"][i] [string.Equals(messagesDict ["categories"][i] ["name"], "Private Messages") ? "new_messages" : "messages"].Count > 0) {
				
					int lastMessageId;
					
					if(string.Equals(messagesDict ["categories"][i] ["name"], "Private Messages")){
						lastMessageId = int.Parse (messagesDict ["categories"][i] ["new_messages"] [messagesDict ["categories"][i] ["new_messages"].Count - 1] ["id"]);
					}
					else{
						lastMessageId = int.Parse (messagesDict ["categories"][i] ["messages"] [messagesDict ["categories"][i] ["messages"].Count - 1] ["id"]);
					}
					
					Dictionary<string, string> dict = new Dictionary<string, string> ();
					dict.Add ("first_id_limit", "-1");
					dict.Add ("last_id_limit", lastMessageId.ToString ());
					
					string json = Json.Serialize (dict);
					
					// Each non-empty category maps its id to JSON such as
					// {"first_id_limit":"-1","last_id_limit":"57"}, where 57 is the id of the last
					// message in its list. Empty categories get no entry. A repeated category id
					// makes Dictionary.Add throw ArgumentException.
					catIdLimit.Add (messagesDict ["categories"][i] ["id"], json);
				}
			}
		}
		
		return catIdLimit;
	}
    public void updateData() {
        Header.updateData();
    }

	public void buyShopItem(string itemName){
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("name", itemName);
		
		DelegateManager.ResponseDelegate response = new DelegateManager.ResponseDelegate(finishBuyShopItem);
		Rest.callAPI (param, RestAPICaller.APIType.BUY_SHOP_ITEM, response);
	}
	private void finishBuyShopItem(string response){
		
		purchasedShopItem = JSON.Parse (response);
		
		NotificationCenter.DefaultCenter.PostNotification (this, SingeltonBase<Constants>.Instance.GAME_PLAYER_SHOP_ITEM_PURCHASED);
	}

	public void iTunesPurchased(string receipt){

        SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox("Receipt of Item Purchased", receipt);

		Dictionary<string, string> param = new Dictionary<string, string> ();

		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict.Add ("orderId",  "12999763169054705758.1371079406387615");
		dict.Add ("packageName",  "com.galrevel.elysium");
		dict.Add ("productId", "com.galrevel.elysium.elysiumtributecoins10");
		dict.Add ("purchaseTime", "1345678900000");
		dict.Add ("purchaseState", "0");
		dict.Add ("developerPayload", "12999763169054705758.1371079406387615");
		dict.Add ("purchaseToken", receipt);
		string json = Rest.FromDictionaryToJson (dict);
		param.Add ("receipt", json);
		param.Add ("client", "\"google\"");
		
		DelegateManager.ResponseDelegate response = new DelegateManager.ResponseDelegate (finishItunesPurchase);
		Dictionary<string, string> jsonDict = Rest.FromJsonToDictionary (Rest.FromDictionaryToJsonQuotes (param));
		Rest.callAPI (param, RestAPICaller.APIType.UNITY_PURCHASE, response);
		
	}

	private void finishItunesPurchase(string response){

		// These three error codes show the failure box, and any other outcome returns to the main
		// menu.
		if (Rest.apiLastError == RestAPICaller.APIERROR.ERROR_1 ||
		    Rest.apiLastError == RestAPICaller.APIERROR.ERROR_2 ||
		    Rest.apiLastError == RestAPICaller.APIERROR.ERROR_3) {
            SingeltonBase<MainManager>.Instance.itemFactory.addMessageBox("Failed", "Unable to purchase Item");
		} else {
			SingeltonBase<GameManager>.Instance.ChangeState (GameManager.GameState.MAINMENUSCREEN);
		}
	}

	private void finishItunesPurchaseApiCall(string response){
	}

	
	
	
	public String EncodeNonAsciiCharacters(string value, bool isInput = false) {

		if (value == null) {
			return string.Empty;
		}

		if (value.Equals (string.Empty)) {
			return value;
		}


		StringBuilder sb = new StringBuilder ();
		foreach (char c in value) {
			if (c > 127) {
				string encodedValue = string.Empty;

				if (isInput){
					encodedValue = "U+" + ((int)c).ToString("x4");
				}
				else{
					encodedValue = "\\u" + ((int)c).ToString("x4");
				}
				
				sb.Append (encodedValue);
			} else {
				sb.Append (c);
			}
		}

		return sb.ToString ();
	}

	public string DecodeEncodedNonAsciiCharacters(string value, bool isInput = false) {

		if (!isInput) {
			return Regex.Replace (
			value,
			@"\\u(?<Value>[a-fA-F0-9]{4})",
			m => {
				return ((char)int.Parse (m.Groups ["Value"].Value, System.Globalization.NumberStyles.HexNumber)).ToString ();
			});
		}

		return Regex.Replace (
		value,
		@"U\+(?<Value>[a-fA-F0-9]{4})",
		m => {
			return ((char)int.Parse (m.Groups ["Value"].Value, System.Globalization.NumberStyles.HexNumber)).ToString ();
		});
	}

	public void getShopItems(){

		DelegateManager.ResponseDelegate response = new DelegateManager.ResponseDelegate(finishGetShopItems);
		
		Dictionary<string, string> param = new Dictionary<string, string> ();
		Rest.callAPI (param, RestAPICaller.APIType.SHOP_ITEMS, response);

	}

	private void finishGetShopItems(string response){

		JSONNode N = JSON.Parse (response);
		// Only the shop_items subtree is kept, and listeners are notified afterwards.
		N = N ["shop_items"];

		SingeltonBase<PlayerManager>.Instance.shopItems = N;

		NotificationCenter.DefaultCenter.PostNotification (this, SingeltonBase<Constants>.Instance.GAME_PLAYER_SHOP_ITEMS_CHANGED);
	}

	/// <summary>
	/// The order matters. convertCodeIntoEmojiText receives the text with its non-ASCII characters
	/// already escaped, and the decode step then turns any remaining backslash-u escapes back into
	/// characters. U+ escapes are not decoded here because isInput is left false.
	/// </summary>
	public String SetEmojiInInput(String text){
		
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict.Add ("text", text);
		string json = Json.Serialize (dict);
		JSONNode node = JSON.Parse (json);
		string encodedText = SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters (node ["text"]);
		encodedText = SingeltonBase<EmojiDictionary>.Instance.convertCodeIntoEmojiText (encodedText);
		encodedText = SingeltonBase<PlayerManager>.Instance.DecodeEncodedNonAsciiCharacters (encodedText);
		return encodedText;
	}
}
