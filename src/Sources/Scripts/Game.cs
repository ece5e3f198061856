/*
 * Runs one round of the game as a state machine polled from Update: an intro that pages through
 * queued lines, a play phase, and a death phase that reloads a scene. Clicks on scene objects are
 * answered through the one shared MessageWindow, whose options carry a string key and a callback,
 * so menus chain from OnInteractiveClicked through OptionsGeneric or OptionsSearch to leaf
 * actions. Leaf actions for learning, upgrades, searches and leaving change the HouseState and
 * call passTime to spend minutes. Phase changes wait until the message buffer is empty and the
 * window has been closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;

public class Game : MonoBehaviour {

    public enum State { INTRO, PLAY, DEAD, OUTSIDE };
    /// <summary>
    /// Assigned in Awake; Interactive and MessageOption reach the game through it, and a scene
    /// reload replaces it when the new object wakes.
    /// </summary>
    public static Game instance = null;
    public string kidName { get; set; }

    public MessageWindow m_Message;
    public TMP_Text m_Tooltip;
    public Transform m_HouseContainer;
    public Database m_Database;
    public TMP_Text m_DebugField;
    public RectTransform m_UpgradesContainer;
    public Stats m_Stats;
    public AudioSource m_AudioClick;
    public AudioSource m_AudioWood;
    public RectTransform m_EndScreen;

    /// <summary>
    /// Static, so it keeps its value across the scene reload in the DEAD phase; once set, later
    /// rounds get the one-line intro.
    /// </summary>
    public static bool SEEN_INTRO  = false;
    private HouseState m_House;
    private List<Interactive> m_Interactives;

    private State m_State;
    private List<string> m_MessageBuffer;
    /// <summary>
    /// Minutes of teaching the kid can take before she tires; OnActivityLearnt shows how the buffer
    /// drains.
    /// </summary>
    private int m_LearnBufferSize = 12;

    // remaining inventory
    private List<string>[] m_ItemsSearchable;
    /// <summary>
    /// Reminder text last shown; UpdateState opens a new reminder whenever getTimeLeftline returns
    /// different text.
    /// </summary>
    private string m_LastTimeLeftLine;

    /// <summary>
    /// Static pool of strategic goals shared across restarts: each new round removes the one it
    /// draws, so rounds get distinct goals until all four are used.
    /// </summary>
    private static List<Activity.Usage> GOOD_USAGES;
    public static bool DEBUG = false;

    // WHEN BUFFER IS DEPLETED, KID LEARNS LESS
    private int m_LearnBuffer = 0;

    private void Awake() {
        instance = this;
        kidName = "Jolie";
        m_House = gameObject.AddComponent<HouseState>();
        m_MessageBuffer = new List<string>();
        m_DebugField.gameObject.SetActive(false);

        LearnBufferReset();
    }

    /// <summary>
    /// Refills the tiredness buffer. It is called on entering PLAY, on every search choice and on
    /// every upgrade, while OnActivityLearnt alone drains it, so the kid recovers whenever the
    /// mother does something else.
    /// </summary>
    private void LearnBufferReset() {
        m_LearnBuffer = m_LearnBufferSize;
        Debug.Log("LRN RESET: " + m_LearnBuffer);
    }

    // Use this for initialization
    void Start() {
        // Four search pools: pool 0 holds the name of every database activity in the Item
        // category, pools 1 to 3 are fixed lists in random order. A name can sit in several pools
        // (Seeds, Shovel), and finding it removes it from all four.
        m_ItemsSearchable = new List<string>[] {
        m_Database.activities.FindAll(x => x.category == Activity.Category.Item).ConvertAll(x => x.name),
        Utils.shuffle(
            new List<string>{"Shovel", "Gas tanks", "Firewood", "Medicines", "Bow"}
        ),
        Utils.shuffle(
            new List<string>{"Map", "GPS", "Radio", "Seeds"}
        ),
        Utils.shuffle(
            new List<string>{"Hammer and nails", "Diesel generator", "Cooker", "Seeds", "Shovel"}
        )};

        m_Message.Hide();
        SwitchState(State.INTRO);
        // Zero minutes pass, but the call shuffles the pools and fills the debug field before play
        // begins.
        passTime(0);
    }

    void Update() {

        if (Input.GetKeyDown(KeyCode.F3)) {
            DEBUG = !DEBUG;
            m_DebugField.gameObject.SetActive(DEBUG);
        }

        // ---------------------------------------------------
        // update the stats bar
        Vector2 balance = m_House.GetStatsBalance();
        // x feeds the in/out marker and y the passive/active marker, matching the parameter names
        // of Stats.SetStats.
        m_Stats.SetStats(balance.x, balance.y);

        UpdateState();
    }

    public void playClickAudio() { m_AudioClick.Play(); }
    public void playClickDoor() { m_AudioWood.Play(); }

    // ---------------------------------------------------------
    private void SwitchState(State state) {

        Debug.Log("GAME: "+state);
        m_State = state;

        switch(state) {

        case State.INTRO:
            // Refills only when the pool is empty: with four usages, four rounds in a row draw
            // different goals and the fifth starts a fresh shuffle.
            if (GOOD_USAGES == null || GOOD_USAGES.Count == 0) {
                GOOD_USAGES = new List<Activity.Usage> {
                    Activity.Usage.Active, Activity.Usage.Passive, 
                        Activity.Usage.Indoor, Activity.Usage.Outdoor };
                GOOD_USAGES = Utils.shuffle(GOOD_USAGES);
            }

            // for each new game, setup a new "strategic goal"
            Activity.Usage goodUsage = Utils.randomItem(GOOD_USAGES);
            GOOD_USAGES.Remove(goodUsage);
            m_House.SetGoodUsage(goodUsage);

            m_MessageBuffer.Clear();

            if(SEEN_INTRO)
                // shortened intro on restarts
                m_MessageBuffer.AddRange(new List<string>{
                    "I need to prepare " + kidName + " for when I'm gone.\n" +
                        "<color=orange>"+m_House.getBadStrategyLine()+"</color>"
                });
            else
                m_MessageBuffer.AddRange(new List<string>{
                    "We have been running for days since the infection broke out.",
                    "This abandoned cabin should keep us safe for some time.",
                    "But my wound is getting worse and I fear the worst.",
                    "I need to prepare " + kidName + " for when I'm gone.\n" +
                        "<color=orange>"+m_House.getBadStrategyLine()+"</color>"
                });

            // Set after the lines are queued so the very first round still gets the full intro.
            SEEN_INTRO = true;
            ShowNextMessage();
            break;

        case State.PLAY:

            LearnBufferReset();

            break;

        case State.DEAD:

            m_EndScreen.gameObject.SetActive(true);
            // The window's background image is disabled so the death lines appear over the end
            // screen.
            m_Message.GetComponent<Image>().enabled = false;

            m_MessageBuffer.Clear();
            m_MessageBuffer.AddRange(new List<string> {
                "Suddenly I blacked out and dropped to the ground.",
                m_House.GetSurvivalStatus()
            });
            ShowNextMessage();
            break;
        }
    }

    // --------------------------------------------------
    private void UpdateState() {
        switch (m_State) {

        case State.INTRO:
            // Leaves the intro only after every queued line was shown and the last one closed.
            if (m_MessageBuffer.Count == 0 && !m_Message.isVisible)
                SwitchState(State.PLAY);
            break;

        case State.PLAY:
            // Death waits for an open window to close, so the message from showLeftToDie or a last
            // action is read first.
            if (m_House.timeLeft <= 0 && !m_Message.isVisible) 
                SwitchState(State.DEAD);

            // once in a while, the mom reminds how much time is left.
            string timeLeft = m_House.getTimeLeftline();
            // m_LastTimeLeftLine starts null, so the first PLAY frame with the window closed shows
            // a reminder unless getTimeLeftline also returns null; later reminders appear only
            // when the text changes.
            if (m_LastTimeLeftLine != timeLeft && !m_Message.isVisible) {

                m_LastTimeLeftLine = timeLeft;

                m_Message.Show(m_LastTimeLeftLine, new List<MessageWindow.Option> {
                    new MessageWindow.Option("OK", OptionsGeneric, "close")
                });
            }
            break;

        case State.DEAD:
            if (m_MessageBuffer.Count == 0 && !m_Message.isVisible)
                SceneManager.LoadScene(0); // restart
            break;
        }
    }

    public void OnInteractiveHovered(Interactive interactive, bool hovered) {
    }

    public void OnInteractiveClicked(Interactive interactive) {

        playClickAudio();

        switch (interactive.category) {

        case Interactive.Category.Door:
            showDoorActions();
            break;

        case Interactive.Category.Upgrade:
            break;

        case Interactive.Category.Kid:

            string kidStatus = m_House.getKidStatusLine();
            // Shows the tired tag when the buffer is at or below zero, the same test that makes
            // the next lesson less effective.
            m_Message.Show(kidName + (m_LearnBuffer <= 0 ? " <color=red>(she's tired)</color>" : string.Empty) + ". " + 
             m_House.getBadStrategyLine() + " " + kidStatus,
                new List<MessageWindow.Option> {
                    new MessageWindow.Option("Learn skills...", OptionsGeneric, "skill"),
                    new MessageWindow.Option("Acquire knowledge...", OptionsGeneric, "knowledge"),
                    new MessageWindow.Option("What do you know?", OptionsGeneric, "kidstatus"),
                    new MessageWindow.Option("Nothing", OptionsGeneric, "close")
                }
            );
            break;

        case Interactive.Category.Mom:
            showMomActions();
            break;
        }
    }

    // minute representation
    private void passTime(int time) {

        m_House.timeLeft -= time;
        Debug.Log("time passed " + time + " left " + m_House.timeLeft);

        // how bad is the situation of the house
        SurvivalConfig stats = m_House.GetStats();

        shuffleItems();
        m_DebugField.text= "A: "+stats.usage[0]+"    P: "+stats.usage[1]+"    I: "+stats.usage[2]+"    O: "+stats.usage[3]+"   TIME: "+m_House.timeLeft + " LRN buffer: " + m_LearnBuffer;

    }

    /// <summary>
    /// Dispatches the key of a dialog option; keys not listed here do nothing.
    /// </summary>
    private void OptionsGeneric(string key) {

        switch (key) {

        case "skill":
            showCategoryLearning("Learn skill:", Activity.Category.Skill);
            break;

        case "knowledge":
            showCategoryLearning("Acquire knowledge:", Activity.Category.Knowledge);
            break;

        case "kidstatus":
            showKidStatus();
            break;

        case "upgrades":
            showAvailableUpgrades();
            break;

        case "die":
            showLeftToDie();
            break;

        case "close":
            m_Message.Hide();
            break;
        }
    }

    /// <summary>
    /// Pops the first queued line and shows it with an OK button that calls this method again; the
    /// optional key lets it serve as the option callback. Example: with four queued lines the first
    /// call shows line one, the next three OK presses show lines two to four, and the fourth press
    /// finds the buffer empty and hides the window.
    /// </summary>
    private void ShowNextMessage(string key = null) {

        if (m_MessageBuffer.Count == 0) {
            m_Message.Hide();
            return;
        }

        string line = m_MessageBuffer[0];
        m_MessageBuffer.RemoveAt(0);

        m_Message.Show(line, new List<MessageWindow.Option> {
            new MessageWindow.Option("OK", ShowNextMessage, string.Empty)
        });
    }

    private void showCategoryLearning(string caption, Activity.Category category) {

        // Each entry shows the activity name and its time cost and passes the name to
        // OnActivityLearnt; the trailing Nothing keeps the menu from being empty.
        List<Activity> availableActivities = m_House.getAvailableActivities(category);
        List<MessageWindow.Option> options = availableActivities.ConvertAll(x =>
            new MessageWindow.Option(
                x.name + " (" + x.survival.time + ")",
                OnActivityLearnt,
                x.name
            )
        );
        options.Add(new MessageWindow.Option("Nothing", OptionsGeneric, "close"));

        m_Message.Show(caption, options);
    }

    private void showKidStatus() {

        // Only skills and knowledge count as what the kid knows; items and upgrades in m_Acquired
        // are left out.
        List<Activity> acquired = m_House.m_Acquired.FindAll(x => x.category == Activity.Category.Knowledge || x.category == Activity.Category.Skill);
        string line = "I know nothing.";
        if (acquired.Count > 0)
            line = "I know about " + String.Join(", ", acquired.ConvertAll(x => x.name).ToArray());

        m_Message.Show(line, new List<MessageWindow.Option> {
            new MessageWindow.Option("OK", OptionsGeneric, "close")
        });
    }

    private void showMomActions() {

        string timeLeft = m_House.getTimeLeftline();
        string status = timeLeft + "\n\n" +
            "Our inventory: " + String.Join(", ", m_House.m_Items.ToArray()) + "\n\n" +
            "Cabin upgrades: " + String.Join(", ", m_House.m_Acquired.FindAll(x => x.category == Activity.Category.Upgrade).ConvertAll(x => x.name).ToArray()) + "\n";

        m_Message.Show(status, new List<MessageWindow.Option> {
            new MessageWindow.Option("Make upgrades...", OptionsGeneric, "upgrades"),
            new MessageWindow.Option("OK", OptionsGeneric, "close")
        });
    }

    private void showDoorActions() {

        List<MessageWindow.Option> options = new List<MessageWindow.Option> {
            new MessageWindow.Option("Search for...", OptionsSearch, "for"),
            new MessageWindow.Option("Search randomly (2)", OptionsSearch, "random")
        };

        // Leaving to die is offered only when fewer than 25 minutes remain.
        if (m_House.timeLeft < 25)
            options.Add(new MessageWindow.Option("Leave to die alone...", OptionsGeneric, "die"));

        options.Add(new MessageWindow.Option("Nothing", OptionsGeneric, "close"));

        // A null text hides the window's text field, leaving just the buttons.
        m_Message.Show(null, options);
    }

    private void showAvailableUpgrades() {

        List<Activity> activities = m_House.getAvailableActivities(Activity.Category.Upgrade);
        List<MessageWindow.Option> options = activities.ConvertAll(x =>
            new MessageWindow.Option(
                x.name + " (" + x.survival.time + ")",
                OnUpgradeDone,
                x.name
            )
        );
        options.Add(new MessageWindow.Option("Nothing", OptionsGeneric, "close"));

        m_Message.Show("Make upgrades:", options);
    }

    private void showLeftToDie() {
        instance.playClickDoor();

        // taint house
        m_House.leftToDie = true;
        // Spends all remaining time so timeLeft becomes exactly zero; UpdateState moves to DEAD
        // once this message is closed.
        passTime(m_House.timeLeft); // let the game end

        m_Message.Show(
            "I have left and went deep into the woods.\n" +
            "I didn't want " + kidName + " to see my dead body.",
            new List<MessageWindow.Option> {
                new MessageWindow.Option("OK", OptionsGeneric, "close")
            }
        );
    }

    // ----------------------------------------------
    private void OptionsSearch(string key) {

        // Any search key resets the tiredness buffer, including just opening the Search for menu.
        LearnBufferReset();

        switch (key) {

        case "for":
            // items which should be found, can be found
            List<MessageWindow.Option> grouped = new List<MessageWindow.Option>();
            // Offers the first name of each non-empty pool, so at most four items plus Nothing;
            // the item name becomes the key and lands in the default branch. Shuffling in passTime
            // changes which names lead each pool.
            for (int i = 0; i < 4; i++) {
                if (m_ItemsSearchable[i].Count > 0)
                    grouped.Add(
                        new MessageWindow.Option(
                            m_ItemsSearchable[i][0] + " (4)",
                            OptionsSearch,
                            m_ItemsSearchable[i][0]
                        )
                    );
            }
            grouped.Add(
                new MessageWindow.Option("Nothing", OptionsGeneric, "close")
            );

            m_Message.Show("Search for:", grouped);
            break;

        case "random":

            // search anything
            instance.playClickDoor();

            // Names listed in two pools appear twice here, doubling their chance of being drawn.
            List<string> searchable = new List<string>();
            searchable.AddRange(m_ItemsSearchable[0]);
            searchable.AddRange(m_ItemsSearchable[1]);
            searchable.AddRange(m_ItemsSearchable[2]);
            searchable.AddRange(m_ItemsSearchable[3]);

            if (searchable.Count > 0) {

                string item = Utils.randomItem(searchable);
                addItem(item);
                m_ItemsSearchable[0].Remove(item);
                m_ItemsSearchable[1].Remove(item);
                m_ItemsSearchable[2].Remove(item);
                m_ItemsSearchable[3].Remove(item);

                m_Message.Show(
                    "I have found " + item + ".",
                    new List<MessageWindow.Option> {
                        new MessageWindow.Option("OK", OptionsGeneric, "close")
                    }
                );

            } else {

                m_Message.Show("I couldn't find anything else.",
                    new List<MessageWindow.Option> {
                    new MessageWindow.Option("OK", OptionsGeneric, "close")
                    }
                );
            }

            // Two minutes pass even when nothing is left to find.
            passTime(2);
            break;

        default:
            // find an item
            showFoundItem(key);

            break;
        }
    }

    /// <summary>
    /// A name without a matching database activity still goes into the inventory and still reveals
    /// a matching house object.
    /// </summary>
    private void addItem(string itemName) {
        Activity activity = getActivityByName(itemName);
        if (activity != null)
            m_House.Acquire(activity);

        m_House.m_Items.Add(itemName);
        Debug.Log("GOT " + itemName);
        showEquipment(itemName); // modify in the house
    }

    /// <summary>
    /// Activates the first child of the upgrades container whose object name equals the given name;
    /// with no match nothing changes.
    /// </summary>
    private void showEquipment(string name) {
        Transform child;
        for (int i = 0; i < m_UpgradesContainer.transform.childCount; i++) {
            child = m_UpgradesContainer.transform.GetChild(i);
            if (child.name == name) {
                child.gameObject.SetActive(true);
                break;
            }
        }
    }

    private void showFoundItem(string itemName) {
        instance.playClickDoor();

        addItem(itemName);
        m_ItemsSearchable[0].Remove(itemName);
        m_ItemsSearchable[1].Remove(itemName);
        m_ItemsSearchable[2].Remove(itemName);
        m_ItemsSearchable[3].Remove(itemName);

        // A targeted search costs four minutes, matching the (4) in its label.
        passTime(4);

        m_Message.Show(
            "I have found " + itemName + ".",
            new List<MessageWindow.Option> {
                new MessageWindow.Option("OK", OptionsGeneric, "close")
            }
        );
    }

    private void shuffleItems() {
        m_ItemsSearchable[0] = Utils.shuffle(m_ItemsSearchable[0]);
        m_ItemsSearchable[1] = Utils.shuffle(m_ItemsSearchable[1]);
        m_ItemsSearchable[2] = Utils.shuffle(m_ItemsSearchable[2]);
        m_ItemsSearchable[3] = Utils.shuffle(m_ItemsSearchable[3]);
    }

    /// <summary>
    /// Returns the first database activity with this exact name, or null when none matches.
    /// </summary>
    private Activity getActivityByName(string name) {
        return m_Database.activities.Find(x => x.name == name);
    }

    /// <summary>
    /// Resets the tiredness buffer like a search does, then reveals the object, records the upgrade
    /// and spends its time cost before reporting it done.
    /// </summary>
    private void OnUpgradeDone(string name) {
        instance.playClickDoor();

        LearnBufferReset();

        // show activites again
        Activity activity = getActivityByName(name);
        int time = activity.survival.time;

        showEquipment(activity.name);

        m_House.Acquire(activity);

        passTime(time);

        m_Message.Show(name + ": DONE!",
            new List<MessageWindow.Option> {
                new MessageWindow.Option("OK", OptionsGeneric, "close")
            }
        );
    }

    /// <summary>
    /// Tiredness is judged before the cost is subtracted. Example: buffer 12 and lessons costing 5
    /// each go 12 to 7, 7 to 2 and 2 to -3 at full effect; only the fourth lesson, starting at -3,
    /// is marked less effective.
    /// </summary>
    private void OnActivityLearnt(string name) {

        Activity activity = getActivityByName(name);
        int time = activity.survival.time;

        bool lessEffective = m_LearnBuffer <= 0;
        // The flag is written on the Activity returned by getActivityByName before it is handed to
        // Acquire.
        activity.lessEffective = lessEffective;

        m_LearnBuffer -= time;
        Debug.Log("LRN deplete " + time + " to " + m_LearnBuffer);

        m_House.Acquire(activity);

        passTime(time);

        m_Message.Show(
            "I've taught " + kidName + " about " + name + "." +
                (lessEffective ? "\n<color=red>She is tired, it was less effective.</color>" : string.Empty),
            new List<MessageWindow.Option> {
                new MessageWindow.Option("OK", OptionsGeneric, "close")
            }
        );
    }
}
