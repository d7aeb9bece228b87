/*
 * Exposes fixed sets of Texture2D resource handles, grouped into classes nested under Gifs. Each
 * class keeps a list of Resource<Texture2D> entries, each built from a name and a path such as
 * "Gifs/18 Skydiving/10". In _18_Skydiving and _13_Supermarket a static constructor fills that
 * list once, in a fixed order. Every numbered property then reads one slot by position and casts
 * it back, so a property's name and its slot are tied only by that order. GetContents returns the
 * shared read-only list, and GetContentsRecursive copies it once into a cache. The generic and
 * unload methods pass these lists on to TypeSafeUtil.
 */
using System;
using System.Collections.Generic;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;

public sealed partial class SRResources
{
    public sealed partial class Gifs
    {
        /// <summary>
        /// Gifs holds no entries of its own: the list is empty, so readers see Count zero.
        /// AsReadOnly wraps it, so any Add through the IList interface throws
        /// NotSupportedException.
        /// </summary>
        static IList<IResource> __ts_internal_resources = 
            new List<IResource>
            {
            }.AsReadOnly();

        /// <summary>
        /// Gathers 37 textures under the Gifs/18 Skydiving path and gives each one a static
        /// property. All state here is static, so every caller shares the same Resource objects.
        /// </summary>
        public sealed class _18_Skydiving
        {

            /// <summary>
            /// The static constructor below fills this with 37 entries at indices 0 to 36. The
            /// runtime runs that constructor before the first static member of the class is
            /// touched, so the getters never find this unassigned.
            /// </summary>
            static IList<IResource> __ts_internal_resources;

