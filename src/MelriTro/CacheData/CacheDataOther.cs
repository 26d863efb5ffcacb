/*
 * Wraps PlayerPrefs for a few per-device values: a version string, two real-piano prompt flags and
 * one prompt flag per video key. Each setter writes and saves at once, and each getter returns a
 * default when its key is absent.
 */
using UnityEngine;

namespace MelriTro.CacheData{
	public sealed class CacheDataOther {
		private static CacheDataOther instance;
	
		public static CacheDataOther Instance
		{
			get
			{
				if (instance == null)
			    {
			        instance = new CacheDataOther();
			    }
			    return instance;
			}
		}

		/// <summary>
		/// 设置不更新的版本号
		/// </summary>
		public void setNotUpdateVersion(string version){
			PlayerPrefs.SetString("notUpdateVersion", version);
                PlayerPrefs.Save();
		}
		public string getNotUpdateVersion(){
			// Returns "0" until setNotUpdateVersion has stored a value.
			return PlayerPrefs.GetString("notUpdateVersion", "0");
		}
		
		/// <summary>
		/// 录制实体钢琴
		/// </summary>
		public void setRealPianoToast(int isToast){
			PlayerPrefs.SetInt("realPianoToast", isToast);
                PlayerPrefs.Save();
		}
		public int getRealPianoToast(){
			return PlayerPrefs.GetInt("realPianoToast",0);
		}
		
		public void setRealPianoExerciseToast(int isToast){
			PlayerPrefs.SetInt("realPianoExerciseToast", isToast);
                PlayerPrefs.Save();
		}
		public int getRealPianoExerciseToast(){
			return PlayerPrefs.GetInt("realPianoExerciseToast",0);
		}

		/// <summary>
		/// 教学视频正位引导
		/// </summary>
		public void setPositive(string key,int isToast){
			// Each key gets its own entry. For example, key "intro" is stored as "positive_intro",
			// and an unset key reads back as 0.
			PlayerPrefs.SetInt("positive_"+key, isToast);
                PlayerPrefs.Save();
		}
		public int getPositive(string key){
			return PlayerPrefs.GetInt("positive_"+key, 0);
		}
	}
}
