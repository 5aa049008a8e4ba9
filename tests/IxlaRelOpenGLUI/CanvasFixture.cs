using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	/// <summary>
	/// One Form with an FNCanvas on its own UI thread, shared by the library's tests (they run one at a time).
	/// </summary>
	public sealed class CanvasFixture : IDisposable
	{
		readonly Thread thread;
		readonly ManualResetEventSlim ready = new ManualResetEventSlim();
		Form form;

		public FNCanvas Canvas { get; private set; }

		public CanvasFixture()
		{
			thread = new Thread(() =>
			{
				form = new Form { ClientSize = new Size(800, 600) };
				Canvas = new FNCanvas { Dock = DockStyle.Fill, AutomationEnabled = true };
				form.Controls.Add(Canvas);
				form.Shown += (s, e) => ready.Set();
				Application.Run(form);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			Assert.True(ready.Wait(30000), "the form did not show");
			Run(c => Assert.True(c.IsLoaded, "the canvas did not load"));
		}

		/// <summary>Runs an action on the UI thread with the canvas, then draws it once.</summary>
		public void Run(Action<FNCanvas> action)
		{
			Exception error = null;
			form.Invoke((MethodInvoker)delegate
			{
				try { action(Canvas); Canvas.Draw(true); }
				catch (Exception ex) { error = ex; }
			});
			if (error != null)
				throw new Exception(error.Message, error);
		}

		/// <summary>Adds a control to the client area at a location, runs the test on it, and removes it.</summary>
		public void With<T>(Func<FNCanvas, T> create, Action<FNCanvas, T> test, int x = 10, int y = 10) where T : FNControl
		{
			T control = null;
			Run(c => { control = create(c); control.Location = new Point(x, y); c.ClientControl.Add(control); });
			try { Run(c => test(c, control)); }
			finally { Run(c => { c.ClientControl.Remove(control); control.Dispose(); }); }
		}

		/// <summary>A touch down and up at a canvas location, sent through the canvas's input routing.</summary>
		public static void Tap(FNCanvas canvas, Point location)
		{
			canvas.HandleTouchInput(new FNTouchInput(FNInputAction.Down, location));
			canvas.HandleTouchInput(new FNTouchInput(FNInputAction.Up, location));
		}

		/// <summary>A tap at the centre of a control.</summary>
		public static void Tap(FNCanvas canvas, FNControl control)
		{
			Point p = canvas.CanvasLocation(control);
			Tap(canvas, new Point(p.X + control.Width / 2, p.Y + control.Height / 2));
		}

		public void Dispose()
		{
			form.Invoke((MethodInvoker)form.Close);
			thread.Join(10000);
		}
	}

	[CollectionDefinition("Canvas")]
	public class CanvasCollection : ICollectionFixture<CanvasFixture>
	{
	}
}
