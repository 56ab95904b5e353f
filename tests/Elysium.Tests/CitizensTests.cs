using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Elysium.Tests;

// Issue 9: citizens: invites, join requests, the army list, dismissing, profiles and the army's broadcast.
public class CitizensTests
{
    const string Panel = "GameRoot/CitizensPanel(Clone)/";
    const string Recruit = Panel + "RecruitView/";
    const string Army = Panel + "ArmyView/ScrollViewArmy/";
    /// <summary>
    /// The broadcast controls sit under the army list's child named `6`, and the broadcast test
    /// finds the sent message in the message category with id `6`.
    /// </summary>
    const string Broadcast = Army + "6/";
    const string Open = "click GameRoot/MainMenuPanel(Clone)/mm_citizens";
    const string Footer = "click GameRoot/FooterPanel/Footer/footerInvites";
    /// <summary>
    /// Closes the message box that an invite answer opens, so that the next `show` holds only the
    /// next answer, since `Game.Messages` returns every box on the screen.
    /// </summary>
    const string CloseBox = "click GameRoot/MessageBoxItem(Clone)/Button";

    // A new player who has signed up on a device of their own (the next start logs them in to the main menu), and their army code.
    private static (string Device, string Code) NewPlayer(string name)
    {
        string device = Game.NewDevice();
        // Sign-up and `show` run in one process, so `[0]` is the only show; the army code is read
        // from the header label on the main menu.
        string show = Game.Play(device, Game.Join(Game.SignUp(name), new[] { "show" }))[0];
        return (device, Game.Label(show, "GameRoot/HeaderPanel/Header/playerArmyCode"));
    }

    private static string RequestId(string show, string sender)
    {
        // Matches a line such as `...RecruitView/ScrollViewRecruit/12/Achilles "..."` and gives
        // `12`. The space after the sender keeps `Cit1Me` from matching a longer name, and a
        // missing row gives an empty string.
        return Regex.Match(show, "(?m)^" + Regex.Escape(Recruit) + "ScrollViewRecruit/(\\d+)/" + sender + " ").Groups[1].Value;
    }

    private static List<string> Rows(string show, string list)
    {
        // `[^/]+` allows exactly one level under the list, so only each row's `description` label
        // counts, in the order `show` prints the rows.
        return Regex.Matches(show, "(?m)^" + Regex.Escape(list) + "[^/]+/description \"(.*)\"$").Select(m => m.Groups[1].Value).ToList();
    }

    private static string Invite(string code)
    {
        // One string holding four commands, which `Game.Play` splits at the newlines again. The
        // `show` comes before `CloseBox`, so the answer is captured while its box is still open.
        return "type " + Recruit + "inviteField " + code + "\nclick " + Recruit + "invite\nshow\n" + CloseBox;
    }

