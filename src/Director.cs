/*
 * Builds the game's persistent objects at load. It then starts either the welcome flow or, for a
 * saved login, an initial poll that opens the game. Opening waits for any message box to close,
 * shows the header and footer, and hands over to GameManager's tutorial or main menu screen.
 */
using System.Collections;
using UnityEngine;

public class Director : SingeltonBase<Director>
{
    /// <summary>
    /// Runs once as the game loads. Most names set here are looked up by name later, so renaming
    /// them breaks the lookups in MainManager, GameManager and UIItemFactory.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void CreateScene()
    {
        GameObject controller = new GameObject("controller");
        controller.tag = "MainController";
        controller.AddComponent<RestAPICaller>();
        controller.AddComponent<ScreenParser>();
        controller.AddComponent<SkinParser>();
        controller.AddComponent<SettingsParser>();

        GameObject factory = new GameObject("_UIItemFactoryManager");
        factory.AddComponent<UIItemFactory>();
        factory.AddComponent<RequestItem>();

        new GameObject("EmojiDictionary").AddComponent<EmojiDictionary>();

        // Renamed so that GameObject.Find("GameRoot") matches instead of the "(Clone)" name;
        // screens and message boxes are parented to it.
        GameObject root = Instantiate(Resources.Load("Prefabs/GameRoot") as GameObject);
        root.name = "GameRoot";

        Instantiate(Resources.Load("Prefabs/Loader") as GameObject);
    }

    void Start()
    {
        SoundManager.Instance.StartupDone();
        // A null user means no saved login, so the welcome screen runs instead.
        UserAccount user = UserAccount.Instance.createUserWithPlayerPrefs();
        if (user != null)
        {
            GameManager.Instance.User = user;
            authenticatedUser();
        }
        else
        {
            GetComponent<WelcomeManager>().StartWelcome();
        }
    }

    public void authenticatedUser()
    {
        GameObject.Find("controller").GetComponent<RestAPICaller>().callInitialPoll(enterGame);
    }

    // a saved login the server refuses starts over at the welcome screen
    private void enterGame(string response)
    {
        if (response == "")
        {
            GetComponent<WelcomeManager>().StartWelcome();
            return;
        }
        StartCoroutine(openGame());
    }

    // A message the sign-up left on the welcome screen is read before the game opens.
    private IEnumerator openGame()
    {
        while (GameObject.Find("MessageBoxItem(Clone)") != null)
        {
            yield return null;
        }
        GameObject header = GameObject.FindGameObjectWithTag("HeaderPanel").transform.Find("Header").gameObject;
        header.SetActive(true);
        header.GetComponent<HeaderManager>().setHeader();
        GameObject footer = GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").gameObject;
        footer.SetActive(true);
        footer.GetComponent<FooterManager>().setFooter();
        // ShowTutorial picks the tutorial screen over the main menu.
        GameManager.Instance.ChangeState(GameManager.Instance.ShowTutorial ? GameManager.GameState.TUTORIALSCREEN : GameManager.GameState.MAINMENUSCREEN);
    }
}
