/*
 * Drives the game's scenes from text commands on standard input, one per line, and prints what the
 * screen shows. Main registers a builder for each scene, seeds the random generator and loads the
 * first scene. Every command then advances the loop through Engine.Step. A wait steps a number of
 * frames, while click, key and swipe each press in one frame and release in the next, so the down
 * and the up each get a frame. Scene holds the name of the scene built last, for Look's header.
 * Reading stops at the end of the stream or once _quit is set.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the Unity player: registers a builder for each scene, opens the first one and steps the loop at
/// 1/60 s of game time per frame, reading commands from standard input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by the quit command or by Application.quitting. Main's loop and Wait both stop on it, so
    /// a quit during a long wait ends the wait early.
    /// </summary>
    static bool _quit;

    // The images that show a fill: the hero's health icons and energy, the boss's health.
    static readonly string[] Bars = { "Health Icon", "Energy Bar", "Boss Health" };

    /// <summary>
    /// Set by the wrapper that Add registers, just before the scene's builder runs.
    /// </summary>
    public static string Scene { get; private set; }

    public static int Main(string[] args)
    {
        Register();
        // A fixed seed, so the same commands give the same run.
        UnityEngine.Random.InitState(1);
        // The first argument names the scene to start in, for example Game; without one the boot
        // scene is loaded.
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "First");
        Application.quitting += () => _quit = true;
        // One step before reading, so the loaded scene has run its first frame before any command.
        Engine.Step();
        string line;
        while (!_quit && (line = Console.ReadLine()) != null)
        {
            // Only ArgumentException is caught, which covers unknown commands, swipes, key names
            // and buttons; its message is printed and the next line is read. Other exceptions,
            // such as a number float.Parse rejects, end the program.
            try
            {
                Command(line);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }

    public static void Register()
    {
        Add("First", Scenes.First);
        Add("Menu", Scenes.Menu);
        Add("Start Cartoons", Scenes.StartCartoons);
        Add("Game", Scenes.Game);
        Add("Final Cartoons", Scenes.FinalCartoons);
    }

    static void Add(string name, Action build)
    {
        // Wraps the builder so each load records and prints the scene name before building the
        // scene.
        SceneManager.Register(name, () =>
        {
            Scene = name;
            Console.WriteLine("Scene " + name);
            build();
        });
    }

    public static void Wait(float seconds)
    {
        // The frame count is the time divided by the frame time, rounded. With 1/60 s, a wait of
        // 0.5 runs 30 steps, a wait of 0.01 still runs 1, and 0 runs none.
        for (var i = 0; i < Math.Round(seconds / Engine.FrameTime) && !_quit; i++)
            Engine.Step();
    }

    /// <summary>
    /// Runs one command: wait, click, hold, key, swipe, look or quit.
    /// </summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm. The remaining words are joined
        // again with single spaces, so multi-word names such as Attack Button reach the handlers
        // whole.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        var argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Wait(Number(argument));
                break;
            case "click":
                Click(argument);
                break;
            case "hold":
                // The last word is the time and the words before it are the name: hold Left Button
                // 0.5 holds Left Button for 0.5 s.
                Hold(string.Join(" ", words.Skip(1).SkipLast(1)), Number(words.Last()));
                break;
            case "key":
                // Parsing ignores case, so key escape works. The key is down for one frame and up
                // for the next.
                var key = Enum.Parse<KeyCode>(argument, true);
                Input.SetKey(key, true);
                Engine.Step();
                Input.SetKey(key, false);
                Engine.Step();
                break;
            case "swipe":
                Swipe(argument);
                break;
            case "look":
                Console.Write(Look());
                break;
            case "quit":
                _quit = true;
                break;
            default:
                throw new ArgumentException("Unknown command: " + line);
        }
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static Selectable Find(string name)
    {
        // Only the objects returned by FindObjectsOfType are searched, and when names repeat the
        // first exact match wins.
        return UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == name)
            ?? throw new ArgumentException("No active button " + name);
    }

    /// <summary>
    /// A mouse click: the button takes it when it is active, interactable and reached by the raycaster; with no name, on the
    /// screen.
    /// </summary>
    public static void Click(string name)
    {
        // A Selectable that is not a Button is found but then counts as taking no clicks.
        var button = name.Length == 0 ? null : Find(name) as Button;
        Input.SetMouseButton(0, true);
        Engine.Step();
        if (name.Length > 0 && (button == null || !TakesClicks(button)))
            Console.WriteLine("Button " + name + " takes no clicks");
        else if (button != null)
        {
            // The pointer events go straight to the button, between the press frame and the
            // release frame. Whether a raycast would reach it is judged by TakesClicks.
            var data = new PointerEventData(EventSystem.current);
            button.OnPointerDown(data);
            button.OnPointerUp(data);
            button.OnPointerClick(data);
        }
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    static void Hold(string name, float seconds)
    {
        // A leading minus sign holds the named input at -1 instead of 1, as in hold -Horizontal 1.
        var value = name.StartsWith("-") ? -1 : 1;
        name = name.TrimStart('-');
        // Unlike Find, a missing Selectable is no error here. The name is then passed to Input.Set
        // with the value, and set back to 0 after the wait.
        var button = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == name);
        if (button != null)
            button.OnPointerDown(new PointerEventData(EventSystem.current));
        else
            Input.Set(name, value);
        Wait(seconds);
        if (button != null)
            button.OnPointerUp(new PointerEventData(EventSystem.current));
        else
            Input.Set(name, 0);
    }

    static void Swipe(string direction)
    {
        var delta = direction switch
        {
            "left" => new Vector2(-300, 0),
            "right" => new Vector2(300, 0),
            "up" => new Vector2(0, 300),
            "down" => new Vector2(0, -300),
            _ => throw new ArgumentException("Unknown swipe " + direction)
        };
        // Touches start at (960, 540) and move 300 units in the chosen direction. The touch list
        // is set for one frame in each phase and then emptied.
        var start = new Vector2(960, 540);
        Input.touches = new[] { new Touch { position = start, phase = TouchPhase.Began } };
        Engine.Step();
        Input.touches = new[] { new Touch { position = start + delta, phase = TouchPhase.Moved } };
        Engine.Step();
        Input.touches = new Touch[0];
        Engine.Step();
    }

    public static bool TakesClicks(Selectable button)
    {
        if (!button.IsActive() || !button.IsInteractable())
            return false;
        // Walks from the button itself up to the root. Any CanvasGroup on the way that does not
        // block raycasts stops the button from taking clicks.
        for (var t = button.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts)
                return false;
        }
        // With no GraphicRaycaster above it the button counts as reachable; otherwise that
        // raycaster must be enabled.
        var raycaster = button.GetComponentInParent<GraphicRaycaster>();
        return raycaster == null || raycaster.enabled;
    }

    /// <summary>
    /// The screen as text: the scene, every active text, every active button, every character, the camera and the bars.
    /// </summary>
    public static string Look()
    {
        var text = new StringBuilder();
        // The time has two decimals and uses the invariant culture, so the output does not change
        // with the machine's locale.
        text.AppendLine("== " + Scene + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
        // Disabled texts and empty texts are skipped.
        foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0))
            text.AppendLine("Text " + label.name + ": " + label.text);
        var selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
            text.AppendLine("Button " + button.name + (TakesClicks(button) ? "" : " (takes no clicks)") + (button.gameObject == selected ? " [selected]" : ""));
        foreach (var person in UnityEngine.Object.FindObjectsOfType<BasePersonController>())
        {
            var animator = person.GetComponent<Animator>();
            // Health values print with at most two decimals, for example 37.5/100. The animator
            // state is added only for characters that have an Animator.
            text.AppendLine("Character " + person.name + " at " + person.transform.position + " health " + person.Health.ToString("0.##", CultureInfo.InvariantCulture)
                + "/" + person.MaxHealth.ToString("0.##", CultureInfo.InvariantCulture) + (animator == null ? "" : " state " + animator.currentStateName));
        }
        if (Camera.main != null)
            text.AppendLine("Camera at " + Camera.main.transform.position);
        // Images are matched by name prefix against Bars, so every image whose name starts with
        // one of those names is listed with its fill amount.
        foreach (var bar in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => Bars.Any(i.name.StartsWith)))
            text.AppendLine("Bar " + bar.name + ": " + bar.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        return text.ToString();
    }
}
