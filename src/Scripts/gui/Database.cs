/*
 * Builds the activity list in Awake by parsing the assigned text asset as comma-separated lines. A
 * section header row sets the category for the rows that follow it. Each data row becomes an
 * Activity with its own SurvivalConfig, and a SUM row ends parsing. HouseState reads the finished
 * list through Game.instance.m_Database.
 */
using System.Collections.Generic;
using UnityEngine;

public class Database : MonoBehaviour
{
    public TextAsset m_Data;

    public List<Activity> activities { get; set; }

    void Awake()
    {
        activities = new List<Activity>();
        Activity a;
        Activity.Category category = Activity.Category.Skill;
        SurvivalConfig.Category survivalCategory;
        string[] info;
        // Each line is trimmed before the split, which strips a trailing carriage return left by
        // Windows line endings.
        string[] lines = m_Data.text.Split('\n');

        bool done = false;
        foreach (string l in lines)
        {
            info = l.Trim().Split(',');
            // Blank lines and rows with an empty first field are skipped.
            if (string.IsNullOrEmpty(info[0]))
            {
                continue;
            }
            switch (info[0])
            {
                case "SKILLS":
                    category = Activity.Category.Skill;
                    continue;
                case "KNOWLEDGE":
                    category = Activity.Category.Knowledge;
                    continue;
                case "ITEMS":
                    category = Activity.Category.Item;
                    continue;
                case "CABIN UPGRADES":
                    category = Activity.Category.Upgrade;
                    continue;
                // The break here only leaves the switch, so the done flag is needed to leave the
                // loop; any rows after SUM are ignored.
                case "SUM":
                    category = Activity.Category.Upgrade;
                    done = true;
                    break;
            }
            if (done)
            {
                break;
            }
            survivalCategory = SurvivalConfig.Category.None;

            // A data row needs at least ten fields: 0 name, 2 to 5 Active/Passive/Indoor/Outdoor,
            // 6 category letter, 7 time, 8 requirements, 9 enhancers. Any letter other than F, H
            // or S leaves the category None.
            switch (info[6])
            {
                case "F":
                    survivalCategory = SurvivalConfig.Category.Food;
                    break;
                case "H":
                    survivalCategory = SurvivalConfig.Category.Health;
                    break;
                case "S":
                    survivalCategory = SurvivalConfig.Category.Survival;
                    break;
            }
            a = new Activity(info[0], category, new SurvivalConfig(parseInt(info[2]),
            parseInt(info[3]),
            parseInt(info[4]),
            parseInt(info[5]),
            parseInt(info[7]),
            survivalCategory), info[8], info[9]);
            activities.Add(a);
        }
    }

    /// <summary>
    /// An empty field counts as 0; any other text that is not an integer makes int.Parse throw,
    /// which aborts the rest of Awake.
    /// </summary>
    private int parseInt(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return 0;
        }
        return int.Parse(s);
    }

}
