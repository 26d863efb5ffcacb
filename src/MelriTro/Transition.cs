/*
 * Fades between scenes with an overlay. LoadLevel creates a Canvas sorted at 1000 that carries a
 * full-size Image, keeps it across the load, and starts Fade on it. Fade raises the colour's alpha
 * toward 1 over the first half of the duration, loads the scene, and lowers the alpha over the
 * second half. It then destroys the overlay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MelriTro
{
    /// <summary>
    /// 场景切换：全屏遮罩在前一半时间渐变到color，加载场景，后一半时间渐隐
    /// </summary>
    public class Transition : MonoBehaviour
    {
        public static void LoadLevel(string scene, float duration, Color color)
        {
            GameObject go = new GameObject("Transition");
            DontDestroyOnLoad(go);
            go.AddComponent<Canvas>().sortingOrder = 1000;
            Image mask = go.AddComponent<Image>();
            // The coroutine runs on the overlay's own component, so it survives the scene load
            // along with the object.
            go.AddComponent<Transition>().StartCoroutine(Fade(mask, scene, duration / 2, color));
        }

        private static IEnumerator Fade(Image mask, string scene, float half, Color color)
        {
            // With a duration of 1, half is 0.5 and alpha grows by deltaTime/0.5 each frame; a
            // duration of 0 skips both loops.
            for (float t = 0; t < half; t += Time.deltaTime)
            {
                color.a = t / half;
                mask.color = color;
                yield return null;
            }
            SceneManager.LoadScene(scene);
            // LoadScene takes effect at the end of this frame, so the fade-out plays over the new
            // scene.
            for (float t = half; t > 0; t -= Time.deltaTime)
            {
                color.a = t / half;
                mask.color = color;
                yield return null;
            }
            Destroy(mask.gameObject);
        }
    }
}
