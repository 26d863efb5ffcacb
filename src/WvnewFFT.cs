/*
 * Estimates the pitch of one block of samples. It copies the block into zero-padded buffers, takes
 * the FFT's power spectrum and transforms again to get the autocorrelation. It normalises that
 * into a square-difference curve and takes a strong peak, refined by a parabola, as the period.
 * getPitch returns -1 for blocks that are short, quiet or weakly periodic, and reuses the same
 * buffers on every call.
 */
using System;

/// <summary>
/// FFT音高检测：FFT求自相关，归一化平方差函数(NSDF)取峰，抛物线插值。
/// </summary>
public class WvnewFFT {
    public class Result {
        float pitch;
        public Result(float pitch) { this.pitch = pitch; }
        public float getPitch() { return pitch; }
    }

    float sampleRate;
    int size, n;
    /// <summary>
    /// Work buffers of length n for the real and imaginary parts.
    /// </summary>
    float[] re, im;

    public WvnewFFT(float sampleRate, int size) {
        this.sampleRate = sampleRate;
        this.size = size;
        n = ConcurrencyUtils.nextPow2(2 * size);//补零防止循环自相关
        re = new float[n];
        im = new float[n];
    }

    public Result getPitch(float[] samples) {
        // Only the first size samples are used; len counts how many of those are present.
        int len = Math.Min(samples.Length, size);
        double m = 0;
        for (int i = 0; i < len; i++) m += samples[i] * samples[i];
        //音量太小(RMS<0.01)视为无音高
        if (len < 64 || m < len * 1e-4) return new Result(-1);
        // The buffers still hold the previous call's results, and everything past len has to be
        // zero before the transform.
        re.Clear();
        im.Clear();
        samples.Copy(re, 0, 0, len);
        fft();
        for (int i = 0; i < n; i++) {
            // Stores the power spectrum in re and zeroes im, so the second transform sees purely
            // real input.
            re[i] = re[i] * re[i] + im[i] * im[i];
            im[i] = 0;
        }
        fft();//功率谱实对称，再做一次正变换即得自相关(乘n)
        //nsdf(t) = 2r(t) / sum(x[j]^2 + x[j+t]^2)
        int maxLag = len * 3 / 4;
        // The lag search stops at three quarters of the block: len 1024 gives maxLag 768, about 57
        // Hz at 44100 Hz.
        var nsdf = new double[maxLag + 1];
        // At lag 0 the denominator sum(x[j]² + x[j+t]²) is twice the energy; each later lag
        // subtracts the squares of the first and last samples still counted.
        m *= 2;
        for (int t = 0; t <= maxLag; t++) {
            // Dividing by n removes the scale of the unnormalised second transform.
            nsdf[t] = m > 0 ? 2 * re[t] / n / m : 0;
            m -= samples[t] * samples[t] + samples[len - 1 - t] * samples[len - 1 - t];
        }
        //跳过0附近的正区间，取之后第一个达到最高峰0.9倍的峰
        int best = 1;
        while (best < maxLag && nsdf[best] > 0) best++;
        double max = 0;
        for (int t = best; t < maxLag; t++) max = Math.Max(max, nsdf[t]);
        //周期性不明显视为无音高
        if (max < 0.7) return new Result(-1);
        while (nsdf[best] < 0.9 * max) best++;
        while (best < maxLag - 1 && nsdf[best + 1] > nsdf[best]) best++;
        double a = nsdf[best - 1], b = nsdf[best], c = nsdf[best + 1], d = a - 2 * b + c;
        // a=0.8, b=1, c=0.9 gives d=-0.3 and an offset of 0.5·(-0.1)/(-0.3) ≈ 0.167; lag 100.167
        // at 44100 Hz is about 440.3 Hz.
        double lag = best + (d != 0 ? 0.5 * (a - c) / d : 0);
        return new Result((float)(sampleRate / lag));
    }

    //原地基2复数FFT
    void fft() {
        // Bit-reversal reorder: j follows the bit-reversed value of i, and each pair is swapped
        // once, when i < j.
        for (int i = 1, j = 0; i < n; i++) {
            int bit = n >> 1;
            for (; (j & bit) != 0; bit >>= 1) j ^= bit;
            j ^= bit;
            if (i < j) {
                float tr = re[i]; re[i] = re[j]; re[j] = tr;
                float ti = im[i]; im[i] = im[j]; im[j] = ti;
            }
        }
        // Butterflies use the forward sign exp(-2πik/len) and no 1/n scaling.
        for (int len = 2; len <= n; len <<= 1) {
            double ang = -2 * Math.PI / len;
            for (int k = 0; k < len / 2; k++) {
                float wr = (float)Math.Cos(ang * k), wi = (float)Math.Sin(ang * k);
                for (int i = 0; i < n; i += len) {
                    int p = i + k, q = p + len / 2;
                    float xr = re[q] * wr - im[q] * wi, xi = re[q] * wi + im[q] * wr;
                    re[q] = re[p] - xr; im[q] = im[p] - xi;
                    re[p] += xr; im[p] += xi;
                }
            }
        }
    }
}
