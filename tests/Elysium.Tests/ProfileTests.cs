/*
 * Tests the profile screen through command runs on players made by Game.NewPlayer, whose Battles
 * tab already lists records from other players. RecordId opens that tab and reads a sender's
 * record id from a snapshot. RivalProfile and CounterAttack build the clicks that reach that
 * sender's profile or attack back from the record, and Rows collects the body text of list items.
 * Ids read in one Game.Play run are fed into later runs on the same device, so record ids must
 * stay the same between runs. One test uses Game.Offline to cut the network mid-session and checks
 * that failed attacks leave the screen usable.
 */
using System.Text.RegularExpressions;

namespace Elysium.Tests;

// Issue 10: profiles (own and another player's), battle records, counter-attacks, walls and blocking.
public class ProfileTests
{
    const string Profile = "GameRoot/ProfilePanel(Clone)/";
    const string InfoBar = Profile + "buttons/InfoBarItem(Clone)/";
    const string Battles = Profile + "ProfileTabs/ProfileBattles/";
    const string Record = Battles + "MessageDisplayItem(Clone)/";
    const string Results = Profile + "BattleResults(Clone)/";
    const string Wall = Profile + "ProfileTabs/ProfileWall/ScrollView/2/";
    const string Header = "GameRoot/HeaderPanel/Header/";
    const string Open = "click GameRoot/MainMenuPanel(Clone)/mm_profile";

    private static string Tab(string name)
    {
        // E.g. Tab("profileWallBtn") gives "click
        // GameRoot/ProfilePanel(Clone)/buttons/profileWallBtn".
        return "click " + Profile + "buttons/" + name;
    }

    // The id of the battle record from the sender, as the Battles tab lists it.
    private static string RecordId(string device, string sender)
    {
        string show = Game.Play(device, Open, Tab("profileBattlesBtn"), "show")[0];
        // A record line looks like ".../ScrollView/<digits>/<sender> [button]"; the digits are
        // returned, or "" when that sender has no record.
        return Regex.Match(show, "(?m)^" + Regex.Escape(Battles) + "ScrollView/(\\d+)/" + sender + " \\[button\\]").Groups[1].Value;
    }

    private static string[] RivalProfile(string id, string sender)
    {
        // Clicking the sender's name under the record opens that sender's profile.
        return new[] { Open, Tab("profileBattlesBtn"), "click " + Battles + "ScrollView/" + id + "/" + sender };
    }

    private static string[] CounterAttack(string id, int again)
    {
        var commands = new List<string> { Open, Tab("profileBattlesBtn"), "click " + Battles + "ScrollView/" + id, "click " + Record + "attackBack" };
        // Launches again + 1 attacks in total: attackBack once, then attackAgainButton again
        // times.
        commands.AddRange(Enumerable.Repeat("click " + Results + "attackAgainButton", again));
        return commands.ToArray();
    }

    private static List<string> Rows(string show, string list)
    {
        // Matches "<list><item>/body "<text>"" where the item name has no slash, giving one row
        // per item in snapshot order.
        return Regex.Matches(show, "(?m)^" + Regex.Escape(list) + "[^/]+/body \"(.*)\"$").Select(m => m.Groups[1].Value).ToList();
    }

    [Fact]
    public void OwnProfileTabsShowThePlayer()
    {
        // Each tab click is followed by a "show", so shows[0] to shows[4] are info, battles, gear,
        // properties and wall.
        var shows = Game.Play(Game.NewPlayer("Prof1"), Open, "show", Tab("profileBattlesBtn"), "show", Tab("profileGearBtn"), "show",
            Tab("profilePropertyBtn"), "show", Tab("profileWallBtn"), "show");
        Assert.Equal("Prof1", Game.Label(shows[0], InfoBar + "name"));
        Assert.Equal("Level : 1", Game.Label(shows[0], InfoBar + "level"));
        // Your own profile has no block button.
        Assert.DoesNotContain(InfoBar + "block", shows[0]);
        Assert.Equal("Soldier of Zeus", Game.Label(shows[0], Profile + "ProfileTabs/ProfileInfo/classGod"));
        Assert.Equal("Attack 3", Game.Label(shows[0], Profile + "ProfileTabs/ProfileInfo/attack"));
        Assert.Equal(new[] { "Cassandra attacked you and won.", "Ajax attacked you and lost." }, Rows(shows[1], Battles + "ScrollView/"));
        Assert.Equal("Pugio", Game.Label(shows[2], Profile + "ProfileTabs/ProfileGears/ScrollView/UserGear(Clone)/itemName"));
        Assert.Contains("\n" + Profile + "buttons/profilePropertyBtn texture=tab_selected [button]", shows[3]);
        Assert.Contains("\n" + Profile + "ProfileTabs/ProfileProperties\n", shows[3]);
        Assert.Equal(new[] { "Welcome to Elysium, Prof1!" }, Rows(shows[4], Profile + "ProfileTabs/ProfileWall/ScrollView/"));
    }

