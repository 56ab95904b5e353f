/*
 * Drives the game through text commands and checks which top-level screen each "show" snapshot
 * lists, for main-menu entries, back and home buttons, footer buttons and the tutorial. Each test
 * builds a command list that starts with log-in or sign-up commands, hands it to Game.Play on a
 * new device, and indexes the returned snapshots in the order its "show" commands were issued.
 * Screens reduces a snapshot to the cloned panels directly under GameRoot, so one assertion pins
 * down exactly which screen is open. The tutorial tests run two Game.Play calls on separate new
 * devices, so progress can only carry over through the server.
 */
namespace Elysium.Tests;

// Issue 5: the main menu, the footer, the back buttons and the tutorial.
public class NavigationTests
{
    /// <summary>
    /// Menu has no trailing slash while Footer and Tutorial do, so callers add "/" after Menu but
    /// append child names straight onto the other two.
    /// </summary>
    const string Menu = "GameRoot/MainMenuPanel(Clone)";
    const string Footer = "GameRoot/FooterPanel/Footer/";
    const string Tutorial = "GameRoot/TutorialPanel(Clone)/";

    /// <summary>
    /// Tutorial screens in the order their next buttons are clicked; clicking every one of them is
    /// what carries a new player to the main menu.
    /// </summary>
    static readonly string[] Walk = { "welcomeScreen", "firstScreen", "secondScreen", "thirdScreen", "fourthScreen", "fifthScreen", "sixthScreen", "seventhScreen" };

    // The screens open at the top of GameRoot.
    private static List<string> Screens(string show)
    {
        // A line counts only if it starts with "GameRoot/", ends with "(Clone)" and has exactly
        // one slash: "GameRoot/QuestPanel(Clone)" passes, but
        // "GameRoot/TutorialPanel(Clone)/welcomeScreen" and footer lines do not. Lines keep
        // snapshot order, and the list is empty if none match.
        return show.Split('\n').Where(l => l.StartsWith("GameRoot/") && l.EndsWith("(Clone)") && l.Count(c => c == '/') == 1).ToList();
    }

    [Fact]
    public void EachMainMenuEntryOpensItsScreenAndBackAndHomeBringTheMenu()
    {
        // entry, panel, back button ("" where the screen has none of its own)
        var entries = new[]
        {
            ("mm_profile", "ProfilePanel", ""), ("mm_treasury", "TreasuryPanel", "backButton"), ("mm_temple", "TemplePanel", "backButton"),
            ("mm_levelup", "LevelupPanel", "backButton"), ("mm_quests", "QuestPanel", ""), ("mm_gear", "GearsPanel", "backButton"),
            ("mm_citizens", "CitizensPanel", "backButton"), ("mm_olympians", "OlympiansPanel", "backButton"), ("mm_mysettings", "SettingsPanel", ""),
        };
        // The leading "show" becomes shows[0], the menu before any entry is clicked.
        var commands = new List<string>(Game.LogIn("Penelope")) { "show" };
        // Each entry adds exactly three snapshots: opened, after back, and after reopening and
        // pressing home. Entry i therefore owns shows[1 + 3i] to shows[3 + 3i], e.g. the third
        // entry (i = 2) owns shows[7], shows[8] and shows[9].
        foreach (var (entry, panel, back) in entries)
        {
            commands.Add("click " + Menu + "/" + entry);
            commands.Add("show");
            // Screens without their own back button get no click, so the second snapshot still
            // shows that screen.
            if (back != "")
            {
                commands.Add("click GameRoot/" + panel + "(Clone)/" + back);
            }
            commands.Add("show");
            // Reopening the entry makes the home button start from the entry's screen rather than
            // from the menu.
            commands.Add("click " + Menu + "/" + entry);
            commands.Add("click " + Footer + "footerHome");
            commands.Add("show");
        }
        var shows = Game.Play(Game.NewDevice(), commands.ToArray());
        Assert.Equal(new[] { Menu }, Screens(shows[0]));
        // Checks that the menu lists this entry as a clickable button with its texture.
        Assert.Contains("\n" + Menu + "/mm_treasury texture=mm_treasury [button]", shows[0]);
        for (int i = 0; i < entries.Length; i++)
        {
            var (entry, panel, back) = entries[i];
            Assert.Equal(new[] { "GameRoot/" + panel + "(Clone)" }, Screens(shows[1 + 3 * i]));
            Assert.Equal(new[] { back == "" ? "GameRoot/" + panel + "(Clone)" : Menu }, Screens(shows[2 + 3 * i]));
            Assert.Equal(new[] { Menu }, Screens(shows[3 + 3 * i]));
        }
    }

