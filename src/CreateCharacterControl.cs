/*
 * Runs the account-creation screen. Start finds the welcome manager and the UI item factory by
 * their scene object names, then connects the back, next, music and sound buttons and the name
 * field to handlers in this component. Typing a name replaces the placeholder label with an
 * emoji-rendered copy of the text. The next button runs three checks through the welcome manager;
 * only if none of them throws a UnityException are the four field values handed over and the
 * screen changed. setControls applies skin images, label styles and colours, using the type read
 * from the first JSON cell.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class CreateCharacterControl : MonoBehaviour
{
    public GameObject topHeader;
    public GameObject background;
    public GameObject createBackground;
    public GameObject nameBox;
    public GameObject nameBoxLabel;
    public GameObject emailBox;
    public GameObject emailBoxLabel;
    public GameObject passwordBox;
    public GameObject passwordBoxLabel;
    public GameObject musicLabel;
    public GameObject soundLabel;
    public GameObject soundButton;
    public GameObject musicButton;
    public UIButton backButton;
    public UIButton nextButton;
    public GameObject nameField;
    public GameObject emailField;
    public GameObject pass1Field;
    public GameObject pass2Field;
    private WelcomeManager welScreen;
    private UIItemFactory itemFactory;

    // Start is called before the first frame update
    void Start()
    {
        // The lookup needs these exact object names to exist when Start runs; if Find returns
        // null, the GetComponent call on it fails.
        welScreen = GameObject.Find("screensController(Clone)").GetComponent<WelcomeManager>();
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();

        // Both buttons share one handler, which tells them apart by the name of UIButton.current.
        EventDelegate.Add(backButton.onClick, this.ButtonClicked);
        EventDelegate.Add(nextButton.onClick, this.ButtonClicked);

        EventDelegate.Add(musicButton.GetComponent<UIButton>().onClick, this.music);
        EventDelegate.Add(soundButton.GetComponent<UIButton>().onClick, this.sound);

        // This fires on every change to the name input, so the emoji text stays in step with what
        // is typed.
        EventDelegate.Add(nameField.GetComponent<UIInput>().onChange, this.userNameLabelChanged);

    }

    // ************************************************************************
    //
    // Method: [userNameLabelChanged]
    //
    // Description: Replaces the name where there are emojis contained
    //
    // ************************************************************************

    private void userNameLabelChanged()
    {
        // An empty value clears and hides the emoji text and shows the placeholder label again;
        // any other value hides the label and shows the converted text.
        if (nameField.GetComponent<UIInput>().value.Length > 0)
        {
            nameBox.transform.Find("ContainerName/Label").gameObject.SetActive(false);
            nameBox.transform.Find("ContainerName/TextEmoji").GetComponent<TextMeshProUGUI>().text = PlayerManager.Instance.SetEmojiInInput(nameField.GetComponent<UIInput>().value);
            nameBox.transform.Find("ContainerName/TextEmoji").gameObject.SetActive(true);
        }
        else
        {
            nameBox.transform.Find("ContainerName/TextEmoji").GetComponent<TextMeshProUGUI>().text = string.Empty;
            nameBox.transform.Find("ContainerName/TextEmoji").gameObject.SetActive(false);
            nameBox.transform.Find("ContainerName/Label").gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    //****************************************
    /// Button message handling
    //****************************************
    void ButtonClicked()
    {
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);

        // The switch matches on the buttons' GameObject names. If a button is renamed in the
        // scene, its clicks only play the click sound.
        string id = UIButton.current.name;
        switch (id)
        {
            case "backButton":
                welScreen.gotoScreen(WelcomeManager.DisplayScreen.CREATEUSERSCREEN, WelcomeManager.DisplayScreen.WELCOMESCREEN);
                break;
            case "nextButton":
                // If validation fails, the break keeps the user on this screen.
                if (!validateUserInput())
                {
                    break;
                }
                // The keys are fixed strings, and both password entries are passed, so the pair
                // can be compared later.
                Dictionary<string, string> userDetails = new Dictionary<string, string>();
                userDetails.Add("username", nameField.GetComponent<UIInput>().value);
                userDetails.Add("useremail", emailField.GetComponent<UIInput>().value);
                userDetails.Add("userpass1", pass1Field.GetComponent<UIInput>().value);
                userDetails.Add("userpass2", pass2Field.GetComponent<UIInput>().value);
                // The data is handed over before the screen changes to the next one.
                welScreen.userData(userDetails);
                welScreen.gotoScreen(WelcomeManager.DisplayScreen.CREATEUSERSCREEN, WelcomeManager.DisplayScreen.PLAYERGODSCREEN);
                break;
        }
    }

    //*************************************************
    /// set control values from the downloaded Json
    //*************************************************
    public void setControls(SimpleJSON.JSONNode createNode, SkinParser skin)
    {
        SimpleJSON.JSONNode cells = createNode["cells"];
        // Every image and label below is looked up under this single type, taken from the first
        // cell only.
        string type = (string)cells[0]["type"];
        background.GetComponent<UITexture>().mainTexture = skin.getImage(type, "background");
        createBackground.GetComponent<UITexture>().mainTexture = skin.getImage(type, "create_background");
        // The name and email boxes share one texture key.
        nameBox.GetComponent<UITexture>().mainTexture = skin.getImage(type, "name_email_box");
        emailBox.GetComponent<UITexture>().mainTexture = skin.getImage(type, "name_email_box");
        passwordBox.GetComponent<UITexture>().mainTexture = skin.getImage(type, "password_box");
        musicButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "music_image");
        soundButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "sound_image");
        skin.setLabel(musicLabel, type, "sound");
        skin.setLabel(soundLabel, type, "sound");
        skin.setLabel(topHeader, type, "top_header");
        // The colour is set after setLabel, so this fixed colour is the final one.
        topHeader.GetComponent<UILabel>().color = Color.black;
        skin.setLabel(nameBoxLabel, type, "header");
        skin.setLabel(emailBoxLabel, type, "header");
        skin.setLabel(passwordBoxLabel, type, "header");
        // These three label colours are also applied after their setLabel calls, so yellow is what
        // ends up shown.
        nameBoxLabel.GetComponent<UILabel>().color = Color.yellow;
        emailBoxLabel.GetComponent<UILabel>().color = Color.yellow;
        passwordBoxLabel.GetComponent<UILabel>().color = Color.yellow;
        backButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "back_image");
        nextButton.GetComponent<UITexture>().mainTexture = skin.getImage(type, "next_image");
    }

    //*************************************************
    /// Method to validate user input
    //*************************************************
    private bool validateUserInput()
    {
        try
        {
            // The checks run in order: username, then email, then password. If one throws a
            // UnityException, the remaining checks are skipped and false is returned.
            welScreen.tryValidWithMessage(welScreen.userNameValid(nameField.GetComponent<UIInput>().value),
                "Invalid Username", "Please enter a valid Username", this.gameObject);
            welScreen.tryValidWithMessage(welScreen.userEmailValid(emailField.GetComponent<UIInput>().value),
                "Invalid Email", "Please enter a valid Email", this.gameObject);
            // Both password entries go into one check, so a mismatch and a bad password give the
            // same message.
            welScreen.tryValidWithMessage(welScreen.passValid(pass1Field.GetComponent<UIInput>().value, pass2Field.GetComponent<UIInput>().value),
                "Invalid Password", "Please enter a valid Password", this.gameObject);
        }
        catch (UnityException)
        {
            return false;
        }
        return true;
    }

    // Toggle the music when pressed
    private void music()
    {
        // The click sound state is sent first, then the music toggle.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        GameManager.Instance.ChangeState(GameManager.SoundState.MusicOnOff);
    }
    // Toggle the sound when pressed
    private void sound()
    {
        // The order is the same here: the click sound state first, then the sound-effects toggle.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        GameManager.Instance.ChangeState(GameManager.SoundState.SoundOnOff);
    }
}
