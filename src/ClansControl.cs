using UnityEngine;
using SimpleJSON;

public class ClansControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ButtonClicked()
	{
		Destroy(GameObject.Find("ClansPanel(Clone)"));
	}

    public void setControls(JSONNode createNode, SkinParser skin)
    {
        GameObject uiButton;

        uiButton = GameObject.Find("back");
        EventDelegate.Add(uiButton.GetComponent<UIButton>().onClick, ButtonClicked);
    }
}
