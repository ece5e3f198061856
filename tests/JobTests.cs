/*
 * Plays whole jobs of the game through the Playing helpers: each test opens the title, starts a
 * game, reads the screen text that Player renders and clicks numbered options by their labels. Day
 * counts follow from a new game's 60 days (the debug line shows TIME: 60), minus the days that
 * each option shows in parentheses, such as 4 for a targeted search and 2 for a random one. Some
 * tests set house.timeLeft directly to reach the leaving option or the end without playing every
 * day. The tests run one at a time, because Playing keeps its screen in static fields and the
 * assembly disables test parallelization.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Playing;

// one test a job of the game, played through the example's scenes
public class JobTests {

    /// <summary>
    /// The title offers Start as its only option; clicking it sets Player.game and shows the cabin
    /// line.
    /// </summary>
    [Fact]
    public void TitleStartLoadsTheCabin() {
        Open();
        Assert.Equal(new[] { "Start" }, Options());
        Click("Start");
        Assert.NotNull(Player.game);
        Assert.Contains("Cabin:", screen);
    }

    [Fact]
    public void IntroNamesTheGoalAndEachNewGameShowsTheShortIntroWithAnotherGoal() {
        // NewRun clears the seen-intro flag and the goals already drawn, so the first of the four
        // games shows the four-message intro and each later game shows only the one short message.
        NewRun();
        List<string> goals = new List<string>();
        for (int game = 0; game < 4; game++) {
            Open();
            Click("Start");
            List<string> messages = new List<string>();
            while (!screen.Contains("days remain")) {
                messages.Add(Message());
                Click("OK");
            }
            Assert.Equal(game == 0 ? 4 : 1, messages.Count);
            Assert.StartsWith(game == 0 ? "We have been running" : "I need to prepare Jolie", messages[0]);
            goals.Add(house.getBadStrategyLine());
            Assert.EndsWith("<color=orange>" + goals[game] + "</color>", messages.Last());
            // With zero days left, the OK clicks in PlayToTheTitle end this game and reach the
            // title for the next round; the four goals must all differ, so no goal is drawn twice
            // in one run.
            house.timeLeft = 0;
            PlayToTheTitle();
        }
        Assert.Equal(4, goals.Distinct().Count());
    }

    [Fact]
    public void TheMotherSaysTheTimeLeftWhenItsBandChanges() {
        Open();
        Click("Start");
        while (!screen.Contains("days remain"))
            Click("OK");
        Assert.Contains("(less than <color=orange>60</color> days remain)", Message());
        Click("OK");
        // Fishing leaves 54 days, still in the band under 60, so no extra message follows and the
        // main screen with the Door comes straight back.
        Teach("Learn skills...", "Fishing");
        Assert.Contains("1. Door", screen);
        Click("Kid");
        Click("Learn skills...");
        Click("Hiding");
        // Hiding brings the days into the band under 50, so the OK after the lesson is followed by
        // one more message with the new band.
        Click("OK");
        Assert.Contains("(less than <color=orange>50</color> days remain)", Message());
    }

    [Fact]
    public void TheKidTellsHerReadinessAndTirednessAndOffersTeaching() {
        HouseState house = NewGame();
        Click("Kid");
        Assert.Equal("Jolie. " + house.getBadStrategyLine() + " She <color=orange>is not yet</color> ready to make it on her own.", Message());
        Assert.Equal(new[] { "Learn skills...", "Acquire knowledge...", "What do you know?", "Nothing" }, Options());
        Click("Nothing");
        Teach("Learn skills...", "Fishing");
        Teach("Learn skills...", "Hiding");
        // After two lessons in a row her name carries the red tired mark.
        Click("Kid");
        Assert.StartsWith("Jolie <color=red>(she's tired)</color>. ", Message());
    }

    [Fact]
    public void TeachingOffersTheMetActivitiesPassesTheirDaysAndTiresTheKid() {
        HouseState house = NewGame();
        foreach (Activity.Category category in new[] { Activity.Category.Skill, Activity.Category.Knowledge }) {
            Click("Kid");
            Click(category == Activity.Category.Skill ? "Learn skills..." : "Acquire knowledge...");
            // Only activities with no requirements are offered, each with its days in parentheses,
            // followed by Nothing.
            Assert.Equal(Player.game.m_Database.activities.FindAll(x => x.category == category && x.requirements == null)
                .ConvertAll(x => x.name + " (" + x.survival.time + ")").Append("Nothing"), Options());
            Click("Nothing");
        }
        Assert.Equal("I've taught Jolie about Fishing.", Teach("Learn skills...", "Fishing"));
        // Fishing takes 6 days: 60 - 6 = 54.
        Assert.Equal(54, house.timeLeft);
        Assert.Equal("I've taught Jolie about Hiding.", Teach("Learn skills...", "Hiding"));
        Click("Kid");
        Click("Learn skills...");
        // An activity already taught is no longer offered.
        Assert.DoesNotContain("Fishing (6)", Options());
        Click("Firemaking");
        Assert.Equal("I've taught Jolie about Firemaking.\n<color=red>She is tired, it was less effective.</color>", Message());
        Assert.True(house.m_Acquired.Last().lessEffective);
        Dismiss();
        FindUpgradeItem();
        // After the search in between, the next lesson gives the plain message again, with no
        // tired note.
        Assert.Equal("I've taught Jolie about Orientation.", Teach("Acquire knowledge...", "Orientation"));
        Teach("Acquire knowledge...", "Avoiding the infected");
        Teach("Acquire knowledge...", "Edible plants");
        Click("Mom");
        Click("Make upgrades...");
        Type("1");
        Dismiss();
        // The upgrade made between Edible plants and Self-defense is followed by a lesson that
        // gives the plain message.
        Assert.Equal("I've taught Jolie about Self-defense.", Teach("Learn skills...", "Self-defense"));
    }

    [Fact]
    public void WhatDoYouKnowListsWhatTheKidLearnt() {
        NewGame();
        Click("Kid");
        Click("What do you know?");
        Assert.Equal("I know nothing.", Message());
        Click("OK");
        Teach("Learn skills...", "Fishing");
        Teach("Acquire knowledge...", "Orientation");
        Click("Kid");
        Click("What do you know?");
        // Learnt names are listed in the order they were taught, parted by commas.
        Assert.Equal("I know about Fishing, Orientation", Message());
    }

    [Fact]
    public void TheMotherShowsTheCabinAndMakesUpgrades() {
        HouseState house = NewGame();
        Click("Mom");
        // A new game's Mom message has the time line, then an empty inventory and an empty
        // upgrades list.
        Assert.Equal("The wounds are severe, but I still have time. I have to hold on. (less than <color=orange>60</color> days remain)\n\n" +
            "Our inventory: \n\nCabin upgrades: ", Message());
        Assert.Equal(new[] { "Make upgrades...", "OK" }, Options());
        Click("Make upgrades...");
        Assert.Equal(new[] { "Nothing" }, Options());
        Click("Nothing");

        // No upgrade is offered until an item it needs is owned, so the first option after this
        // search is one that needs this item.
        string item = FindUpgradeItem();
        Click("Mom");
        Click("Make upgrades...");
        string upgrade = Options()[0];
        Activity activity = Player.game.m_Database.activities.Find(x => upgrade == x.name + " (" + x.survival.time + ")");
        Assert.Contains(item, activity.requirements);
        Type("1");
        Assert.Equal(activity.name + ": DONE!", Message());
        // The search for the item took 4 of the 60 days, and the upgrade takes its own days from
        // the 56 left.
        Assert.Equal(56 - activity.survival.time, house.timeLeft);
        Assert.Contains("Cabin: " + item + ", " + activity.name, screen);
        Dismiss();
        Click("Mom");
        Assert.Contains("Our inventory: " + item + "\n\nCabin upgrades: " + activity.name, Message());
    }

    [Fact]
    public void TheDoorSearchesForAnOfferedItemOrRandomly() {
        HouseState house = NewGame();
        Click("Door");
        // A random search costs 2 days; Search for... offers four items at 4 days each, then
        // Nothing.
        Assert.Equal(new[] { "Search for...", "Search randomly (2)", "Nothing" }, Options());
        Click("Search for...");
        List<string> offered = Options();
        Assert.Equal(5, offered.Count);
        Assert.All(offered.Take(4), x => Assert.EndsWith(" (4)", x));
        Assert.Equal("Nothing", offered[4]);
        string item = offered[0].Replace(" (4)", "");
        Assert.Equal(Activity.Category.Item, Player.game.m_Database.activities.Find(x => x.name == item).category);
        Click(offered[0]);
        Assert.Equal("I have found " + item + ".", Message());
        // 60 - 4 = 56 after the targeted search.
        Assert.Equal(56, house.timeLeft);
        Assert.Contains("Cabin: " + item, screen);
        Assert.Contains(house.m_Acquired, x => x.name == item);
        Dismiss();

        string found = SearchRandomly().Replace("I have found ", "").TrimEnd('.');
        // The random search takes 2 more days: 56 - 2 = 54.
        Assert.Equal(54, house.timeLeft);
        Assert.Equal(new[] { item, found }, house.m_Items);
        Assert.Matches("Cabin: .*" + found, screen);
        // A found name is acquired as an activity exactly when the database has a row of that
        // name; other finds are held only as items.
        Assert.Equal(Player.game.m_Database.activities.Exists(x => x.name == found), house.m_Acquired.Exists(x => x.name == found));
    }

    [Fact]
    public void TheDoorOffersLeavingToDieUnder25DaysAndLeavingEndsTheTime() {
        HouseState house = NewGame();
        // Random searches of 2 days each bring the time below 25, and the leaving option must stay
        // hidden all the way down.
        while (house.timeLeft >= 25) {
            Click("Door");
            Assert.DoesNotContain("Leave to die alone...", Options());
            Click("Nothing");
            SearchRandomly();
        }
        // At exactly 25 days the option is still hidden; at 24 it appears.
        house.timeLeft = 25;
        Click("Door");
        Assert.DoesNotContain("Leave to die alone...", Options());
        Click("Nothing");
        house.timeLeft = 24;
        Dismiss();
        Click("Door");
        Click("Leave to die alone...");
        Assert.Equal("I have left and went deep into the woods.\nI didn't want Jolie to see my dead body.", Message());
        // Leaving sets the days to 0 and marks leftToDie, and the OK after it goes to the end
        // screen.
        Assert.Equal(0, house.timeLeft);
        Assert.True(house.leftToDie);
        Click("OK");
        Assert.Contains("[The end]", screen);
    }

    [Fact]
    public void AtZeroDaysTheEndGivesTheVerdictThenTheTitle() {
        HouseState house = NewGame();
        // Random searches of 2 days each use up the 60 days; the last one leads straight to the
        // end screen, where the blackout message comes before the verdict and then the title.
        while (house.timeLeft > 0)
            SearchRandomly();
        Assert.Contains("[The end]", screen);
        Assert.Equal("Suddenly I blacked out and dropped to the ground.", Message());
        Click("OK");
        Assert.Matches("^Jolie has (not )?survived. ", Message());
        Click("OK");
        Assert.Equal(new[] { "Start" }, Options());
    }

    [Fact]
    public void TheStatsMarkersMoveTowardsTheBalanceAndReplayOnChange() {
        NewGame();
        Animation inOut = Player.stats.m_MarkerInOut.GetComponent<Animation>();
        Animation passAct = Player.stats.m_MarkerPassAct.GetComponent<Animation>();
        Assert.Contains("Markers: indoor-outdoor 0, passive-active 0", screen);
        int played = inOut.timesPlayed;
        // Fishing moves indoor-outdoor to 40 and passive-active to -40, and each marker's
        // animation replays once.
        Teach("Learn skills...", "Fishing");
        Assert.Contains("Markers: indoor-outdoor 40, passive-active -40", screen);
        Assert.Equal(new[] { played + 1, played + 1 }, new[] { inOut.timesPlayed, passAct.timesPlayed });
        // Space on a screen with several options changes no stat, so neither animation replays.
        Type("space");
        Assert.Equal(new[] { played + 1, played + 1 }, new[] { inOut.timesPlayed, passAct.timesPlayed });
        // Self-defense brings both markers back to 0, which is still a change, so both replay
        // again.
        Teach("Learn skills...", "Self-defense");
        Assert.Contains("Markers: indoor-outdoor 0, passive-active 0", screen);
        Assert.Equal(new[] { played + 2, played + 2 }, new[] { inOut.timesPlayed, passAct.timesPlayed });
    }

    [Fact]
    public void F3TogglesTheDebugLine() {
        NewGame();
        Assert.DoesNotContain("Debug:", screen);
        Type("f3");
        // At a new game every stat is 0 and 60 days remain.
        Assert.Contains("Debug: A: 0    P: 0    I: 0    O: 0   TIME: 60 LRN buffer: 12", screen);
        Type("f3");
        Assert.DoesNotContain("Debug:", screen);
    }

    [Fact]
    public void SpaceOrReturnChoosesTheOnlyOption() {
        NewGame();
        Click("Kid");
        // With four options on the screen, space chooses nothing.
        Type("space");
        Assert.Equal(4, Options().Count);
        Click("What do you know?");
        // On the one-option message, space takes the OK and the main screen returns; Return does
        // the same below.
        Type("space");
        Assert.Contains("1. Door", screen);
        Click("Kid");
        Click("What do you know?");
        Type("return");
        Assert.Contains("1. Door", screen);
    }

    [Fact]
    public void ClicksAndWoodSoundsPlay() {
        HouseState house = NewGame();
        int click = Sound("click");
        Click("Kid");
        Click("Nothing");
        // Each click plays the click sound once, so Kid and Nothing add two.
        Assert.Equal(click + 2, Sound("click"));
        FindUpgradeItem();
        // A new game starts with no wood sound; finding an item, making an upgrade, a random
        // search and leaving each add one.
        Assert.Equal(1, Sound("wood"));
        Click("Mom");
        Click("Make upgrades...");
        Type("1");
        Assert.Equal(2, Sound("wood"));
        Dismiss();
        SearchRandomly();
        Assert.Equal(3, Sound("wood"));
        // 24 days makes the Door offer leaving.
        house.timeLeft = 24;
        Dismiss();
        Click("Door");
        Click("Leave to die alone...");
        Assert.Equal(4, Sound("wood"));
    }

    [Fact]
    public void TheDatabaseReadsEveryRowOfTheDataFile() {
        NewGame();
        List<Activity> activities = Player.game.m_Database.activities;
        // 10 skills, 8 knowledge rows, 6 items and 8 cabin upgrades.
        Assert.Equal(new[] { 10, 8, 6, 8 }, new[] { Activity.Category.Skill, Activity.Category.Knowledge, Activity.Category.Item, Activity.Category.Upgrade }
            .Select(x => activities.Count(y => y.category == x)));
        Activity hunting = activities.Find(x => x.name == "Hunting");
        // Usage is in the order active, passive, indoor, outdoor, as RuleTests' Row passes them to
        // SurvivalConfig: Hunting is 8 active and 8 outdoor, takes 7 days, needs a Bow and is
        // enhanced by a Map.
        Assert.Equal(new[] { 8, 0, 0, 8 }, hunting.survival.usage);
        Assert.Equal(SurvivalConfig.Category.Food, hunting.survival.category);
        Assert.Equal(7, hunting.survival.time);
        Assert.Equal(new[] { "Bow" }, hunting.requirements);
        Assert.Equal(new[] { "Map" }, hunting.enhancers);
        Activity stove = activities.Find(x => x.name == "Wood stove");
        // A row can need several items; Wood stove lists two.
        Assert.Equal(new[] { "Firewood", "Cooker" }, stove.requirements);
        Assert.Equal(SurvivalConfig.Category.Health, activities.Find(x => x.name == "Handling a dead body").survival.category);
    }
}
