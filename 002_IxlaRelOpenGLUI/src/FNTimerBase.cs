/*
 * Holds the interval in seconds, tick handler, one-shot flag and running state for timers; Start
 * and Stop here only set the enabled flag, and subclasses override them to run a real clock.
 */
using System;

namespace IxlaRel.OpenGL.UI
{
	public class FNTimerBase
	{
		protected double		interval;
		protected EventHandler	tickHandler;
		protected bool			periodic;
		protected bool			enabled;

		public FNTimerBase(double interval, EventHandler tickHandler, bool periodic = true)
		{
			this.interval = interval;
			this.tickHandler = tickHandler;
			this.periodic = periodic;
		}

		public double Interval
		{
			get { return interval; }
			set { interval = value; }
		}

		public EventHandler Tick
		{
			get { return tickHandler; }
			set { tickHandler = value; }
		}

		public bool Periodic
		{
			get { return periodic; }
			set { periodic = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { if (value) Start(); else Stop(); }
		}

		public virtual void Start()
		{
			// The virtual Stop runs first so a restart halts a running subclass timer before it is
			// marked enabled again.
			Stop();
			enabled = true;
		}

		public virtual void Stop()
		{
			enabled = false;
		}
	}
}
