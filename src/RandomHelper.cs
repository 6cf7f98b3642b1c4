/*
 * Rolls a weighted coin that is true with about the given probability.
 */
using System;

    internal class RandomHelper
    {
        static readonly int CHANCE_PRECISION = int.MaxValue;
        public static bool Chance(float chance)
        {
            // The int overload of Random.Range excludes its max, so value starts at 0; a chance of
            // 0 or less never returns true.
            float value = (float)UnityEngine.Random.Range(0, CHANCE_PRECISION) / (float)CHANCE_PRECISION;
            return value < chance;
        }
    }
