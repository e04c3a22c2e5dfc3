/*
 * Collects stand-alone numeric helpers for Unity code: easing, angle clamping, integer wrapping,
 * seeded and weighted random draws, stepping toward a target, range remapping, and circle
 * intersection in the XZ plane. The random helpers share UnityEngine.Random's generator, and
 * HashRandom reseeds it for a single draw. The intersection helpers form a chain.
 * FindCircleIntersectionsXZ reduces two circles to a line. FindCircleAndLineIntersectionsXZ turns
 * that line and a circle into a quadratic. SolveQuadraticFormula returns the quadratic's real
 * roots.
 */
using UnityEngine;
using System;

namespace MiveDor
{
public static class MathExtensions
{
    /// <summary>
    /// Scales value by the quintic 6t^5 - 15t^4 + 10t^3, which is 0 at t = 0 and 1 at t = 1 with
    /// flat ends. At t = 0.5 it is 0.125 * 4 = 0.5. t is not clamped.
    /// </summary>
    public static float SmoothEasing(float value, float t)
    {
        float tCubed = t * t * t;
        float polynomial = tCubed * (t * (6f * t - 15f) + 10f);

        return value * (polynomial);
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // constrain angle between 360 scale (-360 & 360)
        if (angle < -360F) angle += 360F;
        if (angle > 360F) angle -= 360F;

        // Only one turn is removed before clamping: -400 becomes -40, but -800 becomes -440 and
        // then clamps to min.
        return Mathf.Clamp(angle, min, max);
    }

    /*
     * Wrap value around a low and high bound, i.e. Wrap(13, 0, 12) = 0
     * 
     * */
    public static int Wrap(int value, int low, int high)
    {
        // difference is the number of values in [low, high]; for 0..12 it is 13.
        int difference = high - low + 1;
        if ((value - low) >= difference || (low - value) >= difference)
        {
            // Brings values more than one span away back to within one span. C#'s % keeps the
            // dividend's sign, so Wrap(-14, 0, 12) gives -1 here, and the branch below turns that
            // into 12 + (-1) + 1 = 12.
            value = low + (value - low) % difference;
        }

        if (value < low)
        {
            return high + (value - low) + 1;
        }
        else if (value > high)
        {
            return low - (high - value) - 1;
        }
        else
        {
            return value;
        }
    }

    /*
     * Create a random number using passed in string constrained from 0 and the constraint parameter (inclusive)
     * 
     * */
    public static float HashRandom(string input, float range)
    {
        // The hash of input becomes the seed, so the same input and range always yield the same
        // value.
        int randomHash = StringExtensions.CalculateMD5HashSum(input);

        // save the past state of our Unity seed
        int savedSeed = UnityEngine.Random.seed;
        UnityEngine.Random.seed = randomHash;

        float result = UnityEngine.Random.Range(0, range);

        // return Unity's Random.seed back to its previous state
        UnityEngine.Random.seed = savedSeed;

        return result;
    }
    /*
     * Using parameter percent value, roll a random chance to return true or false
     * 
     * */
    public static bool RandomChance(float percent)
    {
        // Values above 1 are read as percentages and smaller ones as fractions, so 0.25 and 25
        // both mean one quarter. Exactly 1 takes the fraction branch.
        if (percent > 1.0F)
        {
            return (UnityEngine.Random.Range(0F, 100F) < percent);
        }
        else
        {
            return (UnityEngine.Random.Range(0F, 1F) < percent);
        }
    }

    public static bool RandomChance(int percent)
    {
        // The int overload of Range excludes 100, so a roll is 0..99, and 30 succeeds on 30 of the
        // 100 values.
        return(UnityEngine.Random.Range(0, 100) < percent);
    }

