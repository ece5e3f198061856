using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// plays the example as a player does: reads its screen and clicks what bears a label
public static class Playing {

    public static string screen;
    private static int s_Lines;

    public static HouseState house { get { return Player.game.GetComponent<HouseState>(); } }

    public static void Open() {
        Game.DEBUG = false;
        Player.Open();
        screen = Player.Screen();
        s_Lines = 0;
    }

    // a new run of the program: no intro seen, every goal to draw again
    public static void NewRun() {
        Game.SEEN_INTRO = false;
        // GOOD_USAGES is private, so reflection sets it to null so that the goals are drawn
        // afresh.
        typeof(Game).GetField("GOOD_USAGES", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // the title's Start, then OK until the Door, the Kid and the Mom are there
    public static HouseState NewGame() {
        Open();
        Click("Start");
        Dismiss();
        return house;
    }

    public static string Type(string line) {
        // The cap of 1000 typed lines per Open ends a loop that never reaches its screen.
        Assert.True(++s_Lines < 1000, "the game goes on without end:\n" + screen);
        return screen = Player.Type(line);
    }

    // clicks the first thing whose label starts with this
    public static string Click(string label) {
        // Options appear as "n. label" at the start of a line, and clicking types n.
        Match match = Regex.Match(screen, @"^(\d+)\. " + Regex.Escape(label), RegexOptions.Multiline);
        Assert.True(match.Success, "nothing to click for '" + label + "' on the screen:\n" + screen);
        return Type(match.Groups[1].Value);
    }

    // OK on every one-option message, until the Door is back or the end screen is up
    public static void Dismiss() {
        while (Options().SequenceEqual(new[] { "OK" }) && !screen.Contains("[The end]"))
            Click("OK");
    }

    public static List<string> Options() {
        return Regex.Matches(screen, @"^\d+\. (.*)$", RegexOptions.Multiline).Select(x => x.Groups[1].Value).ToList();
    }

    public static string Message() {
        // The message is the text after the "Sounds played" line, up to the first numbered option.
        int start = screen.IndexOf('\n', screen.IndexOf("Sounds played")) + 1;
        // If no option is shown, the failed match has index 0, so the message is empty.
        return screen.Substring(start, Regex.Match(screen.Substring(start), @"^\d+\. ", RegexOptions.Multiline).Index).TrimEnd('\n');
    }

    public static int Sound(string name) {
        return int.Parse(Regex.Match(screen, name + @" (\d+)").Groups[1].Value);
    }

    public static string Teach(string menu, string name) {
        Click("Kid");
        Click(menu);
        Click(name);
        string taught = Message();
        Dismiss();
        return taught;
    }

    public static string SearchRandomly() {
        Click("Door");
        Click("Search randomly");
        string found = Message();
        Dismiss();
        return found;
    }

    // searches for one of the offered items that a cabin upgrade needs
    public static string FindUpgradeItem() {
        Click("Door");
        Click("Search for...");
        // First throws when none of these four items is among the offered ones.
        string item = Options().First(x => Regex.IsMatch(x, "^(Map|GPS|Radio|Seeds) "));
        Click(item);
        Dismiss();
        return item.Replace(" (4)", "");
    }

    public static void PlayToTheTitle() {
        while (!Options().Contains("Start"))
            Click("OK");
    }
}
