/*
 * Holds shared game state and switches screens. ChangeState(GameState) destroys the current panel,
 * loads the matching prefab under GameRoot and gives some screens their skin and layout data.
 * ChangeState(SoundState) records a sound request and raises OnSoundStateChange for listeners,
 * which read the value back with GetCurrentSoundState. Public flags and stored responses carry
 * context between screens, and entering the main menu clears the viewing flags. DownloadTexture
 * caches images on disk by file name.
 */
using System.Collections;
using System.IO;
using SimpleJSON;
using UnityEngine;

public class GameManager : SingeltonBase<GameManager>
{
    public enum GameState { WELCOMESCREEN, MAINMENUSCREEN, PROFILESCREEN, TREASURYSCREEN, TEMPLESCREEN, LEVELUPSCREEN, PROPERTYSCREEN, QUESTSCREEN, GEARSCREEN, CITIZENSSCREEN, CLANSSCREEN, OLYMPIANSSCREEN, SETTINGSSCREEN, TUTORIALSCREEN }
    public enum SoundState { ButtonClicked, SoundOnOff, MusicOnOff, NONE }

    public delegate void OnSoundStateChangeHandler();
    public event OnSoundStateChangeHandler OnSoundStateChange;

    /// <summary>
    /// Indexed by the GameState value, so the order must match the enum: GEARSCREEN is 8 and loads
    /// "Prefabs/Screens/GearsPanel".
    /// </summary>
    private string[] panels = { "WelcomeScreenPanel", "MainMenuPanel", "ProfilePanel", "TreasuryPanel", "TemplePanel", "LevelupPanel", "PropertiesPanel", "QuestPanel", "GearsPanel", "CitizensPanel", "ClansPanel", "OlympiansPanel", "SettingsPanel", "TutorialPanel" };
    private GameObject currentPanel;
    private SoundState soundState = SoundState.NONE;

    public int volumeOn;
    public int MusicsOn;

    public bool OlympianView;
    public bool OlympianChangeGod;
    public bool OlympianResetCharacter;
    public bool OlympianChangeClass;
    public bool RivalView;
    public bool BattleScreenProfilePanel;
    public bool BattleScreenBattleMessagesPanel;
    public bool BattleScreenMessagesPanel;
    public bool BountyAttackClicked;
    public bool RivalAttackClicked;
    public bool BountiesButtonClickedName;
    public bool WallMessagesFromFeedsPanel;
    public bool SignUp;
    public bool ResetCharChangeName;
    public bool ShowTutorial;

    public string profileResponse = "";
    public string clientResponse = "";
    public string RivalResponse = "";
    public string BlockedUserList = "";
    public UserAccount User;
    public JSONNode SignUpResp = new JSONClass();
    public JSONNode ResetCharChangeNameResp = new JSONClass();
    public float time;

    public override void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Both default to 1 when nothing has been saved under these keys.
        volumeOn = PlayerPrefs.GetInt("ELYSIUMSOUND", 1);
        MusicsOn = PlayerPrefs.GetInt("ELYSIUMMUSIC", 1);
    }

    // a screen its own code destroyed (Clans' back) leaves the main menu
    void Update()
    {
        // The first check skips the start, before any screen exists. The second uses Unity's
        // overloaded comparison, which is true once the panel object has been destroyed.
        if (!ReferenceEquals(currentPanel, null) && currentPanel == null)
        {
            ChangeState(GameState.MAINMENUSCREEN);
        }
    }

    public void ChangeState(SoundState state)
    {
        // Stored before the event is raised, so handlers see the new value through
        // GetCurrentSoundState.
        soundState = state;
        if (OnSoundStateChange != null)
        {
            OnSoundStateChange();
        }
    }

    public SoundState GetCurrentSoundState()
    {
        return soundState;
    }

    public void ChangeState(GameState state)
    {
        if (currentPanel != null)
        {
            // Destroy takes effect at the end of the frame, and currentPanel is reassigned at once
            // below, so Update never sees this panel as destroyed.
            Destroy(currentPanel);
        }
        if (state == GameState.MAINMENUSCREEN)
        {
            // Returning to the main menu ends any Olympian, rival, battle-screen or
            // wall-from-feeds view, so later screens open in their default mode.
            OlympianView = OlympianChangeGod = OlympianResetCharacter = OlympianChangeClass = false;
            RivalView = BattleScreenProfilePanel = BattleScreenBattleMessagesPanel = BattleScreenMessagesPanel = false;
            WallMessagesFromFeedsPanel = false;
        }
        currentPanel = NGUITools.AddChild(GameObject.Find("GameRoot"), Resources.Load("Prefabs/Screens/" + panels[(int)state]) as GameObject);

        MainManager main = MainManager.Instance;
        switch (state)
        {
            case GameState.MAINMENUSCREEN:
                main.setMainMenu(currentPanel);
                break;
            case GameState.LEVELUPSCREEN:
                currentPanel.GetComponent<LevelupControl>().setControls(null, main.skin);
                break;
            case GameState.SETTINGSSCREEN:
                JSONNode settingsNode = main.screen.parseScreen("settings_scene");
                currentPanel.GetComponent<SettingsControl>().setControls(settingsNode, settingsNode, main.skin);
                break;
            case GameState.CITIZENSSCREEN:
                StartCoroutine(setCitizens(currentPanel.GetComponent<CitizensControl>(), main));
                break;
            case GameState.CLANSSCREEN:
                currentPanel.GetComponent<ClansControl>().setControls(null, main.skin);
                break;
        }
    }

    // CitizensControl.setControls needs what its Start looks up
    private IEnumerator setCitizens(CitizensControl citizens, MainManager main)
    {
        yield return null;
        // The Citizens data is parsed from two scene definitions, one of them the recruit view.
        JSONNode citizensNode = main.screen.parseScreen("citizens_scene", "citizen_recruit_scene");
        citizens.setControls(citizensNode, main.skin);
        citizens.setHeaderControls(citizensNode, main.skin);
    }

    public void TabSelection(GameObject[] tabs, GameObject selected)
    {
        SkinParser skin = MainManager.Instance.skin;
        foreach (GameObject tab in tabs)
        {
            // The selected tab gets the "tab_selected" image and every other tab gets the skin's
            // tab bar image; the texture name records which is which.
            Texture2D texture = tab == selected ? skin.getImageByName("tab_selected") : skin.getImage("tab_bar", "tab_image");
            texture.name = tab == selected ? "tab_selected" : "tab";
            tab.GetComponent<UITexture>().mainTexture = texture;
        }
    }

    public IEnumerator DownloadTexture(UITexture target, string url, string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        // LoadImage replaces this empty 0 by 0 texture with the image's real size.
        Texture2D texture = new Texture2D(0, 0);
        if (File.Exists(path))
        {
            texture.LoadImage(File.ReadAllBytes(path));
        }
        else
        {
            WWW www = new WWW(url);
            yield return www;
            // On a network error or an empty body, nothing is cached and the target keeps its
            // current texture.
            if (www.error != null || www.bytes.Length == 0)
            {
                yield break;
            }
            File.WriteAllBytes(path, www.bytes);
            texture.LoadImage(www.bytes);
        }
        texture.name = fileName;
        // The target may have been destroyed while the download was pending.
        if (target != null)
        {
            target.mainTexture = texture;
        }
    }
}
