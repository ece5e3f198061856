/*
 * Tracks what the player has acquired and turns it into survival outcomes. Acquired activities are
 * summed per usage (Active, Passive, Indoor, Outdoor); an owned enhancer item boosts a value and
 * lessEffective halves it. The four sums pair up into the four strategies. testCompletion picks
 * the highest-scoring strategy, applies a penalty and compares the result with per-strategy limits
 * that SetGoodUsage tunes; its result feeds both the status line and the final win or loss text.
 * m_Items decides which database activities are offered and which are enhanced, and Awake must run
 * first because it creates the lists every other method reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class HouseState : MonoBehaviour
{


    /// <summary>
    /// Every strategy defaults to 90 until SetGoodUsage replaces the array; the array is indexed by
    /// Strategy.
    /// </summary>
    int[] strategySurvivalLimits = { 90, 90, 90, 90 };
    int strategyLimitGood = 75;
    int strategyLimitHard = 85;

    /// <summary>
    /// These field initializers read Game.instance, so it must already be set when this component
    /// is constructed. The array is indexed by Strategy.
    /// </summary>
    string[] winLine = {Game.instance.kidName+" has survived. Staying safely indoors, the help came after hearing her radio.", Game.instance.kidName+" has survived. She was able to keep herself safe indoors, before she was saved.",
    Game.instance.kidName+" has survived. Fighting through the wilds, she has reached safety.",Game.instance.kidName+" has survived. Treading carefully through the wilds, she has reached safety"};

    /// <summary>
    /// The first three entries are indoor losses and the last three are outdoor losses, each group
    /// ordered Food, Health, Survival to match SurvivalConfig.Category.
    /// </summary>
    string[] lostLine = { Game.instance.kidName+" has not survived. She was not able to sustain enough food in the cabin.", Game.instance.kidName+" has not survived. She couldn't keep her health inside the cabin.",
    Game.instance.kidName+" has not survived. She couldn't keep her cabin safe.",Game.instance.kidName+ " has not survived. She was not able to gather enough food in the wilds.",
    Game.instance.kidName+" has not survived. She got hurt in the wilderness.",Game.instance.kidName+" has not survived. She couldn't keep herself safe in the wilderness."};

    public List<Activity> m_Acquired { get; set; }

    public int timeLeft { get; set; }
    private int timeLeftStart;
    public bool leftToDie { get; set; }

    public List<string> m_Items { get; set; }

    public enum Strategy
    {
        ActiveIndoor,
        PassiveIndoor,
        ActiveOutdoor,
        PassiveOutdoor
    }

    public Activity.Usage goodUsage { get; set; }

    public void SetGoodUsage(Activity.Usage usage)
    {
        goodUsage = usage;
        // A strategy gets the easier limit when it includes the chosen usage and the harder one
        // otherwise. For example, Indoor gives {75, 75, 85, 85} and Active gives {75, 85, 75, 85}.
        strategySurvivalLimits = new int[]{ usage ==Activity.Usage.Active ||
        usage == Activity.Usage.Indoor ? strategyLimitGood : strategyLimitHard,usage ==
        Activity.Usage.Passive||usage == Activity.Usage.Indoor ? strategyLimitGood : strategyLimitHard,
        usage ==Activity.Usage.Active ||usage == Activity.Usage.Outdoor ? strategyLimitGood : strategyLimitHard,
        usage ==Activity.Usage.Passive ||usage == Activity.Usage.Outdoor ? strategyLimitGood : strategyLimitHard
    };
    }

    public string getBadStrategyLine()
    {
        string[] lines = { "I can't secure her enough before I die.", "She will have to survive with what I find for her.",
        "There is too many threats outside.","She can't stay here." };
        // The array is indexed by goodUsage, so the four lines map to Active, Passive, Indoor and
        // Outdoor in that order.
        return lines[(int)goodUsage];
    }


    public void Awake()
    {
        m_Acquired = new List<Activity>();
        m_Items = new List<string>();
        // Sixty is also the denominator of the time ratio in getTimeLeftline.
        timeLeftStart = 60;
        timeLeft = timeLeftStart;
    }

    public void Acquire(Activity activity)
    {
        m_Acquired.Add(activity);
    }

    /// <summary>
    /// An activity is offered when it has no requirements or when at least one listed item is in
    /// m_Items. The requirements act as alternatives, not as a list that must all be met.
    /// </summary>
    bool isActivityAvailable(Activity a)
    {
        if (a.requirements == null || a.requirements.Length == 0)
        {
            return true;
        }
        for (int i = 0; i < a.requirements.Length; i++)
        {
            Debug.Log(a.name + " test has " + a.requirements[i]);
            if (m_Items.Contains(a.requirements[i]))
            {
                return true;
            }
        }
        return false;
    }
    public List<Activity> getAvailableActivities(Activity.Category category)
    {
        return Game.instance.m_Database.activities.FindAll(
        delegate (Activity x)
        {
            // Activity does not override Equals, so Contains compares references; an entry is
            // excluded only if that same database object was acquired.
            return x.category == category &&
             m_Acquired.Contains(x) == false && isActivityAvailable(x);
        });
    }

    public SurvivalConfig GetStats()
    {
        // Only the four usage sums are filled; time and survival category keep their defaults.
        return new SurvivalConfig(sumUsage(Activity.Usage.Active),
        sumUsage(Activity.Usage.Passive), sumUsage(Activity.Usage.Indoor),
        sumUsage(Activity.Usage.Outdoor));
    }

    public Vector2 GetStatsBalance()
    {
        Vector2 v = Vector2.zero;
        // x compares Indoor with Outdoor and y compares Passive with Active; a negative value
        // means the first of the pair is larger.
        v.x = getBalance(sumUsage(Activity.Usage.Indoor),
        sumUsage(Activity.Usage.Outdoor));
        v.y = getBalance(sumUsage(Activity.Usage.Passive),
        sumUsage(Activity.Usage.Active));

        return v;
    }

    /// <summary>
    /// For non-negative inputs this returns a value in [-1, 1]: 0 when the two are equal, otherwise
    /// a value leaning toward the larger side. For a=30, b=10 it gives -1 + 10/30 ≈ -0.67, and a=0,
    /// b=5 gives 1. The equality check also handles both being zero, which avoids 0/0.
    /// </summary>
    float getBalance(float a, float b)
    {
        if (a == b)
        {
            return 0;
        }
        if (a > b)
        {
            return -1 + (b / a);
        }
        return 1 - (a / b);
    }


    public string getTimeLeftline()
    {
        // This is the ratio of days remaining to the starting 60. The cast to float comes first so
        // integer division does not truncate the ratio to 0.
        float t = (float)timeLeft / timeLeftStart;
        string s = string.Empty;
        if (t < 0.1f)
        {
            s = "I hope I will wake up tomorrow";
        }
        else if (t < 0.3f)
        {
            s = "I can't tell how longer can I keep up, but it will be just days";
        }
        else if (t < 0.7f)
        {
            s = "My time is getting near, but I can go on for now";
        }
        else
        {
            s = "The wounds are severe, but I still have time. I have to hold on";
        }

        // Rounds up to the next multiple of ten with a floor of ten: 23 gives 30, 40 stays 40, and
        // 0 becomes 10.
        int nLimit = Mathf.CeilToInt(timeLeft / 10f) * 10;
        nLimit = Mathf.Max(nLimit, 10);
        s += ". (less than <color=orange>" + nLimit + "</color> days remain)";
        return s;
    }
    public string getKidStatusLine()
    {
        bool survived = false;
        Strategy survivalStrategy = Strategy.ActiveIndoor;
        int bestSum = -1;
        int limit = 0;
        testCompletion(ref survived, ref survivalStrategy, ref bestSum,
        ref limit);
        // limit is always one of the strategy limits, so it is never zero. For example, bestSum 60
        // against a limit of 75 gives 80, which reports "almost" ready. The dead-body penalty can
        // push bestSum below zero, and that lands in the first band.
        float p = (float)bestSum / limit * 100f;
        if (p < 25)
        {
            return "She <color=orange>is not yet</color> ready to make it on her own.";
        }
        if (p < 50)
        {
            return "She <color=orange>is getting</color> ready to make it on her own.";
        }
        if (p < 85)
        {
            return "She <color=orange>is almost</color> ready to make it on her own.";
        }
        return "She <color=orange>could be</color> ready to make it on her own.";
    }

    void testCompletion(ref bool survived, ref Strategy bestStrategy,
    ref int bestStrategySum, ref int survivalLimit)
    {
        int[] usages = new int[4];
        for (int i = 0; i < 4; i++)
        {
            usages[i] = sumUsage((Activity.Usage)i);
        }
        // The order matches the Strategy enum, so strategies[i] is the score for (Strategy)i.
        int[] strategies = {
            usages[(int)Activity.Usage.Active]+usages[(int)Activity.Usage.Indoor],
            usages[(int)Activity.Usage.Passive]+usages[(int)Activity.Usage.Indoor],
            usages[(int)Activity.Usage.Active]+usages[(int)Activity.Usage.Outdoor],
            usages[(int)Activity.Usage.Passive]+usages[(int)Activity.Usage.Outdoor]};

        List<Strategy> bestStrategies = new List<Strategy>();
        bestStrategySum = -1;
        for (int i = 0; i < 4; i++)
        {
            Debug.Log("USAGE " + (Activity.Usage)i + " " + usages[i]);
            Debug.Log("STRATEGY " + (Strategy)i + " " + strategies[i]);
            // A strictly higher sum discards earlier candidates, while an equal sum joins them, so
            // every tied strategy ends up in the list.
            if (strategies[i] > bestStrategySum)
            {
                bestStrategies.Clear();
            }
            if (strategies[i] >= bestStrategySum)
            {
                bestStrategies.Add((Strategy)i);
                bestStrategySum = strategies[i];
            }
        }

        // Ties are broken at random, so repeated calls on the same state can pick different
        // strategies and therefore different limits.
        bestStrategy = Utils.randomItem(bestStrategies);

        // The 10-point penalty is applied after the strategy is chosen, so it lowers the score but
        // cannot change which strategy won.
        if (leftToDie == false)
        {
            if (m_Acquired.Exists(delegate (Activity x)
            {
                return x.name == "Handling a dead body";
            }) == false)
            {
                Debug.Log("DECREASE DEAD BODY!");
                bestStrategySum = bestStrategySum - 10;
            }
        }
        // Example: a best sum of 82 without the dead-body activity drops to 72, and against a
        // limit of 75 that is a loss.
        survivalLimit = strategySurvivalLimits[(int)bestStrategy];
        survived = bestStrategySum >= survivalLimit;
    }

    public string GetSurvivalStatus()
    {
        string result = string.Empty;
        bool survived = false;
        Strategy bestStrategy = Strategy.ActiveIndoor;
        int bestStrategySum = -1;

        int survivalLimit = 0;
        testCompletion(ref survived, ref bestStrategy, ref bestStrategySum,
        ref survivalLimit);

        if (survived)
        {
            result = winLine[(int)bestStrategy];
        }
        else
        {
            // The starting value is above any possible count, so the first category is always
            // taken.
            int lowestCategorySum = 1000;
            // These are counts of acquired activities per category, not usage points, ordered
            // Food, Health, Survival.
            int[] survivalCatSums = {
            sumSurvivalCategory(SurvivalConfig.Category.Food),
            sumSurvivalCategory(SurvivalConfig.Category.Health),
            sumSurvivalCategory(SurvivalConfig.Category.Survival)
            };

            List<SurvivalConfig.Category> worstCategories = new List<SurvivalConfig.Category>();
            for (int i = 0; i < 3; i++)
            {
                Debug.Log("SUM survival category " + (SurvivalConfig.Category)i + " " + survivalCatSums[i]);
                if (survivalCatSums[i] < lowestCategorySum)
                {
                    worstCategories.Clear();
                }
                if (survivalCatSums[i] <= lowestCategorySum)
                {
                    worstCategories.Add((SurvivalConfig.Category)i);
                    lowestCategorySum = survivalCatSums[i];
                }
            }

            SurvivalConfig.Category worstCategory = Utils.randomItem(worstCategories);
            // Indoor strategies use the first three loss lines; outdoor strategies are offset by
            // three into the outdoor group.
            if (bestStrategy == Strategy.ActiveIndoor ||
            bestStrategy == Strategy.PassiveIndoor)
            {
                result = lostLine[(int)worstCategory];
            }
            else
            {
                result = lostLine[3 + (int)worstCategory];
            }
            Debug.Log("WORST survival " + worstCategory);

        }

        return result;
    }

    int sumUsage(Activity.Usage usage)
    {
        int r = 0;
        for (int i = 0; i < m_Acquired.Count; i++)
        {
            r += getUsageValue(m_Acquired[i], (int)usage);
        }
        return r;
    }

    int getUsageValue(Activity activity, int usageIndex)
    {
        // The index follows Activity.Usage order, which is how SurvivalConfig lays out the array.
        float v = activity.survival.usage[usageIndex];
        if (activity.enhancers != null)
        {
            // The break limits the bonus to a single ×1.5, however many enhancer items are owned.
            for (int i = 0; i < activity.enhancers.Length; i++)
            {
                if (m_Items.Contains(activity.enhancers[i]))
                {
                    v *= 1.5f;
                    break;
                }
            }
        }
        if (activity.lessEffective)
        {
            v *= 0.5f;
        }
        // Mathf.RoundToInt rounds halves to the even number. A base of 5 with lessEffective gives
        // 2.5, which rounds to 2; a base of 5 that is both enhanced and halved gives 3.75, which
        // rounds to 4.
        return Mathf.RoundToInt(v);
    }

    int sumSurvivalCategory(SurvivalConfig.Category category)
    {
        return m_Acquired.FindAll(
        delegate (Activity x)
        {
            // Activities whose category is None are never counted in any of the three categories.
            return x.survival.category == category;
        }).Count;
    }
}