    /*
     * Retrieve an index based on an array of weights 
     * 
     * Example: 
     *      Array is {1, 3, 6}
     *      New weights would be:
     *      (0 - 1)  0 is possible
     *      (1 - 4)  1, 2, or 3 is possible
     *      (4 - 10) 4, 5, 6, 7, 8, or 9 is possible
     *      
     * */
    public static int RandomRangeWeighted(int[] weights)
    {
        int length = weights.Length;
        if (length == 0)
        {
            Debug.LogError(string.Format("[MathExtensions] No weights were found in the list, returning 0"));
            return 0;
        }

        int totalWeight = 0;
        int currentWeight = 0;
        for( currentWeight = 0; currentWeight < weights.Length; ++currentWeight)
        {
            totalWeight += weights[currentWeight];
        }

        if (totalWeight == 0)
        {
            Debug.LogError(string.Format("[MathExtensions] No weight values were found in the list, returning 0"));
            return 0;
        }

        // With {1, 3, 6} the total is 10. A roll of 5 becomes 4, then 1, then -5, so index 2 is
        // returned.
        int randomRoll = UnityEngine.Random.Range(0, totalWeight);
        for(int i = 0; i < weights.Length; ++i)
        {
            randomRoll -= weights[i];
            if(randomRoll < 0)
            {
                return i;
            }
        }

        return length - 1;
    }
    /*
     * Return a random rang from min to max inclusively. 
     * (This function is incomplete because Random.Range(minInclusive, MaxExclusive)
     * will never technically return max as a value.)
    */
    public static int RangeInclusive(int min, int max)
    {
        if (min == max) return min;

        // Unity's integer Range excludes its upper bound, hence max + 1.
        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// Exclude a given int from a range given the min, max, and excluded value.
    /// </summary>
    /// <returns>int</returns>
    public static int RangeInclusive(int min, int max, int exclude)
    {
        // When min >= max, min is returned even if it equals exclude. Otherwise draws repeat until
        // one differs from exclude, and an exclude outside the range never causes a repeat.
        if (min >= max) return min;

        int random = 0;
        do
        {
            random = UnityEngine.Random.Range(min, max + 1);
        }
        while (random == exclude);

        return random;
    }

    /// <summary>
    /// Apprach a certain value based on current and optimum.
    /// i.e, Given a current of 0 and an optimum of 10, incrementally, and return, the next increase of this value.
    /// 
    /// Can increase and decrease
    /// 
    /// An 'out' parameter value decides if the optimal value was reached.
    /// </summary>
    public static float ApproachValue(float current, float desired, float delta, out bool reached)
    {
        reached = false;

        // is current valu less very much less than desired
        if (current < desired)
        {
            // add the delta uniformaly towards desired until reaching
            current += delta;
            // An overshoot snaps to desired: going from 0 toward 10 with delta 3 gives 3, 6, 9 and
            // then 10 with reached set.
            if (current >= desired)
            {
                reached = true;
                current = desired;
            }
        }
        // must be greater than
        else
        {
            // remove the delta uniformaly towards desired until reaching
            current -= delta;
            // When current already equals desired it comes through this branch, steps down by
            // delta and snaps back to desired with reached set.
            if (current <= desired)
            {
                reached = true;
                current = desired;
            }
        }

        return current;
    }


    /// <summary>
    /// Randomly calculate a value based on ranges, and non repeatable value.
    /// </summary>
    public static int RandomNoRepeat(int min, int max, int noRepeat)
    {
        if (min >= max) return min;

        // Starting at noRepeat forces at least one draw; after that the loop behaves like
        // RangeInclusive with an exclusion.
        int random = noRepeat;

        for (; random == noRepeat; random = UnityEngine.Random.Range(min, max + 1));

        return random;
    }

    // Linear Interpolation
    /* 
     * Remaps a value from 1 range to one in another
     * 
     * */
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // The result is not clamped: 5 mapped from 0..10 onto 100..200 gives 150, and 15 gives
        // 250. Equal from1 and to1 divide by zero.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2; ;
    }


    /// <summary>
    /// Returns the points from two intersecting circles.
    /// </summary>
    public static Vector3[] FindCircleIntersectionsXZ(Vector2 p1, float r1, Vector2 p2, float r2)
    {
        // Subtracting the two circle equations leaves their common chord as z = m x + b, with the
        // Vector2 y standing for world z. p1.y and p2.y must differ, or m and b divide by zero.
        float m = -((p2.x - p1.x) / (p2.y - p1.y));
        float b = (r1 * r1 - r2 * r2 + (p2.x * p2.x - p1.x * p1.x) + (p2.y * p2.y - p1.y * p1.y)) / (2 * (p2.y - p1.y));

        // Intersecting that line with the first circle yields the points the two circles share.
        return FindCircleAndLineIntersectionsXZ(m, b, new Vector3(p1.x, 0f, p1.y), r1);
    }

    /// <summary>
    /// Returns the solutions(degenerate cases included) from a quadratic equation.
    /// </summary>
    public static Vector3[] FindCircleAndLineIntersectionsXZ(float M, float B, Vector3 center, float radius)
    {
        // x^2(m^2+1) - x(2mb - 2mcy - 2cx) + b^2 + cz^2 + cx^2 - 2bcy - r^2

        float A = M * M + 1;
        // Substituting z = M x + B into (x - cx)^2 + (z - cz)^2 = r^2 gives A x^2 + BQ x + C = 0
        // with these coefficients. center.y is unused, and the results lie at y = 0.
        float BQ = 2 * (M * B - M * center.z - center.x);
        float C = B * B + center.z * center.z + center.x * center.x - 2 * B * center.z - radius * radius;

        float[] roots = SolveQuadraticFormula(A, BQ, C);

        // No real roots gives an empty array; a tangent line gives two equal points.
        if (roots.Length == 0 || Single.IsNaN(roots[0])) return new Vector3[] {};

        Vector3[] results = new Vector3[2];

        //// We want to keep 1d vectors for speed sake. 
        results[0] = new Vector3(roots[0], 0, M * roots[0] + B);
        results[1] = new Vector3(roots[1], 0, M * roots[1] + B);

        return results;
    }

    // Solve with the quadratic formula
    public static float[] SolveQuadraticFormula(float a, float b, float c)
    {
        // A negative discriminant makes Mathf.Sqrt return NaN, which becomes an empty result.
        float discriminant = Mathf.Sqrt(b * b - 4 * a * c);
        
        if (Single.IsNaN(discriminant)) return new float[] {};

        float[] results = new float[2];

        // The + root comes first: for a = 1, b = -3, c = 2 the square root is 1, giving roots 2
        // and then 1.
        results[0] = (-b + discriminant) / (2 * a);
        results[1] = (-b - discriminant) / (2 * a);

        return results;
    }
}
}
