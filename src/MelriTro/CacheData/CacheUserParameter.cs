/*
 * Stores per-user play settings as PlayerPrefs integers through a lazily created single instance.
 * Each key is a fixed name with the current member id from CacheDataUser appended, so for member
 * "42" the speed is saved under "singleSpeed42". When logged out the id is empty and the bare name
 * is used. Every getter defaults to 1 when the key is absent, and every setter saves at once.
 */
using UnityEngine;
using MelriTro.Single;

namespace MelriTro.CacheData
{
	public sealed class CacheUserParameter
	{
		private static CacheUserParameter instance;

		public static CacheUserParameter Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CacheUserParameter();
				}
				return instance;
			}
		}

		public void setProfileShowReportType(int profileShowReportType)
		{
			PlayerPrefs.SetInt("profileShowReportType" + CacheDataUser.Instance.getId(), profileShowReportType);
			PlayerPrefs.Save();
		}

		public int getProfileShowReportType()
		{
			return PlayerPrefs.GetInt("profileShowReportType" + CacheDataUser.Instance.getId(), 1);
		}

		public void setSingleShowNoteType(int singleShowNoteType)
		{
			PlayerPrefs.SetInt("singleShowNoteType" + CacheDataUser.Instance.getId(), singleShowNoteType);
			PlayerPrefs.Save();
		}

		public int getSingleShowNoteType()
		{
			return PlayerPrefs.GetInt("singleShowNoteType" + CacheDataUser.Instance.getId(), 1);
		}

		public void setSingleCurrentLevel(int currentLevel)
		{
			PlayerPrefs.SetInt("singleCurrentLevel" + CacheDataUser.Instance.getId(), currentLevel);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// A stored zero or negative level is read back as 1, so this getter returns at least 1.
		/// The other getters return whatever was stored.
		/// </summary>
		public int getSingleCurrentLevel()
		{
			int currentLevel = PlayerPrefs.GetInt("singleCurrentLevel" + CacheDataUser.Instance.getId(), 1);
			if (currentLevel <= 0)
			{
				return 1;
			}
			return currentLevel;
		}

		public void setSingleMaxLevel(int singleMaxLevel)
		{
			PlayerPrefs.SetInt("singleMaxLevel" + CacheDataUser.Instance.getId(), singleMaxLevel);
			PlayerPrefs.Save();
		}

		public int getSingleMaxLevel()
		{
			return PlayerPrefs.GetInt("singleMaxLevel" + CacheDataUser.Instance.getId(), 1);
		}

		/// <summary>
		/// Besides persisting the value, this updates SingleAudioSourceStatic on
		/// CommonParamsSingle, which the settings popup reads instead of PlayerPrefs.
		/// </summary>
		public void setSingleAudioSource(int audioSource)
		{
			PlayerPrefs.SetInt("singleAudioSource" + CacheDataUser.Instance.getId(), audioSource);
			PlayerPrefs.Save();
			CommonParamsSingle.GetInstance().SingleAudioSourceStatic = audioSource;
		}

		public int getSingleAudioSource()
		{
			return PlayerPrefs.GetInt("singleAudioSource" + CacheDataUser.Instance.getId(), 1);
		}

		public void setSingleSpeed(int speed)
		{
			PlayerPrefs.SetInt("singleSpeed" + CacheDataUser.Instance.getId(), speed);
			PlayerPrefs.Save();
		}

		public int getSingleSpeed()
		{
			return PlayerPrefs.GetInt("singleSpeed" + CacheDataUser.Instance.getId(), 1);
		}

		public void setSingleAmount(int amount)
		{
			PlayerPrefs.SetInt("singleAmount" + CacheDataUser.Instance.getId(), amount);
			PlayerPrefs.Save();
		}

		public int getSingleAmount()
		{
			return PlayerPrefs.GetInt("singleAmount" + CacheDataUser.Instance.getId(), 1);
		}
	}
}
