/*
 * Builds a request list item from a prefab under Resources, choosing the prefab by the "name" key
 * and skinning its parts through SkinParser. Start must run before CreateRequestItem, because it
 * caches the skin.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestItem : MonoBehaviour
{
	private SkinParser skin;

	private string uiItemFolder = "Prefabs/UIItemControls/";

	private void Start()
	{
		skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
	}

	/// <summary>
	/// definations needs "name" and "description" keys, and the prefab needs msgBox, accept,
	/// reject, profile and description children. Accept and reject get their textures but stay
	/// hidden. The returned object is the loaded prefab asset itself, not a scene instance.
	/// </summary>
	public GameObject CreateRequestItem(Dictionary<string, string> definations)
	{
		string messageItemSkin = "message_item";
		string citizenRequestSkin = "citizen_request";
		string settingsSkin = "settings";
		GameObject item = Resources.Load(uiItemFolder + definations["name"]) as GameObject;
		GameObject msgBox = item.transform.Find("msgBox").gameObject;
		msgBox.GetComponent<UITexture>().mainTexture = skin.getImage(messageItemSkin, "box");
		GameObject acceptButton = item.transform.Find("accept").gameObject;
		acceptButton.GetComponent<UITexture>().mainTexture = skin.getImage(citizenRequestSkin, "accept_image");
		acceptButton.SetActive(false);
		GameObject rejectButton = item.transform.Find("reject").gameObject;
		rejectButton.GetComponent<UITexture>().mainTexture = skin.getImage(citizenRequestSkin, "reject_image");
		rejectButton.SetActive(false);
		GameObject profileButton = item.transform.Find("profile").gameObject;
		profileButton.GetComponent<UITexture>().mainTexture = skin.getImage(settingsSkin, "reset_image");
		item.transform.Find("msgBox").gameObject.GetComponent<UITexture>().keepAspectRatio = UIWidget.AspectRatioSource.Free;
		item.transform.Find("description").gameObject.GetComponent<UILabel>().text = definations["description"];
		// The description text is set first, then the label is styled from the citizen_request
		// skin's "name" entry.
		skin.setLabel(item.transform.Find("description").gameObject, citizenRequestSkin, "name");
		return item;
	}
}