    [Fact]
    public void AnotherPlayersProfileShowsThatPlayer()
    {
        string device = Game.NewPlayer("Prof2");
        var shows = Game.Play(device, Game.Join(RivalProfile(RecordId(device, "Ajax"), "Ajax"),
            new[] { "show", Tab("profileBattlesBtn"), "show", Tab("profileGearBtn"), "show" }));
        Assert.Equal("Ajax", Game.Label(shows[0], InfoBar + "name"));
        Assert.Equal("Level : 3", Game.Label(shows[0], InfoBar + "level"));
        // Another player's profile offers an enabled block button.
        Assert.Contains("\n" + InfoBar + "block texture= [button]\n", shows[0]);
        Assert.Equal("Soldier of Athena", Game.Label(shows[0], Profile + "ProfileTabs/ProfileInfo/classGod"));
        Assert.Contains("You attacked Prof2 and lost.", Rows(shows[1], Battles + "ScrollView/"));
        Assert.Equal("Gladius", Game.Label(shows[2], Profile + "ProfileTabs/ProfileGears/ScrollView/UserGear(Clone)/itemName"));
    }

    [Fact]
    public void BlockingAPlayerIsNotOfferedAgain()
    {
        string device = Game.NewPlayer("Prof3");
        var profile = RivalProfile(RecordId(device, "Cassandra"), "Cassandra");
        var shows = Game.Play(device, Game.Join(profile, new[] { "click " + InfoBar + "block", "show" }));
        Assert.Equal(new[] { "Player Blocked / This player will no longer be able to post on your wall or send you messages. You can unblock them in the settings screen." },
            Game.Messages(shows[0]));
        string again = Game.Play(device, Game.Join(profile, new[] { "show" }))[0];
        Assert.Equal("Cassandra", Game.Label(again, InfoBar + "name"));
        // After blocking, the block line carries neither [button] nor [disabled].
        Assert.Contains("\n" + InfoBar + "block texture=\n", again);
    }

    [Fact]
    public void BattleRecordsOpenGetMoreAndCopy()
    {
        string device = Game.NewPlayer("Prof4");
        // Four attacks add four records to the two a new player starts with. That makes 6, of
        // which the first page shows 5.
        Game.Play(device, CounterAttack(RecordId(device, "Cassandra"), 3));
        var shows = Game.Play(device, Open, Tab("profileBattlesBtn"), "show", "click " + Battles + "ScrollView/MessagesGetMoreItem(Clone)/getMoreBtn", "show");
        var first = Rows(shows[0], Battles + "ScrollView/");
        Assert.Equal(5, first.Count);
        Assert.Equal("5", Game.Label(shows[0], Battles + "ScrollView/MessagesGetMoreItem(Clone)/downloaded"));
        Assert.Equal("6", Game.Label(shows[0], Battles + "ScrollView/MessagesGetMoreItem(Clone)/total"));
        // Get more appends the one remaining record, the oldest, and removes the get-more item.
        Assert.Equal(first.Append("Ajax attacked you and lost."), Rows(shows[1], Battles + "ScrollView/"));
        Assert.DoesNotContain("MessagesGetMoreItem", shows[1]);
        string id = Regex.Match(shows[1], "(?m)^" + Regex.Escape(Battles) + "ScrollView/(\\d+)/Ajax ").Groups[1].Value;
        // Each run starts again from the first page, so get more is clicked before the Ajax record
        // can be opened.
        shows = Game.Play(device, Open, Tab("profileBattlesBtn"), "click " + Battles + "ScrollView/MessagesGetMoreItem(Clone)/getMoreBtn",
            "click " + Battles + "ScrollView/" + id, "show", "click " + Record + "copyMessage", "show");
        Assert.Equal("Ajax", Game.Label(shows[0], Record + "SenderLbl"));
        Assert.Equal("Ajax attacked you and lost.", Game.Label(shows[0], Record + "ScrollView/Message"));
        Assert.Equal(new[] { "Copy Message / Message copied to clipboard." }, Game.Messages(shows[1]));
    }

