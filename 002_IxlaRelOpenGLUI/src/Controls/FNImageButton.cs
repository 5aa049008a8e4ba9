/*
 * A push button drawn with bitmaps instead of gradient rectangles: a normal, a pressed and a
 * disabled image, and optionally the images shown while the button is selected. The button keeps
 * FNButton's title, icons, focus line and input handling, with a transparent gradient. Refresh
 * picks the image from the same enabled, pressed-inside and selected state FNButton picks its
 * colours from, and shows it as the control's background image, which is stretched to the button
 * as a nine-slice when UseImageSizeInsets is set.
 */
using System.Drawing;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNImageButton : FNButton
	{
		protected FNBitmap	normalImage = null;				// normal image
		protected FNBitmap	pressedImage = null;			// image while pressed
		protected FNBitmap	disabledImage = null;			// image when button disabled
		protected FNBitmap	selectedImage = null;			// image when button selected
		protected FNBitmap	disabledSelectedImage = null;	// image when button selected and disabled

		protected bool		useImageSizeInsets = false;

		/// <summary>
		/// Creates an image button as large as its normal image.
		/// </summary>
		/// <param name="canvas">Canvas the control belongs to.</param>
		/// <param name="name">Name of the control.</param>
		/// <param name="normalImage">Image of the button at rest.</param>
		/// <param name="pressedImage">Image while the button is pressed.</param>
		/// <param name="disabledImage">Image when the button is disabled.</param>
		public FNImageButton(FNCanvas canvas, string name, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage) : this(canvas, name, normalImage, pressedImage, disabledImage, null, null)
		{
		}

		/// <summary>
		/// Creates an image button as large as its normal image, with images for the selected state.
		/// </summary>
		/// <param name="selectedImage">Image while the button is selected.</param>
		/// <param name="disabledSelectedImage">Image when the button is selected and disabled.</param>
		public FNImageButton(FNCanvas canvas, string name, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage, FNBitmap selectedImage, FNBitmap disabledSelectedImage)
			: base(canvas, name, new Rectangle(Point.Empty, normalImage != null ? normalImage.Size : DefaultSize), 0, Color.Transparent, Color.Transparent)
		{
			this.normalImage = normalImage;
			this.pressedImage = pressedImage;
			this.disabledImage = disabledImage;
			this.selectedImage = selectedImage;
			this.disabledSelectedImage = disabledSelectedImage;
			SetImage();
		}

		protected override void Dispose(bool disposing)
		{
			normalImage = null;
			pressedImage = null;
			disabledImage = null;
			selectedImage = null;
			disabledSelectedImage = null;

			base.Dispose(disposing);
		}

		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && titleLabel != null)
			{
				SetImage();
				base.Refresh(force);
			}
		}

		/// <summary>
		/// Shows the image for the current state. As with FNButton's colours, disabled wins, and
		/// pressing a selected button shows the normal image. Missing images fall back to the
		/// normal one; a selected button without a selected image looks pressed.
		/// </summary>
		protected void SetImage()
		{
			FNBitmap	image;
			if (!Enabled)
				image = (selected ? disabledSelectedImage ?? disabledImage : disabledImage) ?? normalImage;
			else if (Touching && inputInside)
				image = selected ? normalImage : pressedImage ?? normalImage;
			else if (selected)
				image = selectedImage ?? pressedImage ?? normalImage;
			else
				image = normalImage;

			if (image != BackgroundImage)
			{
				BackgroundImage = image;
				SetInsets();
			}
		}

		// nine-slice insets from the shown image's size, or none
		protected void SetInsets()
		{
			if (BackgroundImageControl != null)
				BackgroundImageControl.Insets = (useImageSizeInsets && BackgroundImage != null ? new FNRectangleInsets(BackgroundImage.Size) : FNRectangleInsets.Empty);
		}

		/// <summary>
		/// Sets the normal, pressed and disabled images.
		/// </summary>
		public void SetImages(FNBitmap normal, FNBitmap pressed, FNBitmap disabled)
		{
			if (normal != normalImage || pressed != pressedImage || disabled != disabledImage)
			{
				normalImage = normal;
				pressedImage = pressed;
				disabledImage = disabled;
				SetNeedsRefresh();
			}
		}

		/// <summary>
		/// Gets or sets whether the images stretch to the button's size with insets taken from
		/// the image size, instead of being zoomed to fill it.
		/// </summary>
		public bool UseImageSizeInsets
		{
			get { return useImageSizeInsets; }
			set
			{
				if (value != useImageSizeInsets)
				{
					useImageSizeInsets = value;
					SetInsets();
					SetNeedsRefresh();
				}
			}
		}
	}
}
