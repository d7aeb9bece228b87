using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;

///<summary>
///A type-safe wrapper for Unity's Sorting Layers.
///</summary>
// This code is machine generated & should not be modified by hand.
public sealed class SRSortingLayers
{
    /// <summary>
    /// Version string of the generator that wrote this file. Nothing in this file reads it.
    /// </summary>
    private const string _tsInternal = "1.2.2-Unity5";

    public static SortingLayer Default { get { return __all[0]; } }
    public static SortingLayer speechbubble { get { return __all[1]; } }
    public static SortingLayer cameraFader { get { return __all[2]; } }

    private SRSortingLayers() { }

    /// <summary>
    /// Each name is paired with its numeric value exactly as generated. Keep every pair together,
    /// and keep the order matching the indexes used by the properties above.
    /// </summary>
    private static IList<SortingLayer> __all = new ReadOnlyCollection<SortingLayer>(new SortingLayer[]
    {
        new SortingLayer("Default", 0),
        new SortingLayer("speechbubble", 619688455),
        new SortingLayer("cameraFader", 419386701)
    });

    public static IList<SortingLayer> All { get { return __all; } }
}
