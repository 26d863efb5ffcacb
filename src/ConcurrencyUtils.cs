/*
 * Rounds a positive int up to the nearest power of two and tests whether an int is a power of two,
 * both using the fact that x & (x - 1) clears the lowest set bit.
 */
using System;

public class ConcurrencyUtils {
    /// <summary>
    /// Returns x unchanged when it is already a power of two; otherwise it smears the highest set
    /// bit into every lower bit and adds one, so 5 (101) becomes 111 and then 8.
    /// </summary>
    public static int nextPow2(int x) {
        if (x < 1)
        {
            throw new ArgumentException("x must be greater or equal 1");
        }
        if ((x & (x - 1)) == 0)
        {
            return x;
        }
        x |= x >>> 1;
        x |= x >>> 2;
        x |= x >>> 4;
        x |= x >>> 8;
        x |= x >>> 16;
        return x + 1;
    }

    public static bool isPowerOf2(int x) {
        // Zero and negative values return false before the bit test.
        if (x <= 0) return false;
        return (x & (x - 1)) == 0;
    }
}
