/*
 * Builds the server calls for single-note practice: uploading a SingleBean with or without a
 * machine code, and querying level and score or the best right-note count for a level. Each method
 * fills a multipart form and hands it to UnityNetworkManager.Post with a path relative to the
 * server base URL. It wraps the caller's callback in wvCallBack, so the caller receives the
 * server's success flag and message.
 */
using MelriTro.Bean;
using MelriTro.CacheData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MelriTro.Http{
    public class SingleHttp : WvHttp{
		/// <summary>
		/// 添加数据
		/// </summary>
		public void add(SingleBean bean, Action<bool, string> actionResult)
		{
            string url = "/dpapi/single/add";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
			// Numeric fields become text by appending "". Level and Score go in unchanged.
			formData.Add(new MultipartFormDataSection("playType", bean.PlayType+""));
			formData.Add(new MultipartFormDataSection("level", bean.Level));
			formData.Add(new MultipartFormDataSection("score", bean.Score));
			formData.Add(new MultipartFormDataSection("combo", bean.Combo+""));
			formData.Add(new MultipartFormDataSection("rightNote", bean.RightNote+""));
			formData.Add(new MultipartFormDataSection("errorNote", bean.ErrorNote+""));
			// In a .NET custom format, '/' and ':' are replaced by the current culture's date and
			// time separators, so the text can differ between devices.
			formData.Add(new MultipartFormDataSection("playDate", bean.PlayDate.ToString("yyyy/MM/dd HH:mm:ss")));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}

        /// <summary>
        /// 获取单音课程等级和分数
        /// </summary>
        public void getLevelAndScore(Action<bool, string> actionResult)
		{
            string url = "/dpapi/single/getLevelAndScore";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            // Sends an empty form, so the request carries only the X-Access-Token header that Post
            // adds when a token is stored.
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}

        /// <summary>
		/// 添加 无签名
		/// </summary>
		public void addSingleNoSign(SingleBean bean, Action<bool, string> actionResult)
		{
            string url = "/dpapi/single/addSingleNoSign";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            string machineCode = CacheDataUser.Instance.getMachineCode();
			// machineCode is left out of the form when it is null or empty, rather than sent
			// blank.
			if(machineCode != null && !machineCode.Equals("")){
            	formData.Add(new MultipartFormDataSection("machineCode", machineCode));
			}
			formData.Add(new MultipartFormDataSection("playType", bean.PlayType+""));
			formData.Add(new MultipartFormDataSection("level", bean.Level));
			formData.Add(new MultipartFormDataSection("score", bean.Score));
			formData.Add(new MultipartFormDataSection("combo", bean.Combo+""));
			formData.Add(new MultipartFormDataSection("rightNote", bean.RightNote+""));
			formData.Add(new MultipartFormDataSection("errorNote", bean.ErrorNote+""));
			formData.Add(new MultipartFormDataSection("playDate", bean.PlayDate.ToString("yyyy/MM/dd HH:mm:ss")));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}

		/// <summary>
		/// 获取对应曲子当前最大音数
		/// </summary>
		/// <param name="level">穿透</param>
		public void getMaxRightByLevel(string level, Action<bool, string> actionResult)
		{
            string url = "/dpapi/single/getMaxRightByLevel";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
			formData.Add(new MultipartFormDataSection("level", level));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}
    }
}
