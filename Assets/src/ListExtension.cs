/*
 * Adds a list extension that returns a uniformly chosen element using one shared System.Random,
 * with a shortcut for one-element lists.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtension
{
    private static readonly System.Random _rnd = new System.Random();


    //Get a random element in a List
    public static T GetRandomElement<T>(this List<T> list)
    {
        if (list.Count == 0)
        {
            Debug.LogError("List is null");
        }
        else if (list.Count == 1)
        {
            return list[0];
        }
        int max = list.Count;
        // Next's upper bound is exclusive, so the index falls in 0 to Count − 1.
        int targetIndex = _rnd.Next(0, max);

        return list[targetIndex];
    }

}
