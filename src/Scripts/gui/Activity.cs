/*
 * Describes one acquirable entry: its name, category, survival stats, and the item names that
 * unlock it or make it stronger.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Activity
{
    public enum Category
    {
        Skill,
        Knowledge,
        Item,
        Upgrade
    }
    public enum Usage
    {
        Active,
        Passive,
        Indoor,
        Outdoor
    }

    public string name;
    public SurvivalConfig survival;
    public Category category;
    public string[] requirements;
    public string[] enhancers;
    
    public Activity(string name, Category category, SurvivalConfig config = null, string requirements = null, string enhancers = null)
    {
        this.name = name;
        survival = config;
        this.category = category;
        // Null or empty strings leave these arrays null rather than empty, so every reader has to
        // check for null.
        if ( string.IsNullOrEmpty(requirements) == false)
        {
            this.requirements = requirements.Split('|');
        }
        if ( string.IsNullOrEmpty(enhancers) == false)
        {
            this.enhancers = enhancers.Split('|');
        }
    }

    /// <summary>
    /// When set, HouseState halves each of this activity's usage values.
    /// </summary>
    public bool lessEffective {get;set;}
}
