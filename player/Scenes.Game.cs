/*
 * Builds the level scene from code. Each object is created by the Build helpers, and its
 * serialized fields are filled from name and value pairs, so every field name here must match the
 * private field it sets. The Game object comes first, then the hero, the camera that follows him,
 * the enemy and background prefabs and the music. After those comes the canvas with the health,
 * style, gamepad and boss bars, the dialog panel and three end windows. Build.Set fills Game's
 * references last, once all of them exist and before Game's Start reads them. GameParts holds the
 * larger builders and creates values of nested serializable types through Build.Inner.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The level scene: the game, the camera, the hero, the prefabs, the background, the music and
    /// the interface with its windows.
    /// </summary>
    public static void Game()
    {
        // Built first so its Awake sets the instance before the others wake.
        var game = Build.Add<Game>("Game", null, "_waveRange", 20f, "_waveDistance", 10f);

        var hero = Characters.Hero(null, true);
        // The camera follows the hero with an offset of (0, 2) inside a zone 4 wide and 1 high at
        // (0, 2.5). Game's PlayWave later moves the zone's x and widens it for each wave, keeping
        // its y and height.
        var camera = Build.Add<CameraFollow>("Main Camera", null,
            "_target", hero.transform, "_isFollowTarget", true, "_offset", new Vector2(0, 2),
            "_zone", new Rect(0, 2.5f, 4, 1));
        // At z -10 the camera sits in front of every sprite placed here, whose z runs from 0 to 5.
        camera.transform.position = new Vector3(0, 2, -10);

        var prefabs = Build.Prefabs();
        // Game instantiates these by (int)EnemyType, so the order of this array has to follow the
        // order of that enum.
        var enemies = new EnemyController[] { Characters.Fighter(prefabs), Characters.FinalDemon(prefabs) };
        // A prefab that Game copies into each wave that has HasAntena set.
        var antena = Characters.Antena(prefabs);
        // The level's Background value picks one of these two. They differ only in the red part of
        // the underground colour, 0.1 or 0.3.
        var backgrounds = new[] { GameParts.Background("Background 0", prefabs, 0.1f), GameParts.Background("Background 1", prefabs, 0.3f) };

        // A 512 by 512 sprite stretched 100 times wide, 6 units below the road and at z 5. That
        // puts it behind the ground layers at z 1 and 2.
        var underground = Build.Renderer(Build.Object("Underground"), Build.Sprite("Underground", 512, 512));
        underground.transform.position = new Vector3(0, -6, 5);
        underground.transform.localScale = new Vector3(100, 1, 1);

        // Game plays the clip at the level's MusicIndex: 0 for the level music, 1 for the boss
        // music.
        var music = Build.Add<MusicPlayer>("Music Player", null,
            "_musics", new[] { new AudioClip("Level Music", 60), new AudioClip("Boss Music", 64) });

        var canvas = Build.Canvas();

        // The health, style and gamepad parts each get a CanvasGroup, because these three groups
        // are what the dialog panel receives as the elements it hides.
        var healthGroup = Build.Ui("Health Panel", canvas).gameObject.AddComponent<CanvasGroup>();
        var health = Build.Ui("Health", healthGroup.transform);
        var energy = Build.Image("Energy Bar", healthGroup.transform);
        // The energy bar starts empty. Look lists it among the bars because its name starts with
        // Energy Bar.
        energy.fillAmount = 0;
        // Only one Health Icon image is built, under Health. Its name is also one of Look's bar
        // prefixes, so its fill is printed.
        Build.Add<HealthPanel>(healthGroup.gameObject, "_healthElement", Build.Image("Health Icon", health), "_energyBar", energy);

        var styleGroup = Build.Ui("Style", canvas).gameObject.AddComponent<CanvasGroup>();
        var styleBack = Build.Image("Style Back", styleGroup.transform);
        var comboImage = Build.Image("Combo", styleGroup.transform);
        // Five style levels whose point thresholds rise from 10 to 150. The decrease speed and the
        // time multiplier both rise from 1 for Cool to 4 for Savage, and each level's text also
        // names its sprite.
        var style = Build.Add<StyleCalculator>(styleGroup.gameObject,
            "_backImage", styleBack, "_filledImage", Build.Image("Style Fill", styleBack.transform),
            "_levelText", Build.Text("Style Level", styleGroup.transform),
            "_levels", new[]
            {
                GameParts.StyleLevel("Cool", 10, 1, 1, Color.white),
                GameParts.StyleLevel("Bold", 30, 1.5f, 1.5f, new Color(0, 1, 0)),
                GameParts.StyleLevel("Crazy", 60, 2, 2, new Color(1, 0.9f, 0)),
                GameParts.StyleLevel("Brutal", 100, 3, 3, new Color(1, 0.5f, 0)),
                GameParts.StyleLevel("Savage", 150, 4, 4, Color.red),
            },
            "_comboImage", comboImage, "_comboText", Build.Text("Combo Text", comboImage.transform));

        // Each control is a MyButton named after its part, so the hold command can find it by
        // name, as in hold Attack Button 0.5. Its label is a single character.
        var gamepadGroup = Build.Ui("Gamepad", canvas).gameObject.AddComponent<CanvasGroup>();
        var gamepad = Build.Add<Gamepad>(gamepadGroup.gameObject,
            "_left", Build.Button<MyButton>("Left Button", gamepadGroup.transform, "<"),
            "_right", Build.Button<MyButton>("Right Button", gamepadGroup.transform, ">"),
            "_attack", Build.Button<MyButton>("Attack Button", gamepadGroup.transform, "A"),
            "_special", Build.Button<MyButton>("Special Button", gamepadGroup.transform, "S"),
            "_jump", Build.Button<MyButton>("Jump Button", gamepadGroup.transform, "J"),
            "_shoot", Build.Button<MyButton>("Shoot Button", gamepadGroup.transform, "F"));

        // Built inactive. Game shows it for a wave whose BossHealthIcon is 0 or more, and that
        // value indexes the icons; with one icon, only index 0 exists.
        var bossBar = Build.Ui("Boss Health Bar", canvas, false);
        var bossHealth = Build.Add<BossHealthBar>(bossBar.gameObject,
            "_healthBar", Build.Image("Boss Health", bossBar), "_iconImage", Build.Image("Boss Icon", bossBar),
            "_icons", new[] { Build.Sprite("Final Demon Icon") });

        // The panel receives the three groups built above as the elements it hides.
        var dialogPanel = GameParts.DialogPanel(canvas, new[] { healthGroup, styleGroup, gamepadGroup });
        var completed = GameParts.CompletedWindow(canvas);
        var defeated = GameParts.DefeatedWindow(canvas);
        var pause = GameParts.PauseWindow(canvas);

        Build.Loader();

        // Game's serialized references, set after every part exists; each name must match one of
        // Game's private fields.
        Build.Set(game, "_hero", hero, "_cameraFollow", camera, "_dialogPanel", dialogPanel, "_styleCalculator", style,
            "_gamepad", gamepad, "_underground", underground, "_backgrounds", backgrounds, "_enemies", enemies,
            "_antena", antena, "_musicPlayer", music, "_bossHealthBar", bossHealth,
            "_completedWindow", completed, "_defeatedWindow", defeated, "_pauseWindow", pause);
    }

    /// <summary>
    /// The parts of the level scene.
    /// </summary>
    private static class GameParts
    {
        /// <summary>
        /// The ground sits at y -0.6 and z 1, and the upper ground at y 0.6 and z 2. undergroundRed
        /// is the red part of a dark underground colour whose green and blue are 0.05.
        /// </summary>
        public static Background Background(string name, Transform parent, float undergroundRed)
        {
            var background = Build.Add<Background>(name, parent,
                "_groundSprite", Build.Sprite("Ground", 512, 128), "_groundY", -0.6f, "_groundZ", 1f,
                "_upGroundSprite", Build.Sprite("Up Ground", 512, 128), "_upGroundY", 0.6f, "_upGroundZ", 2f,
                "_undergroundColor", new Color(undergroundRed, 0.05f, 0.05f));
            // Two layers. The hills have x from 3 to 6, y from 1 to 2 and parallax 0.5. The clouds
            // have x from 4 to 9, y from 4 to 6 and parallax 0.8, and only the clouds have
            // matchCamera set.
            Build.Set(background, "_layers", new[]
            {
                Layer(new[] { Build.Sprite("Hill 0", 400, 200), Build.Sprite("Hill 1", 300, 150) }, 3, 6, 1, 2, 0.5f, false),
                Layer(new[] { Build.Sprite("Cloud 0", 200, 80), Build.Sprite("Cloud 1", 150, 60) }, 4, 9, 4, 6, 0.8f, true),
            });
            return background;
        }

        static object Layer(Sprite[] sprites, float minX, float maxX, float minY, float maxY, float parallax, bool matchCamera)
        {
            // Builds a value of Background's nested Layer type field by field, with an empty
            // object list, angles from -5 to 5 and random flips on.
            return Build.Inner(typeof(global::Background), "Layer", "sprites", sprites, "spritesObjects", new GameObject[0],
                "minX", minX, "maxX", maxX, "minY", minY, "maxY", maxY, "parallax", parallax,
                "minAngle", -5f, "maxAngle", 5f, "randomFlip", true, "matchCamera", matchCamera);
        }

        public static object StyleLevel(string text, int points, float decreaseSpeed, float timeMultiplier, Color color)
        {
            // The level's sprite shares its name with the text shown for it.
            return Build.Inner(typeof(StyleCalculator), "StyleLevel", "_image", Build.Sprite(text), "_text", text,
                "_points", points, "_decreaseSpeed", decreaseSpeed, "_timeMultiplier", timeMultiplier, "_color", color);
        }

        public static DialogPanel DialogPanel(Transform canvas, CanvasGroup[] hideElements)
        {
            var panel = Build.Ui("Dialog Panel", canvas);
            // The top and bottom stripes are 1920 by 150 and built inactive. At y 465 and -465,
            // each stripe's outer edge lands on 540 and -540, the edges of a 1080-high frame when
            // positions are centred.
            var top = Build.Ui("Top Stripe", panel, false);
            top.sizeDelta = new Vector2(1920, 150);
            top.localPosition = new Vector3(0, 465);
            var bottom = Build.Ui("Bottom Stripe", panel, false);
            bottom.sizeDelta = new Vector2(1920, 150);
            bottom.localPosition = new Vector3(0, -465);
            // The Next button has no label and starts inactive.
            var next = Build.Button("Next", panel, null, false);
            var dialog = Build.Image("Dialog", panel, false);
            var text = Build.Text("Dialog Text", dialog.transform);
            // Inside the box, so skipping is offered only while a dialog shows.
            var skip = Build.Button("Skip", dialog.transform, "Skip");
            return Build.Add<DialogPanel>(panel.gameObject,
                "_topStripe", top, "_bottomStripe", bottom, "_dialog", dialog, "_icon", Build.Image("Dialog Icon", dialog.transform),
                "_additionalIcon", Build.Image("Additional Icon", panel, false), "_text", text,
                "_nextButton", next, "_skipButton", skip, "_hideElements", hideElements,
                "_dialogTypes", new[]
                {
                    Build.Inner(typeof(global::DialogPanel), "DialogType", "_name", "Hero", "_icon", Build.Sprite("Hero Face"),
                        "_isLeft", true, "_color", Color.white),
                    Build.Inner(typeof(global::DialogPanel), "DialogType", "_name", "Boss", "_icon", Build.Sprite("Demon Face"),
                        "_additionalIcon", Build.Sprite("Demon Lord"), "_isLeft", false, "_color", new Color(1, 0.8f, 0.8f)),
                });
        }

        /// <summary>
        /// A window (inactive): its black back, body, header with its text, exit and restart buttons and sound.
        /// </summary>
        static T Window<T>(string name, Transform canvas, string header, out RectTransform window) where T : BaseLevelEndWindow
        {
            var root = Build.Ui(name, canvas, false);
            var black = Build.Image("Black", root);
            // A black back at three quarters opacity behind the window.
            black.color = new Color(0, 0, 0, 0.75f);
            // Header is the first child of Window. CompletedWindow relies on this when it takes
            // its header text from window.GetChild(0).
            window = Build.Ui("Window", root);
            var headerObject = Build.Ui("Header", window);
            Build.Text("Header Text", headerObject, header);
            // The audio source's name comes from the window's, for example Pause Window Audio.
            return Build.Add<T>(root.gameObject, "_black", black, "_window", window, "_header", headerObject,
                "_exitButton", Build.Button("Exit", window, "Exit"), "_restartButton", Build.Button("Restart", window, "Restart"),
                "_audio", Build.Audio(name + " Audio", root, 3));
        }

        public static CompletedWindow CompletedWindow(Transform canvas)
        {
            var completed = Window<CompletedWindow>("Completed Window", canvas, "LEVEL COMPLETED", out var window);
            // The row order Time, Damage, Style, XP matches the order of the four numbers Game
            // passes to SetData: time rank, damage rank, style rank and XP.
            var rows = new[] { "Time", "Damage", "Style", "XP" };
            var texts = new Text[rows.Length];
            var values = new Text[rows.Length];
            for (var i = 0; i < rows.Length; i++)
            {
                // Each row gets a label and an empty value text, for example Time Text and Time
                // Value.
                texts[i] = Build.Text(rows[i] + " Text", window, rows[i]);
                values[i] = Build.Text(rows[i] + " Value", window);
            }
            return Build.Set(completed, "_headerText", window.GetChild(0).GetComponentInChildren<Text>(true),
                "_rankColors", new[] { Color.gray, Color.white, new Color(0, 1, 0), new Color(1, 0.9f, 0), Color.red },
                "_texts", texts, "_values", values,
                "_record", Build.Text("Record", window, "NEW RECORD").gameObject,
                "_death", Build.Text("Death", window, "REVIVED").gameObject,
                "_recordTip", Build.Text("Record Tip", window, "Play again for a better rank").gameObject,
                "_nextLevelButton", Build.Button("Next Level", window, "Next Level"),
                "_rankAudio", Build.Audio("Rank Audio", completed.transform, 0.3f));
        }

        public static DefeatedWindow DefeatedWindow(Transform canvas)
        {
            var defeated = Window<DefeatedWindow>("Defeated Window", canvas, "DEFEATED", out var window);
            // Video is built without a label of its own. Its icon and its Revive label are added
            // as children, and it gets an Animator.
            var video = Build.Button("Video", window);
            // The window greys the icon out by the child index 0.
            Build.Image("Video Icon", video.transform);
            Build.Text("Video Label", video.transform, "Revive");
            video.gameObject.AddComponent<Animator>();
            return Build.Set(defeated, "_text", Build.Text("Defeated Text", window, "Watch a video to fight on"),
                "_tipText", Build.Text("Tip Text", window, "Once per level"), "_videoButton", video);
        }

        public static PauseWindow PauseWindow(Transform canvas)
        {
            var pause = Window<PauseWindow>("Pause Window", canvas, "PAUSE", out var window);
            // The options use the same names and choices as the menu's options screen and the same
            // Mixer object.
            var onOff = new[] { "Off", "On" };
            return Build.Set(pause, "_resumeButton", Build.Button("Resume", window, "Resume"),
                "_music", Build.Option("Music", window, onOff), "_sounds", Build.Option("Sounds", window, onOff),
                "_buttonsSize", Build.Option("Buttons Size", window, new[] { "Small", "Medium", "Large" }),
                "_vibration", Build.Option("Vibration", window, onOff), "_audioMixer", Mixer);
        }
    }
}