    // The server's own answer to the player's poll, with the key the game saved on the device.
    private static JsonNode Poll(string device)
    {
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(device, "PlayerPrefs.json")));
        string server = Game.Server.Value;
        using var client = new HttpClient();
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["user_id"] = (string)prefs["userid"], ["key"] = (string)prefs["userkey"] });
        // Posts the saved `userid` and `userkey` as the form fields `user_id` and `key`, and
        // blocks on `.Result` for the JSON answer.
        return JsonNode.Parse(client.PostAsync(server + "/poll", form).Result.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void InvitingByArmyCodeTellsHowItWent()
    {
        var (friend, code) = NewPlayer("Cit1Friend");
        var (me, myCode) = NewPlayer("Cit1Me");
        // Each `Invite` holds one `show`, so `shows[0..2]` are the answers to the first invite,
        // the repeated invite and the unknown code, in that order.
        var shows = Game.Play(me, Footer, Invite(code), Invite(code), Invite("NOCODE"));
        Assert.Equal(new[] { "Invite successful / You have invited Cit1Friend to the army." }, Game.Messages(shows[0]));
        Assert.Equal(new[] { "Invite failed / The citizen has already been invited." }, Game.Messages(shows[1]));
        Assert.Equal(new[] { "Invite failed / Unable to invite citizen." }, Game.Messages(shows[2]));
        string id = RequestId(Game.Play(friend, Open, "show")[0], "Cit1Me");
        // Once the friend accepts, the repeated invite below gets a different answer, and inviting
        // one's own code still fails with the generic message.
        Game.Play(friend, Open, "click " + Recruit + "ScrollViewRecruit/" + id + "/accept");
        var show = Game.Play(me, Footer, Invite(code), Invite(myCode));
        Assert.Equal(new[] { "Invite failed / The citizen is already in your army." }, Game.Messages(show[0]));
        Assert.Equal(new[] { "Invite failed / Unable to invite citizen." }, Game.Messages(show[1]));
    }

    [Fact]
    public void AcceptingARequestAddsTheSenderAndRejectingDoesNot()
    {
        var (me, _) = NewPlayer("Cit2");
        string show = Game.Play(me, Open, "show")[0];
        // Recruit rows carry the god title, such as `Soldier of Ares`; army rows further down show
        // only name and level.
        Assert.Equal(new[] { "Achilles, Level 6, Soldier of Ares", "Penelope, Level 2, Statesman of Demeter" }, Rows(show, Recruit + "ScrollViewRecruit/"));
        // Both request ids come from the first `show` and are used after one request is gone, so
        // ids must stay stable across accepting and across restarts.
        var shows = Game.Play(me, Open,
            "click " + Recruit + "ScrollViewRecruit/" + RequestId(show, "Achilles") + "/accept", "show",
            "click " + Recruit + "ScrollViewRecruit/" + RequestId(show, "Penelope") + "/reject", "show");
        Assert.Equal(new[] { "Penelope, Level 2, Statesman of Demeter" }, Rows(shows[0], Recruit + "ScrollViewRecruit/"));
        Assert.Empty(Rows(shows[1], Recruit + "ScrollViewRecruit/"));
        // Once no request is left, the `acceptAll` button is no longer active. The leading `\n`
        // makes the check match only at the start of a line.
        Assert.DoesNotContain("\n" + Recruit + "acceptAll", shows[1]);
        // A new run checks that the accepted citizen is saved, not only drawn.
        show = Game.Play(me, Open, "show")[0];
        Assert.Equal(new[] { "Achilles, Level 6" }, Rows(show, Army));
        Assert.Empty(Rows(show, Recruit + "ScrollViewRecruit/"));
    }

    [Fact]
    public void AcceptAllTakesEveryRequest()
    {
        var (me, _) = NewPlayer("Cit2All");
        string show = Game.Play(me, Footer, "click " + Recruit + "acceptAll", "show")[0];
        Assert.Empty(Rows(show, Recruit + "ScrollViewRecruit/"));
        Assert.Equal(new[] { "Achilles, Level 6", "Penelope, Level 2" }, Rows(Game.Play(me, Open, "show")[0], Army));
    }

    [Fact]
    public void TheArmyListShowsSixteenCitizensAPage()
    {
        var (me, code) = NewPlayer("Cit3");
        // Each of the 15 helpers signs up and invites in a process of its own, at most 4 at once.
        // Together with Achilles and Penelope that makes 17 citizens: 16 on page 1 and 1 on page
        // 2.
        Parallel.For(1, 16, new ParallelOptions { MaxDegreeOfParallelism = 4 }, i =>
        {
            Game.Play(NewPlayer("Cit3Sub" + i).Device, Open, Invite(code));
        });
        Game.Play(me, Open, "click " + Recruit + "acceptAll");
        var shows = Game.Play(me, Open, "show", "click " + Army + "buttons(Clone)/next", "show", "click " + Army + "buttons(Clone)/previous", "show");
        var page1 = Rows(shows[0], Army);
        Assert.Equal(16, page1.Count);
        Assert.Equal("Achilles, Level 6", page1[0]);
        // Skips the first two rows, Achilles and Penelope, so that every other row is one of the
        // new level-1 players.
        Assert.All(page1.Skip(2), row => Assert.Matches("^Cit3Sub\\d+, Level 1$", row));
        Assert.Contains("\n" + Army + "buttons(Clone)/next texture= [button]", shows[0]);
        // `show` skips objects that are not active in hierarchy, so no line at all means the first
        // page offers no `previous`.
        Assert.DoesNotContain("\n" + Army + "buttons(Clone)/previous", shows[0]);
        var page2 = Rows(shows[1], Army);
        Assert.Single(page2);
        Assert.DoesNotContain(page2[0], page1);
        Assert.Contains("\n" + Army + "buttons(Clone)/previous texture= [button]", shows[1]);
        Assert.DoesNotContain("\n" + Army + "buttons(Clone)/next", shows[1]);
        Assert.Equal(page1, Rows(shows[2], Army));
    }

    [Fact]
    public void DismissingACitizenAsksAndRemovesThemFromTheArmy()
    {
        var (me, _) = NewPlayer("Cit4");
        Game.Play(me, Open, "click " + Recruit + "acceptAll");
        // `shows[0]` follows the `no` answer, `shows[1]` shows the open alert for Penelope, and
        // `shows[2]` follows the `yes` answer.
        var shows = Game.Play(me, Open,
            "click " + Army + "Achilles/Dismiss", "click GameRoot/AlertBoxItem(Clone)/no", "show",
            "click " + Army + "Penelope/Dismiss", "show", "click GameRoot/AlertBoxItem(Clone)/yes", "show");
        Assert.Equal(new[] { "Achilles, Level 6", "Penelope, Level 2" }, Rows(shows[0], Army));
        Assert.Equal("Delete Citizen", Game.Label(shows[1], "GameRoot/AlertBoxItem(Clone)/title"));
        Assert.Equal("Do you want to delete", Game.Label(shows[1], "GameRoot/AlertBoxItem(Clone)/description"));
        Assert.Equal(new[] { "Achilles, Level 6" }, Rows(shows[2], Army));
        Assert.DoesNotContain("AlertBoxItem", shows[2]);
        Assert.Equal(new[] { "Achilles, Level 6" }, Rows(Game.Play(me, Open, "show")[0], Army));
        // The server's profile is checked as well, with `army_size` given as the string `2`.
        Assert.Equal("2", (string)Poll(me)["profile"]["army_size"]);
    }

    [Fact]
    public void ACitizensNameOrProfileButtonOpensTheirProfile()
    {
        var (me, _) = NewPlayer("Cit5");
        string show = Game.Play(me, Open, "show")[0];
        // Penelope is accepted first so that she has army buttons, while Achilles stays a request
        // whose name button is clicked. `Footer` reopens the panel before each later click because
        // opening a profile leaves the panel, as checked below.
        Game.Play(me, Open, "click " + Recruit + "ScrollViewRecruit/" + RequestId(show, "Penelope") + "/accept");
        var shows = Game.Play(me, Open,
            "click " + Recruit + "ScrollViewRecruit/" + RequestId(show, "Achilles") + "/Achilles", "show",
            Footer, "click " + Army + "Penelope/profile", "show",
            Footer, "click " + Army + "Penelope/nameClickedButton", "show");
        string[] names = { "Achilles", "Penelope", "Penelope" };
        for (int i = 0; i < 3; i++)
        {
            Assert.DoesNotContain(Panel, shows[i]);
            Assert.Equal(names[i], Game.Label(shows[i], "GameRoot/ProfilePanel(Clone)/buttons/InfoBarItem(Clone)/name"));
        }
    }

    [Fact]
    public void TheBroadcastGoesToEveryCitizen()
    {
        var (me, code) = NewPlayer("Cit6");
        var (citizen, _) = NewPlayer("Cit6Citizen");
        Game.Play(citizen, Open, Invite(code));
        Game.Play(me, Open, "click " + Recruit + "acceptAll");
        var shows = Game.Play(me, Footer, "show",
            "type " + Broadcast + "MessageMain Hello", "show", "click " + Broadcast + "cancelbutton", "show",
            "type " + Broadcast + "MessageMain To arms, citizens", "click " + Broadcast + "messagebutton", "show");
        // With an empty message the send button is disabled; typing enables it, and both cancel
        // and sending clear the input and disable it again.
        Assert.Contains("\n" + Broadcast + "messagebutton texture= [disabled]", shows[0]);
        Assert.Contains("\n" + Broadcast + "messagebutton texture= [button]", shows[1]);
        Assert.Contains("\n" + Broadcast + "MessageMain input=\"\"", shows[2]);
        Assert.Contains("\n" + Broadcast + "messagebutton texture= [disabled]", shows[2]);
        Assert.Contains("\n" + Broadcast + "MessageMain input=\"\"", shows[3]);
        // The citizen's own poll must hold the message in category `6`, sent by `Cit6`.
        var category = Poll(citizen)["messages"]["categories"].AsArray().Single(c => (string)c["id"] == "6");
        Assert.Contains(category["messages"].AsArray(), m => (string)m["sender"] == "Cit6" && (string)m["body"] == "To arms, citizens");
    }
}
