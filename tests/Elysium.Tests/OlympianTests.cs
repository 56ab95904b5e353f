/*
 * Exercises the Olympians tribute shop by replaying commands on new players and reading labels,
 * message-box texts and button states from the snapshots. Most tests go through PlayAsNew, which
 * signs up on a new device, then runs a second Game.Play on the same device that opens the shop
 * before the given commands. Purchases open a message box that tests close with Ok before going
 * on, and several purchases continue in a follow-up view (name, god/class or point distribution)
 * that the test fills in. The last test drives the in-process player directly, sets
 * SoomlaStore.TestPaysNextPurchase and polls the server before checking the coin balance. The
 * xUnit collection attribute keeps these tests from running in parallel with other classes that
 * share Game.InProcess.
 */
using System.Text.RegularExpressions;
using Soomla.Store;
using UnityEngine;

namespace Elysium.Tests;

// Issue 11: the Olympians tribute shop, name, god and class changes, reset, reassigning points and coin packs.
[Collection("in-process")]
public class OlympianTests
{
    const string Header = "GameRoot/HeaderPanel/Header/";
    const string Panel = "GameRoot/OlympiansPanel(Clone)/";
    /// <summary>
    /// Item prefixes tribute items by their id (refillEnergy, changeName). Pack is the coin-pack
    /// button path, to which the pack size is appended, e.g. "100" or "10".
    /// </summary>
    const string Item = Panel + "ScrollViewOlympians/Item/tribute/";
    const string Pack = Panel + "ScrollViewOlympians/Item/itunes/com.galrevel.elysium.elysiumtributecoins";
    const string NameView = Panel + "ChangeNameView/";
    const string GodView = Panel + "ChangeGodView/createBackground/";
    const string Points = Panel + "DistributePoints/";
    const string Olympians = "click GameRoot/MainMenuPanel(Clone)/mm_olympians";
    /// <summary>
    /// Closes the purchase message box so later clicks reach the screen underneath.
    /// </summary>
    const string Ok = "click GameRoot/MessageBoxItem(Clone)/Button";

    // A new player on a new device, started again so that the footer leads past the tutorial to the main menu and Olympians.
    private static List<string> PlayAsNew(string name, params string[] commands)
    {
        string device = Game.NewDevice();
        Game.Play(device, Game.SignUp(name));
        // The sign-up snapshots are dropped, and the prepended clicks contain no "show", so index
        // 0 of the result is the caller's first "show".
        return Game.Play(device, Game.Join(new[] { "click GameRoot/FooterPanel/Footer/footerHome", Olympians }, commands));
    }

    private static string PlayerName(string show)
    {
        // (?m) lets ^ match at each line start; this captures the quoted header name text. A
        // snapshot without that line gives "".
        return Regex.Match(show, "(?m)^" + Regex.Escape(Header) + "playerName/TextEmoji tmp=\"(.*)\"").Groups[1].Value;
    }

    [Fact]
    public void ShopListsItemsWithPricesAndTributeCoins()
    {
        string show = PlayAsNew("Oly1", "show")[0];
        Assert.Equal("20", Game.Label(show, Panel + "tributeCoins"));
        // Each description must be followed on the very next line by its price, which the \n.*
        // enforces. A row joins the two with a space, e.g. "Refill your energy 10".
        var rows = Regex.Matches(show, "(?m)^" + Regex.Escape(Panel) + "ScrollViewOlympians/Item/\\w+/description \"(.*)\"\\n.*/price \"(.*)\"")
            .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToList();
        Assert.Equal(17, rows.Count);
        Assert.Contains("Refill your energy 10", rows);
        Assert.Contains("Change your name 20", rows);
        Assert.Contains("100 Tribute Coins $7.99", rows);
        Assert.Contains("\n" + Item + "refillEnergy [button]", show);
    }

