using System;
using System.Threading;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Timer that ticks on a thread-pool thread, at finer resolution than the Windows Forms timer.
	/// </summary>
	public class FNFastTimer : FNTimerBase
	{
		private Timer	timer;

		public FNFastTimer(double interval, EventHandler tickHandler, bool periodic = true) : base(interval, tickHandler, periodic)
		{
			timer = new Timer(HandleTimerTick);
		}

		public override void Start()
		{
			base.Start();
			int ms = Math.Max(1, (int)(interval * 1000.0));
			timer.Change(ms, periodic ? ms : Timeout.Infinite);
		}

		public override void Stop()
		{
			if (enabled) timer.Change(Timeout.Infinite, Timeout.Infinite);
			base.Stop();
		}

		private void HandleTimerTick(object state)
		{
			if (!enabled) return;
			if (!periodic) Stop();
			if (tickHandler != null) tickHandler(this, EventArgs.Empty);
		}
	}
}
