/*
 * Runs the login form in the welcome flow. It skins its images from the downloaded screen JSON and
 * validates the username and password through WelcomeManager. On success it hides the form, shows
 * an authenticating indicator and passes the credentials to WelcomeManager.loginUser. The back
 * button returns to the welcome screen, and the music and sound buttons raise sound states on
 * GameManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginControl : MonoBehaviour
{
    public GameObject background;
    public GameObject loginBackground;
    public GameObject loginSoundButton;
    public GameObject loginMusicButton;
    public UIButton backButton;
    public UIButton loginButton;
    public GameObject nameField;
    public GameObject passField;
    private WelcomeManager welScreen;

    // Start is called before the first frame update
    void Start()
    {
        // The WelcomeManager sits on the cloned screensController object, which must exist when
        // this form starts.
        welScreen = GameObject.Find("screensController(Clone)").GetComponent<WelcomeManager>();

        // Both buttons share one handler that branches on the clicked object's name.
        EventDelegate.Add(backButton.onClick, this.ButtonClicked);
        EventDelegate.Add(loginButton.onClick, this.ButtonClicked);

        EventDelegate.Add(loginMusicButton.GetComponent<UIButton>().onClick, this.music);
        EventDelegate.Add(loginSoundButton.GetComponent<UIButton>().onClick, this.sound);
    }

    //****************************************
    /// Button message handling
    //****************************************
    void ButtonClicked()
    {
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);

        string id = UIButton.current.name;
        switch (id)
        {
            case "backButton":
                welScreen.gotoScreen(WelcomeManager.DisplayScreen.LOGINSCREEN, WelcomeManager.DisplayScreen.WELCOMESCREEN);
                break;
            case "loginButton":
                // When either check throws UnityException, the catch leaves the handler. The
                // password is then checked only after a valid username, and no request is sent.
                try
                {
                    welScreen.tryValidWithMessage(welScreen.userNameValid(nameField.GetComponent<UIInput>().value),
                        "Invalid Username", "Please enter a valid Username", this.gameObject);
                    welScreen.tryValidWithMessage(welScreen.singlePassValid(passField.GetComponent<UIInput>().value),
                        "Invalid Password", "Please enter a valid Password", this.gameObject);
                }
                catch (UnityException)
                {
                    break;
                }
                // The form and its buttons are hidden while authenticating, so they cannot be
                // pressed again during the request.
                loginBackground.SetActive(false);
                loginSoundButton.SetActive(false);
                loginMusicButton.SetActive(false);
                background.transform.Find("authenticating").gameObject.SetActive(true);
                Dictionary<string, string> loginDetails = new Dictionary<string, string>();
                loginDetails.Add("username", nameField.GetComponent<UIInput>().value);
                loginDetails.Add("password", passField.GetComponent<UIInput>().value);
                welScreen.loginUser(loginDetails, this.gameObject);
                break;
        }
    }

    //*************************************************
    /// set control values from the downloaded Json
    //*************************************************
    public void setControls(SimpleJSON.JSONNode loginNode, SkinParser skin)
    {
        // The first cell's type names the skin section that every image below is read from.
        string type = (string)loginNode["cells"][0]["type"];
        background.GetComponent<UITexture>().mainTexture = skin.getImage(type, "background");
        loginMusicButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "music_image");
        loginSoundButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "sound_image");
        backButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "back_image");
        loginButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "login_image");
    }

    // Toggle the music when pressed
    private void music()
    {
        // Two states are raised in turn, the click and then the toggle, so listeners are notified
        // twice.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        GameManager.Instance.ChangeState(GameManager.SoundState.MusicOnOff);
    }
    // Toggle the sound when pressed
    private void sound()
    {
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        GameManager.Instance.ChangeState(GameManager.SoundState.SoundOnOff);
    }
}
