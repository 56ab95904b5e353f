/*
 * Builds a scrollable list of battle-record messages for the player's own profile or, in rival
 * view, a rival's, and handles taps on it. Start picks the message set from PlayerManager, narrows
 * it to the battle category and calls addBattles. addBattles rebuilds the list rows and adds a
 * get-more row when fewer messages are held than the reported total. Tapping a row opens a detail
 * panel whose buttons close it, copy the body, or start an attack through the REST caller. Tapping
 * a sender button chains three requests (rival profile, rival messages, block list) before
 * switching to the profile screen. battleReports is the shared state: responseReceived appends
 * newly fetched messages to it and rebuilds the list.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfileBattlesControl : MonoBehaviour
{
    public GameObject scrollView;
    /// <summary>
    /// Body of the message most recently opened in the detail panel; being static, it is shared by
    /// every instance and read by CopeMsgToClipboard.
    /// </summary>
    public static string copiedMsgText;

    private int downloadedMessages;
    private int totalMessages;
    private int boxHeight;
    /// <summary>
    /// Battle-category messages shown in the list; rows are matched back to entries by id, which is
    /// also the row object's name.
    /// </summary>
    private JSONNode battleReports;
    private RestAPICaller Rest;
    /// <summary>
    /// Server-reported total for the battle category, compared with battleReports.Count to decide
    /// whether a get-more row is needed.
    /// </summary>
    private long totalBattleMsgs;
    private int readMessageID;
    private UIItemFactory itemFactory;
    private HeaderManager Header;
    private SettingsParser settingsParser;
    /// <summary>
    /// army_code of the message open in the detail panel; AttackClicked sends it as the rival and
    /// does nothing while it is still null.
    /// </summary>
    private string armyCodeForDetailedMsg;
    public GameObject Messages;

    void Start()
    {
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
        Header = GameObject.Find("HeaderPanel").transform.Find("Header").GetComponent<HeaderManager>();
        settingsParser = GameObject.FindGameObjectWithTag("MainController").GetComponent<SettingsParser>();
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        // The total is read from the full message set, before battleReports is narrowed to the
        // battle category below.
        if (GameManager.Instance.RivalView)
        {
            battleReports = PlayerManager.Instance.rivalmessages;
            // long.Parse throws if the returned count is not a plain integer string, which stops
            // Start before the list is built.
            totalBattleMsgs = long.Parse(PlayerManager.Instance.getTotalCountOfMessagesOfCategory(battleReports, Constants.Instance.CATEGORY_ID_BATTLE_PERM_RECORD));
        }
        else
        {
            battleReports = PlayerManager.Instance.messages;
            totalBattleMsgs = long.Parse(PlayerManager.Instance.getTotalCountOfMessagesOfCategory(battleReports, Constants.Instance.CATEGORY_ID_BATTLE_PERM_RECORD));
        }
        battleReports = PlayerManager.Instance.getMessagesOfCategory(battleReports, Constants.Instance.CATEGORY_ID_BATTLE_PERM_RECORD);
        Debug.Log("Battles user ::: " + PlayerManager.Instance.messages.ToString());
        addBattles();

    }

    /// <summary>
    /// Rebuilds the list from battleReports: clears the scroll view, stacks one row per message
    /// downward, then adds a get-more row if the server holds more. Called from Start and after
    /// each get-more response.
    /// </summary>
    void addBattles()
    {
     

        // With no messages the method returns before clearing, so rows from an earlier build stay
        // in place.
        if (battleReports.Count == 0) // no messages
        {
            return;
        }

        SingeltonBase<MainManager>.Instance.itemFactory.removeAllChildren(this.gameObject.transform.Find("ScrollView").gameObject);
        
        Debug.Log("Battle Performed Messages : " + battleReports.ToString());

        for (int i = 0; i < battleReports.Count; i++)
        {
            var createNode = new Dictionary<string,string>();
            createNode.Add("name", "BattleMessageItem");

            createNode.Add("body", battleReports[i]["body"]);

            createNode.Add("sender", battleReports[i]["sender"]);
            createNode.Add("date",  battleReports[i]["date"]);
            createNode.Add("subject", battleReports[i]["subject"]);

            // The item factory's template for the dictionary's name is instantiated under the
            // ScrollView child.
            var msgBoxObj = NGUITools.AddChild(this.gameObject.transform.Find("ScrollView").gameObject, SingeltonBase<MainManager>.Instance.itemFactory.GetUIItem(createNode));

            // on click to display full message
            EventDelegate.Add(msgBoxObj.transform.Find("profileBtn").GetComponent<UIButton>().onClick, getRivalProfile);

            // Both the sender button and the whole row get click handlers; each handler finds its
            // data through the clicked object's name, set just below.
            EventDelegate.Add(msgBoxObj.GetComponent<UIButton>().onClick, ShowFullMessage);

            // The row is named after the message id so ShowFullMessage can find the entry from
            // UIButton.current.
            msgBoxObj.name = battleReports[i]["id"];

            var senderName = PlayerManager.Instance.EncodeNonAsciiCharacters(battleReports[i]["sender"], false);

            // The profile button is renamed to the encoded sender name, which getRivalProfile
            // sends as the rival parameter.
            msgBoxObj.transform.Find("profileBtn").name = senderName;

            // Rows stack downward from y = 160 by the row texture height; with height 100, the
            // third row (i = 2) sits at 160 - 200 = -40.
            msgBoxObj.transform.localPosition = new Vector2(0, 160 - (msgBoxObj.GetComponent<UITexture>().height) * (i));

            // The last row's height is the single row height used below to place the get-more row.
            boxHeight = msgBoxObj.GetComponent<UITexture>().height;
        }

        var node = new Dictionary<string, string>();
        node.Add("name", "MessagesGetMoreItem");
        node.Add("downloaded", battleReports.Count.ToString());
        node.Add("total", totalBattleMsgs.ToString());

        // Once the held count reaches the server total, no get-more row is added.
        if (battleReports.Count >= totalBattleMsgs)
        {
            return;
        }

        var msgsDownloadedBox = NGUITools.AddChild(this.gameObject.transform.Find("ScrollView").gameObject, SingeltonBase<MainManager>.Instance.itemFactory.GetUIItem(node));
        EventDelegate.Add(msgsDownloadedBox.transform.Find("getMoreBtn").gameObject.GetComponent<UIButton>().onClick, GetMoreClicked);
        // Placed one row below the last message: with 3 rows of height 100 it lands at 160 - 300 =
        // -140.
        msgsDownloadedBox.transform.localPosition = new Vector2(0, 160 - (boxHeight) * battleReports.Count);

    }

    /// <summary>
    /// Opens the detail panel for the tapped row. It hides the sibling buttons and the list,
    /// instantiates MessageDisplayItem and fills it from the matching battleReports entry. It then
    /// wires the Done, attack and copy buttons and marks the entry read locally.
    /// </summary>
    void ShowFullMessage()
    {
        // A buttons object two levels up is hidden while the panel is open and shown again by
        // HideFullMessage; if it is absent, the step is skipped.
        var buttonObjects = transform.parent.parent.Find("buttons");

        if (buttonObjects != null)
        {
            buttonObjects.gameObject.SetActive(false);
        }

        // The tapped row's name holds the message id set in addBattles.
        String messageID = UIButton.current.gameObject.name;

        for (int i = 0; i < battleReports.Count; i++)
        {
            if (messageID.Equals(battleReports[i]["id"]))
            {
                var messageObj = transform.Find("MessageDisplayItem(Clone)");

                // If a detail panel already exists the method returns at once, so the second loop
                // below does not run and the entry keeps its unread flag.
                if (messageObj != null)
                {
                    return;
                }

                Debug.Log("Yes found the army code details : +_+_+"+ battleReports[i]["army_code"]);
                // Kept for AttackClicked, which sends it as the rival to attack.
                armyCodeForDetailedMsg = battleReports[i]["army_code"];

              

                Debug.Log(battleReports[i]);
                // The list is hidden rather than destroyed, so HideFullMessage can show it again
                // unchanged.
                transform.Find("ScrollView").gameObject.SetActive(false);

                var messageOpenUp = NGUITools.AddChild(this.gameObject, (GameObject)Resources.Load("Prefabs/UIItemControls/MessageDisplayItem"));

                messageOpenUp.transform.Find("MessageBg").GetComponent<UITexture>().mainTexture
                     = SingeltonBase<MainManager>.Instance.skin.getImageByName("messages_bg");
                messageOpenUp.transform.Find("Donebtn").GetComponent<UITexture>().mainTexture
                     = SingeltonBase<MainManager>.Instance.skin.getImageByName("Done");

                messageOpenUp.transform.Find("attackBack").gameObject.SetActive(true);
                
                messageOpenUp.transform.Find("SenderLbl").GetComponent<UILabel>().text = battleReports[i]["sender"];
                messageOpenUp.transform.Find("SubjectLbl").GetComponent<UILabel>().text = battleReports[i]["subject"];
                messageOpenUp.transform.Find("ScrollView").Find("Message").GetComponent<UILabel>().text = battleReports[i]["body"];
         
                messageOpenUp.transform.Find("copyMessage").GetComponent<UITexture>().mainTexture
                    = SingeltonBase<MainManager>.Instance.skin.getImageByName("tab");

                EventDelegate.Add(messageOpenUp.transform.Find("Donebtn").GetComponent<UIButton>().onClick, HideFullMessage);
                EventDelegate.Add(messageOpenUp.transform.Find("attackBack").GetComponent<UIButton>().onClick, AttackClicked);
                 EventDelegate.Add(messageOpenUp.transform.Find("copyMessage").GetComponent<UIButton>().onClick, CopeMsgToClipboard);

                // The raw body is stored for copying, before the emoji conversion applied to the
                // displayed text.
                copiedMsgText = (string)battleReports[i]["body"];

                // The body is encoded, its codes are turned into emoji text, then it is decoded
                // back, and the result goes to the TextMeshPro label.
                var message = PlayerManager.Instance.EncodeNonAsciiCharacters(battleReports[i]["body"], false);
                message = EmojiDictionary.Instance.convertCodeIntoEmojiText(message);
                message = PlayerManager.Instance.DecodeEncodedNonAsciiCharacters(message, false);
                messageOpenUp.transform.Find("ScrollView").transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text = message + "";

                messageOpenUp.transform.Find("ScrollView").transform.Find("Text").gameObject.SetActive(true);

                Dictionary<string, string> data = new Dictionary<string, string>();
                // int.Parse throws if the id is not an integer string.
                readMessageID = int.Parse(battleReports[i]["id"]);

                // bool.Parse accepts only true or false text, in any case; other values throw.
                if (bool.Parse(battleReports[i]["unread"]))
                {
                    data.Add("message_id", battleReports[i]["id"]);
                    data.Add("action", "mark_read");
                }
            }
        }

        // A second pass sets unread to false on every entry with the tapped id, so the local copy
        // shows the message as read.
        for (int i = 0; i < battleReports.Count; i++)
        {
            if (messageID.Equals(battleReports[i]["id"]))
            {
                battleReports[i]["unread"] = new JSONData(bool.Parse("false"));
            }
        }
    }

    /// <summary>
    /// Sends a rival transaction for the army code of the open message, with bounty set to false;
    /// if no message has been opened, nothing is sent.
    /// </summary>
    private void AttackClicked()
    {
   
        string userCodeBeingAttack = armyCodeForDetailedMsg;
        Debug.Log("NAME OF USER ATTACKED  :  " + userCodeBeingAttack);
        if (userCodeBeingAttack != null)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("attacking_for_bounty", "false");
            data.Add("rival", userCodeBeingAttack);
   
            Rest.callAPI(data, RestAPICaller.APIType.TRANSACT_RIVALS, attackResponse);
        }
    }

    /// <summary>
    /// Handles the attack reply: an empty reply shows a failure box and stops. Otherwise the poll
    /// data and header are refreshed, and either the server's error_message is shown or the battle
    /// results are stored and shown. In both of those cases the bounty list and profile are then
    /// updated from the same reply.
    /// </summary>
    void attackResponse(string response)
    {
        Debug.Log("RESPONSE " + response);
        // The flag is set before the empty check, so it is set even when the reply is empty.
        SingeltonBase<GameManager>.Instance.BattleScreenProfilePanel = true;

        if (string.IsNullOrEmpty(response))
        {
            itemFactory.addMessageBox(settingsParser.getString("rival_transaction_failed"), settingsParser.getString("rival_transaction_failed_message_1"));
            return;
        }

        var results = JSONNode.Parse(response);
        Debug.Log("Attack Response : " + results.ToString());

        PlayerManager.Instance.joinPoll(response);

        Header.updateData();

        string errorMessage = results["error_message"];

        // A null error string is treated as success.
        if (errorMessage != null)
        {

            itemFactory.addMessageBox(settingsParser.getString("rival_transaction_failed"), errorMessage);
        }
        else
        {
            PlayerManager.Instance.battleResults = results["battle_results"];
            Debug.Log("Name of Game Object : " + gameObject.name);
            // Needs a BattleResultsControl on this same GameObject to show the stored results.
            gameObject.GetComponent<BattleResultsControl>().showBattleResults();
        }

        PlayerManager.Instance.finishBountyList(results);

        PlayerManager.Instance.setPlayerProfile(results);
    }

    /// <summary>
    /// Shows a confirmation box and puts copiedMsgText, the raw body of the open message, on the
    /// clipboard.
    /// </summary>
    private void CopeMsgToClipboard() {
        var message = UIButton.current.gameObject.transform.parent.Find("ScrollView").Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text;
        itemFactory.addMessageBox("Copy Message", "Message copied to clipboard.");
       
        ClipboardHelper.clipBoard = copiedMsgText;
        Debug.Log("Unity url copied "+ClipboardHelper.clipBoard);
        Debug.Log("Clipboard copied "+ClipboardHelper.clipBoard);
        
    
    }

    /// <summary>
    /// Closes the detail panel: restores the buttons and list, destroys the panel and unloads
    /// assets no longer referenced.
    /// </summary>
    void HideFullMessage()
    {
        var buttonObjects = transform.parent.parent.Find("buttons");

        if (buttonObjects != null)
        {
            buttonObjects.gameObject.SetActive(true);
        }

        transform.Find("ScrollView").gameObject.SetActive(true);
        // UIButton.current is the Done button, so its parent is the panel created by
        // ShowFullMessage.
        Destroy(UIButton.current.transform.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }

   /// <summary>
   /// Requests the profile of the sender whose name was stored on the tapped profile button; the
   /// reply starts the chain that ends on the profile screen.
   /// </summary>
   void getRivalProfile()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("rival", UIButton.current.name);

        Rest.callAPI(data, RestAPICaller.APIType.RIVAL_PROFILE_DATA, rivalsProfileResponse);
    }

   void rivalsProfileResponse( string response)
   {
       
        // An empty reply ends the chain with nothing shown.
        if (response == string.Empty)
        {
            return;
        }

        // The rival reply and the RivalView flag are stored so the profile screen opened at the
        // end of the chain shows the rival.
        GameManager.Instance.RivalResponse = response;
        GameManager.Instance.RivalView = true;

        var node = JSONNode.Parse(response);

        var data = new Dictionary<string, string>();
        // The rival's name is encoded the same way as sender names before being sent.
        data.Add("player", PlayerManager.Instance.EncodeNonAsciiCharacters(node["rival_profile"]["name"], false));

        Rest.callAPI(data, RestAPICaller.APIType.RIVAL_MESSAGES, messageResponse);
   }
    
   /// <summary>
   /// Stores the rival's messages, which Start reads in rival view, then requests the block list.
   /// </summary>
   void messageResponse(string response)
   {
        if (response != null && response != string.Empty)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            PlayerManager.Instance.rivalmessages = JSONNode.Parse(response);

			Rest.callAPI (data, RestAPICaller.APIType.GET_BLOCK_LIST, BlockedUserData);
          
        }
   }

    /// <summary>
    /// Last step of the chain: stores the block list and switches the game state to the profile
    /// screen.
    /// </summary>
    void BlockedUserData(string response)
    {
        if (response != null && response != string.Empty)
        {

            GameManager.Instance.BlockedUserList = response;
            GameManager.Instance.ChangeState(GameManager.GameState.PROFILESCREEN);
        }
    }

    /// <summary>
    /// Requests more messages with an empty parameter set; the reply goes to responseReceived.
    /// </summary>
    void GetMoreClicked()
    {
        var data = new Dictionary<string, string>();
        SingeltonBase<MainManager>.Instance.Rest.callAPI(data, RestAPICaller.APIType.GETMOREMESSAGES, this.responseReceived);
    }

    /// <summary>
    /// Merges fetched messages into battleReports. It filters the reply to the battle category and
    /// joins existing and new entries into one JSON array text. It parses that text, drops entries
    /// whose id already exists in battleReports, appends the rest and rebuilds the list.
    /// </summary>
    private void responseReceived(string res)
    {

        var battles = JSONNode.Parse(res);
        battles = PlayerManager.Instance.getMessagesOfCategory(battles, Constants.Instance.CATEGORY_ID_BATTLE_PERM_RECORD);

        var test2 = battleReports.ToString() + battles.ToString();

        String newMsgs = string.Empty;

        var messageLength = battles.Count + battleReports.Count;
        for (int i = 0; i < messageLength; i++)
        {
            // The first battleReports.Count indexes take existing entries; the rest take new ones
            // offset by that count.
            if (i < battleReports.Count)
            {
                newMsgs += battleReports[i].ToString();
            }
            else
            {
                newMsgs += battles[i - battleReports.Count].ToString();
            }

        }

        newMsgs = "[" + newMsgs + "]";


        var newReports = JSONNode.Parse(newMsgs);


        // The merged array starts with the existing entries, so each of them is removed along with
        // any new duplicate; j-- keeps the index on the element that slid into the removed slot.
        // With old ids 1, 2 and new ids 2, 3, only id 3 is left.
        for (int i = 0; i < battleReports.Count; i++)
        {
            for (int j = 0; j < newReports.Count; j++)
            {
                if (battleReports[i]["id"].ToString().Equals(newReports[j]["id"].ToString()))
                {
                    newReports.Remove(j--);
                }
            }
        }

        if (newReports.Count > 0)
        {
            for (int i = 0; i < newReports.Count; i++)
            {
                // New entries go to the end, so the rebuilt list keeps the old order with the new
                // messages below.
                battleReports.Add(newReports[i]);
            }
        }

        addBattles();
    }


    /// <summary>
    /// Destroys every child of each UIScrollView under this object; Destroy is deferred to the end
    /// of the frame, so childCount stays fixed during the loop and the index reaches every child.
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
}
