/*
 * Drives a message-compose panel: typing toggles the placeholder, cancel and send controls, and
 * sending posts the typed text through the REST caller. The request depends on where the pressed
 * button sits in the hierarchy. Under "ArmyView" it goes out as a citizen message; otherwise it is
 * a wall post addressed to the rival or to the player's own profile name. After a wall post
 * returns, the callback fetches fresh messages with a rival-messages or poll request, stores them
 * on PlayerManager, and asks the parent wall or citizens control to rebuild its view.
 */
using System;
using UnityEngine;

public class MessageTab : MonoBehaviour
{
	public GameObject DefaultMsg;

	public GameObject CancelBtn;

	public UIButton MessageBtn;

	public UIInput MessageMain;

	/// <summary>
	/// Cached in Start from the "controller" object and used only for the rival-messages request;
	/// the other calls go through MainManager's Rest.
	/// </summary>
	private RestAPICaller Rest;

	/// <summary>
	/// Starts in the empty state, with the placeholder shown, cancel hidden and send disabled, then
	/// wires the input change and both buttons so CheckValues keeps these three in step.
	/// </summary>
	private void Start()
	{
		Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();
		DefaultMsg.SetActive(true);
		CancelBtn.SetActive(false);
		MessageBtn.isEnabled = false;
		EventDelegate.Add(MessageMain.onChange, CheckValues);
		EventDelegate.Add(CancelBtn.GetComponent<UIButton>().onClick, CancelBtnPressed);
		EventDelegate.Add(MessageBtn.onClick, MessageBtnPressed);
	}

	private void CancelBtnPressed()
	{
		MessageMain.value = string.Empty;
		DefaultMsg.SetActive(true);
		CancelBtn.SetActive(false);
		MessageBtn.isEnabled = false;
	}

	private void MessageBtnPressed()
	{
		// The empty-state controls are restored before the request is built; the input is cleared
		// only inside each branch, after its text has been encoded into "body".
		MessageBtn.isEnabled = false;
		DefaultMsg.SetActive(true);
		CancelBtn.SetActive(false);
		global::System.Collections.Generic.Dictionary<string, object> dictionary = new global::System.Collections.Generic.Dictionary<string, object>();
		Debug.Log("Message post\t\t" + SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters(MessageMain.value));
		dictionary.Add("body", SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters(MessageMain.value));
		// UIButton.current is the button firing this click, and its third ancestor picks the
		// branch. The ArmyView branch sends only "body", with no subject, recipient or category.
		if (UIButton.current.transform.parent.parent.parent.name != "ArmyView")
		{
			dictionary.Add("subject", string.Empty);
			global::System.Collections.Generic.List<string> list = new global::System.Collections.Generic.List<string>();
			// The recipient list holds one name: the rival profile name when RivalView is set,
			// else the name from the stored profile response.
			if (SingeltonBase<GameManager>.Instance.RivalView)
			{
				SimpleJSON.JSONNode rivalNode = SimpleJSON.JSONNode.Parse(SingeltonBase<GameManager>.Instance.RivalResponse);
				list.Add(rivalNode["rival_profile"]["name"]);
				dictionary.Add("to", list);
			}
			else
			{
				SimpleJSON.JSONNode profileNode = SimpleJSON.JSONNode.Parse(SingeltonBase<GameManager>.Instance.profileResponse);
				list.Add(profileNode["name"]);
				dictionary.Add("to", list);
			}
			// The category is this GameObject's own name.
			dictionary.Add("category", base.gameObject.name);
			MessageMain.value = string.Empty;
			DelegateManager.ResponseDelegate callbackCalled = callback;
			Debug.Log("message\t\t" + MiniJSON.Json.Serialize(dictionary));
			SingeltonBase<MainManager>.Instance.Rest.callAPI(dictionary, RestAPICaller.APIType.POST_MESSAGE, callbackCalled);
		}
		else
		{
			MessageMain.value = string.Empty;
			DelegateManager.ResponseDelegate callbackCalled2 = callbackCitizen;
			SingeltonBase<MainManager>.Instance.Rest.callAPI(dictionary, RestAPICaller.APIType.MESSAGE_CITIZEN, callbackCalled2);
		}
	}

