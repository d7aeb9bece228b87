/*
 * Describes car spawn patterns: each CarPattern marks which of five slots hold a car and how long
 * its delay is, and CarSequence is an ordered list of these patterns. Enumeration and the indexer
 * both read the slots in order One to Five.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace KeyboardSports.Street
{
    [Serializable]
    public class CarPattern : IEnumerable<bool>
    {
        public bool One;
        public bool Two;
        public bool Three;
        public bool Four;
        public bool Five;

        public float Delay = 1;

        public IEnumerator<bool> GetEnumerator()
        {
            yield return One;
            yield return Two;
            yield return Three;
            yield return Four;
            yield return Five;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Maps index 0–4 to the slots One through Five. Any other index throws instead of wrapping
        /// around.
        /// </summary>
        public bool this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return One;
                    case 1: return Two;
                    case 2: return Three;
                    case 3: return Four;
                    case 4: return Five;
                    default: throw new IndexOutOfRangeException("CarPattern range is [0, 4]");
                }
            }
        }

        public static int Count => 5;
    }

    [Serializable]
    public class CarSequence
    {
        public List<CarPattern> Patterns;
    }
}