    [Fact]
    public void ClansBackBringsTheMenuWithItsEntries()
    {
        // The clans screen's back control is named "back", not "backButton". Clicking treasury
        // after returning checks that the menu entries still respond.
        var shows = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Odysseus"),
            new[] { "click " + Menu + "/mm_clans", "show", "click GameRoot/ClansPanel(Clone)/back", "show", "click " + Menu + "/mm_treasury", "show" }));
        Assert.Equal(new[] { "GameRoot/ClansPanel(Clone)" }, Screens(shows[0]));
        Assert.Equal(new[] { Menu }, Screens(shows[1]));
        Assert.Equal(new[] { "GameRoot/TreasuryPanel(Clone)" }, Screens(shows[2]));
    }

    [Fact]
    public void FooterButtonsOpenTheirScreens()
    {
        var shows = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Cassandra"), new[]
        {
            "click " + Footer + "footerQuest", "show", "click " + Footer + "footerGear", "show",
            "click " + Footer + "footerInvites", "show", "click " + Footer + "footerHome", "show",
        }));
        Assert.Equal(new[] { "GameRoot/QuestPanel(Clone)" }, Screens(shows[0]));
        Assert.Equal(new[] { "GameRoot/GearsPanel(Clone)" }, Screens(shows[1]));
        Assert.Equal(new[] { "GameRoot/CitizensPanel(Clone)" }, Screens(shows[2]));
        // footerInvites leads to the citizens screen, whose recruit control must carry the label
        // "Recruit".
        Assert.Equal("Recruit", Game.Label(shows[2], "GameRoot/CitizensPanel(Clone)/recruit"));
        Assert.Equal(new[] { Menu }, Screens(shows[3]));
    }

    [Fact]
    public void NewPlayerWalksTheTutorialToTheMainMenu()
    {
        // After sign-up the player is in the tutorial, so the first "show" captures its welcome
        // screen.
        var commands = new List<string>(Game.SignUp("Nav1")) { "show" };
        // One click per Walk screen with no "show" in between, so shows[1] is taken only after the
        // whole walk.
        commands.AddRange(Walk.Select(screen => "click " + Tutorial + screen + "/nextButton"));
        commands.Add("show");
        var shows = Game.Play(Game.NewDevice(), commands.ToArray());
        Assert.Contains("\n" + Tutorial + "welcomeScreen/nextButton texture= [button]", shows[0]);
        Assert.Contains("\n" + Footer + "footerHome texture= [disabled]", shows[0]);
        Assert.Equal(new[] { Menu }, Screens(shows[1]));
        Assert.Contains("\n" + Footer + "footerHome texture= [button]", shows[1]);

        // The server kept the walk: logging in again goes past the tutorial.
        string show = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Nav1", "secret"), new[] { "show" }))[0];
        Assert.Equal(new[] { Menu }, Screens(show));
    }

    [Fact]
    public void TutorialGoesOnWhereThePlayerLeftIt()
    {
        // Only the first two next buttons are clicked, and the snapshots are discarded.
        Game.Play(Game.NewDevice(), Game.Join(Game.SignUp("Nav2"),
            new[] { "click " + Tutorial + "welcomeScreen/nextButton", "click " + Tutorial + "firstScreen/nextButton" }));
        string show = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Nav2", "secret"), new[] { "show" }))[0];
        // On a new device the tutorial resumes at the third screen, and the welcome screen node is
        // absent.
        Assert.Contains("\n" + Tutorial + "secondScreen/nextButton texture= [button]", show);
        Assert.DoesNotContain("\n" + Tutorial + "welcomeScreen\n", show);
    }
}