    [Fact]
    public void BuyingABoostSpendsTributeAndRefillsEnergy()
    {
        // The refill costs 10, so coins go from 20 to 10 (checked in shows[1]), which is then not
        // enough for guardian8.
        var shows = PlayAsNew("Oly2", "click " + Item + "refillEnergy", "show", Ok, Olympians, "show", "click " + Item + "guardian8", "show");
        Assert.Equal("Purchase Successful / Your energy has been refilled.", Game.Messages(shows[0]).Last());
        Assert.Equal("10/10", Game.Label(shows[0], Header + "playerEnergy"));
        Assert.Equal("10", Game.Label(shows[1], Panel + "tributeCoins"));
        Assert.Equal("Purchase Failed / You don't have enough Tribute Coins. Buy some from Olympians Menu.", Game.Messages(shows[2]).Last());
    }

    [Fact]
    public void ChangeNameOpensTheNameViewAndRenames()
    {
        // Pressing Done with the empty name field gives the invalid-username message. Typing a
        // name and pressing Done again renames the player and returns to the main menu.
        var shows = PlayAsNew("Oly3", "click " + Item + "changeName", "show", Ok, "click " + NameView + "Done", "show",
            "type " + NameView + "namefield Oly3b", "click " + NameView + "Done", "show");
        Assert.Contains("\n" + NameView + "namefield input=\"\"", shows[0]);
        Assert.Equal("Purchase Successful / You have purchased Change your name", Game.Messages(shows[0]).Single());
        Assert.Equal("Invalid Username / Please enter a valid Username", Game.Messages(shows[1]).Single());
        Assert.Equal("Oly3b", PlayerName(shows[2]));
        Assert.Contains("\nGameRoot/MainMenuPanel(Clone)\n", shows[2]);
    }

    [Theory]
    [InlineData("Oly4a", "changeGod", "GodsContainer/god3", "Soldier of Athena", "No Patron / Please choose patron God.")]
    [InlineData("Oly4b", "changeClass", "ClassContainer/class1", "Philosopher of Zeus", "No Class / Please choose a class.")]
    public void ChangeGodOrClassShowsInTheHeader(string name, string item, string choice, string header, string unchosen)
    {
        // Pressing Done before choosing shows the "unchosen" message, and the header keeps the
        // sign-up default "Soldier of Zeus". After a choice and Done, the header shows the new
        // class and god.
        var shows = PlayAsNew(name, "click " + Item + item, Ok, "click " + GodView + "DoneButton", "show",
            "click " + GodView + choice, "click " + GodView + "DoneButton", "show");
        Assert.Equal(unchosen, Game.Messages(shows[0]).Last());
        Assert.Equal("Soldier of Zeus", Game.Label(shows[0], Header + "playerGod"));
        Assert.Equal(header, Game.Label(shows[1], Header + "playerGod"));
    }

    [Fact]
    public void ResetCharacterGivesAFreshCharacter()
    {
        // The refill is bought before the reset. The reset then asks for a new name, class and
        // god, and class3 with god2 makes the header read "Statesman of Ares"; energy afterwards
        // reads 8/10.
        var shows = PlayAsNew("Oly5", "click " + Item + "refillEnergy", Olympians, "click " + Item + "resetCharacter",
            "type " + NameView + "namefield Oly5b", "click " + NameView + "Done",
            "click " + GodView + "ClassContainer/class3", "click " + GodView + "GodsContainer/god2", "click " + GodView + "DoneButton", "show");
        Assert.Equal("Oly5b", PlayerName(shows[0]));
        Assert.Equal("Statesman of Ares", Game.Label(shows[0], Header + "playerGod"));
        Assert.Equal("8/10", Game.Label(shows[0], Header + "playerEnergy"));
    }

