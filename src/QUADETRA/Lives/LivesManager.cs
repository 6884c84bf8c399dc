using System;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using UnityEngine;

namespace QUADETRA.Lives
{
	/// <summary>
	/// Lives manager
	/// </summary>
	public class LivesManager
	{
		//Current percentage status to next life
		private FillLife currFillLife;

		public string identifier;

		//How much time is needed to get a life (minutes)
		private int targetTimeInterval;

		//How much time we need to wait until extra life is available again (minutes)
		private int extraLifeTimeInterval;

        //Maximum life amount
		private int maxLivesAmount;

        //How many free full refills player has
		private int freeRefillsAmount;

        //Text parts to show
		private string nextLifeMessage;
		private string fullLivesMessage;

        //Life filling status
		private bool isFilling;

        //Extra life stuff
		private bool isExtraLifeSlotOccupied;
		private bool isExtraLifeTimerStarted;

        //Time when we start counting time for next life
		private DateTime startDateTimeToNextLife;

		//Time when we start counting time for next extra life availability
		private DateTime startDateTimeToNextRewardedAvailability;

        //Current time requested to get life (minutes)
		private float currTargetTime;

		//Current time requested to get extra life available again (minutes)
		private float currExtraLifeTimeInterval;

        //Current life amount
		private int currLivesAmount;

		private LivesPrefs prefs;

        public event Action onSetLives;
        
		public event Action onLivesConsumed;
		public event Action onLivesAdded;
		public event Action onLivesRefilled;

		public event Action onExtraLifeConsumed;
		public event Action onExtraLifeAdded;

		public struct FillLife
		{
			public int fillLifeIndex;
			public float fillLifePercentage;
		}

		public LivesManager(string identifier, int targetTimeInterval, int extraLifeTimeInterval, int maxLivesAmount, int freeRefillsAmount, string nextLifeMessage, string fullLivesMessage)
		{
			this.identifier = identifier;
            
			this.targetTimeInterval = targetTimeInterval;
			this.extraLifeTimeInterval = extraLifeTimeInterval;
			this.maxLivesAmount = maxLivesAmount;
			this.freeRefillsAmount = freeRefillsAmount;

			this.nextLifeMessage = nextLifeMessage;
			this.fullLivesMessage = fullLivesMessage;

			prefs = new LivesPrefs(identifier);

			LivesController.OnAppFocus += OnFocus;
			LivesController.OnAppPause += OnPause;
			LivesController.OnAppQuit += OnQuit;
			LivesController.OnAppUpdate += TimerToNextLife;
			LivesController.OnAppUpdate += TimerToExtraLifeAvailability;
			LivesController.OnAppUpdate += PercentageToNextLife;

            // A stored maximum overrides the constructor argument; zero means none was ever saved.
            if(GetMaxLivesAmount() != 0)
            {
                maxLivesAmount = GetMaxLivesAmount();
            }

            // Runs before any lives are loaded, so currLivesAmount is still zero here and only the
            // stored maximum is written.
            SetMaxLives(maxLivesAmount);
           
			// Restore must come before CheckFirstRun, which only acts when nothing has been saved
			// yet.
			CheckReturnState();
			CheckFirstRun();
		}

		/// <summary>
		/// If player have lives less then maximum then check if we need to count remaining lives or refill
		/// </summary>
		void CheckReturnState()
		{
			// FirstRun is true once a first launch has been recorded, so this branch restores
			// saved state on later launches and on regaining focus.
			if(prefs.FirstRun)
			{
				currLivesAmount = prefs.CurrLivesAmount;
				
				// Offline time in seconds, measured from the saved exit time to now.
				float secondsAway = Convert.ToSingle((DateTime.UtcNow - prefs.ExitTime).TotalSeconds);

				CheckExtraLifeReturnState(secondsAway);
                CheckLivesReturnState(secondsAway);
			}
		}

