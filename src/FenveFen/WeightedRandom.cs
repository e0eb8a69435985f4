/*
 * Picks a random index with probability proportional to its weight. CalcLookups turns the weights
 * into a rising cumulative table ending at 1. A binary search then finds where a uniform
 * Random.value falls in that table. Callers can pass raw weights each time, or precompute the
 * table once and reuse it.
 */
using UnityEngine;

namespace FenveFen
{
    public static class WeightedRandom
    {
        /// <summary>
        /// Weights {1, 3} sum to 4, which gives lookups {0.25, 1.0}, so index 1 is chosen three
        /// times as often.
        /// </summary>
        public static float[] CalcLookups(float[] weights)
        {
            float sum = 0f;
            for (int i = 0; i < weights.Length; i++)
                sum += weights[i];

            float[] lookups = new float[weights.Length];

            for (int i = 0; i < weights.Length; i++)
                lookups[i] = weights[i] / sum + (i != 0 ? lookups[i - 1] : 0f);

            return lookups;
        }

        /// <summary>
        /// Trace with lookups {0.25, 1.0} and needle 0.6: mid 0 is below the needle, so lower
        /// becomes 1 and the loop ends with lower equal to upper. lookups[1] is at least 0.6, so
        /// the search returns 1.
        /// </summary>
        private static int binary_search(float needle, float[] lookups)
        {
            int
                upper = lookups.Length - 1,
                lower = 0,
                mid = 0;

            if (lookups.Length < 2) return 0;

            while (lower < upper)
            {
                mid = (upper + lower) / 2;

                if (lookups[mid] < needle)
                    lower = mid + 1;
                else if (lookups[mid] > needle)
                    upper = mid - 1;
                else
                    return mid;
            }

            // With needle 0.1, mid 0 is above the needle, so upper drops to -1 and crosses lower.
            // mid is then returned as 0.
            if (lower != upper)
                return mid;

            // If the last candidate is still below the needle, the result moves one slot right,
            // unless it is already the final index.
            return lookups[lower] >= needle || lower == lookups.Length - 1 ? lower : (lower + 1);
        }

        public static int RandomW(float[] weights)
        {
            // The table is rebuilt on every call; PrecalculatedRandomW skips that step. Both
            // return -1 for an empty array.
            weights = CalcLookups(weights); 
            if (weights.Length > 0)
                return binary_search(Random.value, weights);
            
            return -1; 
        }

        public static int PrecalculatedRandomW(float[] lookups)
        {
            if (lookups.Length > 0)
                return binary_search(Random.value, lookups);
            
            return -1; 
        }
    }
}
