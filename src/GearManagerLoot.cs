/*
 * Adds owned loot gear of the current battle type to a gear tab's scroll view as shop cards that
 * can only be sold. Each card is built by UIItemFactory from a label dictionary and gets its image
 * through GameManager.DownloadTexture. The cards continue the tab's two-column grid from the
 * position and counters passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GearManager
{
    // Adding the owned loot of the current battle type after the items of the tab, unless the tab already lists it
    private void addLootItem(float x, float y, int itemCount, int rowIndex, string firstRow, string tabName)
    {
        var ownedGears = PlayerManager.Instance.getOwnedGears();
        var scrollView = transform.Find("ScrollView" + tabName);
        for (var i = 0; i < ownedGears.Count; i++)
        {
            // Skips gear that is not loot, that belongs to a battle type other than gearButton, or
            // that already has a card of the same name in this tab.
            if ("true".CompareTo(ownedGears[i]["is_loot"]) != 0 || gearButton.CompareTo(ownedGears[i]["battle_type"]) != 0
                || scrollView.Find(ownedGears[i]["name"]) != null)
                continue;

            var gearCost = ownedGears[i]["cost"];
            // The sell price is half the cost with integer division, so a cost of 25 sells for 12;
            // without a cost, the stored sell_price is used.
            var sellAmount = gearCost != null ? (long.Parse(gearCost) / 2).ToString() : (string) ownedGears[i]["sell_price"];
            var gearTemp = new Dictionary<string, string>();
            gearTemp.Add("name", "GearItem");
            gearTemp.Add("skinType", "gear_shop_item");
            gearTemp.Add("owned", ownedGears[i]["count"]);
            gearTemp.Add("upkeep", ownedGears[i]["upkeep"]);
            gearTemp.Add("attack", ownedGears[i]["attack"]);
            gearTemp.Add("defence", ownedGears[i]["defense"]);
            gearTemp.Add("itemname", ownedGears[i]["name"]);
            gearTemp.Add("buyamount", gearCost);
            gearTemp.Add("sellamount", sellAmount);
            gearTemp.Add("cost", gearCost);
            gearItemLoot = itemFactory.GetUIItem(gearTemp);
            var itemInstance = NGUITools.AddChild(scrollView.gameObject, gearItemLoot);
            StartCoroutine(GameManager.Instance.DownloadTexture(
                itemInstance.transform.Find("itemImage").GetComponent<UITexture>(),
                "http://cdn.gamehost.example/static/gameclient/iphoneX2/gear/" + ownedGears[i]["image"],
                ownedGears[i]["image"]));
            itemInstance.name = ownedGears[i]["name"];

            // The counters are local copies, so the caller's values stay unchanged. Starting from
            // rowIndex 1, the first card raises it to 2 on the same row, and the next card resets
            // it to 1 and moves y down 300.
            if (rowIndex < 2)
                rowIndex++;
            else
            {
                rowIndex = 1;
                y -= 300;
            }
            // Even counts go to the left column and odd counts to the right.
            x = itemCount % 2 == 0 ? -142.5f : 142.5f;
            itemInstance.transform.localPosition = new Vector2(x, y);
            itemCount++;

            if (sellAmount == null || sellAmount == "0")
                itemInstance.transform.Find("sellButton").GetComponent<UIButton>().isEnabled = false;
            // Loot cannot be bought here, so only selling stays possible.
            itemInstance.transform.Find("buyButton").GetComponent<UIButton>().isEnabled = false;
            EventDelegate.Add(itemInstance.transform.Find("sellButton").GetComponent<UIButton>().onClick, sellGear);
            EventDelegate.Add(itemInstance.transform.Find("amountField").GetComponent<UIInput>().onChange,
                () => ValueChanges(tabName));
        }
    }
}
