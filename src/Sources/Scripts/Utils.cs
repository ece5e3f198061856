/*
 * Static helpers for random picks, weighted picks, order-randomizing copies and cloning scene
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Utils : MonoBehaviour {

    public static T randomItem<T>(List<T> list) {
        return randomItem<T>(list.ToArray());
    }

    /// <summary>
    /// The array must be non-empty: Range(0, 0) returns 0 and indexing an empty array throws.
    /// </summary>
    public static T randomItem<T>(T[] array) {
        int i = UnityEngine.Random.Range(0, array.Length);
        return array[i];
    }

    /// <summary>
    /// Scales a value in 0..1 by the weight sum and walks cumulative weights. Example: weights {1,
    /// 3} and value 0.5 give 2; the first sum 1 is not above it, 4 is, so the second item returns.
    /// A value equal to the sum falls through to the last item.
    /// </summary>
    public static T randomItem<T>(T[] array, float[] probability, float randomValue = -1.0f) {

        if(randomValue == -1.0f)
            randomValue = Mathf.Clamp01(UnityEngine.Random.value);

        float sum = 0.0f;
        for (int i = 0; i < probability.Length; i++)
            sum += probability[i];

        randomValue *= sum;

        sum = 0;
        for (int i = 0; i < array.Length; i++) {
            sum += probability[i];
            if (randomValue < sum)
                return array[i];
        }

        return array[array.Length-1];
    }

    /// <summary>
    /// Returns a new list in random order, drawing and removing one random remaining element at a
    /// time; the input list is left unchanged.
    /// </summary>
    public static List<T> shuffle<T>(List<T> list) {

        List<T> original = new List<T>(list);
        List<T> clone    = new List<T>();

        int index;
        int count = list.Count;
        for (int i = 0; i < count; i++) {
            index = UnityEngine.Random.Range(0, original.Count);
            clone.Add(original[index]);
            original.RemoveAt(index);
        }

        return clone;
    }

    public static GameObject duplicate(GameObject template, Transform parent = null) {

        GameObject clone = GameObject.Instantiate(template);
        // The name is copied so lookups by object name, such as Game.showEquipment, match clones
        // too.
        clone.name = template.name;

        if (parent == null) parent = template.transform.parent;
        clone.transform.SetParent(parent);
        clone.transform.localScale = template.transform.localScale;
        clone.transform.localPosition = template.transform.position;
        clone.SetActive(true);

        return clone;
    }
}
