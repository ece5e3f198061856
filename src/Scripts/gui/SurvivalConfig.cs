/*
 * Holds an activity's four usage scores, indexed in Activity.Usage order, plus a time value and a
 * Food, Health or Survival category.
 */
using UnityEngine;

public class SurvivalConfig
{
    public enum Category{Food, Health, Survival, None}

    public int[] usage;
    public int time;
    public Category category = Category.None;

    public SurvivalConfig(int active, int passive, int indoor, int outdoor, int time = 0, Category category = Category.None)
    {
        usage = new int[]{active, passive, indoor, outdoor};
        this.time = time;
        this.category = category;
    }

}
