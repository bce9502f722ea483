// The host's part of Unity for this game: the boot scene, the Game scene, frames of 1/60 s and typed commands
// (see README). The tests start the game through Boot and Run too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EZObjectPools;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const float Frame = 1f / 60f;
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Each input line is one command until input ends; then live behaviours get OnApplicationQuit.
    /// </summary>
    static void Main()
    {
        Boot();
        for (string line; (line = Console.ReadLine()) != null;)
            Run(line);
        PlayerLoop.Quit();
    }

    // A fresh start of the player: every static of the game and the engine back to its start value, then the
    // boot scene and its first frame.
    public static void Boot()
    {
        // Every settable static field of each non-generic type in the game's assembly returns to
        // its default; constants and readonly fields stay.
        foreach (var type in typeof(GPGS).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, null);
        // The reset leaves timeScale at 0, which would make every deltaTime 0 and stall every
        // wait.
        Time.timeScale = 1f;
        SceneManager.build = BuildScene;
        // Kept across scene loads; each component is added while the object is active, so its
        // Awake runs at once, in this order.
        var boot = new GameObject("Boot");
        UnityEngine.Object.DontDestroyOnLoad(boot);
        boot.AddComponent<GPGS>();
        boot.AddComponent<DataController>();
        boot.AddComponent<ADController>();
        PlayerLoop.Frame(Frame);
    }

    // Objects are made inactive and wired, then activated as a loaded scene is: Awake sees every field set.
    static void BuildScene(string name)
    {
        Console.WriteLine("Scene: " + name);
        if (name != "Game")
            return;
        var objects = new List<GameObject>();
        // Made inactive before components are added, and listed for the final activation.
        GameObject Make(string objectName, params Type[] components)
        {
            var made = new GameObject(objectName);
            made.SetActive(false);
            foreach (var component in components)
                made.AddComponent(component);
            objects.Add(made);
            return made;
        }
        // Set before activation, because the pool's Awake copies Template PoolSize times.
        EZObjectPool Pool(string poolName, GameObject template, int size)
        {
            var pool = Make(poolName, typeof(EZObjectPool)).GetComponent<EZObjectPool>();
            pool.Template = template;
            pool.PoolSize = size;
            return pool;
        }

        // The template's colliders are off, and the pool's copies take the same enabled flags.
        var ball = Make("Ball", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(CircleCollider2D), typeof(PolygonCollider2D), typeof(Unit));
        foreach (var collider in ball.GetComponents<Collider2D>())
            collider.enabled = false;
        var balls = Make("Balls", typeof(Balls), typeof(_2D_Reflection), typeof(LineRenderer)).GetComponent<Balls>();
        balls.transform.position = new Vector3(0, -8f, 0);
        balls.gamePosition = new Vector3(0, -7f, 0);
        balls.ballPools = Pool("BallPool", ball, 150);

        var controller = Make("GameController", typeof(GameController)).GetComponent<GameController>();
        // Each public field declared by GameController that holds an engine object, except pools
        // and NonSerialized ones, gets a new object named after it: a GameObject field takes the
        // object, a RectTransform field its transform (the added RectTransform replaced the plain
        // one), any other type a new component of that type.
        foreach (var field in typeof(GameController).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            if (!field.IsDefined(typeof(NonSerializedAttribute)) && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(EZObjectPool))
            {
                var made = Make(field.Name, typeof(RectTransform));
                field.SetValue(controller, field.FieldType == typeof(GameObject) ? made : field.FieldType == typeof(RectTransform) ? made.transform : made.AddComponent(field.FieldType));
            }
        controller.objectPool = Pool("Coins", Make("Coin", typeof(Coin), typeof(Rigidbody2D), typeof(SpriteRenderer)), 30);

        var ui = Make("UI", typeof(UI)).GetComponent<UI>();
        ui.alphaImage = Make("alphaImage", typeof(RectTransform));
        // MAX_BALL crosses, cross0 to cross60.
        ui.crossImage = Enumerable.Range(0, Value.MAX_BALL).Select(i => Make("cross" + i, typeof(RectTransform))).ToArray();

        var sound = Make("SoundController", typeof(SoundController), typeof(AudioSource)).GetComponent<SoundController>();
        sound.audioSource = sound.GetComponent<AudioSource>();
        sound.gameEnd = new AudioClip { name = "gameEnd" };
        sound.gameOver = new AudioClip { name = "gameOver" };
        sound.button = new AudioClip { name = "button" };

        var hidden = new[] { "Ball", "Coin", "gameOver", "pause", "continueObject", "hold", "black", "alphaImage" };
        // Names in hidden stay inactive. OrderBy is stable and puts false before true, so
        // GameController is activated last, after the others have run Awake.
        foreach (var made in objects.Where(o => !hidden.Contains(o.name)).OrderBy(o => o == controller.gameObject))
            made.SetActive(true);
    }

    public static void Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0)
                return;
            // Frames run while over half a frame is left: wait 0.05 runs at 0.05, 0.033 and 0.017,
            // then stops near 0, so three frames.
            if (words[0] == "wait")
                for (float left = float.Parse(words[1], CultureInfo.InvariantCulture); left > Frame / 2; left -= Frame)
                    PlayerLoop.Frame(Frame);
            else if (words[0] == "scene")
                SceneManager.LoadScene(words[1]);
            else
                Call(words[0], words.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            // Invoke wraps an exception thrown by the called method, so the inner one's message is
            // shown; a missing argument word also lands here.
            Console.WriteLine($"{words[0]}: {(e.InnerException ?? e).Message}");
        }
    }

    /// <summary>
    /// The first name is a game class with a public static instance field; middle names walk
    /// properties or fields; the last is a method taking as many arguments as typed, else a member
    /// printed with no arguments or set from all of them joined by spaces.
    /// </summary>
    static void Call(string path, string[] args)
    {
        var names = path.Split('.');
        object target = typeof(GPGS).Assembly.GetType(names[0])?.GetField("instance")?.GetValue(null)
            ?? throw new ArgumentException("no class with an instance here: " + names[0]);
        for (int i = 1; i < names.Length - 1; i++)
            target = Member(target, names[i]).get();
        // Among overloads of one arity, the first found is taken.
        var method = target.GetType().GetMethods(Members).FirstOrDefault(m => m.Name == names[^1] && m.GetParameters().Length == args.Length);
        if (method != null)
        {
            var result = method.Invoke(target, method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray());
            // A returned IEnumerator runs as a coroutine on the target, which must then be a
            // MonoBehaviour; e.g. UI.GetCoinLogic -1.
            if (result is IEnumerator routine)
                ((MonoBehaviour)target).StartCoroutine(routine);
            else if (method.ReturnType != typeof(void))
                Console.WriteLine($"{path} = {result}");
            return;
        }
        var member = Member(target, names[^1]);
        if (args.Length == 0)
            Console.WriteLine($"{path} = {member.get()}");
        else if (path == "DataController.NoAds")
            throw new InvalidOperationException("NoAds belongs to a purchase");
        else
            member.set(Parse(string.Join(" ", args), member.type));
    }

    static (Type type, Func<object> get, Action<object> set) Member(object target, string name)
    {
        // A property wins over a field of the same name.
        if (target.GetType().GetProperty(name, Members) is PropertyInfo p)
            return (p.PropertyType, () => p.GetValue(target), v => p.SetValue(target, v));
        if (target.GetType().GetField(name, Members) is FieldInfo f)
            return (f.FieldType, () => f.GetValue(target), v => f.SetValue(target, v));
        throw new MissingMemberException($"{target.GetType().Name} has no {name}");
    }

    /// <summary>
    /// Vector3 is typed x,y,z, e.g. 0,-7,0; a GameObject by the name of an active object; an enum
    /// by member name; anything else through Convert.ChangeType with invariant culture.
    /// </summary>
    static object Parse(string text, Type type)
    {
        if (type == typeof(Vector3))
        {
            var n = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n[1], n[2]);
        }
        if (type == typeof(GameObject))
            return GameObject.Find(text) ?? throw new ArgumentException("no object " + text);
        if (type.IsEnum)
            return System.Enum.Parse(type, text);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
