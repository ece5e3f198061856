// The Unity editor's and player's part, on the stand-in in stubs/: the two scenes as the editor would hold them,
// built in code, the frames, and the player's clicks and keys as typed lines, with the screen shown as text.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Drives the cabin game from the console. It registers two scene builders and loads the title
/// scene, then for each typed line it presses a key or invokes a numbered click, runs a fixed batch
/// of frames and prints the screen as text. The static fields title, game, window, stats and
/// interactives are set by whichever builder ran last, and Screen and Clickables branch on them.
/// Open must run first, because the title builder only runs within the frames it drives.
/// </summary>
public static class Player {

    /// <summary>
    /// Each call to RunFrames hands Host.RunFrame 30 frames of 0.1, so every typed line advances 3
    /// seconds in total.
    /// </summary>
    public const float FRAME_TIME = 0.1f;
    public const int FRAMES_PER_LINE = 30; // enough for a marker to cross the whole bar

    // every name that Game.showEquipment can be given: the items found and the cabin upgrades
    private static readonly string[] PLACEHOLDERS = {
        "Knife", "Rifle", "First aid kit", "Canned food", "Fishing rod", "Tent",
        "Shovel", "Gas tanks", "Firewood", "Medicines", "Bow", "Map", "GPS", "Radio", "Seeds",
        "Hammer and nails", "Diesel generator", "Cooker",
        "Barricades", "Radio mast", "Vegetable garden", "Wood stove", "Smoking rack", "Weapon rack",
        "Travel packs", "Camouflage nets"
    };

    // what the scene now loaded holds
    public static Title title;
    public static Game game;
    public static MessageWindow window;
    public static Stats stats;
    /// <summary>
    /// Filled in the order Door, Kid, Mom, so in the cabin with no message open these are numbered
    /// 1, 2 and 3.
    /// </summary>
    public static List<Interactive> interactives;

