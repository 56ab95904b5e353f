/*
 * Checks the first runs of the game on a device: the art download and its reuse, the sound toggles
 * on the welcome screen, creating an account and its starting header, signup and login failures,
 * and the saved login that lets a later start skip the welcome screen. Each test starts on a new
 * device directory, so saved preferences and art from one test do not reach another. Tests that
 * need a second start play again on the same directory.
 */
using System.Text.RegularExpressions;

namespace Elysium.Tests;

// Issue 4: the start, the art download, the welcome screens, a new account, logging in and the header.
public class StartTests
{
    const string Header = "GameRoot/HeaderPanel/Header/";

    [Fact]
    public void FirstStartDownloadsTheArtAndASecondStartDownloadsNone()
    {
        string device = Game.NewDevice();
        // With nobody logged in, the first show is the welcome screen with its create button.
        string show = Game.Play(device, "show")[0];
        Assert.Contains("\n" + Game.Welcome + "welcomeScreen/createButton texture= [button]", show);

        // Records the write time of each art file after the first start. The second start must
        // leave all 261 unchanged, which shows that nothing was downloaded again.
        var art = Directory.GetFiles(Path.Combine(device, "720x1080")).ToDictionary(f => f, File.GetLastWriteTimeUtc);
        Assert.Equal(261, art.Count);
        Game.Play(device, "show");
        Assert.All(art, file => Assert.Equal(file.Value, File.GetLastWriteTimeUtc(file.Key)));
    }