    [Fact]
    public void ReassignPointsMovesSkillsToTheProfile()
    {
        // Attack starts at 3: two subtracts show "3 to 1". After one add, the distributed label
        // reads "1" and Done stays disabled. After the second add, Defense shows "3 to 5" and Done
        // is enabled, so both freed points must be placed. Done saves the change, and the profile
        // then reads Attack 1 and Defense 5.
        var shows = PlayAsNew("Oly6", "click " + Item + "reassign10Points", "show",
            "click " + Points + "Attack/AttackSubtract", "click " + Points + "Attack/AttackSubtract", "click " + Points + "Defense/DefenseAdd", "show",
            "click " + Points + "Defense/DefenseAdd", "show", "click " + Points + "Done", "click GameRoot/MainMenuPanel(Clone)/mm_profile", "show");
        Assert.Equal("Purchase Successful / You have purchased Reassign 10 Attack/Defense points", Game.Messages(shows[0]).Last());
        Assert.Contains("\n" + Points + "Done texture= [disabled]", shows[0]);
        Assert.Equal("3 to 1", Game.Label(shows[1], Points + "Attack/Points"));
        Assert.Equal("1", Game.Label(shows[1], Points + "DistributedPoints"));
        Assert.Contains("\n" + Points + "Done texture= [disabled]", shows[1]);
        Assert.Equal("3 to 5", Game.Label(shows[2], Points + "Defense/Points"));
        Assert.Contains("\n" + Points + "Done texture= [button]", shows[2]);
        Assert.Equal("Attack 1", Game.Label(shows[3], "GameRoot/ProfilePanel(Clone)/ProfileTabs/ProfileInfo/attack"));
        Assert.Equal("Defense 5", Game.Label(shows[3], "GameRoot/ProfilePanel(Clone)/ProfileTabs/ProfileInfo/defense"));
    }

    [Fact]
    public void CoinPackUnpaidAddsNoCoins()
    {
        string device = Game.NewDevice();
        Game.Play(device, Game.SignUp("Oly7"));
        // A pack bought without the store paying shows no message, and the balance read in a later
        // run stays at 20.
        string show = Game.Play(device, "click GameRoot/FooterPanel/Footer/footerHome", Olympians, "click " + Pack + "100", "show")[0];
        Assert.Empty(Game.Messages(show));
        show = Game.Play(device, "click GameRoot/FooterPanel/Footer/footerHome", Olympians, "show")[0];
        Assert.Equal("20", Game.Label(show, Panel + "tributeCoins"));
    }

    [Theory]
    [InlineData("Oly8", "click " + Item + "changeName", "Failed to reset character name / That name is not available; please pick another.")]
    [InlineData("Oly9", "click " + Item + "resetCharacter", "Failed to reset player / That name is not available; please pick another.")]
    public void ATakenNameIsRefused(string name, string buy, string message)
    {
        // Achilles is an existing account name, so renaming fails with the given message and the
        // header keeps the original name.
        var shows = PlayAsNew(name, buy, Ok, "type " + NameView + "namefield Achilles", "click " + NameView + "Done",
            "click " + GodView + "ClassContainer/class3", "click " + GodView + "GodsContainer/god2", "click " + GodView + "DoneButton", "show");
        Assert.Equal(message, Game.Messages(shows[0]).Last());
        Assert.Equal(name, PlayerName(shows[0]));
    }

    // Job 7's paid case: the game runs here, in this test's own process, so that this call alone sets the store stand-in to pay.
    [Fact]
    public void CoinPackPaidByTheTestReachesUnityPurchase()
    {
        var player = Game.InProcess.Value;
        // Commands run one by one on the shared player, with no snapshots collected.
        foreach (string command in Game.Join(Game.LogIn("Achilles"), new[] { Olympians }))
        {
            player.Execute(command);
        }
        SoomlaStore.TestPaysNextPurchase = true;
        player.Execute("click " + Pack + "10");
        // Polling and then running until idle lets the purchase result reach the player before the
        // shop is reopened.
        RestAPICaller.Instance.callInitialPoll();
        player.RunUntilIdle();
        player.Execute(Olympians);
        string show = player.Execute("show");
        Assert.Empty(Player.Errors);
        Assert.Equal("Receipt of Item Purchased / test-receipt-com.galrevel.elysium.elysiumtributecoins10-1", Game.Messages(show).Single());
        // 20 sign-up coins plus the 10-coin pack gives 30.
        Assert.Equal("30", Game.Label(show, Panel + "tributeCoins"));
    }
}