    [Fact]
    public void CounterAttackShowsTheResultsAndMovesTheHeader()
    {
        string device = Game.NewPlayer("Prof5");
        var shows = Game.Play(device, Game.Join(CounterAttack(RecordId(device, "Cassandra"), 0),
            new[] { "show", "click " + Results + "attackAgainButton", "show", "click " + Results + "backButton", "show" }));
        // First attack: health -11, gold -50 and experience +1 leave the header at 49/100, 950 and
        // EXP 1/10. Attacking again costs 11 health and 47 gold, giving 38/100 and 903 (950 - 47).
        Assert.Equal("You lost due to superior skill", Game.Label(shows[0], Results + "resultBG/descriptionLabel"));
        Assert.Equal(new[] { "Cassandra", "1", "2" }, new[] { "rivalNameLabel", "yourArmyLabel", "enemyArmyLabel" }
            .Select(label => Game.Label(shows[0], Results + "reportBG/" + label)));
        Assert.Equal(new[] { "-11", "1", "-50" }, new[] { "healthLabel", "experienceLabel", "goldLabel" }
            .Select(label => Game.Label(shows[0], Results + "resultBG/" + label)));
        Assert.Equal(new[] { "49/100", "950", "EXP 1/10" }, new[] { "playerHealth", "playerGold", "playerExperience" }
            .Select(label => Game.Label(shows[0], Header + label)));
        Assert.Equal("-47", Game.Label(shows[1], Results + "resultBG/goldLabel"));
        Assert.Equal(new[] { "38/100", "903", "EXP 2/10" }, new[] { "playerHealth", "playerGold", "playerExperience" }
            .Select(label => Game.Label(shows[1], Header + label)));
        // Back closes the results and leaves the Cassandra record open.
        Assert.DoesNotContain(Results, shows[2]);
        Assert.Equal("Cassandra attacked you and won.", Game.Label(shows[2], Record + "ScrollView/Message"));
    }

    [Fact]
    public void AttackWithTooLittleHealthIsRefused()
    {
        string device = Game.NewPlayer("Prof7");
        // With four repeats, the run ends on a refusal: health is 16/100, under the 20 required,
        // no results panel is shown, and the record stays open.
        var shows = Game.Play(device, Game.Join(CounterAttack(RecordId(device, "Cassandra"), 4), new[] { "show" }));
        Assert.Equal(new[] { "Attack Failed / You need at least 20 health to attack. Heal at the temple." }, Game.Messages(shows[0]));
        Assert.Equal("16/100", Game.Label(shows[0], Header + "playerHealth"));
        Assert.DoesNotContain(Results, shows[0]);
        Assert.Equal("Cassandra", Game.Label(shows[0], Record + "SenderLbl"));
    }

    [Fact]
    public void AttackWithoutTheNetworkFailsAndKeepsTheScreen()
    {
        // The using declaration disposes the offline game when the test ends.
        using var game = new Game.Offline();
        string show = game.Play(Game.Join(Game.LogIn("Hector"), new[] { Open, Tab("profileBattlesBtn"), "show" }))[0];
        // Takes the id of the first record from any sender.
        string id = Regex.Match(show, "(?m)^" + Regex.Escape(Battles) + "ScrollView/(\\d+)/\\w+ \\[button\\]").Groups[1].Value;
        // The first attack runs while online; only the repeat and the later attackBack run without
        // the network.
        game.Play("click " + Battles + "ScrollView/" + id, "click " + Record + "attackBack");
        game.LoseTheNetwork();
        var shows = game.Play("click " + Results + "attackAgainButton", "show", "click GameRoot/MessageBoxItem(Clone)/Button",
            "click " + Results + "backButton", "click " + Record + "attackBack", "show");
        // Both snapshots carry the same single failure message. The first box is closed with Ok
        // before the second attempt.
        Assert.All(shows, s => Assert.Equal(new[] { "Attack Failed / Unable to attack this rival. Please try again." }, Game.Messages(s)));
        Assert.Contains("\n" + Results + "backButton texture= [button]", shows[0]);
        Assert.DoesNotContain(Results, shows[1]);
        // After back, the results panel is gone and the record with its attackBack control
        // remains.
        Assert.Contains("\n" + Record + "attackBack", shows[1]);
    }

    [Fact]
    public void WritingOnAWallShowsAfterTheRepoll()
    {
        string device = Game.NewPlayer("Prof6");
        var profile = Game.Join(RivalProfile(RecordId(device, "Ajax"), "Ajax"), new[] { Tab("profileWallBtn") });
        var shows = Game.Play(device, Game.Join(profile, new[] { "show", "type " + Wall + "MessageMain Prof6 was here", "show", "click " + Wall + "messagebutton" }));
        // The post button is disabled while the message field is empty and enabled once text is
        // typed.
        Assert.Contains("\n" + Wall + "messagebutton [disabled]\n", shows[0]);
        Assert.Contains("\n" + Wall + "messagebutton [button]\n", shows[1]);
        // Replaying the route in a new run shows the posted text on Ajax's wall.
        string again = Game.Play(device, Game.Join(profile, new[] { "show" }))[0];
        Assert.Contains("Prof6 was here", Rows(again, Profile + "ProfileTabs/ProfileWall/ScrollView/"));
        Assert.Equal("Ajax", Game.Label(again, InfoBar + "name"));
    }
}
