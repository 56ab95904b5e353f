/*
 * Checks the settings screen through scripted games. It covers switching between the settings and
 * blocked tabs, notification switches that the server keeps across games, music and sound flags
 * saved in the device's PlayerPrefs.json, resetting a character to a new name, class and god, and
 * the help and terms documents. Each test opens the screen with the OpenSettings click after
 * logging in or creating a player, and Scroll prefixes the controls inside the settings view.
 */
namespace Elysium.Tests;

// Issue 12: the settings screen (tabs, version, notifications, sound, reset, help); the clans screen is in NavigationTests.
public class SettingsTests
{
    const string Settings = "GameRoot/SettingsPanel(Clone)/";
    const string Scroll = Settings + "SettingsView/ScrollViewSetting/";
    const string OpenSettings = "click GameRoot/MainMenuPanel(Clone)/mm_mysettings";

    [Fact]
    public void TabsSwitchViewsAndTheVersionShows()
    {
        // shows[0] is the settings tab as opened, shows[1] the blocked tab, and shows[2] the
        // settings tab again.
        var shows = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Hector"),
            new[] { OpenSettings, "show", "click " + Settings + "buttonsBar/blocked", "show", "click " + Settings + "buttonsBar/settings", "show" }));
        Assert.Equal("1.0", Game.Label(shows[0], Settings + "versionLbl"));
        Assert.Contains("\n" + Settings + "buttonsBar/settings texture=tab_selected [button]", shows[0]);
        Assert.Contains("\n" + Settings + "buttonsBar/blocked texture=tab_selected [button]", shows[1]);
        // A line holding only the view path means the view is present; each tab shows its own view
        // and hides the other.
        Assert.Contains("\n" + Settings + "BlockedView\n", shows[1]);
        Assert.DoesNotContain("\n" + Settings + "SettingsView\n", shows[1]);
        Assert.Contains("\n" + Settings + "SettingsView\n", shows[2]);
        Assert.DoesNotContain("\n" + Settings + "BlockedView\n", shows[2]);
    }

    [Fact]
    public void NotificationSwitchesFlipAndTheServerKeepsThem()
    {
        // A player of its own, so the notification state saved here is not shared with other
        // tests.
        string device = Game.NewPlayer("SetNotif");
        // The line ends in on or off, which the assertions append.
        string battle = Scroll + "BattleOnOff sprite=buttons ";
        string messages = Scroll + "MessagesOnOff sprite=buttons ";
        // First game: turning the battle switch off leaves messages on.
        string show = Game.Play(device, OpenSettings, "click " + Scroll + "BattleOnOff", "show")[0];
        Assert.Contains(battle + "off", show);
        Assert.Contains(messages + "on", show);

        // Second game: the show comes before any click, so it proves the server kept the first
        // game's state. The two clicks after it are checked only by the third game.
        show = Game.Play(device, OpenSettings, "show", "click " + Scroll + "MessagesOnOff", "click " + Scroll + "BattleOnOff")[0];
        Assert.Contains(battle + "off", show);
        Assert.Contains(messages + "on", show);

        // the battle switch sends the messages switch as it was just set, not as the game started with it
        show = Game.Play(device, OpenSettings, "show")[0];
        Assert.Contains(battle + "on", show);
        Assert.Contains(messages + "off", show);
    }

    [Fact]
    public void MusicAndSoundSwitchesAreSaved()
    {
        string device = Game.NewDevice();
        Game.Play(device, Game.Join(Game.LogIn("Hector"), new[] { OpenSettings, "click " + Scroll + "musicImage", "click " + Scroll + "soundImage" }));
        // One click on each control saves 0. The pattern accepts the value with or without quotes
        // and an optional space.
        string prefs = File.ReadAllText(Path.Combine(device, "PlayerPrefs.json"));
        Assert.Matches("\"ELYSIUMMUSIC\": ?\"?0", prefs);
        Assert.Matches("\"ELYSIUMSOUND\": ?\"?0", prefs);
    }

    [Fact]
    public void ResetGivesAFreshCharacter()
    {
        string device = Game.NewPlayer("SetReset");
        // Done with an empty name raises a message and keeps the name view, so a name can then be
        // typed. Picking class3 and god2 gives the title asserted on shows[1].
        var shows = Game.Play(device, OpenSettings, "click " + Scroll + "resetImage",
            "click " + Settings + "ChangeNameView/Done", "show",
            "type " + Settings + "ChangeNameView/namefield SetFresh", "click " + Settings + "ChangeNameView/Done",
            "click " + Settings + "ChangeGodView/createBackground/ClassContainer/class3",
            "click " + Settings + "ChangeGodView/createBackground/GodsContainer/god2",
            "click " + Settings + "ChangeGodView/createBackground/DoneButton", "show");
        Assert.Equal(new[] { "Invalid Username / Please enter a valid Username" }, Game.Messages(shows[0]));
        Assert.Contains("\nGameRoot/HeaderPanel/Header/playerName/TextEmoji tmp=\"SetFresh\"\n", shows[1]);
        Assert.Equal("Statesman of Ares", Game.Label(shows[1], "GameRoot/HeaderPanel/Header/playerGod"));
        // After the reset the settings view is shown again.
        Assert.Contains("\n" + Settings + "SettingsView\n", shows[1]);
    }

    [Theory]
    [InlineData("Hector", "Failed to reset player / That name is not available; please pick another.")]
    [InlineData("S!", "\"1\" / That name invalid. Usernames must begin with a letter and be 4 to 20 characters in length.")]
    public void ResetToABadNameFails(string name, string message)
    {
        // The player name carries the bad name's length, SetBad6 or SetBad2, so each case gets its
        // own player and the last assertion can find that name in the header.
        string device = Game.NewPlayer("SetBad" + name.Length);
        string show = Game.Play(device, OpenSettings, "click " + Scroll + "resetImage",
            "type " + Settings + "ChangeNameView/namefield " + name, "click " + Settings + "ChangeNameView/Done",
            "click " + Settings + "ChangeGodView/createBackground/ClassContainer/class1",
            "click " + Settings + "ChangeGodView/createBackground/GodsContainer/god1",
            "click " + Settings + "ChangeGodView/createBackground/DoneButton", "show")[0];
        // A taken name and a malformed one each fail with their own message, and the header keeps
        // the old name.
        Assert.Equal(new[] { message }, Game.Messages(show));
        Assert.Contains("/TextEmoji tmp=\"SetBad" + name.Length + "\"", show);
    }

    [Fact]
    public void HelpAndTermsOpenTheirDocuments()
    {
        // The first show comes before both clicks.
        var shows = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Hector"),
            new[] { OpenSettings, "show", "click " + Scroll + "helpImage", "click " + Scroll + "TermsAndConditions", "show" }));
        // shows[0] must end with the two document opens in order, help before terms, with nothing
        // printed after them.
        Assert.EndsWith("OpenURL http://docs.example/static/elysiumclient/misc/help.pdf\nOpenURL http://docs.example/static/elysiumclient/misc/terms.pdf\n", shows[0]);
    }
}
