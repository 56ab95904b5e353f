/*
 * Checks the gear and property shops for players created per test, so each test starts from the
 * same stock and 1000 gold. Each test opens a shop from the main menu, types an amount, clicks buy
 * or sell and reads labels from the shows, including the header gold. A sale goes through an alert
 * box that must be confirmed. Some tests start a second game on the same device to check that the
 * server kept the purchase.
 */
using System.Text.RegularExpressions;

namespace Elysium.Tests;

// Issue 7: the gear and property shops, opened from the main menu.
public class ShopTests
{
    const string Gold = "GameRoot/HeaderPanel/Header/playerGold";
    const string Gear = "GameRoot/GearsPanel(Clone)/";
    const string Property = "GameRoot/PropertiesPanel(Clone)/";
    /// <summary>
    /// Row of the first property, the Farm, which a new player already owns once.
    /// </summary>
    const string Farm = Property + "ScrollViewProperties/P_0001/";
    /// <summary>
    /// Cloned confirmation box shown before a sale.
    /// </summary>
    const string Alert = "GameRoot/AlertBoxItem(Clone)/";

    [Fact]
    public void GearShopListsEachTab()
    {
        // Four shows, one per tab: Attack, selected on opening, then Defense, Special and Loot.
        var shows = Game.Play(Game.NewPlayer("Shop1"), "click GameRoot/MainMenuPanel(Clone)/mm_gear", "show",
            "click " + Gear + "TabBarButtons(Clone)/Defense", "show", "click " + Gear + "TabBarButtons(Clone)/Special", "show",
            "click " + Gear + "TabBarButtons(Clone)/Loot", "show");
        Assert.Equal("Total Gear Upkeep = 0", Game.Label(shows[0], Gear + "incomeUpkeepItemBox(Clone)/title"));
        Assert.Contains("\n" + Gear + "TabBarButtons(Clone)/Attack texture=tab_selected [button]", shows[0]);
        // Pairs each label name with its expected value; only ownedAmount is read from the Pugio
        // row, and the other four come from Gladius.
        Assert.Equal(new[] { "1", "300", "2", "4", "1" }, new[] { "ownedAmount", "price", "upKeepAmount", "attack", "defence" }
            .Select(label => Game.Label(shows[0], Gear + "ScrollViewAttack/" + (label == "ownedAmount" ? "Pugio/" : "Gladius/") + label)));
        Assert.Contains("\n" + Gear + "TabBarButtons(Clone)/Defense texture=tab_selected [button]", shows[1]);
        Assert.Contains("\n" + Gear + "TabBarButtons(Clone)/Attack texture=tab [button]", shows[1]);
        Assert.Equal("12", Game.Label(shows[1], Gear + "ScrollViewDefense/Aegis/defence"));
        // The multiline anchors count lines that hold exactly the Hydra Scale path, so the row
        // must appear once.
        Assert.Single(Regex.Matches(shows[1], "(?m)^" + Regex.Escape(Gear + "ScrollViewDefense/Hydra Scale") + "$"));
        Assert.Contains("\n" + Gear + "ScrollViewDefense/Hydra Scale/buyButton [disabled]", shows[1]);
        Assert.Equal("400", Game.Label(shows[2], Gear + "ScrollViewSpecial/Horse/price"));
        // Label gives null for a path missing from the show, which proves the Defense list is gone
        // on the Special tab.
        Assert.Null(Game.Label(shows[2], Gear + "ScrollViewDefense/Aegis/defence"));
        // The Loot tab uses a plain ScrollView path; the owned Hydra Scale sells for 250.
        Assert.Equal("1", Game.Label(shows[3], Gear + "ScrollView/Hydra Scale/ownedAmount"));
        Assert.Equal("250", Game.Label(shows[3], Gear + "ScrollView/Hydra Scale/sellButton/sellButtonValue"));
    }

    [Fact]
    public void BuyingGearAddsItAndItsUpkeep()
    {
        string device = Game.NewPlayer("Shop2");
        // Two Gladius at 300 each cost 600, leaving 1000 − 600 = 400, and their upkeep of 2 each
        // makes 4.
        string show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_gear",
            "type " + Gear + "ScrollViewAttack/Gladius/amountField 2", "click " + Gear + "ScrollViewAttack/Gladius/buyButton", "show")[0];
        Assert.Equal("2", Game.Label(show, Gear + "ScrollViewAttack/Gladius/ownedAmount"));
        Assert.Equal("400", Game.Label(show, Gold));
        Assert.Equal("Total Gear Upkeep = 4", Game.Label(show, Gear + "incomeUpkeepItemBox(Clone)/title"));

