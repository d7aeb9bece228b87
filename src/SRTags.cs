/*
 * Lists the project's tag names as string constants and also as one read-only list that All
 * returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

///<summary>
///A type-safe wrapper for Unity's Tags.
///</summary>
// This code is machine generated & should not be modified by hand.
public sealed class SRTags
{
    private const string _tsInternal = "1.2.2-Unity5";

    /// <summary>
    /// As const fields, these values are compiled into any code that uses them, and they can appear
    /// in switch cases and attribute arguments. Untagged through GameController are Unity's
    /// built-in tags, and the rest are project-defined.
    /// </summary>
    public const string Untagged = "Untagged";
    public const string Respawn = "Respawn";
    public const string Finish = "Finish";
    public const string EditorOnly = "EditorOnly";
    public const string MainCamera = "MainCamera";
    public const string Player = "Player";
    public const string GameController = "GameController";
    public const string MovablePlaneCrate = "MovablePlaneCrate";
    public const string ArenaKeyboardBorder = "ArenaKeyboardBorder";
    public const string MovementObstacle = "MovementObstacle";
    public const string Ground = "Ground";
    public const string Chicken = "Chicken";
    public const string ThingThatKills = "ThingThatKills";
    public const string KeySpring = "KeySpring";
    public const string Baddie = "Baddie";
    public const string PongBounds = "PongBounds";
    public const string Trunk = "Trunk";

    private SRTags() { }

    /// <summary>
    /// Holds the same 17 constants in the same order as the declarations above. A tag added as a
    /// constant is listed here only if it is also added to this array.
    /// </summary>
    private static IList<string> __all = new ReadOnlyCollection<string>(new string[]
    {
        Untagged,
        Respawn,
        Finish,
        EditorOnly,
        MainCamera,
        Player,
        GameController,
        MovablePlaneCrate,
        ArenaKeyboardBorder,
        MovementObstacle,
        Ground,
        Chicken,
        ThingThatKills,
        KeySpring,
        Baddie,
        PongBounds,
        Trunk
    });

    /// <summary>
    /// Returns the shared read-only list, which throws NotSupportedException on any attempt to
    /// change it.
    /// </summary>
    public static IList<string> All { get { return __all; } }
}