    [Fact]
    public void MusicAndSoundTogglesAreSaved()
    {
        string device = Game.NewDevice();
        // One click on each toggle saves 0. A later music click in a new game saves 1 again, so
        // the toggle starts from the saved value.
        Game.Play(device, "click " + Game.Welcome + "welcomeScreen/musicButton", "click " + Game.Welcome + "welcomeScreen/soundButton");
        string prefs = File.ReadAllText(Path.Combine(device, "PlayerPrefs.json"));
        Assert.Matches("\"ELYSIUMMUSIC\": ?\"?0", prefs);
        Assert.Matches("\"ELYSIUMSOUND\": ?\"?0", prefs);

        Game.Play(device, "click " + Game.Welcome + "welcomeScreen/musicButton");
        Assert.Matches("\"ELYSIUMMUSIC\": ?\"?1", File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
    }

    [Fact]
    public void NewAccountOpensTheGameWithItsHeader()
    {
        // A fresh account's header shows 1000 gold, level 1, 60 of 100 health, 8 of 10 energy, 10
        // of 12 intellect, no experience out of 10, and a six-character code of capitals and
        // digits.
        string show = Game.Play(Game.NewDevice(), Game.Join(Game.SignUp("Theseus"), new[] { "show" }))[0];
        Assert.Equal("Theseus", Regex.Match(show, "(?m)^" + Header + "playerName/TextEmoji tmp=\"(.*)\"").Groups[1].Value);
        Assert.Equal("Soldier of Zeus", Game.Label(show, Header + "playerGod"));
        Assert.Equal("1000", Game.Label(show, Header + "playerGold"));
        Assert.Equal("1", Game.Label(show, Header + "playerLevel"));
        Assert.Equal("60/100", Game.Label(show, Header + "playerHealth"));
        Assert.Equal("8/10", Game.Label(show, Header + "playerEnergy"));
        Assert.Equal("10/12", Game.Label(show, Header + "playerIntellect"));
        Assert.Equal("EXP 0/10", Game.Label(show, Header + "playerExperience"));
        Assert.Matches("^[A-Z0-9]{6}$", Game.Label(show, Header + "playerArmyCode"));
        // A new account lands in the tutorial.
        Assert.Contains("\nGameRoot/TutorialPanel(Clone)\n", show);
    }

    [Theory]
    [InlineData("", "secret", "class2", "god6", "Invalid Username / Please enter a valid Username")]
    [InlineData("Perseus", "other", "class2", "god6", "Invalid Password / Please enter a valid Password")]
    [InlineData("Perseus", "secret", "", "god6", "No Class / Please choose a class.")]
    [InlineData("Perseus", "secret", "class2", "", "No Patron / Please choose patron God.")]
    [InlineData("Achilles", "secret", "class2", "god6", "Failed to create user / That name is not available; please pick another.")]
    public void NewAccountChecksShowTheirMessage(string name, string password2, string playerClass, string god, string message)
    {
        // Each row breaks one input: an empty name, a second password that differs, no class, no
        // god, or a name that a seeded player already holds.
        string show = Game.Play(Game.NewDevice(), Game.Join(Game.SignUp(name, password2, playerClass, god), new[] { "show" }))[0];
        Assert.Equal(new[] { message }, Game.Messages(show));
    }

    [Fact]
    public void ChangedNameIsShownBeforeTheGameOpens()
    {
        // The name typed with a space and an exclamation mark comes back with an underscore for
        // the space and without the mark. The message box must be dismissed before the game opens.
        var shows = Game.Play(Game.NewDevice(), Game.Join(Game.SignUp("Jason Argo!"),
            new[] { "show", "click " + Game.Welcome + "playerTermsScreen/MessageBoxItem(Clone)/Button", "show" }));
        Assert.Equal(new[] { "Username Changed / The name you entered has been changed to meet our rules. Your username is Jason_Argo" }, Game.Messages(shows[0]));
        Assert.Equal("Jason_Argo", Regex.Match(shows[1], "(?m)^GameRoot/HeaderPanel/Header/playerName/TextEmoji tmp=\"(.*)\"").Groups[1].Value);
        Assert.Contains("\nGameRoot/TutorialPanel(Clone)\n", shows[1]);
    }

    [Fact]
    public void LogInShowsThePlayerAndASecondStartGoesStraightIn()
    {
        string device = Game.NewDevice();
        // The first start on the device logs in through the welcome screen.
        string show = Game.Play(device, Game.Join(Game.LogIn("Hector"), new[] { "show" }))[0];
        Assert.Equal("Hector", Regex.Match(show, "(?m)^" + Header + "playerName/TextEmoji tmp=\"(.*)\"").Groups[1].Value);
        Assert.Equal("Soldier of Zeus", Game.Label(show, Header + "playerGod"));

        // A second start on the same device goes straight to the main menu, with no welcome
        // screen, using the saved login.
        show = Game.Play(device, "show")[0];
        Assert.DoesNotContain("WelcomeScreenPanel", show);
        Assert.Equal("Hector", Regex.Match(show, "(?m)^" + Header + "playerName/TextEmoji tmp=\"(.*)\"").Groups[1].Value);
        Assert.Contains("\nGameRoot/MainMenuPanel(Clone)/mm_treasury texture=mm_treasury [button]", show);

        // a saved login the server refuses opens the welcome screen, and a new login goes in from it
        string prefs = Path.Combine(device, "PlayerPrefs.json");
        // Replaces the saved userkey with one the server does not know; the pattern allows an
        // optional space after the colon.
        File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "\"userkey\": ?\"\\w+\"", "\"userkey\":\"forgotten\""));
        // The first show must be the welcome screen with no main menu, and a fresh login then
        // reaches the main menu again.
        var shows = Game.Play(device, Game.Join(new[] { "show" }, Game.LogIn("Hector"), new[] { "show" }));
        Assert.Contains("\n" + Game.Welcome + "welcomeScreen/loginButton texture= [button]", shows[0]);
        Assert.DoesNotContain("MainMenuPanel", shows[0]);
        Assert.Contains("\nGameRoot/MainMenuPanel(Clone)/mm_treasury texture=mm_treasury [button]", shows[1]);
    }

    [Fact]
    public void WrongPasswordFailsTheLogIn()
    {
        // A wrong password leaves the player on the login screen with a single failure message.
        string show = Game.Play(Game.NewDevice(), Game.Join(Game.LogIn("Hector", "wrong"), new[] { "show" }))[0];
        Assert.Equal(new[] { "Login Failed / Check details and try again" }, Game.Messages(show));
        Assert.Contains("\n" + Game.Welcome + "characterLoginScreen/loginBackground", show);
    }
}
