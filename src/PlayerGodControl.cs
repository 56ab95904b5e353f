/*
 * Runs the class-and-patron selection screen. setControls skins every texture and label from a
 * SkinParser and the screen's JSON cells. Start finds the shared WelcomeManager, clears its
 * ClassSelected and GodSelected, and wires the NGUI click handlers. The class buttons and the god
 * buttons act as two separate radio groups: each handler resets its group to the unselected
 * textures, lights the clicked button, shows its description and writes the chosen name into
 * WelcomeManager. Next leads to the terms screen only after validateGodClass passes, back returns
 * to user creation, and every handler first asks GameManager for the click sound.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class PlayerGodControl : MonoBehaviour {

	public GameObject background;
	public GameObject createBackground;
	public GameObject infoBox1;
	public GameObject infoBox2;
	public GameObject musicLabel;
	public GameObject soundLabel;
	public GameObject soundButton;
	public GameObject musicButton;

	public UIButton backButton;
	public UIButton nextButton;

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

	/// <summary>
	/// Unselected (Off) and selected (On) textures, loaded only in setControls; the click handlers
	/// swap between them, so they stay null until setControls has run.
	/// </summary>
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

	private WelcomeManager welScreen;
	private SettingsParser settings;

	/// <summary>
	/// Names stored in WelcomeManager; index n-1 belongs to the button named classN or godN, so
	/// CLASSES needs three entries and GODS six.
	/// </summary>
	private string[] GODS;
	private string[] CLASSES;


	// Use this for initialization
	void Start () {
	
		// Needs a live GameObject named exactly "screensController(Clone)" and one tagged
		// MainController; if either is absent, Find returns null and the GetComponent call throws.
		welScreen = GameObject.Find("screensController(Clone)").GetComponent<WelcomeManager>();
		settings = GameObject.FindGameObjectWithTag("MainController").GetComponent<SettingsParser>();

		GODS = new string[]{"Aphrodite", "Ares", "Athena", "Demeter", "Poseidon", "Zeus"};
		CLASSES = new string[]{"Philosopher", "Soldier", "Statesman"};

		// Replaces the inspector-assigned chooseGod and chooseClass with the labels on the header
		// objects, so the descriptions shown on selection overwrite the header text.
		chooseGod = chooseGodLabel.GetComponent<UILabel>();
		chooseClass = chooseTypeLabel.GetComponent<UILabel>();

		// Both choices are cleared on every Start, so Next is refused until the player picks a
		// class and a god again.
		welScreen.ClassSelected = string.Empty;
		welScreen.GodSelected = string.Empty;

		// Both navigation buttons share one handler, which tells them apart by GameObject name.
		EventDelegate.Add( backButton.onClick, ButtonClicked );
		EventDelegate.Add( nextButton.onClick, ButtonClicked );

		EventDelegate.Add( class1.GetComponent<UIButton>().onClick, classSelected );
		EventDelegate.Add( class2.GetComponent<UIButton>().onClick, classSelected );
		EventDelegate.Add( class3.GetComponent<UIButton>().onClick, classSelected );

		EventDelegate.Add( god1.GetComponent<UIButton>().onClick, godSelected );
		EventDelegate.Add( god2.GetComponent<UIButton>().onClick, godSelected );
		EventDelegate.Add( god3.GetComponent<UIButton>().onClick, godSelected );
		EventDelegate.Add( god4.GetComponent<UIButton>().onClick, godSelected );
		EventDelegate.Add( god5.GetComponent<UIButton>().onClick, godSelected );
		EventDelegate.Add( god6.GetComponent<UIButton>().onClick, godSelected );

		EventDelegate.Add( musicButton.GetComponent<UIButton>().onClick, music );
		EventDelegate.Add( soundButton.GetComponent<UIButton>().onClick, sound );
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// UIButton.current is the button whose onClick is being dispatched; any name other than
	/// backButton or nextButton still plays the click sound but changes no screen.
	/// </summary>
	private void ButtonClicked () {
		
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );
		
		switch( UIButton.current.name ) {

			case "backButton":
				welScreen.gotoScreen( WelcomeManager.DisplayScreen.PLAYERGODSCREEN, WelcomeManager.DisplayScreen.CREATEUSERSCREEN );
			break;

			case "nextButton":
				// Stays on this screen when validation fails.
				if( !validateGodClass() ) { return; }
				welScreen.gotoScreen( WelcomeManager.DisplayScreen.PLAYERGODSCREEN, WelcomeManager.DisplayScreen.PLAYERTERMSSCREEN );
			break;
		}

	}

	/// <summary>
	/// Must run before any selection click, because it loads the On/Off textures the handlers swap;
	/// label texts come from the first cell of playerGod.
	/// </summary>
	public void setControls( JSONNode playerGod, SkinParser skin ) {

		JSONNode cells = playerGod["cells"];
		string screenName = (string)cells[0]["type"];
		// The cell's type is overwritten, so every skin lookup below uses the
		// player_choose_godclass section.
		screenName = "player_choose_godclass";

		background.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "background" );
		createBackground.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "create_background" );

		class1Off = skin.getImage( screenName, "bClass1_image" );
		class2Off = skin.getImage( screenName, "bClass2_image" );
		class3Off = skin.getImage( screenName, "bClass3_image" );

		class1On = skin.getImage( screenName, "bClass1_selected" );
		class2On = skin.getImage( screenName, "bClass2_selected" );
		class3On = skin.getImage( screenName, "bClass3_selected" );

		// All buttons start unselected, matching the empty choices set in Start.
		class1.GetComponent<UITexture>().mainTexture = class1Off;
		class2.GetComponent<UITexture>().mainTexture = class2Off;
		class3.GetComponent<UITexture>().mainTexture = class3Off;

		god1Off = skin.getImage( screenName, "bGod1_image" );
		god2Off = skin.getImage( screenName, "bGod2_image" );
		god3Off = skin.getImage( screenName, "bGod3_image" );
		god4Off = skin.getImage( screenName, "bGod4_image" );
		god5Off = skin.getImage( screenName, "bGod5_image" );
		god6Off = skin.getImage( screenName, "bGod6_image" );

		god1On = skin.getImage( screenName, "bGod1_selected" );
		god2On = skin.getImage( screenName, "bGod2_selected" );
		god3On = skin.getImage( screenName, "bGod3_selected" );
		god4On = skin.getImage( screenName, "bGod4_selected" );
		god5On = skin.getImage( screenName, "bGod5_selected" );
		god6On = skin.getImage( screenName, "bGod6_selected" );

		god1.GetComponent<UITexture>().mainTexture = god1Off;
		god2.GetComponent<UITexture>().mainTexture = god2Off;
		god3.GetComponent<UITexture>().mainTexture = god3Off;
		god4.GetComponent<UITexture>().mainTexture = god4Off;
		god5.GetComponent<UITexture>().mainTexture = god5Off;
		god6.GetComponent<UITexture>().mainTexture = god6Off;

		infoBox1.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "info_box" );
		infoBox2.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "info_box" );

		musicButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "music_image" );
		soundButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "sound_image" );


		// Each label is styled by the skin and then given its text from the cell's classNName or
		// godNName key.
		skin.setLabel( class1Label, screenName, "lClass1" );
		class1Label.GetComponent<UILabel>().text = (string)cells[0]["class1Name"];
		skin.setLabel( class2Label, screenName, "lClass2" );
		class2Label.GetComponent<UILabel>().text = (string)cells[0]["class2Name"];
		skin.setLabel( class3Label, screenName, "lClass3" );
		class3Label.GetComponent<UILabel>().text = (string)cells[0]["class3Name"];

		skin.setLabel( god1Label, screenName, "lGod1" );
		god1Label.GetComponent<UILabel>().text = (string)cells[0]["god1Name"];
		skin.setLabel( god2Label, screenName, "lGod2" );
		god2Label.GetComponent<UILabel>().text = (string)cells[0]["god2Name"];
		skin.setLabel( god3Label, screenName, "lGod3" );
		god3Label.GetComponent<UILabel>().text = (string)cells[0]["god3Name"];
		skin.setLabel( god4Label, screenName, "lGod4" );
		god4Label.GetComponent<UILabel>().text = (string)cells[0]["god4Name"];
		skin.setLabel( god5Label, screenName, "lGod5" );
		god5Label.GetComponent<UILabel>().text = (string)cells[0]["god5Name"];
		skin.setLabel( god6Label, screenName, "lGod6" );
		god6Label.GetComponent<UILabel>().text = (string)cells[0]["god6Name"];


		skin.setLabel( musicLabel, screenName, "sound" );
		skin.setLabel( soundLabel, screenName, "sound" );
		skin.setLabel( screenLabel, screenName, "top_header" );
		// Set after setLabel so the black colour wins over anything the skin applied.
		screenLabel.GetComponent<UILabel>().color = Color.black;
		skin.setLabel( chooseTypeLabel, screenName, "header" );
		skin.setLabel( chooseGodLabel, screenName, "header" );


		backButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "back_image" );
		Texture2D selectedBVImage = skin.getImage( screenName, "back_selected" );
		Texture2D disabledBVImage = skin.getImage( screenName, "back_selected" );

		nextButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "next_image" );
		
	}

	/// <summary>
	/// Resets all three class buttons and clears the stored class before the switch, so an
	/// unrecognised name leaves no class selected. Example: clicking class2 after class1 returns
	/// class1 to class1Off, lights class2, shows the class2Desc setting and stores CLASSES[1],
	/// "Soldier".
	/// </summary>
	private void classSelected() {
		
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );

		string buttonName = UIButton.current.name;
		// Returns before the reset, so a null name keeps the previous selection intact.
		if( buttonName == null ) { return; }

		class1.GetComponent<UITexture>().mainTexture = class1Off;
		class2.GetComponent<UITexture>().mainTexture = class2Off;
		class3.GetComponent<UITexture>().mainTexture = class3Off;
		welScreen.ClassSelected = string.Empty;

		switch( buttonName ) {

			case "class1":
				UIButton.current.GetComponent<UITexture>().mainTexture = class1On;
				chooseClass.text = settings.getString( "class1Desc" );
				welScreen.ClassSelected = CLASSES[0];
			break;

			case "class2":
				UIButton.current.GetComponent<UITexture>().mainTexture = class2On;
				chooseClass.text = settings.getString( "class2Desc" );
				welScreen.ClassSelected = CLASSES[1];
			break;

			case "class3":
				UIButton.current.GetComponent<UITexture>().mainTexture = class3On;
				chooseClass.text = settings.getString( "class3Desc" );
				welScreen.ClassSelected = CLASSES[2];
			break;
		}

	}

	/// <summary>
	/// Works like classSelected for the six god buttons. Example: clicking god4 lights it with
	/// god4On, shows the god4Desc setting and stores GODS[3], "Demeter".
	/// </summary>
	private void godSelected() {
		
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );

		string buttonName = UIButton.current.name;
		if( buttonName == null ) { return; }

		god1.GetComponent<UITexture>().mainTexture = god1Off;
		god2.GetComponent<UITexture>().mainTexture = god2Off;
		god3.GetComponent<UITexture>().mainTexture = god3Off;
		god4.GetComponent<UITexture>().mainTexture = god4Off;
		god5.GetComponent<UITexture>().mainTexture = god5Off;
		god6.GetComponent<UITexture>().mainTexture = god6Off;
		welScreen.GodSelected = string.Empty;

		switch( buttonName ) {

			case "god1":
				UIButton.current.GetComponent<UITexture>().mainTexture = god1On;
				chooseGod.text = settings.getString( "god1Desc" );
				welScreen.GodSelected = GODS[0];
			break;

			case "god2":
				UIButton.current.GetComponent<UITexture>().mainTexture = god2On;
				chooseGod.text = settings.getString( "god2Desc" );
				welScreen.GodSelected = GODS[1];
			break;

			case "god3":
				UIButton.current.GetComponent<UITexture>().mainTexture = god3On;
				chooseGod.text = settings.getString( "god3Desc" );
				welScreen.GodSelected = GODS[2];
			break;

			case "god4":
				UIButton.current.GetComponent<UITexture>().mainTexture = god4On;
				chooseGod.text = settings.getString( "god4Desc" );
				welScreen.GodSelected = GODS[3];
			break;

			case "god5":
				UIButton.current.GetComponent<UITexture>().mainTexture = god5On;
				chooseGod.text = settings.getString( "god5Desc" );
				welScreen.GodSelected = GODS[4];
			break;

			case "god6":
				UIButton.current.GetComponent<UITexture>().mainTexture = god6On;
				chooseGod.text = settings.getString( "god6Desc" );
				welScreen.GodSelected = GODS[5];
			break;
		
		}

	}

	/// <summary>
	/// Treats a UnityException from tryValidWithMessage as a failed check. The class check runs
	/// first, so if it throws, the god check is never reached. Returns true only when neither call
	/// throws.
	/// </summary>
	private bool validateGodClass() {

		try {
			welScreen.tryValidWithMessage(  !welScreen.ClassSelected.Equals( string.Empty ),
											"No Class",
											"Please choose a class.",
											gameObject );

			welScreen.tryValidWithMessage(  !welScreen.GodSelected.Equals( string.Empty ),
											"No Patron",
											"Please choose patron God.",
											gameObject );
		}

		catch( UnityException ) {
			return false;
		}

		return true;

	}

	/// <summary>
	/// Plays the click sound before the music toggle; both requests go through the same GameManager
	/// singleton.
	/// </summary>
	private void music() {

		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.MusicOnOff );

	}

	/// <summary>
	/// Same order as music, but it toggles sound effects.
	/// </summary>
	private void sound() {

		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.SoundOnOff );

	}

}
