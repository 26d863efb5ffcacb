/*
 * Holds one play's values as a mutable record: member id, play type, level and score as text,
 * combo plus right and error note counts as integers, and a play date. The constructor gives each
 * new instance a GUID string, which callers may replace through Uuid.
 */
using System;

namespace MelriTro.Bean
{
	public class SingleBean
	{
		private string uuid;

		private string memberId;

		private int playType;

		private string level;

		private string score;

		private int combo;

		private int rightNote;

		private int errorNote;

		/// <summary>
		/// Left unset, playDate stays at DateTime.MinValue, the struct's default.
		/// </summary>
		private DateTime playDate;

		public SingleBean()
		{
			uuid = Guid.NewGuid().ToString();
		}

		public string MemberId
		{
			get
			{
				return memberId;
			}
			set
			{
				memberId = value;
			}
		}

		public int PlayType
		{
			get
			{
				return playType;
			}
			set
			{
				playType = value;
			}
		}

		public string Uuid
		{
			get
			{
				return uuid;
			}
			set
			{
				uuid = value;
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

		public int Combo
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

		public int RightNote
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

		public int ErrorNote
		{
			get
			{
				return errorNote;
			}
			set
			{
				errorNote = value;
			}
		}

		public DateTime PlayDate
		{
			get
			{
				return playDate;
			}
			set
			{
				playDate = value;
			}
		}
	}
}