        // A second game on the same device reloads the shop, so the owned count and upkeep must
        // come back from the server.
        show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_gear", "show")[0];
        Assert.Equal("2", Game.Label(show, Gear + "ScrollViewAttack/Gladius/ownedAmount"));
        Assert.Equal("Total Gear Upkeep = 4", Game.Label(show, Gear + "incomeUpkeepItemBox(Clone)/title"));
    }

    [Fact]
    public void SellingGearAsksFirst()
    {
        // The amount typed before the first sell stays in the field for the second sell click. No
        // closes the box with nothing sold, and yes sells.
        var shows = Game.Play(Game.NewPlayer("Shop3"), "click GameRoot/MainMenuPanel(Clone)/mm_gear",
            "type " + Gear + "ScrollViewAttack/Pugio/amountField 1", "click " + Gear + "ScrollViewAttack/Pugio/sellButton", "show",
            "click " + Alert + "no", "show", "click " + Gear + "ScrollViewAttack/Pugio/sellButton", "click " + Alert + "yes", "show");
        Assert.Equal("Sell Gear / Really sell 1 Pugio?", Game.Label(shows[0], Alert + "title") + " / " + Game.Label(shows[0], Alert + "description"));
        Assert.Equal(new[] { "1", "1000" }, new[] { Game.Label(shows[1], Gear + "ScrollViewAttack/Pugio/ownedAmount"), Game.Label(shows[1], Gold) });
        Assert.DoesNotContain(Alert, shows[1]);
        // Selling the one Pugio pays 50: 1000 + 50 = 1050.
        Assert.Equal(new[] { "0", "1050" }, new[] { Game.Label(shows[2], Gear + "ScrollViewAttack/Pugio/ownedAmount"), Game.Label(shows[2], Gold) });
    }

    [Fact]
    public void BuyingPropertyRaisesIncome()
    {
        string device = Game.NewPlayer("Shop4");
        // The Farm starts owned once, so buying one makes 2, and the gold drops by 1000 − 890 =
        // 110.
        string show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_property",
            "type " + Farm + "propertyAmountField 1", "click " + Farm + "buyButton", "show")[0];
        Assert.Equal("2", Game.Label(show, Farm + "ownedLabelValue"));
        Assert.Equal("Total Income From Property = 10", Game.Label(show, Property + "cellBackgroundTitle"));
        Assert.Equal("890", Game.Label(show, Gold));

        show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_property", "show")[0];
        Assert.Equal("2", Game.Label(show, Farm + "ownedLabelValue"));
        // After reloading, the next Farm is listed at 120, following the 110 just paid.
        Assert.Equal("120", Game.Label(show, Farm + "buyButton/buyButtonValue"));
    }

    [Fact]
    public void SellingPropertyAsksFirst()
    {
        // No amount is typed, yet the alert asks about 1 Farm.
        var shows = Game.Play(Game.NewPlayer("Shop5"), "click GameRoot/MainMenuPanel(Clone)/mm_property",
            "click " + Farm + "sellButton", "show", "click " + Alert + "yes", "show");
        Assert.Equal("Sell Property / Really sell 1 Farm?", Game.Label(shows[0], Alert + "title") + " / " + Game.Label(shows[0], Alert + "description"));
        Assert.Equal("0", Game.Label(shows[1], Farm + "ownedLabelValue"));
        // The sale pays 50, and the property income drops to 0 once none is owned.
        Assert.Equal("1050", Game.Label(shows[1], Gold));
        Assert.Equal("Total Income From Property = 0", Game.Label(shows[1], Property + "cellBackgroundTitle"));
    }

    [Theory]
    [InlineData("Shop6", "mm_gear", Gear + "ScrollViewAttack/Spear/", "amountField", "0", "Invalid Ammount / Please insert ammout 1 or more.")]
    [InlineData("Shop7", "mm_gear", Gear + "ScrollViewAttack/Spear/", "amountField", "2", "Failed / Unable to perform Transaction")]
    [InlineData("Shop8", "mm_property", Property + "ScrollViewProperties/P_0006/", "propertyAmountField", "1", "Failed / Unable to perform Transaction")]
    public void BuyingIsRefusedWithoutAnAmountOrTheGold(string name, string menu, string row, string field, string amount, string message)
    {
        // Each case uses its own new player. An amount of 0 is refused with its own message, while
        // two Spears and property P_0006 are refused as a failed transaction.
        string show = Game.Play(Game.NewPlayer(name), "click GameRoot/MainMenuPanel(Clone)/" + menu,
            "type " + row + field + " " + amount, "click " + row + "buyButton", "show")[0];
        Assert.Equal(new[] { message }, Game.Messages(show));
        // The header gold stays at the starting 1000, so a refused purchase charges nothing.
        Assert.Equal("1000", Game.Label(show, Gold));
    }
}
