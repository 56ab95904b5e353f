/*
 * Shows a temple screen where the player pays gold to heal. Start caches the API caller and item
 * factory, requests the heal cost, and then skins the screen and wires the heal button. healReport
 * puts the cost from GET_HEAL_AMOUNT into the gold label. healTransaction calls TRANSACT_HEAL, and
 * healTransactReport stores the response as the new cached profile, refreshes player data and
 * returns to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class TempleControl : MonoBehaviour {

	private RestAPICaller Rest;
	private UIItemFactory itemFactory;
	private SettingsParser settingsParse;
	private JSONNode screenJson;

	// Use this for initialization
	void Start ()
	{
		Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
		itemFactory = GameObject.Find("_UIItemFactoryManager").gameObject.GetComponent<UIItemFactory>();
		// Rest must already be assigned, so this request has to come after the lookup above.
		getHealAmount();
		
		screenJson = MainManager.Instance.screen.parseScreen("temple_scene", "temple_scene");
		setControls(screenJson, MainManager.Instance.skin);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	public void ButtonClicked()
	{
		
		GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
	}
	
	//set binding for elements in UI from Json settings cell
	public void setControls(JSONNode createNode, SkinParser skin)
	{
		
		// Images are looked up by fixed names on MainManager's skin, and children are found by
		// path under ScrollViewTemple, so renaming those scene objects breaks these lookups.
		transform.Find("backgroundImage").GetComponent<UITexture>().mainTexture = MainManager.Instance.skin.getImageByName("background");

		transform.Find("ScrollViewTemple").Find("backgroundTemple").GetComponent<UITexture>().mainTexture = MainManager.Instance.skin.getImageByName("temple");
		transform.Find("ScrollViewTemple").Find("templeIcon").GetComponent<UITexture>().mainTexture = MainManager.Instance.skin.getImageByName("TempleIcon");
		transform.Find("ScrollViewTemple").Find("goldIcon").GetComponent<UITexture>().mainTexture = MainManager.Instance.skin.getImageByName("gold");
		transform.Find("ScrollViewTemple").Find("healButton").GetComponent<UITexture>().mainTexture = MainManager.Instance.skin.getImageByName("heal");

		EventDelegate.Add(transform.Find("ScrollViewTemple").Find("healButton").GetComponent<UIButton>().onClick, new EventDelegate.Callback(healTransaction));
	}

	public void healTransaction()
	{
		Dictionary<string, string> Params = new Dictionary<string, string>();
		DelegateManager.ResponseDelegate healTransactDel = new DelegateManager.ResponseDelegate(healTransactReport);
		// No parameters are sent with the heal request.
		Rest.callAPI(Params,	RestAPICaller.APIType.TRANSACT_HEAL, healTransactDel);
	}

	public void getHealAmount()
	{
		Dictionary<string, string> Params = new Dictionary<string, string>();
		DelegateManager.ResponseDelegate healAmountDelegate = new DelegateManager.ResponseDelegate(healReport);
		Rest.callAPI(Params,	RestAPICaller.APIType.GET_HEAL_AMOUNT, healAmountDelegate);
	}

	public void healReport(string Response)
	{
		// The loading view is removed before the response is checked, so it is cleared on failure
		// too.
		itemFactory.removeLoadingView();
		
		// A null or empty response returns silently and leaves the gold label unchanged.
		if (Response == null || Response.Length < 1)
		{
			return;
		}
		
		JSONNode N = JSONNode.Parse(Response);
		string healCost = (string)N["cost"];

		transform.Find("ScrollViewTemple").Find("goldAmount").GetComponent<UILabel>().text = healCost;
		
	}
	
	public void healTransactReport(string Response)
	{
		itemFactory.removeLoadingView();
		
		if (Response == null || Response.Length < 1)
		{
			itemFactory.addMessageBox("Heal Transaction Failed", "Unable to complete the transaction.");
			return;
		}

			JSONNode N = JSONNode.Parse(Response);
			string healCost = (string)N["cost"];

			// The whole response body becomes the cached profile string that
			// PlayerManager.updateData and other screens parse.
			GameManager.Instance.profileResponse = Response;
			PlayerManager.Instance.updateData();
			GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
		
	}
}
