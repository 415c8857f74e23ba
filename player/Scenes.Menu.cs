/*
 * Builds the boot scene, the menu and the two cartoon scenes from code, filling each script's
 * serialized fields from name and value pairs. The menu's ScreenManager gets its six screens as
 * children, all inactive, followed by the black transition image. One static AudioMixer is handed
 * both to MenuScene here and to the level's pause window. The two cartoon scenes differ only in
 * their number of panels, their dialog key and the scene loaded after them, so one builder serves
 * both.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The one mixer asset that the menu and the level's pause window both set.
    /// </summary>
    public static readonly AudioMixer Mixer = new AudioMixer { name = "Mixer" };

    /// <summary>
    /// The boot scene: the logo and the tip that FirstScene fades in and out before it loads the menu.
    /// </summary>
    public static void First()
    {
        // The scene script is made first so that the logo and the tip can be its children.
        var scene = Build.Add<FirstScene>("First Scene", null);
        // The logo sprite is 512 by 256 and the tip 1024 by 256. The tip's text lives on a canvas
        // of its own.
        Build.Set(scene, "_logo", Build.Renderer(Build.Object("Logo", scene.transform), Build.Sprite("Logo", 512, 256)),
            "_tip", Build.Renderer(Build.Object("Tip", scene.transform), Build.Sprite("Tip", 1024, 256)),
            "_tipText", Build.Text("Tip Text", Build.Canvas(), "Tip: hits fill your energy bar; when it is full, press Special for a strong attack."));
    }

    /// <summary>
    /// The menu: the scene script with the mixer, music and cloud sync panel, the swipe checker, and the screen
    /// manager with its six screens (built inactive) and the black overlay of its transitions.
    /// </summary>
    public static void Menu()
    {
        var canvas = Build.Canvas();
        Build.Loader();
        // The mouse is turned off for swipes; the swipe command feeds its swipes through
        // Input.touches instead.
        Build.Add<SwipeChecker>("Swipe Checker", null, "_useMouse", false);

        // ScreenManager sits on the canvas, and the screens below are built as its children.
        var manager = Build.Add<ScreenManager>("Screens", canvas);
        var screens = manager.transform;
        MenuParts.MainMenu(screens);
        MenuParts.Difficulty(screens);
        MenuParts.LevelSelect(screens);
        MenuParts.Upgrades(screens);
        MenuParts.Options(screens);
        MenuParts.Credits(screens);
        // Built after the six screens, so as the last child it draws above them. It starts
        // inactive and black.
        var back = Build.Image("Transition", screens, false);
        back.color = Color.black;
        Build.Set(manager, "_back", back);

        // Starts inactive; its text tells the player that progress was loaded from the cloud.
        var syncPanel = Build.Image("Sync Panel", canvas, false);
        Build.Text("Sync Text", syncPanel.transform, "Progress loaded from the cloud");
        var scene = Build.Object("Menu Scene");
        // MenuScene gets the shared Mixer, music that starts at once and the sync panel's
        // transform.
        Build.Add<MenuScene>(scene, "_audioMixer", Mixer, "_music", MenuParts.Music("Menu Music", scene.transform, 60),
            "_syncPanel", syncPanel.transform);
    }

    /// <summary>
    /// Six panels, then the level scene.
    /// </summary>
    public static void StartCartoons() { MenuParts.Cartoons(6, "Start Cartoon", "Game"); }

    /// <summary>
    /// Four panels, then back to the menu.
    /// </summary>
    public static void FinalCartoons() { MenuParts.Cartoons(4, "Final Cartoon", "Menu"); }

    /// <summary>
    /// The parts of the menu and cartoon scenes.
    /// </summary>
    private static class MenuParts
    {
        /// <summary>
        /// Music that plays from the scene's start, as a source set to play on awake.
        /// </summary>
        public static AudioSource Music(string name, Transform parent, float length)
        {
            var music = Build.Audio(name, parent, length);
            // Play is called as soon as the source exists, so the music starts while the scene is
            // being built.
            music.Play();
            return music;
        }

        /// <summary>
        /// Every screen's Back button is built the same way, labelled Back and passed through
        /// Build.Unfocused.
        /// </summary>
        static Button Back(Transform screen) { return Build.Unfocused(Build.Button("Back", screen, "Back")); }

        public static void MainMenu(Transform screens)
        {
            var screen = Build.Ui("Main Screen", screens, false);
            // Outside the screen, in the world: the screen moves them aside while it is hidden.
            var characters = Build.Object("Menu Characters").transform;
            // Both animators start inactive under Menu Characters, the hero at x -2 and the enemy
            // at x 2, both at y -1. Each gets a Clash state and a 256 by 256 sprite named after
            // it.
            var hero = Build.Add<Animator>(Build.Object("Menu Hero", characters, false));
            var enemy = Build.Add<Animator>(Build.Object("Menu Enemy", characters, false));
            foreach (var animator in new[] { hero, enemy })
            {
                Build.Renderer(animator.gameObject, Build.Sprite(animator.name, 256, 256));
                animator.AddState("Clash", 1, true);
            }
            hero.transform.localPosition = new Vector3(-2, -1, 0);
            enemy.transform.localPosition = new Vector3(2, -1, 0);

            // The frame, the black cover, the logo and the button group are built in this order,
            // so each later one draws above the earlier ones.
            var frame = Build.Image("Frame", screen);
            var black = Build.Image("Black", screen);
            black.color = Color.black;
            var logo = Build.Image("Logo", screen);
            // The four buttons share one CanvasGroup, which MainScreen receives as _buttons.
            var buttons = Build.Ui("Buttons", screen).gameObject.AddComponent<CanvasGroup>();
            Build.Add<MainScreen>(screen.gameObject, "_storyButton", Build.Button("Story", buttons.transform, "Story"),
                "_optionsButton", Build.Button("Options", buttons.transform, "Options"),
                "_moreGamesButton", Build.Button("More Games", buttons.transform, "More Games"),
                "_exitButton", Build.Button("Exit", buttons.transform, "Exit"),
                "_characters", characters, "_heroAnimator", hero, "_enemyAnimator", enemy, "_logo", logo.transform,
                "_buttons", buttons, "_frame", frame, "_black", black, "_boom", Build.Audio("Boom", screen, 1.5f));
        }

        public static void Difficulty(Transform screens)
        {
            var screen = Build.Ui("Difficulty Screen", screens, false);
            var back = Back(screen);
            var levels = Build.Ui("Levels", screen);
            // Three difficulties, with upper-case labels. That is as many as Game.ShowResults can
            // unlock, since it stops below 3.
            foreach (var name in new[] { "Easy", "Normal", "Hard" })
                Build.TextButton(name, levels, name.ToUpperInvariant());
            Build.Add<DifficultyScreen>(screen.gameObject, "_backButton", back, "_levels", levels);
        }

        public static void LevelSelect(Transform screens)
        {
            var screen = Build.Ui("Level Select Screen", screens, false);
            var back = Back(screen);
            // Level Back shows one of the two 1920 by 1080 sprites given below.
            var levelBack = Build.Image("Level Back", screen);
            var levels = Build.Ui("Levels", screen).gameObject.AddComponent<CanvasGroup>();
            // Two icons a page, so the three levels of a difficulty make two pages.
            for (var i = 1; i <= 2; i++)
                LevelIcon("Level " + i, levels.transform);
            // The page indicator holds one Page image.
            var indicator = Build.Ui("Page Indicator", screen);
            Build.Image("Page", indicator);
            Build.Add<LevelSelectScreen>(screen.gameObject, "_backButton", back, "_levels", levels,
                "_prevButton", Build.Button("Prev", screen, "<"), "_nextButton", Build.Button("Next", screen, ">"),
                "_pageIndicator", indicator, "_upgradeButton", Build.Button("Upgrades", screen, "Upgrades"), "_levelBack", levelBack,
                "_levelBackSpites", new[] { Build.Sprite("Level Back 1", 1920, 1080), Build.Sprite("Level Back 2", 1920, 1080) });
        }

        static void LevelIcon(string name, Transform parent)
        {
            var button = Build.Button(name, parent);
            // Each icon starts as level 1 with rank D. The rank text sits inside the rank corner
            // image, and four rank colours are given.
            var number = Build.Text(name + " Number", button.transform, "1");
            var corner = Build.Image(name + " Rank Corner", button.transform);
            Build.Add<LevelIcon>(button.gameObject, "_number", number, "_rank", Build.Text(name + " Rank", corner.transform, "D"),
                "_rankCorner", corner, "_lock", Build.Image(name + " Lock", button.transform),
                "_rankColors", new[] { Color.gray, new Color(0.4f, 0.9f, 0.4f), new Color(0.3f, 0.7f, 1), new Color(1, 0.85f, 0.2f) });
        }

        public static void Upgrades(Transform screens)
        {
            var screen = Build.Ui("Upgrade Screen", screens, false);
            // Beside the move list; the screen's Awake wakes it.
            var hero = Characters.Hero(null, false);
            // Placed at (4, -2) and switched off at once, so it stays inactive until the screen
            // wakes it.
            hero.transform.position = new Vector3(4, -2, 0);
            hero.gameObject.SetActive(false);

            var back = Back(screen);
            // The screen pages by itself (Horizontal, shoulder keys) and sends Submit to Buy, so only the moves take focus.
            var panel = Build.Unfocused(Build.Button("Panel", screen));
            var header = Build.Text("Header", screen);
            var prev = Build.Unfocused(Build.Button("Prev", screen, "<"));
            var next = Build.Unfocused(Build.Button("Next", screen, ">"));
            var moves = Build.Ui("Moves", screen).gameObject.AddComponent<CanvasGroup>();
            // Seven moves, each a button whose own label text is handed to its MoveElement.
            for (var i = 1; i <= 7; i++)
            {
                var move = Build.Button("Move " + i, moves.transform, "Move " + i);
                Build.Add<MoveElement>(move.gameObject, "_text", move.GetComponentInChildren<Text>(true));
            }
            // The XP text starts at 0 and carries a DynamicText.
            var xp = Build.Text("XP", screen, "0").gameObject.AddComponent<DynamicText>();
            var inAir = Build.Text("Move State", screen);
            var keys = Build.Text("Move Keys", screen);
            var buy = Build.Unfocused(Build.Button("Buy", screen, "Buy"));
            Build.Add<UpgradeScreen>(screen.gameObject, "_backButton", back, "_hero", hero, "_panelButton", panel,
                "_headerText", header, "_prevButton", prev, "_nextButton", next, "_moves", moves, "_xpText", xp,
                "_inAirText", inAir, "_buttonsText", keys, "_buyButton", buy, "_costText", Build.Text("Cost", buy.transform));
        }

        public static void Options(Transform screens)
        {
            var screen = Build.Ui("Options Screen", screens, false);
            var back = Back(screen);
            // Off comes first, so an option's index 0 is Off and 1 is On. Buttons Size runs Small,
            // Medium, Large, the same choices the pause window offers.
            var onOff = new[] { "Off", "On" };
            var music = Build.Option("Music", screen, onOff);
            var sounds = Build.Option("Sounds", screen, onOff);
            var size = Build.Option("Buttons Size", screen, new[] { "Small", "Medium", "Large" });
            var vibration = Build.Option("Vibration", screen, onOff);
            // In the order of the localization's languages.
            var language = Build.Option("Language", screen, new[] { "English", "Russian" });
            // Built without a label. Its icon and its label are added as children, in that order.
            var playServices = Build.Button("Play Services", screen);
            // The screen dims the icon, child 0, while not signed in.
            Build.Image("Play Services Icon", playServices.transform);
            Build.Text("Play Services Label", playServices.transform, "Play Services");
            Build.Add<OptionsScreen>(screen.gameObject, "_backButton", back, "_music", music, "_sounds", sounds,
                "_buttonsSize", size, "_vibration", vibration, "_language", language, "_playServicesButton", playServices,
                "_achievementsButton", Build.Button("Achievements", screen, "Achievements"),
                "_creditsButton", Build.Button("Credits", screen, "Credits"));
        }

        public static void Credits(Transform screens)
        {
            var screen = Build.Ui("Credits Screen", screens, false);
            var back = Back(screen);
            var lines = new[] { "A beat-'em-up", "Design and code: the team", "Art: the team", "Music and sounds: the team", "Thanks for playing!" };
            // Each line becomes its own text, named Credits 1 to Credits 5.
            for (var i = 0; i < lines.Length; i++)
                Build.Text("Credits " + (i + 1), screen, lines[i]);
            Build.Add<CreditsScreen>(screen.gameObject, "_backButton", back);
        }

        /// <summary>
        /// A cartoon scene: the player with its panels (inactive, each with an animated picture that can hide), the
        /// dialog box with its text and the music.
        /// </summary>
        public static void Cartoons(int count, string dialogKey, string nextScene)
        {
            var canvas = Build.Canvas();
            Build.Loader();
            var cartoons = Build.Ui("Cartoons", canvas);
            // Each panel is inactive and holds one picture, a 960 by 540 sprite numbered from 1.
            // The picture has an Animator with Show and Hide states.
            for (var i = 1; i <= count; i++)
            {
                var picture = Build.Image("Picture " + i, Build.Ui("Panel " + i, cartoons, false));
                picture.sprite = Build.Sprite("Cartoon " + i, 960, 540);
                var animator = picture.gameObject.AddComponent<Animator>();
                animator.AddState("Show", 1, true);
                animator.AddState("Hide", 1.5f, true);
            }
            // The dialog image is added to the canvas after the panels, so it draws above them.
            var dialog = Build.Image("Dialog", canvas);
            // CartoonPlayer sits on the Cartoons object and gets the dialog key and the name of
            // the scene to load next.
            Build.Add<CartoonPlayer>(cartoons.gameObject, "_dialog", dialog.gameObject, "_dialogText", Build.Text("Dialog Text", dialog.transform),
                "_music", Music("Cartoon Music", canvas, 60), "_dialogKey", dialogKey, "_nextScene", nextScene);
        }
    }
}
