// Stand-in for the engine's media: Animator and AudioSource remember what they were told,
// ParticleSystem, Sprite, Texture2D (size read from PNG/JPEG bytes), AudioClip and AssetBundle
// are plain placeholders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>记下参数和播放的状态；State 给宿主显示</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> p;
        Dictionary<string, object> P => p ??= new Dictionary<string, object>();
        public string State => string.Join(" ", P.Select(kv => kv.Key + "=" + kv.Value));
        public void SetBool(string name, bool value) => P[name] = value;
        public bool GetBool(string name) => P.TryGetValue(name, out var v) && v is true;
        public void SetInteger(string name, int value) => P[name] = value;
        public int GetInteger(string name) => P.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetTrigger(string name) => P[name] = "trigger";
        public void Play(string stateName, int layer, float normalizedTime) => P["state"] = stateName;
        /// <summary>
        /// Does nothing, whereas Unity's Animator.Update advances states by deltaTime; triggers set
        /// here are never consumed.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute, isPlaying;
        /// <summary>
        /// isPlaying changes only through these calls, with or without a clip, and never clears on
        /// its own; Unity's stays false without a clip and clears when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum AudioType { UNKNOWN, MPEG, OGGVORBIS, WAV }
    public class AudioClip : Object { }
    public class AssetBundle : Object { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Texture : Object { public int width, height; }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>从 PNG 头或 JPEG 的 SOF 段读出宽高，认不出时为 0x0</summary>
        internal static Texture2D FromBytes(byte[] b)
        {
            int U(int i) => b[i] << 8 | b[i + 1];
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P') return new Texture2D(U(18), U(22));
            if (b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8)
                for (int i = 2; i + 9 < b.Length && b[i] == 0xFF; i += 2 + U(i + 2))
                    if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && (b[i + 1] % 4 != 0 || b[i + 1] == 0xC0)) return new Texture2D(U(i + 7), U(i + 5));
            return new Texture2D(0, 0);
        }
    }
}
