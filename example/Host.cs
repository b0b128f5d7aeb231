// The console host: it does the engine's part for the scripts. It builds the scenes as the Unity
// scenes would hold them, runs frames, and passes button clicks and physics events to the scripts.
// Commands, one a line on standard input, are listed in README.md.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Set by Quit when a script calls Application.Quit; Main then stops before reading another
    /// line.
    /// </summary>
    public static bool quit;
    /// <summary>
    /// Set by the scene builders, which LoadScene runs; Execute turns it into one extra frame after
    /// the command that loaded the scene.
    /// </summary>
    static bool sceneLoaded;

    public static void Main()
    {
        Start();
        Print();
        // Stops on quit or at end of input, where ReadLine gives null; the state is printed after
        // every command, failed ones included.
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            // A failing command, such as a missing word, a bad number or an unknown object, prints
            // its message and the loop goes on; what it changed before failing stays.
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
            Print();
        }
    }

    /// <summary>Starts the program in the scene MainMenu and runs its first frame.</summary>
    public static void Start()
    {
        quit = false;
        // Removing first keeps a single handler when Start runs again; removing one that is not
        // attached does nothing.
        Application.quitting -= Quit;
        Application.quitting += Quit;
        SceneManager.scenes["MainMenu"] = MainMenu;
        // The three stage names share one builder; the stage's mode comes from the ModeIndex pref,
        // not from the scene name.
        SceneManager.scenes["FreeRoam"] = SceneManager.scenes["Highway"] = SceneManager.scenes["Arena"] = Stage;
        SceneManager.LoadScene("MainMenu");
        // An empty command does nothing but run MainMenu's pending first frame, so its scripts'
        // Start has run before the first print.
        Execute("");
    }

    static void Quit() => quit = true;

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Null outside a stage, so drive and touch there throw and Main prints the error.
        GameObject player = Object.FindObjectOfType<TCS_PlayerHandler>()?.gameObject;
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "frames":
                for (int i = 0; i < int.Parse(words[1]); i++)
                    Engine.Frame();
                break;
            case "drive":
                // The argument is in km/h: drive 36 sets 10 m/s along the car's forward.
                player.GetComponent<Rigidbody>().velocity = player.transform.forward * (Number(words[1]) / 3.6f);
                break;
            case "move":
                // Sets the world position; Number uses the invariant culture, so 1.5 parses with a
                // dot whatever the locale.
                Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                break;
            case "touch":
                Collider other = Find(words[1]).GetComponent<Collider>();
                // A hidden object meets nothing.
                if (!other.gameObject.activeInHierarchy)
                    break;
                // A trigger gets the Collider itself; a solid object gets a Collision whose
                // relative velocity is the car's current velocity.
                if (other.isTrigger)
                    player.SendMessage("OnTriggerEnter", other);
                else
                    player.SendMessage("OnCollisionEnter", new Collision(other.gameObject, player.GetComponent<Rigidbody>().velocity));
                break;
            case "load":
                // With no name the empty string goes to LoadScene, which logs an error and keeps
                // the scene.
                SceneManager.LoadScene(words.Length > 1 ? words[1] : "");
                break;
            default:
                // Any other command is OBJECT METHOD [ARGUMENT]; later words are joined with
                // single spaces, so A M x y passes one argument built from x y.
                Find(words[0]).SendMessage(words[1], words.Length > 2 ? Argument(string.Join(" ", words.Skip(2))) : null);
                break;
        }
        // A scene that has just loaded runs its first frame, so its Start has run before the next command.
        if (sceneLoaded)
        {
            // Cleared before the frame, so a scene that a script loads during it sets the flag
            // again and gets its own first frame after the next command.
            sceneLoaded = false;
            Engine.Frame();
        }
    }

    /// <summary>A scene object by name, shown or hidden, as a button's inspector reference holds it.</summary>
    public static GameObject Find(string name) => Named(name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// Searches inactive objects too; with duplicate names the earliest created one wins.
    /// </summary>
    static GameObject Named(string name) => Object.FindObjectsOfType<Transform>(true).FirstOrDefault(t => t.name == name)?.gameObject;

    /// <summary>
    /// Tried in this order: an object name, an int, a bool, else the text; 2 gives the int 2, True
    /// gives true, 1.5 stays a string.
    /// </summary>
    static object Argument(string text)
    {
        GameObject named = Named(text);
        if (named != null)
            return named;
        if (int.TryParse(text, out int number))
            return number;
        if (bool.TryParse(text, out bool flag))
            return flag;
        return text;
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    public static void Print()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        Console.WriteLine("  active: " + string.Join(", ", Object.FindObjectsOfType<Transform>().Select(t => t.name)));
        foreach (Text text in Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.name + ": " + text.text);
        foreach (Image image in Object.FindObjectsOfType<Image>())
            Console.WriteLine("  " + image.name + ": " + (image.sprite ? image.sprite.name : "none"));
        Console.WriteLine($"  timeScale {Time.timeScale} volume {AudioListener.volume} quality {QualitySettings.GetQualityLevel()}");
        TCS_PlayerHandler p = Object.FindObjectOfType<TCS_PlayerHandler>();
        TCS_GameplayHandler g = TCS_GameplayHandler.Instance;
        // Printed only in a stage, where both exist; gameOver shows - until the game-over panel is
        // shown.
        if (p && g)
            Console.WriteLine($"  speed {p.speed:0.0} totalCoins {p.totalCoins} totalEnergy {p.totalEnergy:0.00} nearMisses {p.nearMisses} combo {p.combo} gameOver {(g.gameOverPanel.activeSelf ? g.gameOverState.ToString() : "-")}");
    }

    /// <summary>
    /// Creates an object for each GameObject, Text, Image and Transform field of the script, named
    /// after the field; GameObjects are hidden unless named in shown.
    /// </summary>
    static T Wire<T>(T script, params string[] shown) where T : MonoBehaviour
    {
        // Takes every public field typed GameObject or deriving from Component, such as Text,
        // Image and Transform.
        foreach (FieldInfo field in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject) || f.FieldType.IsSubclassOf(typeof(Component))))
        {
            var go = new GameObject(field.Name);
            go.SetActive(field.FieldType != typeof(GameObject) || shown.Contains(field.Name));
            // A Transform field gets the new object's own transform; other types are added, which
            // at once runs Awake and OnEnable for a behaviour on an active object.
            field.SetValue(script, field.FieldType == typeof(GameObject) ? go : field.FieldType == typeof(Transform) ? go.transform : go.AddComponent(field.FieldType));
        }
        return script;
    }

    static void MainMenu()
    {
        sceneLoaded = true;
        // The script is added before Wire fills its fields, so its Awake and OnEnable see them
        // null; Start runs at the first frame, with them filled.
        TCS_MenuHandlerMainMenu menu = Wire(new GameObject("Menu").AddComponent<TCS_MenuHandlerMainMenu>(), "backgroundMenu", "entranceMenu", "showroomCamera");
        menu.soundsONSprite = new Sprite { name = "soundsON" };
        menu.soundsOFFSprite = new Sprite { name = "soundsOFF" };
        menu.soundSprite.sprite = menu.soundsONSprite;
        menu.spawnTransform.position = new Vector3(2, 0, 3);
        menu.showroomCamera.AddComponent<TCS_OrbitCamera>().target = menu.spawnTransform;
        Wire(new GameObject("Error").AddComponent<TCS_Error>());
    }

    static void Stage()
    {
        sceneLoaded = true;
        Wire(new GameObject("Gameplay").AddComponent<TCS_GameplayHandler>());
        Wire(new GameObject("Viewport").AddComponent<TCS_Viewport>());
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000));

        var car = new GameObject("PlayerCar");
        car.transform.position = new Vector3(0, 2, 0);
        car.AddComponent<Rigidbody>();
        Child(car, "Wheel", new Vector3(0, -0.4f, 1)).AddComponent<WheelCollider>();
        Child(car, "Projector", new Vector3(0, 2, 0)).AddComponent<TCS_ProjectorRotation>();
        // Added last, so the rigidbody, wheel and projector already exist when its Awake runs.
        car.AddComponent<TCS_PlayerHandler>();

        Box("TrafficCar", new Vector3(-1.5f, 1, 0), new Vector3(1, 2, 4)).layer = LayerMask.NameToLayer("TrafficCar");
        string[] pickups = { "TwentyFiveCoins", "FiftyCoins", "HundredCoins", "FiveHundredCoins", "Battery", "DeadZone", "MagicBox" };
        for (int i = 0; i < pickups.Length; i++)
        {
            // Seven pickups in a row at z 20, x from 10 to 28 in steps of 3, each tagged with its
            // name and a trigger.
            GameObject pickup = Box(pickups[i], new Vector3(10 + 3 * i, 0.5f, 20), new Vector3(1, 1, 1));
            pickup.tag = pickups[i];
            pickup.GetComponent<Collider>().isTrigger = true;
        }
    }

    static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        // Parenting comes first: SetParent keeps the world position, so localPosition set
        // afterwards is taken relative to the parent.
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = localPosition;
        return go;
    }
}
