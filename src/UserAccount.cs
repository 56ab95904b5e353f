/*
 * Holds the player's name, id and key on one persistent singleton object. Each of the three fill
 * methods overwrites all three fields and returns that same instance, from a JSON body, from
 * explicit values, or from PlayerPrefs.
 */
using UnityEngine;

[System.Serializable]
public class UserAccount : SingeltonBase<UserAccount>
{

    public string userName;
    public string userID;
    public string userKey;


	public override void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }



	// Use this for initialization
	void Start () {
	}


    public UserAccount createUserWith(string responseData)
    {
        SimpleJSON.JSONNode userNode = SimpleJSON.JSONNode.Parse(responseData);
        // The JSON keys read here are username, user_id and key.
        string username = userNode["username"];
        string userid = userNode["user_id"];
        string userkey = userNode["key"];

        userName = username;
        userID = userid;
        userKey = userkey;

        return this;
    }

    public UserAccount createUserWith(string name, string id, string key)
    {
        userName = name;
        userID = id;
        userKey = key;

        return this;
    }

    public UserAccount createUserWithPlayerPrefs()
    {
        string namekey = "username";
        string idkey = "userid";
        string userkeKey = "userkey";

        string username = PlayerPrefs.GetString(namekey);
        string userid = PlayerPrefs.GetString(idkey);
        string userkey = PlayerPrefs.GetString(userkeKey);

        userName = username;
        userID = userid;
        userKey = userkey;

        // Fields are overwritten before this check; PlayerPrefs returns an empty string for an
        // absent key, so if any of the three is absent the method returns null while the instance
        // keeps the partial values.
        if (userName == string.Empty || userKey == string.Empty || userID == string.Empty)
        {
            return null;
        }
        return this;
    }


}
