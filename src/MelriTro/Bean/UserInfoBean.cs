/*
 * Mutable holder of a user's profile strings, with one property per field and no checks on any
 * value. CacheDataUser.setUser persists only Id, NickName, OpenId, HeadImgUrl and AppleUserId from
 * it, and loginType is saved separately through setLoginType.
 */
namespace MelriTro.Bean
{
	public class UserInfoBean
	{
		private string appleUserId;

		private string openId;

		private string wechatOnlyCode;

		private string nickName;

		private string headImgUrl;

		private string sex;

		private string province;

		private string city;

		/// <summary>
		/// Id is stored under the memberId key, whose non-empty value CacheDataUser.isLogin treats
		/// as logged in.
		/// </summary>
		private string id;

		private string loginType;

		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string City
		{
			get
			{
				return city;
			}
			set
			{
				city = value;
			}
		}

		public string OpenId
		{
			get
			{
				return openId;
			}
			set
			{
				openId = value;
			}
		}

		public string WechatOnlyCode
		{
			get
			{
				return wechatOnlyCode;
			}
			set
			{
				wechatOnlyCode = value;
			}
		}

		public string NickName
		{
			get
			{
				return nickName;
			}
			set
			{
				nickName = value;
			}
		}

		public string HeadImgUrl
		{
			get
			{
				return headImgUrl;
			}
			set
			{
				headImgUrl = value;
			}
		}

		public string Sex
		{
			get
			{
				return sex;
			}
			set
			{
				sex = value;
			}
		}

		public string Province
		{
			get
			{
				return province;
			}
			set
			{
				province = value;
			}
		}

		public string AppleUserId
		{
			get
			{
				return appleUserId;
			}
			set
			{
				appleUserId = value;
			}
		}

		public string LoginType
		{
			get
			{
				return loginType;
			}
			set
			{
				loginType = value;
			}
		}
	}
}
