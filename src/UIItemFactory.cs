/*
 * Builds UI items from prefabs in the UI item folder and shows message and alert boxes under
 * GameRoot. GetUIItem fills a prefab's labels from a dictionary. The boxes are built with it and
 * get handlers that destroy them. tryValidWithMessage pairs a message box with an exception that
 * stops the caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemFactory : MonoBehaviour
{
    public bool isLoadingView;

    private string uiItemFolder = "Prefabs/UIItemControls/";
    /// <summary>
    /// Maps definition keys to label child paths; other keys are used as the path directly.
    /// </summary>
    private Dictionary<string, string> labels = new Dictionary<string, string>()
    {
        { "playerName", "name" }, { "playerLevel", "level" }, { "owned", "ownedAmount" }, { "upkeep", "upKeepAmount" },
        { "itemname", "itemName" }, { "buyamount", "buyButton/buyButtonValue" }, { "sellamount", "sellButton/sellButtonValue" },
        { "cost", "price" }, { "tabName", "label" }
    };

    public GameObject GetUIItem(Dictionary<string, string> definations)
    {
        // Request items are built by RequestItem, which CreateScene adds to this same object.
        if (definations["name"] == "RequestItem")
        {
            return GetComponent<RequestItem>().CreateRequestItem(definations);
        }
        // Returns the loaded prefab, which callers instantiate with NGUITools.AddChild. "name"
        // picks the prefab and "skinType" is skipped, so "buyamount" sets the label at
        // "buyButton/buyButtonValue".
        GameObject item = Resources.Load(uiItemFolder + definations["name"]) as GameObject;
        foreach (KeyValuePair<string, string> definition in definations)
        {
            if (definition.Key != "name" && definition.Key != "skinType")
            {
                string label = labels.ContainsKey(definition.Key) ? labels[definition.Key] : definition.Key;
                item.transform.Find(label).GetComponent<UILabel>().text = definition.Value;
            }
        }
        return item;
    }

    public void addMessageBox(string title, string text)
    {
        GameObject box = addBox("MessageBoxItem", title, text);
        EventDelegate.Add(box.transform.Find("Button").GetComponent<UIButton>().onClick, delegate { Destroy(box); });
    }

    public void addAlertBox(string title, string text, DelegateManager.ResponseDelegate onConfirm)
    {
        GameObject box = addBox("AlertBoxItem", title, text);
        EventDelegate.Add(box.transform.Find("yes").GetComponent<UIButton>().onClick, delegate
        {
            Destroy(box);
            // The box is destroyed first, and onConfirm gets the clicked button's name, "yes".
            onConfirm(UIButton.current.name);
        });
        EventDelegate.Add(box.transform.Find("no").GetComponent<UIButton>().onClick, delegate { Destroy(box); });
    }

    private GameObject addBox(string name, string title, string text)
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("name", name);
        args.Add("title", title);
        args.Add("description", text);
        return NGUITools.AddChild(GameObject.Find("GameRoot"), GetUIItem(args));
    }

    public void tryValidWithMessage(bool condition, string title, string text)
    {
        if (!condition)
        {
            addMessageBox(title, text);
            // The throw aborts the caller after the message appears; callers catch UnityException
            // to stop.
            throw new UnityException();
        }
    }

    public void removeLoadingView()
    {
        isLoadingView = false;
    }

    public void setAnchors(GameObject item, GameObject target, Vector2 left, Vector2 right, Vector2 top, Vector2 bottom)
    {
        UIWidget widget = item.GetComponent<UIWidget>();
        // Each Vector2 gives the relative position in x and the pixel offset in y for that side.
        widget.leftAnchor.Set(target.transform, left.x, left.y);
        widget.rightAnchor.Set(target.transform, right.x, right.y);
        widget.topAnchor.Set(target.transform, top.x, top.y);
        widget.bottomAnchor.Set(target.transform, bottom.x, bottom.y);
    }

    public void removeAllChildren(GameObject parent)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during the
            // loop, and new children added in the same frame survive.
            Destroy(parent.transform.GetChild(i).gameObject);
        }
    }
}
