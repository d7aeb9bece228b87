/*
 * Lists the assets in several resource folders as typed handles, with one static class per folder.
 * Each class's static constructor fills a read-only list of Resource entries, each with a name and
 * a path. The named properties read fixed positions in that list, so list order and property
 * indexes must stay in step. GetContents returns the list. GetContentsRecursive copies it once and
 * caches the copy. The generic overloads and UnloadAll pass one of these lists to TypeSafeUtil for
 * filtering by asset type or unloading.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using TypeSafe;

///<summary>
///Type Safe wrappers for general resource information.
///</summary>
// This code is machine generated & should not be modified by hand.
public sealed partial class SRResources
{
    public sealed partial class Gifs
    {
        public sealed partial class _12_Bikes
        {
            /// <summary>
            /// Runs once, before the first use of the class, and fills its resource list with 37
            /// Texture2D entries named "0" through "36". They are not in numeric order: position 0
            /// holds "26" and position 33 holds "0". Any code that indexes this list must use the
            /// list position, not the number in the name.
            /// </summary>
            static _12_Bikes()
            {
                // Wrapping the array in a ReadOnlyCollection makes Add, Remove and index
                // assignment through this list throw NotSupportedException. The set of entries
                // stays fixed after type initialisation.
                __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
                {
                    new Resource<Texture2D>("26", "Gifs/12 Bikes/26"), // 0
                    new Resource<Texture2D>("13", "Gifs/12 Bikes/13"), // 1
                    new Resource<Texture2D>("35", "Gifs/12 Bikes/35"), // 2
                    new Resource<Texture2D>("8", "Gifs/12 Bikes/8"), // 3
                    new Resource<Texture2D>("17", "Gifs/12 Bikes/17"), // 4
                    new Resource<Texture2D>("25", "Gifs/12 Bikes/25"), // 5
                    new Resource<Texture2D>("7", "Gifs/12 Bikes/7"), // 6
                    new Resource<Texture2D>("20", "Gifs/12 Bikes/20"), // 7
                    new Resource<Texture2D>("29", "Gifs/12 Bikes/29"), // 8
                    new Resource<Texture2D>("14", "Gifs/12 Bikes/14"), // 9
                    new Resource<Texture2D>("22", "Gifs/12 Bikes/22"), // 10
                    new Resource<Texture2D>("23", "Gifs/12 Bikes/23"), // 11
                    new Resource<Texture2D>("6", "Gifs/12 Bikes/6"), // 12
                    new Resource<Texture2D>("30", "Gifs/12 Bikes/30"), // 13
                    new Resource<Texture2D>("28", "Gifs/12 Bikes/28"), // 14
                    new Resource<Texture2D>("33", "Gifs/12 Bikes/33"), // 15
                    new Resource<Texture2D>("21", "Gifs/12 Bikes/21"), // 16
                    new Resource<Texture2D>("3", "Gifs/12 Bikes/3"), // 17
                    new Resource<Texture2D>("11", "Gifs/12 Bikes/11"), // 18
                    new Resource<Texture2D>("31", "Gifs/12 Bikes/31"), // 19
                    new Resource<Texture2D>("27", "Gifs/12 Bikes/27"), // 20
                    new Resource<Texture2D>("18", "Gifs/12 Bikes/18"), // 21
                    new Resource<Texture2D>("36", "Gifs/12 Bikes/36"), // 22
                    new Resource<Texture2D>("12", "Gifs/12 Bikes/12"), // 23
                    new Resource<Texture2D>("9", "Gifs/12 Bikes/9"), // 24
                    new Resource<Texture2D>("15", "Gifs/12 Bikes/15"), // 25
                    new Resource<Texture2D>("16", "Gifs/12 Bikes/16"), // 26
                    new Resource<Texture2D>("4", "Gifs/12 Bikes/4"), // 27
                    new Resource<Texture2D>("34", "Gifs/12 Bikes/34"), // 28
                    new Resource<Texture2D>("24", "Gifs/12 Bikes/24"), // 29
                    new Resource<Texture2D>("19", "Gifs/12 Bikes/19"), // 30
                    new Resource<Texture2D>("32", "Gifs/12 Bikes/32"), // 31
                    new Resource<Texture2D>("10", "Gifs/12 Bikes/10"), // 32
                    new Resource<Texture2D>("0", "Gifs/12 Bikes/0"), // 33
                    new Resource<Texture2D>("2", "Gifs/12 Bikes/2"), // 34
                    new Resource<Texture2D>("1", "Gifs/12 Bikes/1"), // 35
                    new Resource<Texture2D>("5", "Gifs/12 Bikes/5"), // 36
                });
            }
        }
    }

    /// <summary>
    /// Handles for the Material assets under the "Fonts &amp; Materials" path, 14 entries at
    /// positions 0 to 13.
    /// </summary>
    public sealed class Fonts_Materials
    {
        /// <summary>
        /// Set once by the static constructor and read by every property and lookup method below.
        /// The index in each property getter refers to a position in this list.
        /// </summary>
        private static IList<IResource> __ts_internal_resources;

        /// <summary>
        /// The runtime runs this before the first property or method access, so the list is never
        /// null when a getter reads it.
        /// </summary>
        static Fonts_Materials()
        {
            // The first argument is the entry's name and the second is its path. The trailing "//
            // n" marks the position that the matching property reads, so inserting or reordering
            // entries here moves assets under the wrong property names.
            __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
            {
                new Resource<Material>("Anton SDF - Drop Shadow", "Fonts & Materials/Anton SDF - Drop Shadow"), // 0
                new Resource<Material>("Anton SDF - Outline", "Fonts & Materials/Anton SDF - Outline"), // 1
                new Resource<Material>("LiberationSans SDF - Drop Shadow", "Fonts & Materials/LiberationSans SDF - Drop Shadow"), // 2
                new Resource<Material>("Bangers SDF Logo", "Fonts & Materials/Bangers SDF Logo"), // 3
                new Resource<Material>("LiberationSans SDF - Metalic Green", "Fonts & Materials/LiberationSans SDF - Metalic Green"), // 4
                new Resource<Material>("LiberationSans SDF Black Outline", "Fonts & Materials/LiberationSans SDF Black Outline"), // 5
                new Resource<Material>("LiberationSans SDF - Soft Mask", "Fonts & Materials/LiberationSans SDF - Soft Mask"), // 6
                new Resource<Material>("LiberationSans SDF - Overlay", "Fonts & Materials/LiberationSans SDF - Overlay"), // 7
                new Resource<Material>("Roboto-Bold SDF - Surface", "Fonts & Materials/Roboto-Bold SDF - Surface"), // 8
                new Resource<Material>("Bangers SDF - Outline", "Fonts & Materials/Bangers SDF - Outline"), // 9
                new Resource<Material>("Roboto-Bold SDF - Drop Shadow", "Fonts & Materials/Roboto-Bold SDF - Drop Shadow"), // 10
                new Resource<Material>("Bangers SDF Glow", "Fonts & Materials/Bangers SDF Glow"), // 11
                new Resource<Material>("Bangers SDF - Drop Shadow", "Fonts & Materials/Bangers SDF - Drop Shadow"), // 12
                new Resource<Material>("LiberationSans SDF - Outline", "Fonts & Materials/LiberationSans SDF - Outline"), // 13
            });
        }

        /// <summary>
        /// A private constructor with only static members means the class is never instantiated
        /// from outside and is used only through its static API.
        /// </summary>
        private Fonts_Materials() { }

        /// <summary>
        /// Each getter casts the stored IResource back to Resource&lt;Material&gt;. If the entry at
        /// that position held another asset type, the cast would throw InvalidCastException.
        /// </summary>
        public static Resource<Material> Anton_SDF_Drop_Shadow { get { return (Resource<Material>)__ts_internal_resources[0]; } }
        public static Resource<Material> Anton_SDF_Outline { get { return (Resource<Material>)__ts_internal_resources[1]; } }
        public static Resource<Material> LiberationSans_SDF_Drop_Shadow { get { return (Resource<Material>)__ts_internal_resources[2]; } }
        public static Resource<Material> Bangers_SDF_Logo { get { return (Resource<Material>)__ts_internal_resources[3]; } }
        public static Resource<Material> LiberationSans_SDF_Metalic_Green { get { return (Resource<Material>)__ts_internal_resources[4]; } }
        public static Resource<Material> LiberationSans_SDF_Black_Outline { get { return (Resource<Material>)__ts_internal_resources[5]; } }
        public static Resource<Material> LiberationSans_SDF_Soft_Mask { get { return (Resource<Material>)__ts_internal_resources[6]; } }
        public static Resource<Material> LiberationSans_SDF_Overlay { get { return (Resource<Material>)__ts_internal_resources[7]; } }
        public static Resource<Material> RobotoBold_SDF_Surface { get { return (Resource<Material>)__ts_internal_resources[8]; } }
        public static Resource<Material> Bangers_SDF_Outline { get { return (Resource<Material>)__ts_internal_resources[9]; } }
        public static Resource<Material> RobotoBold_SDF_Drop_Shadow { get { return (Resource<Material>)__ts_internal_resources[10]; } }
        public static Resource<Material> Bangers_SDF_Glow { get { return (Resource<Material>)__ts_internal_resources[11]; } }
        public static Resource<Material> Bangers_SDF_Drop_Shadow { get { return (Resource<Material>)__ts_internal_resources[12]; } }
        public static Resource<Material> LiberationSans_SDF_Outline { get { return (Resource<Material>)__ts_internal_resources[13]; } }

        /// <summary>
        /// Returns the shared read-only list itself rather than a copy, so callers all see the same
        /// instance.
        /// </summary>
        public static IList<IResource> GetContents()
        {
            return __ts_internal_resources;
        }

        /// <summary>
        /// Null until GetContentsRecursive first runs, then holds the list it built. It stays set
        /// for the life of the type.
        /// </summary>
        private static IList<IResource> __ts_internal_recursiveLookupCache;
        /// <summary>
        /// Returns the cached list if one exists. Otherwise it copies GetContents into a new List,
        /// stores it and returns it. Later calls return that same List instance. This class
        /// declares no nested classes, so the result holds the same 14 entries as GetContents.
        /// </summary>
        public static IList<IResource> GetContentsRecursive()
        {
            if (__ts_internal_recursiveLookupCache != null)
            {
                return __ts_internal_recursiveLookupCache;
            }
            else
            {
                // Unlike GetContents, this is a mutable List<IResource>. Callers get the same
                // instance on every call, so any change they make to it shows up in later calls.
                var contents = new List<IResource>();
                contents.AddRange(GetContents());

                __ts_internal_recursiveLookupCache = contents;
                return __ts_internal_recursiveLookupCache;
            }
        }

        /// <summary>
        /// Object here resolves to UnityEngine.Object, since the file imports UnityEngine and not
        /// System. The full list goes to TypeSafeUtil.GetResourcesOfType, which builds a
        /// List&lt;Resource&lt;TResource&gt;&gt; from it.
        /// </summary>
        public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
        }

        /// <summary>
        /// Same as the overload above, but it works from the cached list, so the first call also
        /// builds that cache.
        /// </summary>
        public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
        }

        /// <summary>
        /// Passes every entry of this folder's list to TypeSafeUtil.UnloadAll.
        /// </summary>
        public static void UnloadAll()
        {
            TypeSafeUtil.UnloadAll(GetContents());
        }

        /// <summary>
        /// An instance method, while the constructor is private. It unloads the entries of the
        /// cached list, building the cache first if needed.
        /// </summary>
        private void UnloadAllRecursive()
        {
            TypeSafeUtil.UnloadAll(GetContentsRecursive());
        }
    }

    /// <summary>
    /// Handles for the assets under the "Shaders" path: 13 entries that mix Shader and TextAsset
    /// types.
    /// </summary>
    public sealed class Shaders
    {
        /// <summary>
        /// Filled once by the static constructor. Property getters read fixed positions in it.
        /// </summary>
        private static IList<IResource> __ts_internal_resources;

        /// <summary>
        /// Runs before first use, so getters always find the list assigned.
        /// </summary>
        static Shaders()
        {
            // Positions 1, 5 and 8 hold Resource<TextAsset> entries and the rest hold
            // Resource<Shader>. The getters below must cast to the matching type for each
            // position.
            __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
            {
                new Resource<Shader>("TMP_Bitmap-Mobile", "Shaders/TMP_Bitmap-Mobile"), // 0
                new Resource<TextAsset>("TMPro_Surface", "Shaders/TMPro_Surface"), // 1
                new Resource<Shader>("TMP_SDF-Surface", "Shaders/TMP_SDF-Surface"), // 2
                new Resource<Shader>("TMP_SDF", "Shaders/TMP_SDF"), // 3
                new Resource<Shader>("TMP_SDF-Mobile Overlay", "Shaders/TMP_SDF-Mobile Overlay"), // 4
                new Resource<TextAsset>("TMPro_Properties", "Shaders/TMPro_Properties"), // 5
                new Resource<Shader>("TMP_SDF-Surface-Mobile", "Shaders/TMP_SDF-Surface-Mobile"), // 6
                new Resource<Shader>("TMP_SDF Overlay", "Shaders/TMP_SDF Overlay"), // 7
                new Resource<TextAsset>("TMPro", "Shaders/TMPro"), // 8
                new Resource<Shader>("TMP_SDF-Mobile Masking", "Shaders/TMP_SDF-Mobile Masking"), // 9
                new Resource<Shader>("TMP_Bitmap", "Shaders/TMP_Bitmap"), // 10
                new Resource<Shader>("TMP_Sprite", "Shaders/TMP_Sprite"), // 11
                new Resource<Shader>("TMP_SDF-Mobile", "Shaders/TMP_SDF-Mobile"), // 12
            });
        }

        private Shaders() { }

        /// <summary>
        /// The cast is to Resource&lt;Shader&gt; because position 0 was created as
        /// Resource&lt;Shader&gt;.
        /// </summary>
        public static Resource<Shader> TMP_BitmapMobile { get { return (Resource<Shader>)__ts_internal_resources[0]; } }
        /// <summary>
        /// Position 1 was created as Resource&lt;TextAsset&gt;, so this getter's cast and return
        /// type are TextAsset. A Shader cast here would throw InvalidCastException.
        /// </summary>
        public static Resource<TextAsset> TMPro_Surface { get { return (Resource<TextAsset>)__ts_internal_resources[1]; } }
        public static Resource<Shader> TMP_SDFSurface { get { return (Resource<Shader>)__ts_internal_resources[2]; } }
        public static Resource<Shader> TMP_SDF { get { return (Resource<Shader>)__ts_internal_resources[3]; } }
        public static Resource<Shader> TMP_SDFMobile_Overlay { get { return (Resource<Shader>)__ts_internal_resources[4]; } }
        public static Resource<TextAsset> TMPro_Properties { get { return (Resource<TextAsset>)__ts_internal_resources[5]; } }
        public static Resource<Shader> TMP_SDFSurfaceMobile { get { return (Resource<Shader>)__ts_internal_resources[6]; } }
        public static Resource<Shader> TMP_SDF_Overlay { get { return (Resource<Shader>)__ts_internal_resources[7]; } }
        public static Resource<TextAsset> TMPro { get { return (Resource<TextAsset>)__ts_internal_resources[8]; } }
        public static Resource<Shader> TMP_SDFMobile_Masking { get { return (Resource<Shader>)__ts_internal_resources[9]; } }
        public static Resource<Shader> TMP_Bitmap { get { return (Resource<Shader>)__ts_internal_resources[10]; } }
        public static Resource<Shader> TMP_Sprite { get { return (Resource<Shader>)__ts_internal_resources[11]; } }
        public static Resource<Shader> TMP_SDFMobile { get { return (Resource<Shader>)__ts_internal_resources[12]; } }

        /// <summary>
        /// Returns the shared read-only list unchanged.
        /// </summary>
        public static IList<IResource> GetContents()
        {
            return __ts_internal_resources;
        }

        /// <summary>
        /// Starts as null. GetContentsRecursive assigns it on its first call and reuses it after
        /// that.
        /// </summary>
        private static IList<IResource> __ts_internal_recursiveLookupCache;
        /// <summary>
        /// Builds a List copy of GetContents on the first call and returns that same instance
        /// afterwards. With no nested classes here, it holds the same 13 entries.
        /// </summary>
        public static IList<IResource> GetContentsRecursive()
        {
            if (__ts_internal_recursiveLookupCache != null)
            {
                return __ts_internal_recursiveLookupCache;
            }
            else
            {
                var contents = new List<IResource>();
                contents.AddRange(GetContents());

                __ts_internal_recursiveLookupCache = contents;
                return __ts_internal_recursiveLookupCache;
            }
        }

        /// <summary>
        /// With TResource = Shader, the result would be expected to include the ten Shader entries
        /// and leave out the three TextAsset ones, depending on how TypeSafeUtil.GetResourcesOfType
        /// filters.
        /// </summary>
        public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
        }

        /// <summary>
        /// Filters the cached list in the same way, creating the cache first if it is still null.
        /// </summary>
        public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
        }

        /// <summary>
        /// Passes all 13 entries, of both asset types, to TypeSafeUtil.UnloadAll.
        /// </summary>
        public static void UnloadAll()
        {
            TypeSafeUtil.UnloadAll(GetContents());
        }

        /// <summary>
        /// Private instance method that unloads the cached list's entries.
        /// </summary>
        private void UnloadAllRecursive()
        {
            TypeSafeUtil.UnloadAll(GetContentsRecursive());
        }
    }

    /// <summary>
    /// Handles for 11 TextAsset entries under the "KeyboardLayouts" path.
    /// </summary>
    public sealed class KeyboardLayouts
    {
        private static IList<IResource> __ts_internal_resources;

        /// <summary>
        /// Runs before first use and fills the list that every getter below indexes.
        /// </summary>
        static KeyboardLayouts()
        {
            // The position of each entry is what its property reads. For example, "mac_default"
            // sits at position 5, and the property of that name returns element 5.
            __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[]
            {
                new Resource<TextAsset>("windows_laptopBigEnter", "KeyboardLayouts/windows_laptopBigEnter"), // 0
                new Resource<TextAsset>("mac_laptopBigEnter", "KeyboardLayouts/mac_laptopBigEnter"), // 1
                new Resource<TextAsset>("mac_desktopBigEnter", "KeyboardLayouts/mac_desktopBigEnter"), // 2
                new Resource<TextAsset>("mac_desktopSmallEnter", "KeyboardLayouts/mac_desktopSmallEnter"), // 3
                new Resource<TextAsset>("windows_desktopBigEnter", "KeyboardLayouts/windows_desktopBigEnter"), // 4
                new Resource<TextAsset>("mac_default", "KeyboardLayouts/mac_default"), // 5
                new Resource<TextAsset>("windows_desktopSmallEnter", "KeyboardLayouts/windows_desktopSmallEnter"), // 6
                new Resource<TextAsset>("windows_default", "KeyboardLayouts/windows_default"), // 7
                new Resource<TextAsset>("windows_laptopSmallEnter", "KeyboardLayouts/windows_laptopSmallEnter"), // 8
                new Resource<TextAsset>("jordansWindowsLaptop", "KeyboardLayouts/jordansWindowsLaptop"), // 9
                new Resource<TextAsset>("mac_laptopSmallEnter", "KeyboardLayouts/mac_laptopSmallEnter"), // 10
            });
        }

        private KeyboardLayouts() { }

        /// <summary>
        /// Casts element 0 to Resource&lt;TextAsset&gt;. This holds for every getter in this class,
        /// because all entries were created with that type.
        /// </summary>
        public static Resource<TextAsset> windows_laptopBigEnter { get { return (Resource<TextAsset>)__ts_internal_resources[0]; } }
        public static Resource<TextAsset> mac_laptopBigEnter { get { return (Resource<TextAsset>)__ts_internal_resources[1]; } }
        public static Resource<TextAsset> mac_desktopBigEnter { get { return (Resource<TextAsset>)__ts_internal_resources[2]; } }
        public static Resource<TextAsset> mac_desktopSmallEnter { get { return (Resource<TextAsset>)__ts_internal_resources[3]; } }
        public static Resource<TextAsset> windows_desktopBigEnter { get { return (Resource<TextAsset>)__ts_internal_resources[4]; } }
        public static Resource<TextAsset> mac_default { get { return (Resource<TextAsset>)__ts_internal_resources[5]; } }
        public static Resource<TextAsset> windows_desktopSmallEnter { get { return (Resource<TextAsset>)__ts_internal_resources[6]; } }
        public static Resource<TextAsset> windows_default { get { return (Resource<TextAsset>)__ts_internal_resources[7]; } }
        public static Resource<TextAsset> windows_laptopSmallEnter { get { return (Resource<TextAsset>)__ts_internal_resources[8]; } }
        public static Resource<TextAsset> timsWindowsLaptop { get { return (Resource<TextAsset>)__ts_internal_resources[9]; } }
        public static Resource<TextAsset> mac_laptopSmallEnter { get { return (Resource<TextAsset>)__ts_internal_resources[10]; } }

        /// <summary>
        /// Returns the shared read-only list of all 11 layout entries.
        /// </summary>
        public static IList<IResource> GetContents()
        {
            return __ts_internal_resources;
        }

        private static IList<IResource> __ts_internal_recursiveLookupCache;
        /// <summary>
        /// Copies the 11 entries into a List on the first call and caches it. Later calls return
        /// the cached List.
        /// </summary>
        public static IList<IResource> GetContentsRecursive()
        {
            if (__ts_internal_recursiveLookupCache != null)
            {
                return __ts_internal_recursiveLookupCache;
            }
            else
            {
                var contents = new List<IResource>();
                contents.AddRange(GetContents());

                __ts_internal_recursiveLookupCache = contents;
                return __ts_internal_recursiveLookupCache;
            }
        }

        /// <summary>
        /// Filtering by TextAsset would keep all 11 entries here, since every entry in this class
        /// has that type.
        /// </summary>
        public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
        }

        public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
        }

        /// <summary>
        /// Hands all 11 entries to TypeSafeUtil.UnloadAll.
        /// </summary>
        public static void UnloadAll()
        {
            TypeSafeUtil.UnloadAll(GetContents());
        }

        /// <summary>
        /// Same pattern as in the other classes: it unloads the cached recursive list, building it
        /// first if it is null.
        /// </summary>
        private void UnloadAllRecursive()
        {
            TypeSafeUtil.UnloadAll(GetContentsRecursive());
        }
    }

}
