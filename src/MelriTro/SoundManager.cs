using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    /// <summary>
    /// 设置框的音效滑块：音量用到背景音乐以外的声音上并保存
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Slider>().value = PlayerPrefs.GetFloat("soundVolume", 1);
        }

        public void SwitchSound()
        {
            float volume = GetComponent<Slider>().value;
            PlayerPrefs.SetFloat("soundVolume", volume);
            PlayerPrefs.Save();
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
