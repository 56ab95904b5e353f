/*
 * Caches the controller and factory components that the screens share, and builds the main menu.
 * setMainMenu skins the background and eleven menu entries, wires each entry to menuClicked and
 * refreshes the footer. menuClicked maps the clicked entry back to a screen.
 */
using UnityEngine;

public class MainManager : SingeltonBase<MainManager>
{
    public SkinParser skin;
    public ScreenParser screen;
    public RestAPICaller Rest;
    public UIItemFactory itemFactory;
    public SettingsParser settingsParser;

    private string[] menuImages = { "mm_profile", "mm_treasury", "mm_temple", "mm_levelup", "mm_property", "mm_quests", "mm_gear", "mm_citizens", "mm_clans", "mm_olympians", "mm_mysettings" };
    /// <summary>
    /// Parallel to menuImages: the entry at the same index opens this state, so "mm_gear" at index
    /// 6 opens GEARSCREEN.
    /// </summary>
    private GameManager.GameState[] menuStates = { GameManager.GameState.PROFILESCREEN, GameManager.GameState.TREASURYSCREEN, GameManager.GameState.TEMPLESCREEN, GameManager.GameState.LEVELUPSCREEN, GameManager.GameState.PROPERTYSCREEN, GameManager.GameState.QUESTSCREEN, GameManager.GameState.GEARSCREEN, GameManager.GameState.CITIZENSSCREEN, GameManager.GameState.CLANSSCREEN, GameManager.GameState.OLYMPIANSSCREEN, GameManager.GameState.SETTINGSSCREEN };

    public override void Awake()
    {
        // Needs the objects Director.CreateScene made, found by their exact names.
        GameObject controller = GameObject.Find("controller");
        skin = controller.GetComponent<SkinParser>();
        screen = controller.GetComponent<ScreenParser>();
        Rest = controller.GetComponent<RestAPICaller>();
        settingsParser = controller.GetComponent<SettingsParser>();
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
    }

    public void setMainMenu(GameObject menu)
    {
        menu.transform.Find("background").GetComponent<UITexture>().mainTexture = skin.getImageByName("background");
        foreach (string image in menuImages)
        {
            Texture2D texture = skin.getImageByName(image);
            texture.name = image;
            // Each menu child is named after its image, and menuClicked relies on that name.
            GameObject entry = menu.transform.Find(image).gameObject;
            entry.GetComponent<UITexture>().mainTexture = texture;
            EventDelegate.Add(entry.GetComponent<UIButton>().onClick, menuClicked);
        }
        GameObject.FindGameObjectWithTag("FooterPanel").transform.Find("Footer").GetComponent<FooterManager>().setFooter();
    }

    private void menuClicked()
    {
        // A button name that is not in menuImages gives index -1, which makes the array lookup
        // throw.
        GameManager.Instance.ChangeState(menuStates[System.Array.IndexOf(menuImages, UIButton.current.name)]);
    }
}
