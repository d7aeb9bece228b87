/*
 * Exposes a fixed set of audio clips as named, strongly typed static properties. Each property
 * reads one slot of a single shared resource list and casts it to Resource<UnityEngine.AudioClip>.
 * The same list backs the bulk helpers. GetContents hands it out directly, while
 * GetContentsRecursive copies it once into a cached list and then keeps returning that copy. The
 * generic overloads and both unload methods pass one of those two lists on to TypeSafeUtil. The
 * shared list starts as null, so it has to be assigned before any property or helper runs.
 */
using System.Collections.Generic;
using TypeSafe;

public sealed partial class SRResources
{
	public sealed partial class SFX
	{
		/// <summary>
		/// The private constructor stops code outside the class from creating instances, so callers
		/// reach each clip through the type itself, for example SRResources.SFX.RUMPF.
		/// </summary>
		private SFX() {}
		/// <summary>
		/// Each property is an expression-bodied getter that indexes the shared list on every read,
		/// with no caching of its own, and then casts the element. The indices run from 0 here to
		/// 123 at the last property, one per property with none repeated, so the list must hold at
		/// least 124 entries in this order. An index past the list's count throws, and an element
		/// of another type makes the cast throw InvalidCastException. A null element is returned as
		/// null.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> _16_no_escape_B_breaks_A => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[0];
		/// <summary>
		/// Identifiers are case sensitive, so _16_no_escape_M_BLACK_DEATH here (slot 1),
		/// _16_no_escape_M_BLACK_deathII (slot 22) and _16_no_escape_M_BLACK_deathIII (slot 88) are
		/// three separate properties reading three separate slots.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> _16_no_escape_M_BLACK_DEATH => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[1];
		/// <summary>
		/// Property names do not follow list order: RUMPF reads slot 2 only because of its
		/// position, and each read of SRResources.SFX.RUMPF evaluates __ts_internal_resources[2] at
		/// that moment. Reordering the list changes which clip this name returns without any
		/// compile error.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> RUMPF => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[2];
		public static Resource<UnityEngine.AudioClip> _14_ice_waltzRVRS_01R => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[3];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_J_svensker_groove_F_E => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[4];
		public static Resource<UnityEngine.AudioClip> transition_5_6_market_is_openII => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[5];
		public static Resource<UnityEngine.AudioClip> _4_cleaning_D_lauta_tema => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[6];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_A_Intro_B => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[7];
		public static Resource<UnityEngine.AudioClip> _12_temple_basic => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[8];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_B_breaks_Fis => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[9];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_II_calibration_drone_C => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[10];
		public static Resource<UnityEngine.AudioClip> transition_3_5_market_is_closed => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[11];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_B_breaks_SOLO => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[12];
		public static Resource<UnityEngine.AudioClip> _11_lava_new => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[13];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_II_calibrationBb_106_drone => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[14];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_dabuka => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[15];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_G_svensker_Solo => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[16];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_pure_drone => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[17];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_I_bass_slow => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[18];
		public static Resource<UnityEngine.AudioClip> _14_ice_waltzPiSh_02R => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[19];
		public static Resource<UnityEngine.AudioClip> _0_keyboard_sports_jingle => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[20];
		public static Resource<UnityEngine.AudioClip> _14_ice_waltzPiSh_01L => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[21];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_M_BLACK_deathII => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[22];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_D_death => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[23];
		public static Resource<UnityEngine.AudioClip> _11_lavaA => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[24];
		public static Resource<UnityEngine.AudioClip> Transition_7_8_Drinking_T => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[25];
		public static Resource<UnityEngine.AudioClip> _14_ice_waltz => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[26];
		public static Resource<UnityEngine.AudioClip> Transition_14_15_piuette => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[27];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_K_svensker_groove_F_Halv => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[28];
		public static Resource<UnityEngine.AudioClip> transition_1_2_menu => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[29];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_N_BLACK_breaksIInoSolo => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[30];
		public static Resource<UnityEngine.AudioClip> _1_menu_rundgang2 => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[31];
		public static Resource<UnityEngine.AudioClip> _8_airplane_E => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[32];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwertys_dojo_B => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[33];
		public static Resource<UnityEngine.AudioClip> transition_3_5_crossing_the_road => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[34];
		/// <summary>
		/// Related names sit far apart in the list: _3_mister_qwerty_II_calibrationBb reads slot
		/// 35, the _106 variant reads slot 61 and the _106_drone variant reads slot 14. Any change
		/// to the list therefore has to be matched by index, not by name.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_II_calibrationBb => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[35];
		public static Resource<UnityEngine.AudioClip> _1_menu_transition => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[36];
		public static Resource<UnityEngine.AudioClip> _4_cleaning_D => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[37];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwertys_dojo_A => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[38];
		public static Resource<UnityEngine.AudioClip> _8_airplane_A => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[39];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_L_BLACKK => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[40];
		public static Resource<UnityEngine.AudioClip> _2_sportsV2 => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[41];
		public static Resource<UnityEngine.AudioClip> _4_cleaning_D_lauta_rythm => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[42];
		public static Resource<UnityEngine.AudioClip> _8_airplane => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[43];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_I_svensker_breaks_E => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[44];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_I_bass_walking => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[45];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_L_BLACK_short => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[46];
		public static Resource<UnityEngine.AudioClip> Transition_10_11_skiing => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[47];
		public static Resource<UnityEngine.AudioClip> _11_lavaB => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[48];
		public static Resource<UnityEngine.AudioClip> _11_lava => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[49];
		public static Resource<UnityEngine.AudioClip> _13_nightmare_suspence => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[50];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_C_tips_thrash => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[51];
		public static Resource<UnityEngine.AudioClip> _2_sports => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[52];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[53];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_G_svensker_Solo_A => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[54];
		public static Resource<UnityEngine.AudioClip> _4_cleaning_Lauta_rytme_motiv => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[55];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_A_Intro_A => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[56];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_E_lava_DOOM => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[57];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_H_svensker_Groove_E => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[58];
		public static Resource<UnityEngine.AudioClip> _8_airplane_B => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[59];
		public static Resource<UnityEngine.AudioClip> _17_Keyboard_love => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[60];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_II_calibrationBb_106 => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[61];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwertys_dojo_C => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[62];
		public static Resource<UnityEngine.AudioClip> transition_4_5_market_is_closed => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[63];
		public static Resource<UnityEngine.AudioClip> Transition_11_12_temple => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[64];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_A => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[65];
		public static Resource<UnityEngine.AudioClip> Melbenix_Selsalin_Keyboard_Sports_Master_16_44 => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[66];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_gongs => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[67];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_A_Intro_C => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[68];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_O_lava_DOOOM => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[69];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_F_svensker_breaks => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[70];
		public static Resource<UnityEngine.AudioClip> _7_teatime_basics => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[71];
		public static Resource<UnityEngine.AudioClip> _4_tip_is_cleaning => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[72];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_I_drums => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[73];
		public static Resource<UnityEngine.AudioClip> Transition_9_10_skiing => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[74];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_D_lava_death => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[75];
		public static Resource<UnityEngine.AudioClip> _8_airplane_D => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[76];
		public static Resource<UnityEngine.AudioClip> _8_airplane_C => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[77];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_N_BLACK_breaks => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[78];
		public static Resource<UnityEngine.AudioClip> Death_Stinger => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[79];
		public static Resource<UnityEngine.AudioClip> _15_qwertys_reward_strings => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[80];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_A_Intro_D => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[81];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_meditation => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[82];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_I => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[83];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_F_shuffle_Breaks => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[84];
		public static Resource<UnityEngine.AudioClip> _13_nightmare_action => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[85];
		public static Resource<UnityEngine.AudioClip> _9_skydive => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[86];
		public static Resource<UnityEngine.AudioClip> _12_temple_psychedelic => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[87];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_M_BLACK_deathIII => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[88];
		public static Resource<UnityEngine.AudioClip> _11_lava_choir => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[89];
		/// <summary>
		/// Getters are independent of one another: reading _7_teatime_flute performs the single
		/// lookup at slot 90 and does not read any other slot.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> _7_teatime_flute => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[90];
		public static Resource<UnityEngine.AudioClip> _13_nightmare => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[91];
		public static Resource<UnityEngine.AudioClip> transition_5_6_market_is_open => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[92];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_B_breaks => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[93];
		public static Resource<UnityEngine.AudioClip> _9_skydiveA => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[94];
		public static Resource<UnityEngine.AudioClip> Transition_10_11_lava => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[95];
		public static Resource<UnityEngine.AudioClip> _4_cleaning_Lauta_rytme => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[96];
		public static Resource<UnityEngine.AudioClip> _10_skiing_new => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[97];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_single_gong => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[98];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_J_svensker_groove_Fis => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[99];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_I_lauta => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[100];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_II => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[101];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_closed => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[102];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_basics => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[103];
		public static Resource<UnityEngine.AudioClip> _14_ice_waltz_tritonus => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[104];
		/// <summary>
		/// Three near-identical names map to three different slots: _16_no_escape_E_lava_DOOM reads
		/// 57, _16_no_escape_O_lava_DOOOM reads 69, and this property reads 105.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> _16_no_escape_O_lava_DOOM => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[105];
		public static Resource<UnityEngine.AudioClip> _10_skiing => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[106];
		public static Resource<UnityEngine.AudioClip> _4_tip_is_cleaningV2 => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[107];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_L_BLACK => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[108];
		public static Resource<UnityEngine.AudioClip> _1_menu_rundgang => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[109];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_C_thrash => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[110];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_A_Intro => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[111];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_theme => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[112];
		public static Resource<UnityEngine.AudioClip> _14_ice_waltzPiSh_01R => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[113];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_III_dabuka => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[114];
		public static Resource<UnityEngine.AudioClip> _10_skiing_symphonic => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[115];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_N_BLACK_breaksI_Solo => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[116];
		public static Resource<UnityEngine.AudioClip> Transition_8_9_skydive => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[117];
		public static Resource<UnityEngine.AudioClip> _3_tip_motiv_C_106 => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[118];
		public static Resource<UnityEngine.AudioClip> _4_cleaning_D_background => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[119];
		public static Resource<UnityEngine.AudioClip> _16_no_escape_C_thrash_solo => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[120];
		public static Resource<UnityEngine.AudioClip> _5_crossing_the_road_I_strings => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[121];
		public static Resource<UnityEngine.AudioClip> _3_mister_qwerty_II_calibration => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[122];
		/// <summary>
		/// This is the highest index used. A list of, say, 120 entries makes this getter throw
		/// while every property with an index below 120 still returns its element.
		/// </summary>
		public static Resource<UnityEngine.AudioClip> _16_no_escape_D_death_solo => (Resource<UnityEngine.AudioClip>)__ts_internal_resources[123];

