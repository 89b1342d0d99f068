// Example host: does Unity's part for the game scripts in src/ on the stand-in engine. It builds the
// Game and Menu scenes in code, wiring the fields as their scene files would, runs frames of 1/50 s
// and reads commands from standard input (see README). The player car's and red cars' own scripts
// are not in this code: the host moves the player car, and when Game_Manager makes a new player car
// it removes the last one and the red cars of before, as those scripts would.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game scripts frame by frame: Main loads the Game scene, then reads one command per
/// input line, hands it to Command and prints a status line after each, even when the command
/// fails. Command performs the action and, except for wait, runs one more frame through Run. Run
/// also loads any scene the scripts asked for, and destroys the old player car and red cars when
/// Game_Manager swaps its Player. Game and Menu build the scenes, with Game filling Game_Manager's
/// public reference fields by reflection through Wire. Status reads those fields back and empties
/// the audio sources' played lists.
/// </summary>
public static class Host
{
    /// <summary>
    /// Frame length in seconds, 50 frames a second; Run rounds any duration to whole frames, so 1.5
    /// s is 75 frames.
    /// </summary>
    public const float Frame = 0.02f;

    /// <summary>
    /// Looked up anew on each use because a scene load replaces every object; it is null while the
    /// Menu scene is loaded, which Status uses to pick its menu line.
    /// </summary>
    public static Game_Manager Manager => Object.FindObjectOfType(typeof(Game_Manager)) as Game_Manager;

