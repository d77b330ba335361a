/*
 * Shuffles a list in place by swapping each slot with one drawn from the rest of the list.
 */
using System;
using System.Collections.Generic;

namespace QuaraNo.Cms.Common;

public static class RandomHelperExtensions
{
    public static void Shuffle<T>(this RandomHelper randomHelper, IList<T> ts)
    {
        var count = ts.Count;

        // Lists with zero or one item skip the loop and stay unchanged.
        for (var i = 0; i < count - 1; i++)
        {
            var index = randomHelper.Int32(i, count);
            
            var tmp = ts[i];
            ts[i] = ts[index];
            ts[index] = tmp;
        }
    }
}