		/// <summary>
		/// Shared backing list for every property and helper in this class. It is initialized with
		/// default, which is null for a reference type, so it must be assigned before use. While it
		/// is null, any property getter throws NullReferenceException when it indexes it.
		/// </summary>
		private static IList<IResource> __ts_internal_resources = default;
		/// <summary>
		/// Lazily built copy used by GetContentsRecursive, where null means it has not been built
		/// yet. Once set, it is never cleared in this class, so it keeps the contents as they were
		/// at the first recursive call.
		/// </summary>
		private static IList<IResource> __ts_internal_recursiveLookupCache;

		public static IList<IResource> GetContents()
		{
			// Returns the shared list itself rather than a copy. A caller that edits the returned
			// list changes what every property getter reads, and before assignment this returns
			// null.
			return __ts_internal_resources;
		}

		/// <summary>
		/// Builds the list once and then serves the cached instance. The result holds only the
		/// entries returned by GetContents, in the same order, but in a separate List.
		/// </summary>
		public static IList<IResource> GetContentsRecursive()
		{
			// A non-null cache ends the call early, so the copy is made at most once. Later
			// changes to the shared list are not reflected in what this method returns.
			if (__ts_internal_recursiveLookupCache != null) return __ts_internal_recursiveLookupCache;
			// A fresh List means that adding or removing entries in the returned list does not
			// alter the shared list, although both hold references to the same Resource objects.
			var contents = new List<IResource>();
			contents.AddRange(GetContents());
			// The cache is stored before returning so that every later call gets this same
			// instance. Callers share one mutable list, and a change made by one caller is visible
			// to all the others.
			__ts_internal_recursiveLookupCache = contents;
			return __ts_internal_recursiveLookupCache;
		}

