/*
 * Persists one lives manager's state in ExtendedPlayerPrefs. Every key is prefixed by the
 * identifier and an underscore, so managers with different identifiers keep separate values; e.g.
 * identifier "Main" stores lives under "Main_ExitLivesAmount". Each property reads or writes its
 * key directly, with no cached copy, and every setter flushes at once. Getters return a default
 * when the key is absent: false, 0, or zero parsed from text for the two doubles.
 */
using System;
using System.Globalization;
using QUADETRA.QUADETRAExtendedPlayerPrefs;

namespace QUADETRA.Lives
{
	public class LivesPrefs
	{
		/// <summary>
		/// The stored key strings, not the constant names, decide which saved data is found. For
		/// example, CUR_LIVES_AMOUNT is stored as "ExitLivesAmount", so changing a string leaves
		/// earlier saves unread.
		/// </summary>
		private const string FIRST_RUN = "FirstRun";

		private const string EXIT_DATE_TIME = "ExitDateTime";

		private const string CUR_LIVES_AMOUNT = "ExitLivesAmount";

		private const string REMAINING_TIME = "ExitRemainingTime";

		private const string FREE_REFILL_COUNTER = "FreeRefillsCounter";

		private const string EXTRA_LIFE_SLOT_OCCUPIED = "ExitExtraLifeSlotOccupied";

		private const string EXTRA_LIFE_TIMER_STATE = "ExitExtraLifeTimerState";

		private const string EXTRA_LIFE_REMAINING = "ExitExtraLifeRemainingSeconds";

		private const string TIME_TO_FULL_HEARTS = "ExitTimeToFullHearts";

        private const string MAXIMUM_LIFE_AMOUNT = "MaxLivesAmount";

		private string identifier;

		public LivesPrefs(string identifier)
		{
			this.identifier = identifier;
		}

		private string GetIdentifier()
		{
			return identifier + "_";
		}

		/// <summary>
		/// Any assignment stores true, whatever the value, so once set the flag stays set for this
		/// identifier. LivesManager reads false as a first launch and refills the lives then.
		/// </summary>
		public bool FirstRun
		{
			get
			{
				return ExtendedPlayerPrefs.GetBool(GetIdentifier() + FIRST_RUN, false);
			}
			set
			{
				ExtendedPlayerPrefs.SetBool(GetIdentifier() + FIRST_RUN, true);
				ExtendedPlayerPrefs.Flush();
			}
		}

		public DateTime ExitTime
		{
			get
			{
				// Kept as a string in the invariant culture's DateTime format; with no stored value
				// it parses the minimum date, so a huge offline gap is seen.
				return DateTime.Parse(ExtendedPlayerPrefs.GetString(GetIdentifier() + EXIT_DATE_TIME, new DateTime().ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			}
			set
			{
				ExtendedPlayerPrefs.SetString(GetIdentifier() + EXIT_DATE_TIME, value.ToString(CultureInfo.InvariantCulture));
				ExtendedPlayerPrefs.Flush();
			}
		}

		public int CurrLivesAmount
		{
			get
			{
				return ExtendedPlayerPrefs.GetInt(GetIdentifier() + CUR_LIVES_AMOUNT, 0);
			}
			set
			{
				ExtendedPlayerPrefs.SetInt(GetIdentifier() + CUR_LIVES_AMOUNT, value);
				ExtendedPlayerPrefs.Flush();
			}
		}

		public double RemainingSeconds
		{
			get
			{
				return double.Parse(ExtendedPlayerPrefs.GetString(GetIdentifier() + REMAINING_TIME, 0.0d.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			}
			set
			{
				// Doubles are kept as strings to keep full precision, in the invariant culture
				// whatever the device's culture when written and read.
				ExtendedPlayerPrefs.SetString(GetIdentifier() + REMAINING_TIME, value.ToString(CultureInfo.InvariantCulture));
				ExtendedPlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// Only increased by LivesManager, which compares it with its free refill allowance. It is
		/// the one stored value not read back into the manager on return.
		/// </summary>
		public int RefillCounter
		{
			get
			{
				return ExtendedPlayerPrefs.GetInt(GetIdentifier() + FREE_REFILL_COUNTER, 0);
			}
			set
			{
				ExtendedPlayerPrefs.SetInt(GetIdentifier() + FREE_REFILL_COUNTER, value);
				ExtendedPlayerPrefs.Flush();
			}
		}

		public bool ExtraLifeSlotOccupied
		{
			get
			{
				return ExtendedPlayerPrefs.GetBool(GetIdentifier() + EXTRA_LIFE_SLOT_OCCUPIED, false);
			} 
			set
			{
				ExtendedPlayerPrefs.SetBool(GetIdentifier() + EXTRA_LIFE_SLOT_OCCUPIED, value);
				ExtendedPlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// True if the extra life cooldown was running at save time. ExtraLifeRemainingSeconds is
		/// written only in that case, so its stored value may be left from an earlier save.
		/// </summary>
		public bool ExtraLifeTimerState
		{
			get
			{
				return ExtendedPlayerPrefs.GetBool(GetIdentifier() + EXTRA_LIFE_TIMER_STATE, false);
			}
			set
			{
				ExtendedPlayerPrefs.SetBool(GetIdentifier() + EXTRA_LIFE_TIMER_STATE, value);
				ExtendedPlayerPrefs.Flush();
			}
		}

		public double ExtraLifeRemainingSeconds
		{
			get
			{
				return double.Parse(ExtendedPlayerPrefs.GetString(GetIdentifier() + EXTRA_LIFE_REMAINING, 0.0d.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
			}
			set
			{
				ExtendedPlayerPrefs.SetString(GetIdentifier() + EXTRA_LIFE_REMAINING, value.ToString(CultureInfo.InvariantCulture));
				ExtendedPlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// Stored as a float directly, unlike the double remaining times, which are kept as text.
		/// </summary>
		public float TimeToFullLives
		{
			get
			{
				return ExtendedPlayerPrefs.GetFloat(GetIdentifier() + TIME_TO_FULL_HEARTS, 0f);
			}
			set
			{
				ExtendedPlayerPrefs.SetFloat(GetIdentifier() + TIME_TO_FULL_HEARTS, value);
				ExtendedPlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// 0 when absent, which LivesManager takes to mean no saved maximum, so it keeps its
		/// configured value.
		/// </summary>
		public int MaxLivesAmount
		{
			get
			{
				return ExtendedPlayerPrefs.GetInt(GetIdentifier() + MAXIMUM_LIFE_AMOUNT, 0);
			}
			set
			{
				ExtendedPlayerPrefs.SetInt(GetIdentifier() + MAXIMUM_LIFE_AMOUNT, value);
				ExtendedPlayerPrefs.Flush();
			}
		}

		/// <summary>
		/// Setters already flush one by one; this lets LivesManager.Save flush once more after
		/// writing its batch.
		/// </summary>
		public void Flush()
		{
			ExtendedPlayerPrefs.Flush();
		}
	}
}
