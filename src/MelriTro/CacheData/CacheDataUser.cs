/*
 * Keeps the logged-in user's identity and tokens in Unity PlayerPrefs through a lazily created
 * single instance. setUser writes the profile keys, the separate setters add login type, machine
 * code and access token, and every write calls PlayerPrefs.Save. Getters fall back to an empty
 * string, and isLogin treats a non-empty memberId as logged in, so CacheUserParameter's per-user
 * keys depend on setUser having run.
 */
using MelriTro.Bean;
using System;
using System.Text;
using UnityEngine;

namespace MelriTro.CacheData
{
	public sealed class CacheDataUser
	{
		private static CacheDataUser instance;

		public static CacheDataUser Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CacheDataUser();
				}
				return instance;
			}
		}

		public void setUser(UserInfoBean userInfo)
		{
			PlayerPrefs.SetString("memberId", userInfo.Id);
			PlayerPrefs.SetString("nickName", userInfo.NickName);
			PlayerPrefs.SetString("openId", userInfo.OpenId);
			PlayerPrefs.SetString("headImgUrl", userInfo.HeadImgUrl);
			PlayerPrefs.SetString("appleUserId", userInfo.AppleUserId);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Clears the profile keys plus loginType and xAccessToken. machineCode is not deleted, so
		/// it survives a logout.
		/// </summary>
		public void removeUser()
		{
			PlayerPrefs.DeleteKey("memberId");
			PlayerPrefs.DeleteKey("nickName");
			PlayerPrefs.DeleteKey("openId");
			PlayerPrefs.DeleteKey("headImgUrl");
			PlayerPrefs.DeleteKey("appleUserId");
			PlayerPrefs.DeleteKey("loginType");
			PlayerPrefs.DeleteKey("xAccessToken");
			PlayerPrefs.Save();
		}

		public string getOpenId()
		{
			return PlayerPrefs.GetString("openId", "");
		}

		public string getNickName()
		{
			return PlayerPrefs.GetString("nickName", "");
		}

		public string getHeadImgUrl()
		{
			return PlayerPrefs.GetString("headImgUrl", "");
		}

		public string getId()
		{
			return PlayerPrefs.GetString("memberId", "");
		}

		public string getAppleUserId()
		{
			return PlayerPrefs.GetString("appleUserId", "");
		}

		public string getLoginType()
		{
			return PlayerPrefs.GetString("loginType", "");
		}

		public void setLoginType(string loginType)
		{
			PlayerPrefs.SetString("loginType", loginType);
			PlayerPrefs.Save();
		}

		public void setMachineCode(string machineCode)
		{
			PlayerPrefs.SetString("machineCode", machineCode);
			PlayerPrefs.Save();
		}

		public string getMachineCode()
		{
			return PlayerPrefs.GetString("machineCode", "");
		}

		public void setXAccessToken(string xAccessToken)
		{
			PlayerPrefs.SetString("xAccessToken", xAccessToken);
			PlayerPrefs.Save();
		}

		public string getXAccessToken()
		{
			return PlayerPrefs.GetString("xAccessToken", "");
		}

		/// <summary>
		/// Any stored non-empty member id counts as logged in, for example after setUser with Id
		/// "42". After removeUser the getter returns "" and this returns false.
		/// </summary>
		public bool isLogin()
		{
			if (getId().Equals(""))
			{
				return false;
			}
			return true;
		}
	}
}
