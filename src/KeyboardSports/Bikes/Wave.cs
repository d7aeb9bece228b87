/*
 * Serializable record of spawn point indexes, a trigger rectangle and a delay.
 */
using System;
using UnityEngine;

namespace KeyboardSports.Bikes {
	[Serializable]
	public class Wave {
		public int[] SpawnPointIndexes;

		public Rect TriggerArea;

		public float Delay;
	}
}
