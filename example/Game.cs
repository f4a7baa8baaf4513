// The Unity player's part: builds the scene "flappybird" in code, as a designer would, and runs it in
// frames of 0.02 s on commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Seconds per frame: 50 frames make one second of play.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// Set by Build on each scene build; Do compares gm before and after its frames to notice a
    /// reload.
    /// </summary>
    public static GameManager gm;
    public static FishControl fish;
    public static BackgroundControl[] tiles;
    public static EF_WaterWaveContrl wave;
    /// <summary>
    /// Kept here so the callAndroid command can click it.
    /// </summary>
    static Button debugBtn;

    /// <summary>
    /// The loop ends at the end of input or once callFinish() has been recorded, checked before
    /// each read.
    /// </summary>
    public static void Main()
    {
        Load();
        Console.WriteLine(Screen());
        for (string line; !AndroidJavaObject.calls.Contains("callFinish()") && (line = Console.ReadLine()) != null;)
        {
            Do(line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// The first frame builds the scene, since Player.Frame loads a pending scene first, and starts
    /// its scripts.
    /// </summary>
    public static void Load()
    {
        AndroidJavaObject.calls.Clear();
        Player.scenes["flappybird"] = Build;
        SceneManager.LoadScene("flappybird");
        Player.Frame(Step);
    }

    /// <summary>
    /// Only the first space splits command from argument. "wait 100" runs 100 frames, 2 seconds;
    /// other words run one frame, unknown ones a plain frame. A click counts as a tap over UI but
    /// fires only on an active, enabled button.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', 2);
        GameManager before = gm;
        Button click = words[0] switch
        {
            "start" => gm.startBtn, "goon" => gm.goOnBtn, "end" => gm.endBtn, "back" => gm.backBtn, "callAndroid" => debugBtn, _ => null,
        };
        if (words[0] == "callUnity") gm.callUnity(words[1]);
        for (int i = words[0] == "wait" ? int.Parse(words[1]) : 1; i > 0; i--) Player.Frame(Step, words[0] == "tap", words[0] == "esc", click);
        // A reloaded scene is shown after its first frame.
        if (gm != before) Player.Frame(Step);
    }

    /// <summary>
    /// The Box prefab is not in Player.objects, so only clones are listed, oldest first.
    /// </summary>
    public static GameObject[] Boxes() => Player.objects.Where(o => o.GetComponent<BoxControl>() != null).ToArray();

    /// <summary>
    /// Null until a gate clone exists.
    /// </summary>
    public static GameObject Gate() => Player.objects.FirstOrDefault(o => o.CompareTag("FinishItem"));

    /// <summary>
    /// Invariant culture keeps the decimal point fixed; a tilt read as 340 degrees shows as -20.0.
    /// Only active, enabled buttons are listed, goOn with its label.
    /// </summary>
    public static string Screen()
    {
        static string F(float value, string format = "0.00") => value.ToString(format, CultureInfo.InvariantCulture);
        var buttons = new[] { (gm.startBtn, "start"), (gm.goOnBtn, "goOn " + gm.goOnBtn.transform.Find("Text").GetComponent<Text>().text), (gm.endBtn, "end"), (gm.backBtn, "back") };
        float angle = fish.transform.eulerAngles.z;
        GameObject gate = Gate();
        return string.Join(" | ", gm.gameState,
            "dialog: " + (gm.dialog.IsActive() ? gm.contentText.text : "-"),
            "buttons: " + string.Join(", ", buttons.Where(b => b.Item1.isActiveAndEnabled).Select(b => b.Item2)),
            "fish: y=" + F(fish.transform.position.y) + " angle=" + F(angle > 180 ? angle - 360 : angle, "0.0"),
            "boxes: " + string.Join(", ", Boxes().Select(b => F(b.transform.position.x) + "," + F(b.transform.position.y)).DefaultIfEmpty("-")),
            "gate: " + (gate == null ? "-" : F(gate.transform.position.x)),
            "bg: " + string.Join(", ", tiles.Select(t => F(t.transform.position.x) + " " + t.GetComponent<SpriteRenderer>().sprite.name)),
            "wave: " + wave.GetComponent<MeshRenderer>().material.mainTexture.name,
            "test: " + gm.testText.text);
    }

    // The view spans x from -9 to 9 and y from -5 to 5; all moves left at speed -2.
    static void Build()
    {
        // Build runs during Player's scene load, before any Start, so the scripts find these
        // references already set.
        gm = Make("GameManager").AddComponent<GameManager>();
        GameObject dialog = Make("Dialog");
        gm.dialog = dialog.AddComponent<Image>();
        gm.contentText = Make("ContentText", dialog).AddComponent<Text>();
        gm.startBtn = MakeButton("StartBtn", dialog, gm.GameStart);
        gm.goOnBtn = MakeButton("GoOnBtn", dialog, gm.GoOn);
        gm.endBtn = MakeButton("EndBtn", dialog, gm.Finish);
        // Without a parent these two stay shown while the dialog is hidden.
        gm.backBtn = MakeButton("BackBtn", null, gm.Back);
        debugBtn = MakeButton("DebugBtn", null, gm.callAndroid);
        gm.testText = Make("TestText").AddComponent<Text>();

        // Obstacles, 4 high, 3 to 4 above or below the middle, leave a lane 2 wide around it.
        GameObject box = Collide(Player.Prefab("Box"), 1, 4);
        BoxControl boxControl = box.AddComponent<BoxControl>();
        boxControl.speed = -2;
        boxControl.x_limit = -12;
        gm.boxObjs = new[] { box };
        // Boxes appear at x 12, past the view's right edge at 9.
        gm.boxPos_x = 12;
        gm.minPox_y = 3;
        gm.maxPox_y = 4;

        // 10 high, the full view height, so the fish cannot pass beside it.
        GameObject gate = Collide(Player.Prefab("FinishItem"), 1, 10);
        gate.tag = "FinishItem";
        Sprite[] bgs = { new Sprite { name = "bg1" }, new Sprite { name = "bg2" } };
        // Two tiles 20 wide at x 0 and 20 join edge to edge.
        tiles = new[] { 0f, 20f }.Select(x =>
        {
            BackgroundControl background = Make("Background", null, x).AddComponent<BackgroundControl>();
            background.gameObject.AddComponent<SpriteRenderer>();
            background.speed = -2;
            background.bg_width = 20;
            background.bgs = bgs;
            background.finishObj = gate;
            return background;
        }).ToArray();

        // The fish sits at x -4 with a collider 1 by 0.6.
        fish = Collide(Make("Fish", null, -4), 1, 0.6f).AddComponent<FishControl>();
        fish.gameObject.AddComponent<Rigidbody2D>();
        fish.fly = fish.gameObject.AddComponent<AudioSource>();
        // Edges 1 high at ±5.5 have inner faces at ±5, the view's rims; only the top one is
        // tagged.
        Collide(Make("TopEdge", null, 0, 5.5f), 40, 1).tag = "TopEdge";
        Collide(Make("BottomEdge", null, 0, -5.5f), 40, 1);

        wave = Make("WaterWave").AddComponent<EF_WaterWaveContrl>();
        wave.gameObject.AddComponent<MeshRenderer>();
        wave.textures = new[] { "wave1", "wave2", "wave3" }.Select(name => new Texture { name = name }).ToArray();
    }

    /// <summary>
    /// Parent is set first, so x and y are world coordinates turned into local ones.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.transform.position = new Vector3(x, y, 0);
        return obj;
    }

    static GameObject Collide(GameObject obj, float width, float height)
    {
        obj.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return obj;
    }

    /// <summary>
    /// Screen reads the goOn button's Text child for its label.
    /// </summary>
    static Button MakeButton(string name, GameObject parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        button.onClick = onClick;
        Make("Text", button.gameObject).AddComponent<Text>();
        return button;
    }
}
