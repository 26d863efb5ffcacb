/*
 * Extension helpers for float and double arrays: whole or ranged clearing, filling with one value,
 * and a bounded copy between arrays that clips the requested range to both arrays instead of
 * throwing.
 */
using System;

public static class Extensions {
    public static void Clear(this float[] buffer) {
        Array.Clear(buffer, 0, buffer.Length);
    }

    public static void Clear(this double[] buffer) {
        Array.Clear(buffer, 0, buffer.Length);
    }

    public static void Copy(
        this float[] fromBuffer,
        float[] toBuffer,
        int fromStart,
        int toStart,
        int length) {
        // Nothing is copied when the destination is null or either array is empty.
        if (toBuffer == null || fromBuffer.Length == 0 || toBuffer.Length == 0) return;

        //数据开始位置
        var fs = fromStart;
        //数据结束位置
        var fe = fromStart + length - 1;
        //需要存放到新数组的开始位置
        var ts = toStart;
        //需要存放到新数组的结束位置
        var te = toStart + length - 1;
        // A negative source start shifts the destination start by the same amount, so elements
        // keep their alignment; for example, fromStart -2, toStart 0 and length 5 copy from[0..2]
        // into to[2..4].
        if (fs < 0) {
            ts -= fs;
            fs = 0;
        }

        if (ts < 0) {
            fs -= ts;
            ts = 0;
        }

        // Clipping the end trims both ranges by the same overflow, so the two ranges stay equal in
        // length.
        if (fe >= fromBuffer.Length) {
            te -= (fe - fromBuffer.Length) + 1;
            fe = fromBuffer.Length - 1;
        }

        if (te >= toBuffer.Length) {
            fe -= (te - toBuffer.Length) + 1;
            te = toBuffer.Length - 1;
        }

        // Copying backwards when the source begins before the destination keeps overlapping
        // elements from being overwritten before they are read when both arguments are the same
        // array.
        if (fs < ts) {
            for (int i = fe, j = te; i >= fs; --i, --j) {
                toBuffer[j] = fromBuffer[i];
            }
        } else {
            for (int i = fs, j = ts; i <= fe; ++i, ++j) {
                toBuffer[j] = fromBuffer[i];
            }
        }
    }

    /// <summary>
    /// The end index is inclusive, so start 2 and end 5 clear four elements.
    /// </summary>
    public static void Clear(this float[] buffer, int startIdx, int endIdx) {
        Array.Clear(buffer, startIdx, endIdx - startIdx + 1);
    }

    public static void Fill(this double[] buffer, double value) {
        for (int i = 0; i < buffer.Length; i++) buffer[i] = value;
    }
}
