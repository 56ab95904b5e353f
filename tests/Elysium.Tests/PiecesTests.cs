/*
 * Runs game components directly inside the test process through the shared, lazily created
 * Game.InProcess player, calling their methods and checking the results. One test instead drives
 * an emoji name through command-level Game.Play runs. NativeOutput redirects file descriptor 1
 * with libc dup and dup2, so whatever native code writes during a callback lands in a temporary
 * file. Tests read Unity.Value first so the player exists before singletons such as
 * PlayerManager.Instance are used. RunUntilIdle follows any started request, poll or download so
 * its results are in place, and Player.Errors is checked after ticks and polls.
 */
using System.Net;
using System.Runtime.InteropServices;
using SimpleJSON;
using UnityEngine;

namespace Elysium.Tests;

// Issue 13: emoji names, and the pieces with no screen of their own, run in-process over the game assembly.
[Collection("in-process")]
public class PiecesTests
{
    /// <summary>
    /// Reading Value creates the player on first use; later reads in any test of the collection get
    /// the same one.
    /// </summary>
    static readonly Lazy<Player> Unity = Game.InProcess;

    [DllImport("libc")]
    private static extern int dup(int fd);

    [DllImport("libc")]
    private static extern int dup2(int fd, int fd2);

    // What native code wrote to standard output while `send` ran.
    private static string NativeOutput(Action send)
    {
        // The SafeFileHandle's value is used as the descriptor number passed to dup2.
        string path = Path.GetTempFileName();
        using (var file = File.OpenWrite(path))
        {
            // fd 1 is duplicated first so it can be restored once send has run. The using block
            // then closes the file before it is read back.
            int saved = dup(1);
            dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
            send();
            dup2(saved, 1);
        }
        return File.ReadAllText(path);
    }

    [Fact]
    public void EmojiNameShowsAsASpriteWhenTypedInTheHeaderAndOnTheProfile()
    {
        string device = Game.NewDevice();
        var signUp = Game.SignUp("Pcs🚫");
        // The first two sign-up commands come first, so shows[0] is taken while the name is typed
        // into the name box, and shows[1] after sign-up ends. Both must show the emoji as a sprite
        // tag, not as the raw character.
        var shows = Game.Play(device, Game.Join(signUp.Take(2).ToArray(), new[] { "show" }, signUp.Skip(2).ToArray(), new[] { "show" }));
        Assert.Contains("/nameBox/ContainerName/TextEmoji tmp=\"Pcs<sprite=11>\"\n", shows[0]);
        Assert.Contains("\nGameRoot/HeaderPanel/Header/playerName/TextEmoji tmp=\"Pcs<sprite=11>\"\n", shows[1]);

        // A second run on the same device checks the header and the profile info bar.
        shows = Game.Play(device, "show", "click GameRoot/MainMenuPanel(Clone)/mm_profile", "show");
        Assert.Contains("\nGameRoot/HeaderPanel/Header/playerName/TextEmoji tmp=\"Pcs<sprite=11>\"\n", shows[0]);
        Assert.Contains("/InfoBarItem(Clone)/TextEmoji tmp=\"Pcs<sprite=11>\"\n", shows[1]);
    }

    [Fact]
    public void EmojiNameEncodesAndDecodesBack()
    {
        _ = Unity.Value;
        string encoded = PlayerManager.Instance.EncodeNonAsciiCharacters("Pcs🚫");
        Assert.Equal("Pcs\\ud83d\\udeab", encoded);
        Assert.Equal("Pcs🚫", PlayerManager.Instance.DecodeEncodedNonAsciiCharacters(encoded));
        Assert.Equal("saved in C:\\users", PlayerManager.Instance.DecodeEncodedNonAsciiCharacters("saved in C:\\users"));
    }

