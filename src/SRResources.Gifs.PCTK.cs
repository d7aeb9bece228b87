/*
 * Gives typed, static access to game assets, each addressed by a load path and grouped into nested
 * classes that mirror folders such as PCTK/Generic, PCTK/Effects/Trails and SFX. Each class keeps
 * a read-only list of its own Resource entries, and each entry pairs an asset name with its path.
 * Named properties read that list at fixed positions. GetContentsRecursive joins a class's own
 * list with the recursive lists of its nested classes, in the order written, and caches the result
 * on first call. The typed queries filter those lists by asset type, and UnloadAll passes a list
 * to the TypeSafe unload helper.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using TypeSafe;
using UnityEngine;

using Object = UnityEngine.Object;

public sealed partial class SRResources
{
	#region PCTK

    public sealed partial class Gifs
    {
        /// <summary>
        /// Null until GetContentsRecursive first builds the joined own-plus-nested list; from then
        /// on that same list object is returned.
        /// </summary>
        private static IList<IResource> __ts_internal_recursiveLookupCache;
        /// <summary>
        /// With a private constructor, no outside code can create an instance, so the class works
        /// only through its static members.
        /// </summary>
        private Gifs() { }

        /// <summary>
        /// Holds only this class's own entries, without the contents of nested classes such as
        /// _18_Skydiving.
        /// </summary>
        public static IList<IResource> GetContents() { return __ts_internal_resources; }
        /// <summary>
        /// Builds own entries plus every nested class's recursive entries on the first call, then
        /// serves the stored list; each nested call also fills that child's own cache.
        /// </summary>
        public static IList<IResource> GetContentsRecursive() {
            // Later calls get the very same list object, so a caller that changes the returned
            // list changes what every later caller sees.
            if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
            var resources = new List<IResource>();
            // Own entries go first, so the joined list starts with exactly the items of
            // GetContents().
            resources.AddRange(GetContents());
            
                // Children are appended in the order written here; moving one of these lines
                // shifts the positions of every later child's items in the joined list.
                resources.AddRange(SRResources.Gifs._18_Skydiving.GetContentsRecursive());
            
                resources.AddRange(SRResources.Gifs._13_Supermarket.GetContentsRecursive());
            
                resources.AddRange(SRResources.Gifs._3_fake_sport.GetContentsRecursive());
            
                resources.AddRange(SRResources.Gifs._22_Meditation.GetContentsRecursive());
            
                resources.AddRange(SRResources.Gifs._9_LivingRoomWelcome.GetContentsRecursive());
            
                resources.AddRange(SRResources.Gifs._19_Skiing.GetContentsRecursive());
            
                resources.AddRange(SRResources.Gifs._12_Bikes.GetContentsRecursive());
            
            // Assigned only after all children are appended, so a finished call never leaves a
            // partly built list in the cache.
            __ts_internal_recursiveLookupCache = resources;
            return __ts_internal_recursiveLookupCache;
        }
        /// <summary>
        /// Filters only the direct entries by asset type; nested classes' assets are not searched.
        /// </summary>
        public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
        }
        /// <summary>
        /// Runs the type filter on the cached joined list, so matching assets in nested classes are
        /// included; the filter itself runs again on each call.
        /// </summary>
        public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
        }
        /// <summary>
        /// Unloads only the direct entries; assets held by nested classes stay loaded unless their
        /// own UnloadAll runs.
        /// </summary>
        public static void UnloadAll()
        {
            GetContents().UnloadAll();
        }
        /// <summary>
        /// Covers the whole recursive list, which is built and cached here if no earlier call did
        /// so.
        /// </summary>
        private void UnloadAllRecursive()
        {
            GetContentsRecursive().UnloadAll();
        }
    }
    // </Gifs>


	public sealed class PCTK
	{
		/// <summary>
		/// Same lazy cache as in the other classes; for PCTK it ends up holding Generic's and
		/// Trails' entries.
		/// </summary>
		private static IList<IResource> __ts_internal_recursiveLookupCache;
		private PCTK() { }
        /// <summary>
        /// PCTK has no direct assets because this array is empty. GetContents therefore returns an
        /// empty list and UnloadAll has nothing to unload; all of its assets sit in Generic and
        /// Effects.Trails.
        /// </summary>
        private static readonly IList<IResource> __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {});
        /// <summary>
        /// Sprites stored under PCTK/Generic, each exposed as a named property.
        /// </summary>
        public sealed class Generic
        {
            private static IList<IResource> __ts_internal_recursiveLookupCache;
            private Generic() { }
    
		    // Resources
            public static Resource<Sprite>  LightBackground  	{ get { return (Resource<Sprite>)  __ts_internal_resources[0]; } }
            /// <summary>
            /// Each property casts the entry at a fixed index of the list below, so the index must
            /// match the array position; for example, index 1 is the entry built with the path
            /// PCTK/Generic/JustBorder. Reordering the array without updating these indexes would
            /// make the properties return other sprites, and no exception would show it, since
            /// every entry has the Sprite type.
            /// </summary>
            public static Resource<Sprite>  JustBorder  	{ get { return (Resource<Sprite>)  __ts_internal_resources[1]; } }
            public static Resource<Sprite>  DarkBackground  	{ get { return (Resource<Sprite>)  __ts_internal_resources[2]; } }
            public static Resource<Sprite>  NoBackgroundDarkSideBorder  	{ get { return (Resource<Sprite>)  __ts_internal_resources[3]; } }
            public static Resource<Sprite>  LightBorder  	{ get { return (Resource<Sprite>)  __ts_internal_resources[4]; } }
		    /// <summary>
		    /// The properties above are declared first but still see a filled list, because static
		    /// field initializers run before any static member is first used. ReadOnlyCollection
		    /// blocks adding, removing or replacing entries through the returned IList by throwing
		    /// NotSupportedException.
		    /// </summary>
		    private static readonly IList<IResource> __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {
            new Resource<Sprite>(@"LightBackground", @"PCTK/Generic/LightBackground"),
            new Resource<Sprite>(@"JustBorder", @"PCTK/Generic/JustBorder"),
            new Resource<Sprite>(@"DarkBackground", @"PCTK/Generic/DarkBackground"),
            new Resource<Sprite>(@"NoBackgroundDarkSideBorder", @"PCTK/Generic/NoBackgroundDarkSideBorder"),
            new Resource<Sprite>(@"LightBorder", @"PCTK/Generic/LightBorder")
        });

            /// <summary>
            /// With no nested classes here, the recursive list below holds the same five entries,
            /// in the same order, in a separate List.
            /// </summary>
            public static IList<IResource> GetContents() { return __ts_internal_resources; }
            /// <summary>
            /// Runs the shared cache pattern with nothing to add after the own entries.
            /// </summary>
            public static IList<IResource> GetContentsRecursive() {
                if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
                var resources = new List<IResource>();
                resources.AddRange(GetContents());
                
                // The cache keeps the List, not the read-only collection, so the list returned
                // from here can be modified.
                __ts_internal_recursiveLookupCache = resources;
                return __ts_internal_recursiveLookupCache;
            }
            /// <summary>
            /// Example: GetContents&lt;Sprite&gt;() yields the entries built as
            /// Resource&lt;Sprite&gt;, which here is all five.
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
            /// Unloads the five Generic sprites; this class has no children whose assets would be
            /// left behind.
            /// </summary>
            public static void UnloadAll()
            {
                GetContents().UnloadAll();
            }
            /// <summary>
            /// Unloads the same five entries as UnloadAll, since the recursive list equals the
            /// direct one here.
            /// </summary>
            private void UnloadAllRecursive()
            {
                GetContentsRecursive().UnloadAll();
            }
        }
        // </PCTK/PCTK/Generic>
        public sealed class Effects
        {
            /// <summary>
            /// Caches Effects' joined list, which ends up holding only Trails' entries.
            /// </summary>
            private static IList<IResource> __ts_internal_recursiveLookupCache;
            private Effects() { }
            /// <summary>
            /// Empty, like PCTK's own list: Effects has no direct assets, and its content is
            /// reached only through Trails.
            /// </summary>
            private static readonly IList<IResource> __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {});
            /// <summary>
            /// Textures stored under PCTK/Effects/Trails, reached through named properties as in
            /// Generic.
            /// </summary>
            public sealed class Trails
            {
                private static IList<IResource> __ts_internal_recursiveLookupCache;
                private Trails() { }
        
    		    // Resources
                public static Resource<Texture2D>  BannerDocumentSrc  	{ get { return (Resource<Texture2D>)  __ts_internal_resources[0]; } }
                /// <summary>
                /// The index rule from Generic holds here too: index 3 maps to the entry with the
                /// path PCTK/Effects/Trails/BannerSrc, so the properties and the array order must
                /// change together.
                /// </summary>
                public static Resource<Texture2D>  BannerDocument  	{ get { return (Resource<Texture2D>)  __ts_internal_resources[1]; } }
                public static Resource<Texture2D>  Banner  	{ get { return (Resource<Texture2D>)  __ts_internal_resources[2]; } }
                public static Resource<Texture2D>  BannerSrc  	{ get { return (Resource<Texture2D>)  __ts_internal_resources[3]; } }
    		    /// <summary>
    		    /// Four Texture2D entries; each name matches the last segment of its path.
    		    /// </summary>
    		    private static readonly IList<IResource> __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {
                new Resource<Texture2D>(@"BannerDocumentSrc", @"PCTK/Effects/Trails/BannerDocumentSrc"),
                new Resource<Texture2D>(@"BannerDocument", @"PCTK/Effects/Trails/BannerDocument"),
                new Resource<Texture2D>(@"Banner", @"PCTK/Effects/Trails/Banner"),
                new Resource<Texture2D>(@"BannerSrc", @"PCTK/Effects/Trails/BannerSrc")
            });

                /// <summary>
                /// Holds the four textures in array order, without any nested class.
                /// </summary>
                public static IList<IResource> GetContents() { return __ts_internal_resources; }
                /// <summary>
                /// With no nested classes, the first call caches a List with the same four entries.
                /// </summary>
                public static IList<IResource> GetContentsRecursive() {
                    if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
                    var resources = new List<IResource>();
                    resources.AddRange(GetContents());
                    
                    __ts_internal_recursiveLookupCache = resources;
                    return __ts_internal_recursiveLookupCache;
                }
                /// <summary>
                /// Useful with Texture2D; any other type filters these four entries down to none.
                /// </summary>
                public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
                {
                    return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
                }
                /// <summary>
                /// Same result as GetContents&lt;TResource&gt;() here, because Trails has no nested
                /// classes.
                /// </summary>
                public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
                {
                    return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
                }
                /// <summary>
                /// Unloads the four Trails textures.
                /// </summary>
                public static void UnloadAll()
                {
                    GetContents().UnloadAll();
                }
                /// <summary>
                /// Equivalent to UnloadAll for this class, because the recursive and direct lists
                /// hold the same entries.
                /// </summary>
                private void UnloadAllRecursive()
                {
                    GetContentsRecursive().UnloadAll();
                }
            }
            // </PCTK/PCTK/Effects/Trails>

            public static IList<IResource> GetContents() { return __ts_internal_resources; }
            /// <summary>
            /// Joins Effects' empty own list with Trails' four textures, so the cached result has
            /// four entries in Trails' array order.
            /// </summary>
            public static IList<IResource> GetContentsRecursive() {
                if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
                var resources = new List<IResource>();
                resources.AddRange(GetContents());
                
                    // Calling this also fills Trails' cache if it was still empty.
                    resources.AddRange(SRResources.PCTK.Effects.Trails.GetContentsRecursive());
                
                // Stored only after Trails is appended, so later calls skip the nested lookup.
                __ts_internal_recursiveLookupCache = resources;
                return __ts_internal_recursiveLookupCache;
            }
            /// <summary>
            /// Always empty, because Effects' own list is empty; use the recursive form to reach
            /// the Trails textures.
            /// </summary>
            public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
            {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
            }
            /// <summary>
            /// Filters the four Trails entries by type.
            /// </summary>
            public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
            {
                return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
            }
            /// <summary>
            /// Unloads nothing, because Effects has no direct entries; Trails' assets stay loaded.
            /// </summary>
            public static void UnloadAll()
            {
                GetContents().UnloadAll();
            }
            /// <summary>
            /// Unloads the Trails textures through the joined list.
            /// </summary>
            private void UnloadAllRecursive()
            {
                GetContentsRecursive().UnloadAll();
            }
        }
        // </PCTK/PCTK/Effects>

        public static IList<IResource> GetContents() { return __ts_internal_resources; }
        /// <summary>
        /// Worked case: PCTK's own 0 entries, then Generic's 5, then Effects' 0 plus Trails' 4,
        /// give 9 entries. Positions 0 to 4 hold the Generic sprites in array order, and positions
        /// 5 to 8 hold the Trails textures.
        /// </summary>
        public static IList<IResource> GetContentsRecursive() {
            if (__ts_internal_recursiveLookupCache != null) { return __ts_internal_recursiveLookupCache; }
            var resources = new List<IResource>();
            resources.AddRange(GetContents());
            
                // Generic is added before Effects, which is why its sprites take the first
                // positions in the joined list.
                resources.AddRange(SRResources.PCTK.Generic.GetContentsRecursive());
            
                // This call runs Effects' own recursive build, which also fills Trails' cache.
                resources.AddRange(SRResources.PCTK.Effects.GetContentsRecursive());
            
            __ts_internal_recursiveLookupCache = resources;
            return __ts_internal_recursiveLookupCache;
        }
        /// <summary>
        /// Returns an empty list for any type, because PCTK's own list is empty.
        /// </summary>
        public static List<Resource<TResource>> GetContents<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());
        }
        /// <summary>
        /// Filters the nine-entry joined list; with Sprite it keeps the five Generic entries, and
        /// with Texture2D the four Trails entries.
        /// </summary>
        public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : Object
        {
            return TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());
        }
        /// <summary>
        /// Has no effect, because PCTK holds no direct entries; Generic and Trails assets stay
        /// loaded.
        /// </summary>
        public static void UnloadAll()
        {
            GetContents().UnloadAll();
        }
        /// <summary>
        /// The only member of PCTK that reaches every PCTK asset for unloading, through the joined
        /// nine-entry list.
        /// </summary>
        private void UnloadAllRecursive()
        {
            GetContentsRecursive().UnloadAll();
        }
	}
	// </PCTK/PCTK>

	#endregion

    #region SFX
    public sealed partial class SFX
    {
        /// <summary>
        /// A static constructor runs once, before SFX is first used, and the runtime makes even
        /// concurrent first users wait until it has finished.
        /// </summary>
        static SFX()
        {
            // Each clip's path is SFX/ followed by its name, kept exactly as written, including
            // dots, spaces and parentheses. The entry order fixes each clip's position in SFX's
            // resource list.
            __ts_internal_resources = new ReadOnlyCollection<IResource>(new IResource[] {
                new Resource<AudioClip>(@"16_no_escape_B_breaks_A", @"SFX/16_no_escape_B_breaks_A"),
                new Resource<AudioClip>(@"16_no_escape_M_BLACK_DEATH", @"SFX/16_no_escape_M_BLACK_DEATH"),
                new Resource<AudioClip>(@"RUMPF", @"SFX/RUMPF"),
                new Resource<AudioClip>(@"14_ice_waltz-RVRS_01.R", @"SFX/14_ice_waltz-RVRS_01.R"),
                new Resource<AudioClip>(@"16_no_escape_J_svensker_groove_F_E", @"SFX/16_no_escape_J_svensker_groove_F_E"),
                new Resource<AudioClip>(@"transition_5_6_market_is_openII", @"SFX/transition_5_6_market_is_openII"),
                new Resource<AudioClip>(@"4_cleaning_D_lauta_tema", @"SFX/4_cleaning_D_lauta_tema"),
                new Resource<AudioClip>(@"16_no_escape_A_Intro_B", @"SFX/16_no_escape_A_Intro_B"),
                new Resource<AudioClip>(@"12_temple_basic", @"SFX/12_temple_basic"),
                new Resource<AudioClip>(@"16_no_escape_B_breaks_Fis", @"SFX/16_no_escape_B_breaks_Fis"),
                new Resource<AudioClip>(@"3_mister_qwerty_II_calibration_drone_C", @"SFX/3_mister_qwerty_II_calibration_drone_C"),
                new Resource<AudioClip>(@"transition_3_5_market_is_closed", @"SFX/transition_3_5_market_is_closed"),
                new Resource<AudioClip>(@"16_no_escape_B_breaks_SOLO", @"SFX/16_no_escape_B_breaks_SOLO"),
                new Resource<AudioClip>(@"11_lava_new", @"SFX/11_lava_new"),
                new Resource<AudioClip>(@"3_mister_qwerty_II_calibrationBb_106_drone", @"SFX/3_mister_qwerty_II_calibrationBb_106_drone"),
                new Resource<AudioClip>(@"3_mister_qwerty_dabuka", @"SFX/3_mister_qwerty_dabuka"),
                new Resource<AudioClip>(@"16_no_escape_G_svensker_Solo", @"SFX/16_no_escape_G_svensker_Solo"),
                new Resource<AudioClip>(@"3_mister_qwerty_pure_drone", @"SFX/3_mister_qwerty_pure_drone"),
                new Resource<AudioClip>(@"5_crossing_the_road_I_bass_slow", @"SFX/5_crossing_the_road_I_bass_slow"),
                new Resource<AudioClip>(@"14_ice_waltz-PiSh_02.R", @"SFX/14_ice_waltz-PiSh_02.R"),
                new Resource<AudioClip>(@"0_keyboard_sports_jingle", @"SFX/0_keyboard_sports_jingle"),
                new Resource<AudioClip>(@"14_ice_waltz-PiSh_01.L", @"SFX/14_ice_waltz-PiSh_01.L"),
                new Resource<AudioClip>(@"16_no_escape_M_BLACK_deathII", @"SFX/16_no_escape_M_BLACK_deathII"),
                new Resource<AudioClip>(@"16_no_escape_D_death", @"SFX/16_no_escape_D_death"),
                new Resource<AudioClip>(@"11_lavaA", @"SFX/11_lavaA"),
                new Resource<AudioClip>(@"Transition_7_8_Drinking_T", @"SFX/Transition_7_8_Drinking_T"),
                new Resource<AudioClip>(@"14_ice_waltz", @"SFX/14_ice_waltz"),
                new Resource<AudioClip>(@"Transition_14_15_piuette", @"SFX/Transition_14_15_piuette"),
                new Resource<AudioClip>(@"16_no_escape_K_svensker_groove_F_Halv", @"SFX/16_no_escape_K_svensker_groove_F_Halv"),
                new Resource<AudioClip>(@"transition_1_2_menu", @"SFX/transition_1_2_menu"),
                new Resource<AudioClip>(@"16_no_escape_N_BLACK_breaksIInoSolo", @"SFX/16_no_escape_N_BLACK_breaksIInoSolo"),
                new Resource<AudioClip>(@"1_menu_rundgang2", @"SFX/1_menu_rundgang2"),
                new Resource<AudioClip>(@"8_airplane_E", @"SFX/8_airplane_E"),
                new Resource<AudioClip>(@"3_mister_qwertys_dojo_B", @"SFX/3_mister_qwertys_dojo_B"),
                new Resource<AudioClip>(@"transition_3_5_crossing_the_road", @"SFX/transition_3_5_crossing_the_road"),
                new Resource<AudioClip>(@"3_mister_qwerty_II_calibrationBb", @"SFX/3_mister_qwerty_II_calibrationBb"),
                new Resource<AudioClip>(@"1_menu_transition", @"SFX/1_menu_transition"),
                new Resource<AudioClip>(@"4_cleaning_D", @"SFX/4_cleaning_D"),
                new Resource<AudioClip>(@"3_mister_qwertys_dojo_A", @"SFX/3_mister_qwertys_dojo_A"),
                new Resource<AudioClip>(@"8_airplane_A", @"SFX/8_airplane_A"),
                new Resource<AudioClip>(@"16_no_escape_L_BLACKK", @"SFX/16_no_escape_L_BLACKK"),
                new Resource<AudioClip>(@"2_sportsV2", @"SFX/2_sportsV2"),
                new Resource<AudioClip>(@"4_cleaning_D_lauta_rythm", @"SFX/4_cleaning_D_lauta_rythm"),
                new Resource<AudioClip>(@"8_airplane", @"SFX/8_airplane"),
                new Resource<AudioClip>(@"16_no_escape_I_svensker_breaks_E", @"SFX/16_no_escape_I_svensker_breaks_E"),
                new Resource<AudioClip>(@"5_crossing_the_road_I_bass_walking", @"SFX/5_crossing_the_road_I_bass_walking"),
                new Resource<AudioClip>(@"16_no_escape_L_BLACK_short", @"SFX/16_no_escape_L_BLACK_short"),
                new Resource<AudioClip>(@"Transition_10_11_skiing", @"SFX/Transition_10_11_skiing"),
                new Resource<AudioClip>(@"11_lavaB", @"SFX/11_lavaB"),
                new Resource<AudioClip>(@"11_lava", @"SFX/11_lava"),
                new Resource<AudioClip>(@"13_nightmare_suspence", @"SFX/13_nightmare_suspence"),
                new Resource<AudioClip>(@"16_no_escape_C_tips_thrash", @"SFX/16_no_escape_C_tips_thrash"),
                new Resource<AudioClip>(@"2_sports", @"SFX/2_sports"),
                new Resource<AudioClip>(@"3_mister_qwerty", @"SFX/3_mister_qwerty"),
                new Resource<AudioClip>(@"16_no_escape_G_svensker_Solo_A", @"SFX/16_no_escape_G_svensker_Solo_A"),
                new Resource<AudioClip>(@"4_cleaning_Lauta_rytme_motiv", @"SFX/4_cleaning_Lauta_rytme_motiv"),
                new Resource<AudioClip>(@"16_no_escape_A_Intro_A", @"SFX/16_no_escape_A_Intro_A"),
                new Resource<AudioClip>(@"16_no_escape_E_lava_DOOM", @"SFX/16_no_escape_E_lava_DOOM"),
                new Resource<AudioClip>(@"16_no_escape_H_svensker_Groove_E", @"SFX/16_no_escape_H_svensker_Groove_E"),
                new Resource<AudioClip>(@"8_airplane_B", @"SFX/8_airplane_B"),
                new Resource<AudioClip>(@"17_Keyboard_love", @"SFX/17_Keyboard_love"),
                new Resource<AudioClip>(@"3_mister_qwerty_II_calibrationBb_106", @"SFX/3_mister_qwerty_II_calibrationBb_106"),
                new Resource<AudioClip>(@"3_mister_qwertys_dojo_C", @"SFX/3_mister_qwertys_dojo_C"),
                new Resource<AudioClip>(@"transition_4_5_market_is_closed", @"SFX/transition_4_5_market_is_closed"),
                new Resource<AudioClip>(@"Transition_11_12_temple", @"SFX/Transition_11_12_temple"),
                new Resource<AudioClip>(@"16_no_escape_A", @"SFX/16_no_escape_A"),
                new Resource<AudioClip>(@"Alex Sample - Keyboard Sports (Master_16_44)", @"SFX/Alex Sample - Keyboard Sports (Master_16_44)"),
                new Resource<AudioClip>(@"3_mister_qwerty_gongs", @"SFX/3_mister_qwerty_gongs"),
                new Resource<AudioClip>(@"16_no_escape_A_Intro_C", @"SFX/16_no_escape_A_Intro_C"),
                new Resource<AudioClip>(@"16_no_escape_O_lava_DOOOM", @"SFX/16_no_escape_O_lava_DOOOM"),
                new Resource<AudioClip>(@"16_no_escape_F_svensker_breaks", @"SFX/16_no_escape_F_svensker_breaks"),
                new Resource<AudioClip>(@"7_teatime_basics", @"SFX/7_teatime_basics"),
                new Resource<AudioClip>(@"4_tip_is_cleaning", @"SFX/4_tip_is_cleaning"),
                new Resource<AudioClip>(@"5_crossing_the_road_I_drums", @"SFX/5_crossing_the_road_I_drums"),
                new Resource<AudioClip>(@"Transition_9_10_skiing", @"SFX/Transition_9_10_skiing"),
                new Resource<AudioClip>(@"16_no_escape_D_lava_death", @"SFX/16_no_escape_D_lava_death"),
                new Resource<AudioClip>(@"8_airplane_D", @"SFX/8_airplane_D"),
                new Resource<AudioClip>(@"8_airplane_C", @"SFX/8_airplane_C"),
                new Resource<AudioClip>(@"16_no_escape_N_BLACK_breaks", @"SFX/16_no_escape_N_BLACK_breaks"),
                new Resource<AudioClip>(@"Death_Stinger", @"SFX/Death_Stinger"),
                new Resource<AudioClip>(@"15_qwertys_reward_strings", @"SFX/15_qwertys_reward_strings"),
                new Resource<AudioClip>(@"16_no_escape_A_Intro_D", @"SFX/16_no_escape_A_Intro_D"),
                new Resource<AudioClip>(@"3_mister_qwerty_meditation", @"SFX/3_mister_qwerty_meditation"),
                new Resource<AudioClip>(@"5_crossing_the_road_I", @"SFX/5_crossing_the_road_I"),
                new Resource<AudioClip>(@"16_no_escape_F_shuffle_Breaks", @"SFX/16_no_escape_F_shuffle_Breaks"),
                new Resource<AudioClip>(@"13_nightmare_action", @"SFX/13_nightmare_action"),
                new Resource<AudioClip>(@"9_skydive", @"SFX/9_skydive"),
                new Resource<AudioClip>(@"12_temple_psychedelic", @"SFX/12_temple_psychedelic"),
                new Resource<AudioClip>(@"16_no_escape_M_BLACK_deathIII", @"SFX/16_no_escape_M_BLACK_deathIII"),
                new Resource<AudioClip>(@"11_lava_choir", @"SFX/11_lava_choir"),
                new Resource<AudioClip>(@"7_teatime_flute", @"SFX/7_teatime_flute"),
                new Resource<AudioClip>(@"13_nightmare", @"SFX/13_nightmare"),
                new Resource<AudioClip>(@"transition_5_6_market_is_open", @"SFX/transition_5_6_market_is_open"),
                new Resource<AudioClip>(@"16_no_escape_B_breaks", @"SFX/16_no_escape_B_breaks"),
                new Resource<AudioClip>(@"9_skydiveA", @"SFX/9_skydiveA"),
                new Resource<AudioClip>(@"Transition_10_11_lava", @"SFX/Transition_10_11_lava"),
                new Resource<AudioClip>(@"4_cleaning_Lauta_rytme", @"SFX/4_cleaning_Lauta_rytme"),
                new Resource<AudioClip>(@"10_skiing_new", @"SFX/10_skiing_new"),
                new Resource<AudioClip>(@"3_mister_qwerty_single_gong", @"SFX/3_mister_qwerty_single_gong"),
                new Resource<AudioClip>(@"16_no_escape_J_svensker_groove_Fis", @"SFX/16_no_escape_J_svensker_groove_Fis"),
                new Resource<AudioClip>(@"5_crossing_the_road_I_lauta", @"SFX/5_crossing_the_road_I_lauta"),
                new Resource<AudioClip>(@"5_crossing_the_road_II", @"SFX/5_crossing_the_road_II"),
                new Resource<AudioClip>(@"5_crossing_the_road_closed", @"SFX/5_crossing_the_road_closed"),
                new Resource<AudioClip>(@"3_mister_qwerty_basics", @"SFX/3_mister_qwerty_basics"),
                new Resource<AudioClip>(@"14_ice_waltz_tritonus", @"SFX/14_ice_waltz_tritonus"),
                new Resource<AudioClip>(@"16_no_escape_O_lava_DOOM", @"SFX/16_no_escape_O_lava_DOOM"),
                new Resource<AudioClip>(@"10_skiing", @"SFX/10_skiing"),
                new Resource<AudioClip>(@"4_tip_is_cleaningV2", @"SFX/4_tip_is_cleaningV2"),
                new Resource<AudioClip>(@"16_no_escape_L_BLACK", @"SFX/16_no_escape_L_BLACK"),
                new Resource<AudioClip>(@"1_menu_rundgang", @"SFX/1_menu_rundgang"),
                new Resource<AudioClip>(@"16_no_escape_C_thrash", @"SFX/16_no_escape_C_thrash"),
                new Resource<AudioClip>(@"16_no_escape_A_Intro", @"SFX/16_no_escape_A_Intro"),
                new Resource<AudioClip>(@"3_mister_qwerty_theme", @"SFX/3_mister_qwerty_theme"),
                new Resource<AudioClip>(@"14_ice_waltz-PiSh_01.R", @"SFX/14_ice_waltz-PiSh_01.R"),
                new Resource<AudioClip>(@"3_mister_qwerty_III_dabuka", @"SFX/3_mister_qwerty_III_dabuka"),
                new Resource<AudioClip>(@"10_skiing_symphonic", @"SFX/10_skiing_symphonic"),
                new Resource<AudioClip>(@"16_no_escape_N_BLACK_breaksI_Solo", @"SFX/16_no_escape_N_BLACK_breaksI_Solo"),
                new Resource<AudioClip>(@"Transition_8_9_skydive", @"SFX/Transition_8_9_skydive"),
                new Resource<AudioClip>(@"3_tip_motiv_C_106", @"SFX/3_tip_motiv_C_106"),
                new Resource<AudioClip>(@"4_cleaning_D_background", @"SFX/4_cleaning_D_background"),
                new Resource<AudioClip>(@"16_no_escape_C_thrash_solo", @"SFX/16_no_escape_C_thrash_solo"),
                new Resource<AudioClip>(@"5_crossing_the_road_I_strings", @"SFX/5_crossing_the_road_I_strings"),
                new Resource<AudioClip>(@"3_mister_qwerty_II_calibration", @"SFX/3_mister_qwerty_II_calibration"),
                new Resource<AudioClip>(@"16_no_escape_D_death_solo", @"SFX/16_no_escape_D_death_solo")
            });
        }
    }
    // </SFX>
    #endregion
}
// </SRResources>
