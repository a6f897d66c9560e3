/*
 * Evaluates a Bezier curve of any degree up to 16 by summing Bernstein-weighted control points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Misc
{
    public static class Curves
    {
        /// <summary>
        /// Holds 0! through 16!, so Binomial accepts n from 0 to 16, which means at most 17 control
        /// points.
        /// </summary>
        private static readonly float[] Factorials =
        {
            1f, 1f, 2f, 6f, 24f, 120f, 720f, 5040f, 40320f,
            362880f, 3628800f, 39916800f, 479001600f,
            6227020800f, 87178291200f, 1307674368000f, 20922789888000f
        };

        private static float Binomial(int n, int i)
        {
            // For example, n = 3 and i = 1 gives 6 / (1 * 2) = 3.
            return Factorials[n] / (Factorials[i] * Factorials[n - i]);
        }

        private static float Bernstein(int n, int i, float t)
        {
            return Binomial(n, i) * Mathf.Pow(t, i) * Mathf.Pow(1f - t, n - i);
        }

        public static Vector3 BezierInterpolate(float t, List<Vector3> controlPoints)
        {
            int n = controlPoints.Count - 1;
            // Clamping the ends returns the exact first and last points and keeps t from leaving
            // the 0 to 1 range.
            if (t <= 0f)
            {
                return controlPoints[0];
            }

            if (t >= 1f)
            {
                return controlPoints[controlPoints.Count - 1];
            }

            // Point i is weighted by C(n,i) t^i (1-t)^(n-i), and all the weighted points are
            // summed.
            return controlPoints.Select((point, i) => Bernstein(n, i, t) * point)
                .Aggregate(Vector3.zero, (sum, term) => sum + term);
        }
    }
}