    [Fact]
    public void SmallPiecesRunAsTheirCallersRunThem()
    {
        Player unity = Unity.Value;
        // Adding AesCSharp and ticking once checks that its start-up logs no errors.
        new GameObject("aes").AddComponent<AesCSharp>();
        unity.Tick();
        Assert.Empty(Player.Errors);

        ClipboardHelper.clipBoard = "Pcs army code";
        Assert.Equal("Pcs army code", ClipboardHelper.clipBoard);
        // Setting ClipboardHelper.clipBoard also writes GUIUtility.systemCopyBuffer.
        Assert.Equal("Pcs army code", GUIUtility.systemCopyBuffer);

        Assert.Equal("noithing", UnityUrlPlugin.getUrl());

        SkinParser skin = GameObject.Find("controller").GetComponent<SkinParser>();
        var button = new GameObject("pcsButton");
        // SkinParser is fetched from the "controller" object. setButton gives the button a texture
        // from the skin, and getImage returns null for an unknown image name.
        skin.setButton(button, "login_image", "welcome_screen");
        Assert.Equal(1, button.GetComponent<UITexture>().mainTexture.width);
        Assert.Null(skin.getImage("welcome_screen", "pcs_image"));
        // The three-number array becomes the colour of the label named "pcs" under "pcs_item",
        // read from the "pcs_color" key; Unity's three-argument Color has alpha 1.
        skin.skinJson["pcs_item"]["pcs_color"] = JSON.Parse("[0.5,0.25,1]");
        skin.setLabel(button, "pcs_item", "pcs");
        Assert.Equal(new Color(0.5f, 0.25f, 1f), button.GetComponent<UILabel>().color);
    }

    [Fact]
    public void OneImageDownloadsThatImageAndCallsBack()
    {
        Player unity = Unity.Value;
        ImageCache cache = UnityEngine.Object.FindObjectOfType<ImageCache>();
        string back = Path.Combine(Application.persistentDataPath, "720x1080", "Back.png");
        string next = Path.Combine(Application.persistentDataPath, "720x1080", "Next.png");
        // Next.png is saved before both images are deleted, then written back after the first
        // download. nextFetched thus records only whether downloading Back.png also fetched
        // Next.png.
        byte[] art = File.ReadAllBytes(next);
        File.Delete(back);
        File.Delete(next);
        var ready = new List<string>();
        cache.downloadImage("Back.png", "720x1080/skin", ready.Add);
        unity.RunUntilIdle();
        bool nextFetched = File.Exists(next);
        File.WriteAllBytes(next, art);
        // Back.png exists by now, yet the callback must still receive its name, giving two entries
        // in ready.
        cache.downloadImage("Back.png", "720x1080/skin", ready.Add);
        unity.RunUntilIdle();
        Assert.Equal(new[] { "Back.png", "Back.png" }, ready);
        Assert.True(File.Exists(back));
        Assert.False(nextFetched);
    }

    [Fact]
    public void EmailSmsAndDataReachTheNativePlugIn()
    {
        _ = Unity.Value;
        // Each of the three calls must write exactly one line in the expected format.
        string written = NativeOutput(() =>
        {
            Email.CallEmail("Join me", "Army code PCS1", "ally@example.org", "code=PCS1");
            Email.CallSMS("Army code PCS1", "5550100");
            Email.CallData("code=PCS1");
        });
        Assert.Equal("Email title=<Join me> message=<Army code PCS1> recipient=<ally@example.org> data=<code=PCS1>\n"
            + "SMS message=<Army code PCS1> recipient=<5550100>\nData message=<code=PCS1>\n", written);
    }

    [Fact]
    public void NetworkCheckPostsToTheGameServer()
    {
        Player unity = Unity.Value;
        // sendAPIRequest is an iterator: its first step yields the WWW request, and RunUntilIdle
        // completes it before isDone is checked.
        var request = NetworkManager.Instance.sendAPIRequest();
        Assert.True(request.MoveNext());
        var www = (WWW)request.Current;
        unity.RunUntilIdle();
        Assert.True(www.isDone);
        Assert.Null(www.error);
        Assert.Equal("{\"error\":\"1\"}", www.text);
    }

