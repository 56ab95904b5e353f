/*
 * Runs a screen for choosing a class and a patron god. Start finds the SettingsManager on the
 * olympians panel or the settings panel, depending on GameManager flags. It loads textures and
 * labels through setControls, empties both selections and wires the three class buttons and six
 * god buttons. Each click switches its group to the off textures, lights the pressed button, shows
 * that button's description and writes the matching name into SettingsManager.ClassSelected or
 * GodSelected. validateGodClass reads those two values and checks whichever ones the current mode
 * needs.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class ChangeGodControl : MonoBehaviour {
	public GameObject infoBox1;
	public GameObject infoBox2;
	public UIButton DoneButton;

	public GameObject screenLabel;
	public GameObject chooseTypeLabel;
	public GameObject chooseGodLabel;
	
	public UILabel chooseClass;
	public UILabel chooseGod;
	
	public GameObject class1;
	public GameObject class2;
	public GameObject class3;
	
	public GameObject class1Label;
	public GameObject class2Label;
	public GameObject class3Label;
	
	public GameObject god1;
	public GameObject god2;
	public GameObject god3;
	public GameObject god4;
	public GameObject god5;
	public GameObject god6;
	
	public GameObject god1Label;
	public GameObject god2Label;
	public GameObject god3Label;
	public GameObject god4Label;
	public GameObject god5Label;
	public GameObject god6Label;

	private Texture2D class1Off;
	private Texture2D class2Off;
	private Texture2D class3Off;
	private Texture2D class1On;
	private Texture2D class2On;
	private Texture2D class3On;
	
	private Texture2D god1Off;
	private Texture2D god2Off;
	private Texture2D god3Off;
	private Texture2D god4Off;
	private Texture2D god5Off;
	private Texture2D god6Off;
	private Texture2D god1On;
	private Texture2D god2On;
	private Texture2D god3On;
	private Texture2D god4On;
	private Texture2D god5On;
	private Texture2D god6On;

	/// <summary>
	/// Public, but Start always overwrites it with the SettingsManager found on the active panel.
	/// </summary>
	public SettingsManager settingsManager;
	
	private SettingsParser settings;
	private ScreenParser screen;
	private SkinParser skin;
	/// <summary>
	/// The screen name passed to parseScreen together with the player_choose_godclass item type.
	/// </summary>
	private string changeGodScreen = "login_or_create";
	
	private JSONNode screenJson;
	
	/// <summary>
	/// Index order matches the button numbers: god1 maps to GODS[0] and class3 maps to CLASSES[2].
	/// </summary>
	private string[] GODS;
	private string[] CLASSES;
	
	private UIItemFactory itemFactory;
	// Use this for initialization
	void Start () {
		// If any of the four olympian flags is set, the olympians panel supplies the
		// SettingsManager and DoneButton gets no handler here. Otherwise the settings panel
		// supplies it and DoneButton is wired. If the panel is missing, Find returns null and
		// GetComponent throws.
		if(SingeltonBase<GameManager>.Instance.OlympianView || SingeltonBase<GameManager>.Instance.OlympianChangeGod || SingeltonBase<GameManager>.Instance.OlympianResetCharacter || SingeltonBase<GameManager>.Instance.OlympianChangeClass) {
			settingsManager = GameObject.Find("OlympiansPanel(Clone)").GetComponent<SettingsManager>();	
		} else {
			settingsManager = GameObject.Find("SettingsPanel(Clone)").GetComponent<SettingsManager>();
			EventDelegate.Add(DoneButton.onClick, new EventDelegate.Callback(ButtonClicked));
		}
		
		this.settings = GameObject.FindGameObjectWithTag("MainController").GetComponent<SettingsParser>();
		this.screen = GameObject.FindGameObjectWithTag("MainController").GetComponent<ScreenParser>();
		this.skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();
		this.itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();

		screenJson = new JSONNode();
		
		this.screenJson = this.screen.parseScreen(changeGodScreen, "player_choose_godclass");
		// setControls only uses the inspector-assigned objects and the skin, so it can run before
		// GODS and CLASSES are filled.
		this.setControls(screenJson, skin);
		
		this.GODS = new String[] {"Aphrodite", "Ares", "Athena", "Demeter", "Poseidon", "Zeus"};		
		this.CLASSES = new String[] {"Philosopher", "Soldier", "Statesman"};
		
		this.chooseGod = this.chooseGodLabel.GetComponent<UILabel> ();
		this.chooseClass = this.chooseTypeLabel.GetComponent<UILabel> ();
		
		// class
		settingsManager.ClassSelected = String.Empty;
		// Together with the line above, this empties both selections, which validateGodClass
		// treats as nothing chosen.
		settingsManager.GodSelected = String.Empty;
		// All class buttons share one handler, which tells them apart by UIButton.current.name;
		// the god buttons below work the same way.
		EventDelegate.Add (this.class1.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.classSelected));
		EventDelegate.Add (this.class2.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.classSelected));
		EventDelegate.Add (this.class3.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.classSelected));
		
		EventDelegate.Add (this.god1.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.godSelected));
		EventDelegate.Add (this.god2.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.godSelected));
		EventDelegate.Add (this.god3.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.godSelected));
		EventDelegate.Add (this.god4.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.godSelected));
		EventDelegate.Add (this.god5.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.godSelected));
		EventDelegate.Add (this.god6.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.godSelected));
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	// When button is clicked, call respective method for button
	private void ButtonClicked() {    
        // Only a button named DoneButton does anything. A failed validation returns early. The
        // main menu change needs OlympianView to be true when clicked, although Start adds this
        // handler only when no olympian flag was set.
        string objName = UIButton.current.name;
        switch (objName) {
        case "DoneButton":
                if(!validateGodClass()) {     
                        return;
                }
                if(SingeltonBase<GameManager>.Instance.OlympianView) {
						SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
				}
                break;
        default:
                break;
        }
	}
	
	public void setControls(JSONNode playerGod, SkinParser skin) {
		
		// cells[0] must exist, because every label text below is read from it.
		JSONNode cells = playerGod ["cells"];
		
		string type = cells [0] ["type"];
		
		

		// The type read from cells is replaced, so every skin lookup below uses the fixed
		// player_choose_godclass item.
		type = "player_choose_godclass";
		
		this.class1Off = skin.getImage (type, "bClass1_image");
		this.class2Off = skin.getImage (type, "bClass2_image");
		this.class3Off = skin.getImage (type, "bClass3_image");
		
		this.class1On = skin.getImage (type, "bClass1_selected");
		this.class2On = skin.getImage (type, "bClass2_selected");
		this.class3On = skin.getImage (type, "bClass3_selected");
		
		// Every button starts with its off texture, matching the empty selections that Start sets.
		this.class1.GetComponent<UITexture> ().mainTexture = this.class1Off;
		this.class2.GetComponent<UITexture> ().mainTexture = this.class2Off;
		this.class3.GetComponent<UITexture> ().mainTexture = this.class3Off;
		
		this.god1Off = skin.getImage (type, "bGod1_image");
		this.god2Off = skin.getImage (type, "bGod2_image");
		this.god3Off = skin.getImage (type, "bGod3_image");
		this.god4Off = skin.getImage (type, "bGod4_image");
		this.god5Off = skin.getImage (type, "bGod5_image");
		this.god6Off = skin.getImage (type, "bGod6_image");
		
		this.god1On = skin.getImage (type, "bGod1_selected");
		this.god2On = skin.getImage (type, "bGod2_selected");
		this.god3On = skin.getImage (type, "bGod3_selected");
		this.god4On = skin.getImage (type, "bGod4_selected");
		this.god5On = skin.getImage (type, "bGod5_selected");
		this.god6On = skin.getImage (type, "bGod6_selected");
		
		this.god1.GetComponent<UITexture> ().mainTexture = this.god1Off;
		this.god2.GetComponent<UITexture> ().mainTexture = this.god2Off;
		this.god3.GetComponent<UITexture> ().mainTexture = this.god3Off;
		this.god4.GetComponent<UITexture> ().mainTexture = this.god4Off;
		this.god5.GetComponent<UITexture> ().mainTexture = this.god5Off;
		this.god6.GetComponent<UITexture> ().mainTexture = this.god6Off;
		
		this.infoBox1.GetComponent<UITexture>().mainTexture = skin.getImage (type, "info_box");
		this.infoBox2.GetComponent<UITexture>().mainTexture = skin.getImage (type, "info_box");
		
		skin.setLabel (this.class1Label, type, "lClass1");
		// The label style comes from the skin entry, and the text comes from the screen cell's
		// class and god names.
		this.class1Label.GetComponent<UILabel> ().text = cells [0] ["class1Name"];
		
		skin.setLabel (this.class2Label, type, "lClass2");
		this.class2Label.GetComponent<UILabel> ().text = cells [0] ["class2Name"];
		
		skin.setLabel (this.class3Label, type, "lClass3");
		this.class3Label.GetComponent<UILabel> ().text = cells [0] ["class3Name"];
		
		skin.setLabel (this.god1Label, type, "lGod1");
		this.god1Label.GetComponent<UILabel> ().text = cells [0] ["god1Name"];
		
		skin.setLabel (this.god2Label, type, "lGod2");
		this.god2Label.GetComponent<UILabel> ().text = cells [0] ["god2Name"];
		
		skin.setLabel (this.god3Label, type, "lGod3");
		this.god3Label.GetComponent<UILabel> ().text = cells [0] ["god3Name"];
		
		skin.setLabel (this.god4Label, type, "lGod4");
		this.god4Label.GetComponent<UILabel> ().text = cells [0] ["god4Name"];
		
		skin.setLabel (this.god5Label, type, "lGod5");
		this.god5Label.GetComponent<UILabel> ().text = cells [0] ["god5Name"];
		
		skin.setLabel (this.god6Label, type, "lGod6");
		this.god6Label.GetComponent<UILabel> ().text = cells [0] ["god6Name"];
		
		skin.setLabel(this.screenLabel, type, "top_header");
		// The color is assigned after setLabel, so the header text ends up white.
		this.screenLabel.GetComponent<UILabel>().color = Color.white;
		skin.setLabel (this.chooseTypeLabel, type, "header");
		skin.setLabel (this.chooseGodLabel, type, "header");
		this.DoneButton.gameObject.GetComponent<UITexture> ().mainTexture = skin.getImageByName ("Done");
	}
	
	private void classSelected() {
		
		string objName = UIButton.current.name;
		
		if (objName != null) {
			// Resetting all three buttons and the selection first leaves at most one button lit. A
			// name other than class1 to class3 leaves all buttons off and the selection empty.
			this.class1.GetComponent<UITexture> ().mainTexture = this.class1Off;
			this.class2.GetComponent<UITexture> ().mainTexture = this.class2Off;
			this.class3.GetComponent<UITexture> ().mainTexture = this.class3Off;
			this.settingsManager.ClassSelected = String.Empty;
			
			switch (objName) {
			case "class1":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.class1On;
				this.chooseClass.text = this.settings.getString ("class1Desc");
				// For example, pressing class2 shows class2On and the class2Desc text and stores
				// "Soldier".
				this.settingsManager.ClassSelected = this.CLASSES[0];
				break;
			case "class2":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.class2On;
				
				this.chooseClass.text = this.settings.getString ("class2Desc");
				this.settingsManager.ClassSelected = this.CLASSES[1];
				break;
			case "class3":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.class3On;
				this.chooseClass.text = this.settings.getString ("class3Desc");
				this.settingsManager.ClassSelected = this.CLASSES[2];
				break;
			}
		}
	}
	
	private void godSelected() {
		
		string objName = UIButton.current.name;
		
		if (objName != null) {
			// Follows the same reset-then-light pattern as classSelected. For example, pressing
			// god5 stores "Poseidon" and shows god5Desc.
			this.god1.GetComponent<UITexture> ().mainTexture = this.god1Off;
			this.god2.GetComponent<UITexture> ().mainTexture = this.god2Off;
			this.god3.GetComponent<UITexture> ().mainTexture = this.god3Off;
			this.god4.GetComponent<UITexture> ().mainTexture = this.god4Off;
			this.god5.GetComponent<UITexture> ().mainTexture = this.god5Off;
			this.god6.GetComponent<UITexture> ().mainTexture = this.god6Off;
			this.settingsManager.GodSelected = String.Empty;
			
			switch (objName) {
			case "god1":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.god1On;
				this.chooseGod.text = this.settings.getString ("god1Desc");
				this.settingsManager.GodSelected = this.GODS[0];
				break;
			case "god2":	
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.god2On;
				this.chooseGod.text = this.settings.getString ("god2Desc");
				this.settingsManager.GodSelected = this.GODS[1];
				break;
			case "god3":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.god3On;
				this.chooseGod.text = this.settings.getString ("god3Desc");
				this.settingsManager.GodSelected = this.GODS[2];
				break;
			case "god4":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.god4On;
				this.chooseGod.text = this.settings.getString ("god4Desc");
				this.settingsManager.GodSelected = this.GODS[3];
				break;
			case "god5":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.god5On;
				this.chooseGod.text = this.settings.getString ("god5Desc");
				this.settingsManager.GodSelected = this.GODS[4];
				break;
			case "god6":
				UIButton.current.GetComponent<UITexture> ().mainTexture = this.god6On;
				this.chooseGod.text = this.settings.getString ("god6Desc");
				this.settingsManager.GodSelected = this.GODS[5];
				break;
			}
		}
	}
	
	/// <summary>
	/// A failed check has to throw UnityException for this method to return false; any other
	/// exception propagates. The modes are checked in order: OlympianView and ChangeGod need a god,
	/// ChangeClass needs a class, and ResetCharacter or no flag at all needs both. The final
	/// else-if is always true when reached. For example, under OlympianChangeClass with no class
	/// chosen, the class check fails and the result is false. The checks rely on Start having set
	/// both values to String.Empty rather than null.
	/// </summary>
	public bool validateGodClass() {
		try {	
			if(SingeltonBase<GameManager>.Instance.OlympianView) {
				itemFactory.tryValidWithMessage(!settingsManager.GodSelected.Equals(String.Empty), "No Patron", "Please choose patron God.");
			} else if(SingeltonBase<GameManager>.Instance.OlympianResetCharacter) {	
				itemFactory.tryValidWithMessage(!settingsManager.ClassSelected.Equals(String.Empty), "No Class", "Please choose a class.");
				itemFactory.tryValidWithMessage(!settingsManager.GodSelected.Equals(String.Empty), "No Patron", "Please choose patron God.");
			} else if(SingeltonBase<GameManager>.Instance.OlympianChangeGod) {
				itemFactory.tryValidWithMessage(!settingsManager.GodSelected.Equals(String.Empty), "No Patron", "Please choose patron God.");
			} else if(SingeltonBase<GameManager>.Instance.OlympianChangeClass) {
				itemFactory.tryValidWithMessage(!settingsManager.ClassSelected.Equals(String.Empty), "No Class", "Please choose a class.");
			} else if(!SingeltonBase<GameManager>.Instance.OlympianView && !SingeltonBase<GameManager>.Instance.OlympianResetCharacter && !SingeltonBase<GameManager>.Instance.OlympianChangeGod && !SingeltonBase<GameManager>.Instance.OlympianChangeClass) {
				itemFactory.tryValidWithMessage(!settingsManager.ClassSelected.Equals(String.Empty), "No Class", "Please choose a class.");
				itemFactory.tryValidWithMessage(!settingsManager.GodSelected.Equals(String.Empty), "No Patron", "Please choose patron God.");
			}
		} catch(UnityException) {
			return false;
		}	
		return true;
	}
}
