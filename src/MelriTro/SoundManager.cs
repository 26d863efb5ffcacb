/*
 * Keeps the sound-effect volume in PlayerPrefs under soundVolume, which defaults to 1. It applies
 * that volume to every AudioSource found except one named BackgroundMusic. On start, a slider on
 * the same object only shows the saved value; SwitchSound saves the slider's value and applies it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    /// <summary>
    /// 设置框的音效滑块：音量用到背景音乐以外的声音上并保存；挂在背景音乐上时启动时用上保存的音量
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        void Start()
        {
            // 场景里没有滑块时，只把保存的音量用上
            if (GetComponent<Slider>() == null)
            {
                SetSound(PlayerPrefs.GetFloat("soundVolume", 1));
                return;
            }
            GetComponent<Slider>().value = PlayerPrefs.GetFloat("soundVolume", 1);
        }

        public void SwitchSound()
        {
            float volume = GetComponent<Slider>().value;
            PlayerPrefs.SetFloat("soundVolume", volume);
            PlayerPrefs.Save();
            SetSound(volume);
        }

        private void SetSound(float volume)
        {
            // FindObjectsOfType skips inactive objects, so sources that are inactive or created
            // later keep their own volume until this runs again.
            foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
            {
                if (audioSource.name != "BackgroundMusic")
                {
                    audioSource.volume = volume;
                }
            }
        }
    }
}