    [Fact]
    public void MessageCategoriesCountReadAndDelete()
    {
        Player unity = Unity.Value;
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "username", "Pcs7" }, { "password", "secret" }, { "email", "pcs7@example.org" }, { "class", "Soldier" }, { "god", "Zeus" } });
        // Creates an account by posting straight to the server, makes it the game's user, then
        // polls once to fill PlayerManager.messages.
        string user = new HttpClient().PostAsync("http://games/newuser", form).Result.Content.ReadAsStringAsync().Result;
        GameManager.Instance.User = UserAccount.Instance.createUserWith(user);
        RestAPICaller.Instance.callInitialPoll();
        unity.RunUntilIdle();
        Assert.Empty(Player.Errors);
        PlayerManager players = PlayerManager.Instance;
        // a poll whose citizens are unchanged raises no update
        int updates = 0;
        PlayerManager.OnPollDataUpdateHandler counted = () => updates++;
        players.OnPollDataUpdate += counted;
        RestAPICaller.Instance.callInitialPoll();
        unity.RunUntilIdle();
        players.OnPollDataUpdate -= counted;
        Assert.Equal(0, updates);
        var messages = players.messages;
        // Category 3 holds battle records and category 4 private messages. Counts come back as
        // strings.
        var battles = players.getMessagesOfCategory(messages, 3);
        var privates = players.getMessagesOfPrivateCategory(messages, 4);
        Assert.Equal(new[] { "Cassandra", "Ajax" }, new[] { (string)battles[0]["sender"], (string)battles[1]["sender"] });
        Assert.Equal("Penelope", (string)privates[0]["sender"]);
        var limits = players.getCategoryIdLimites(messages);
        Assert.Equal(new[] { "2", "3", "4" }, limits.Keys.OrderBy(k => k));
        // Each limit is JSON with first_id_limit "-1" and last_id_limit equal to the id of the
        // category's last message: battles[1] for 3, privates[0] for 4.
        Assert.Equal("{\"first_id_limit\":\"-1\",\"last_id_limit\":\"" + (string)battles[1]["id"] + "\"}", limits["3"]);
        Assert.Equal("{\"first_id_limit\":\"-1\",\"last_id_limit\":\"" + (string)privates[0]["id"] + "\"}", limits["4"]);

        Assert.Equal(new[] { "2", "2", "1", "1" }, new[] { players.getTotalCountOfMessagesOfCategory(messages, 3),
            players.getTotalUnreadOfMessagesOfCategory(messages, 3), players.getTotalCountOfMessagesOfCategory(messages, 4),
            players.getTotalCountOfMessagesOfPrivateCategory(messages, 4) });
        // Reading one battle drops unread from 2 to 1; readCategory then clears each category.
        players.readCategoryMessage(3, int.Parse(battles[0]["id"]));
        Assert.Equal("1", players.getTotalUnreadOfMessagesOfCategory(messages, 3));
        players.readCategory(3);
        players.readCategory(4);
        Assert.Equal("0", players.getTotalUnreadOfMessagesOfCategory(messages, 3));
        Assert.Equal("0", players.getTotalUnreadOfMessagesOfCategory(messages, 4));

        players.deleteCategoryMessage(3, int.Parse(battles[0]["id"]));
        Assert.Equal("1", players.getTotalCountOfMessagesOfCategory(messages, 3));
        players.deleteCategory(3);
        players.deleteCategoryMessage(4, int.Parse(privates[0]["id"]));
        Assert.Equal("0", players.getTotalCountOfMessagesOfCategory(messages, 3));
        Assert.Equal("0", players.getTotalCountOfMessagesOfCategory(messages, 4));
        Assert.Equal(0, players.getMessagesOfCategory(messages, 3).Count);
        // After deleting every message in 3 and 4, only key "2" remains, so emptied categories
        // drop out of the limits.
        Assert.Equal(new[] { "2" }, players.getCategoryIdLimites(messages).Keys);
    }
}
