/*
 * Exposes the texture frames of three animation folders under Gifs as typed, position-indexed
 * resource handles. Each nested class keeps its entries in a static list of IResource, and each
 * numbered property casts the entry at a fixed slot back to Resource<Texture2D>. GetContents
 * returns that list as is. GetContentsRecursive copies it once into a cached List and returns that
 * same List afterwards. The generic overloads and UnloadAll hand one of these lists to
 * TypeSafeUtil. A property reads by slot, not by name, so property indices must stay in step with
 * the order in which the list is filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;
using TypeSafe;

public sealed partial class SRResources {
    public sealed partial class Gifs {

        public sealed partial class _3_fake_sport {

            /// <summary>
            /// Runs once, before the first use of any static member of this class, so every
            /// property and GetContents call sees the list already built. The entry names are in no
            /// numeric order, but each entry's position is fixed, and the properties rely on it.
            /// </summary>
            static _3_fake_sport() {
                // Wrapping the array in ReadOnlyCollection means a caller holding the list from
                // GetContents cannot add, remove or replace entries; such calls throw
                // NotSupportedException. The array has 33 entries, slots 0 through 32.
                __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {
                    new Resource<Texture2D>("22", @"Gifs/3 fake sport/22"), 
                    new Resource<Texture2D>("31", @"Gifs/3 fake sport/31"), 
                    new Resource<Texture2D>("11", @"Gifs/3 fake sport/11"), 
                    new Resource<Texture2D>("29", @"Gifs/3 fake sport/29"), 
                    new Resource<Texture2D>("32", @"Gifs/3 fake sport/32"), 
                    new Resource<Texture2D>("13", @"Gifs/3 fake sport/13"), 
                    new Resource<Texture2D>("27", @"Gifs/3 fake sport/27"), 
                    new Resource<Texture2D>("21", @"Gifs/3 fake sport/21"), 
                    new Resource<Texture2D>("25", @"Gifs/3 fake sport/25"), 
                    new Resource<Texture2D>("26", @"Gifs/3 fake sport/26"), 
                    new Resource<Texture2D>("30", @"Gifs/3 fake sport/30"), 
                    new Resource<Texture2D>("0", @"Gifs/3 fake sport/0"), 
                    new Resource<Texture2D>("4", @"Gifs/3 fake sport/4"), 
                    new Resource<Texture2D>("14", @"Gifs/3 fake sport/14"), 
                    new Resource<Texture2D>("17", @"Gifs/3 fake sport/17"), 
                    new Resource<Texture2D>("12", @"Gifs/3 fake sport/12"), 
                    new Resource<Texture2D>("20", @"Gifs/3 fake sport/20"), 
                    new Resource<Texture2D>("1", @"Gifs/3 fake sport/1"), 
                    new Resource<Texture2D>("2", @"Gifs/3 fake sport/2"), 
                    new Resource<Texture2D>("3", @"Gifs/3 fake sport/3"), 
                    new Resource<Texture2D>("8", @"Gifs/3 fake sport/8"), 
                    new Resource<Texture2D>("23", @"Gifs/3 fake sport/23"), 
                    new Resource<Texture2D>("10", @"Gifs/3 fake sport/10"), 
                    new Resource<Texture2D>("19", @"Gifs/3 fake sport/19"), 
                    new Resource<Texture2D>("9", @"Gifs/3 fake sport/9"), 
                    new Resource<Texture2D>("18", @"Gifs/3 fake sport/18"), 
                    new Resource<Texture2D>("28", @"Gifs/3 fake sport/28"), 
                    new Resource<Texture2D>("5", @"Gifs/3 fake sport/5"), 
                    new Resource<Texture2D>("24", @"Gifs/3 fake sport/24"), 
                    new Resource<Texture2D>("6", @"Gifs/3 fake sport/6"), 
                    new Resource<Texture2D>("7", @"Gifs/3 fake sport/7"), 
                    new Resource<Texture2D>("16", @"Gifs/3 fake sport/16"), 
                    new Resource<Texture2D>("15", @"Gifs/3 fake sport/15")
                });
            }

            /// <summary>
            /// Slot 18 holds the entry built as ("2", "Gifs/3 fake sport/2"), so name and data
            /// match only while this index and the array order agree. If the array is reordered
            /// without renumbering, this returns a different frame with no error, because every
            /// entry is a Texture2D and the cast still succeeds.
            /// </summary>
            public static Resource<Texture2D> _2 { get { return (Resource<Texture2D>)__ts_internal_resources[18]; } }

            /// <summary>
            /// Slot 19 is the "3" entry, the one right after "2" in the array.
            /// </summary>
            public static Resource<Texture2D> _3 { get { return (Resource<Texture2D>)__ts_internal_resources[19]; } }

            public static Resource<Texture2D> _8 { get { return (Resource<Texture2D>)__ts_internal_resources[20]; } }

            /// <summary>
            /// _23 at slot 21 shows that names are not positions. Look up the array slot before
            /// adding or moving a property.
            /// </summary>
            public static Resource<Texture2D> _23 { get { return (Resource<Texture2D>)__ts_internal_resources[21]; } }

            public static Resource<Texture2D> _10 { get { return (Resource<Texture2D>)__ts_internal_resources[22]; } }

            public static Resource<Texture2D> _19 { get { return (Resource<Texture2D>)__ts_internal_resources[23]; } }

            public static Resource<Texture2D> _9 { get { return (Resource<Texture2D>)__ts_internal_resources[24]; } }

            /// <summary>
            /// Slot 25 is the "18" entry; counting from "22" at slot 0 confirms it.
            /// </summary>
            public static Resource<Texture2D> _18 { get { return (Resource<Texture2D>)__ts_internal_resources[25]; } }

            public static Resource<Texture2D> _28 { get { return (Resource<Texture2D>)__ts_internal_resources[26]; } }

            public static Resource<Texture2D> _5 { get { return (Resource<Texture2D>)__ts_internal_resources[27]; } }

            public static Resource<Texture2D> _24 { get { return (Resource<Texture2D>)__ts_internal_resources[28]; } }

            public static Resource<Texture2D> _6 { get { return (Resource<Texture2D>)__ts_internal_resources[29]; } }

            public static Resource<Texture2D> _7 { get { return (Resource<Texture2D>)__ts_internal_resources[30]; } }

            public static Resource<Texture2D> _16 { get { return (Resource<Texture2D>)__ts_internal_resources[31]; } }

            /// <summary>
            /// Slot 32 is the last of the 33 entries. A larger index would make the list throw
            /// ArgumentOutOfRangeException.
            /// </summary>
            public static Resource<Texture2D> _15 { get { return (Resource<Texture2D>)__ts_internal_resources[32]; } }

            /// <summary>
            /// Returns the shared list itself, not a copy, so every caller gets the same instance.
            /// </summary>
            public static IList<IResource> GetContents() {
                #pragma warning disable CS0618
                return __ts_internal_resources;
                #pragma warning restore CS0618
            }

            /// <summary>
            /// Builds a flat List on the first call and returns that same cached List on every
            /// later call. It holds the entries of GetContents in the same order; no other lists
            /// are merged in here.
            /// </summary>
            public static IList<IResource> GetContentsRecursive() {
                // Null means the cache has not been built yet. Nothing in this class resets it, so
                // once built it lasts for the rest of the program.
                if (__ts_internal_recursiveLookupCache != null) {
                    return __ts_internal_recursiveLookupCache;
                }
                // The copy is a plain List, separate from the read-only list, and takes the
                // entries present at the moment of the first call.
                List<IResource> list = new List<IResource>();
                list.AddRange(GetContents());
                // The list is stored before returning, so the next call takes the early branch
                // instead of copying again.
                __ts_internal_recursiveLookupCache = list;
                return __ts_internal_recursiveLookupCache;
            }

            /// <summary>
            /// Only supplies the flat list. The choice of which entries count as TResource is made
            /// inside TypeSafeUtil.GetResourcesOfType.
            /// </summary>
            public static List<Resource<TResource>> GetContents<TResource>() where TResource : UnityEngine.Object {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
            }

            /// <summary>
            /// Works like the overload above but over the recursive list. Calling it first
            /// therefore also builds that cache.
            /// </summary>
            public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : UnityEngine.Object {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
            }

            /// <summary>
            /// Unloading is delegated to TypeSafeUtil.UnloadAll over the direct entries; this class
            /// keeps no loaded state of its own.
            /// </summary>
            public static void UnloadAll() {
                TypeSafeUtil.UnloadAll(GetContents());
            }

            /// <summary>
            /// Has no access modifier, so it is a private instance method. It works on the
            /// recursive list and, through GetContentsRecursive, builds the cache if it does not
            /// exist yet.
            /// </summary>
            void UnloadAllRecursive() {
                TypeSafeUtil.UnloadAll(GetContentsRecursive());
            }
        }

        /// <summary>
        /// Holds the 37 frames whose paths start with "Gifs/22 Meditation". It uses the same
        /// slot-indexed accessors, shared list and lazy cache as the class above.
        /// </summary>
        public sealed class _22_Meditation {

            /// <summary>
            /// The private constructor stops code outside the class from creating instances, so
            /// callers reach it through its static members.
            /// </summary>
            private _22_Meditation() {
            }

            /// <summary>
            /// Runs once before any static member is first used. It fills slots 0 through 36, which
            /// the properties below read.
            /// </summary>
            static _22_Meditation() {
                // The read-only wrapper rejects writes through IList with NotSupportedException,
                // so slot positions cannot shift after construction.
                __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {
                    new Resource<Texture2D>("29", @"Gifs/22 Meditation/29"), 
                    new Resource<Texture2D>("16", @"Gifs/22 Meditation/16"), 
                    new Resource<Texture2D>("2", @"Gifs/22 Meditation/2"), 
                    new Resource<Texture2D>("35", @"Gifs/22 Meditation/35"), 
                    new Resource<Texture2D>("25", @"Gifs/22 Meditation/25"), 
                    new Resource<Texture2D>("9", @"Gifs/22 Meditation/9"), 
                    new Resource<Texture2D>("27", @"Gifs/22 Meditation/27"), 
                    new Resource<Texture2D>("3", @"Gifs/22 Meditation/3"), 
                    new Resource<Texture2D>("33", @"Gifs/22 Meditation/33"), 
                    new Resource<Texture2D>("0", @"Gifs/22 Meditation/0"), 
                    new Resource<Texture2D>("1", @"Gifs/22 Meditation/1"), 
                    new Resource<Texture2D>("23", @"Gifs/22 Meditation/23"), 
                    new Resource<Texture2D>("8", @"Gifs/22 Meditation/8"), 
                    new Resource<Texture2D>("28", @"Gifs/22 Meditation/28"), 
                    new Resource<Texture2D>("7", @"Gifs/22 Meditation/7"), 
                    new Resource<Texture2D>("26", @"Gifs/22 Meditation/26"), 
                    new Resource<Texture2D>("22", @"Gifs/22 Meditation/22"), 
                    new Resource<Texture2D>("15", @"Gifs/22 Meditation/15"), 
                    new Resource<Texture2D>("6", @"Gifs/22 Meditation/6"), 
                    new Resource<Texture2D>("30", @"Gifs/22 Meditation/30"), 
                    new Resource<Texture2D>("19", @"Gifs/22 Meditation/19"), 
                    new Resource<Texture2D>("32", @"Gifs/22 Meditation/32"), 
                    new Resource<Texture2D>("14", @"Gifs/22 Meditation/14"), 
                    new Resource<Texture2D>("21", @"Gifs/22 Meditation/21"), 
                    new Resource<Texture2D>("20", @"Gifs/22 Meditation/20"), 
                    new Resource<Texture2D>("12", @"Gifs/22 Meditation/12"), 
                    new Resource<Texture2D>("4", @"Gifs/22 Meditation/4"), 
                    new Resource<Texture2D>("17", @"Gifs/22 Meditation/17"), 
                    new Resource<Texture2D>("5", @"Gifs/22 Meditation/5"), 
                    new Resource<Texture2D>("36", @"Gifs/22 Meditation/36"), 
                    new Resource<Texture2D>("34", @"Gifs/22 Meditation/34"), 
                    new Resource<Texture2D>("18", @"Gifs/22 Meditation/18"), 
                    new Resource<Texture2D>("24", @"Gifs/22 Meditation/24"), 
                    new Resource<Texture2D>("10", @"Gifs/22 Meditation/10"), 
                    new Resource<Texture2D>("13", @"Gifs/22 Meditation/13"), 
                    new Resource<Texture2D>("31", @"Gifs/22 Meditation/31"), 
                    new Resource<Texture2D>("11", @"Gifs/22 Meditation/11")
                });
            }

            /// <summary>
            /// Holds the entries in the order the static constructor gives them; every numbered
            /// property indexes into it.
            /// </summary>
            static IList<IResource> __ts_internal_resources;

            /// <summary>
            /// Stays null until GetContentsRecursive first runs; after that it holds the copied
            /// List.
            /// </summary>
            static IList<IResource> __ts_internal_recursiveLookupCache;

            /// <summary>
            /// Slot 0 is the first array entry, ("29", "Gifs/22 Meditation/29"). In this class the
            /// properties are declared in array order, so the nth property reads slot n-1.
            /// </summary>
            public static Resource<Texture2D> _29 { get { return (Resource<Texture2D>)__ts_internal_resources[0]; } }

            public static Resource<Texture2D> _16 { get { return (Resource<Texture2D>)__ts_internal_resources[1]; } }

            public static Resource<Texture2D> _2 { get { return (Resource<Texture2D>)__ts_internal_resources[2]; } }

            public static Resource<Texture2D> _35 { get { return (Resource<Texture2D>)__ts_internal_resources[3]; } }

            public static Resource<Texture2D> _25 { get { return (Resource<Texture2D>)__ts_internal_resources[4]; } }

            public static Resource<Texture2D> _9 { get { return (Resource<Texture2D>)__ts_internal_resources[5]; } }

            public static Resource<Texture2D> _27 { get { return (Resource<Texture2D>)__ts_internal_resources[6]; } }

            public static Resource<Texture2D> _3 { get { return (Resource<Texture2D>)__ts_internal_resources[7]; } }

            public static Resource<Texture2D> _33 { get { return (Resource<Texture2D>)__ts_internal_resources[8]; } }

            /// <summary>
            /// _0 reads slot 9, where the array lists "0"; names and slots differ throughout this
            /// class.
            /// </summary>
            public static Resource<Texture2D> _0 { get { return (Resource<Texture2D>)__ts_internal_resources[9]; } }

            public static Resource<Texture2D> _1 { get { return (Resource<Texture2D>)__ts_internal_resources[10]; } }

            public static Resource<Texture2D> _23 { get { return (Resource<Texture2D>)__ts_internal_resources[11]; } }

            public static Resource<Texture2D> _8 { get { return (Resource<Texture2D>)__ts_internal_resources[12]; } }

            public static Resource<Texture2D> _28 { get { return (Resource<Texture2D>)__ts_internal_resources[13]; } }

            public static Resource<Texture2D> _7 { get { return (Resource<Texture2D>)__ts_internal_resources[14]; } }

            public static Resource<Texture2D> _26 { get { return (Resource<Texture2D>)__ts_internal_resources[15]; } }

            public static Resource<Texture2D> _22 { get { return (Resource<Texture2D>)__ts_internal_resources[16]; } }

            public static Resource<Texture2D> _15 { get { return (Resource<Texture2D>)__ts_internal_resources[17]; } }

            /// <summary>
            /// _6 reads slot 18, the nineteenth entry in the array.
            /// </summary>
            public static Resource<Texture2D> _6 { get { return (Resource<Texture2D>)__ts_internal_resources[18]; } }

            public static Resource<Texture2D> _30 { get { return (Resource<Texture2D>)__ts_internal_resources[19]; } }

            public static Resource<Texture2D> _19 { get { return (Resource<Texture2D>)__ts_internal_resources[20]; } }

            public static Resource<Texture2D> _32 { get { return (Resource<Texture2D>)__ts_internal_resources[21]; } }

            public static Resource<Texture2D> _14 { get { return (Resource<Texture2D>)__ts_internal_resources[22]; } }

            public static Resource<Texture2D> _21 { get { return (Resource<Texture2D>)__ts_internal_resources[23]; } }

            public static Resource<Texture2D> _20 { get { return (Resource<Texture2D>)__ts_internal_resources[24]; } }

            public static Resource<Texture2D> _12 { get { return (Resource<Texture2D>)__ts_internal_resources[25]; } }

            public static Resource<Texture2D> _4 { get { return (Resource<Texture2D>)__ts_internal_resources[26]; } }

            public static Resource<Texture2D> _17 { get { return (Resource<Texture2D>)__ts_internal_resources[27]; } }

            public static Resource<Texture2D> _5 { get { return (Resource<Texture2D>)__ts_internal_resources[28]; } }

            public static Resource<Texture2D> _36 { get { return (Resource<Texture2D>)__ts_internal_resources[29]; } }

            public static Resource<Texture2D> _34 { get { return (Resource<Texture2D>)__ts_internal_resources[30]; } }

            public static Resource<Texture2D> _18 { get { return (Resource<Texture2D>)__ts_internal_resources[31]; } }

            public static Resource<Texture2D> _24 { get { return (Resource<Texture2D>)__ts_internal_resources[32]; } }

            public static Resource<Texture2D> _10 { get { return (Resource<Texture2D>)__ts_internal_resources[33]; } }

            public static Resource<Texture2D> _13 { get { return (Resource<Texture2D>)__ts_internal_resources[34]; } }

            public static Resource<Texture2D> _31 { get { return (Resource<Texture2D>)__ts_internal_resources[35]; } }

            /// <summary>
            /// Slot 36 is the last of the 37 entries. Adding a frame means extending the array and
            /// adding a property with the next slot.
            /// </summary>
            public static Resource<Texture2D> _11 { get { return (Resource<Texture2D>)__ts_internal_resources[36]; } }

            /// <summary>
            /// Returns the shared read-only list directly, so repeated calls cost nothing and
            /// return the same instance.
            /// </summary>
            public static IList<IResource> GetContents() {
                #pragma warning disable CS0618
                // The warning suppression covers this return statement alone.
                return __ts_internal_resources;
                #pragma warning restore CS0618
            }

            /// <summary>
            /// On the first call, copies the 37 entries into a new List and caches it. Later calls
            /// return that same cached List.
            /// </summary>
            public static IList<IResource> GetContentsRecursive() {
                // Null is the only "not built" signal. A non-null cache is returned as it is, with
                // no check that it still matches the main list.
                if (__ts_internal_recursiveLookupCache != null) {
                    return __ts_internal_recursiveLookupCache;
                }
                // The copy is made from GetContents, so the order matches the slots the properties
                // use.
                List<IResource> list = new List<IResource>();
                list.AddRange(GetContents());
                // Stored before returning so the next call takes the early branch instead of
                // copying again.
                __ts_internal_recursiveLookupCache = list;
                return __ts_internal_recursiveLookupCache;
            }

            /// <summary>
            /// Passes the direct list to TypeSafeUtil.GetResourcesOfType, which does the selection
            /// by TResource.
            /// </summary>
            public static List<Resource<TResource>> GetContents<TResource>() where TResource : UnityEngine.Object {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
            }

            /// <summary>
            /// Uses the cached recursive list, so the first call here also builds that cache.
            /// </summary>
            public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : UnityEngine.Object {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
            }

            /// <summary>
            /// Unloading is left to TypeSafeUtil.UnloadAll over the direct entries; no state in
            /// this class changes.
            /// </summary>
            public static void UnloadAll() {
                TypeSafeUtil.UnloadAll(GetContents());
            }

            /// <summary>
            /// Private instance method that unloads through the recursive list and builds the cache
            /// if it is still null.
            /// </summary>
            void UnloadAllRecursive() {
                TypeSafeUtil.UnloadAll(GetContentsRecursive());
            }
        }

        public sealed partial class _9_LivingRoomWelcome {

            /// <summary>
            /// The private constructor keeps other code from creating instances; all members below
            /// are reached statically except the private UnloadAllRecursive.
            /// </summary>
            private _9_LivingRoomWelcome() {
            }

            /// <summary>
            /// Every numbered property indexes into this list by position, and GetContents returns
            /// it unchanged.
            /// </summary>
            static IList<IResource> __ts_internal_resources;

            /// <summary>
            /// Null until GetContentsRecursive first runs; that call then fills it with a copied
            /// List.
            /// </summary>
            static IList<IResource> __ts_internal_recursiveLookupCache;

            /// <summary>
            /// Reads slot 0 as _28. The properties read slots 0 through 32, so the list must have
            /// at least 33 entries for all of them to work.
            /// </summary>
            public static Resource<Texture2D> _28 { get { return (Resource<Texture2D>)__ts_internal_resources[0]; } }

            public static Resource<Texture2D> _8 { get { return (Resource<Texture2D>)__ts_internal_resources[1]; } }

            public static Resource<Texture2D> _25 { get { return (Resource<Texture2D>)__ts_internal_resources[2]; } }

            public static Resource<Texture2D> _12 { get { return (Resource<Texture2D>)__ts_internal_resources[3]; } }

            public static Resource<Texture2D> _9 { get { return (Resource<Texture2D>)__ts_internal_resources[4]; } }

            public static Resource<Texture2D> _29 { get { return (Resource<Texture2D>)__ts_internal_resources[5]; } }

            public static Resource<Texture2D> _18 { get { return (Resource<Texture2D>)__ts_internal_resources[6]; } }

            public static Resource<Texture2D> _4 { get { return (Resource<Texture2D>)__ts_internal_resources[7]; } }

            /// <summary>
            /// _1 reads slot 8; as in the other classes, the number in a name does not give its
            /// slot.
            /// </summary>
            public static Resource<Texture2D> _1 { get { return (Resource<Texture2D>)__ts_internal_resources[8]; } }

            public static Resource<Texture2D> _22 { get { return (Resource<Texture2D>)__ts_internal_resources[9]; } }

            public static Resource<Texture2D> _14 { get { return (Resource<Texture2D>)__ts_internal_resources[10]; } }

            public static Resource<Texture2D> _2 { get { return (Resource<Texture2D>)__ts_internal_resources[11]; } }

            public static Resource<Texture2D> _7 { get { return (Resource<Texture2D>)__ts_internal_resources[12]; } }

            public static Resource<Texture2D> _16 { get { return (Resource<Texture2D>)__ts_internal_resources[13]; } }

            public static Resource<Texture2D> _5 { get { return (Resource<Texture2D>)__ts_internal_resources[14]; } }

            /// <summary>
            /// _0 sits at slot 15, well after several higher-numbered names.
            /// </summary>
            public static Resource<Texture2D> _0 { get { return (Resource<Texture2D>)__ts_internal_resources[15]; } }

            public static Resource<Texture2D> _10 { get { return (Resource<Texture2D>)__ts_internal_resources[16]; } }

            public static Resource<Texture2D> _3 { get { return (Resource<Texture2D>)__ts_internal_resources[17]; } }

            public static Resource<Texture2D> _15 { get { return (Resource<Texture2D>)__ts_internal_resources[18]; } }

            public static Resource<Texture2D> _19 { get { return (Resource<Texture2D>)__ts_internal_resources[19]; } }

            public static Resource<Texture2D> _26 { get { return (Resource<Texture2D>)__ts_internal_resources[20]; } }

            public static Resource<Texture2D> _21 { get { return (Resource<Texture2D>)__ts_internal_resources[21]; } }

            public static Resource<Texture2D> _23 { get { return (Resource<Texture2D>)__ts_internal_resources[22]; } }

            public static Resource<Texture2D> _27 { get { return (Resource<Texture2D>)__ts_internal_resources[23]; } }

            public static Resource<Texture2D> _11 { get { return (Resource<Texture2D>)__ts_internal_resources[24]; } }

            public static Resource<Texture2D> _30 { get { return (Resource<Texture2D>)__ts_internal_resources[25]; } }

            public static Resource<Texture2D> _31 { get { return (Resource<Texture2D>)__ts_internal_resources[26]; } }

            public static Resource<Texture2D> _6 { get { return (Resource<Texture2D>)__ts_internal_resources[27]; } }

            public static Resource<Texture2D> _13 { get { return (Resource<Texture2D>)__ts_internal_resources[28]; } }

            public static Resource<Texture2D> _32 { get { return (Resource<Texture2D>)__ts_internal_resources[29]; } }

            public static Resource<Texture2D> _20 { get { return (Resource<Texture2D>)__ts_internal_resources[30]; } }

            public static Resource<Texture2D> _17 { get { return (Resource<Texture2D>)__ts_internal_resources[31]; } }

            /// <summary>
            /// Slot 32 is the highest index any property here reads.
            /// </summary>
            public static Resource<Texture2D> _24 { get { return (Resource<Texture2D>)__ts_internal_resources[32]; } }

            /// <summary>
            /// Returns the shared list itself rather than a copy.
            /// </summary>
            public static IList<IResource> GetContents() {
                #pragma warning disable CS0618
                // CS0618 is suppressed for this return statement only.
                return __ts_internal_resources;
                #pragma warning restore CS0618
            }

            /// <summary>
            /// Builds the cached flat List on the first call and returns the same instance
            /// afterwards. Its contents equal GetContents at the moment of that first call.
            /// </summary>
            public static IList<IResource> GetContentsRecursive() {
                // Once set, the cache is never cleared in this class, so later calls skip the
                // copy.
                if (__ts_internal_recursiveLookupCache != null) {
                    return __ts_internal_recursiveLookupCache;
                }
                // A fresh List is used so the cache is independent of the main list object.
                List<IResource> list = new List<IResource>();
                list.AddRange(GetContents());
                // Storing before returning means every later call gets this very List.
                __ts_internal_recursiveLookupCache = list;
                return __ts_internal_recursiveLookupCache;
            }

            /// <summary>
            /// Supplies the direct list; TypeSafeUtil.GetResourcesOfType chooses which entries
            /// count as TResource.
            /// </summary>
            public static List<Resource<TResource>> GetContents<TResource>() where TResource : UnityEngine.Object {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
            }

            /// <summary>
            /// Same as the overload above but over the recursive list, which this call builds if it
            /// is not cached yet.
            /// </summary>
            public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : UnityEngine.Object {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
            }

            /// <summary>
            /// Hands the direct entries to TypeSafeUtil.UnloadAll; the lists and cache themselves
            /// stay as they are.
            /// </summary>
            public static void UnloadAll() {
                TypeSafeUtil.UnloadAll(GetContents());
            }

            void UnloadAllRecursive() {
                // Unloads through the recursive list, building its cache first if needed. It does
                // the same work as UnloadAll plus the cache step.
                TypeSafeUtil.UnloadAll(GetContentsRecursive());
            }
        }

    }
}
