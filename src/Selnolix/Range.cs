/*
 * Serializable pair of float bounds; nothing enforces min <= max.
 */
using System;

namespace Selnolix
{
    [Serializable]
    public struct Range
    {
        public float min;
        public float max;

        public Range(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