		/// <summary>
		/// Extra life check stuff
		/// </summary>
		/// <param name="secondsPassed">Seconds passed</param>
		void CheckExtraLifeReturnState(float secondsPassed)
		{
			bool extraLifeSlotState = prefs.ExtraLifeSlotOccupied;

			//If timer was started
			bool timerState = prefs.ExtraLifeTimerState;
			if(timerState)
			{
				float extraRemainingSeconds = Convert.ToSingle(prefs.ExtraLifeRemainingSeconds);

				if(secondsPassed > extraRemainingSeconds)
				{
					ResetExtraLife();
				}
				else
				{
					currExtraLifeTimeInterval = (extraRemainingSeconds - secondsPassed) / 60f;
					isExtraLifeSlotOccupied = true;
					StartTimerToNextExtraLifeAvailability();
				}
			}
			else
			{
				ResetExtraLife();
			}

			// Uses the slot state read before the reset above, so a slot that was occupied with no
			// cooldown running comes back as an available extra life; an ended cooldown only empties it.
			if(CanAddExtraLife() && extraLifeSlotState && !timerState)
			{
				AddExtraLife();
			}
		}

        /// <summary>
        /// Lives check stuff
        /// </summary>
        /// <param name="secondsPassed">Seconds passed</param>
        void CheckLivesReturnState(float secondsPassed)
		{
			float remainingSeconds = Convert.ToSingle(prefs.RemainingSeconds);

			// Whole intervals that passed after the saved time to the next life ran out, e.g. 95
			// minutes away with 20 minutes to the next life and a 30 minute interval gives 2.
			int lifesToFill = (int)((secondsPassed - remainingSeconds) / (targetTimeInterval * 60f));
            
			//In case player have less lifes then max amount and time left for next life is more then passed time
			if(lifesToFill > 0 && lifesToFill <= maxLivesAmount)
			{
				AddLives(lifesToFill);
			}
			//If player has been away long enough to fill all lifes
			else if(lifesToFill > maxLivesAmount)
			{
				RefillLives();
			}

			// Fraction of an interval still owed after subtracting offline time. A negative value
			// means the saved countdown ran out, so one more life is added and the remainder is
			// flipped.
			float timeToLifeSubtraction = (remainingSeconds - secondsPassed) / (targetTimeInterval * 60f);
			float remainder = Mathf.Abs((int)timeToLifeSubtraction - timeToLifeSubtraction);

			if(timeToLifeSubtraction < 0)
			{
				AddLives(1);
				remainder = 1 - remainder;
			}

			startDateTimeToNextLife = DateTime.UtcNow;
			// The next life timer restarts now with the leftover share of an interval, e.g. a
			// remainder of 0.25 on 30 minutes gives 7.5 minutes.
			currTargetTime = targetTimeInterval * remainder;
		}

		private void CheckFirstRun()
		{
			if(!prefs.FirstRun)
			{
				currLivesAmount = maxLivesAmount;
				currTargetTime = targetTimeInterval;

				currExtraLifeTimeInterval = extraLifeTimeInterval;

				RefillLives();

				//Set prefs to register first run
				prefs.FirstRun = true;
			}
		}

		/// <summary>
		/// Sets maximum life amount
		/// </summary>
		public void SetMaxLives(int newMaxLives)
		{
            if(newMaxLives < currLivesAmount)
            {
                currLivesAmount = newMaxLives;
            }

            // Raising the cap while full starts regrowth at once, because TryConsumeLife only
            // starts the timer when lives drop to one below the maximum.
            if(currLivesAmount == maxLivesAmount && newMaxLives > maxLivesAmount)
            {
                isFilling = true;
                StartTimerToNextLife();
            }

            maxLivesAmount = newMaxLives;

            prefs.MaxLivesAmount = maxLivesAmount;

            if(onSetLives != null)
            {
                onSetLives();
            }
        }
        
		public bool CanConsumeLives()
		{
			return currLivesAmount > 0 || CanConsumeExtraLife();
		}

		public int GetCurrentLives()
		{
			return currLivesAmount;
		}

        public int GetMaxLivesAmount()
		{
			return prefs.MaxLivesAmount;
		}

        public void AddLives(int amount)
		{
			currLivesAmount += amount;

			if(currLivesAmount > maxLivesAmount)
			{
				currLivesAmount = maxLivesAmount;
			}

			if(onLivesAdded != null)
			{
				onLivesAdded();
			}
		}

