// Stand-in for the device: the microphone reads, over and over, the WAV file named by MELRITRO_MIC_WAV (no such
// file, no device), and the Java bridge gives the activity of com.unity3d.player.UnityPlayer
// (audioRecordStart, runRecord, audioRecordStop, InstallApk).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Microphone
    {
        public static string[] devices => File.Exists(Environment.GetEnvironmentVariable("MELRITRO_MIC_WAV")) ? new[] { "WAV microphone" } : new string[0];
    }

    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        /// <summary>
        /// Runs nothing and gives default(T) whatever the method name, whereas Unity's
        /// AndroidJavaObject invokes that Java method.
        /// </summary>
        public virtual T Call<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// Ignores the class name and fieldName and returns a new Activity each time, so every
        /// lookup starts without a recording; Unity reads that Java class's static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) => (T)(object)new Activity();
    }

    /// <summary>currentActivity：录音从 WAV 文件循环取单声道样本，每次 runRecord 给 1024 个</summary>
    class Activity : AndroidJavaObject
    {
        float[] wav;
        int pos;

        public override T Call<T>(string methodName, params object[] args)
        {
            object r = null;
            switch (methodName)
            {
                case "audioRecordStart": wav = Read(Environment.GetEnvironmentVariable("MELRITRO_MIC_WAV"), (int)args[0]); pos = 0; break;
                case "audioRecordStop": wav = null; break;
                case "InstallApk": EngineHost.Log.Add("InstallApk " + args[0]); break;
                case "runRecord":
                    if (wav == null || wav.Length == 0) break;
                    // 文件放完从头再听：像一直在弹
                    if (pos >= wav.Length) pos = 0;
                    var s = new float[1024];
                    Array.Copy(wav, pos, s, 0, Math.Min(1024, wav.Length - pos));
                    pos += 1024;
                    r = s;
                    break;
            }
            return (T)r;
        }

        /// <summary>PCM 16 位或 32 位浮点，多声道取平均，采样率不同时按最近点重采样</summary>
        static float[] Read(string path, int rate)
        {
            var b = File.ReadAllBytes(path);
            int ch = 1, sr = rate, bits = 16;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4) + (b[i + 4] & 1))
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt ") { ch = BitConverter.ToInt16(b, i + 10); sr = BitConverter.ToInt32(b, i + 12); bits = BitConverter.ToInt16(b, i + 22); }
                if (id != "data") continue;
                int bps = bits / 8, n = Math.Min(BitConverter.ToInt32(b, i + 4), b.Length - i - 8) / (bps * ch);
                var s = new float[(long)n * rate / sr];
                for (int k = 0; k < s.Length; k++)
                {
                    int o = i + 8 + (int)((long)k * sr / rate) * bps * ch;
                    for (int c = 0; c < ch; c++, o += bps) s[k] += (bits == 16 ? BitConverter.ToInt16(b, o) / 32768f : BitConverter.ToSingle(b, o)) / ch;
                }
                return s;
            }
            return new float[0];
        }
    }
}
