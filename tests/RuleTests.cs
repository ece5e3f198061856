/*
 * Checks the game's rules directly on HouseState and Database rather than through the menus, with
 * values chosen to sit on each threshold. Row builds a skill with chosen usage values in the order
 * active, passive, indoor, outdoor, one day, an optional survival category and optional enhancers,
 * and no requirements. House makes an extra HouseState with a set goal and those rows acquired,
 * after first opening the title and starting a game when Player.game is null. Most tests pair a
 * value that passes with one just below it, so each limit is pinned from both sides.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Playing;

// the rules that the jobs rest on
public class RuleTests {

    /// <summary>
    /// Enhancers come as one string with names parted by '|', as in the data file.
    /// </summary>
    private static Activity Row(string name, int active, int passive, int indoor, int outdoor,
            SurvivalConfig.Category category = SurvivalConfig.Category.None, string enhancers = null) {
        return new Activity(name, Activity.Category.Skill, new SurvivalConfig(active, passive, indoor, outdoor, 1, category), null, enhancers);
    }

    // a house of the cabin's game, with this goal and these activities acquired
    private static HouseState House(Activity.Usage goal, params Activity[] acquired) {
        if (Player.game == null) {
            Open();
            Click("Start");
        }
        // The house is a new root object; in a running scene, AddComponent runs its Awake at once.
        HouseState house = new GameObject("House").AddComponent<HouseState>();
        house.SetGoodUsage(goal);
        acquired.ToList().ForEach(house.Acquire);
        return house;
    }

    /// <summary>
    /// A row with zero usage; what matters is only whether a row of this name is among the acquired
    /// ones.
    /// </summary>
    private static Activity DeadBody() {
        return Row("Handling a dead body", 0, 0, 0, 0);
    }

    [Fact]
    public void DatabaseReadsSectionsAndCellsUntilSum() {
        Open();
        Click("Start");
        GameObject holder = new GameObject("Database");
        // The holder stays inactive until m_Data is set, so the Database wakes and reads only when
        // SetActive(true) makes it active.
        holder.SetActive(false);
        Database database = holder.AddComponent<Database>();
        database.m_Data = new TextAsset(
            "SKILLS,,Active,Passive,Indoor,Outdoor\n" +
            "Digging,,1,,3,,F,2,Shovel|Bow,\r\n" +
            "\n" +
            "KNOWLEDGE\n" +
            "Herbs,,,2,,4,H,3,,Map|GPS\n" +
            "ITEMS\n" +
            "Rope,,,,,,,,,\n" +
            "CABIN UPGRADES\n" +
            "Fence,,5,,5,,S,4,Hammer and nails,\n" +
            "SUM,,6,2,8,4\n" +
            "Lost,,1,1,1,1,F,1,,\n");
        holder.SetActive(true);

        List<Activity> rows = database.activities;
        Assert.Equal(new[] { "Digging", "Herbs", "Rope", "Fence" }, rows.Select(x => x.name));
        Assert.Equal(new[] { Activity.Category.Skill, Activity.Category.Knowledge, Activity.Category.Item, Activity.Category.Upgrade }, rows.Select(x => x.category));
        // "Digging,,1,,3,,F,2,Shovel|Bow," gives active 1, an empty passive cell as 0, indoor 3,
        // an empty outdoor cell as 0, category F for Food and 2 days; the blank line and the
        // "\r\n" ending are skipped or tolerated.
        Assert.Equal(new[] { 1, 0, 3, 0 }, rows[0].survival.usage);
        Assert.Equal(new[] { 0, 0, 0, 0 }, rows[2].survival.usage);
        Assert.Equal(new[] { SurvivalConfig.Category.Food, SurvivalConfig.Category.Health, SurvivalConfig.Category.None, SurvivalConfig.Category.Survival },
            rows.Select(x => x.survival.category));
        // The row after SUM, Lost, is not read, and the all-empty Rope gives no usage, category
        // None and 0 days.
        Assert.Equal(new[] { 2, 3, 0, 4 }, rows.Select(x => x.survival.time));
        Assert.Equal(new[] { "Shovel", "Bow" }, rows[0].requirements);
        Assert.Null(rows[0].enhancers);
        Assert.Null(rows[1].requirements);
        Assert.Equal(new[] { "Map", "GPS" }, rows[1].enhancers);
    }

    [Fact]
    public void TheGoalSetsTheLimitsAndTheDeadBodyPenaltyIsLiftedByLeaving() {
        string win = "Jolie has survived. Staying safely indoors, the help came after hearing her radio.";
        // active and indoor make the active-indoor strategy: 75 when the goal holds one of them, else 85
        Assert.Equal(win, House(Activity.Usage.Active, Row("Radio", 40, 0, 35, 0), DeadBody()).GetSurvivalStatus());
        Assert.Equal(win, House(Activity.Usage.Indoor, Row("Radio", 40, 0, 35, 0), DeadBody()).GetSurvivalStatus());
        Assert.NotEqual(win, House(Activity.Usage.Active, Row("Radio", 40, 0, 34, 0), DeadBody()).GetSurvivalStatus());
        Assert.NotEqual(win, House(Activity.Usage.Outdoor, Row("Radio", 45, 0, 39, 0), DeadBody()).GetSurvivalStatus());
        Assert.Equal(win, House(Activity.Usage.Outdoor, Row("Radio", 45, 0, 40, 0), DeadBody()).GetSurvivalStatus());

        // Without the dead-body row the Active goal needs 85 rather than 75: 84 fails and 85 wins.
        Assert.NotEqual(win, House(Activity.Usage.Active, Row("Radio", 45, 0, 39, 0)).GetSurvivalStatus());
        Assert.Equal(win, House(Activity.Usage.Active, Row("Radio", 45, 0, 40, 0)).GetSurvivalStatus());
        // The same 75 wins without the dead body once the mother has left to die.
        HouseState left = House(Activity.Usage.Active, Row("Radio", 40, 0, 35, 0));
        left.leftToDie = true;
        Assert.Equal(win, left.GetSurvivalStatus());
    }

    [Fact]
    public void TheVerdictNamesTheBestStrategyOrTheWeakestCategoryIndoorsOrOutdoors() {
        // Passive with indoor, active with outdoor and passive with outdoor each give their own
        // winning line.
        Assert.EndsWith("keep herself safe indoors, before she was saved.", House(Activity.Usage.Passive, Row("Hide", 0, 50, 50, 0), DeadBody()).GetSurvivalStatus());
        Assert.EndsWith("Fighting through the wilds, she has reached safety.", House(Activity.Usage.Active, Row("Hunt", 50, 0, 0, 50), DeadBody()).GetSurvivalStatus());
        Assert.EndsWith("Treading carefully through the wilds, she has reached safety", House(Activity.Usage.Passive, Row("Sneak", 0, 50, 0, 50), DeadBody()).GetSurvivalStatus());

        SurvivalConfig.Category food = SurvivalConfig.Category.Food, health = SurvivalConfig.Category.Health, survival = SurvivalConfig.Category.Survival;
        // Twenty active and twenty indoor make only 40, under any limit; the five rows give food
        // 2, survival 2 and health 1, so health is the weakest and the indoor wording is used.
        Assert.Equal("Jolie has not survived. She couldn't keep her health inside the cabin.", House(Activity.Usage.Active,
            Row("a", 2, 0, 2, 0, food), Row("b", 2, 0, 2, 0, survival), Row("c", 2, 0, 2, 0, health), Row("d", 2, 0, 2, 0, food), Row("e", 2, 0, 2, 0, survival)).GetSurvivalStatus());
        // Outdoor rows with food 2, health 2 and survival 1: survival is the weakest, named in the
        // wilderness wording.
        Assert.Equal("Jolie has not survived. She couldn't keep herself safe in the wilderness.", House(Activity.Usage.Active,
            Row("a", 2, 0, 0, 2, food), Row("b", 2, 0, 0, 2, health), Row("c", 2, 0, 0, 2, survival), Row("d", 2, 0, 0, 2, food), Row("e", 2, 0, 0, 2, health)).GetSurvivalStatus());
    }

    [Fact]
    public void AnOwnedEnhancerCountsHalfAgainAndATiredLessonHalfRoundedAsUnityDoes() {
        HouseState house = House(Activity.Usage.Active, Row("Enhanced", 5, 0, 0, 0, enhancers: "Bow|Map"));
        Assert.Equal(5, house.GetStats().usage[0]);
        house.m_Items.Add("Map");
        // Owning Map, one of the enhancers, adds half again: 5 * 1.5 = 7.5, which rounds to 8.
        Assert.Equal(8, house.GetStats().usage[0]);
        house.m_Acquired[0].lessEffective = true;
        // A tired lesson halves it: 3.75 rounds to 4, and without the Map 2.5 rounds to the even
        // 2.
        Assert.Equal(4, house.GetStats().usage[0]);
        house.m_Items.Clear();
        Assert.Equal(2, house.GetStats().usage[0]);
    }

    [Fact]
    public void TheTimeLeftLineHasFourBandsAndRoundsTheDaysUpToTens() {
        HouseState house = House(Activity.Usage.Active);
        Dictionary<int, string> lines = new Dictionary<int, string> {
            { 60, "The wounds are severe, but I still have time. I have to hold on. (less than <color=orange>60</color> days remain)" },
            { 42, "The wounds are severe, but I still have time. I have to hold on. (less than <color=orange>50</color> days remain)" },
            { 41, "My time is getting near, but I can go on for now. (less than <color=orange>50</color> days remain)" },
            { 17, "I can't tell how longer can I keep up, but it will be just days. (less than <color=orange>20</color> days remain)" },
            { 5, "I hope I will wake up tomorrow. (less than <color=orange>10</color> days remain)" },
            { 0, "I hope I will wake up tomorrow. (less than <color=orange>10</color> days remain)" } };
        foreach (KeyValuePair<int, string> line in lines) {
            house.timeLeft = line.Key;
            // The days are rounded up to tens (42 to 50, 17 to 20), while the words change between
            // 42 and 41 within the same tens; 5 and 0 both show 10.
            Assert.Equal(line.Value, house.getTimeLeftline());
        }
    }

    [Fact]
    public void TheKidsReadinessIsHerBestSumAgainstItsLimit() {
        // the active-indoor limit is 75 with an active goal: 25%, 50% and 85% of it part the four lines
        Dictionary<int, string> readiness = new Dictionary<int, string> {
            { 18, "is not yet" }, { 19, "is getting" }, { 37, "is getting" }, { 38, "is almost" }, { 63, "is almost" }, { 64, "could be" } };
        // 75 * 0.25 = 18.75, so 18 is not yet and 19 is getting; 75 * 0.5 = 37.5 parts 37 from 38;
        // 75 * 0.85 = 63.75 parts 63 from 64.
        foreach (KeyValuePair<int, string> sum in readiness)
            Assert.Equal("She <color=orange>" + sum.Value + "</color> ready to make it on her own.",
                House(Activity.Usage.Active, Row("Lesson", sum.Key, 0, 0, 0), DeadBody()).getKidStatusLine());
    }

    [Fact]
    public void OwningAnyOneRequiredItemMakesAnActivityAvailable() {
        HouseState house = House(Activity.Usage.Active);
        Assert.DoesNotContain(house.getAvailableActivities(Activity.Category.Skill), x => x.name == "Cooking");
        house.m_Items.Add("Gas tanks");
        Activity cooking = house.getAvailableActivities(Activity.Category.Skill).Find(x => x.name == "Cooking");
        // Cooking needs any one of three items; owning Gas tanks alone offers it.
        Assert.Equal(new[] { "Cooker", "Firewood", "Gas tanks" }, cooking.requirements);
        house.Acquire(cooking);
        // An acquired activity drops out of the offered ones.
        Assert.DoesNotContain(cooking, house.getAvailableActivities(Activity.Category.Skill));
    }

    [Fact]
    public void ASearchOnceAllIsFoundFindsNothingAndStillTakesTwoDays() {
        HouseState house = NewGame();
        string[] searchable = Player.game.m_Database.activities.FindAll(x => x.category == Activity.Category.Item).ConvertAll(x => x.name)
            .Concat(new[] { "Shovel", "Gas tanks", "Firewood", "Medicines", "Bow", "Map", "GPS", "Radio", "Seeds", "Hammer and nails", "Diesel generator", "Cooker" }).ToArray();
        // Each random search finds something new until all is found; then it finds nothing.
        while (SearchRandomly() != "I couldn't find anything else.") {
        }
        Assert.Equal(searchable.OrderBy(x => x), house.m_Items.OrderBy(x => x));
        // Each of the 18 names found took 2 days and the last, empty search took 2 more: 60 - 2 *
        // 19 = 22.
        Assert.Equal(60 - 2 * (searchable.Length + 1), house.timeLeft);
    }
}