		public bool ConsumeLives(int amount)
		{
			// The extra life is always spent before normal lives, and it counts as one use
			// whatever amount is asked for.
			if(CanConsumeExtraLife())
			{
				ConsumeExtraLife();

				if(onLivesConsumed != null)
				{
					onLivesConsumed();
				}

				return true;
			}

			bool success = TryConsumeLife(amount);

			if(success && onLivesConsumed != null)
			{
				onLivesConsumed();
			}
			return success;
		}

		private bool TryConsumeLife(int amount)
		{
			currLivesAmount -= amount;

			// Asking for more than is held keeps the lives and reports failure.
			if(currLivesAmount < 0)
			{
				currLivesAmount += amount;
				return false;
			}

			// Starts the timer only on the drop from full; further drops keep the running
			// countdown.
			if(currLivesAmount + amount == maxLivesAmount)
			{
				StartTimerToNextLife();
			}

			return true;
		}

		public bool HasFreeRefills()
		{
			return prefs.RefillCounter < freeRefillsAmount;
		}

		public void ConsumeFreeRefill()
		{
			if(HasFreeRefills())
			{
				prefs.RefillCounter++;

				RefillLives();
			}
		}

		public void RefillLives()
		{
			// A full refill also ends the extra life cooldown and empties its slot.
			if(isExtraLifeTimerStarted)
			{
				ResetExtraLife();
			}

			currLivesAmount = maxLivesAmount;

			if(onLivesRefilled != null)
			{
				onLivesRefilled();
			}
		}

		private void StartTimerToNextLife()
		{
			currTargetTime = targetTimeInterval;
			startDateTimeToNextLife = DateTime.UtcNow;
		}

        private void TimerToNextLife()
        {
            float secondsPassed = Convert.ToSingle((DateTime.UtcNow - startDateTimeToNextLife).TotalSeconds);

            // Checked every frame; currTargetTime can be a partial interval after a restore, and
            // later lives use the full interval.
            if (secondsPassed >= currTargetTime * 60)
            {
                currTargetTime = targetTimeInterval;
                AddLives(1);
                StartTimerToNextLife();
            }
        }

		public string MessageToDisplay()
		{
			if(isFilling)
			{
				return nextLifeMessage + " " + GetDisplayTimeToNextLife();
			}
			else
			{
				return fullLivesMessage;
			}
		}

		public float GetTimeToNextLifeInSeconds()
		{
			double secondsPassed = (DateTime.UtcNow - startDateTimeToNextLife).TotalSeconds;
			double secondsLeft = currTargetTime * 60 - secondsPassed;
			return Convert.ToSingle(secondsLeft);
		}

		public string GetDisplayTimeToNextLife()
		{
			double secondsPassed = (DateTime.UtcNow - startDateTimeToNextLife).TotalSeconds;
			double secondsLeft = currTargetTime * 60 - secondsPassed;

			TimeSpan timeSpan = TimeSpan.FromSeconds(secondsLeft);

			string displayTimeText = string.Empty;
			// Hours are shown only when one interval is over 60 minutes.
			if(targetTimeInterval > 60)
			{
				displayTimeText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			}
			else
			{
				displayTimeText = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
			}

			return displayTimeText;
		}

		private void PercentageToNextLife()
		{
			if(currLivesAmount == maxLivesAmount)
			{
				isFilling = false;
			}
			else
			{
				isFilling = true;
			}

			double secondsPassed = (DateTime.UtcNow - startDateTimeToNextLife).TotalSeconds;
			double secondsLeft = currTargetTime * 60 - secondsPassed;

			// Progress from 0 to 1 through one full interval, e.g. 10 minutes left of 30 gives
			// 0.67.
			float percents = ((targetTimeInterval * 60f) - (float)secondsLeft) / (targetTimeInterval * 60f);

			// The filling heart is the first empty one, whose index equals the current lives
			// count.
			currFillLife.fillLifeIndex = currLivesAmount;
			currFillLife.fillLifePercentage = percents;
		}

		public FillLife GetPercentageToNextLife()
		{
			return currFillLife;
		}

		public bool CanFill()
		{
			return isFilling;
		}

		private void ResetExtraLife()
		{
			currExtraLifeTimeInterval = extraLifeTimeInterval;
			isExtraLifeSlotOccupied = false;
			isExtraLifeTimerStarted = false;
		}

