/*
 * Drives the quest screens through scripted games and checks the labels, button states and
 * messages they print. Open logs a player in, opens the quest menu, picks a region and shows twice
 * before any extra commands, so in each test built on it shows[0] is the region list and shows[1]
 * that region's quests. Number turns header labels such as gold or "EXP 0/10" into integers, so
 * payouts can be checked as differences between two shows. One test keeps two games of one player
 * running at once, to check that the server decides whether a quest can start even when a screen
 * is out of date.
 */
namespace Elysium.Tests;

// Issue 8: quests, from the main menu, as seeded players (a new player is held in the tutorial).
public class QuestTests
{
    /// <summary>
    /// Path prefix of the header labels that Number reads: gold, experience, intellect and level.
    /// </summary>
    const string Header = "GameRoot/HeaderPanel/Header/";
    /// <summary>
    /// Prefix of the cloned quest panel; every quest path below is built on it.
    /// </summary>
    const string Quests = "GameRoot/QuestPanel(Clone)/";

    /// <summary>
    /// Commands passed in params come after the two fixed shows, so their own shows become shows[2]
    /// onward.
    /// </summary>
    static string[] Open(string player, string region, params string[] commands)
    {
        return Game.Join(Game.LogIn(player), new[] { "click GameRoot/MainMenuPanel(Clone)/mm_quests", "show",
            "click " + Quests + "QuestItemCategoryScroller/" + region + "/" + region, "show" }, commands);
    }

    /// <summary>
    /// Keeps the part of a header label before the slash: "EXP 3/10" splits to "EXP 3", loses "EXP
    /// " and parses as 3; "10/12" gives 10, and a plain "1000" stays 1000. A label that is absent
    /// or not numeric before the slash throws and fails the test.
    /// </summary>
    static int Number(string show, string path)
    {
        return int.Parse(Game.Label(show, path).Split('/')[0].Replace("EXP ", ""));
    }

    [Fact]
    public void BrowseShowsRegionsQuestsAndDetails()
    {
        // Three shows: the region list, the Gaia quests, and the details of Q_0002 after its tab
        // bar is clicked.
        var shows = Game.Play(Game.NewDevice(), Open("Odysseus", "Gaia", "click " + Quests + "QuestItemScroller/Q_0002/questTabBar", "show"));
        // Each of the six regions lists three quests on the first show.
        foreach (string region in new[] { "Gaia", "Okeanos", "Erebos", "Tartarus", "Elysium", "Olympus" })
        {
            Assert.Equal(region, Game.Label(shows[0], Quests + "QuestItemCategoryScroller/" + region + "/questTitle"));
            Assert.Equal("3", Game.Label(shows[0], Quests + "QuestItemCategoryScroller/" + region + "/questcount"));
        }
        // Q_0001 costs one intellect and is labelled safe, while Q_0002 is one risk step up.
        string row = Quests + "QuestItemScroller/Q_0001/";
        Assert.Equal("Visit the temple of Zeus", Game.Label(shows[1], row + "questDescription"));
        Assert.Equal("1", Game.Label(shows[1], row + "questInt/questIntLbl"));
        Assert.Equal("Safe", Game.Label(shows[1], row + "RiskLbl"));
        Assert.Equal("Low Risk", Game.Label(shows[1], Quests + "QuestItemScroller/Q_0002/RiskLbl"));

        // The detail rows of Q_0002 give its intellect cost, gold range and experience, then one
        // bar per item.
        string details = Quests + "QuestDetailScroller/Q_0002/";
        Assert.Equal("2 intellect is required to begin.", Game.Label(shows[2], details + "intellectBar/questIntellectBarDescription"));
        Assert.Equal("10 - 20 gold will be rewarded for success.", Game.Label(shows[2], details + "GoldBar/questGoldBarDescription"));
        Assert.Equal("3 experience will be rewarded for success.", Game.Label(shows[2], details + "experienceBar/questexperienceBarDescription"));
        // Title and description must sit on consecutive lines, which ties each description to its
        // own item bar: the club is a possible reward and the Pugio is a gear requirement.
        Assert.Contains("\n" + details + "QuestDetailItemBar(Clone)/questItemBarTitle \"Cyclops Club\"\n" + details
            + "QuestDetailItemBar(Clone)/questItemBarDescription \"This item is occasionally rewarded for success.\"", shows[2]);
        Assert.Contains("\n" + details + "QuestDetailItemBar(Clone)/questItemBarTitle \"Pugio\"\n" + details
            + "QuestDetailItemBar(Clone)/questItemBarDescription \"You need 1 of these gears for this quest.\"", shows[2]);
    }

