/*
 * Counts whole seconds down on a repeating one-second NSTimer, raising CountdownChanged with the
 * remaining count each tick and stopping itself once that count falls below zero.
 */
using Foundation;

namespace PINGOMacRemote
{
	public class Countdown
	{
		public delegate void CountdownEventHandler(object sender, int remaining);
		public event CountdownEventHandler CountdownChanged;

		int _remaining;
		NSTimer _timer;

		public Countdown (int seconds)
		{
			_remaining = seconds;
		}

		public void Start ()
		{
			_timer = NSTimer.CreateRepeatingScheduledTimer (1, (timer) => {
				_remaining--;

				if(CountdownChanged != null) {
					CountdownChanged(this, _remaining);
				}

				// From Countdown(1), ticks report 0 and then -1; only -1 stops the timer.
				if(_remaining < 0) {
					Abort();
				}
			});
		}

		public void Abort ()
		{
			_timer.Invalidate ();
			_timer = null;
		}

		public void Reset (int seconds)
		{
			_remaining = seconds;
		}
	}
}
