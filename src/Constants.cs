/// <summary>
/// Singleton of category ids and event name strings for shop purchases, shop item changes and
/// profile updates.
/// </summary>
public class Constants : SingeltonBase<Constants>
{
    public int CATEGORY_ID_BATTLE_PERM_RECORD = 3;
    public int CATEGORY_ID_CITIZEN_BROADCAST = 6;

    public string GAME_PLAYER_SHOP_ITEM_PURCHASED = "purchasedShopItem";
    public string GAME_PLAYER_SHOP_ITEMS_CHANGED = "updateShopitems";
    public string GAME_PLAYER_PROFILE_UPDATED = "profileUpdate";
}
