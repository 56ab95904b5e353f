/*
 * Plays the theme music and button clicks on one AudioSource and reacts to GameManager's
 * sound-state events. Awake subscribes the handler, which dispatches on the current state to play
 * a click, stop playback, or flip the sound or music flag. Both flags live on GameManager as 0 or
 * 1 and are saved to PlayerPrefs on every toggle; StartupDone starts music from the stored flag.
 */
using UnityEngine;

/*
 Create in empty so that it is never destroyed on scene change. After createing an empty, it will 
 then be properly populated
 */

[RequireComponent(typeof(AudioSource))]
public class SoundManager : SingeltonBase<SoundManager> {


    private GameManager gameManager;
    public AudioSource MusicAudioSource;
    public AudioClip buttonSound;

    public override void Awake() {

        // GameManager.Instance must already exist here, since the subscription happens in Awake;
        // the object then survives scene loads so the handler stays attached.
        gameManager = GameManager.Instance;
        // Listen for sound state change events with a function
        gameManager.OnSoundStateChange += new GameManager.OnSoundStateChangeHandler(HandleOnSoundStateChange);
        DontDestroyOnLoad(gameObject);

    }



    // Use this for initialization
    void Start () {
        
    }


    public void StartupDone() {
        // A flag of 0 leaves the source without a clip; any other value loads the theme from
        // Resources and plays it.
        int music = gameManager.MusicsOn;
        if (music == 0)
        {
            MusicAudioSource.clip = null;	
        }
        else
        {
            MusicAudioSource.clip = (AudioClip) Resources.Load("Sounds/Elysium Theme");
            MusicAudioSource.Play();	
        }
    }

	public void HandleOnSoundStateChange () {
	
		// The state is read from GameManager at event time, so the handler acts on whatever state
		// was set just before the event fired.
		switch (gameManager.GetCurrentSoundState()) {
		    case GameManager.SoundState.ButtonClicked:
				ButtonSound();
				break;
			case GameManager.SoundState.SoundOnOff:
				SoundOnOff();
				break;
			case GameManager.SoundState.MusicOnOff:
				MusicOnOff();
				break;
			case GameManager.SoundState.NONE:
				None();
				break;
			default:
				break;
		}

    }

    void ButtonSound() {
        // Only a value of exactly 1 plays the click.
        if (gameManager.volumeOn == 1) {
            MusicAudioSource.PlayOneShot(buttonSound);
        }
    }

    void None()
    {
         MusicAudioSource.Stop();
    }


    void SoundOnOff() {
        int sounds = gameManager.volumeOn;
        // Flip: 0 becomes 1 and any other value becomes 0, then the new value is saved under
        // ELYSIUMSOUND so it persists between runs.
        if (sounds == 0) {
            // if sounds off then turn on
            gameManager.volumeOn = 1;
            PlayerPrefs.SetInt("ELYSIUMSOUND", 1);
        } 
        else {
            gameManager.volumeOn = 0;
            PlayerPrefs.SetInt("ELYSIUMSOUND", 0);
        }
		PlayerPrefs.Save();
    }

    void MusicOnOff()
    {
        int music = gameManager.MusicsOn;
        // Same flip as sound, but turning on also loads and plays the theme and turning off clears
        // the clip; saved under ELYSIUMMUSIC.
        if (music == 0) {
            // if music off then turn on
            gameManager.MusicsOn = 1;
            MusicAudioSource.clip = (AudioClip) Resources.Load("Sounds/Elysium Theme");
            MusicAudioSource.Play();
            PlayerPrefs.SetInt("ELYSIUMMUSIC", 1);
        }
        else
        {
            gameManager.MusicsOn = 0;
            MusicAudioSource.clip = null;
            PlayerPrefs.SetInt("ELYSIUMMUSIC", 0);
        }
        PlayerPrefs.Save();
    }

}