		public bool CanConsumeExtraLife()
		{
			// Occupied with no running timer means usable; occupied with a running timer means
			// spent and cooling down.
			return isExtraLifeSlotOccupied && !isExtraLifeTimerStarted;
		}

		public bool CanAddExtraLife()
		{
			return isExtraLifeSlotOccupied == false && isExtraLifeTimerStarted == false;
		}

		public void AddExtraLife()
		{
			if(CanAddExtraLife() == false)
			{
				return;
			}

			isExtraLifeSlotOccupied = true;

			if(onExtraLifeAdded != null)
			{
				onExtraLifeAdded();
			}
		}

		private void ConsumeExtraLife()
		{
			if(CanConsumeExtraLife() == false)
			{
				return;
			}

			// When the extra life is spent at zero lives, the slot stays occupied and the cooldown
			// starts, which blocks a new extra life until it ends.
			if(currLivesAmount == 0 && !isExtraLifeTimerStarted)
			{
				currExtraLifeTimeInterval = extraLifeTimeInterval;
				StartTimerToNextExtraLifeAvailability();
			}
			else
			{
				isExtraLifeSlotOccupied = false;
			}

			if(onExtraLifeConsumed != null)
			{
				onExtraLifeConsumed();
			}
		}

		private void StartTimerToNextExtraLifeAvailability()
		{
			isExtraLifeTimerStarted = true;
			startDateTimeToNextRewardedAvailability = DateTime.UtcNow;
		}

		private void TimerToExtraLifeAvailability()
		{
			if(isExtraLifeTimerStarted == false)
			{
				return;
			}

			double secondsPassed = (DateTime.UtcNow - startDateTimeToNextRewardedAvailability).TotalSeconds;
			// The elapsed time is compared with the cooldown length.
			float elapsedSeconds = Convert.ToSingle(secondsPassed);

			if(elapsedSeconds >= currExtraLifeTimeInterval * 60)
			{
				isExtraLifeTimerStarted = false;
				isExtraLifeSlotOccupied = false;
			}
		}

		private void OnPause()
		{
			Save();
		}

		private void OnFocus()
		{
			CheckReturnState();
		}

		private void OnQuit()
		{
			Save();
		}

		private void Save()
		{
            // Only the remainder is saved; on return the time away is subtracted from it.
            double secondsPassed = (DateTime.UtcNow - startDateTimeToNextLife).TotalSeconds;
			double remainingSeconds = currTargetTime * 60 - secondsPassed;

			prefs.ExitTime = DateTime.UtcNow;

			prefs.CurrLivesAmount = currLivesAmount;

			prefs.RemainingSeconds = remainingSeconds;

			prefs.ExtraLifeSlotOccupied = isExtraLifeSlotOccupied;

			prefs.ExtraLifeTimerState = isExtraLifeTimerStarted;
			// The extra life remaining time is written only while its cooldown runs, so a stale
			// value may stay stored otherwise.
			if(isExtraLifeTimerStarted)
			{
				double extraSecondsPassed = (DateTime.UtcNow - startDateTimeToNextRewardedAvailability).TotalSeconds;
				double extraRemainingSeconds = currExtraLifeTimeInterval * 60 - extraSecondsPassed;
				prefs.ExtraLifeRemainingSeconds = extraRemainingSeconds;
			}

			prefs.Flush();
		}

		public float GetTimeToFullLivesInSeconds()
		{
			if(maxLivesAmount != currLivesAmount)
			{
				int lifesLeftToFull = maxLivesAmount - currLivesAmount;

				double secondsPassed = (DateTime.UtcNow - startDateTimeToNextLife).TotalSeconds;
				double secondsLeft = currTargetTime * 60 - secondsPassed;

				float remainder = Convert.ToSingle(secondsLeft) / (targetTimeInterval * 60);
				// The current partial interval counts for less than one life, e.g. 3 lives missing
				// with half an interval left gives 2.5 intervals.
				float lifesToFull = lifesLeftToFull - (1.0f - remainder);

				float timeToFullLifes = lifesToFull * (targetTimeInterval * 60);

				prefs.TimeToFullLives = timeToFullLifes;
			}
			else
			{
				prefs.TimeToFullLives = 0;
			}

			return prefs.TimeToFullLives;
		}
	}
}
