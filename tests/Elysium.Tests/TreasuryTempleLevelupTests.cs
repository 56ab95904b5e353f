/*
 * Drives the game through scripted UI commands to check three main-menu screens for a new player:
 * the treasury (deposit with tax, withdraw, refusals, network loss), the temple heal, and the
 * level-up screen that spends skill points. Each test builds a list of commands with the path
 * constants and the Deposit and Withdraw helpers, then runs them with Game.Play. The tests read
 * the result of each "show" step, in order, through Game.Label and Game.Messages. Where a test
 * plays again on the same device, it checks that the change was kept.
 */
namespace Elysium.Tests;

// Issue 6: the treasury, the temple and level up, opened from the main menu by a new player (1000 gold, 60/100 health, 5 points).
public class TreasuryTempleLevelupTests
{
    const string Gold = "GameRoot/HeaderPanel/Header/playerGold";
    const string Health = "GameRoot/HeaderPanel/Header/playerHealth";
    /// <summary>
    /// The panel prefixes end in a slash so that a child name can be appended directly. Ok is a
    /// complete command that closes the message box, so a later step in the same script can act on
    /// the panel.
    /// </summary>
    const string Treasury = "GameRoot/TreasuryPanel(Clone)/";
    const string Levelup = "GameRoot/LevelupPanel(Clone)/";
    const string Ok = "click GameRoot/MessageBoxItem(Clone)/Button";

    /// <summary>
    /// Builds two commands: type the amount into the deposit field, then click the deposit button.
    /// The result is spread into a script with Game.Join.
    /// </summary>
    private static string[] Deposit(string amount)
    {
        return new[] { "type " + Treasury + "ScrollViewTreasure/depositTextField " + amount, "click " + Treasury + "ScrollViewTreasure/deposit" };
    }

    private static string[] Withdraw(string amount)
    {
        return new[] { "type " + Treasury + "ScrollViewTreasure/withdrawTextField " + amount, "click " + Treasury + "ScrollViewTreasure/withdraw" };
    }

    /// <summary>
    /// Worked numbers: depositing 100 from 1000 gold costs the player 100, and the 10% tax leaves
    /// 90 in the bank, so gold falls to 900.
    /// </summary>
    [Fact]
    public void DepositMovesGoldToTheBankLessTheTax()
    {
        string device = Game.NewPlayer("Bank1");
        var shows = Game.Play(device, Game.Join(new[] { "click GameRoot/MainMenuPanel(Clone)/mm_treasury", "show" }, Deposit("100"), new[] { "show" }));
        Assert.Equal("A tax of 10% will be deducted upon deposit.", Game.Label(shows[0], Treasury + "taxText"));
        Assert.Equal("0", Game.Label(shows[0], Treasury + "goldBalance"));
        Assert.Equal(new[] { "Success / Gold deposit was successful." }, Game.Messages(shows[1]));
        Assert.Equal("90", Game.Label(shows[1], Treasury + "goldBalance"));
        // The leading newline makes the match start at a whole line, so only the depositTextField
        // line itself can satisfy it. After the deposit, the field holds 900, the same as the
        // remaining gold.
        Assert.Contains("\n" + Treasury + "ScrollViewTreasure/depositTextField input=\"900\"", shows[1]);
        Assert.Equal("900", Game.Label(shows[1], Gold));

        // A second Play on the same device reopens the treasury, checking that the balance and
        // gold were kept and not only drawn on screen.
        string show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_treasury", "show")[0];
        Assert.Equal("90", Game.Label(show, Treasury + "goldBalance"));
        Assert.Equal("900", Game.Label(show, Gold));
    }

    [Fact]
    public void DepositRefusesAnInvalidOrTooSmallAmount()
    {
        // Each refused deposit is followed by Ok, so the next attempt starts with no message box
        // open. That gives one show per attempt: an empty amount, non-numeric text, and 50, which
        // is below the minimum.
        var shows = Game.Play(Game.NewPlayer("Bank2"), Game.Join(new[] { "click GameRoot/MainMenuPanel(Clone)/mm_treasury" },
            Deposit(""), new[] { "show", Ok }, Deposit("abc"), new[] { "show", Ok }, Deposit("50"), new[] { "show" }));
        Assert.Equal(new[] { "Invalid Deposit / Please enter a valid amount of gold." }, Game.Messages(shows[0]));
        Assert.Equal(new[] { "Invalid Deposit / Please enter a valid amount of gold." }, Game.Messages(shows[1]));
        Assert.Equal(new[] { "Deposit Too Small / Minimum Deposit is 100" }, Game.Messages(shows[2]));
        // After all three refusals, the bank still shows 0 and the player still has 1000, so no
        // refused attempt moved any gold.
        Assert.Equal("0", Game.Label(shows[2], Treasury + "goldBalance"));
        Assert.Equal("1000", Game.Label(shows[2], Gold));
    }

