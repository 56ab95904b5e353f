/*
 * Skins the footer buttons and turns their clicks into screen changes. setFooter, called when the
 * game opens and when the main menu is built, puts the skin image on each button and enables it.
 * ButtonClicked raises the click sound state and then picks the screen by the clicked button's
 * object name.
 */
using UnityEngine;

public class FooterManager : MonoBehaviour
{
    public UIButton footerHome;
    public UIButton footerQuest;
    public UIButton footerRivals;
    public UIButton footerGear;
    public UIButton footerInvites;

    void Start()
    {
        // The handler is shared, so the button objects' names must match the cases in
        // ButtonClicked.
        EventDelegate.Add(footerHome.onClick, ButtonClicked);
        EventDelegate.Add(footerQuest.onClick, ButtonClicked);
        EventDelegate.Add(footerGear.onClick, ButtonClicked);
        EventDelegate.Add(footerInvites.onClick, ButtonClicked);
    }

    public void setFooter()
    {
        SkinParser skin = MainManager.Instance.skin;
        setButton(footerHome, skin, "bb_home");
        setButton(footerQuest, skin, "bb_quests");
        setButton(footerRivals, skin, "bb_rivals");
        setButton(footerGear, skin, "bb_gear");
        setButton(footerInvites, skin, "bb_invites");
    }

    private void setButton(UIButton button, SkinParser skin, string image)
    {
        button.GetComponent<UITexture>().mainTexture = skin.getImageByName(image);
        // Buttons are enabled only here, after their image is set.
        button.isEnabled = true;
    }

    void ButtonClicked()
    {
        // Raising the ButtonClicked sound state first notifies sound listeners of the click before
        // the screen is rebuilt.
        GameManager.Instance.ChangeState(GameManager.SoundState.ButtonClicked);
        switch (UIButton.current.name)
        {
            case "footerHome":
                GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
                break;
            case "footerQuest":
                GameManager.Instance.ChangeState(GameManager.GameState.QUESTSCREEN);
                break;
            case "footerGear":
                GameManager.Instance.ChangeState(GameManager.GameState.GEARSCREEN);
                break;
            case "footerInvites":
                // on the Citizens screen its own footerInvites handler shows the Recruit view
                if (GameObject.Find("CitizensPanel(Clone)") == null)
                {
                    GameManager.Instance.ChangeState(GameManager.GameState.CITIZENSSCREEN);
                }
                break;
        }
    }
}
