/*
 * Drives a Windows Forms timer from the seconds-based settings of FNTimerBase, passing each tick
 * to the stored handler, and stopping first when the timer is one-shot.
 */
using System;
using System.Windows.Forms;

namespace IxlaRel.OpenGL.UI
{
    public class FNTimer : FNTimerBase
	{
		private Timer	timer;

        public FNTimer(double interval, EventHandler tickHandler, bool periodic = true) : base(interval, tickHandler, periodic)
		{
			timer = new Timer();
			timer.Tick += new EventHandler(HandleTimerTick);
		}

		public override void Start()
		{
            base.Start();
            // Seconds become whole milliseconds by truncation, so 0.25 gives 250.
            timer.Interval = (int)(interval * 1000.0);
            timer.Start();
		}

		public override void Stop()
		{
            if (enabled) timer.Stop();
            base.Stop();
		}

		private void HandleTimerTick(object sender, EventArgs e)
		{
			if (!periodic) Stop();
			if (tickHandler != null) tickHandler(this, EventArgs.Empty);
		}
	}
}
