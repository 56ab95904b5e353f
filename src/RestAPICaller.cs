/*
 * Posts form requests to the game server and hands the reply text to a callback. callAPI builds
 * the form and starts post, which adds the user's id and key and names the endpoint after the
 * APIType. post stores the parsed reply in ApiResponse and maps a server "error" field to
 * apiLastError. callInitialPoll uses this path to fetch the start state, and the helpers convert
 * between dictionaries and JSON text.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using SimpleJSON;
using UnityEngine;

public class RestAPICaller : SingeltonBase<RestAPICaller>
{
    public enum APIType { ACCEPT_ALL_REQUEST, ACCETP_REQUEST, BEGIN_QUEST, BLOCK_CITIZEN, BUY_GEAR, BUY_PROPERTY, BUY_SHOP_ITEM, CHANGE_CLASS, CHANGE_GOD, CHANGE_NAME, DELETE_CITIZEN, DELETE_RESPONSES, DEPOSIT, GETMOREMESSAGES, GET_BLOCK_LIST, GET_HEAL_AMOUNT, INCREMENT_SKILL, INVITE_CITIZEN, LOGINAPI, MESSAGE_CITIZEN, NEWUSER, NEXT_SCREEN_TUTORIAL, NOTIFICATIONS, POLL, POST_MESSAGE, REASSIGN_POINTS, RESET_PLAYER, RIVAL_MESSAGES, RIVAL_PROFILE_DATA, SHOP_ITEMS, TRANSACT_HEAL, TRANSACT_RIVALS, UNITY_PURCHASE, WITHDRAW }
    /// <summary>
    /// NONE, NO_ERRORS, OK and ERROR_0 are all 0, so ERROR_1 to ERROR_3 are 1 to 3.
    /// </summary>
    public enum APIERROR { NONE = 0, NO_ERRORS = NONE, OK = NONE, ERROR_0 = NONE, ERROR_1, ERROR_2, ERROR_3 }

    private string host = "http://games/";

    public APIERROR apiLastError { get; set; }
    public JSONNode ApiResponse = new JSONClass();

    public void callAPI(Dictionary<string, string> parameters, APIType type, DelegateManager.ResponseDelegate callback)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            form.AddField(parameter.Key, parameter.Value);
        }
        StartCoroutine(post(form, type, callback));
    }

    public void callAPI(Dictionary<string, object> parameters, APIType type, DelegateManager.ResponseDelegate callback)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, object> parameter in parameters)
        {
            // Strings are sent as they are; other values are sent as MiniJSON text, so a list of 1
            // and 2 becomes "[1,2]".
            form.AddField(parameter.Key, parameter.Value is string ? (string)parameter.Value : Json.Serialize(parameter.Value));
        }
        StartCoroutine(post(form, type, callback));
    }

    public void callInitialPoll(DelegateManager.ResponseDelegate done = null)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("utc_offset_seconds", "18000");
        parameters.Add("message_limits", "{}");
        parameters.Add("initial", "true");
        PlayerManager player = PlayerManager.Instance;
        callAPI(parameters, APIType.POLL, delegate (string response)
        {
            // An empty response means failure, so "client" is stored only from a real reply;
            // pollResponse and done still get the empty text.
            if (response.Length > 0)
            {
                GameManager.Instance.clientResponse = JSON.Parse(response)["client"].ToString();
            }
            player.pollResponse(response);
            if (done != null)
            {
                done(response);
            }
        });
    }

    private IEnumerator post(WWWForm form, APIType type, DelegateManager.ResponseDelegate callback)
    {
        UserAccount user = GameManager.Instance.User;
        if (user != null)
        {
            // Without a user, as before login, requests are sent without credentials.
            form.AddField("user_id", user.userID);
            form.AddField("key", user.userKey);
        }
        // The endpoint is the lowercased enum name, so LOGINAPI posts to "loginapi" under the
        // host.
        WWW www = new WWW(host + type.ToString().ToLower(), form);
        yield return www;

        string response = www.error == null ? www.text : "";
        JSONNode node = JSON.Parse(response);
        // A failed or unparsable reply leaves an empty object, so the lookups below do not meet
        // null.
        ApiResponse = node == null ? new JSONClass() : node;
        // Each flag captures only the next reply and is then cleared.
        if (GameManager.Instance.SignUp)
        {
            GameManager.Instance.SignUpResp = ApiResponse;
            GameManager.Instance.SignUp = false;
        }
        if (GameManager.Instance.ResetCharChangeName)
        {
            GameManager.Instance.ResetCharChangeNameResp = ApiResponse;
            GameManager.Instance.ResetCharChangeName = false;
        }
        apiLastError = APIERROR.NONE;
        if (ApiResponse["error"] != null)
        {
            apiLastError = (APIERROR)ApiResponse["error"].AsInt;
            // Network failures and server errors both reach the callback as an empty string;
            // apiLastError tells them apart.
            response = "";
        }
        callback(response);
    }

    public string FromDictionaryToJson(Dictionary<string, string> dictionary)
    {
        return Json.Serialize(dictionary);
    }

    public string FromDictionaryToJsonQuotes(Dictionary<string, string> dictionary)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> pair in dictionary)
        {
            // Keys are quoted but values are written raw, so values must already be JSON text: key
            // "limit" with value "5" gives {"limit":5}.
            pairs.Add(Json.Serialize(pair.Key) + ":" + pair.Value);
        }
        return "{" + string.Join(",", pairs.ToArray()) + "}";
    }

    public Dictionary<string, string> FromJsonToDictionary(string json)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // The top level must be a JSON object, and each value is kept as its JSON text rather than
        // unwrapped.
        foreach (KeyValuePair<string, JSONNode> pair in (JSONClass)JSON.Parse(json))
        {
            dictionary.Add(pair.Key, pair.Value.ToString());
        }
        return dictionary;
    }
}
