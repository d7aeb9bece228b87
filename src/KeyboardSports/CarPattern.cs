/*
 * Serializable data for named car spawn patterns and the delayed, named steps of a spawn sequence.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace KeyboardSports
{
	[Serializable]
	public class CarPattern
	{
		public string Name;
		public Vector3[] SpawnPositions;
		public float PreDelay;
	}
	
	[Serializable]
	public class CarSequenceElement
	{
		public string Name = "aimed";
		public float Delay = 1f;
	}
}
