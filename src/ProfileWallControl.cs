/*
 * Rebuilds the profile wall each time it is enabled. It clears the scroll view, then adds the
 * send-message box and one item per message in the wall category. The messages come from the rival
 * under RivalView, otherwise from the player.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ProfileWallControl : MonoBehaviour
{
    private int wallCategory = 2;

    void OnEnable()
    {
        addMessageBox();
    }

    public void addMessageBox()
    {
        JSONNode messages = GameManager.Instance.RivalView ? PlayerManager.Instance.rivalmessages : PlayerManager.Instance.messages;
        UIItemFactory itemFactory = MainManager.Instance.itemFactory;
        GameObject scrollView = transform.Find("ScrollView").gameObject;
        itemFactory.removeAllChildren(scrollView);

        GameObject sendItem = NGUITools.AddChild(scrollView, Resources.Load("Prefabs/UIItemControls/WallSendMessage") as GameObject);
        // The send box is named with the category number, "2".
        sendItem.name = wallCategory.ToString();

        JSONNode wall = PlayerManager.Instance.getMessagesOfCategory(messages, wallCategory);
        for (int i = 0; i < wall.Count; i++)
        {
            Dictionary<string, string> item = new Dictionary<string, string>();
            item.Add("name", "WallMessageItem");
            item.Add("sender", wall[i]["sender"]);
            item.Add("body", PlayerManager.Instance.DecodeEncodedNonAsciiCharacters(wall[i]["body"]));
            item.Add("date", wall[i]["date"]);
            // Each message item is named with its message id.
            NGUITools.AddChild(scrollView, itemFactory.GetUIItem(item)).name = wall[i]["id"];
        }
    }
}
