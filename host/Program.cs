// The start: does what Unity's player does. Loads the first scene, runs frames at the engine's 1/60 s step
// paced in real time, and takes typed commands on standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Printed after any unmatched line; keep it in step with the cases in Run, which match on both
    /// the command word and the word count.
    /// </summary>
    const string Help = "commands: load SCENE | wait SECONDS | tap X Y | back | send OBJECT METHOD | set CLASS.FIELD VALUE | show | quit";

    public static void Main()
    {
        Scenes.Register();
        Player.Load(Scenes.First);
        // Lines are read on a background thread into this queue so the frame loop can poll it with
        // TryTake and keep stepping while no input arrives.
        BlockingCollection<string> input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        // Game time, in Time.time seconds, before which no further command is taken; a wait
        // command moves it forward.
        float waitUntil = 0;
        for (long frame = 1; !Player.QuitRequested; frame++)
        {
            // Every due command runs before the frame steps, so several zero-wait lines share one
            // frame; a positive wait stops the draining, since Time.time is then below waitUntil.
            while (Time.time >= waitUntil && input.TryTake(out string line))
            {
                float wait = Run(line.Trim());
                if (wait < 0) return;
                waitUntil = Time.time + wait;
            }
            // After the last line, play goes on until its wait has passed, so a script ending in
            // wait 3 still runs three more seconds.
            if (input.IsCompleted && Time.time >= waitUntil)
                return;
            Player.Step();
            // Frame n is due at n*1000/60 ms of wall time, e.g. frame 60 at 1000 ms; if the clock
            // reads 990 the loop sleeps 10 ms, and when it is behind it does not sleep at all, so
            // frames catch up.
            long ahead = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (ahead > 0)
                Thread.Sleep((int)ahead);
        }
    }

    /// <summary>Runs one command; gives the seconds to wait before the next, or -1 to quit.</summary>
    public static float Run(string line)
    {
        // Only spaces split words, so a run of spaces counts as one; Main has already trimmed the
        // line.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0)
            return 0;
        try
        {
            // The key joins command and word count, e.g. tap 240 400 gives tap/3, so a known
            // command with the wrong count falls through to the unknown-command message.
            switch (word[0] + "/" + word.Length)
            {
                case "load/2": Application.LoadLevel(word[1]); return 0;
                case "wait/2": return Number(word[1]);
                case "tap/3": Player.Tap(Number(word[1]), Number(word[2])); return 0;
                case "back/1": Player.PressKey(KeyCode.Escape); return 0;
                case "send/3": Send(word[1], word[2]); return 0;
                case "set/3": Set(word[1], word[2]); return 0;
                case "show/1": Show(); return 0;
                case "quit/1": return -1;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
        {
            Console.WriteLine("bad value in '" + line + "': " + e.Message);
            return 0;
        }
        Console.WriteLine("unknown command '" + line + "'; " + Help);
        return 0;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Send(string name, string method)
    {
        // Roots are searched in order and Select is lazy, so the search stops at the first root
        // holding a match.
        GameObject target = Player.Roots.Select(r => Find(r.transform, name)).FirstOrDefault(go => go != null);
        if (target == null)
            Console.WriteLine("no active object named " + name);
        else
            target.SendMessage(method);
    }

    static GameObject Find(Transform t, string name)
    {
        // An inactive object hides its whole subtree, because its children are never visited.
        if (!t.gameObject.activeSelf)
            return null;
        if (t.name == name)
            return t.gameObject;
        foreach (Transform child in t)
        {
            GameObject found = Find(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    static void Set(string classField, string value)
    {
        // The type is everything before the last dot: GlobalData.currentLevel gives GlobalData and
        // currentLevel; with no dot the type name is empty, no type matches and the not-found
        // message is printed.
        int dot = classField.LastIndexOf('.');
        string typeName = classField.Substring(0, Math.Max(dot, 0));
        // FullName writes nested types with '+', so Help.HelpGame.isHelping still finds its type;
        // only the assembly holding GlobalData is searched.
        Type type = typeof(GlobalData).Assembly.GetTypes().FirstOrDefault(t => t.FullName.Replace('+', '.') == typeName);
        FieldInfo field = type?.GetField(classField.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        if (field == null)
        {
            Console.WriteLine("no static field " + classField);
            return;
        }
        // Enums take a name in any case, e.g. story_mode; other fields go through
        // Convert.ChangeType, e.g. 3 for an int or true for a bool, and a failure is caught in
        // Run.
        field.SetValue(null, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value, true) : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
        Console.WriteLine(classField + " = " + field.GetValue(null));
    }

    /// <summary>Prints the active objects (a bubble's parts left out), then the board, score, moves and creatures left.</summary>
    public static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName + " at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        foreach (GameObject root in Player.Roots)
            ShowObject(root.transform, 1);
        BubbleBoard board = UnityEngine.Object.FindObjectOfType<BubbleBoard>();
        // Without a board only the object tree is printed, and the score line is skipped too.
        if (board == null)
            return;
        Vector3 top = board.transform.position;
        Console.WriteLine("board (row 0, column 0 at screen " + (int)(top.x * 80 + 240) + "," + (int)(top.y * 80 + 400) + "; 43 px a column, 37 px a row):");
        // Rows print from the highest _positionY down; each shows ten two-character cells, a dot
        // for empty, and bubbles outside columns 0 to 9 are dropped.
        foreach (var row in board.getBubbleList().Where(b => b != null).GroupBy(b => b._positionY).OrderByDescending(g => g.Key))
        {
            string[] cells = Enumerable.Repeat(" .", 10).ToArray();
            foreach (Bubble bubble in row.Where(b => b._positionX >= 0 && b._positionX < 10))
                cells[bubble._positionX] = bubble.ID.ToString().PadLeft(2);
            // Odd rows get one extra space of indent, shifting them against the even rows.
            Console.WriteLine((row.Key % 2 == 0 ? "  " : "   ") + string.Join(" ", cells));
        }
        GameManager game = GameManager.currentInstance;
        Console.WriteLine("score " + game.CurrentScore + ", moves " + GameplayController.Instance.movesLeft + ", creatures left " + (game.DragonTarget - game.CurrentDragon));
    }

    static void ShowObject(Transform t, int depth)
    {
        GameObject go = t.gameObject;
        Bubble bubble = go.GetComponent<Bubble>();
        // && binds tighter than ||: inactive objects are skipped, and so is a Bubble below the
        // roots together with its parts; a root Bubble prints with its ID and no children.
        if (!go.activeSelf || bubble != null && depth > 1)
            return;
        string line = new string(' ', depth * 2) + go.name;
        if (go.GetComponent<UnityEngine.UI.Text>() != null)
            line += " \"" + go.GetComponent<UnityEngine.UI.Text>().text + "\"";
        if (go.GetComponent<TextMesh>() != null)
            line += " \"" + go.GetComponent<TextMesh>().text + "\"";
        if (go.GetComponent<Animator>()?.state != null)
            line += " [" + go.GetComponent<Animator>().state + "]";
        if (go.GetComponent<Animation>()?.clip != null)
            line += " [" + go.GetComponent<Animation>().clip + "]";
        if (bubble != null)
        {
            Console.WriteLine(line + " ID " + bubble.ID);
            return;
        }
        Console.WriteLine(line);
        foreach (Transform child in t)
            ShowObject(child, depth + 1);
    }
}