    [Fact]
    public void BeginPaysWhatTheHeaderShowsAndTryAgainRepeats()
    {
        // Result panel of Q_0001, reached after begin and reused by try again.
        string result = Quests + "QuestSuccessScroller/Q_0001/";
        // shows[1] is the Gaia list before any attempt, shows[2] the result of begin, and shows[3]
        // the result of try again.
        var shows = Game.Play(Game.NewDevice(), Open("Cassandra", "Gaia", "click " + Quests + "QuestItemScroller/Q_0001/beginButton", "show",
            "click " + result + "QestNav/tryagain", "show"));
        // Each attempt is compared with the show before it: i = 2 compares begin with the list,
        // and i = 3 compares try again with the first result.
        for (int i = 2; i < 4; i++)
        {
            Assert.Equal("An uneventful journey on a well worn path leads you to the reward.", Game.Label(shows[i], result + "successFailure/successLabel"));
            // Gold rises by exactly the amount the result panel reports, so the header and the
            // payout must agree even though the payout is not fixed.
            Assert.Equal(Number(shows[i - 1], Header + "playerGold") + int.Parse(Game.Label(shows[i], result + "successFailure/GoldValue")), Number(shows[i], Header + "playerGold"));
            // Experience rises by 2 and intellect falls by 1 on each attempt, matching the
            // XpGainedValue label and the one-intellect cost shown in the list.
            Assert.Equal(Number(shows[i - 1], Header + "playerExperience") + 2, Number(shows[i], Header + "playerExperience"));
            Assert.Equal("2", Game.Label(shows[i], result + "successFailure/XpGainedValue"));
            Assert.Equal(Number(shows[i - 1], Header + "playerIntellect") - 1, Number(shows[i], Header + "playerIntellect"));
        }
        // After one repeat the player still has intellect left, so try again stays enabled.
        Assert.Contains("\n" + result + "QestNav/tryagain texture= [button]", shows[3]);
    }

    [Fact]
    public void MissingGearOrPropertyDisablesBegin()
    {
        // shows[1] is the Gaia list and shows[2] the detail of Q_0003.
        var shows = Game.Play(Game.NewDevice(), Open("Odysseus", "Gaia", "click " + Quests + "QuestItemScroller/Q_0003/questTabBar", "show"));
        // Only Q_0001 can begin. Q_0003's disabled state is checked both in the list and on its
        // detail bar, so the two views must agree.
        Assert.Contains("\n" + Quests + "QuestItemScroller/Q_0001/beginButton texture= [button]", shows[1]);
        Assert.Contains("\n" + Quests + "QuestItemScroller/Q_0002/beginButton texture= [disabled]", shows[1]);
        Assert.Contains("\n" + Quests + "QuestItemScroller/Q_0003/beginButton texture= [disabled]", shows[1]);
        Assert.Contains("\n" + Quests + "QuestDetailScroller/Q_0003/detailsBar/questDetailsBeginButton texture= [disabled]", shows[2]);

        // a new player owns a Farm and a Pugio: each requirement shows whether it is owned, with its own image
        shows = Game.Play(Game.NewPlayer("Quest2"), "click GameRoot/MainMenuPanel(Clone)/mm_quests", "click " + Quests + "QuestItemCategoryScroller/Erebos/Erebos",
            "show", "click " + Quests + "QuestItemScroller/Q_0008/questTabBar", "show", "click GameRoot/FooterPanel/Footer/footerQuest",
            "click " + Quests + "QuestItemCategoryScroller/Tartarus/Tartarus", "click " + Quests + "QuestItemScroller/Q_0010/questTabBar", "show");
        // In the Erebos list, one requirement row of Q_0008 carries RedOut and the next row does
        // not.
        Assert.Contains("\n" + Quests + "QuestItemScroller/Q_0008/QuestRequires/0/RedOut", shows[0]);
        Assert.DoesNotContain("\n" + Quests + "QuestItemScroller/Q_0008/QuestRequires/1/RedOut", shows[0]);
        // shows[1] is the detail of Q_0008 in Erebos, and shows[2] the detail of Q_0010 in
        // Tartarus, reached through the footer quest button. An unowned item says what is needed,
        // while an owned one says it is owned.
        foreach (var (show, quest, name, image, description) in new[] {
            (shows[1], "Q_0008", "Olive Grove", "olive_grove.png", "You need to own this property for this quest."), (shows[1], "Q_0008", "Farm", "farm.png", "You own this required property."),
            (shows[2], "Q_0010", "Spear", "spear.png", "To complete this quest, you need 2 of these gears."), (shows[2], "Q_0010", "Pugio", "pugio.png", "You own this required gear.") })
        {
            string row = Quests + "QuestDetailScroller/" + quest + "/QuestDetailItemBar(Clone)/";
            // The trailing newline keeps the image match exact, so a longer texture name on the
            // same line fails.
            Assert.Contains("\n" + row + "questItemBarTitle \"" + name + "\"\n" + row + "questItemBarDescription \"" + description + "\"\n" + row + "questItemBarImage texture=" + image + "\n", show);
        }
    }

