/*
 * Runs a treasury screen that moves gold between the player's purse and the bank. Start finds the
 * item factory, API caller and settings parser, and then setControls skins the screen and wires
 * the deposit and withdraw buttons. setControls also fills the balance and the deposit field from
 * the cached profile, and the tax text from the client config. Each click checks the typed amount
 * locally and shows a message box on bad input; only valid amounts reach the DEPOSIT or WITHDRAW
 * API. The report callbacks replace the cached profile with the response and refresh the balance
 * label, the deposit field and PlayerManager.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class TreasuryControl : MonoBehaviour
{
    public UITexture background;
    public UITexture backgroundImage;
    public UITexture deposit;
    public UITexture withdraw;
    public UILabel treasury;
    public UILabel goldText;
    public UILabel goldBalance;
    public UILabel taxText;
    public GameObject messageBoxParent;
    private RestAPICaller Rest;
    private SettingsParser settingsParse;
    private UIItemFactory itemFactory;
    // Use this for initialization
    void Start()
    {
		itemFactory = GameObject.Find("_UIItemFactoryManager").gameObject.GetComponent<UIItemFactory>();
		Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
		settingsParse = GameObject.Find("controller").GetComponent<SettingsParser>();
		// The three lookups above must come first, because setControls, the click handlers and the
		// report callbacks all use them.
		setControls(MainManager.Instance.screen.parseScreen("treasury_scene", "treasury_scene"), MainManager.Instance.skin);
    }

    // Update is called once per frame

    void Update()
    {
        
    }

	public void ButtonClicked()
	{
		GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
	}

	public void setControls(JSONNode treasuryNode, SkinParser skin)
	{
        Debug.Log("chezaa\t\t" + GameManager.Instance.profileResponse);
		JSONNode profileNode =  JSONNode.Parse(GameManager.Instance.profileResponse);
        JSONNode clientConfigs = JSONNode.Parse(GameManager.Instance.clientResponse);
        // The tax percent is kept as a string and only inserted into the text; no arithmetic is
        // done with it.
        string taxPercent = (string)clientConfigs["treasury_deposit_tax_percent"];
        string viewName = (string)treasuryNode["cells"][0]["type"];
        long goldInBank = PlayerManager.Instance.goldInBank;


        backgroundImage.GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
        background.GetComponent<UITexture>().mainTexture = skin.getImage(viewName, "background");

        deposit.GetComponent<UITexture>().mainTexture = skin.getImage(viewName, "deposit_image");

        withdraw.GetComponent<UITexture>().mainTexture = skin.getImage(viewName, "withdraw_image");

        goldText.text = "Gold stored in the treasury is safe from attackers.";
        skin.setLabel(goldText.gameObject, viewName, "description");
        // withdrawClicked later parses this label's text as the bank balance, so it must stay a
        // plain integer string.
        goldBalance.text = (string)profileNode["gold_in_bank"];
        skin.setLabel(goldBalance.gameObject, viewName, "description");
        taxText.text = "A tax of "+taxPercent+"% will be deducted upon deposit.";
        skin.setLabel(taxText.gameObject, viewName, "tax");
        // The deposit field is prefilled with all of the player's gold, so an untouched deposit
        // moves everything.
        transform.Find("ScrollViewTreasure").Find("depositTextField").GetComponent<UIInput>().text =(string)profileNode["gold"];
		EventDelegate.Add(transform.Find("ScrollViewTreasure").Find("deposit").GetComponent<UIButton>().onClick, new EventDelegate.Callback(depositClicked));
		EventDelegate.Add(transform.Find("ScrollViewTreasure").Find("withdraw").GetComponent<UIButton>().onClick, new EventDelegate.Callback(withdrawClicked));
		
	}
    public void depositClicked()
    {

        JSONNode clientConfigs = JSONNode.Parse(GameManager.Instance.clientResponse);
        string minDeposit = (string)clientConfigs["treasury_minimum_deposit"];
        string errorMsgMinDeposit = "Minimum Deposit is "+minDeposit;
        string errorMsgInvalidDeposit = "Please enter a valid amount of gold.";
        string depositString = transform.Find("ScrollViewTreasure").Find("depositTextField").GetComponent<UIInput>().value;
        // Checks run in this order: empty, not a number, below the minimum, more than the player's
        // gold. For example, with a minimum of "100" and profile gold "500", input "50" gives
        // Deposit Too Small, "600" gives Invalid Deposit, and "200" is sent.
        if (!depositString.Equals(string.Empty))
        {
            long depositValue;
			bool depositLong = long.TryParse(depositString, out depositValue);
			if(depositLong)
			{
				JSONNode profileNode =  JSONNode.Parse(GameManager.Instance.profileResponse);

                long profileGold;
                bool goldLong = long.TryParse((string)profileNode["gold"], out profileGold);
                // treasury_minimum_deposit must be an integer string, since long.Parse throws on
                // anything else.
                if (long.Parse(depositString) < long.Parse(minDeposit))
                {
                addMessageBox("Deposit Too Small", errorMsgMinDeposit);
                }
                else if (goldLong && profileGold < depositValue)
                {
                addMessageBox("Invalid Deposit", errorMsgInvalidDeposit);
                }
				else
                {
					Dictionary<string, string> Params = new Dictionary<string, string>();
					// The typed text is sent rather than the parsed value.
					Params.Add("amount", depositString);
					DelegateManager.ResponseDelegate depositDel = new DelegateManager.ResponseDelegate(DepositReport);
					Rest.callAPI(Params, RestAPICaller.APIType.DEPOSIT, depositDel);

                }
            }
            
			else
			{
                addMessageBox("Invalid Deposit", errorMsgInvalidDeposit);
            }
        }
		else
        {
                    addMessageBox("Invalid Deposit", errorMsgInvalidDeposit);
                }


    }
    public void withdrawClicked()
    {
		DelegateManager.ResponseDelegate withdrawDel = new DelegateManager.ResponseDelegate(WithdrawReport);

        JSONNode clientConfigs = JSONNode.Parse(GameManager.Instance.clientResponse);
        string minDeposit = (string)clientConfigs["treasury_minimum_deposit"];
        string errorMsgInvalidDeposit = "Please enter a valid amount of gold.";
        Dictionary<string, string> Params = new Dictionary<string, string>();
        // The withdraw limit is the number shown in goldBalance, not the gold_in_bank value in the
        // profile.
        string withdrawString = transform.Find("ScrollViewTreasure").Find("withdrawTextField").GetComponent<UIInput>().value;
        if (!withdrawString.Equals(string.Empty))
        {
            long withdrawInput = 0;
            long treasuryGold = 0;
            bool withdrawInutLong = long.TryParse(withdrawString, out withdrawInput);
            bool treasuryGoldLong = long.TryParse(goldBalance.text, out treasuryGold);
            if (withdrawInutLong && treasuryGoldLong)
            {
                // With a balance of 300, inputs of 0 or 301 are rejected and 300 is sent; a
                // balance of 0 rejects every amount.
                if(treasuryGold <= 0 || withdrawInput <= 0 || withdrawInput > treasuryGold)
                {
                    addMessageBox("Invalid Withdrawl", errorMsgInvalidDeposit);
                    return;
                }
                Params.Add("amount", withdrawString);
                Rest.callAPI(Params, RestAPICaller.APIType.WITHDRAW, withdrawDel);
            }
			else
			{
                addMessageBox("Invalid Withdrawl", errorMsgInvalidDeposit);
            }
        } 
		else
		{
            addMessageBox("Invalid Withdrawl", errorMsgInvalidDeposit);
        }


    }


    /// <summary>
    /// Callback for DEPOSIT. A non-empty response replaces the cached profile and shows a success
    /// box, and then the balance label, the deposit field and PlayerManager are refreshed from it.
    /// </summary>
    public void DepositReport(string Response)
    {

        string successMsg = "Gold deposit was successful.";
        itemFactory.removeLoadingView();

        if (Response == null || Response.Length < 1)
        {
            // Inside this branch IsNullOrEmpty is always true, so the failure box always shows and
            // the Parse after || is never reached.
            if (string.IsNullOrEmpty(Response) || JSONNode.Parse(Response)["profile"].ToString().Equals(string.Empty))
            {
                itemFactory.addMessageBox(settingsParse.getString("quest_transaction_failed"), settingsParse.getString("quest_transaction_failed_message"));
            }
        }
        else
        {
            GameManager.Instance.profileResponse = Response;

            addMessageBox("Success", successMsg);
            GameManager.Instance.profileResponse = Response;
            JSONNode profileNode = JSONNode.Parse(GameManager.Instance.profileResponse);
            if(profileNode != null)
            {
                // gold_in_bank must parse as a float, or float.Parse throws before the label and
                // field are updated.
                int goldInBank = Mathf.RoundToInt(float.Parse((string)profileNode["gold_in_bank"]));
                goldBalance.text = (string)profileNode["gold_in_bank"];
                // After a deposit the field is refilled with the gold left in the purse.
                transform.Find("ScrollViewTreasure").Find("depositTextField").GetComponent<UIInput>().text = (string)profileNode["gold"];
                PlayerManager.Instance.updateData();
            }
        }
    }
    /// <summary>
    /// Works like DepositReport; it likewise refreshes the deposit field, not the withdraw field.
    /// </summary>
    public void WithdrawReport(string Response)
    {
        string successMsg = "Withdraw was successful.";
        itemFactory.removeLoadingView();

        if (Response == null || Response.Length < 1)
        {

            if (string.IsNullOrEmpty(Response) || JSONNode.Parse(Response)["profile"].ToString().Equals(string.Empty))
            {
                itemFactory.addMessageBox(settingsParse.getString("quest_transaction_failed"), settingsParse.getString("quest_transaction_failed_message"));
            }
        }
        else
            {
            GameManager.Instance.profileResponse = Response;
            addMessageBox("Success", successMsg);
            GameManager.Instance.profileResponse = Response;
            JSONNode profileNode = JSONNode.Parse(GameManager.Instance.profileResponse);
            if (profileNode != null)
            {
                int goldInBank = Mathf.RoundToInt(float.Parse((string)profileNode["gold_in_bank"]));
                goldBalance.text = (string)profileNode["gold_in_bank"];
                transform.Find("ScrollViewTreasure").Find("depositTextField").GetComponent<UIInput>().text = (string)profileNode["gold"];
                PlayerManager.Instance.updateData();
            }
        }

    }


    /// <summary>
    /// Builds a MessageBoxItem through the item factory from a name, title and description, and
    /// adds it under GameRoot; its child "Button" closes it through MessageBoxCall.
    /// </summary>
    private void addMessageBox(string title, string description)
    {
        Dictionary<string, string> standardClickDict = new Dictionary<string, string>();
        standardClickDict.Add("name", "MessageBoxItem");
        standardClickDict.Add("title", title);
        standardClickDict.Add("description", description);
        GameObject tempObj = NGUITools.AddChild(GameObject.Find("GameRoot"), itemFactory.GetUIItem(standardClickDict));

        EventDelegate.Add(tempObj.transform.Find("Button").GetComponent<UIButton>().onClick, new EventDelegate.Callback(MessageBoxCall));

    }

    void MessageBoxCall()
    {
        // Transform.Find returns the first child with this clone name, so when several boxes are
        // open, each click removes the first one found, not necessarily the one clicked.
        Destroy(GameObject.Find("GameRoot").transform.Find("MessageBoxItem(Clone)").gameObject);
        Resources.UnloadUnusedAssets();
    }
}
