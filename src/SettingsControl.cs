/*
 * Runs a settings screen with two tabs (settings and blocked) and two notification toggles. Start
 * caches the RestAPICaller from the "controller" object. It routes the two tab buttons and the two
 * toggle buttons to ButtonClicked, and routes the music and sound images to handlers that ask
 * GameManager to change sound state. setControls skins the screen from JSON and sets each toggle's
 * sprite from the cached profile JSON in GameManager.profileResponse. A toggle click flips its
 * sprite and sends both notification flags to the NOTIFICATIONS API, and updateNotification writes
 * the server's values back into that cached profile string.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class SettingsControl : MonoBehaviour
{

    public UITexture background;
    public UITexture cell;
    public UITexture soundImage;
    public UITexture helpImage;
    public UITexture resetCharacter;
    public UITexture musicImage;
    public UITexture buttonsBar;
    public UITexture settingsButton;
    public UITexture blockedButton;
    public GameObject labelSettings;
    public UIButton SettingBtn;
    public UIButton BlockedBtn;
	public UIButton BattlesBtn;
	public UIButton MsgsBtn;
	/// <summary>
	/// Holds "true" or "false" as the last battle flag sent from this screen; it is only written on
	/// a toggle click and never read back from the profile.
	/// </summary>
	public string battleMsgsNotifs;
	public string msgsNotifs;
    public GameObject BlockedView;
    /// <summary>
    /// Assigned in Start, so every API call in this class depends on Start having run first.
    /// </summary>
    private RestAPICaller Rest;
    public UILabel versionLbl;
	public GameObject elysiumSettings;
    // Use this for initialization
    void Start()
    {
		Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();

		// All four buttons share one handler, which tells them apart by the clicked GameObject's
		// name.
		EventDelegate.Add(SettingBtn.onClick, new EventDelegate.Callback(ButtonClicked));
		EventDelegate.Add(BlockedBtn.onClick, new EventDelegate.Callback(ButtonClicked));
		EventDelegate.Add(BattlesBtn.onClick, new EventDelegate.Callback(ButtonClicked));
		EventDelegate.Add(MsgsBtn.onClick, new EventDelegate.Callback(ButtonClicked));
		EventDelegate.Add(musicImage.GetComponent<UIButton>().onClick, music);
		EventDelegate.Add(soundImage.GetComponent<UIButton>().onClick, sound);
		// Only the settings and blocked buttons form the tab group, with settings preselected.
		GameManager.Instance.TabSelection(new GameObject[] { SettingBtn.gameObject, BlockedBtn.gameObject }, SettingBtn.gameObject);

		versionLbl.text = Application.version;

    }

    // Update is called once per frame

    
    void Update()
    {
        
    } 
	public void ButtonClicked()
	{

		// Parsed fresh on each click so that the flag not being toggled is copied from the latest
		// cached profile, which updateNotification keeps in step with the server.
		JSONNode profileNode =  JSONNode.Parse(GameManager.Instance.profileResponse);
		// Runs for every button, including the two toggles, and passes the clicked object even
		// when it is not one of the two tabs.
		GameManager.Instance.TabSelection(new GameObject[] { SettingBtn.gameObject, BlockedBtn.gameObject }, UIButton.current.gameObject);
		string btnName = UIButton.current.name;

		switch (btnName)
		{
		case "settings":
			// SettingsManager must be on this same GameObject, or GetComponent returns null here.
			GetComponent<SettingsManager>().turnOffViews();
			transform.Find("BlockedView").gameObject.SetActive(false);
			transform.Find("SettingsView").gameObject.SetActive(true);
			break;
			
		case "blocked":
			GetComponent<SettingsManager>().turnOffViews();
			transform.Find("SettingsView").gameObject.SetActive(false);
			transform.Find("BlockedView").gameObject.SetActive(true);
			break;
		// The toggle's state lives only in its sprite name: exactly "buttons on" counts as
		// enabled, and anything else is treated as off, so each click flips to the opposite state.
		case "BattleOnOff":
			if(UIButton.current.GetComponent<UISprite>().spriteName == "buttons on")
			{
				battleMsgsNotifs="false";
				UIButton.current.GetComponent<UISprite>().spriteName = "buttons off";
				// Normal, hover and pressed sprites are set as well so that NGUI's button state
				// changes don't swap the image back to the old one.
				UIButton.current.GetComponent<UIButton>().normalSprite = "buttons off";
				UIButton.current.GetComponent<UIButton>().hoverSprite = "buttons off";
				UIButton.current.GetComponent<UIButton>().pressedSprite = "buttons off";
				Dictionary<string, string> Params = new Dictionary<string, string>();
				
				DelegateManager.ResponseDelegate notifBattlesDel = new DelegateManager.ResponseDelegate(updateNotification);
				// Both flags are always sent, and the message flag is copied unchanged from the
				// cached profile. For example, with message_notifications "true" in the profile,
				// turning battles off sends message_notifications=true and
				// battle_notifications=false.
				Params.Add("message_notifications", (string)profileNode["message_notifications"]);
				Params.Add("battle_notifications", battleMsgsNotifs);
				Rest.callAPI(Params,	RestAPICaller.APIType.NOTIFICATIONS, notifBattlesDel);
			}else
			{
				battleMsgsNotifs="true";
				UIButton.current.GetComponent<UISprite>().spriteName = "buttons on";
				UIButton.current.GetComponent<UIButton>().normalSprite = "buttons on";
				UIButton.current.GetComponent<UIButton>().hoverSprite = "buttons on";
				UIButton.current.GetComponent<UIButton>().pressedSprite = "buttons on";
				Dictionary<string, string> Params = new Dictionary<string, string>();
				
				DelegateManager.ResponseDelegate notifBattlesDel = new DelegateManager.ResponseDelegate(updateNotification);
				Params.Add("message_notifications", (string)profileNode["message_notifications"]);
				Params.Add("battle_notifications", battleMsgsNotifs);
				Rest.callAPI(Params,	RestAPICaller.APIType.NOTIFICATIONS, notifBattlesDel);
			}
			
			break;
		// Mirrors the battle case with the two keys' roles swapped: msgsNotifs is sent and
		// battle_notifications comes from the cached profile.
		case "MessagesOnOff":
			if(UIButton.current.GetComponent<UISprite>().spriteName == "buttons on")
			{
				msgsNotifs="false";
				UIButton.current.GetComponent<UISprite>().spriteName = "buttons off";
				UIButton.current.GetComponent<UIButton>().normalSprite = "buttons off";
				UIButton.current.GetComponent<UIButton>().hoverSprite = "buttons off";
				UIButton.current.GetComponent<UIButton>().pressedSprite = "buttons off";
				Dictionary<string, string> Params = new Dictionary<string, string>();
				
				DelegateManager.ResponseDelegate notifMsgsDel = new DelegateManager.ResponseDelegate(updateNotification);
				Params.Add("message_notifications", msgsNotifs);
				Params.Add("battle_notifications", (string)profileNode["battle_notifications"]);
				Rest.callAPI(Params,	RestAPICaller.APIType.NOTIFICATIONS, notifMsgsDel);
			}else
			{
				msgsNotifs="true";
				UIButton.current.GetComponent<UISprite>().spriteName = "buttons on";
				UIButton.current.GetComponent<UIButton>().normalSprite = "buttons on";
				UIButton.current.GetComponent<UIButton>().hoverSprite = "buttons on";
				UIButton.current.GetComponent<UIButton>().pressedSprite = "buttons on";
				Dictionary<string, string> Params = new Dictionary<string, string>();
				
				DelegateManager.ResponseDelegate notifMsgsDel = new DelegateManager.ResponseDelegate(updateNotification);
				Params.Add("message_notifications", msgsNotifs);
				Params.Add("battle_notifications", (string)profileNode["battle_notifications"]);
				Rest.callAPI(Params,	RestAPICaller.APIType.NOTIFICATIONS, notifMsgsDel);
			}
			
			break;
		// Any other button name falls back to showing the settings view, without calling
		// turnOffViews.
		default:
			transform.Find("BlockedView").gameObject.SetActive(false);
			transform.Find("SettingsView").gameObject.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Tab-bar images come from the "tab_bar" skin entry, while the cell's images and labels come
	/// from the skin entry named by the first cell's type.
	/// </summary>
	public void setControls(JSONNode settingsNode, JSONNode labelsNode, SkinParser skin)
	{
		string viewName = (string)settingsNode["settings_scene"]["background"];
		string type = "tab_bar";
		buttonsBar.mainTexture = skin.getImage(type, "background");
		cell.GetComponent<UITexture>().mainTexture = skin.getImageByName((string)settingsNode["background"]);
		settingsButton.mainTexture = skin.getImage(type, "tab_image");
		blockedButton.mainTexture = skin.getImage(type, "tab_image");
		JSONNode cells = settingsNode["cells"];
		// Only cells[0] is used, and its type string is the key for every per-cell image and label
		// below.
		string viewName2 = (string)cells[0]["type"];
		background.GetComponent<UITexture>().mainTexture = skin.getImage(viewName2, "background");

		soundImage.GetComponent<UITexture>().mainTexture = skin.getImage(viewName2, "sound_image");
		helpImage.GetComponent<UITexture>().mainTexture = skin.getImage(viewName2, "help_image");
		resetCharacter.GetComponent<UITexture>().mainTexture = skin.getImage(viewName2, "reset_image");
		musicImage.GetComponent<UITexture>().mainTexture = skin.getImage(viewName2, "music_image");

		skin.setLabel(elysiumSettings.gameObject, viewName2, "title");
		JSONNode profileNode =  JSONNode.Parse(GameManager.Instance.profileResponse);

		// Only the exact string "true" shows "buttons on"; a missing key or any other value shows
		// off. Unlike ButtonClicked, this sets only spriteName and not the normal, hover and
		// pressed sprites.
		if( string.Compare((string)profileNode["battle_notifications"], "true") == 0)
		{
			BattlesBtn.GetComponent<UISprite>().spriteName = "buttons on";
			Debug.Log("In SettingsControl.cs");
		}else
		{
			BattlesBtn.GetComponent<UISprite>().spriteName = "buttons off";
		}

		if(string.Compare((string)profileNode["message_notifications"], "true") == 0)
		{
			MsgsBtn.GetComponent<UISprite>().spriteName = "buttons on";
		}else
		{
			MsgsBtn.GetComponent<UISprite>().spriteName = "buttons off";
		}

		// The blocked tab's label text is taken from index 1 of the "titles" array in labelsNode.
		JSONArray labelsCell = skin.getArray(labelsNode, "titles");
		blockedButton.transform.Find("label").GetComponent<UILabel>().text = skin.getStringFromArray(labelsCell,1);
		skin.setLabel(blockedButton.transform.Find("label").gameObject, viewName2, "title");


    }
	void music()
	{
		GameManager.Instance.ChangeState(GameManager.SoundState.MusicOnOff);
	}
	void sound()
	{
		
		GameManager.Instance.ChangeState(GameManager.SoundState.SoundOnOff);
	}
	/// <summary>
	/// Callback for both toggle requests. On a null or empty response the cached profile is left
	/// untouched, while the toggle sprite keeps the state it was flipped to.
	/// </summary>
	private void updateNotification(string response)
	{
		if(response != null && response != string.Empty)
		{
			Debug.Log("Notification Updated : "+response);
			JSONNode profileNode = JSONNode.Parse(GameManager.Instance.profileResponse);
			JSONNode notifications = JSONNode.Parse(response);
			// Only these two keys are overwritten. The re-serialized profile then replaces the
			// cached string, so later parses in ButtonClicked and setControls see the new values.
			profileNode["battle_notifications"] = notifications["battle_notifications"];
			profileNode["message_notifications"] = notifications["message_notifications"];
			GameManager.Instance.profileResponse = profileNode.ToString();
		}
	}







}
