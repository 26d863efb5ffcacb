using MelriTro.Bean;
using MelriTro.CacheData;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MelriTro.Http{
    public class UserHttp : WvHttp{
        /// <summary>
        /// 用户注册
        /// </summary>
        public void memberRegister(UserInfoBean userInfo, Action<bool, string> actionResult){
            string url = "/dpapi/member/registerWx";
            List<IMultipartFormSection> formData = new List<IMultipartFormSection>();//参数
            formData.Add(new MultipartFormDataSection("wechatOnlyCode", userInfo.WechatOnlyCode));
            formData.Add(new MultipartFormDataSection("openId", userInfo.OpenId));
            if(userInfo.Province!=null && !userInfo.Province.Equals("")){
                formData.Add(new MultipartFormDataSection("province", userInfo.Province));
            }
            if(userInfo.City!=null && !userInfo.City.Equals("")){
                formData.Add(new MultipartFormDataSection("city", userInfo.City));
            }
            if(userInfo.Sex!=null && !userInfo.Sex.Equals("")){
                formData.Add(new MultipartFormDataSection("sex", userInfo.Sex));
            }
            if(userInfo.NickName!=null && !userInfo.NickName.Equals("")){
                formData.Add(new MultipartFormDataSection("nickName",userInfo.NickName));
            }
            if(userInfo.HeadImgUrl!=null && !userInfo.HeadImgUrl.Equals("")){
                formData.Add(new MultipartFormDataSection("headImgUrl",userInfo.HeadImgUrl));
            }
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
        }

        public void memberRegisterApple(string appleUserId ,string identityToken, string authorizationCode, string nickName, Action<bool, string> actionResult){
            string url = "/dpapi/member/registerApple";
            List<IMultipartFormSection> formData = new List<IMultipartFormSection>();//参数
            formData.Add(new MultipartFormDataSection("appleUserId", appleUserId));
            formData.Add(new MultipartFormDataSection("identityToken", identityToken));
            formData.Add(new MultipartFormDataSection("authorizationCode", authorizationCode));
            if(nickName != null && !nickName.Equals("")){
                formData.Add(new MultipartFormDataSection("nickName",nickName));
            }
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
        }

		/// <summary>
		/// 登录
		/// </summary>
		public void loginOAuth(string oauthId,string loginType, Action<bool, string> actionResult)
		{
            string url = "/dpapi/member/loginOAuth";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
			formData.Add(new MultipartFormDataSection("oauthId",oauthId));
			formData.Add(new MultipartFormDataSection("loginType",loginType));

			string appVersion = Application.version;
			if(appVersion != null && !appVersion.Equals("")){
            	formData.Add(new MultipartFormDataSection("appVersion",appVersion));
			}
			string machineCode = CacheDataUser.Instance.getMachineCode();
			if(machineCode != null && !machineCode.Equals("")){
            	formData.Add(new MultipartFormDataSection("machineCode",machineCode));
			}
			#if UNITY_IPHONE
			string androidOrIos = SystemInfo.operatingSystem + "*-*" + UnityEngine.iOS.Device.generation;
			#else
			string androidOrIos = SystemInfo.operatingSystem + "*-*" + SystemInfo.deviceModel;
			#endif

            formData.Add(new MultipartFormDataSection("androidOrIos",androidOrIos));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}

		/// <summary>
		/// 退出登录
		/// </summary>
		public void logout(Action<bool, string> actionResult)
		{
            string url = "/dpapi/member/logout";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}
        
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public void getCacheData(Action<bool, string> actionResult)
		{
            string url = "/dpapi/member/getCacheData";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}

        /// <summary>
		/// 新增用户数量日志
        /// 用户第一次打开App后的数据获取
		/// </summary>
        /// <param name="deviceUniqueIdentifier">设备号</param>
		public void addFirstOpenAppLog(string deviceUniqueIdentifier ,Action<bool, string> actionResult)
		{
            string url = "/dpapi/member/addFirstOpenAppLog";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            formData.Add(new MultipartFormDataSection("deviceUniqueIdentifier",deviceUniqueIdentifier));
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}
        
        /// <summary>
        /// 获取最近十次单音课程
        /// </summary>
        public void GetLastTenSingleData(Action<bool, string> actionResult){
            string url = "/dpapi/member/lastTenSingleData";
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
            UnityNetworkManager.Instance.Post(url, formData, wvCallBack(actionResult));
		}
    }
}
