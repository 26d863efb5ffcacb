/*
 * Shows and saves the single-play settings: speed, level, amount, the music and sound sliders, and
 * the audio source. Start loads the stored values into sliders and labels, and the changeSlider
 * handlers mirror slider moves into the labels. confirmPopup writes the values back, unpauses, and
 * reloads the scene so they take effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MelriTro.CacheData;
using MelriTro.Single;

namespace MelriTro.Home
{
	public class SettingsSingleScenePopup : MonoBehaviour
	{
		public GameObject speedText;

		public GameObject levelText;

		public GameObject amountText;

		public Slider sliderSpeed;

		public Slider sliderLevel;

		public Slider sliderAmount;

		public Slider sliderMusic;

		public Slider sliderSounds;

		public Toggle radio1;

		public Toggle radio2;

		public GameObject option2Text;

		private void Start()
		{
			// maxValue is set before the level slider's value because a Slider clamps its value to
			// its range. For example, a stored level 4 set against the default max of 1 would
			// become 1.
			sliderLevel.maxValue = CacheUserParameter.Instance.getSingleMaxLevel();
			// The second audio option is locked only while the stored current level is 1; the max
			// level is not checked.
			if (CacheUserParameter.Instance.getSingleCurrentLevel() == 1)
			{
				radio2.enabled = false;
				option2Text.GetComponent<Text>().text = "实体钢琴（2级可用）";
			}
			else
			{
				radio2.enabled = true;
				option2Text.GetComponent<Text>().text = "实体钢琴";
			}
			// The radios follow the in-memory audio source on CommonParamsSingle, which
			// setSingleAudioSource keeps in step with PlayerPrefs.
			int singleAudioSourceStatic = CommonParamsSingle.GetInstance().SingleAudioSourceStatic;
			if (singleAudioSourceStatic == 1)
			{
				radio1.isOn = true;
			}
			if (singleAudioSourceStatic == 2)
			{
				radio2.isOn = true;
			}
			speedText.GetComponent<Text>().text = CacheUserParameter.Instance.getSingleSpeed() + "";
			levelText.GetComponent<Text>().text = CacheUserParameter.Instance.getSingleCurrentLevel() + "";
			amountText.GetComponent<Text>().text = CacheUserParameter.Instance.getSingleAmount() + "";
			sliderSpeed.value = CacheUserParameter.Instance.getSingleSpeed();
			sliderLevel.value = CacheUserParameter.Instance.getSingleCurrentLevel();
			sliderAmount.value = CacheUserParameter.Instance.getSingleAmount();
		}

		public void confirmPopup()
		{
			// The audio source is saved only for a radio that is on.
			CommonParamsSingle.GetInstance().IsPause = false;
			// Slider values are cast to int, which drops any fraction.
			CacheUserParameter.Instance.setSingleSpeed((int)sliderSpeed.value);
			CacheUserParameter.Instance.setSingleCurrentLevel((int)sliderLevel.value);
			CacheUserParameter.Instance.setSingleAmount((int)sliderAmount.value);
			sliderMusic.GetComponent<MusicManager>().SwitchMusic();
			sliderSounds.GetComponent<SoundManager>().SwitchSound();
			if (radio1.isOn)
			{
				CacheUserParameter.Instance.setSingleAudioSource(1);
			}
			if (radio2.isOn)
			{
				CacheUserParameter.Instance.setSingleAudioSource(2);
			}
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}

		/// <summary>
		/// Shows the raw float, so a whole-number slider at 3 reads "3".
		/// </summary>
		public void changeSliderSpeed()
		{
			speedText.GetComponent<Text>().text = sliderSpeed.value + "";
		}

		public void changeSliderLevel()
		{
			levelText.GetComponent<Text>().text = sliderLevel.value + "";
		}

		public void changeSliderAmount()
		{
			amountText.GetComponent<Text>().text = sliderAmount.value + "";
		}
	}
}
