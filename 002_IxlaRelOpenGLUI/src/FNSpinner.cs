/*
 * Shows a busy indicator: a modal overlay with a twelve-frame animated image that starts hidden.
 * The two controls are shown and hidden together. Resizing the overlay re-centres the image inside
 * it.
 */
using System.Drawing;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	public class FNSpinner
	{
		// ---------- object variables ----------

		protected FNModalOverlay overlay;
		protected FNAnimatedImage spinner;

		// ---------- static default variables ----------

		public static FNBitmap DefaultSpinner1 = FNRes.Image.Spinner1 as FNBitmap;
		public static FNBitmap DefaultSpinner2 = FNRes.Image.Spinner2 as FNBitmap;
		public static FNBitmap DefaultSpinner3 = FNRes.Image.Spinner3 as FNBitmap;
		public static FNBitmap DefaultSpinner4 = FNRes.Image.Spinner4 as FNBitmap;
		public static FNBitmap DefaultSpinner5 = FNRes.Image.Spinner5 as FNBitmap;
		public static FNBitmap DefaultSpinner6 = FNRes.Image.Spinner6 as FNBitmap;
		public static FNBitmap DefaultSpinner7 = FNRes.Image.Spinner7 as FNBitmap;
		public static FNBitmap DefaultSpinner8 = FNRes.Image.Spinner8 as FNBitmap;
		public static FNBitmap DefaultSpinner9 = FNRes.Image.Spinner9 as FNBitmap;
		public static FNBitmap DefaultSpinner10 = FNRes.Image.Spinner10 as FNBitmap;
		public static FNBitmap DefaultSpinner11 = FNRes.Image.Spinner11 as FNBitmap;
		public static FNBitmap DefaultSpinner12 = FNRes.Image.Spinner12 as FNBitmap;
		/// <summary>
		/// Passed to FNAnimatedImage as its duration argument for every spinner built after a
		/// change to this value.
		/// </summary>
		public static float DefaultDuration = 0.1f;

		public static FNBitmap[] DefaultImages
		{
			get
			{
				// A new array is built on each read, so changes to the DefaultSpinner fields
				// affect spinners created afterwards.
				return new FNBitmap[] { DefaultSpinner1, DefaultSpinner2, DefaultSpinner3, DefaultSpinner4, DefaultSpinner5,
					DefaultSpinner6, DefaultSpinner7, DefaultSpinner8, DefaultSpinner9, DefaultSpinner10, DefaultSpinner11, DefaultSpinner12 };
			}
		}

		// ---------- constructors ----------

		public FNSpinner(FNCanvas canvas, Size size)
		{
			// create the overlay control
			overlay = new FNModalOverlay(canvas, "spinnerOverlay", size, FNCanvas.DefaultModalOverlayColor);
			overlay.Visible = false;

			// create the spinner and make it not visible
			spinner = new FNAnimatedImage(canvas, "spinner", DefaultImages, DefaultDuration, false);
			spinner.Visible = false;
		}

		// ---------- object properties ----------

		public FNModalOverlay Overlay
		{
			get { return overlay; }
		}

		public FNAnimatedImage Spinner
		{
			get { return spinner; }
		}

		public Size Size
		{
			get { return overlay.Size; }
			set
			{
				overlay.Size = value;
				// Centres the image in the overlay; for example, a 200x100 overlay and a 32x32
				// image give a location of (84, 34).
				spinner.Location = new Point((overlay.Width - spinner.Width) / 2, (overlay.Height - spinner.Height) / 2);
			}
		}

		public bool Visible
		{
			// Only the image's state is read; the setter keeps the overlay in step with it.
			get { return spinner.Visible; }
			set
			{
				// set the spinner and its super's visibility
				overlay.Visible = value;
				spinner.Visible = value;
			}
		}
	}
}
