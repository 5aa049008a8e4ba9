/*
 * Holds title-bar settings for one container: a title, a back-button title, on/off flags packed
 * into an FNContainerFlags bit set, and two lists of extra controls for the left and right sides.
 * Disposing it disposes those controls and drops every reference.
 */
using System;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNContainerInfo : IDisposable
	{
		private FNControl			container;

		#region Dispose

		// Dispose
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// if disposing is true, it was called explicitly. Otherwise, the GC has called the destructor.
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Walks from the end so that removals don't shift the indices still to be visited.
				// Each RemoveAt clears the control's Parent and raises ListChanged before the
				// control is disposed.
				if (leftControls != null)
				{
					for (int i = leftControls.Count - 1; i >= 0; i--)
					{
						var control = leftControls[i];
						leftControls.RemoveAt(i);
						control.Dispose();
					}
				}
				if (rightControls != null)
				{
					for (int i = rightControls.Count - 1; i >= 0; i--)
					{
						var control = rightControls[i];
						rightControls.RemoveAt(i);
						control.Dispose();
					}
				}
			}

			// Cleared on both paths, so LeftControls and RightControls return null after Dispose.
			leftControls = null;
			rightControls = null;
			container = null;
		}

		#endregion



		#region Container properties

		public string Title
		{
			get { return title; }
			set
			{
				// Null is stored as an empty string.
				var title = value ?? "";
				if (title != this.title)
					this.title = title;
			}
		}

		public string BackButtonTitle
		{
			// An empty back-button title falls back to Title.
			get { return !string.IsNullOrEmpty(backButtonTitle) ? backButtonTitle : title; }
			set
			{
				var backButtonTitle = value ?? "";
				if (backButtonTitle != this.backButtonTitle)
					this.backButtonTitle = backButtonTitle;
			}
		}

		public FNControl Container
		{
			get { return container; }
			set
			{
				container = value;
			}
		}

		public bool NoTitleBar
		{
			// Each flag property tests or sets a single bit, leaving the other bits unchanged.
			get { return (flags & FNContainerFlags.NoTitleBar) == FNContainerFlags.NoTitleBar; }
			set
			{
				if (value)
					flags |= FNContainerFlags.NoTitleBar;
				else
					flags &= ~FNContainerFlags.NoTitleBar;
			}
		}

		public bool NoBackButton
		{
			get { return (flags & FNContainerFlags.NoBackButton) == FNContainerFlags.NoBackButton; }
			set
			{
				if (value)
					flags |= FNContainerFlags.NoBackButton;
				else
					flags &= ~FNContainerFlags.NoBackButton;
			}
		}

		public bool DisposeOnClose
		{
			get { return (flags & FNContainerFlags.DisposeOnClose) == FNContainerFlags.DisposeOnClose; }
			set
			{
				if (value)
					flags |= FNContainerFlags.DisposeOnClose;
				else
					flags &= ~FNContainerFlags.DisposeOnClose;
			}
		}

		public FNControlList LeftControls
		{
			get { return leftControls; }
		}

		public FNControlList RightControls
		{
			get { return rightControls; }
		}

		#endregion



		#region Instance data

		/// <summary>
		/// New instances start with only DisposeOnClose set.
		/// </summary>
		FNContainerFlags			flags = FNContainerFlags.DisposeOnClose;
        string						title = "";
        string						backButtonTitle = "";
		/// <summary>
		/// Created without an owner, so adding to them doesn't set Parent.
		/// </summary>
		FNControlList				leftControls = new FNControlList();
		FNControlList				rightControls = new FNControlList();

		#endregion
	}
}
