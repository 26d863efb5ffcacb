/*
 * Turns a JSON array of play records into a list of display-ready rows, with every field already a
 * string carrying a placeholder or a unit. GetProfileTop10PO walks the array by index and builds
 * one bean per element, and the profile popup copies the properties into table cells. A JSON null
 * becomes "--", except for the rate, whose fallback depends on which count is null.
 */
using System;
using System.Collections;
using LitJson;

namespace MelriTro.Bean
{
	public class ProfileTop10Bean
	{
		private string playTime;

		private string level;

		private string rightNote;

		private string combo;

		private string rightRate;

		private string score;

		/// <summary>
		/// Element order is kept, and an empty array gives an empty list. DateTime.Parse and
		/// int.Parse throw on text they cannot read, which stops the whole conversion.
		/// </summary>
		public static ArrayList GetProfileTop10PO(JsonData data)
		{
			System.Globalization.NumberFormatInfo numberFormatInfo = new System.Globalization.NumberFormatInfo();
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < data.Count; i++)
			{
				ProfileTop10Bean profileTop10Bean = new ProfileTop10Bean();
				if (data[i]["createDate"] == null)
				{
					profileTop10Bean.playTime = "--";
				}
				else
				{
					DateTime dateTime = DateTime.Parse(data[i]["createDate"].ToString()).Date;
					// Only the calendar date is compared with today's local date. A record from
					// today shows just hour and minute, and any older one shows the day of the
					// month followed by 日 and the hour followed by 时.
					if (dateTime.Equals(DateTime.Now.Date))
					{
						profileTop10Bean.playTime = DateTime.Parse(data[i]["createDate"].ToString()).ToString("HH:mm");
					}
					else
					{
						profileTop10Bean.playTime = DateTime.Parse(data[i]["createDate"].ToString()).ToString("d日HH时");
					}
				}
				profileTop10Bean.level = data[i]["level"] == null ? "--" : data[i]["level"].ToString();
				profileTop10Bean.rightNote = data[i]["rightNote"] == null ? "--" : data[i]["rightNote"].ToString() + "个";
				profileTop10Bean.combo = data[i]["combo"] == null ? "--" : data[i]["combo"].ToString();
				// A null or zero right count gives "0%" before any division, so two zero counts
				// never divide zero by zero.
				if (data[i]["rightNote"] == null || data[i]["rightNote"].ToString() == "0")
				{
					profileTop10Bean.rightRate = "0%";
				}
				else if (data[i]["errorNote"] == null)
				{
					profileTop10Bean.rightRate = "--";
				}
				else
				{
					float rightCount = int.Parse(data[i]["rightNote"].ToString());
					float errorCount = int.Parse(data[i]["errorNote"].ToString());
					// With zero decimal digits the "N" format rounds to a whole number. For
					// example, 2 right and 1 error gives 66.67, shown as "67%".
					numberFormatInfo.NumberDecimalDigits = 0;
					profileTop10Bean.rightRate = (rightCount / (rightCount + errorCount) * 100f).ToString("N", numberFormatInfo) + "%";
				}
				profileTop10Bean.score = data[i]["score"] == null ? "--" : data[i]["score"].ToString() + "分";
				arrayList.Add(profileTop10Bean);
			}
			return arrayList;
		}

		public string PlayTime
		{
			get
			{
				return playTime;
			}
			set
			{
				playTime = value;
			}
		}

		public string Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}

		public string RightNote
		{
			get
			{
				return rightNote;
			}
			set
			{
				rightNote = value;
			}
		}

		public string RightRate
		{
			get
			{
				return rightRate;
			}
			set
			{
				rightRate = value;
			}
		}

		public string Score
		{
			get
			{
				return score;
			}
			set
			{
				score = value;
			}
		}

		public string Combo
		{
			get
			{
				return combo;
			}
			set
			{
				combo = value;
			}
		}
	}
}