    [Fact]
    public void WithdrawMovesGoldBackFromTheBank()
    {
        var shows = Game.Play(Game.NewPlayer("Bank3"), Game.Join(new[] { "click GameRoot/MainMenuPanel(Clone)/mm_treasury" },
            Deposit("100"), new[] { Ok }, Withdraw("40"), new[] { "show" }));
        // From 90 in the bank and 900 gold, withdrawing 40 leaves 50 in the bank and gives 940
        // gold, with no tax taken on withdrawal.
        Assert.Equal(new[] { "Success / Withdraw was successful." }, Game.Messages(shows[0]));
        Assert.Equal("50", Game.Label(shows[0], Treasury + "goldBalance"));
        Assert.Equal("940", Game.Label(shows[0], Gold));
    }

    [Fact]
    public void WithdrawRefusesMoreThanTheBalanceZeroOrNothing()
    {
        // The balance after the deposit is 90, so 91 is one more than the balance. The attempts of
        // 0 and an empty amount cover the other refused inputs.
        var shows = Game.Play(Game.NewPlayer("Bank4"), Game.Join(new[] { "click GameRoot/MainMenuPanel(Clone)/mm_treasury" },
            Deposit("100"), new[] { Ok }, Withdraw("91"), new[] { "show", Ok }, Withdraw("0"), new[] { "show", Ok }, Withdraw(""), new[] { "show" }));
        Assert.All(shows, show => Assert.Equal(new[] { "Invalid Withdrawl / Please enter a valid amount of gold." }, Game.Messages(show)));
        Assert.Equal("90", Game.Label(shows[2], Treasury + "goldBalance"));
        Assert.Equal("900", Game.Label(shows[2], Gold));
    }

    [Fact]
    public void DepositAndWithdrawFailWithoutTheNetwork()
    {
        // The using declaration disposes of the offline game when the test ends. Its Play takes no
        // device, so login is scripted with Game.LogIn.
        using var game = new Game.Offline();
        // The snapshot is taken after a deposit that succeeded while online. It is the baseline
        // that the failed transactions below must leave unchanged.
        string before = game.Play(Game.Join(Game.LogIn("Hector"), new[] { "click GameRoot/MainMenuPanel(Clone)/mm_treasury" }, Deposit("100"), new[] { Ok, "show" }))[0];
        game.LoseTheNetwork();
        var shows = game.Play(Game.Join(Deposit("100"), new[] { "show", Ok }, Withdraw("10"), new[] { "show" }));
        Assert.All(shows, show => Assert.Equal(new[] { "Transaction Failed / Unable to complete the transaction. Please try again." }, Game.Messages(show)));
        // Comparing with the earlier snapshot, instead of fixed numbers, shows that neither the
        // failed deposit nor the failed withdraw changed the balance or the gold.
        Assert.Equal(Game.Label(before, Treasury + "goldBalance"), Game.Label(shows[1], Treasury + "goldBalance"));
        Assert.Equal(Game.Label(before, Gold), Game.Label(shows[1], Gold));
    }

    [Fact]
    public void HealPaysTheCostAndRestoresHealth()
    {
        var shows = Game.Play(Game.NewPlayer("Bank5"), "click GameRoot/MainMenuPanel(Clone)/mm_temple", "show",
            "click GameRoot/TemplePanel(Clone)/ScrollViewTemple/healButton", "show");
        // The heal cost is read from the temple screen, not fixed. It is only required to lie
        // between 1 and 80, and gold must then fall by exactly that amount.
        int cost = int.Parse(Game.Label(shows[0], "GameRoot/TemplePanel(Clone)/ScrollViewTemple/goldAmount"));
        Assert.InRange(cost, 1, 80);
        // A successful heal must leave the main menu panel in the tree, whereas the refused heal
        // below keeps the temple panel open.
        Assert.Contains("\nGameRoot/MainMenuPanel(Clone)\n", shows[1]);
        Assert.Equal("100/100", Game.Label(shows[1], Health));
        Assert.Equal((1000 - cost).ToString(), Game.Label(shows[1], Gold));
    }

