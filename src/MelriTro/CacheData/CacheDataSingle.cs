/*
 * Keeps a queue of SingleBean records in one PlayerPrefs string as a LitJson array, so the records
 * survive restarts until they are removed. Each operation reads and deserializes the whole list,
 * changes it, then serializes and saves it back. No in-memory copy is held, so every call sees the
 * latest stored state. An empty stored string stands for an empty list.
 */
using MelriTro.Bean;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace MelriTro.CacheData{
	public sealed class CacheDataSingle {
		private static CacheDataSingle instance;
	
		public static CacheDataSingle Instance
		{
			get
			{
				if (instance == null)
			    {
			        instance = new CacheDataSingle();
			    }
			    return instance;
			}
		}

		/// <summary>
		/// 添加未提交记录
		/// </summary>
		/// <param name="singleBean"></param>
		public void addNotSubmitList(SingleBean singleBean){
			string notSubmitListStr = PlayerPrefs.GetString("singleNotSubmitList","");
			List<SingleBean> newList = new List<SingleBean>();
			if(!notSubmitListStr.Equals("")){
				newList = JsonMapper.ToObject<List<SingleBean>>(notSubmitListStr);
			}
			newList.Add(singleBean);
			PlayerPrefs.SetString("singleNotSubmitList", JsonMapper.ToJson(newList));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// 查询剩余未提交记录
		/// </summary>
		public List<SingleBean> getNotSubmitList(){
			string notSubmitListStr = PlayerPrefs.GetString("singleNotSubmitList","");

			if(notSubmitListStr.Equals("")){
				return new List<SingleBean>();
			}
			
			return JsonMapper.ToObject<List<SingleBean>>(notSubmitListStr);
		}
		
		/// <summary>
		/// 移除已提交的记录
		/// </summary>
		/// <param name="singleBean"></param>
		public void removeNotSubmitList(SingleBean singleBean){
			string notSubmitListStr = PlayerPrefs.GetString("singleNotSubmitList","");
			List<SingleBean> newList = new List<SingleBean>();
			if(notSubmitListStr.Equals("")){
				return ;
			}
			newList = JsonMapper.ToObject<List<SingleBean>>(notSubmitListStr);

			// Only the first bean with a matching Uuid is removed. The break leaves the loop right
			// after Remove, before the enumerator would see the changed list. When nothing
			// matches, the same list is written back.
			foreach(SingleBean bean in newList){
				if(bean.Uuid.Equals(singleBean.Uuid)){
					newList.Remove(bean);
					break;
				}
			}
			PlayerPrefs.SetString("singleNotSubmitList", JsonMapper.ToJson(newList));
			PlayerPrefs.Save();
		}
		
	}
}
