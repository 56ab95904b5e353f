// Stand-in for the Unity player: runs the frame loop over the game assembly and reads commands (Unity cannot be had here).
//
// Commands (one a line): show | click <path> | type <path> <text> | frames <n> | quit
// Each command is followed by RunUntilIdle(). A <path> is names joined by '/', ending at the object meant, starting at any
// depth; among several active matches the last created wins.
//
// `show` prints one line per active-in-hierarchy object, depth-first, roots in creation order:
//   <path>[ "<UILabel text>"][ input="<UIInput value>"][ tmp="<TextMeshProUGUI text>"][ texture=<UITexture mainTexture name>][ sprite=<UISprite spriteName>][ [button]| [disabled]]
// <path> is the full path from the root. Each part appears only when the object has that (enabled) component, the
// texture only when mainTexture is set. [button] marks an enabled UIButton, [disabled] one whose isEnabled is false.
// Newlines inside texts are written as \n. After the objects comes one line `ERROR <type>: <message>` per entry of Errors.
//
// `click <path>` prints "no object <path>", "no button <path>" or "disabled <path>" when it cannot click, else nothing.
// `type <path> <text>` prints "no object <path>" when it cannot type, else nothing (the object gets a UIInput if it has none).
//
// Errors (static) holds "<exception type>: <message>" for every exception thrown out of a script callback (lifecycle
// method, coroutine step, onClick/onChange delegate); the loop carries on, as Unity does. With UNITY_LOG=1 each is also
// written to standard error with its stack trace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class Player
    {
        public const int MaxFrames = 20000;

        public static readonly List<string> Errors = new List<string>();

        internal static Assembly game;
        private static TextWriter output = Console.Out;
        private bool quit;

        public Player(Assembly game)
        {
            Player.game = game;
            try
            {
                NativeLibrary.SetDllImportResolver(game, ResolveNative);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static IntPtr ResolveNative(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (libraryName != "__Internal")
            {
                return IntPtr.Zero;
            }
            string path = Path.Combine(Path.GetDirectoryName(typeof(Player).Assembly.Location), "libElysiumNative.so");
            return File.Exists(path) ? NativeLibrary.Load(path) : IntPtr.Zero;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string line = e.GetType().Name + ": " + e.Message.Replace("\n", "\\n");
            Errors.Add(line);
            if (Debug.On)
            {
                Console.Error.WriteLine("ERROR " + line + "\n" + e.StackTrace);
            }
        }

        internal static void Print(string line)
        {
            output.WriteLine(line);
        }

        public void Start()
        {
            List<MethodInfo> starts = new List<MethodInfo>();
            foreach (Type type in game.GetTypes())
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                    {
                        starts.Add(m);
                    }
                }
            }
            foreach (MethodInfo m in starts.OrderBy(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
            {
                try
                {
                    m.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Report(e);
                }
            }
            RunUntilIdle();
        }

        public void Tick()
        {
            World.Tick();
        }

        public void RunUntilIdle()
        {
            int idleFrames = 0;
            for (int i = 0; i < MaxFrames && idleFrames < 2; i++)
            {
                Tick();
                idleFrames = World.Idle ? idleFrames + 1 : 0;
                if (WWW.inFlight > 0)
                {
                    Thread.Sleep(1);
                }
            }
        }

        public string Execute(string commandLine)
        {
            StringWriter printed = new StringWriter();
            printed.NewLine = "\n";
            TextWriter previous = output;
            output = printed;
            try
            {
                string line = commandLine.TrimEnd('\r', '\n');
                int space = line.IndexOf(' ');
                string command = space < 0 ? line.Trim() : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1);
                switch (command)
                {
                    case "show":
                        Show();
                        break;
                    case "click":
                        Click(rest.Trim());
                        break;
                    case "type":
                        int split = rest.IndexOf(' ');
                        TypeText(split < 0 ? rest : rest.Substring(0, split), split < 0 ? "" : rest.Substring(split + 1));
                        break;
                    case "frames":
                        for (int i = int.Parse(rest.Trim()); i > 0; i--)
                        {
                            Tick();
                        }
                        break;
                    case "quit":
                        quit = true;
                        return printed.ToString();
                    case "":
                        break;
                    default:
                        Print("unknown command " + command);
                        break;
                }
                RunUntilIdle();
                return printed.ToString();
            }
            finally
            {
                output = previous;
            }
        }

        public void Run(TextReader input, TextWriter output)
        {
            Player.output = output;
            Start();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                output.Write(Execute(line));
                output.Flush();
            }
        }

        private static void Show()
        {
            foreach (GameObject root in World.roots.ToArray())
            {
                Show(root, root.name);
            }
            foreach (string error in Errors)
            {
                Print("ERROR " + error);
            }
        }

        private static void Show(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            StringBuilder line = new StringBuilder(path);
            UILabel label = Shown<UILabel>(go);
            if (label != null)
            {
                line.Append(" \"").Append(Escape(label.text)).Append('"');
            }
            UIInput input = Shown<UIInput>(go);
            if (input != null)
            {
                line.Append(" input=\"").Append(Escape(input.value)).Append('"');
            }
            TMPro.TextMeshProUGUI tmp = Shown<TMPro.TextMeshProUGUI>(go);
            if (tmp != null)
            {
                line.Append(" tmp=\"").Append(Escape(tmp.text)).Append('"');
            }
            UITexture texture = Shown<UITexture>(go);
            if (texture != null && texture.mainTexture != null)
            {
                line.Append(" texture=").Append(texture.mainTexture.name);
            }
            UISprite sprite = Shown<UISprite>(go);
            if (sprite != null)
            {
                line.Append(" sprite=").Append(sprite.spriteName);
            }
            UIButton button = Find<UIButton>(go);
            if (button != null && !button.isEnabled)
            {
                line.Append(" [disabled]");
            }
            else if (button != null && button.enabled)
            {
                line.Append(" [button]");
            }
            Print(line.ToString());
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                Show(child.go, path + "/" + child.go.name);
            }
        }

        private static T Find<T>(GameObject go) where T : Component
        {
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return null;
        }

        private static T Shown<T>(GameObject go) where T : Behaviour
        {
            T found = Find<T>(go);
            return found != null && found.enabled ? found : null;
        }

        private static string Escape(string text)
        {
            return (text ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        internal static GameObject FindPath(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject best = null;
            foreach (GameObject root in World.roots.ToArray())
            {
                foreach (GameObject go in World.DepthFirst(root))
                {
                    if (go.name == parts[parts.Length - 1] && go.activeInHierarchy && Matches(go, parts) && (best == null || go.order > best.order))
                    {
                        best = go;
                    }
                }
            }
            return best;
        }

        private static bool Matches(GameObject go, string[] parts)
        {
            Transform t = go.transformComponent;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.go.name != parts[i])
                {
                    return false;
                }
                t = t.parentTransform;
            }
            return true;
        }

        private static void Click(string path)
        {
            GameObject go = FindPath(path);
            UIButton button = go == null ? null : Find<UIButton>(go);
            if (go == null)
            {
                Print("no object " + path);
            }
            else if (button == null)
            {
                Print("no button " + path);
            }
            else if (!button.isEnabled)
            {
                Print("disabled " + path);
            }
            else
            {
                UIButton.current = button;
                try
                {
                    EventDelegate.Execute(button.onClick);
                }
                catch (Exception e)
                {
                    Report(e);
                }
                finally
                {
                    UIButton.current = null;
                }
            }
        }

        private static void TypeText(string path, string text)
        {
            GameObject go = FindPath(path);
            if (go == null)
            {
                Print("no object " + path);
            }
            else
            {
                UIInput input = go.GetComponent<UIInput>();
                UIInput.current = input;
                try
                {
                    input.value = text;
                    EventDelegate.Execute(input.onChange);
                }
                catch (Exception e)
                {
                    Report(e);
                }
                finally
                {
                    UIInput.current = null;
                }
            }
        }
    }
}
