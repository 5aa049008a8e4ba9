/*
 * Runs a delegate against a control's canvas, calling it through the canvas's Invoke when
 * InvokeRequired is true and directly otherwise, and falls back to a fail delegate when the
 * control or its canvas is null. When no fail delegate is given, the fallback throws
 * ElementNotAvailableException. The generic overload returns the delegate's result, while the
 * Action overload returns nothing.
 */
using System;
using System.Windows.Automation;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{

	internal static class FNAutomationUtil
	{
		// Performs thread safe actions on controls

		internal static T RunOnCanvas<T>(FNControl control, Func<T> method, Func<T> failMethod = null)
		{
			failMethod = failMethod ?? (() => throw new ElementNotAvailableException());

			// Only the Invoke path uses this wrapper: any exception from method is caught there
			// and replaced by failMethod's result, while the direct call at the else branch lets
			// exceptions reach the caller.
			Func<T> wrapper = (() => {
				try
				{
					return control != null ? method() : failMethod();
				}
				catch { }
				return failMethod();
			});

			if (control == null || control.Canvas == null) return failMethod();

			FNCanvas canvas;
			try
			{
				canvas = control.Canvas;
			}
			catch (NullReferenceException)
			{
				return failMethod();
			}

			try
			{
				if (canvas.InvokeRequired) return (T)canvas.Invoke(wrapper);
				else return method();
			}
			catch (NullReferenceException)
			{
				return failMethod();
			}
		}

		internal static void RunOnCanvas(FNControl control, Action method, Action failMethod = null)
		{
			failMethod = failMethod ?? (() => throw new ElementNotAvailableException());

			Action wrapper = () => {
				if (control != null) method();
				else failMethod();
			};

			// A null control makes the Canvas read throw, which routes to failMethod; when canvas
			// stays null, nothing runs.
			FNCanvas canvas = null;
			try
			{
				canvas = control.Canvas;
			}
			catch (NullReferenceException)
			{
				failMethod();
			}

			if (canvas != null)
			{
				if (canvas.InvokeRequired) canvas.Invoke(wrapper);
				else method();
			}
		}
	}

}
