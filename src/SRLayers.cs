using System.Collections.Generic;
using System.Collections.ObjectModel;
using TypeSafe;
using UnityEngine;

/// <summary>
/// Static lookup table of named Layer values; every member is static, each property reading a fixed
/// slot of one shared list.
/// </summary>
public sealed class SRLayers
{
	private const string _tsInternal = "1.2.2-Unity5";

	/// <summary>
	/// The array holds 29 entries, but the numbers passed run 0 to 31 with 3, 6 and 7 absent, so a
	/// slot's position is not its number. The ReadOnlyCollection wrapper makes Add, Remove and the
	/// indexer setter throw NotSupportedException for callers of All.
	/// </summary>
	private static IList<Layer> __all = new ReadOnlyCollection<Layer>(new Layer[29]
	{
		new Layer("Default", 0),
		new Layer("TransparentFX", 1),
		new Layer("Ignore Raycast", 2),
		new Layer("Water", 4),
		new Layer("UI", 5),
		new Layer("ArrowIgnore", 8),
		new Layer("ArrowLayer", 9),
		new Layer("Clickable", 10),
		new Layer("IgnorePlayer", 11),
		new Layer("Player", 12),
		new Layer("Shakable", 13),
		new Layer("flagphysics", 14),
		new Layer("HopscotchBlocks", 15),
		new Layer("HopscotchKillTrigger", 16),
		new Layer("keyboard", 17),
		new Layer("speechbubble", 18),
		new Layer("menu", 19),
		new Layer("PlaneCrate", 20),
		new Layer("PlayerCollider", 21),
		new Layer("Confetti", 22),
		new Layer("ArenaBorder", 23),
		new Layer("ArenaEnemy", 24),
		new Layer("ArenaBullet", 25),
		new Layer("ArenaDebris", 26),
		new Layer("ArenaWallStoneDidBreak", 27),
		new Layer("ArenaWallBrick", 28),
		new Layer("ArenaArrowBlocker", 29),
		new Layer("environment", 30),
		new Layer("avoidEnvironment", 31)
	});

	/// <summary>
	/// Each property reads by list position, not by the number given to Layer. For example, Water
	/// reads __all[3], the entry built with 4. Inserting or reordering array entries would shift
	/// every later property onto the wrong layer.
	/// </summary>
	public static Layer Default => __all[0];

	public static Layer TransparentFX => __all[1];

	public static Layer Ignore_Raycast => __all[2];

	public static Layer Water => __all[3];

	public static Layer UI => __all[4];

	public static Layer ArrowIgnore => __all[5];

	public static Layer ArrowLayer => __all[6];

	public static Layer Clickable => __all[7];

	public static Layer IgnorePlayer => __all[8];

	public static Layer Player => __all[9];

	public static Layer Shakable => __all[10];

	public static Layer flagphysics => __all[11];

	public static Layer HopscotchBlocks => __all[12];

	public static Layer HopscotchKillTrigger => __all[13];

	public static Layer keyboard => __all[14];

	public static Layer speechbubble => __all[15];

	public static Layer menu => __all[16];

	public static Layer PlaneCrate => __all[17];

	public static Layer PlayerCollider => __all[18];

	public static Layer Confetti => __all[19];

	public static Layer ArenaBorder => __all[20];

	public static Layer ArenaEnemy => __all[21];

	public static Layer ArenaBullet => __all[22];

	public static Layer ArenaDebris => __all[23];

	public static Layer ArenaWallStoneDidBreak => __all[24];

	public static Layer ArenaWallBrick => __all[25];

	public static Layer ArenaArrowBlocker => __all[26];

	public static Layer environment => __all[27];

	public static Layer avoidEnvironment => __all[28];

	/// <summary>
	/// Returns the shared list itself, not a copy, so every caller sees the same 29 entries in
	/// array order.
	/// </summary>
	public static IList<Layer> All => __all;

	/// <summary>
	/// The private constructor stops instances from being created outside the class.
	/// </summary>
	private SRLayers()
	{
	}
}