	private void callbackCitizen(string response)
	{
		Debug.Log("Wall Message Citizen ::: " + response);
	}

	private void callback(string response)
	{
		Debug.Log("Wall Message ::: " + response);
		// A null response stops here, so no refresh request is made.
		if (!(response != null))
		{
			return;
		}
		if (SingeltonBase<GameManager>.Instance.RivalView)
		{
			SimpleJSON.JSONNode rivalNode = SimpleJSON.JSONNode.Parse(SingeltonBase<GameManager>.Instance.RivalResponse);
			global::System.Collections.Generic.Dictionary<string, string> dictionary = new global::System.Collections.Generic.Dictionary<string, string>();
			dictionary.Add("player", SingeltonBase<PlayerManager>.Instance.EncodeNonAsciiCharacters(rivalNode["rival_profile"]["name"]));
			DelegateManager.ResponseDelegate callbackCalled = responseBack;
			Rest.callAPI(dictionary, RestAPICaller.APIType.RIVAL_MESSAGES, callbackCalled);
			return;
		}
		global::System.Collections.Generic.Dictionary<string, string> dictionary2 = new global::System.Collections.Generic.Dictionary<string, string>();
		dictionary2.Add("utc_offset_seconds", "18000");
		dictionary2.Add("message_limits", "{}");
		dictionary2.Add("initial", "true");
		DelegateManager.ResponseDelegate callbackCalled2 = responseBack;
		SingeltonBase<MainManager>.Instance.Rest.callAPI(dictionary2, RestAPICaller.APIType.POLL, callbackCalled2);
	}

	/// <summary>
	/// In rival view the whole parsed response becomes rivalmessages. Otherwise only a "messages"
	/// node, when present, replaces PlayerManager.messages. In both cases the view refresh below
	/// runs.
	/// </summary>
	private void responseBack(string response)
	{
		Debug.Log(response + "\t\t\t Rival");
		if (SingeltonBase<GameManager>.Instance.RivalView)
		{
			SingeltonBase<PlayerManager>.Instance.rivalmessages = SimpleJSON.JSONNode.Parse(response);
		}
		else
		{
			// An empty non-rival response returns before parsing, which also skips the view
			// refresh and the button colour reset.
			if (response.Equals(string.Empty) && response.Length < 1)
			{
				return;
			}
			SimpleJSON.JSONNode responseNode = SimpleJSON.JSONNode.Parse(response);
			if (responseNode["messages"] != null)
			{
				SingeltonBase<PlayerManager>.Instance.messages = responseNode["messages"];
			}
		}
		// Looks two levels up for a wall or citizens control. The wall control wins if both exist,
		// and if neither is found nothing is rebuilt.
		ProfileWallControl wallControl = base.transform.parent.parent.GetComponent<ProfileWallControl>();
		CitizensControl citizensControl = base.transform.parent.parent.GetComponent<CitizensControl>();
		if (wallControl != null)
		{
			wallControl.addMessageBox();
		}
		else if (citizensControl != null)
		{
			SimpleJSON.JSONNode sendData = SingeltonBase<MainManager>.Instance.screen.parseScreen("citizens_scene", "citizen_recruit_scene");
			citizensControl.setArmySceneView(sendData, SingeltonBase<MainManager>.Instance.skin);
		}
		// Resets the send button's default colour to opaque white.
		MessageBtn.defaultColor = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	/// <summary>
	/// Any non-empty text, including whitespace, hides the placeholder, shows cancel and enables
	/// send. Empty text restores the start state.
	/// </summary>
	private void CheckValues()
	{
		if (MessageMain.value != string.Empty)
		{
			DefaultMsg.SetActive(false);
			CancelBtn.SetActive(true);
			MessageBtn.isEnabled = true;
		}
		else
		{
			DefaultMsg.SetActive(true);
			CancelBtn.SetActive(false);
			MessageBtn.isEnabled = false;
		}
	}
}
