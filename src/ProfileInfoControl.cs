/*
 * Fills the profile screen's info and battle labels from the player's stored profile response, or
 * from the rival's profile when RivalView is set. Each label child is found by name and gets a
 * fixed caption before its value.
 */
using SimpleJSON;
using UnityEngine;

public class ProfileInfoControl : MonoBehaviour
{
    public void setControlsInfo(JSONNode createNode, SkinParser skin)
    {
        JSONNode profile = getProfile();
        setLabel("classGod", profile["class"] + " of " + profile["god"]);
        setLabel("level", "Level " + profile["level"]);
        setLabel("armySize", "Army Size " + profile["army_size"]);
        setLabel("attack", "Attack " + profile["attack_skill"]);
        setLabel("defense", "Defense " + profile["defense_skill"]);
    }

    public void setControlsBattles(JSONNode createNode, SkinParser skin)
    {
        JSONNode profile = getProfile();
        setLabel("battlesWon", "Battles Won " + profile["battles_won"]);
        setLabel("battlesLost", "Battles Lost " + profile["battles_lost"]);
        setLabel("questsDone", "Quests Done " + profile["quests_done"]);
    }

    private JSONNode getProfile()
    {
        // RivalResponse holds the profile under "rival_profile", while profileResponse is the
        // profile itself; both are parsed on each call.
        if (GameManager.Instance.RivalView)
        {
            return JSON.Parse(GameManager.Instance.RivalResponse)["rival_profile"];
        }
        return JSON.Parse(GameManager.Instance.profileResponse);
    }

    private void setLabel(string name, string text)
    {
        transform.Find(name).GetComponent<UILabel>().text = text;
    }
}
