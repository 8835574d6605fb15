// The start: a console program that does Unity's part for the game and no more. It builds each scene's objects in
// code (what the scene files hold in Unity), runs frames of 1/60 s and takes typed commands on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Instance fields of every visibility, so reflection reaches private fields as well as public
    /// ones.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Main()
    {
        Start();
        string line;
        // Runs until standard input ends, when ReadLine gives null; each line before that is one
        // command.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Start()
    {
        // Each scene name is mapped to the method that builds its objects before any scene is
        // loaded.
        Engine.Scenes["Login"] = BuildLogin;
        Engine.Scenes[GameConstants.SCENE_MAIN] = BuildMain;
        Engine.Scenes[GameConstants.SCENE_GAME] = BuildGame;
        SceneManager.LoadScene("Login");
        Engine.Frame();
    }

    // One command, then one frame (wait N: N frames); show prints the screen as that frame leaves it.
    public static void Run(string line)
    {
        // Splits into at most three words, so text typed into a field keeps its spaces: "type note
        // two words" gives type, note and "two words".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        bool show = false;
        // A blank line gives no words, so FirstOrDefault is null and nothing runs, not even a
        // frame.
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "type" when words.Length > 1:
                // Takes the first live object of that name that carries an InputField; objects of
                // the same name without one are skipped.
                InputField input = Engine.Live().Where(g => g.name == words[1]).Select(g => g.GetComponent<InputField>()).FirstOrDefault(i => i != null);
                if (input == null)
                {
                    Console.WriteLine("No input field " + words[1]);
                }
                else
                {
                    // "type NAME" with no text empties the field.
                    input.text = words.Length > 2 ? words[2] : "";
                }
                break;
            case "click" when words.Length > 1:
                Click(words[1], words.Length > 2 ? words[2] : null);
                break;
            // A failed parse still sets frames to 0 before the guard fails, so "wait x" reaches
            // default, which puts frames back to 1. "wait 0" or a negative count runs no frame.
            case "wait" when words.Length == 2 && int.TryParse(words[1], out frames):
                break;
            case "show":
                show = true;
                break;
            default:
                Console.WriteLine("Commands: type NAME TEXT | click Type.Method [ARG] | wait N | show");
                frames = 1;
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        if (show)
        {
            Show();
        }
    }

    // What a button's tap does: calls that public method on the scene's active component of that type.
    private static void Click(string target, string arg)
    {
        // The target is Type.Method: the type is looked up by full name in the assembly that holds
        // GameManager, and the method by the last dotted part.
        string[] parts = target.Split('.');
        Type type = typeof(GameManager).Assembly.GetType(parts[0]);
        MethodInfo method = type?.GetMethod(parts[parts.Length - 1]);
        MonoBehaviour behaviour = type == null ? null : (MonoBehaviour)UnityEngine.Object.FindObjectOfType(type);
        // Only a two-part target with a found public method and an instance from FindObjectOfType
        // goes on; "A.B.C" may find a type and a method but is still refused.
        if (parts.Length != 2 || method == null || behaviour == null)
        {
            Console.WriteLine("Nothing to click: " + target);
            return;
        }
        // A whole-number argument is passed as an int, any other text as a string, and no argument
        // as null.
        Engine.Call(behaviour, method, int.TryParse(arg, out int number) ? number : (object)arg);
    }

    private static void Show()
    {
        // Each live object can print several lines, one for each kind of component or tag it has.
        Console.WriteLine("== " + Engine.Scene);
        foreach (GameObject obj in Engine.Live())
        {
            string name = obj.name + ": ";
            if (obj.GetComponent<Text>() is Text text)
            {
                Console.WriteLine(name + text.text);
            }
            if (obj.GetComponent<InputField>() is InputField input)
            {
                Console.WriteLine(name + "[" + input.text + "]");
            }
            if (obj.GetComponent<Slider>() is Slider slider)
            {
                Console.WriteLine(name + slider.value);
            }
            if (obj.GetComponent<Button>() is Button button)
            {
                Console.WriteLine(name + (button.interactable ? "button" : "button (not interactable)"));
            }
            // Only objects with these four tags print their world position.
            if (obj.tag is "Player" or "Base" or "Coin" or "Enemy")
            {
                Console.WriteLine(name + obj.transform.position);
            }
            if (obj.GetComponent<TrackerManager>() is TrackerManager tracker)
            {
                // Prints the angle to one decimal, then whether the arrow child is active.
                Console.WriteLine(name + tracker.angle.ToString("F1") + (tracker.tracker.activeSelf ? " shown" : " hidden"));
            }
            if (obj.GetComponent<UIManager>() is UIManager ui)
            {
                // Every gauge_ list holds ten objects, as BuildMain makes them, so the count of
                // active ones reads as a fill out of 10.
                foreach (FieldInfo gauge in typeof(UIManager).GetFields(Fields).Where(f => f.Name.StartsWith("gauge_")))
                {
                    Console.WriteLine(gauge.Name + ": " + ((List<GameObject>)gauge.GetValue(ui)).Count(g => g.activeSelf) + "/10");
                }
            }
        }
    }

    private static void BuildLogin()
    {
        LoginManager login = Make("LoginManager").AddComponent<LoginManager>();
        // menus is read before any Wire call, so the list must already exist on the LoginManager.
        // Its order makes index 0 the login menu and 1 the register menu.
        List<GameObject> menus = (List<GameObject>)Get(login, "menus");
        menus.Add(Make("LoginMenu", login.transform));
        menus.Add(Make("RegisterMenu", login.transform));
        menus[1].SetActive(false);
        // The prefixed calls come first, so login and register fields are made under their own
        // menu. The last call, with no prefix, puts every field still empty under the manager.
        Wire(login, menus[0], "login");
        Wire(login, menus[1], "register");
        Wire(login);
    }

    private static void BuildMain()
    {
        UIManager ui = Make("UIManager").AddComponent<UIManager>();
        GameObject floatingTextParent = Make("floatingTextParent", ui.transform);
        Set(ui, "floatingTextParent", floatingTextParent);
        // These three are prefabs, not live objects; the priceDOWN prefab is later handed to
        // PriceManager too, so both refer to one object.
        foreach (string field in new[] { "sellCoinText", "getMoneyText", "priceDOWN" })
        {
            Set(ui, field, TextPrefab(field));
        }
        foreach (string gauge in new[] { "gauge_Speed", "gauge_Cooler", "gauge_OverClock", "gauge_HeatSpeed" })
        {
            // Ten objects for each gauge, all named after the gauge's field.
            Set(ui, gauge, Enumerable.Range(0, 10).Select(i => Make(gauge, ui.transform)).ToList());
        }
        GameObject loadingPanel = Make("loadingPanel", ui.transform);
        // Hidden at start; its progress-prefixed UI fields are made under it before the general
        // Wire.
        loadingPanel.SetActive(false);
        Set(ui, "loadingPanel", loadingPanel);
        Wire(ui, loadingPanel, "progress");
        Wire(ui);

        // marketPrice exists only after Wire(ui) has made it. Get ignores case, so the field's
        // capitalisation may differ from this name.
        Text marketPrice = (Text)Get(ui, "marketPrice");
        // PriceManager sits on the same object as the market price text.
        PriceManager priceManager = marketPrice.gameObject.AddComponent<PriceManager>();
        priceManager.MAX = 1000;
        Set(priceManager, "marketPrice", marketPrice);
        Set(priceManager, "priceUP", TextPrefab("priceUP"));
        Set(priceManager, "priceDOWN", Get(ui, "priceDOWN"));
        Set(priceManager, "floatingTextParent", floatingTextParent);

        // The tuning panel: each value's label is the text component of its input field.
        SettingManager settings = Make("SettingManager").AddComponent<SettingManager>();
        Wire(settings);
        // Each Text field of SettingManager needs an InputField field named in_ plus its name.
        // Without one, GetField gives null and this loop throws.
        foreach (FieldInfo label in typeof(SettingManager).GetFields(Fields).Where(f => f.FieldType == typeof(Text)))
        {
            InputField input = (InputField)Get(settings, "in_" + label.Name);
            input.textComponent = (Text)label.GetValue(settings);
            // Moved under its input field, since Wire first made it under the manager.
            input.textComponent.transform.parent = input.transform;
        }
    }

    private static void BuildGame()
    {
        // A radius of 0.3 adds a CircleCollider2D, and the Player tag makes Show print its
        // position.
        GameObject player = Make("Player", null, "Player", 0.3f);
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        PlayerScript playerScript = player.AddComponent<PlayerScript>();
        GameObject carriedCoin = Make("coin", player.transform);
        carriedCoin.SetActive(false);
        GameObject death = Make("pt_Death");
        death.AddComponent<ParticleSystem>();
        death.SetActive(false);
        Set(playerScript, "coin", carriedCoin);
        Set(playerScript, "pt_Death", death);

        PlayerManager playerManager = Make("PlayerManager").AddComponent<PlayerManager>();
        playerManager.player = player.transform;
        playerManager.player_rb = body;

        // The base is a tagged collider of radius 1 with no script.
        Make("Base", null, "Base", 1f);

        MapCreator map = Make("MapCreator").AddComponent<MapCreator>();
        // The block template is tagged OutLine and becomes MapCreator's block prefab; its
        // blockParent is MapCreator's own transform.
        GameObject block = Make("block", null, "OutLine", 0.4f);
        block.AddComponent<MapSctipt>();
        Set(map, "block", Prefab(block));
        Set(map, "blockParent", map.transform);
        map.map_Radian = 10;
        map.map_Gap = 10;

        SpawnManager spawn = Make("SpawnManager").AddComponent<SpawnManager>();
        Wire(spawn);
        spawn.player = player;
        spawn.spawnerTarget_Coin = Make("spawnerTarget_Coin");
        spawn.spawner_Coin = Make("spawner_Coin");
        spawn.spawner_Enemy = Make("spawner_Enemy");
        // The enemy tracker spawner is a child of the player.
        spawn.spawner_Enemy_Tracker = Make("spawner_Enemy_Tracker", player.transform);
        spawn.coin = Prefab(Make("coin", null, "Coin", 0.3f));
        GameObject enemy = Make("enemy", null, "Enemy", 0.3f);
        enemy.AddComponent<Rigidbody2D>();
        spawn.enemy = Prefab(enemy);
        // The enemy tracker prefab has no parent, while the Base and Coin trackers below are live
        // children of the player with ranges 3 and 2.
        spawn.enemy_Tracker = Prefab(Tracker("Enemy", null, 2f));
        GameObject enemyDeath = Make("pt_EnemyDeath");
        enemyDeath.AddComponent<ParticleSystem>();
        Set(spawn, "pt_EnemyDeath", Prefab(enemyDeath));
        Set(spawn, "coinsParent", Make("coinsParent").transform);
        Set(spawn, "enemiesParent", Make("enemiesParent").transform);
        spawn.coin_Range = 6;
        spawn.enemy_Range = 4;

        Tracker("Base", player.transform, 3f);
        Tracker("Coin", player.transform, 2f);

        Wire(Make("OverClockManager").AddComponent<OverClockManager>());
        Wire(Make("ScoreManager").AddComponent<ScoreManager>());
        PauseScript pause = Make("PauseScript").AddComponent<PauseScript>();
        GameObject pnlPause = Make("pnlPause", pause.transform);
        pnlPause.SetActive(false);
        Set(pause, "pnlPause", pnlPause);
        Make("GameManager").AddComponent<GameManager>();
    }

    /// <summary>
    /// Builds an object named after the target plus Tracker, holding a TrackerManager for that tag
    /// and range, with a child arrow whose active state Show reports as shown or hidden.
    /// </summary>
    private static GameObject Tracker(string target, Transform parent, float range)
    {
        TrackerManager tracker = Make(target + "Tracker", parent).AddComponent<TrackerManager>();
        tracker.target = target;
        tracker.range = range;
        tracker.tracker = Make("arrow", tracker.transform);
        return tracker.gameObject;
    }

    /// <summary>
    /// The tag defaults to Untagged; a radius above 0 adds a CircleCollider2D of that radius, and 0
    /// adds none.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, string tag = "Untagged", float radius = 0)
    {
        GameObject obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent;
        if (radius > 0)
        {
            obj.AddComponent<CircleCollider2D>().radius = radius;
        }
        return obj;
    }

    /// <summary>
    /// Registers the template with the engine as a prefab and hands back the same object.
    /// </summary>
    private static GameObject Prefab(GameObject template)
    {
        Engine.MakePrefab(template);
        return template;
    }

    private static GameObject TextPrefab(string name)
    {
        GameObject template = Make(name);
        template.AddComponent<Text>();
        return Prefab(template);
    }

    // As the scene would: empty UI fields get objects named after them (under parent), empty lists are made.
    private static void Wire(MonoBehaviour owner, GameObject parent = null, string prefix = "")
    {
        // A prefix of "" matches every field. Fields already set are kept, value-type fields never
        // read as null, and only UnityEngine.UI types and List<GameObject> are filled. GetFields
        // reaches public inherited fields but not private fields of base classes.
        foreach (FieldInfo field in owner.GetType().GetFields(Fields).Where(f => f.Name.StartsWith(prefix) && f.GetValue(owner) == null))
        {
            if (field.FieldType.Namespace == "UnityEngine.UI")
            {
                // Makes a new child named after the field, under parent or, without one, under the
                // owner, carrying a fresh component of the field's type.
                field.SetValue(owner, Make(field.Name, (parent ?? owner.gameObject).transform).AddComponent(field.FieldType));
            }
            else if (field.FieldType == typeof(List<GameObject>))
            {
                field.SetValue(owner, new List<GameObject>());
            }
        }
    }

    /// <summary>
    /// Case-insensitive lookup; an unknown name gives a null FieldInfo, so GetValue then throws.
    /// </summary>
    private static object Get(object target, string field) => target.GetType().GetField(field, Fields | BindingFlags.IgnoreCase).GetValue(target);

    /// <summary>
    /// Exact-case lookup, unlike Get.
    /// </summary>
    private static void Set(object target, string field, object value) => target.GetType().GetField(field, Fields).SetValue(target, value);
}
