using System;
using Xamarin.Forms;

namespace mInventory
{
	/// <summary>
	/// Counts whole seconds on the UI timer and calls back once when the limit is reached.
	/// </summary>
	public class TimerManager
	{
		bool isTimerRunning;
		int counter;
		int timout_sec;
		int timerNumber;
		Action TimedOutCallBack;

		public TimerManager()
		{
		}

		public void StartTimout(int secounds, Action callback)
		{
			// Restarting resets the count; an earlier Device timer stops at its next tick, since
			// only the timer of the latest start counts.
			if (isTimerRunning)
				StopTimer();

			timout_sec = secounds;
			counter = 0;
			TimedOutCallBack = callback;
			isTimerRunning = true;
			int number = ++timerNumber;
			Device.StartTimer(TimeSpan.FromSeconds(1), () => number == timerNumber && TimerTick());
		}

		public void StopTimer()
		{
			TimedOutCallBack = null;
			isTimerRunning = false;
		}

		bool TimerTick()
		{
			try
			{
				counter++;
				// Each tick is broadcast so views can show elapsed seconds.
				MessagingCenter.Send<object, int>(this, "TimerTicked", counter);

				if (counter >= timout_sec)
				{
					TimedOut();
				}
			}catch(Exception)
			{
			}

           
			// Returning false ends the Device timer, so StopTimer takes effect within one second.
			return isTimerRunning;
			
		}

		void TimedOut()
		{

			if (TimedOutCallBack != null)
				TimedOutCallBack();

			// Stopping after the callback means the callback fires only once per start.
			StopTimer();
		}
	}
}
