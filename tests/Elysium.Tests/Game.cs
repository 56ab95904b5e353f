using System.Diagnostics;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Elysium.Tests;

// Runs the server stand-in once for the test run, and each game as a player would: the example in its own process.
public static class Game
{
    /// <summary>
    /// Five folders up from bin/&lt;configuration&gt;/net10.0 of this test project is the
    /// repository root, which the stub and example paths are built from.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
    static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
    internal static readonly Lazy<string> Server = new Lazy<string>(() =>
    {
        var server = StartServer(out string url);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        return url;
    });

    // The game in this test process, for what a test must call itself; tests that use it share the [Collection("in-process")].
    internal static readonly Lazy<UnityEngine.Player> InProcess = new Lazy<UnityEngine.Player>(() =>
    {
        HttpClient.DefaultProxy = new WebProxy(Server.Value);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", NewDevice());
        var player = new UnityEngine.Player(typeof(Director).Assembly);
        player.Start();
        return player;
    });

    static string Output(string project, string name)
    {
        return Path.Combine(Root, project, "bin", Config, "net10.0", name);
    }

    // A server stand-in on a port of its own choosing: tests that start one at the same time cannot pick the same port.
    static Process StartServer(out string url)
    {
        // Port 0 lets the system pick a free port, and the address actually bound is read back
        // from the log.
        var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Output("stubs/GameServer", "GameServer.dll")}\" --urls http://127.0.0.1:0")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        string line;
        // Lines before the listening line are skipped. If the output ends first, line is null and
        // the next step throws.
        while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("Now listening on: "))
        {
        }
        url = line?.Substring(line.IndexOf("http")) ?? throw new Exception("the server stand-in did not start");
        server.StandardOutput.ReadToEndAsync();
        return server;
    }

    // A fresh player's data folder.
    public static string NewDevice()
    {
        // Each call gets a new empty folder, so no game state carries over from one device to
        // another.
        string path = Path.Combine(Path.GetTempPath(), "elysium-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    // A game on the device whose commands the test writes as it goes, on the server stand-in at the address.
    internal static Process StartGame(string device, string server)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{Output("example", "Example.dll")}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = device;
        info.Environment["http_proxy"] = server;
        info.Environment["UNITY_LOG"] = "0";
        var game = Process.Start(info);
        // Errors are drained unawaited so the game never stalls writing them. They are not
        // examined.
        game.StandardError.ReadToEndAsync();
        return game;
    }

    // What each `show` in the output printed, in order, with no script error among them.
    static List<string> Shows(string output)
    {
        // Each show starts with a line that is exactly "controller". The lookahead splits before
        // that line and keeps it, and Skip(1) drops what came before the first show.
        // "a\ncontroller\nx\ncontroller\ny" gives "controller\nx\n" and "controller\ny".
        var shows = Regex.Split(output, "^(?=controller$)", RegexOptions.Multiline).Skip(1).ToList();
        foreach (string show in shows)
        {
            // Only output from the first show on is checked for errors.
            Assert.DoesNotMatch("(?m)^ERROR ", show);
        }
        return shows;
    }

    // Plays the commands on the device and returns what each `show` printed, in order.
    public static List<string> Play(string device, params string[] commands)
    {
        using var game = StartGame(device, Server.Value);
        // quit ends the game, and closing input gives it end of file, so the output can be read to
        // its end.
        game.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        game.StandardInput.Close();
        // Output is read to the end before waiting, because waiting first could block forever on a
        // full output pipe.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return Shows(output);
    }

    // A new device's game on a server stand-in of its own, played a few commands at a time, whose network can be lost.
    public sealed class Offline : IDisposable
    {
        readonly Process server;
        readonly Process game;

        public Offline()
        {
            server = StartServer(out string url);
            game = StartGame(NewDevice(), url);
        }

        // Plays the commands and returns what each `show` printed; the player answers the unknown command `end` at once, after them.
        public List<string> Play(params string[] commands)
        {
            // Input stays open between calls, so it is flushed. The answer to end marks where this
            // batch's output stops.
            game.StandardInput.Write(string.Join("\n", commands) + "\nend\n");
            game.StandardInput.Flush();
            var output = new StringBuilder();
            string line;
            // If the game exits, ReadLine gives null and the batch ends with what was read.
            while ((line = game.StandardOutput.ReadLine()) != null && line != "unknown command end")
            {
                output.Append(line).Append('\n');
            }
            return Shows(output.ToString());
        }

        // The server is gone: each call from now on fails as it does without a network.
        public void LoseTheNetwork()
        {
            server.Kill();
            server.WaitForExit();
        }

        public void Dispose()
        {
            game.StandardInput.Write("quit\n");
            game.WaitForExit();
            if (!server.HasExited)
            {
                server.Kill();
            }
        }
    }

    public const string Welcome = "GameRoot/WelcomeScreenPanel(Clone)/";

    // The commands that create an account on the welcome screens; an empty value is left untyped.
    public static string[] SignUp(string name, string password2 = "secret", string playerClass = "class2", string god = "god6")
    {
        var commands = new List<string> { "click " + Welcome + "welcomeScreen/createButton" };
        if (name != "")
        {
            commands.Add("type " + Welcome + "characterCreateScreen/nameField " + name);
        }
        commands.Add("type " + Welcome + "characterCreateScreen/emailField hero@example.org");
        commands.Add("type " + Welcome + "characterCreateScreen/pass1Field secret");
        // A password2 other than "secret" gives unmatched passwords. Accounts made here log in
        // with "secret", not with LogIn's default.
        commands.Add("type " + Welcome + "characterCreateScreen/pass2Field " + password2);
        commands.Add("click " + Welcome + "characterCreateScreen/nextButton");
        if (playerClass != "")
        {
            commands.Add("click " + Welcome + "playerGodScreen/" + playerClass);
        }
        if (god != "")
        {
            commands.Add("click " + Welcome + "playerGodScreen/" + god);
        }
        commands.Add("click " + Welcome + "playerGodScreen/nextButton");
        commands.Add("click " + Welcome + "playerTermsScreen/nextButton");
        return commands.ToArray();
    }

    // A new player's device past the sign-up: its next start opens the main menu.
    public static string NewPlayer(string name)
    {
        string device = NewDevice();
        Play(device, SignUp(name));
        return device;
    }

    /// <summary>
    /// Players not made by SignUp, such as Penelope and Achilles, log in with the default password.
    /// </summary>
    public static string[] LogIn(string name, string password = "olympus")
    {
        return new[]
        {
            "click " + Welcome + "welcomeScreen/loginButton",
            "type " + Welcome + "characterLoginScreen/nameField " + name,
            "type " + Welcome + "characterLoginScreen/passField " + password,
            "click " + Welcome + "characterLoginScreen/loginButton",
        };
    }

    public static string[] Join(params string[][] parts)
    {
        return parts.SelectMany(p => p).ToArray();
    }

    // The title and text of every message box on the screen.
    public static List<string> Messages(string show)
    {
        // Group 1 is the box's path and group 2 its title, and the description is looked up under
        // the same path. A box titled "Purchase Failed" gives "Purchase Failed / <its
        // description>", or "Purchase Failed / " when it has no description.
        return Regex.Matches(show, "(?m)^(.*MessageBoxItem\\(Clone\\))/title \"(.*)\"$")
            .Select(m => m.Groups[2].Value + " / " + Label(show, m.Groups[1].Value + "/description")).ToList();
    }

    // The label text of the object at the path, or null.
    public static string Label(string show, string path)
    {
        // The path is escaped so "(Clone)" matches literally. It must be followed by a space and a
        // quote, so a longer path with the same start never matches. Only the first match counts,
        // and the text stops at its first closing quote.
        var match = Regex.Match(show, "(?m)^" + Regex.Escape(path) + " \"(.*?)\"");
        return match.Success ? match.Groups[1].Value : null;
    }
}