		/// <summary>
		/// Hands the shared list to TypeSafeUtil.GetResourcesOfType and returns its result typed as
		/// Resource&lt;TResource&gt;. The constraint limits TResource to UnityEngine.Object types,
		/// as in GetContents&lt;UnityEngine.AudioClip&gt;().
		/// </summary>
		public static List<Resource<TResource>> GetContents<TResource>() where TResource : UnityEngine.Object
			=> TypeSafeUtil.GetResourcesOfType<TResource>(GetContents());

		/// <summary>
		/// Works like the overload above but over the cached recursive list, so the first call also
		/// builds and stores that cache.
		/// </summary>
		public static List<Resource<TResource>> GetContentsRecursive<TResource>() where TResource : UnityEngine.Object
			=> TypeSafeUtil.GetResourcesOfType<TResource>(GetContentsRecursive());

		/// <summary>
		/// Passes the shared list, not a copy, to TypeSafeUtil.UnloadAll, so it acts on the same
		/// Resource objects the properties return. It leaves the recursive cache untouched.
		/// </summary>
		public static void UnloadAll()
			=> TypeSafeUtil.UnloadAll(GetContents());

		/// <summary>
		/// Unlike UnloadAll, this goes through GetContentsRecursive, so the first call builds and
		/// caches the copied list before handing it to TypeSafeUtil.UnloadAll. Because it is an
		/// instance method while the constructor is private, it can only be called from inside this
		/// class.
		/// </summary>
		private void UnloadAllRecursive()
			=> TypeSafeUtil.UnloadAll(GetContentsRecursive());
	}
}