    [Fact]
    public void HealIsRefusedWithoutTheGold()
    {
        // Depositing 990 leaves the player only 10 gold before visiting the temple. The test
        // expects the heal to be refused at that amount, with health still at 60/100.
        var shows = Game.Play(Game.NewPlayer("Bank6"), Game.Join(new[] { "click GameRoot/MainMenuPanel(Clone)/mm_treasury" }, Deposit("990"),
            new[] { Ok, "click " + Treasury + "backButton", "click GameRoot/MainMenuPanel(Clone)/mm_temple", "click GameRoot/TemplePanel(Clone)/ScrollViewTemple/healButton", "show" }));
        Assert.Equal(new[] { "Heal Transaction Failed / Unable to complete the transaction." }, Game.Messages(shows[0]));
        Assert.Contains("\nGameRoot/TemplePanel(Clone)\n", shows[0]);
        Assert.Equal("10", Game.Label(shows[0], Gold));
        Assert.Equal("60/100", Game.Label(shows[0], Health));
    }

    [Fact]
    public void LevelupSpendsPointsUntilNoneAreLeft()
    {
        string device = Game.NewPlayer("Bank7");
        // Points start at 5. Attack takes 1, leaving 4, then defense, intellect and health each
        // take 1, leaving 1. Energy needs 2, so it is refused. After Ok, one more attack click
        // spends the last point.
        var shows = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_levelup", "click " + Levelup + "attackIncrementImg", "show",
            "click " + Levelup + "defenseIncrementImg", "click " + Levelup + "maxIntellectIncrementImg", "click " + Levelup + "maxHealthIncrementImg",
            "click " + Levelup + "maxEnergyIncrementImg", "show", Ok, "click " + Levelup + "attackIncrementImg", "show");
        Assert.Equal(new[] { "4", "3", "4" }, new[] { "usersAttackValue", "usersDefenseValue", "pointsRemainingValue" }.Select(l => Game.Label(shows[0], Levelup + l)));
        // Each point adds 1 to defense (3 to 4), 3 to intellect (10 to 13) and 10 to health (100
        // to 110). Energy stays at 10 because it was refused.
        Assert.Equal(new[] { "4", "13", "110", "10", "1" }, new[] { "usersDefenseValue", "usersIntellectValue", "usersHealthValue", "usersEnergyValue", "pointsRemainingValue" }
            .Select(l => Game.Label(shows[1], Levelup + l)));
        Assert.Equal(new[] { "Assigning Skill Points / You need 2 or more skill points to increase your energy" }, Game.Messages(shows[1]));
        Assert.Equal("60/110", Game.Label(shows[1], Health));
        Assert.Equal("10/13", Game.Label(shows[1], "GameRoot/HeaderPanel/Header/playerIntellect"));
        Assert.Equal(new[] { "5", "0" }, new[] { "usersAttackValue", "pointsRemainingValue" }.Select(l => Game.Label(shows[2], Levelup + l)));
        // With 0 points left, each of the five lines for the increment images must show the
        // disabled texture.
        Assert.Equal(5, shows[2].Split('\n').Count(line => line.StartsWith(Levelup) && line.EndsWith("IncrementImg texture= [disabled]")));

        string show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_levelup", "show")[0];
        Assert.Equal(new[] { "5", "0" }, new[] { "usersAttackValue", "pointsRemainingValue" }.Select(l => Game.Label(show, Levelup + l)));
        Assert.Equal(5, show.Split('\n').Count(line => line.StartsWith(Levelup) && line.EndsWith("IncrementImg texture= [disabled]")));
    }

    [Fact]
    public void EnergyTakesTwoPoints()
    {
        // One energy click moves energy from 10 to 11 and costs two points, 5 to 3, matching the
        // refusal message seen when only 1 point was left.
        var show = Game.Play(Game.NewPlayer("Bank8"), "click GameRoot/MainMenuPanel(Clone)/mm_levelup", "click " + Levelup + "maxEnergyIncrementImg", "show")[0];
        Assert.Equal(new[] { "11", "3" }, new[] { "usersEnergyValue", "pointsRemainingValue" }.Select(l => Game.Label(show, Levelup + l)));
    }
}
