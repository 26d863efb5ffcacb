using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    /// <summary>
    /// 设置框的音乐滑块：音量用到背景音乐上并保存
    /// </summary>
    public class MusicManager : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Slider>().value = PlayerPrefs.GetFloat("musicVolume", 1);
        }

        public void SwitchMusic()
        {
            float volume = GetComponent<Slider>().value;
            PlayerPrefs.SetFloat("musicVolume", volume);
            PlayerPrefs.Save();
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().volume = volume;
        }
    }
}
