using System;

public class ConcurrencyUtils {
    public static int nextPow2(int x) {
        if (x < 1)
        {
            throw new System.ArgumentException("x must be greater or equal 1");
        }
        if ((x & (x - 1)) == 0)
        {
            return x;
        }
        x |= (int)((uint)x >> 1);
        x |= (int)((uint)x >> 2);
        x |= (int)((uint)x >> 4);
        x |= (int)((uint)x >> 8);
        x |= (int)((uint)x >> 16);
        x |= x;
        return x + 1;
    }

    public static bool isPowerOf2(int x) {
        if (x <= 0) return false;
        return (x & (x - 1)) == 0;
    }
}
