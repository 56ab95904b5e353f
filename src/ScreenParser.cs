/*
 * Loads JSON text assets from Resources under JSonFiles/screens by screen name and parses them
 * with SimpleJSON, returning either the whole tree or one top-level member.
 */
using UnityEngine;
using SimpleJSON;

public class ScreenParser : MonoBehaviour {
	
	void Start () 
	{
		TextAsset txt = Resources.Load("JSonFiles/screens/login_or_create") as TextAsset;
		
		JSONNode jsonData = JSONNode.Parse(txt.text);
	}

	public JSONNode parseScreen(string screenName, string objectName)
	{
		// A missing asset makes txt null, so reading txt.text throws NullReferenceException.
		TextAsset txt = Resources.Load("JSonFiles/screens/"+screenName) as TextAsset;
		
		return JSONNode.Parse(txt.text)[objectName];
	}

	public JSONNode parseScreen(string screenName)
	{
		TextAsset txt = Resources.Load("JSonFiles/screens/"+screenName) as TextAsset;
		
		return JSONNode.Parse(txt.text);
	}
	
	void Update () 
	{
	}
}
