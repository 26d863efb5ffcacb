/*
 * Keeps the music volume in PlayerPrefs under musicVolume, which defaults to 1. On start, a slider
 * on the same object only shows the saved value; without a slider, the value goes straight to the
 * BackgroundMusic source. SwitchMusic saves the slider's value and applies it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    /// <summary>
    /// 设置框的音乐滑块：音量用到背景音乐上并保存；挂在背景音乐上时启动时用上保存的音量
    /// </summary>
    public class MusicManager : MonoBehaviour
    {
        void Start()
        {
            // 场景里没有滑块时，只把保存的音量用上
            if (GetComponent<Slider>() == null)
            {
                SetMusic(PlayerPrefs.GetFloat("musicVolume", 1));
                return;
            }
            GetComponent<Slider>().value = PlayerPrefs.GetFloat("musicVolume", 1);
        }

        public void SwitchMusic()
        {
            float volume = GetComponent<Slider>().value;
            PlayerPrefs.SetFloat("musicVolume", volume);
            PlayerPrefs.Save();
            SetMusic(volume);
        }

        private void SetMusic(float volume)
        {
            // Finds the object by name on each call; if no BackgroundMusic object exists, Find
            // gives null and this line throws.
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().volume = volume;
        }
    }
}
