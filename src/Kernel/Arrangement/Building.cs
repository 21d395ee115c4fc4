/*
 * Holds a building as a list of stories, built from one story per array of units or from existing
 * stories. Heights reports each story's height in list order.
 */
using Alpha_Build.Kernel.Primitive.Frames;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Kernel.Arrangement;

public class Building : List<Story>
{
    public List<int> Heights => this.Select(i => i.Height).ToList();


    short[] ToShortArray(byte[] array)
    {
        return Array.ConvertAll(array, Convert.ToInt16);
    }

    uint[] ToIntArray(byte[] array)
    {
        return Array.ConvertAll(array, Convert.ToUInt32);
    }

    public Building(Instance_Unit[][] skelets)
    {
        AddRange(skelets.Select((s, level) => new Story(s, null)));
    }

    public Building(Instance_Unit[] skelets) : this(new[] { skelets })
    {
    }

    public Building()
    {
    }

    public Building(List<Story> skelets) : base(skelets)
    {
        // Stories are sorted with Story's default comparer, so Heights follows that order rather
        // than the order passed in.
        Sort();
    }
}
