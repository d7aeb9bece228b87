/*
 * Builds, for each of three nested classes, a fixed read-only list of Texture2D resource handles,
 * each pairing a frame name with a path under a Gifs folder. _19_Skiing and _12_Bikes also expose
 * each entry through a static property whose getter reads one fixed list index. The list is built
 * once, when the type initializes, so every getter call returns the same handle object from that
 * list. GetContentsRecursive copies the list into a lazily cached List on its first call. The
 * typed lookups and UnloadAll hand these lists to TypeSafeUtil for filtering or unloading.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;
using UnityEngine;
// ReSharper disable CheckNamespace

/// <summary>
/// Class <c>SRResources</c> is a generated class and cannot be edited.
/// </summary>
// ReSharper disable once UnusedTypeParameter
// ReSharper disable once InconsistentNaming
public sealed partial class SRResources 
{
// ReSharper restore once InconsistentNaming

    public sealed partial class Gifs
    {
        public sealed partial class _9_LivingRoomWelcome
        {
            /// <summary>
            /// The static constructor runs once, before the first use of the class, and assigns
            /// __ts_internal_resources there. Any code in this class that reads the field therefore
            /// sees the list already filled.
            /// </summary>
            static _9_LivingRoomWelcome()
            {
                // Holds 33 entries named "0" through "32", in shuffled rather than numeric order.
                // A lookup by position depends on this order, not on the names, so reordering the
                // array changes which frame a given index returns.
                __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
                {
                    new Resource<Texture2D>("28","Gifs/9 LivingRoomWelcome/28"),
                    new Resource<Texture2D>("8","Gifs/9 LivingRoomWelcome/8"),
                    new Resource<Texture2D>("25","Gifs/9 LivingRoomWelcome/25"),
                    new Resource<Texture2D>("12","Gifs/9 LivingRoomWelcome/12"),
                    new Resource<Texture2D>("9","Gifs/9 LivingRoomWelcome/9"),
                    new Resource<Texture2D>("29","Gifs/9 LivingRoomWelcome/29"),
                    new Resource<Texture2D>("18","Gifs/9 LivingRoomWelcome/18"),
                    new Resource<Texture2D>("4","Gifs/9 LivingRoomWelcome/4"),
                    new Resource<Texture2D>("1","Gifs/9 LivingRoomWelcome/1"),
                    new Resource<Texture2D>("22","Gifs/9 LivingRoomWelcome/22"),
                    new Resource<Texture2D>("14","Gifs/9 LivingRoomWelcome/14"),
                    new Resource<Texture2D>("2","Gifs/9 LivingRoomWelcome/2"),
                    new Resource<Texture2D>("7","Gifs/9 LivingRoomWelcome/7"),
                    new Resource<Texture2D>("16","Gifs/9 LivingRoomWelcome/16"),
                    new Resource<Texture2D>("5","Gifs/9 LivingRoomWelcome/5"),
                    new Resource<Texture2D>("0","Gifs/9 LivingRoomWelcome/0"),
                    new Resource<Texture2D>("10","Gifs/9 LivingRoomWelcome/10"),
                    new Resource<Texture2D>("3","Gifs/9 LivingRoomWelcome/3"),
                    new Resource<Texture2D>("15","Gifs/9 LivingRoomWelcome/15"),
                    new Resource<Texture2D>("19","Gifs/9 LivingRoomWelcome/19"),
                    new Resource<Texture2D>("26","Gifs/9 LivingRoomWelcome/26"),
                    new Resource<Texture2D>("21","Gifs/9 LivingRoomWelcome/21"),
                    new Resource<Texture2D>("23","Gifs/9 LivingRoomWelcome/23"),
                    new Resource<Texture2D>("27","Gifs/9 LivingRoomWelcome/27"),
                    new Resource<Texture2D>("11","Gifs/9 LivingRoomWelcome/11"),
                    new Resource<Texture2D>("30","Gifs/9 LivingRoomWelcome/30"),
                    new Resource<Texture2D>("31","Gifs/9 LivingRoomWelcome/31"),
                    new Resource<Texture2D>("6","Gifs/9 LivingRoomWelcome/6"),
                    new Resource<Texture2D>("13","Gifs/9 LivingRoomWelcome/13"),
                    new Resource<Texture2D>("32","Gifs/9 LivingRoomWelcome/32"),
                    new Resource<Texture2D>("20","Gifs/9 LivingRoomWelcome/20"),
                    new Resource<Texture2D>("17","Gifs/9 LivingRoomWelcome/17"),
                    new Resource<Texture2D>("24","Gifs/9 LivingRoomWelcome/24"),
                });
            }
        }
        /// <summary>
        /// Holds the 42 frames of the "Gifs/19 Skiing" folder, named "0" to "41". Unlike the other
        /// two classes it is not partial, so all its members live in this one declaration.
        /// </summary>
        public sealed class _19_Skiing
        {
            /// <summary>
            /// Set by a field initializer, which runs when the type initializes, before any
            /// property below can read it. Wrapping the array in a ReadOnlyCollection makes Add,
            /// Remove and index assignment through this IList throw NotSupportedException. The
            /// stored handles cannot be replaced, though the handle objects themselves are shared.
            /// </summary>
            private static IList<IResource> __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
            {
                new Resource<Texture2D>("39","Gifs/19 Skiing/39"),
                new Resource<Texture2D>("4","Gifs/19 Skiing/4"),
                new Resource<Texture2D>("41","Gifs/19 Skiing/41"),
                new Resource<Texture2D>("34","Gifs/19 Skiing/34"),
                new Resource<Texture2D>("32","Gifs/19 Skiing/32"),
                new Resource<Texture2D>("25","Gifs/19 Skiing/25"),
                new Resource<Texture2D>("40","Gifs/19 Skiing/40"),
                new Resource<Texture2D>("31","Gifs/19 Skiing/31"),
                new Resource<Texture2D>("23","Gifs/19 Skiing/23"),
                new Resource<Texture2D>("38","Gifs/19 Skiing/38"),
                new Resource<Texture2D>("17","Gifs/19 Skiing/17"),
                new Resource<Texture2D>("18","Gifs/19 Skiing/18"),
                new Resource<Texture2D>("27","Gifs/19 Skiing/27"),
                new Resource<Texture2D>("1","Gifs/19 Skiing/1"),
                new Resource<Texture2D>("0","Gifs/19 Skiing/0"),
                new Resource<Texture2D>("10","Gifs/19 Skiing/10"),
                new Resource<Texture2D>("7","Gifs/19 Skiing/7"),
                new Resource<Texture2D>("16","Gifs/19 Skiing/16"),
                new Resource<Texture2D>("30","Gifs/19 Skiing/30"),
                new Resource<Texture2D>("15","Gifs/19 Skiing/15"),
                new Resource<Texture2D>("35","Gifs/19 Skiing/35"),
                new Resource<Texture2D>("28","Gifs/19 Skiing/28"),
                new Resource<Texture2D>("33","Gifs/19 Skiing/33"),
                new Resource<Texture2D>("8","Gifs/19 Skiing/8"),
                new Resource<Texture2D>("20","Gifs/19 Skiing/20"),
                new Resource<Texture2D>("22","Gifs/19 Skiing/22"),
                new Resource<Texture2D>("36","Gifs/19 Skiing/36"),
                new Resource<Texture2D>("26","Gifs/19 Skiing/26"),
                new Resource<Texture2D>("13","Gifs/19 Skiing/13"),
                new Resource<Texture2D>("37","Gifs/19 Skiing/37"),
                new Resource<Texture2D>("24","Gifs/19 Skiing/24"),
                new Resource<Texture2D>("11","Gifs/19 Skiing/11"),
                new Resource<Texture2D>("14","Gifs/19 Skiing/14"),
                new Resource<Texture2D>("3","Gifs/19 Skiing/3"),
                new Resource<Texture2D>("12","Gifs/19 Skiing/12"),
                new Resource<Texture2D>("21","Gifs/19 Skiing/21"),
                new Resource<Texture2D>("29","Gifs/19 Skiing/29"),
                new Resource<Texture2D>("5","Gifs/19 Skiing/5"),
                new Resource<Texture2D>("6","Gifs/19 Skiing/6"),
                new Resource<Texture2D>("2","Gifs/19 Skiing/2"),
                new Resource<Texture2D>("9","Gifs/19 Skiing/9"),
                new Resource<Texture2D>("19","Gifs/19 Skiing/19"),
            });
            /// <summary>
            /// A private constructor leaves no way to create an instance from outside. The class is
            /// used only through its static members.
            /// </summary>
            private _19_Skiing() { }
            /// <summary>
            /// Each getter's name matches the name of the list entry at its fixed index, not the
            /// index itself. Here _39 reads index 0 because "39" is the first entry. The cast from
            /// IResource to Resource&lt;Texture2D&gt; throws InvalidCastException if the entry at
            /// that position is of another type. The array and these indices must therefore change
            /// together.
            /// </summary>
            public static Resource<Texture2D> _39 { get { return (Resource<Texture2D>)__ts_internal_resources[0]; } }
            public static Resource<Texture2D> _4 { get { return (Resource<Texture2D>)__ts_internal_resources[1]; } }
            public static Resource<Texture2D> _41 { get { return (Resource<Texture2D>)__ts_internal_resources[2]; } }
            public static Resource<Texture2D> _34 { get { return (Resource<Texture2D>)__ts_internal_resources[3]; } }
            public static Resource<Texture2D> _32 { get { return (Resource<Texture2D>)__ts_internal_resources[4]; } }
            public static Resource<Texture2D> _25 { get { return (Resource<Texture2D>)__ts_internal_resources[5]; } }
            public static Resource<Texture2D> _40 { get { return (Resource<Texture2D>)__ts_internal_resources[6]; } }
            public static Resource<Texture2D> _31 { get { return (Resource<Texture2D>)__ts_internal_resources[7]; } }
            public static Resource<Texture2D> _23 { get { return (Resource<Texture2D>)__ts_internal_resources[8]; } }
            public static Resource<Texture2D> _38 { get { return (Resource<Texture2D>)__ts_internal_resources[9]; } }
            public static Resource<Texture2D> _17 { get { return (Resource<Texture2D>)__ts_internal_resources[10]; } }
            public static Resource<Texture2D> _18 { get { return (Resource<Texture2D>)__ts_internal_resources[11]; } }
            public static Resource<Texture2D> _27 { get { return (Resource<Texture2D>)__ts_internal_resources[12]; } }
            public static Resource<Texture2D> _1 { get { return (Resource<Texture2D>)__ts_internal_resources[13]; } }
            /// <summary>
            /// Shows the mismatch between name and index. "0" is the fifteenth entry in the array,
            /// so _0 reads index 14. Counting the entries above, from 0, gives each getter's index.
            /// </summary>
            public static Resource<Texture2D> _0 { get { return (Resource<Texture2D>)__ts_internal_resources[14]; } }
            public static Resource<Texture2D> _10 { get { return (Resource<Texture2D>)__ts_internal_resources[15]; } }
            public static Resource<Texture2D> _7 { get { return (Resource<Texture2D>)__ts_internal_resources[16]; } }
            public static Resource<Texture2D> _16 { get { return (Resource<Texture2D>)__ts_internal_resources[17]; } }
            public static Resource<Texture2D> _30 { get { return (Resource<Texture2D>)__ts_internal_resources[18]; } }
            public static Resource<Texture2D> _15 { get { return (Resource<Texture2D>)__ts_internal_resources[19]; } }
            public static Resource<Texture2D> _35 { get { return (Resource<Texture2D>)__ts_internal_resources[20]; } }
            public static Resource<Texture2D> _28 { get { return (Resource<Texture2D>)__ts_internal_resources[21]; } }
            public static Resource<Texture2D> _33 { get { return (Resource<Texture2D>)__ts_internal_resources[22]; } }
            public static Resource<Texture2D> _8 { get { return (Resource<Texture2D>)__ts_internal_resources[23]; } }
            public static Resource<Texture2D> _20 { get { return (Resource<Texture2D>)__ts_internal_resources[24]; } }
            public static Resource<Texture2D> _22 { get { return (Resource<Texture2D>)__ts_internal_resources[25]; } }
            public static Resource<Texture2D> _36 { get { return (Resource<Texture2D>)__ts_internal_resources[26]; } }
            public static Resource<Texture2D> _26 { get { return (Resource<Texture2D>)__ts_internal_resources[27]; } }
            public static Resource<Texture2D> _13 { get { return (Resource<Texture2D>)__ts_internal_resources[28]; } }
            public static Resource<Texture2D> _37 { get { return (Resource<Texture2D>)__ts_internal_resources[29]; } }
            public static Resource<Texture2D> _24 { get { return (Resource<Texture2D>)__ts_internal_resources[30]; } }
            public static Resource<Texture2D> _11 { get { return (Resource<Texture2D>)__ts_internal_resources[31]; } }
            public static Resource<Texture2D> _14 { get { return (Resource<Texture2D>)__ts_internal_resources[32]; } }
            public static Resource<Texture2D> _3 { get { return (Resource<Texture2D>)__ts_internal_resources[33]; } }
            public static Resource<Texture2D> _12 { get { return (Resource<Texture2D>)__ts_internal_resources[34]; } }
            public static Resource<Texture2D> _21 { get { return (Resource<Texture2D>)__ts_internal_resources[35]; } }
            public static Resource<Texture2D> _29 { get { return (Resource<Texture2D>)__ts_internal_resources[36]; } }
            public static Resource<Texture2D> _5 { get { return (Resource<Texture2D>)__ts_internal_resources[37]; } }
            public static Resource<Texture2D> _6 { get { return (Resource<Texture2D>)__ts_internal_resources[38]; } }
            public static Resource<Texture2D> _2 { get { return (Resource<Texture2D>)__ts_internal_resources[39]; } }
            public static Resource<Texture2D> _9 { get { return (Resource<Texture2D>)__ts_internal_resources[40]; } }
            /// <summary>
            /// The last getter reads index 41, one less than the 42 entries. Removing an entry
            /// without renumbering would make the higher getters return the wrong frame. It would
            /// also make this one throw ArgumentOutOfRangeException.
            /// </summary>
            public static Resource<Texture2D> _19 { get { return (Resource<Texture2D>)__ts_internal_resources[41]; } }
            /// <summary>
            /// Starts as null and is set on the first call to GetContentsRecursive. The null check
            /// there is the only sign of whether the copy has been made yet.
            /// </summary>
            private static IList<IResource> __ts_internal_recursiveLookupCache;
            /// <summary>
            /// Returns the read-only list itself rather than a copy. Every caller shares the same
            /// object, and any attempt to modify it throws.
            /// </summary>
            public static IList<IResource> GetContents() { return __ts_internal_resources; }
            /// <summary>
            /// With no nested classes inside this one, the recursive list ends up holding exactly
            /// the entries of GetContents, in the same order, 42 of them. The difference is that it
            /// is a separate List instance built once and reused.
            /// </summary>
            public static IList<IResource> GetContentsRecursive()
            {
                // On any call after the first, the cached List is returned at once without
                // building a new one. All callers then get the same instance.
                if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
                var list = new List<IResource>();
                // AddRange copies the 42 handle references, not the textures, into the new List,
                // keeping the array order. Index 14 here is still the "0" entry.
                list.AddRange(__ts_internal_resources);
                __ts_internal_recursiveLookupCache = list;
                return __ts_internal_recursiveLookupCache;
            }
            /// <summary>
            /// Object here resolves to UnityEngine.Object, since the file imports UnityEngine and
            /// not System. TResource must therefore be a Unity asset type such as Texture2D. The
            /// filtering by type is done by TypeSafeUtil.GetResourcesOfType over the direct list.
            /// </summary>
            public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object { return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents()); }
            /// <summary>
            /// Works like the generic GetContents but filters the cached recursive list. In this
            /// class that holds the same entries, so both give the same result for the same type
            /// argument.
            /// </summary>
            public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object { return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive()); }
            /// <summary>
            /// Passes the direct list to TypeSafeUtil.UnloadAll, so the unload covers all 42
            /// entries of this class in one call.
            /// </summary>
            public static void UnloadAll() { TypeSafeUtil.UnloadAll(GetContents()); }
            /// <summary>
            /// Runs TypeSafeUtil.UnloadAll over the cached recursive list, which here holds the
            /// same entries as the direct one.
            /// </summary>
            private void UnloadAllRecursive() { TypeSafeUtil.UnloadAll(GetContentsRecursive()); }
        }
        public sealed partial class _12_Bikes
        {
            /// <summary>
            /// Holds the 37 frames of the "Gifs/12 Bikes" folder, named "0" to "36" and listed out
            /// of numeric order. It follows the same layout and rules as the Skiing list: it is
            /// read-only after the type initializes, and the getters below depend on each entry's
            /// position.
            /// </summary>
            private static IList<IResource> __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
            {
                new Resource<Texture2D>("26","Gifs/12 Bikes/26"),
                new Resource<Texture2D>("13","Gifs/12 Bikes/13"),
                new Resource<Texture2D>("35","Gifs/12 Bikes/35"),
                new Resource<Texture2D>("8","Gifs/12 Bikes/8"),
                new Resource<Texture2D>("17","Gifs/12 Bikes/17"),
                new Resource<Texture2D>("25","Gifs/12 Bikes/25"),
                new Resource<Texture2D>("7","Gifs/12 Bikes/7"),
                new Resource<Texture2D>("20","Gifs/12 Bikes/20"),
                new Resource<Texture2D>("29","Gifs/12 Bikes/29"),
                new Resource<Texture2D>("14","Gifs/12 Bikes/14"),
                new Resource<Texture2D>("22","Gifs/12 Bikes/22"),
                new Resource<Texture2D>("23","Gifs/12 Bikes/23"),
                new Resource<Texture2D>("6","Gifs/12 Bikes/6"),
                new Resource<Texture2D>("30","Gifs/12 Bikes/30"),
                new Resource<Texture2D>("28","Gifs/12 Bikes/28"),
                new Resource<Texture2D>("33","Gifs/12 Bikes/33"),
                new Resource<Texture2D>("21","Gifs/12 Bikes/21"),
                new Resource<Texture2D>("3","Gifs/12 Bikes/3"),
                new Resource<Texture2D>("11","Gifs/12 Bikes/11"),
                new Resource<Texture2D>("31","Gifs/12 Bikes/31"),
                new Resource<Texture2D>("27","Gifs/12 Bikes/27"),
                new Resource<Texture2D>("18","Gifs/12 Bikes/18"),
                new Resource<Texture2D>("36","Gifs/12 Bikes/36"),
                new Resource<Texture2D>("12","Gifs/12 Bikes/12"),
                new Resource<Texture2D>("9","Gifs/12 Bikes/9"),
                new Resource<Texture2D>("15","Gifs/12 Bikes/15"),
                new Resource<Texture2D>("16","Gifs/12 Bikes/16"),
                new Resource<Texture2D>("4","Gifs/12 Bikes/4"),
                new Resource<Texture2D>("34","Gifs/12 Bikes/34"),
                new Resource<Texture2D>("24","Gifs/12 Bikes/24"),
                new Resource<Texture2D>("19","Gifs/12 Bikes/19"),
                new Resource<Texture2D>("32","Gifs/12 Bikes/32"),
                new Resource<Texture2D>("10","Gifs/12 Bikes/10"),
                new Resource<Texture2D>("0","Gifs/12 Bikes/0"),
                new Resource<Texture2D>("2","Gifs/12 Bikes/2"),
                new Resource<Texture2D>("1","Gifs/12 Bikes/1"),
                new Resource<Texture2D>("5","Gifs/12 Bikes/5"),
            });
            /// <summary>
            /// As in the Skiing class, the private constructor keeps the class from being created,
            /// so only its static members are used.
            /// </summary>
            private _12_Bikes() { }
            /// <summary>
            /// _26 reads index 0 because "26" is the first Bikes entry. Each getter's index is the
            /// position of its same-named entry in the array above. The indices run from 0 to 36,
            /// one per entry.
            /// </summary>
            public static Resource<Texture2D> _26 { get { return (Resource<Texture2D>)__ts_internal_resources[0]; } }
            public static Resource<Texture2D> _13 { get { return (Resource<Texture2D>)__ts_internal_resources[1]; } }
            public static Resource<Texture2D> _35 { get { return (Resource<Texture2D>)__ts_internal_resources[2]; } }
            public static Resource<Texture2D> _8 { get { return (Resource<Texture2D>)__ts_internal_resources[3]; } }
            public static Resource<Texture2D> _17 { get { return (Resource<Texture2D>)__ts_internal_resources[4]; } }
            public static Resource<Texture2D> _25 { get { return (Resource<Texture2D>)__ts_internal_resources[5]; } }
            public static Resource<Texture2D> _7 { get { return (Resource<Texture2D>)__ts_internal_resources[6]; } }
            public static Resource<Texture2D> _20 { get { return (Resource<Texture2D>)__ts_internal_resources[7]; } }
            public static Resource<Texture2D> _29 { get { return (Resource<Texture2D>)__ts_internal_resources[8]; } }
            public static Resource<Texture2D> _14 { get { return (Resource<Texture2D>)__ts_internal_resources[9]; } }
            public static Resource<Texture2D> _22 { get { return (Resource<Texture2D>)__ts_internal_resources[10]; } }
            public static Resource<Texture2D> _23 { get { return (Resource<Texture2D>)__ts_internal_resources[11]; } }
            public static Resource<Texture2D> _6 { get { return (Resource<Texture2D>)__ts_internal_resources[12]; } }
            public static Resource<Texture2D> _30 { get { return (Resource<Texture2D>)__ts_internal_resources[13]; } }
            public static Resource<Texture2D> _28 { get { return (Resource<Texture2D>)__ts_internal_resources[14]; } }
            public static Resource<Texture2D> _33 { get { return (Resource<Texture2D>)__ts_internal_resources[15]; } }
            public static Resource<Texture2D> _21 { get { return (Resource<Texture2D>)__ts_internal_resources[16]; } }
            public static Resource<Texture2D> _3 { get { return (Resource<Texture2D>)__ts_internal_resources[17]; } }
            public static Resource<Texture2D> _11 { get { return (Resource<Texture2D>)__ts_internal_resources[18]; } }
            public static Resource<Texture2D> _31 { get { return (Resource<Texture2D>)__ts_internal_resources[19]; } }
            public static Resource<Texture2D> _27 { get { return (Resource<Texture2D>)__ts_internal_resources[20]; } }
            public static Resource<Texture2D> _18 { get { return (Resource<Texture2D>)__ts_internal_resources[21]; } }
            public static Resource<Texture2D> _36 { get { return (Resource<Texture2D>)__ts_internal_resources[22]; } }
            public static Resource<Texture2D> _12 { get { return (Resource<Texture2D>)__ts_internal_resources[23]; } }
            public static Resource<Texture2D> _9 { get { return (Resource<Texture2D>)__ts_internal_resources[24]; } }
            public static Resource<Texture2D> _15 { get { return (Resource<Texture2D>)__ts_internal_resources[25]; } }
            public static Resource<Texture2D> _16 { get { return (Resource<Texture2D>)__ts_internal_resources[26]; } }
            public static Resource<Texture2D> _4 { get { return (Resource<Texture2D>)__ts_internal_resources[27]; } }
            public static Resource<Texture2D> _34 { get { return (Resource<Texture2D>)__ts_internal_resources[28]; } }
            public static Resource<Texture2D> _24 { get { return (Resource<Texture2D>)__ts_internal_resources[29]; } }
            public static Resource<Texture2D> _19 { get { return (Resource<Texture2D>)__ts_internal_resources[30]; } }
            public static Resource<Texture2D> _32 { get { return (Resource<Texture2D>)__ts_internal_resources[31]; } }
            public static Resource<Texture2D> _10 { get { return (Resource<Texture2D>)__ts_internal_resources[32]; } }
            /// <summary>
            /// "0" is the thirty-fourth entry of the Bikes array, so _0 reads index 33. Moving that
            /// entry in the array without updating this index would return a different frame.
            /// </summary>
            public static Resource<Texture2D> _0 { get { return (Resource<Texture2D>)__ts_internal_resources[33]; } }
            public static Resource<Texture2D> _2 { get { return (Resource<Texture2D>)__ts_internal_resources[34]; } }
            public static Resource<Texture2D> _1 { get { return (Resource<Texture2D>)__ts_internal_resources[35]; } }
            /// <summary>
            /// Index 36 is the last valid position among 37 entries. Any getter index past it
            /// throws ArgumentOutOfRangeException when read.
            /// </summary>
            public static Resource<Texture2D> _5 { get { return (Resource<Texture2D>)__ts_internal_resources[36]; } }
            /// <summary>
            /// Null until GetContentsRecursive first runs. After that it keeps the same List for
            /// all later calls.
            /// </summary>
            private static IList<IResource> __ts_internal_recursiveLookupCache;
            /// <summary>
            /// Returns the shared read-only Bikes list; callers cannot change it.
            /// </summary>
            public static IList<IResource> GetContents() { return __ts_internal_resources; }
            /// <summary>
            /// Builds the cached copy only on the first call. With nothing nested in this class, it
            /// holds the same 37 entries, in the same order.
            /// </summary>
            public static IList<IResource> GetContentsRecursive()
            {
                if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
                var list = new List<IResource>();
                list.AddRange(__ts_internal_resources);
                __ts_internal_recursiveLookupCache = list;
                return __ts_internal_recursiveLookupCache;
            }
            /// <summary>
            /// TResource is limited to UnityEngine.Object subtypes. TypeSafeUtil does the filtering
            /// over the direct list.
            /// </summary>
            public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object { return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents()); }
            public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object { return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive()); }
            /// <summary>
            /// Hands all 37 direct entries to TypeSafeUtil.UnloadAll.
            /// </summary>
            public static void UnloadAll() { TypeSafeUtil.UnloadAll(GetContents()); }
            private void UnloadAllRecursive() { TypeSafeUtil.UnloadAll(GetContentsRecursive()); }
        }
    }
}
