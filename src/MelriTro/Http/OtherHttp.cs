/*
 * Sends feedback text as a multipart POST through the shared network manager, with the reply
 * passed through wvCallBack.
 */
using MelriTro.CacheData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MelriTro.Http{
    public class OtherHttp : WvHttp{
		/*
         *添加反馈
         * @param  content  
         */
		public void addFeedback(string content, Action<bool, string> actionResult)
		{
            string url = "/dpapi/dpFeedback/add";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
			string nickName = CacheDataUser.Instance.getNickName();
            // Joins nickname, Apple user id and machine code with "*-*". For example, nick, id and
            // code give "nick*-*id*-*code".
            string memberId = nickName+"*-*"+CacheDataUser.Instance.getAppleUserId()+"*-*"+CacheDataUser.Instance.getMachineCode();
            formData.Add(new MultipartFormDataSection("memberId", memberId));
            formData.Add(new MultipartFormDataSection("content", content));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}
    }
}
