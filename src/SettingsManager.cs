/*
 * Drives the settings screen's reset-character flow: a reset button hides settings and shows a
 * name view, its Done button validates and stores the typed name, and a god view's DoneButton
 * sends the name, god and class as a RESET_PLAYER request. The response handler restores the
 * settings view and, on success, rebuilds the shared UserAccount, polls the server and refreshes
 * the header; otherwise it shows an error box. Two further buttons open help and terms documents.
 * Every wired button routes through one click handler keyed on the button's GameObject name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsManager : MonoBehaviour {

    public GameObject SettingsView;
    public GameObject ChangeNameView;
    public GameObject ChangeGodView;
    public string GodSelected;
    public string ClassSelected;
    public string UserName;

    private UIItemFactory itemFactory;
    private RestAPICaller Rest;
    private HeaderManager Header;

    /// <summary>
    /// The header, item factory and REST caller are looked up by scene object name before either
    /// early return, so they are set even in Olympian view or without a settings view, where no
    /// buttons get wired.
    /// </summary>
    void Start () {
        Header = GameObject.Find("HeaderPanel").transform.Find("Header").GetComponent<HeaderManager>();
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
        Rest = GameObject.Find("controller").GetComponent<RestAPICaller>();

        if (GameManager.Instance.OlympianView) {
            return;
        }
        if (SettingsView == null) {
            return;
        }

        // All five buttons share ButtonClicked, which tells them apart only by GameObject name, so
        // renaming one in the scene drops its action without an error.
        EventDelegate.Add(SettingsView.transform.Find("ScrollViewSetting").Find("resetImage").GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(ChangeNameView.transform.Find("Done").GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(ChangeGodView.transform.Find("createBackground").Find("DoneButton").GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(SettingsView.transform.Find("ScrollViewSetting").Find("helpImage").GetComponent<UIButton>().onClick, ButtonClicked);
        EventDelegate.Add(SettingsView.transform.Find("ScrollViewSetting").Find("TermsAndConditions").GetComponent<UIButton>().onClick, ButtonClicked);

        // Both sub-views start hidden; ButtonClicked opens them one at a time, name view first,
        // then god view.
        ChangeNameView.SetActive(false);
        ChangeGodView.SetActive(false);
    }

    void ButtonClicked() {
        string buttonName = UIButton.current.name;
        if (buttonName == null) {
            return;
        }

        switch (buttonName) {
            case "resetImage":
                SettingsView.SetActive(false);
                ChangeNameView.SetActive(true);
                break;
            case "Done":
                // The typed name is copied into UserName only after validation passes, and
                // sendNameChangeCall sends that field, so this step must run before the god view's
                // DoneButton.
                if (!validateUserName()) {
                    return;
                }
                ChangeNameView.SetActive(false);
                UserName = ChangeNameView.transform.Find("namefield").gameObject.GetComponent<UIInput>().value;
                ChangeGodView.SetActive(true);
                break;
            case "DoneButton":
                sendNameChangeCall();
                break;
            case "helpImage":
                Application.OpenURL("http://docs.example/static/elysiumclient/misc/help.pdf");
                break;
            case "TermsAndConditions":
                Application.OpenURL("http://docs.example/static/elysiumclient/misc/terms.pdf");
                break;
        }
    }

    bool validateUserName() {
        try {
            string name = ChangeNameView.transform.Find("namefield").gameObject.GetComponent<UIInput>().value;
            // The result depends only on whether this call throws a UnityException; the boolean
            // from userNameValid is passed in, not returned here.
            itemFactory.tryValidWithMessage(userNameValid(name), "Invalid Username", "Please enter a valid Username");
        }
        catch (UnityException) {
            return false;
        }
        return true;
    }

    public bool userNameValid(string userName) {
        // Any name of two or more characters passes: "ab" is accepted, while "a", an empty string
        // or null are rejected.
        return userName != null && userName.Length > 1;
    }

    public void turnOffViews() {
        ChangeNameView.SetActive(false);
        ChangeGodView.SetActive(false);
    }

    void sendNameChangeCall() {
        DelegateManager.ResponseDelegate callback = new DelegateManager.ResponseDelegate(nameChangeResponse);
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("name", UserName);
        parameters.Add("god", GodSelected);
        parameters.Add("class", ClassSelected);
        // The flag is set on GameManager before the request goes out, so it is already set when
        // the callback runs.
        GameManager.Instance.ResetCharChangeName = true;
        Rest.callAPI(parameters, RestAPICaller.APIType.RESET_PLAYER, callback);
    }

    void nameChangeResponse(string response) {
        // Outside Olympian view the settings view comes back whether the call succeeded or failed.
        if (!GameManager.Instance.OlympianView) {
            SettingsView.SetActive(true);
            ChangeNameView.SetActive(false);
            ChangeGodView.SetActive(false);
        }

        // Success needs a body longer than one character and no recorded API error; the account
        // keeps the current user's key and takes name and user_id from the response.
        if (response != null && response.Length > 1 && Rest.apiLastError == RestAPICaller.APIERROR.NONE) {
            SimpleJSON.JSONNode responseNode = SimpleJSON.JSONNode.Parse(response);
            UserAccount account = UserAccount.Instance.createUserWith((string) responseNode["name"], (string) responseNode["user_id"], GameManager.Instance.User.userKey);
            GameManager.Instance.User = account;
            Rest.callInitialPoll();
            Header.updateData();
        }
        else {
            // The error box title is read from GameManager's stored reset response rather than
            // from the response string passed in.
            handleApiErrors(string.Empty, string.Empty, GameManager.Instance.ResetCharChangeNameResp["error"].ToString());
        }
    }

    void handleApiErrors(string requestedUserName, string normalizedUserName, string errorTitle) {
        // With no recorded error, a box appears only when the two names differ; called from
        // nameChangeResponse both are empty, so nothing is shown.
        if (Rest.apiLastError == RestAPICaller.APIERROR.NONE) {
            if (!requestedUserName.Equals(normalizedUserName)) {
                itemFactory.addMessageBox("Username Changed", "The name you entered has been changed to meet our rules. Your username is " + normalizedUserName);
            }
        }
        else {
            // The network message is the fallback for any error besides ERROR_1 and ERROR_2;
            // ERROR_1 keeps the caller's title, ERROR_2 replaces it.
            string message = "Are you connected to the network?";
            switch (Rest.apiLastError) {
                case RestAPICaller.APIERROR.ERROR_1:
                    message = "That name invalid. Usernames must begin with a letter and be 4 to 20 characters in length.";
                    break;
                case RestAPICaller.APIERROR.ERROR_2:
                    errorTitle = "Failed to reset player";
                    message = "That name is not available; please pick another.";
                    break;
            }
            itemFactory.addMessageBox(errorTitle, message);
        }
    }
}
