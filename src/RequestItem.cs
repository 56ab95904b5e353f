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

	public GameObject CreateRequestItem(Dictionary<string, string> definations)
	{
		string styles = "message_item";
		string styles2 = "citizen_request";
		string styles3 = "settings";
		GameObject gameObject = Resources.Load(uiItemFolder + definations["name"]) as GameObject;
		GameObject gameObject2 = gameObject.transform.Find("msgBox").gameObject;
		gameObject2.GetComponent<UITexture>().mainTexture = skin.getImage(styles, "box");
		GameObject gameObject3 = gameObject.transform.Find("accept").gameObject;
		gameObject3.GetComponent<UITexture>().mainTexture = skin.getImage(styles2, "accept_image");
		gameObject3.SetActive(false);
		GameObject gameObject4 = gameObject.transform.Find("reject").gameObject;
		gameObject4.GetComponent<UITexture>().mainTexture = skin.getImage(styles2, "reject_image");
		gameObject4.SetActive(false);
		GameObject gameObject5 = gameObject.transform.Find("profile").gameObject;
		gameObject5.GetComponent<UITexture>().mainTexture = skin.getImage(styles3, "reset_image");
		gameObject.transform.Find("msgBox").gameObject.GetComponent<UITexture>().keepAspectRatio = UIWidget.AspectRatioSource.Free;
		gameObject.transform.Find("description").gameObject.GetComponent<UILabel>().text = definations["description"];
		skin.setLabel(gameObject.transform.Find("description").gameObject, styles2, "name");
		return gameObject;
	}
}
