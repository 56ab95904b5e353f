/*
 * Runs the terms screen shown after class and patron selection. setControls skins the background,
 * header, sound controls and navigation buttons from the skin section named by the cell's type.
 * Start wires the buttons. Back returns to the class-and-patron screen. Next hands this GameObject
 * to WelcomeManager.createNewUser, and this class does no checks of its own first.
 */
using UnityEngine;
using SimpleJSON;

public class PlayerTermsControl : MonoBehaviour {

	public string TERMS_URL = "http://terms-host.example/static/elysiumclient/misc/terms.pdf";

	public GameObject background;
	public GameObject createBackground;
	public GameObject entryBox;
	public GameObject topHeader;
	public GameObject musicLabel;
	public GameObject soundLabel;
	public GameObject soundButton;
	public GameObject musicButton;

	public UIButton backButton;
	public UIButton nextButton;

	private WelcomeManager welScreen;


	// Use this for initialization
	void Start () {
	
		// Needs the instantiated screensController prefab to be present; otherwise Find returns
		// null and GetComponent throws.
		welScreen = GameObject.Find("screensController(Clone)").GetComponent<WelcomeManager>();
		
		EventDelegate.Add( backButton.onClick, ButtonClicked );
		EventDelegate.Add( nextButton.onClick, ButtonClicked );
		EventDelegate.Add( musicButton.GetComponent<UIButton>().onClick, music );
		EventDelegate.Add( soundButton.GetComponent<UIButton>().onClick, sound );
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Both navigation buttons come here and are told apart by GameObject name; the click sound
	/// plays first in every case.
	/// </summary>
	private void ButtonClicked () {
		
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );

		switch( UIButton.current.name ) {
			case "backButton":
				welScreen.gotoScreen( WelcomeManager.DisplayScreen.PLAYERTERMSSCREEN, WelcomeManager.DisplayScreen.PLAYERGODSCREEN );
			break;

			case "nextButton":

				// Passes this screen's GameObject, as the god screen does when it calls
				// tryValidWithMessage.
				welScreen.createNewUser( gameObject );

			break;

		}
	}

	/// <summary>
	/// The skin section is read from cells[0]["type"], so the JSON must supply it for the lookups
	/// to match.
	/// </summary>
	public void setControls( JSONNode createNode, SkinParser skin ) {

		JSONNode cells = createNode["cells"];
		string screenName = (string)cells[0]["type"];

		background.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "background" );
		createBackground.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "terms_background" );

		musicButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "music_image" );
		soundButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "sound_image" );

		skin.setLabel( musicLabel, screenName, "sound" );
		skin.setLabel( soundLabel, screenName, "sound" );
		skin.setLabel( topHeader, screenName, "top_header" );
		// Applied after setLabel so black overrides the skin's colour.
		topHeader.GetComponent<UILabel>().color = Color.black;

		backButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "back_image" );
		nextButton.GetComponent<UITexture>().mainTexture = skin.getImage( screenName, "next_image" );

	}

	/// <summary>
	/// Click sound first, then the music toggle through GameManager.
	/// </summary>
	private void music() {

		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.MusicOnOff );

	}

	private void sound() {

		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.ButtonClicked );
		SingeltonBase<GameManager>.Instance.ChangeState( GameManager.SoundState.SoundOnOff );

	}


}
