/*
 * Runs the welcome screen. On start it finds the screen controller and wires the create, login,
 * music and sound buttons to handlers. The create and login clicks play a click sound, then tell
 * WelcomeManager to leave the welcome screen for the create-user or login screen, chosen by the
 * pressed button's object name. setControls skins the screen from a downloaded JSON node and a
 * SkinParser. The music and sound handlers toggle audio through GameManager state changes.
 */
using UnityEngine;

public class CWelcomeScreen : MonoBehaviour
{
    public GameObject background;
    public UIButton loginButton;
    public GameObject gameLogo;
    public GameObject soundButton;
    public GameObject musicButton;
    public GameObject welcomeLabel;
    public GameObject startLabel;
    public GameObject beginLabel;
    public UIButton createButton;
    public GameObject loginLabel;
    public GameObject musicLabel;
    public GameObject soundLabel;
    public GameObject splashWindow;
    private SimpleJSON.JSONNode screenJson;
    private WelcomeManager welScreen;

    // Start is called before the first frame update
    void Start()
    {
        // This needs a cloned screensController already in the scene. If Find returns null,
        // GetComponent throws and none of the button handlers below get added.
        welScreen = GameObject.Find("screensController(Clone)").GetComponent<WelcomeManager>();

        EventDelegate.Add(createButton.onClick, this.ButtonClicked);
        EventDelegate.Add(loginButton.onClick, this.ButtonClicked);

        EventDelegate.Add(musicButton.GetComponent<UIButton>().onClick, this.music);
        EventDelegate.Add(soundButton.GetComponent<UIButton>().onClick, this.sound);
        // Each time this screen starts, the tutorial flag is set back to true.
        GameManager.Instance.ShowTutorial = true;
    }

    //****************************************
    /// Button message handling
    //****************************************
    void ButtonClicked()
    {
        // The click sound is requested for every button routed here, before the name is checked.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);

        // The branch uses the scene object's name, so a renamed button falls through the switch
        // and only the click sound happens.
        string id = UIButton.current.name;
        switch (id)
        {
            case "createButton":
                welScreen.gotoScreen(WelcomeManager.DisplayScreen.WELCOMESCREEN, WelcomeManager.DisplayScreen.CREATEUSERSCREEN);
                break;
            case "loginButton":
                welScreen.gotoScreen(WelcomeManager.DisplayScreen.WELCOMESCREEN, WelcomeManager.DisplayScreen.LOGINSCREEN);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    //*************************************************
    /// set control values from the downloaded Json
    //*************************************************
    public void setControls(SimpleJSON.JSONNode welcomeNode, SkinParser skin)
    {
        SimpleJSON.JSONNode cells = welcomeNode["cells"];
        // Every image and label below is looked up under this single type, taken from the first
        // cell only.
        string type = (string)cells[0]["type"];
        background.GetComponent<UITexture>().mainTexture = skin.getImage(type, "background");
        splashWindow.GetComponent<UITexture>().mainTexture = skin.getImage(type, "splash_window");
        createButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "newgame_image");
        loginButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "login_image");
        gameLogo.GetComponent<UITexture>().mainTexture = skin.getImage(type, "logo");
        musicButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "music_image");
        soundButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "sound_image");
        skin.setLabel(welcomeLabel, type, "header");
        skin.setLabel(startLabel, type, "info");
        skin.setLabel(beginLabel, type, "begin");
        skin.setLabel(loginLabel, type, "sound");
        skin.setLabel(musicLabel, type, "sound");
        skin.setLabel(soundLabel, type, "sound");
    }

    // Toggle the music when pressed
    private void music()
    {
        // The click sound is requested first, then the music toggle.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        GameManager.Instance.ChangeState(GameManager.SoundState.MusicOnOff);
    }
    // Toggle the sound when pressed
    private void sound()
    {
        // The click sound is requested first, then the effects toggle.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        GameManager.Instance.ChangeState(GameManager.SoundState.SoundOnOff);
    }
}
