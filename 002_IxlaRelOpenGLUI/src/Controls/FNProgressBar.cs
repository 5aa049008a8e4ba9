using System;
using System.Drawing;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Automation;
#if __ANDROID__
using Point = System.Drawing.Point;
#else
using System.Drawing.Drawing2D;
#endif

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Progress bars are used to show the status of an ongoing task such as a file download.
	/// </summary>
	public class FNProgressBar : FNControl
	{
		#region Protected variables

		protected FNImage emptyBarImage;
		protected FNImage fullBarImage;
		protected FNBitmap emptyBarBitmap;
		protected FNBitmap emptyBarDisabledBitmap;
		protected FNBitmap fullBarBitmap;
		protected FNBitmap fullBarDisabledBitmap;
		protected float progress;
		#endregion

		#region Global variables

		public static int DefaultWidth = FNCanvas.Scale(300);
		public static FNBitmap DefaultEmptyBar = FNRes.Image.ProgressBarEmpty;
		public static FNBitmap DefaultEmptyBarDisabled = FNRes.Image.ProgressBarEmptyDisabled;
		public static FNBitmap DefaultFullBar = FNRes.Image.ProgressBarFull;
		public static FNBitmap DefaultFullBarDisabled = FNRes.Image.ProgressBarFullDisabled;
		#endregion

		#region Life cycle

		public FNProgressBar(FNCanvas canvas, string name, FNBitmap emptyBarBitmap, FNBitmap emptyBarDisabledBitmap, FNBitmap fullBarBitmap, FNBitmap fullBarDisabledBitmap) : base(canvas, name)
		{
			CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
				automationProvider = new FNProgressBarAutoProv(this);

			emptyBarImage = new FNImage(canvas, "emptyBarImage");
			Add(emptyBarImage);

			fullBarImage = new FNImage(canvas, "fullBarImage");
			fullBarImage.CenterImage = false;
			Add(fullBarImage);

			SetEmptyBarImages(emptyBarBitmap, emptyBarDisabledBitmap);
			SetFullBarImages(fullBarBitmap, fullBarDisabledBitmap);

			Size = new Size(DefaultWidth, this.emptyBarBitmap.Height);
		}

		public FNProgressBar(FNCanvas canvas, string name) : this(canvas, name, DefaultEmptyBar, DefaultEmptyBarDisabled, DefaultFullBar, DefaultFullBarDisabled)
		{
		}
		#endregion

		#region Refresh

		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && fullBarImage != null && emptyBarBitmap != null && fullBarBitmap != null) {
				Height = Math.Max(emptyBarBitmap.Height, fullBarBitmap.Height);

				// setup for drawing the empty bar
				emptyBarImage.Image = (Enabled ? emptyBarBitmap : emptyBarDisabledBitmap);
				emptyBarImage.Insets = new FNRectangleInsets(emptyBarImage.Image.Size);
				emptyBarImage.Y = (Height - ((FNBitmap)emptyBarImage.Image).Height) / 2;
				emptyBarImage.Width = Width;
				emptyBarImage.Refresh(force);

				// setup for drawing the full bar
				fullBarImage.Image = (Enabled ? fullBarBitmap : fullBarDisabledBitmap);
				fullBarImage.Y = (Height - ((FNBitmap)fullBarImage.Image).Height) / 2;
				int maxX = (int)(Width * progress);
				fullBarImage.Insets = (((FNBitmap)fullBarImage.Image).Width <= maxX ? new FNRectangleInsets(fullBarImage.Image.Size) : FNRectangleInsets.Empty);
				fullBarImage.Width = maxX;
				fullBarImage.Refresh(force);

				base.Refresh(force);
			}
		}

		protected override void Recontext()
		{
			SetNeedsRefresh();
			base.Recontext();
		}
		#endregion

		#region Progress bar images

		public void SetEmptyBarImages(FNBitmap emptyBarBitmap, FNBitmap emptyBarDisabledBitmap = null)
		{
			this.emptyBarBitmap = emptyBarBitmap ?? DefaultEmptyBar;
			this.emptyBarDisabledBitmap = emptyBarDisabledBitmap ?? emptyBarBitmap ?? DefaultEmptyBarDisabled;
			SetNeedsRefresh();;
		}

		public void SetFullBarImages(FNBitmap fullBarBitmap, FNBitmap fullBarDisabledBitmap = null)
		{
			this.fullBarBitmap = fullBarBitmap ?? DefaultFullBar;
			this.fullBarDisabledBitmap = fullBarDisabledBitmap ?? fullBarBitmap ?? DefaultFullBarDisabled;
			SetNeedsRefresh();;
		}
		#endregion

		#region Progress

		public float Progress
		{
			get { return progress; }
			set
			{
				progress = (value < 0 ? 0 : value > 1 ? 1 : value);
				SetNeedsRefresh();
			}
		}
		#endregion
	}
}