    public static void Main() {
        Open();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Type(line));
    }

    public static void Open() {
        Host.AddScene(0, BuildTitle);
        Host.AddScene(1, BuildCabin);
        // LoadScene only records index 0 in Host.sceneToLoad, so title is still null until
        // RunFrames lets the registered builder run.
        SceneManager.LoadScene(0);
        RunFrames();
    }

    // a number clicks what bears it; f3, space and return press that key for one frame
    public static string Type(string line) {
        int number;
        switch (line.Trim().ToLowerInvariant()) {
        case "f3": Host.PressKey(KeyCode.F3); break;
        case "space": Host.PressKey(KeyCode.Space); break;
        case "return": Host.PressKey(KeyCode.Return); break;
        default:
            List<KeyValuePair<string, Action>> clickables = Clickables();
            // Numbers are 1-based indexes into the list built just now. A line that is not a
            // number, or is out of range, clicks nothing, but the frames below still run. For
            // example, "2" in the cabin with no message open calls the Kid's OnClicked.
            if (int.TryParse(line, out number) && number >= 1 && number <= clickables.Count)
                clickables[number - 1].Value();
            break;
        }
        // Runs on every line, recognised or not, so time always moves on before the screen is
        // read.
        RunFrames();
        return Screen();
    }

    public static string Screen() {
        List<string> lines = new List<string>();
        if (game != null) {
            if (game.m_EndScreen.gameObject.activeSelf)
                lines.Add("[The end]");
            lines.Add("Cabin: " + String.Join(", ", ActiveChildren(game.m_UpgradesContainer).ConvertAll(x => x.name)));
            lines.Add("Markers: indoor-outdoor " + stats.m_MarkerInOut.anchoredPosition.x + ", passive-active " + stats.m_MarkerPassAct.anchoredPosition.x);
            if (game.m_DebugField.gameObject.activeSelf)
                lines.Add("Debug: " + game.m_DebugField.text);
            lines.Add("Sounds played: click " + game.m_AudioClick.timesPlayed + ", wood " + game.m_AudioWood.timesPlayed);
            // The message text is shown only while the window is visible and its text object is
            // active, the same condition under which its options become the clickables.
            if (window.isVisible && window.m_Text.gameObject.activeSelf)
                lines.Add(window.m_Text.text);
        }
        List<KeyValuePair<string, Action>> clickables = Clickables();
        for (int i = 0; i < clickables.Count; i++)
            lines.Add((i + 1) + ". " + clickables[i].Key);
        return String.Join("\n", lines) + "\n";
    }

    private static List<KeyValuePair<string, Action>> Clickables() {
        List<KeyValuePair<string, Action>> clickables = new List<KeyValuePair<string, Action>>();
        // The branches are exclusive. The title scene offers only Start. A visible message offers
        // its active option rows in sibling order. Otherwise the cabin objects are offered, but
        // only while the click blocker is inactive; if it is active, the list is empty and no
        // number does anything.
        if (title != null)
            clickables.Add(new KeyValuePair<string, Action>("Start", title.OnStartClicked));
        else if (window.isVisible)
            foreach (Transform child in ActiveChildren(window.m_OptionTemplate.transform.parent)) {
                MessageOption option = child.GetComponent<MessageOption>();
                clickables.Add(new KeyValuePair<string, Action>(option.m_Text.text, option.OnClicked));
            }
        else if (!window.m_ClickBlocker.activeSelf)
            foreach (Interactive interactive in interactives)
                clickables.Add(new KeyValuePair<string, Action>(interactive.name, interactive.OnClicked));
        return clickables;
    }

    /// <summary>
    /// Tests each child's own activeSelf only, so a child counts even if its parent is inactive.
    /// </summary>
    private static List<Transform> ActiveChildren(Transform parent) {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
            if (parent.GetChild(i).gameObject.activeSelf)
                children.Add(parent.GetChild(i));
        return children;
    }

    private static void RunFrames() {
        for (int i = 0; i < FRAMES_PER_LINE; i++)
            Host.RunFrame(FRAME_TIME);
    }

    // ------------------------------------------------------------
    // the scenes

    private static void BuildTitle() {
        // Clearing game and setting title switches Screen and Clickables to the title branch;
        // window, stats and interactives keep their cabin values.
        game = null;
        title = new GameObject("Title").AddComponent<Title>();
    }

    private static void BuildCabin() {
        // Clearing title is what makes Clickables fall through to the message and cabin branches.
        title = null;
        Transform canvas = new GameObject("Canvas").transform;

        game = Child(canvas, "Game").AddComponent<Game>();
        game.m_Database = Child(canvas, "Database").AddComponent<Database>();
        // Reads Data/Activities.csv beside the executable on every cabin build; File.ReadAllText
        // throws if the file is absent, and the scene is left half built.
        game.m_Database.m_Data = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Activities.csv")));

        game.m_UpgradesContainer = Child(canvas, "Upgrades").GetComponent<RectTransform>();
        // Each name starts inactive, so the "Cabin:" line is empty until one of these children is
        // activated.
        foreach (string name in PLACEHOLDERS)
            Child(game.m_UpgradesContainer, name).SetActive(false);

        interactives = new List<Interactive>();
        foreach (Interactive.Category category in new Interactive.Category[] { Interactive.Category.Door, Interactive.Category.Kid, Interactive.Category.Mom }) {
            Interactive interactive = Child(canvas, category.ToString()).AddComponent<Interactive>();
            interactive.category = category;
            interactives.Add(interactive);
        }

        stats = Child(canvas, "Stats").AddComponent<Stats>();
        stats.m_MarkerInOut = Marker(stats.transform, "Indoor-outdoor");
        stats.m_MarkerPassAct = Marker(stats.transform, "Passive-active");
        game.m_Stats = stats;

        game.m_AudioClick = Child(canvas, "Click").AddComponent<AudioSource>();
        game.m_AudioWood = Child(canvas, "Wood").AddComponent<AudioSource>();
        game.m_DebugField = Child(canvas, "Debug").AddComponent<TMP_Text>();
        game.m_EndScreen = Child(canvas, "End screen").GetComponent<RectTransform>();
        game.m_EndScreen.gameObject.SetActive(false);

        GameObject clickBlocker = Child(canvas, "Click blocker");
        window = Child(canvas, "Message").AddComponent<MessageWindow>();
        window.gameObject.AddComponent<Image>();
        window.m_ClickBlocker = clickBlocker;
        window.m_Text = Child(window.transform, "Text").AddComponent<TMP_Text>();
        // The template is created under "Options", the parent whose active children Clickables
        // lists as the message's choices.
        window.m_OptionTemplate = Child(Child(window.transform, "Options").transform, "Option").AddComponent<MessageOption>();
        window.m_OptionTemplate.m_Text = Child(window.m_OptionTemplate.transform, "Label").AddComponent<TMP_Text>();
        game.m_Message = window;
    }

    private static GameObject Child(Transform parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    /// <summary>
    /// Screen prints the anchoredPosition.x of the RectTransform returned here for each of the two
    /// bars.
    /// </summary>
    private static RectTransform Marker(Transform parent, string name) {
        GameObject marker = Child(parent, name);
        marker.AddComponent<Animation>();
        return marker.GetComponent<RectTransform>();
    }
}