    public static void Main(string[] args)
    {
        // Set before the first scene is built, so Game_Manager in that scene already sees the
        // chosen input.
        MenuStart.Input_Dpad = args.Contains("--dpad");
        // Loading through Command also runs one frame, so the first status line shows the scene
        // after that frame.
        Command(new[] { "load", "Game" });
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                // Only a press of a method that returns a value gives an answer; every other
                // command returns null and prints nothing here.
                if (Command(words) is object answer)
                    Console.WriteLine("-> " + answer);
            }
            catch (Exception e)
            {
                // A failed command, such as an unknown name, a missing number or a flag command
                // with no flag left, prints its message and the loop goes on.
                Console.WriteLine("error: " + e.Message);
            }
            Console.WriteLine(Status());
        }
    }

    //runs one command; each but wait is followed by one frame
    public static object Command(string[] words)
    {
        object answer = null;
        // Every word after the first is parsed as an invariant-culture number and an unparsable
        // word becomes 0, so positions line up with the words: press Joystic_Move 0.3 -0.8 gives
        // 0, 0.3, -0.8, and press skips the first.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, CultureInfo.InvariantCulture, out var n) ? n : 0).ToArray();
        switch (words[0])
        {
            // wait returns before the closing frame and the key reset, so it adds no frame beyond
            // its own.
            case "wait": Run(numbers[0]); return null;
            case "load": Load(words[1]); break;
            // The key is held for just the one frame run below, since keys are cleared right after
            // it.
            case "key": Input.keys.Add(Enum.Parse<KeyCode>(words[1])); break;
            case "press": answer = Press(words[1], numbers.Skip(1).ToArray()); break;
            // Puts the player car straight at x, y, doing the moving its own script would; any
            // collecting happens in the frame that follows.
            case "drive": Manager.Player.transform.position = new Vector3(numbers[0], numbers[1], 0); break;
            // Jumps to the earliest placed flag still standing; First throws once none is left.
            case "flag": Manager.Player.transform.position = Flags().First().transform.position; break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
        // This frame is where the command takes effect; for instance, a flag reached by drive or
        // flag is collected here.
        Run(Frame);
        Input.keys.Clear();
        return answer;
    }

    //calls Game_Manager's public method, as the scene's buttons, the joystick and the player car do
    public static object Press(string name, params float[] xy) =>
        typeof(Game_Manager).GetMethod(name).Invoke(Manager, xy.Length == 2 ? new object[] { new Vector2(xy[0], xy[1]) } : null);

    public static void Run(float seconds)
    {
        // Math.Round turns seconds into whole frames; a duration under half a frame runs none.
        for (var frames = (int)Math.Round(seconds / Frame); frames > 0; frames--)
        {
            // A scene asked for by the scripts is loaded at the start of the next frame, ahead of
            // the step.
            if (Application.levelAsked != null)
                Load(Application.levelAsked);
            // Player and red cars are taken before the step so that, if Game_Manager makes a new
            // Player during it, the previous car and the red cars from before can still be
            // destroyed; red cars made in that same step are kept.
            var player = Manager?.Player;
            var enemies = Named("Enemy").ToList();
            Engine.Step(Frame);
            if (player != null && Manager?.Player != player)
                foreach (var car in enemies.Append(player))
                    Object.Destroy(car);
        }
    }

    public static void Load(string scene)
    {
        // Every object goes before the new scene is built; any name but Menu builds the Game
        // scene.
        Engine.Clear();
        if (scene == "Menu")
            Menu();
        else
            Game();
    }

    public static IEnumerable<GameObject> Live() => Engine.Objects.Where(Engine.Live);
    /// <summary>
    /// A prefix match: Enemy finds every red car made from the Enemy prefabs, and CloudObj also
    /// finds CloudObj6 and CloudObj7.
    /// </summary>
    public static IEnumerable<GameObject> Named(string prefix) => Live().Where(o => o.name.StartsWith(prefix));
    //the flags standing, in the order FlagGenerator placed them
    public static List<GameObject> Flags() => Live().Where(o => o.GetComponent<FlagAI>() != null).ToList();

    static void Game()
    {
        var manager = new GameObject("GameManager");
        // Added before Game_Manager, so this is the AudioSource that GetComponent finds first.
        manager.AddComponent<AudioSource>();
        var game = manager.AddComponent<Game_Manager>();
        // Each public reference field declared on Game_Manager gets a fresh object from Wire;
        // value-type fields keep their defaults, and Player is left for Game_Manager to make.
        foreach (var field in typeof(Game_Manager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if (!field.FieldType.IsValueType && field.Name != "Player")
                field.SetValue(game, Wire(field.FieldType, field.Name));
        game.DialogGameOver.gameObject.SetActive(false);
        var generator = new GameObject("FlagGenerator").AddComponent<FlagGenerator>();
        generator.transform.parent = manager.transform;
        generator.Flag = FlagPrefab("Flag");
        generator.FlagS = FlagPrefab("FlagS");
        generator.Stone = Engine.Prefab(new GameObject("Stone"));
    }

    //what the Game scene puts in a field of Game_Manager
    static object Wire(Type type, string name)
    {
        if (name == "BlueCar" || name.StartsWith("Enemy"))
            return Prefab(name, name == "BlueCar" ? "Player" : "Untagged");
        // The D-pad buttons, whose names end in but, get an Image so that their sprite can be read
        // to tell which one is pressed.
        if (name.EndsWith("but") && type == typeof(GameObject))
            return new GameObject(name).AddComponent<Image>().gameObject;
        if (type == typeof(GameObject))
            return new GameObject(name);
        // A Component field gets a new object carrying that component, through the generic
        // AddComponent called by reflection.
        if (type.IsSubclassOf(typeof(Component)))
            return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(new GameObject(name), null);
        // Anything else, such as a clip, sprite or texture, is a blank instance named after its
        // field; that name is what Status prints for clips and the gauge.
        var placeholder = (Object)Activator.CreateInstance(type);
        placeholder.name = name;
        return placeholder;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var prefab = new GameObject(name) { tag = tag };
        // The collider is what Physics2D.Linecast finds; Engine.Prefab then takes the object out
        // of the running scene.
        prefab.AddComponent<Collider2D>();
        return Engine.Prefab(prefab);
    }

    static GameObject FlagPrefab(string name)
    {
        var flag = Prefab(name).AddComponent<FlagAI>();
        // Only FlagS is special, and only it gets a flagMark child.
        flag.flag_special = name == "FlagS";
        if (flag.flag_special)
        {
            flag.flagMark = new GameObject("flagMark");
            flag.flagMark.transform.parent = flag.transform;
        }
        return Engine.Prefab(flag.gameObject);
    }

    static void Menu()
    {
        new GameObject("MenuStart").AddComponent<MenuStart>();
        // Each cloud is a prefab tagged cloud with a CloudAI, and every demo car gets the same
        // three.
        var clouds = new[] { "CloudObj", "CloudObj6", "CloudObj7" }.Select(name => Prefab(name, "cloud")).ToArray();
        foreach (var cloud in clouds)
            cloud.AddComponent<CloudAI>();
        // keyman stands at x 0 and the two red cars at x 3 and 5; only keyman has is_keyman set.
        foreach (var (name, x) in new[] { ("keyman", 0f), ("redcar1", 3f), ("redcar2", 5f) })
        {
            var car = new GameObject(name);
            car.transform.position = new Vector3(x, 0, 0);
            car.AddComponent<Animator>();
            car.AddComponent<Collider2D>();
            var demo = car.AddComponent<Car_Demo>();
            demo.is_keyman = name == "keyman";
            (demo.CloudObj, demo.CloudObj6, demo.CloudObj7) = (clouds[0], clouds[1], clouds[2]);
        }
    }

    //one line read from the scene; the clips played since the last line
    public static string Status()
    {
        var game = Manager;
        var time = Engine.Now.ToString("0.00", CultureInfo.InvariantCulture);
        if (game == null)
            return $"t={time} " + string.Join(" ", Live().Where(o => o.GetComponent<Car_Demo>() != null).Select(car =>
                $"{car.name}=({car.transform.position.x:0.00},{car.transform.position.y:0.00}) status={car.GetComponent<Animator>().GetInteger("status")} stuck={car.GetComponent<Animator>().GetBool("stuck")}"))
                + $" clouds={Named("CloudObj").Count()}";
        // The state's name is that of the first static field equal to Game_Status, e.g.
        // GAME_PLAYING; the int cast needs every public static field of Game_Manager to be an int.
        var status = typeof(Game_Manager).GetFields().First(f => f.IsStatic && (int)f.GetValue(null) == game.Game_Status).Name;
        // Lives are the UI_life images whose objects are active.
        var lives = typeof(Game_Manager).GetFields().Count(f => f.Name.StartsWith("UI_life") && ((Image)f.GetValue(game)).gameObject.activeSelf);
        // The gauge is the last texture drawn; with no draw, the default tuple gives an empty name
        // and width 0.
        var gauge = GUI.draws.LastOrDefault();
        // The pressed pad is the button showing the Dpadp sprite, and - when none does.
        var pressed = new[] { game.Upbut, game.Dnbut, game.Leftbut, game.Rightbut }.FirstOrDefault(b => b.GetComponent<Image>().sprite == game.Dpadp);
        var audio = game.gameObject.GetComponents<AudioSource>();
        var music = audio.FirstOrDefault(a => a.isPlaying);
        var line = $"t={time} {status} \"{game.UI_Round.text}\" score={game.UI_PScore.text} hi={game.UI_HiScore.text} lives={lives}"
            + $" fuel={game.game_fuel} gauge={gauge.image?.name}:{gauge.rect.width:0.0}"
            + Shown("info", game.UI_SysInfo) + Shown("popup", game.UITempScore) + Shown("dialog", game.DialogText, game.DialogGameOver)
            + $" dpad={pressed?.name ?? "-"} input={(game.joystic_controller.activeSelf ? "joystick" : "pads")}"
            + $" flags={Flags().Count} stones={Named("Stone").Count()} enemies={Named("Enemy").Count()}"
            + $" clips={string.Join(",", audio.SelectMany(a => a.played).Select(c => c.name))}" + (music != null ? " music=" + music.clip.name : "");
        // Emptying the played lists here is what limits each line to the clips played since the
        // one before.
        foreach (var source in audio)
            source.played.Clear();
        return line;
    }

    /// <summary>
    /// A label appears only while Engine.Live accepts the shown object, or the text's own object
    /// when none is given; the dialog text is shown while DialogGameOver is live.
    /// </summary>
    static string Shown(string label, Text text, Component shown = null) =>
        Engine.Live((shown ?? text).gameObject) ? $" {label}=\"{text.text}\"" : "";
}