			/// <summary>
			/// Each property is bound to a list position, not to its own number: _10 reads index 0,
			/// which the constructor fills with the entry named "10" at "Gifs/18 Skydiving/10".
			/// Reordering only the properties, or only the list entries, would make names return
			/// the wrong texture.
			/// </summary>
			public static Resource<Texture2D> _10 
			{
				// The cast succeeds here because every entry the static constructor adds is a
				// Resource<Texture2D>. Any other entry type at this index would raise
				// InvalidCastException.
				get { return (Resource<Texture2D>)__ts_internal_resources[0]; }
			}
			public static Resource<Texture2D> _30 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[1]; }
			}
			public static Resource<Texture2D> _25 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[2]; }
			}
			public static Resource<Texture2D> _27 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[3]; }
			}
			public static Resource<Texture2D> _17 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[4]; }
			}
			public static Resource<Texture2D> _11 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[5]; }
			}
			public static Resource<Texture2D> _4 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[6]; }
			}
			/// <summary>
			/// _0 shows the mismatch plainly: it reads index 7, the eighth entry in the
			/// constructor's list, whose path ends in /0.
			/// </summary>
			public static Resource<Texture2D> _0 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[7]; }
			}
			public static Resource<Texture2D> _22 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[8]; }
			}
			public static Resource<Texture2D> _36 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[9]; }
			}
			public static Resource<Texture2D> _31 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[10]; }
			}
			public static Resource<Texture2D> _28 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[11]; }
			}
			public static Resource<Texture2D> _1 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[12]; }
			}
			public static Resource<Texture2D> _32 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[13]; }
			}
			public static Resource<Texture2D> _19 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[14]; }
			}
			public static Resource<Texture2D> _7 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[15]; }
			}
			public static Resource<Texture2D> _21 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[16]; }
			}
			public static Resource<Texture2D> _29 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[17]; }
			}
			public static Resource<Texture2D> _8 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[18]; }
			}
			public static Resource<Texture2D> _34 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[19]; }
			}
			public static Resource<Texture2D> _35 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[20]; }
			}
			public static Resource<Texture2D> _20 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[21]; }
			}
			public static Resource<Texture2D> _3 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[22]; }
			}
			public static Resource<Texture2D> _2 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[23]; }
			}
			public static Resource<Texture2D> _26 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[24]; }
			}
			public static Resource<Texture2D> _14 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[25]; }
			}
			public static Resource<Texture2D> _18 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[26]; }
			}
			public static Resource<Texture2D> _6 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[27]; }
			}
			public static Resource<Texture2D> _15 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[28]; }
			}
			public static Resource<Texture2D> _23 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[29]; }
			}
			public static Resource<Texture2D> _12 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[30]; }
			}
			public static Resource<Texture2D> _16 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[31]; }
			}
			public static Resource<Texture2D> _5 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[32]; }
			}
			public static Resource<Texture2D> _13 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[33]; }
			}
			public static Resource<Texture2D> _24 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[34]; }
			}
			public static Resource<Texture2D> _33 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[35]; }
			}
			public static Resource<Texture2D> _9 
			{
				// _9 reads index 36, the last slot. The list has exactly 37 entries, so any index
				// past 36 would throw ArgumentOutOfRangeException.
				get { return (Resource<Texture2D>)__ts_internal_resources[36]; }
			}
			/// <summary>
			/// Returns the shared read-only list itself rather than a copy, so callers get the same
			/// instance each time and cannot change it.
			/// </summary>
			public static IList<IResource> GetContents()
			{
				return __ts_internal_resources;
			}

			/// <summary>
			/// Stays null until the first GetContentsRecursive call, then holds the list that every
			/// later call returns.
			/// </summary>
			static IList<IResource> __ts_internal_recursiveLookupCache;

			/// <summary>
			/// Builds the list lazily: the first call copies the entries from GetContents into a
			/// new List and stores it, and later calls skip the copy. The stored list is an
			/// ordinary mutable List handed out by reference, so an Add or Remove by one caller
			/// changes what later callers receive.
			/// </summary>
			public static IList<IResource> GetContentsRecursive()
			{
				if(__ts_internal_recursiveLookupCache != null)
				{
					return __ts_internal_recursiveLookupCache;
				}
				// The copy holds just this class's own 37 entries, in the same order as
				// GetContents.
				var resources = new List<IResource>();
				resources.AddRange(GetContents());
				__ts_internal_recursiveLookupCache = resources;
				return __ts_internal_recursiveLookupCache;
			}
			/// <summary>
			/// Passes the read-only list to TypeSafeUtil.GetResourcesOfType with TResource as the
			/// type argument. The constraint limits TResource to UnityEngine.Object types such as
			/// Texture2D.
			/// </summary>
			public static List<Resource<TResource>> GetContents<TResource>() where TResource : UnityEngine.Object
			{
				return TypeSafeUtil.GetResourcesOfType<TResource>(_18_Skydiving.GetContents());
			}
			/// <summary>
			/// Works like the generic GetContents, but over the cached list. A first call through
			/// here also creates that cache.
			/// </summary>
			public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : UnityEngine.Object
			{
				return TypeSafeUtil.GetResourcesOfType<TResource>(_18_Skydiving.GetContentsRecursive());
			}
			
			/// <summary>
			/// Hands the read-only list from GetContents, not the cache, to TypeSafeUtil.UnloadAll.
			/// </summary>
			public static void UnloadAll()
			{
				TypeSafeUtil.UnloadAll(_18_Skydiving.GetContents());
			}

			/// <summary>
			/// Hands the cached list to TypeSafeUtil.UnloadAll, creating the cache first if it is
			/// still null.
			/// </summary>
			void UnloadAllRecursive()
			{
				TypeSafeUtil.UnloadAll(_18_Skydiving.GetContentsRecursive());
			}
			
            /// <summary>
            /// The private constructor keeps other code from creating instances, so access goes
            /// through the static members.
            /// </summary>
            _18_Skydiving(){}

            /// <summary>
            /// Runs once, before the first static member access. The order of entries here decides
            /// which index each property above reads.
            /// </summary>
            static _18_Skydiving()
            {
                // Each Resource gets its name and a path that repeats the name after "Gifs/18
                // Skydiving/". The underlying List is reachable only through the AsReadOnly
                // wrapper, so the index-to-entry mapping cannot change after this.
                __ts_internal_resources = 
                new List<IResource>
                {
                    new Resource<Texture2D>("10", "Gifs/18 Skydiving/10"),
					new Resource<Texture2D>("30", "Gifs/18 Skydiving/30"),
					new Resource<Texture2D>("25", "Gifs/18 Skydiving/25"),
					new Resource<Texture2D>("27", "Gifs/18 Skydiving/27"),
					new Resource<Texture2D>("17", "Gifs/18 Skydiving/17"),
					new Resource<Texture2D>("11", "Gifs/18 Skydiving/11"),
					new Resource<Texture2D>("4", "Gifs/18 Skydiving/4"),
					new Resource<Texture2D>("0", "Gifs/18 Skydiving/0"),
					new Resource<Texture2D>("22", "Gifs/18 Skydiving/22"),
					new Resource<Texture2D>("36", "Gifs/18 Skydiving/36"),
					new Resource<Texture2D>("31", "Gifs/18 Skydiving/31"),
					new Resource<Texture2D>("28", "Gifs/18 Skydiving/28"),
					new Resource<Texture2D>("1", "Gifs/18 Skydiving/1"),
					new Resource<Texture2D>("32", "Gifs/18 Skydiving/32"),
					new Resource<Texture2D>("19", "Gifs/18 Skydiving/19"),
					new Resource<Texture2D>("7", "Gifs/18 Skydiving/7"),
					new Resource<Texture2D>("21", "Gifs/18 Skydiving/21"),
					new Resource<Texture2D>("29", "Gifs/18 Skydiving/29"),
					new Resource<Texture2D>("8", "Gifs/18 Skydiving/8"),
					new Resource<Texture2D>("34", "Gifs/18 Skydiving/34"),
					new Resource<Texture2D>("35", "Gifs/18 Skydiving/35"),
					new Resource<Texture2D>("20", "Gifs/18 Skydiving/20"),
					new Resource<Texture2D>("3", "Gifs/18 Skydiving/3"),
					new Resource<Texture2D>("2", "Gifs/18 Skydiving/2"),
					new Resource<Texture2D>("26", "Gifs/18 Skydiving/26"),
					new Resource<Texture2D>("14", "Gifs/18 Skydiving/14"),
					new Resource<Texture2D>("18", "Gifs/18 Skydiving/18"),
					new Resource<Texture2D>("6", "Gifs/18 Skydiving/6"),
					new Resource<Texture2D>("15", "Gifs/18 Skydiving/15"),
					new Resource<Texture2D>("23", "Gifs/18 Skydiving/23"),
					new Resource<Texture2D>("12", "Gifs/18 Skydiving/12"),
					new Resource<Texture2D>("16", "Gifs/18 Skydiving/16"),
					new Resource<Texture2D>("5", "Gifs/18 Skydiving/5"),
					new Resource<Texture2D>("13", "Gifs/18 Skydiving/13"),
					new Resource<Texture2D>("24", "Gifs/18 Skydiving/24"),
					new Resource<Texture2D>("33", "Gifs/18 Skydiving/33"),
					new Resource<Texture2D>("9", "Gifs/18 Skydiving/9")
                }.AsReadOnly();
            }
        
        }

        /// <summary>
        /// Same layout as _18_Skydiving, for 37 textures under Gifs/13 Supermarket, but with the
        /// entries in a different order. So the same property name maps to different indices: _35
        /// is index 0 here and index 20 in _18_Skydiving.
        /// </summary>
        public sealed class _13_Supermarket
        {

            /// <summary>
            /// This class's static constructor fills it with 37 entries at indices 0 to 36,
            /// separate from the list in _18_Skydiving.
            /// </summary>
            static IList<IResource> __ts_internal_resources;

			public static Resource<Texture2D> _35 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[0]; }
			}
			public static Resource<Texture2D> _21 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[1]; }
			}
			public static Resource<Texture2D> _30 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[2]; }
			}
			public static Resource<Texture2D> _32 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[3]; }
			}
			public static Resource<Texture2D> _15 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[4]; }
			}
			public static Resource<Texture2D> _16 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[5]; }
			}
			public static Resource<Texture2D> _4 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[6]; }
			}
			public static Resource<Texture2D> _29 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[7]; }
			}
			public static Resource<Texture2D> _1 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[8]; }
			}
			public static Resource<Texture2D> _11 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[9]; }
			}
			public static Resource<Texture2D> _25 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[10]; }
			}
			public static Resource<Texture2D> _18 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[11]; }
			}
			public static Resource<Texture2D> _20 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[12]; }
			}
			public static Resource<Texture2D> _31 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[13]; }
			}
			public static Resource<Texture2D> _5 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[14]; }
			}
			public static Resource<Texture2D> _6 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[15]; }
			}
			public static Resource<Texture2D> _12 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[16]; }
			}
			public static Resource<Texture2D> _34 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[17]; }
			}
			public static Resource<Texture2D> _7 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[18]; }
			}
			public static Resource<Texture2D> _24 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[19]; }
			}
			public static Resource<Texture2D> _22 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[20]; }
			}
			public static Resource<Texture2D> _14 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[21]; }
			}
			public static Resource<Texture2D> _3 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[22]; }
			}
			public static Resource<Texture2D> _26 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[23]; }
			}
			public static Resource<Texture2D> _8 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[24]; }
			}
			public static Resource<Texture2D> _27 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[25]; }
			}
			public static Resource<Texture2D> _36 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[26]; }
			}
			public static Resource<Texture2D> _23 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[27]; }
			}
			public static Resource<Texture2D> _33 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[28]; }
			}
			/// <summary>
			/// _0 reads index 29 here, the entry with path "Gifs/13 Supermarket/0".
			/// </summary>
			public static Resource<Texture2D> _0 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[29]; }
			}
			public static Resource<Texture2D> _9 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[30]; }
			}
			public static Resource<Texture2D> _10 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[31]; }
			}
			public static Resource<Texture2D> _19 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[32]; }
			}
			public static Resource<Texture2D> _13 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[33]; }
			}
			public static Resource<Texture2D> _17 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[34]; }
			}
			public static Resource<Texture2D> _2 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[35]; }
			}
			public static Resource<Texture2D> _28 
			{
				// _28 takes the last slot, index 36, matching the final entry of the constructor's
				// list.
				get { return (Resource<Texture2D>)__ts_internal_resources[36]; }
			}
			/// <summary>
			/// Returns the same read-only list on every call.
			/// </summary>
			public static IList<IResource> GetContents()
			{
				return __ts_internal_resources;
			}

			/// <summary>
			/// Null until GetContentsRecursive first runs for this class. It is kept apart from the
			/// Skydiving cache.
			/// </summary>
			static IList<IResource> __ts_internal_recursiveLookupCache;

			/// <summary>
			/// Copies once, then reuses: later calls return the stored mutable List, so a change
			/// made to it by one caller is seen by all.
			/// </summary>
			public static IList<IResource> GetContentsRecursive()
			{
				if(__ts_internal_recursiveLookupCache != null)
				{
					return __ts_internal_recursiveLookupCache;
				}
				var resources = new List<IResource>();
				resources.AddRange(GetContents());
				__ts_internal_recursiveLookupCache = resources;
				return __ts_internal_recursiveLookupCache;
			}
			/// <summary>
			/// Delegates to TypeSafeUtil.GetResourcesOfType over this class's direct list.
			/// </summary>
			public static List<Resource<TResource>> GetContents<TResource>() where TResource : UnityEngine.Object
			{
				return TypeSafeUtil.GetResourcesOfType<TResource>(_13_Supermarket.GetContents());
			}
			/// <summary>
			/// Goes through GetContentsRecursive, so it may create the cache as a side effect.
			/// </summary>
			public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : UnityEngine.Object
			{
				return TypeSafeUtil.GetResourcesOfType<TResource>(_13_Supermarket.GetContentsRecursive());
			}
			
			/// <summary>
			/// Passes the direct list, not the cache, to TypeSafeUtil.UnloadAll.
			/// </summary>
			public static void UnloadAll()
			{
				TypeSafeUtil.UnloadAll(_13_Supermarket.GetContents());
			}

			/// <summary>
			/// Unloads through the cached list, building it first if needed.
			/// </summary>
			void UnloadAllRecursive()
			{
				TypeSafeUtil.UnloadAll(_13_Supermarket.GetContentsRecursive());
			}
			
            _13_Supermarket(){}

            /// <summary>
            /// Runs before the first static member access. Keep the entry order in step with the
            /// indices the properties above read.
            /// </summary>
            static _13_Supermarket()
            {
                // Each path is "Gifs/13 Supermarket/" plus the entry name, so "35" at index 0
                // becomes "Gifs/13 Supermarket/35".
                __ts_internal_resources = 
                new List<IResource>
                {
                    new Resource<Texture2D>("35", "Gifs/13 Supermarket/35"),
					new Resource<Texture2D>("21", "Gifs/13 Supermarket/21"),
					new Resource<Texture2D>("30", "Gifs/13 Supermarket/30"),
					new Resource<Texture2D>("32", "Gifs/13 Supermarket/32"),
					new Resource<Texture2D>("15", "Gifs/13 Supermarket/15"),
					new Resource<Texture2D>("16", "Gifs/13 Supermarket/16"),
					new Resource<Texture2D>("4", "Gifs/13 Supermarket/4"),
					new Resource<Texture2D>("29", "Gifs/13 Supermarket/29"),
					new Resource<Texture2D>("1", "Gifs/13 Supermarket/1"),
					new Resource<Texture2D>("11", "Gifs/13 Supermarket/11"),
					new Resource<Texture2D>("25", "Gifs/13 Supermarket/25"),
					new Resource<Texture2D>("18", "Gifs/13 Supermarket/18"),
					new Resource<Texture2D>("20", "Gifs/13 Supermarket/20"),
					new Resource<Texture2D>("31", "Gifs/13 Supermarket/31"),
					new Resource<Texture2D>("5", "Gifs/13 Supermarket/5"),
					new Resource<Texture2D>("6", "Gifs/13 Supermarket/6"),
					new Resource<Texture2D>("12", "Gifs/13 Supermarket/12"),
					new Resource<Texture2D>("34", "Gifs/13 Supermarket/34"),
					new Resource<Texture2D>("7", "Gifs/13 Supermarket/7"),
					new Resource<Texture2D>("24", "Gifs/13 Supermarket/24"),
					new Resource<Texture2D>("22", "Gifs/13 Supermarket/22"),
					new Resource<Texture2D>("14", "Gifs/13 Supermarket/14"),
					new Resource<Texture2D>("3", "Gifs/13 Supermarket/3"),
					new Resource<Texture2D>("26", "Gifs/13 Supermarket/26"),
					new Resource<Texture2D>("8", "Gifs/13 Supermarket/8"),
					new Resource<Texture2D>("27", "Gifs/13 Supermarket/27"),
					new Resource<Texture2D>("36", "Gifs/13 Supermarket/36"),
					new Resource<Texture2D>("23", "Gifs/13 Supermarket/23"),
					new Resource<Texture2D>("33", "Gifs/13 Supermarket/33"),
					new Resource<Texture2D>("0", "Gifs/13 Supermarket/0"),
					new Resource<Texture2D>("9", "Gifs/13 Supermarket/9"),
					new Resource<Texture2D>("10", "Gifs/13 Supermarket/10"),
					new Resource<Texture2D>("19", "Gifs/13 Supermarket/19"),
					new Resource<Texture2D>("13", "Gifs/13 Supermarket/13"),
					new Resource<Texture2D>("17", "Gifs/13 Supermarket/17"),
					new Resource<Texture2D>("2", "Gifs/13 Supermarket/2"),
					new Resource<Texture2D>("28", "Gifs/13 Supermarket/28")
                }.AsReadOnly();
            }
        
        }

        public sealed partial class _3_fake_sport
        {

            /// <summary>
            /// Holds the entries that the properties below read by position. The getters index it
            /// directly, so it must be assigned before any of them runs.
            /// </summary>
            static IList<IResource> __ts_internal_resources;

			/// <summary>
			/// Cache for this class's recursive contents, declared alongside the direct list.
			/// </summary>
			static IList<IResource> __ts_internal_recursiveLookupCache;

            /// <summary>
            /// The private constructor means the class is used only through its static members.
            /// </summary>
            _3_fake_sport(){}

			/// <summary>
			/// _22 reads index 0. As in the other classes, the number in the name is unrelated to
			/// the slot: _0 reads index 11 and _1 reads index 17.
			/// </summary>
			public static Resource<Texture2D> _22 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[0]; }
			}
			public static Resource<Texture2D> _31 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[1]; }
			}
			public static Resource<Texture2D> _11 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[2]; }
			}
			public static Resource<Texture2D> _29 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[3]; }
			}
			public static Resource<Texture2D> _32 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[4]; }
			}
			public static Resource<Texture2D> _13 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[5]; }
			}
			public static Resource<Texture2D> _27 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[6]; }
			}
			public static Resource<Texture2D> _21 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[7]; }
			}
			public static Resource<Texture2D> _25 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[8]; }
			}
			public static Resource<Texture2D> _26 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[9]; }
			}
			public static Resource<Texture2D> _30 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[10]; }
			}
			public static Resource<Texture2D> _0 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[11]; }
			}
			public static Resource<Texture2D> _4 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[12]; }
			}
			public static Resource<Texture2D> _14 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[13]; }
			}
			public static Resource<Texture2D> _17 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[14]; }
			}
			public static Resource<Texture2D> _12 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[15]; }
			}
			public static Resource<Texture2D> _20 
			{
				get { return (Resource<Texture2D>)__ts_internal_resources[16]; }
			}
			public static Resource<Texture2D> _1 
			{
				// _1 reads index 17, the highest slot the properties here use, so the list needs
				// at least 18 entries for every getter to succeed.
				get { return (Resource<Texture2D>)__ts_internal_resources[17]; }
			}
        }
    }
}
