using System;

namespace RotorMania
{
	public sealed class StopWatch
	{
		private volatile bool started = false;
		/// <summary>
		/// Whether or not the timer has been started
		/// </summary>
		public Boolean Started
		{
			get { return started; }
		}

		/// <summary>
		/// A new watch counts as paused; Start clears this flag.
		/// </summary>
		private volatile bool paused = true;
		public Boolean Paused
		{
			get { return paused; }
		}

		/// <summary>
		/// The start time
		/// </summary>
		private DateTime start = DateTime.Now;

		/// <summary>
		/// The total amount of time ellapsed in ticks
		/// </summary>
		private long total = 0;

		/// <summary>
		/// The amount of ticks desired to subtract the real-time by
		/// </summary>
		private long countdown = 0;

		/// <summary>
		/// Gets the time for the countdown in seconds
		/// </summary>
		public Int32 Countdown
		{
			get
			{
				Int32 time = 0;

				// Remaining time is clamped to zero once the elapsed ticks reach the countdown.
				TimeSpan span = 
					new TimeSpan(countdown - Ticks > 0 ? countdown - Ticks : time);

				// Hours are dropped: 1 h 2 m 5 s reads as 125.
				time = span.Seconds + span.Minutes * 60;

				return time;
			}

			set
			{
				//stop if it hasn't been stopped already
				Stop();

				//converts the argument into ticks
				TimeSpan span = new TimeSpan(0, 0, value);

				//takes the corresponding tick count
				this.countdown = span.Ticks;
			}
		}


		/// <summary>
		/// Starts the time
		/// </summary>
		public void Start()
		{
			//reset and clear variables
			if (!Started)
			{
				// Reset clears started, so the flags are set after it, not before.
				Reset();
				paused = false;
				started = true;
			}
		}

		/// <summary>
		/// Stops the timer
		/// </summary>
		public void Stop()
		{
			//overide existing bool holding start/stop state
			started = false;
		}

		/// <summary>
		/// Resets the timer back to its initial position
		/// </summary>
		public void Reset()
		{
			//clear holder
			total = 0;
			//make the start position right now (resets)
			start = DateTime.Now;

			//make sure this instace isn't flagged on
			started = false;
		}


		/// <summary>
		/// Pauses the timer object (regardless of its
		/// previous state of starting)
		/// </summary>
		/// <param name="flag">True: Pauses, False: Resumes</param>
		public void Pause(Boolean flag)
		{
			if (Started)
			{
				// The time run so far is added to total on pause, and start is moved on resume, so
				// paused time is never counted.
				if (flag && !Paused)
				{
					//we do a sum with the assumption that 
					//we are not redefining start by hand
					//manually (aka setting total ourselves and start)
					//that is taken care of by the overloaded Ticks member
					total += DateTime.Now.Ticks - start.Ticks;
					paused = true;
				}
				else if (!flag && Paused)
				{
					paused = false;
					start = DateTime.Now;
				}
			}
		}


		/// <summary>
		/// Gets the current amount of time in ticks since 
		/// the start, or if set, the number of ticks specified 
		/// to be reset to zero
		/// </summary>
		public long Ticks
		{
			get
			{
				long time = 0;

				if (Started)
				{
					DateTime now = DateTime.Now;
					if (Paused)
					{
						// While paused, now equals start, so only the banked total is counted.
						now = start;
					}

					time = total + now.Ticks - start.Ticks;
				}

				return time;
			}

			set
			{
				//if you wish to manually override the value of the timer
				total = value;
				// Counting starts again from now, on top of the value that was set.
				start = DateTime.Now;

				//sometimes when you want to be able to set the time by hand
				//you don't necessarily start it's clock at the point!
				started = true;

				//also make sure the timer runs (in case someone paused it)
				paused = false;
			}
		}
	}
}