    // A second game of the same player spends the intellect the first one's list still offers.
    [Fact]
    public void QuestWithoutIntellectIsDisabledAndRefused()
    {
        // Result panel of Q_0005, an Okeanos quest.
        string result = Quests + "QuestSuccessScroller/Q_0005/";
        // The first game stays running as its own process, so its list can be left out of date
        // while a second game spends the player's intellect.
        using var first = Game.StartGame(Game.NewDevice(), Game.Server.Value);
        first.StandardInput.Write(string.Join("\n", Open("Penelope", "Okeanos")) + "\n");
        first.StandardInput.Flush();
        string line;
        // Reading line by line until the Q_0005 begin button appears makes sure the first game has
        // drawn its list before the second game starts. The condition does the reading, so the
        // body is empty; at end of output the line is null, and the next assertion fails.
        while ((line = first.StandardOutput.ReadLine()) != null && !line.StartsWith(Quests + "QuestItemScroller/Q_0005/beginButton"))
        {
        }
        Assert.Equal(Quests + "QuestItemScroller/Q_0005/beginButton texture= [button]", line);

        // A second device logs in the same player. Begin plus three try agains make four attempts;
        // drained[2] is the last result and drained[3] the list reached by back.
        var drained = Game.Play(Game.NewDevice(), Open("Penelope", "Okeanos", "click " + Quests + "QuestItemScroller/Q_0005/beginButton",
            "click " + result + "QestNav/tryagain", "click " + result + "QestNav/tryagain", "click " + result + "QestNav/tryagain", "show", "click " + result + "QestNav/back", "show"));
        // The last attempt fails and pays no gold, and once intellect is gone both try again and
        // the list's begin button are disabled.
        Assert.Equal("Defeated in battle, you must retreat and put aside the goals of your quest.", Game.Label(drained[2], result + "successFailure/successLabel"));
        Assert.Equal("0", Game.Label(drained[2], result + "successFailure/GoldValue"));
        Assert.Contains("\n" + result + "QestNav/tryagain texture= [disabled]", drained[2]);
        Assert.Contains("\n" + Quests + "QuestItemScroller/Q_0005/beginButton texture= [disabled]", drained[3]);

        // The first game still shows an enabled begin, so this click reaches the server, which
        // refuses it. Quit and closing the input let ReadToEnd finish instead of waiting.
        first.StandardInput.Write("click " + Quests + "QuestItemScroller/Q_0005/beginButton\nshow\nquit\n");
        first.StandardInput.Close();
        string output = first.StandardOutput.ReadToEnd();
        first.WaitForExit();
        // The refusal must come as one game message, not as an error line.
        Assert.DoesNotContain("\nERROR ", output);
        Assert.Equal(new[] { "Quest Failed / Unable to perform Quest" }, Game.Messages(output));
    }

    [Fact]
    public void NewLevelThroughAQuestShowsLevelUp()
    {
        // Result panel of Q_0001, used for the repeated clicks.
        string result = Quests + "QuestSuccessScroller/Q_0001/";
        string device = Game.NewDevice();
        // A fresh account starts at EXP 0/10, and signing up leaves the device logged in for the
        // next game.
        Game.Play(device, Game.SignUp("Quest1"));
        // One begin and four try agains make five attempts at 2 experience each: 5 × 2 = 10
        // reaches the 10 needed, so the level goes from 1 to 2.
        string show = Game.Play(device, "click GameRoot/MainMenuPanel(Clone)/mm_quests", "click " + Quests + "QuestItemCategoryScroller/Gaia/Gaia",
            "click " + Quests + "QuestItemScroller/Q_0001/beginButton", "click " + result + "QestNav/tryagain", "click " + result + "QestNav/tryagain",
            "click " + result + "QestNav/tryagain", "click " + result + "QestNav/tryagain", "show")[0];
        Assert.Equal("2", Game.Label(show, Header + "playerLevel"));
        // Exactly one message appears, the level-up notice.
        Assert.Equal(new[] { "Level Up / Well done. You have reached a new level. You have new 'level up' points to spend from the 'Level Up' item on the HOME screen. Spend them wisely." }, Game.Messages(show));
    }
}
