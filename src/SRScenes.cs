/*
 * Holds the project's scenes as a fixed, read-only list of Scene values, each built from a name
 * and an index. The named static properties return list elements by position, and All exposes the
 * whole list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;

///<summary>
///Type Safe wrappers for scene asset and onScenePartLoaded name information.
///</summary>
// This code is machine generated & should not be modified by hand.
public sealed class SRScenes
{
    private const string _tsInternal = "1.2.2-Unity5";

    /// <summary>
    /// The private constructor means the class is never instantiated and is used only through its
    /// static members.
    /// </summary>
    private SRScenes() { }


    /// <summary>
    /// Each scene property returns the element at a fixed position in __all. Properties and list
    /// entries must stay in the same order for each name to return its own scene.
    /// </summary>
    public static Scene _00_Splash { get { return __all[0]; } }
    public static Scene _0_Title { get { return __all[1]; } }
    public static Scene _3_fake_sport { get { return __all[2]; } }
    public static Scene _35_chapter_screen_ { get { return __all[3]; } }
    public static Scene _4_Calibration_start { get { return __all[4]; } }
    public static Scene _5_Calibration { get { return __all[5]; } }
    public static Scene _9_LivingRoomWelcome { get { return __all[6]; } }
    public static Scene _95_chapter_screen_ { get { return __all[7]; } }
    public static Scene _1_street { get { return __all[8]; } }
    public static Scene _2_keymart { get { return __all[9]; } }
    public static Scene _15_LivingRoomDrinkT { get { return __all[10]; } }
    public static Scene _155_chapter_screen_ { get { return __all[11]; } }
    public static Scene _17_Plane { get { return __all[12]; } }
    public static Scene _18_Skydiving { get { return __all[13]; } }
    public static Scene _19_Skiing { get { return __all[14]; } }
    public static Scene _20_Lava { get { return __all[15]; } }
    public static Scene _205_chapter_screen_ { get { return __all[16]; } }
    public static Scene _22_Meditation { get { return __all[17]; } }
    public static Scene _24_Ice { get { return __all[18]; } }
    public static Scene _26_DrinkT { get { return __all[19]; } }
    public static Scene _266_chapter_screen_ { get { return __all[20]; } }
    public static Scene _28_NoEscape { get { return __all[21]; } }
    public static Scene PreviewEnd { get { return __all[22]; } }
    public static Scene X_MainMenu { get { return __all[23]; } }

    /// <summary>
    /// Each Scene's second argument equals its position in this list. For example, "1 street" is at
    /// position 8 and is built with 8. The order does not follow the numbers at the start of the
    /// names: "15 LivingRoomDrinkT" comes at 10, after "2 keymart" at 9.
    /// </summary>
    private static IList<Scene> __all = new ReadOnlyCollection<Scene>(new Scene[]
    {
        new Scene("00 Splash", 0),
        new Scene("0 Title", 1),
        new Scene("3 fake sport", 2),
        new Scene("3.5 chapter screen -------------", 3),
        new Scene("4 Calibration start", 4),
        new Scene("5 Calibration", 5),
        new Scene("9 LivingRoomWelcome", 6),
        new Scene("9.5 chapter screen -------------", 7),
        new Scene("1 street", 8),
        new Scene("2 keymart", 9),
        new Scene("15 LivingRoomDrinkT", 10),
        new Scene("15.5 chapter screen -----------", 11),
        new Scene("17 Plane", 12),
        new Scene("18 Skydiving", 13),
        new Scene("19 Skiing", 14),
        new Scene("20 Lava", 15),
        new Scene("20.5 chapter screen -----------", 16),
        new Scene("22 Meditation", 17),
        new Scene("24 Ice", 18),
        new Scene("26 DrinkT", 19),
        new Scene("26.6 chapter screen -----------", 20),
        new Scene("28 NoEscape", 21),
        new Scene("PreviewEnd", 22),
        new Scene("X MainMenu", 23),
    });

    /// <summary>
    /// Returns the same ReadOnlyCollection every time. Attempts to modify it through IList throw
    /// NotSupportedException.
    /// </summary>
    public static IList<Scene> All { get { return __all; } }


}
