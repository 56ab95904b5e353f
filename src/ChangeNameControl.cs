/*
 * Skins a name-entry view and checks the name typed into it. Start finds the skin parser on the
 * object tagged MainController, puts the skin's images on this object and on a Done button, and
 * caches the UI item factory so validateUserName can report an empty name. The name field is read
 * from the Olympians panel clone.
 */
using UnityEngine;
using SimpleJSON;

public class ChangeNameControl : MonoBehaviour {

    private UIItemFactory itemFactory;
    private SettingsManager settingsManager;
    private SettingsParser settings;
    private SkinParser skin;
    private JSONNode screenJson;
    public UIButton DoneButton;

    private string changeNameId;
    private int changeNamePrice;


    void Start () {
        this.settings = GameObject.FindGameObjectWithTag ("MainController").GetComponent<SettingsParser>();
        this.skin = GameObject.FindGameObjectWithTag ("MainController").GetComponent<SkinParser>();
        this.gameObject.GetComponent<UITexture>().mainTexture = skin.getImageByName ("NameEmailEntry");

        // The serialized DoneButton gets the Done image when any of these three GameManager flags
        // is set. Otherwise the image goes on the Done child inside the settings panel clone, so
        // that panel must already be in the scene.
        if(SingeltonBase<GameManager>.Instance.OlympianView || SingeltonBase<GameManager>.Instance.OlympianChangeGod || SingeltonBase<GameManager>.Instance.OlympianResetCharacter)
        {
            DoneButton.GetComponent<UITexture>().mainTexture = skin.getImageByName ("Done");
        }
        else
        {
            GameObject.Find("SettingsPanel(Clone)").transform.Find("ChangeNameView").Find("Done").GetComponent<UITexture>().mainTexture = skin.getImageByName ("Done");
        }


        this.itemFactory = GameObject.Find ("_UIItemFactoryManager").GetComponent<UIItemFactory> ();
    }


	private bool validateUserName () {

        string gameObName = UIButton.current.name;

        string userNameText = GameObject.Find("OlympiansPanel(Clone)").transform.Find("ChangeNameView").Find("namefield").GetComponent<UIInput>().value;

        // An empty string fails and shows a message box. Any other value passes, including one
        // made only of spaces.
        if(userNameText == string.Empty)
        {
            this.itemFactory.addMessageBox ("Invalid Username", "Please enter a valid Username");
            return false;
        }

        return true;
    }
}
