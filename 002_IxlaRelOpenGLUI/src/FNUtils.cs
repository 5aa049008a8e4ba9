/*
 * Builds the UI's standard labels and buttons and holds the shared defaults they are styled with,
 * alongside colour, text-measuring, button-sizing, title-fitting and stack-dump helpers. Each
 * Create overload passes its omitted values on until it reaches one full-parameter method per
 * style. Those methods start from CreateLabel or CreateImageButton (through
 * CreateResizableImageButton) and then copy in the public static Default fields for images,
 * colours, insets and offsets. The Default fields are read when a Create method runs, so assigning
 * one before building a screen changes the controls created after that. AdjustButtonWidth(s) and
 * GetTitleFont work on text that already exists, measuring it with the canvas fonts and resizing a
 * button or choosing a font to match.
 */
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Controls;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace IxlaRel.OpenGL.UI
{
    /// <summary>
    /// Every member is static; the mutable shared state is the public Default fields,
    /// DumpNameSpace, and the Random used for test colours.
    /// </summary>
    public class FNUtils
    {
        /// <summary>
        /// Text colour given to every label made by CreateLabel and
        /// CreateLabelAdjustableBackground.
        /// </summary>
        public static Color DefaultLabelColor = Color.White;
        /// <summary>
        /// Full-size images for CreateRedButton, CreateGreenButton and CreateBlueButton; one
        /// disabled image is shared by all three colours. They are copied from FNRes.Image when the
        /// static initializers run.
        /// </summary>
        public static FNBitmap DefaultButtonBlue = FNRes.Image.ButtonBlue;
        public static FNBitmap DefaultButtonBluePressed = FNRes.Image.ButtonBluePressed;
        public static FNBitmap DefaultButtonDisabled = FNRes.Image.ButtonDisabled;
        public static FNBitmap DefaultButtonGreen = FNRes.Image.ButtonGreen;
        public static FNBitmap DefaultButtonGreenPressed = FNRes.Image.ButtonGreenPressed;
        public static FNBitmap DefaultButtonRed = FNRes.Image.ButtonRed;
        public static FNBitmap DefaultButtonRedPressed = FNRes.Image.ButtonRedPressed;
        /// <summary>
        /// These scaled pixel values are computed once, when the static initializers run.
        /// DefaultButtonPadding is the fallback padding in AdjustButtonWidth. DefaultTextPadding is
        /// the slack added to a title's width when small buttons widen to fit their text.
        /// </summary>
        public static int DefaultButtonPadding = FNCanvas.Scale(30);
        public static int DefaultTextPadding = FNCanvas.Scale(10);

        /// <summary>
        /// Focus-line insets copied onto buttons: the first is for full-size buttons, the second
        /// for small ones, and the third for the small back button, which uses the four-value
        /// constructor with one side larger than the rest.
        /// </summary>
        public static FNRectangleInsets DefaultButtonFocusInsets = new FNRectangleInsets(FNCanvas.Scale(03));
        public static FNRectangleInsets DefaultSmallButtonFocusInsets = new FNRectangleInsets(FNCanvas.Scale(03));
        public static FNRectangleInsets DefaultSmallBackButtonFocusInsets = new FNRectangleInsets(FNCanvas.Scale(03), FNCanvas.Scale(13), FNCanvas.Scale(03), FNCanvas.Scale(3));

        /// <summary>
        /// Title and icon shifts applied to small buttons and to the small back button. Point.Empty
        /// means no shift; only the back button's title moves, by a scaled 4 along X.
        /// </summary>
        public static Point DefaultSmallButtonTitleOffsets = Point.Empty;
        public static Point DefaultSmallButtonIconOffsets = Point.Empty;
        public static Point DefaultSmallBackButtonTitleOffsets = new Point(FNCanvas.Scale(4), 0);
        public static Point DefaultSmallBackButtonIconOffsets = Point.Empty;

        /// <summary>
        /// Optional back-button icon. When DefaultSmallButtonBack is set, this may stay null and
        /// the image button simply has no icon. When DefaultSmallButtonBack is null,
        /// CreateSmallBackButton takes its height from this icon, so the icon must be assigned
        /// first.
        /// </summary>
        public static FNBitmap DefaultSmallButtonBackIcon = null;
        public static FNBitmap DefaultSmallButtonBackIconDisabled = null;
        /// <summary>
        /// Images for the image-based back button. CreateSmallBackButton switches to a flat
        /// FNButton only when DefaultSmallButtonBack is null.
        /// </summary>
        public static FNBitmap DefaultSmallButtonBack = FNRes.Image.SmallButtonBack;
        public static FNBitmap DefaultSmallButtonBackPressed = FNRes.Image.SmallButtonBackPressed;
        public static FNBitmap DefaultSmallButtonBackDisabled = FNRes.Image.SmallButtonBackDisabled;
        /// <summary>
        /// Colours read only by the flat back button that is built when DefaultSmallButtonBack is
        /// null.
        /// </summary>
        public static Color DefaultSmallButtonBackBackgroundColor = Color.Transparent;
        public static Color DefaultSmallButtonBackDisabledColor = Color.Transparent;
        public static Color DefaultSmallButtonBackPressedColor = Color.Blue;
        public static Color DefaultSmallButtonBackTextColor = Color.White;
        public static Color DefaultSmallButtonBackDisabledTextColor = Color.Gray;
        public static Color DefaultSmallButtonBackPressedTextColor = Color.White;

        /// <summary>
        /// Small-size counterparts of the colour images, used by the CreateSmall*Button factories.
        /// </summary>
        public static FNBitmap DefaultSmallButtonBlue = FNRes.Image.SmallButtonBlue;
        public static FNBitmap DefaultSmallButtonBluePressed = FNRes.Image.SmallButtonBluePressed;
        public static FNBitmap DefaultSmallButtonDisabled = FNRes.Image.SmallButtonDisabled;
        public static FNBitmap DefaultSmallButtonGreen = FNRes.Image.SmallButtonGreen;
        public static FNBitmap DefaultSmallButtonGreenPressed = FNRes.Image.SmallButtonGreenPressed;
        public static FNBitmap DefaultSmallButtonRed = FNRes.Image.SmallButtonRed;
        public static FNBitmap DefaultSmallButtonRedPressed = FNRes.Image.SmallButtonRedPressed;

        /// <summary>
        /// The primary style reuses the blue full-size images, with white text and grey when
        /// disabled. CreateOkButton and CreateYesButton build on it.
        /// </summary>
        public static FNBitmap DefaultPrimaryButton = FNRes.Image.ButtonBlue;
        public static FNBitmap DefaultPrimaryButtonDisabled = FNRes.Image.ButtonDisabled;
        public static FNBitmap DefaultPrimaryButtonPressed = FNRes.Image.ButtonBluePressed;
        public static Color DefaultPrimaryButtonTextColor = Color.White;
        public static Color DefaultPrimaryButtonDisabledTextColor = Color.Gray;
        public static Color DefaultPrimaryButtonPressedTextColor = Color.White;

        /// <summary>
        /// The small primary style uses the small blue images, with black text normally and white
        /// text when pressed.
        /// </summary>
        public static FNBitmap DefaultSmallPrimaryButton = FNRes.Image.SmallButtonBlue;
        public static FNBitmap DefaultSmallPrimaryButtonDisabled = FNRes.Image.SmallButtonDisabled;
        public static FNBitmap DefaultSmallPrimaryButtonPressed = FNRes.Image.SmallButtonBluePressed;
        public static Color DefaultSmallPrimaryButtonTextColor = Color.Black;
        public static Color DefaultSmallPrimaryButtonDisabledTextColor = Color.Gray;
        public static Color DefaultSmallPrimaryButtonPressedTextColor = Color.White;

        /// <summary>
        /// The secondary style reuses the green full-size images. CreateCancelButton and
        /// CreateNoButton build on it.
        /// </summary>
        public static FNBitmap DefaultSecondaryButton = FNRes.Image.ButtonGreen;
        public static FNBitmap DefaultSecondaryButtonDisabled = FNRes.Image.ButtonDisabled;
        public static FNBitmap DefaultSecondaryButtonPressed = FNRes.Image.ButtonGreenPressed;
        public static Color DefaultSecondaryButtonTextColor = Color.White;
        public static Color DefaultSecondaryButtonDisabledTextColor = Color.Gray;
        public static Color DefaultSecondaryButtonPressedTextColor = Color.White;

        /// <summary>
        /// The small secondary style uses the small red images, not green ones.
        /// CreateSmallCancelButton builds on it.
        /// </summary>
        public static FNBitmap DefaultSmallSecondaryButton = FNRes.Image.SmallButtonRed;
        public static FNBitmap DefaultSmallSecondaryButtonDisabled = FNRes.Image.SmallButtonDisabled;
        public static FNBitmap DefaultSmallSecondaryButtonPressed = FNRes.Image.SmallButtonRedPressed;
        public static Color DefaultSmallSecondaryButtonTextColor = Color.White;
        public static Color DefaultSmallSecondaryButtonDisabledTextColor = Color.Gray;
        public static Color DefaultSmallSecondaryButtonPressedTextColor = Color.White;

        /// <summary>
        /// Flat fill colours for the square buttons made by CreateIconButton and
        /// CreateSmallIconButton.
        /// </summary>
        public static Color DefaultIconButtonColor = Color.Blue;
        public static Color DefaultIconButtonDisabledColor = Color.Gray;
        public static Color DefaultIconButtonPressedColor = Color.LightBlue;

        /// <summary>
        /// Extra namespace prefix that DumpTrace and DumpShortTrace accept when no nameSpace
        /// argument is passed. With null or empty, only frames under IxlaRel.OpenGL.UI pass the
        /// filter.
        /// </summary>
        public static string DumpNameSpace = null;

        /// <summary>
        /// Shared by GetRandomColor and GetRandomTransparentColor.
        /// </summary>
        private static Random rnd = new Random();


        #region Creation methods


        /// <summary>
        /// Full label factory that every other CreateLabel overload ends in. A null text becomes an
        /// empty string before the label is constructed. The font comes from canvas.GetFont with
        /// the given size and style flags and a final true. The colour comes from
        /// DefaultLabelColor, as it is when the call runs.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, string text, float fontSize, FNTextAutoSize autoSize, bool bold = false, bool underline = false, bool strikeThrough = false)
        {
            FNLabel label = new FNLabel(canvas, name, text ?? "");
            label.Font = canvas.GetFont(fontSize, bold, underline, strikeThrough, true);
            label.TextColor = DefaultLabelColor;
            label.AutoSize = autoSize;
            return label;
        }


        /// <summary>
        /// Same steps as CreateLabel, but builds an FNLabelAdjustableBackground. It passes zoom and
        /// the four margins to its constructor in the order zoom, mT, mB, mL, mR, and it always
        /// sets auto-size to WidthHeight.
        /// </summary>
        public static FNLabelAdjustableBackground CreateLabelAdjustableBackground(FNCanvas canvas, string name, string text, float fontSize, int mT, int mB, int mL, int mR, float zoom, bool bold = false, bool underline = false, bool strikeThrough = false)
        {
            FNLabelAdjustableBackground label = new FNLabelAdjustableBackground(canvas, name, zoom, mT, mB, mL, mR, text ?? "");

            label.Font = canvas.GetFont(fontSize, bold, underline, strikeThrough, true);
            label.TextColor = DefaultLabelColor;
            label.AutoSize = FNTextAutoSize.WidthHeight;
            return label;
        }


        /// <summary>
        /// Shortcut overload: uses WidthHeight auto-size and no underline or strike-through, and
        /// forwards to the full CreateLabel.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, string text, float fontSize, bool bold = false)
        {
            return CreateLabel(canvas, name, text, fontSize, FNTextAutoSize.WidthHeight, bold);
        }


        /// <summary>
        /// Passes 0 as the font size and keeps the given auto-size and style flags.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, string text, FNTextAutoSize autoSize, bool bold = false, bool underline = false, bool strikeThrough = false)
        {
            return CreateLabel(canvas, name, text, 0, autoSize, bold, underline, strikeThrough);
        }


        /// <summary>
        /// Passes 0 as the font size with WidthHeight auto-size.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, string text, bool bold = false)
        {
            return CreateLabel(canvas, name, text, 0, FNTextAutoSize.WidthHeight, bold);
        }


        /// <summary>
        /// Text-less variant: forwards null, which the full overload turns into an empty string.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, float fontSize, FNTextAutoSize autoSize, bool bold = false, bool underline = false, bool strikeThrough = false)
        {
            return CreateLabel(canvas, name, null, fontSize, autoSize, bold, underline, strikeThrough);
        }


        /// <summary>
        /// Text-less, with WidthHeight auto-size.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, float fontSize, bool bold = false)
        {
            return CreateLabel(canvas, name, fontSize, FNTextAutoSize.WidthHeight, bold);
        }



        /// <summary>
        /// Text-less, with font size 0 and the given auto-size.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, FNTextAutoSize autoSize, bool bold = false)
        {
            return CreateLabel(canvas, name, 0, autoSize, bold);
        }


        /// <summary>
        /// Text-less, with font size 0 and WidthHeight auto-size.
        /// </summary>
        public static FNLabel CreateLabel(FNCanvas canvas, string name, bool bold = false)
        {
            return CreateLabel(canvas, name, 0, FNTextAutoSize.WidthHeight, bold);
        }


        /// <summary>
        /// Base for every image button in this class. Icons are set right after construction. The
        /// tapped handler is attached only when it is non-null, so callers may pass null and
        /// subscribe later.
        /// </summary>
        public static FNImageButton CreateImageButton(FNCanvas canvas, string name, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, bool canFocus = true)
        {
            FNImageButton button = new FNImageButton(canvas, name, normalImage, pressedImage, disabledImage);
            button.SetIcons(icon, iconDisabled);
            button.CanFocus = canFocus;
            if (tappedHandler != null)
                button.Tapped += tappedHandler;
            return button;
        }


        /// <summary>
        /// Title variant: builds the button with no icons and then sets Title on it.
        /// </summary>
        public static FNImageButton CreateImageButton(FNCanvas canvas, string name, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage, string title, EventHandler tappedHandler, bool canFocus = true)
        {
            FNImageButton button = CreateImageButton(canvas, name, normalImage, pressedImage, disabledImage, null, null, tappedHandler, canFocus);
            button.Title = title;
            return button;
        }


        /// <summary>
        /// Core of all sized factories. It builds a titled button, then sets the icons again,
        /// replacing the null icons from the titled overload, and turns on UseImageSizeInsets. It
        /// swaps in a bold title font only when fontSize is non-zero, so 0 keeps the title label's
        /// existing font. Width is assigned last, after the title, icons and font are in place.
        /// </summary>
        public static FNImageButton CreateResizableImageButton(FNCanvas canvas, string name, string title, int width, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateImageButton(canvas, name, normalImage, pressedImage, disabledImage, title, tappedHandler);
            button.SetIcons(icon, iconDisabled);
            button.UseImageSizeInsets = true;
            if (fontSize != 0)
            {
                button.TitleLabel.Font = canvas.GetFont(fontSize, true, false, false, true);
            }
            button.Width = width;
            return button;
        }


        /// <summary>
        /// Full red button: passes the red normal and pressed images plus the shared disabled
        /// image, then applies the full-size focus insets. The other CreateRedButton overloads only
        /// fill in null icons, a font size of 0, or FNButton.DefaultSize.Width.
        /// </summary>
        public static FNImageButton CreateRedButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultButtonRed, DefaultButtonRedPressed, DefaultButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.FocusLineInsets = DefaultButtonFocusInsets;
            return button;
        }


        /// <summary>
        /// Same as the full form with font size 0.
        /// </summary>
        public static FNImageButton CreateRedButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateRedButton(canvas, name, title, width, icon, iconDisabled, tappedHandler, 0);
        }


        /// <summary>
        /// No icons; the font size is passed through.
        /// </summary>
        public static FNImageButton CreateRedButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateRedButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateRedButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateRedButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSize.Width.
        /// </summary>
        public static FNImageButton CreateRedButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateRedButton(canvas, name, title, FNButton.DefaultSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateRedButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateRedButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Small red button: uses the small images, the small focus insets and the small title and
        /// icon offsets. Unlike the small green, blue, primary and secondary factories, it does not
        /// widen the button to fit the title.
        /// </summary>
        public static FNImageButton CreateSmallRedButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = FNUtils.CreateResizableImageButton(canvas, name, title, width, DefaultSmallButtonRed, DefaultSmallButtonRedPressed, DefaultSmallButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.FocusLineInsets = DefaultSmallButtonFocusInsets;
            button.TitleOffsets = DefaultSmallButtonTitleOffsets;
            button.IconOffsets = DefaultSmallButtonIconOffsets;
            return button;
        }


        /// <summary>
        /// Icon-only form: passes a null title and FNButton.DefaultSmallSize.Height as the width,
        /// so the button is as wide as the small button height.
        /// </summary>
        public static FNImageButton CreateSmallRedButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateSmallRedButton(canvas, name, null, FNButton.DefaultSmallSize.Height, icon, iconDisabled, tappedHandler);
        }


        /// <summary>
        /// No icons; the width and font size are passed through.
        /// </summary>
        public static FNImageButton CreateSmallRedButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallRedButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallRedButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateSmallRedButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSmallSize.Width.
        /// </summary>
        public static FNImageButton CreateSmallRedButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallRedButton(canvas, name, title, FNButton.DefaultSmallSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallRedButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateSmallRedButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Full green button, built the same way as the red one with the green images.
        /// </summary>
        public static FNImageButton CreateGreenButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultButtonGreen, DefaultButtonGreenPressed, DefaultButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.FocusLineInsets = DefaultButtonFocusInsets;
            return button;
        }


        public static FNImageButton CreateGreenButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateGreenButton(canvas, name, title, width, icon, iconDisabled, tappedHandler, 0);
        }


        /// <summary>
        /// No icons; the width and font size are passed through.
        /// </summary>
        public static FNImageButton CreateGreenButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateGreenButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateGreenButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateGreenButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSize.Width.
        /// </summary>
        public static FNImageButton CreateGreenButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateGreenButton(canvas, name, title, FNButton.DefaultSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateGreenButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateGreenButton(canvas, name, title, tappedHandler, 0);
        }



        /// <summary>
        /// Small green button with small images, insets and offsets.
        /// </summary>
        public static FNImageButton CreateSmallGreenButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = FNUtils.CreateResizableImageButton(canvas, name, title, width, DefaultSmallButtonGreen, DefaultSmallButtonGreenPressed, DefaultSmallButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            // If the title label plus DefaultTextPadding is wider than the requested width, the
            // button grows to that sum. For example, width 100, label 96 and padding 10 give 106.
            // A shorter title never brings it below the requested width.
            if (button.TitleLabel.Width + DefaultTextPadding > width)
                button.Width = button.TitleLabel.Width + DefaultTextPadding;
            button.FocusLineInsets = DefaultSmallButtonFocusInsets;
            button.TitleOffsets = DefaultSmallButtonTitleOffsets;
            button.IconOffsets = DefaultSmallButtonIconOffsets;
            return button;
        }


        /// <summary>
        /// Icon-only green button, with its width set to the small height, as in the red form.
        /// </summary>
        public static FNImageButton CreateSmallGreenButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateSmallGreenButton(canvas, name, null, FNButton.DefaultSmallSize.Height, icon, iconDisabled, tappedHandler);
        }


        public static FNImageButton CreateSmallGreenButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallGreenButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallGreenButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateSmallGreenButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSmallSize.Width.
        /// </summary>
        public static FNImageButton CreateSmallGreenButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallGreenButton(canvas, name, title, FNButton.DefaultSmallSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallGreenButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateSmallGreenButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Full blue button, built the same way with the blue images.
        /// </summary>
        public static FNImageButton CreateBlueButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultButtonBlue, DefaultButtonBluePressed, DefaultButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.FocusLineInsets = DefaultButtonFocusInsets;
            return button;
        }


        public static FNImageButton CreateBlueButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateBlueButton(canvas, name, title, width, icon, iconDisabled, tappedHandler, 0);
        }


        public static FNImageButton CreateBlueButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateBlueButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateBlueButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateBlueButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSize.Width.
        /// </summary>
        public static FNImageButton CreateBlueButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateBlueButton(canvas, name, title, FNButton.DefaultSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateBlueButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateBlueButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Small blue button. The widening check runs after the offsets are applied, using the same
        /// rule as the green one.
        /// </summary>
        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultSmallButtonBlue, DefaultSmallButtonBluePressed, DefaultSmallButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.FocusLineInsets = DefaultSmallButtonFocusInsets;
            button.TitleOffsets = DefaultSmallButtonTitleOffsets;
            button.IconOffsets = DefaultSmallButtonIconOffsets;
            if (button.TitleLabel.Width + DefaultTextPadding > width)
                button.Width = button.TitleLabel.Width + DefaultTextPadding;
            return button;
        }


        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateSmallBlueButton(canvas, name, title, width, icon, iconDisabled, tappedHandler, 0);
        }


        /// <summary>
        /// Icon-only blue button, with its width set to the small height.
        /// </summary>
        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateSmallBlueButton(canvas, name, null, FNButton.DefaultSmallSize.Height, icon, iconDisabled, tappedHandler);
        }


        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallBlueButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateSmallBlueButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSmallSize.Width.
        /// </summary>
        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallBlueButton(canvas, name, title, FNButton.DefaultSmallSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallBlueButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateSmallBlueButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Returns one of two kinds of back button, both named "backButton" and both without a
        /// title. If DefaultSmallButtonBack is set, it is an image button 200 wide with the back
        /// images and icon. Otherwise it is a flat FNButton styled from the back-button colour
        /// fields.
        /// </summary>
        public static FNButton CreateSmallBackButton(FNCanvas canvas, EventHandler tappedHandler)
        {
            FNButton button;

            if (DefaultSmallButtonBack != null)
            {
                button = FNUtils.CreateResizableImageButton(canvas, "backButton", null, 200, DefaultSmallButtonBack, DefaultSmallButtonBackPressed, DefaultSmallButtonBackDisabled, DefaultSmallButtonBackIcon, DefaultSmallButtonBackIconDisabled, tappedHandler);
            }
            else
            {
                // This branch reads DefaultSmallButtonBackIcon.Height, so the icon field must be
                // non-null whenever DefaultSmallButtonBack is null. The height is the icon height
                // plus a scaled 16; the width starts at 10.
                button = new FNButton(canvas, "backButton", new Size(10, DefaultSmallButtonBackIcon.Height + FNCanvas.Scale(16)));
                button.BackgroundColor = DefaultSmallButtonBackBackgroundColor;
                button.DisabledColor = DefaultSmallButtonBackDisabledColor;
                button.PressedColor = DefaultSmallButtonBackPressedColor;
                button.TextColor = DefaultSmallButtonBackTextColor;
                button.DisabledTextColor = DefaultSmallButtonBackDisabledTextColor;
                button.PressedTextColor = DefaultSmallButtonBackPressedTextColor;
                button.CornerRadius = 0;
                button.SetIcons(DefaultSmallButtonBackIcon, DefaultSmallButtonBackIconDisabled);
                // Bold title at FNFont.DefaultFontSize, matching the bold font
                // CreateResizableImageButton uses when a size is given.
                button.TitleLabel.Font = canvas.GetFont(FNFont.DefaultFontSize, true, false, false, true);
                button.Tapped += tappedHandler;
            }
            // Set after the branch so both kinds of back button get the same focus insets and
            // offsets.
            button.FocusLineInsets = DefaultSmallBackButtonFocusInsets;
            button.TitleOffsets = DefaultSmallBackButtonTitleOffsets;
            button.IconOffsets = DefaultSmallBackButtonIconOffsets;
            return button;
        }


        /// <summary>
        /// Primary button titled with FNRes.Str.OK at the default width, with EnterHandler turned
        /// on. CreateYesButton and CreateSmallOkButton set the same flag.
        /// </summary>
        public static FNImageButton CreateOkButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            FNImageButton button = CreatePrimaryButton(canvas, name, FNRes.Str.OK, FNButton.DefaultSize.Width, icon, iconDisabled, tappedHandler);
            button.EnterHandler = true;
            return button;
        }


        /// <summary>
        /// No icons.
        /// </summary>
        public static FNImageButton CreateOkButton(FNCanvas canvas, string name, EventHandler tappedHandler)
        {
            return CreateOkButton(canvas, name, null, null, tappedHandler);
        }


        /// <summary>
        /// Secondary button titled with FNRes.Str.Cancel, with EscapeHandler turned on.
        /// CreateNoButton does the same with FNRes.Str.No.
        /// </summary>
        public static FNImageButton CreateCancelButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            FNImageButton button = CreateSecondaryButton(canvas, name, FNRes.Str.Cancel, FNButton.DefaultSize.Width, icon, iconDisabled, tappedHandler);
            button.EscapeHandler = true;
            return button;
        }


        public static FNImageButton CreateCancelButton(FNCanvas canvas, string name, EventHandler tappedHandler)
        {
            return CreateCancelButton(canvas, name, null, null, tappedHandler);
        }


        /// <summary>
        /// Primary button titled with FNRes.Str.Yes, with EnterHandler turned on.
        /// </summary>
        public static FNImageButton CreateYesButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            FNImageButton button = CreatePrimaryButton(canvas, name, FNRes.Str.Yes, FNButton.DefaultSize.Width, icon, iconDisabled, tappedHandler);
            button.EnterHandler = true;
            return button;
        }


        public static FNImageButton CreateYesButton(FNCanvas canvas, string name, EventHandler tappedHandler)
        {
            return CreateYesButton(canvas, name, null, null, tappedHandler);
        }


        /// <summary>
        /// Secondary button titled with FNRes.Str.No, with EscapeHandler turned on.
        /// </summary>
        public static FNImageButton CreateNoButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            FNImageButton button = CreateSecondaryButton(canvas, name, FNRes.Str.No, FNButton.DefaultSize.Width, icon, iconDisabled, tappedHandler);
            button.EscapeHandler = true;
            return button;
        }


        public static FNImageButton CreateNoButton(FNCanvas canvas, string name, EventHandler tappedHandler)
        {
            return CreateNoButton(canvas, name, null, null, tappedHandler);
        }


        /// <summary>
        /// Small primary OK button at FNButton.DefaultSmallSize.Width. CreateSmallPrimaryButton has
        /// already widened it to fit the title.
        /// </summary>
        public static FNImageButton CreateSmallOkButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            FNImageButton button = CreateSmallPrimaryButton(canvas, name, FNRes.Str.OK, FNButton.DefaultSmallSize.Width, icon, iconDisabled, tappedHandler);
            button.EnterHandler = true;
            return button;
        }


        public static FNImageButton CreateSmallOkButton(FNCanvas canvas, string name, EventHandler tappedHandler)
        {
            return CreateSmallOkButton(canvas, name, null, null, tappedHandler);
        }


        /// <summary>
        /// Small cancel button. After CreateSmallSecondaryButton returns, it repeats the width
        /// check against FNButton.DefaultSmallSize.Width and then sets EscapeHandler.
        /// </summary>
        public static FNImageButton CreateSmallCancelButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            FNImageButton button = CreateSmallSecondaryButton(canvas, name, FNRes.Str.Cancel, FNButton.DefaultSmallSize.Width, icon, iconDisabled, tappedHandler);
            if (button.TitleLabel.Width + DefaultTextPadding > FNButton.DefaultSmallSize.Width)
                button.Width = button.TitleLabel.Width + DefaultTextPadding;
            button.EscapeHandler = true;
            return button;
        }


        public static FNImageButton CreateSmallCancelButton(FNCanvas canvas, string name, EventHandler tappedHandler)
        {
            return CreateSmallCancelButton(canvas, name, null, null, tappedHandler);
        }


        /// <summary>
        /// Square flat button. A size of 0 means FNButton.DefaultSize.Height, so the default call
        /// gives a square of the standard button height. The colours come from the
        /// DefaultIconButton fields, and CornerRadius is 0.
        /// </summary>
        public static FNButton CreateIconButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, int size = 0)
        {
            if (size == 0)
                size = FNButton.DefaultSize.Height;
            FNButton button = new FNButton(canvas, name, new Size(size, size));
            button.BackgroundColor = DefaultIconButtonColor;
            button.DisabledColor = DefaultIconButtonDisabledColor;
            button.PressedColor = DefaultIconButtonPressedColor;
            button.CornerRadius = 0;
            button.SetIcons(icon, iconDisabled);
            button.Tapped += tappedHandler;
            return button;
        }


        /// <summary>
        /// The same square button at FNButton.DefaultSmallSize.Height.
        /// </summary>
        public static FNButton CreateSmallIconButton(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateIconButton(canvas, name, icon, iconDisabled, tappedHandler, FNButton.DefaultSmallSize.Height);
        }


        /// <summary>
        /// Full primary button: after the resizable base it overrides all three text colours and
        /// sets the full-size focus insets. CreateOkButton and CreateYesButton route through here.
        /// </summary>
        public static FNImageButton CreatePrimaryButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultPrimaryButton, DefaultPrimaryButtonPressed, DefaultPrimaryButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.TextColor = DefaultPrimaryButtonTextColor;
            button.DisabledTextColor = DefaultPrimaryButtonDisabledTextColor;
            button.PressedTextColor = DefaultPrimaryButtonPressedTextColor;
            button.FocusLineInsets = DefaultButtonFocusInsets;
            return button;
        }


        /// <summary>
        /// No icons; the width and font size are passed through.
        /// </summary>
        public static FNImageButton CreatePrimaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreatePrimaryButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreatePrimaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreatePrimaryButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSize.Width.
        /// </summary>
        public static FNImageButton CreatePrimaryButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreatePrimaryButton(canvas, name, title, FNButton.DefaultSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreatePrimaryButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreatePrimaryButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Small primary button: small images, small text colours, small insets and offsets. At the
        /// end it widens when the title plus DefaultTextPadding exceeds the width; for example,
        /// width 80, label 90 and padding 10 give 100.
        /// </summary>
        public static FNImageButton CreateSmallPrimaryButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultSmallPrimaryButton, DefaultSmallPrimaryButtonPressed, DefaultSmallPrimaryButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.TextColor = DefaultSmallPrimaryButtonTextColor;
            button.DisabledTextColor = DefaultSmallPrimaryButtonDisabledTextColor;
            button.PressedTextColor = DefaultSmallPrimaryButtonPressedTextColor;
            button.FocusLineInsets = DefaultSmallButtonFocusInsets;
            button.TitleOffsets = DefaultSmallButtonTitleOffsets;
            button.IconOffsets = DefaultSmallButtonIconOffsets;
            if (button.TitleLabel.Width + DefaultTextPadding > width)
                button.Width = button.TitleLabel.Width + DefaultTextPadding;
            return button;
        }


        public static FNImageButton CreateSmallPrimaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallPrimaryButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSmallSize.Width.
        /// </summary>
        public static FNImageButton CreateSmallPrimaryButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallPrimaryButton(canvas, name, title, FNButton.DefaultSmallSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallPrimaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateSmallPrimaryButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Full secondary button, built with the same steps as the primary one but from the
        /// secondary fields.
        /// </summary>
        public static FNImageButton CreateSecondaryButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultSecondaryButton, DefaultSecondaryButtonPressed, DefaultSecondaryButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.TextColor = DefaultSecondaryButtonTextColor;
            button.DisabledTextColor = DefaultSecondaryButtonDisabledTextColor;
            button.PressedTextColor = DefaultSecondaryButtonPressedTextColor;
            button.FocusLineInsets = DefaultButtonFocusInsets;
            return button;
        }


        public static FNImageButton CreateSecondaryButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateSecondaryButton(canvas, name, title, width, icon, iconDisabled, tappedHandler, 0);
        }


        public static FNImageButton CreateSecondaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSecondaryButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSecondaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateSecondaryButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSize.Width.
        /// </summary>
        public static FNImageButton CreateSecondaryButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSecondaryButton(canvas, name, title, FNButton.DefaultSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSecondaryButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler)
        {
            return CreateSecondaryButton(canvas, name, title, tappedHandler, 0);
        }


        /// <summary>
        /// Small secondary button, built with the same steps as the small primary one from the
        /// secondary fields, including the widening check at the end.
        /// </summary>
        public static FNImageButton CreateSmallSecondaryButton(FNCanvas canvas, string name, string title, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler, float fontSize = 0)
        {
            FNImageButton button = CreateResizableImageButton(canvas, name, title, width, DefaultSmallSecondaryButton, DefaultSmallSecondaryButtonPressed, DefaultSmallSecondaryButtonDisabled, icon, iconDisabled, tappedHandler, fontSize);
            button.TextColor = DefaultSmallSecondaryButtonTextColor;
            button.DisabledTextColor = DefaultSmallSecondaryButtonDisabledTextColor;
            button.PressedTextColor = DefaultSmallSecondaryButtonPressedTextColor;
            button.FocusLineInsets = DefaultSmallButtonFocusInsets;
            button.TitleOffsets = DefaultSmallButtonTitleOffsets;
            button.IconOffsets = DefaultSmallButtonIconOffsets;
            if (button.TitleLabel.Width + DefaultTextPadding > width)
                button.Width = button.TitleLabel.Width + DefaultTextPadding;
            return button;
        }


        public static FNImageButton CreateSmallSecondaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallSecondaryButton(canvas, name, title, width, null, null, tappedHandler, fontSize);
        }


        /// <summary>
        /// Width defaults to FNButton.DefaultSmallSize.Width.
        /// </summary>
        public static FNImageButton CreateSmallSecondaryButton(FNCanvas canvas, string name, string title, EventHandler tappedHandler, float fontSize = 0)
        {
            return CreateSmallSecondaryButton(canvas, name, title, FNButton.DefaultSmallSize.Width, null, null, tappedHandler, fontSize);
        }


        public static FNImageButton CreateSmallSecondaryButton(FNCanvas canvas, string name, string title, int width, EventHandler tappedHandler)
        {
            return CreateSmallSecondaryButton(canvas, name, title, width, tappedHandler, 0);
        }


        /// <summary>
        /// Icon variant with a width but no title; forwards null as the title and 0 as the font
        /// size.
        /// </summary>
        public static FNImageButton CreateSmallSecondaryButton(FNCanvas canvas, string name, int width, FNBitmap icon, FNBitmap iconDisabled, EventHandler tappedHandler)
        {
            return CreateSmallSecondaryButton(canvas, name, null, width, icon, iconDisabled, tappedHandler);
        }


        /// <summary>
        /// Removes and disposes any control; null is ignored. For an FNImage, Image is cleared
        /// first. The control is then removed from its parent, if it has one, before Dispose, so
        /// the parent's child list does not keep the disposed control.
        /// </summary>
        public static void DisposeControl(FNControl control)
        {
            if (control != null)
            {
                FNImage image = control as FNImage;
                if (image != null)
                {
                    image.Image = null;
                    image = null;
                }
                if (control.Parent != null)
                    control.Parent.Remove(control);
                control.Dispose();
            }
        }


        /// <summary>
        /// Measures glyphs[start] through glyphs[start + length - 1] by adding each glyph's advance
        /// width plus its kerning against the previous glyph. The first glyph has no previous
        /// glyph, so it gets no kerning, and padding is the starting total. A length of 0 returns
        /// just the padding. For example, padding 2 with advances 10 and 12 and kerning -1 on the
        /// second glyph gives 2 + 10 + 12 - 1 = 23.
        /// </summary>
        public static float GetTextWidth(FNFontGlyphList glyphs, int start, int length, int padding)
        {
            float width = padding;
            FNFontGlyph preGlyph = null;
            for (int index = start; index < start + length; index++)
            {
                FNFontGlyph glyph = glyphs[index];
                width += glyph.advance.Width + (preGlyph != null ? glyph.GetKerning(preGlyph.unicode) : 0);
                preGlyph = glyph;
            }
            return width;
        }
        #endregion
        #region Color methods


        /// <summary>
        /// Computes one channel of an HSL-to-RGB conversion. temp1 is the low bound, temp2 the high
        /// bound, and temp3 the hue position for this channel. temp3 is wrapped once into 0..1. The
        /// result then ramps up over the first sixth, holds at temp2 until 0.5, ramps down until
        /// two thirds, and equals temp1 after that. For example, temp1 0.2, temp2 0.8 and temp3 0.1
        /// give 0.2 + 0.6 × 6 × 0.1 = 0.56.
        /// </summary>
        public static double GetColorComponent(double temp1, double temp2, double temp3)
        {
            if (temp3 < 0.0)
                temp3 += 1.0;
            else if (temp3 > 1.0)
                temp3 -= 1.0;

            if (temp3 < 1.0 / 6.0)
                return temp1 + (temp2 - temp1) * 6.0 * temp3;
            else if (temp3 < 0.5)
                return temp2;
            else if (temp3 < 2.0 / 3.0)
                return temp1 + (temp2 - temp1) * (2.0 / 3.0 - temp3) * 6.0;
            else
                return temp1;
        }


        /// <summary>
        /// Lightens a colour by converting it to HSL, raising the lightness by 30 % (capped at 1),
        /// and converting back. The result comes from the three-argument FromArgb, so it is always
        /// fully opaque. For example, grey 128 has brightness about 0.502, which becomes about
        /// 0.653, giving channels of 166.
        /// </summary>
        public static Color Lighten(Color color)
        {
            // Hue is scaled from degrees to 0..1, the range GetColorComponent works in.
            float hue = color.GetHue() / 360;   // Hue, values between 0-360
            float saturation = color.GetSaturation();
            float lightness = Math.Min(color.GetBrightness() * 1.3f, 1.0f);

            double red = 0, green = 0, blue = 0;

            // Zero lightness leaves all channels at 0, which is black. A saturation of 0 gives a
            // grey at the new lightness.
            if (lightness != 0)
            {
                if (saturation == 0)
                {
                    red = green = blue = lightness;
                }
                else
                {
                    // temp1 is the HSL upper bound; its formula depends on whether lightness is
                    // under 0.5. temp2 = 2L − temp1 is the lower bound. They are passed to
                    // GetColorComponent in low, high order, with red and blue shifted a third of
                    // the way round the hue. For example, L 0.65 and S 1 give temp1 = 0.65 + 1 −
                    // 0.65 = 1 and temp2 = 0.3.
                    double temp1 = (lightness < 0.5 ? lightness * (1.0 + saturation) : lightness + saturation - lightness * saturation);
                    double temp2 = 2 * lightness - temp1;
                    red = GetColorComponent(temp2, temp1, hue + 1.0 / 3.0);
                    green = GetColorComponent(temp2, temp1, hue);
                    blue = GetColorComponent(temp2, temp1, hue - 1.0 / 3.0);
                }
            }
            // Channels in 0..1 are scaled to 0..255 and truncated by the byte cast; 1.0 gives 255.
            return Color.FromArgb((byte)(255.0 * red), (byte)(255.0 * green), (byte)(255.0 * blue));
        }


        /// <summary>
        /// A plain, unweighted, truncated average; alpha is kept. For example, (10, 20, 31) gives
        /// 61 / 3 = 20 for all three channels.
        /// </summary>
        public static Color Gray(Color color)
        {
            int average = (color.R + color.G + color.B) / 3;
            return Color.FromArgb(color.A, average, average, average);
        }


        /// <summary>
        /// Chooses white or black text from the weighted luma of the background (weights 299, 587
        /// and 114 per thousand). The luma is computed in integers and truncated, so 131 or less
        /// gives white and 132 or more gives black. Pure red gives 255 × 299 / 1000 = 76, so white;
        /// yellow (255, 255, 0) gives 225, so black.
        /// </summary>
        public static Color TextColor(Color backgroundColor)
        {
            int average = (backgroundColor.R * 299 + backgroundColor.G * 587 + backgroundColor.B * 114) / 1000;
            return (average < 131.5 ? Color.White : Color.Black);
        }
        #endregion
        #region Debugging methods


        /// <summary>
        /// Writes the calling chain to the console, one indented line per frame in the form
        /// Type.Method at line of file. Frames come from the caller of DumpTrace unless a trace is
        /// passed in. A null nameSpace falls back to DumpNameSpace.
        /// </summary>
        public static void DumpTrace(string title, StackTrace stackTrace = null, string nameSpace = null)
        {
            Console.WriteLine(String.Format("Stack Trace: {0}", title));
            string line = String.Empty;

            // Skipping one frame leaves out DumpTrace itself. The true argument requests file and
            // line information, which is only filled in when debug symbols are available.
            if (stackTrace == null)
                stackTrace = new StackTrace(1, true);
            if (nameSpace == null)
                nameSpace = FNUtils.DumpNameSpace;

            StackFrame[] frames = stackTrace.GetFrames();
            for (int index = 0; index < frames.Length; index++)
            {
                MethodBase method = frames[index].GetMethod();
                string fullName = method.ReflectedType.FullName;
                // A frame is kept when its type's full name starts with IxlaRel.OpenGL.UI, or with
                // nameSpace when nameSpace is non-empty. The first frame that fails both tests
                // ends the loop, so only the unbroken run of matching frames at the top is
                // printed.
                if (!fullName.StartsWith("IxlaRel.OpenGL.UI") && (String.IsNullOrEmpty(nameSpace) || !fullName.StartsWith(nameSpace)))
                    break;

                // Lines are joined with newlines and written in a single Console call after the
                // loop.
                if (line.Length > 0)
                    line += "\n";
                line += String.Format("   {0}.{1} at {2} of {3}", method.ReflectedType.Name, method.Name, frames[index].GetFileLineNumber(), Path.GetFileName(frames[index].GetFileName()));
            }
            Console.WriteLine(line);
        }


        /// <summary>
        /// Writes one console line naming the first method reached after at least one FNControl
        /// frame, that is, the code that called into FNControl. It uses the same frame source and
        /// namespace filter as DumpTrace. Nothing is printed if no FNControl frame is found, or if
        /// the filter ends the walk first.
        /// </summary>
        public static void DumpShortTrace(string title, StackTrace stackTrace = null, string nameSpace = null)
        {
            if (stackTrace == null)
                stackTrace = new StackTrace(1, true);
            if (nameSpace == null)
                nameSpace = FNUtils.DumpNameSpace;

            bool foundControl = false;

            StackFrame[] frames = stackTrace.GetFrames();
            for (int index = 0; index < frames.Length; index++)
            {
                MethodBase method = frames[index].GetMethod();
                string fullName = method.ReflectedType.FullName;
                if (!fullName.StartsWith("IxlaRel.OpenGL.UI") && (String.IsNullOrEmpty(nameSpace) || !fullName.StartsWith(nameSpace)))
                    break;

                // The type is matched by its simple name. A run of FNControl frames keeps the flag
                // set; the first frame outside FNControl after that run is printed, and the loop
                // ends.
                if (method.ReflectedType.Name == "FNControl")
                {
                    foundControl = true;
                }
                else if (foundControl)
                {
                    Console.WriteLine("Stack Trace: {0} {1}.{2} at {3} of {4}", title, method.ReflectedType.Name, method.Name, frames[index].GetFileLineNumber(), Path.GetFileName(frames[index].GetFileName()));
                    break;
                }
            }
        }
        #endregion
        #region Button sizing methods


        /// <summary>
        /// Sizes a button to its title: the title width plus padding, plus the icon width and
        /// IconTitleSpacing when the icon sits left, right or right-justified beside the title.
        /// Other icon alignments add nothing. For example, title 120, padding 30, and an icon 24
        /// wide with spacing 8 give 182.
        /// </summary>
        public static void AdjustButtonWidth(FNButton button, int padding = 0, bool shrink = false)
        {
            // A padding of 0 or less means DefaultButtonPadding.
            if (padding <= 0)
                padding = DefaultButtonPadding;

            // Refresh runs before TitleLabel.Width is read, so the measurement reflects the
            // button's current state.
            button.Refresh(false);

            int width = button.TitleLabel.Width + padding;
            if (button.Icon != null)
            {
                if (button.IconAlignment == FNIconAlignment.Left || button.IconAlignment == FNIconAlignment.Right || button.IconAlignment == FNIconAlignment.RightJustified)
                    width += button.Icon.Width + button.IconTitleSpacing;
            }
            // The button only grows, unless shrink is true, in which case the computed width is
            // set even when it is smaller.
            if (width > button.Width || shrink)
                button.Width = width;
        }


        /// <summary>
        /// Gives every non-null button the same width. The first pass sizes each button to its
        /// title and records the widest. A maxWidth above 0 caps that value, and the second pass
        /// assigns it to all buttons, so the cap can leave a button narrower than its own title.
        /// Null entries are skipped.
        /// </summary>
        public static void AdjustButtonWidths(FNButton[] buttons, int maxWidth = 0, int padding = 0, bool shrink = false)
        {
            int width = 0;
            foreach (FNButton button in buttons)
            {
                if (button != null)
                {
                    AdjustButtonWidth(button, padding, shrink);
                    if (button.Width > width)
                        width = button.Width;
                }
            }
            // For example, widths 150, 182 and 90 with maxWidth 160 set all three buttons to 160.
            if (maxWidth > 0 && width > maxWidth)
                width = maxWidth;
            foreach (FNButton button in buttons)
            {
                if (button != null)
                    button.Width = width;
            }
        }


        /// <summary>
        /// List form: converts the list to an array and uses the default padding with shrink off.
        /// </summary>
        public static void AdjustButtonWidths(FNButtonList buttons, int maxWidth = 0)
        {
            AdjustButtonWidths(buttons.ToArray(), maxWidth);
        }
        #endregion
        #region Font methods


        /// <summary>
        /// Chooses a bold font, and possibly a two-line version of text, that fits inside size once
        /// padding is added to the measured text. If the one-line text needed shrinking, it splits
        /// the text into two lines and finds the largest size at which both lines fit. The two-line
        /// result wins when that size is at least the one-line size, and then text is rewritten
        /// with a newline through the ref parameter.
        /// </summary>
        public static FNFont GetTitleFont(FNCanvas canvas, ref string text, int fontSize, Size size, int padding)
        {
            //  Minimum step of 1 and minimum font size of 4
            float step = FNCanvas.Scale(1), minFontSize = FNCanvas.Scale(4);

            //  Test against available width and height, reduce font size by 1 until it fits
            SizeF textSize;
            float newFontSize = fontSize;
            FNFont font = canvas.GetFont(newFontSize, true, false, false, false);
            textSize = font.StringSize(text);
            // Width of the whole text at the starting size. It is kept for choosing the line break
            // even though textSize is reused below.
            float width = textSize.Width;
            // Height and width, each plus padding, must both fit. The loop also stops at the
            // scaled minimum size, whether or not the text fits there.
            while ((textSize.Height + padding > size.Height || textSize.Width + padding > size.Width) && newFontSize > minFontSize)
            {
                newFontSize -= step;

                font = canvas.GetFont(newFontSize, true, false, false, false);
                textSize = font.StringSize(text);
            }

            //  If font size has changed, look for best wrapping
            if (newFontSize != fontSize)
            {
                // The split is only attempted when one line had to shrink. Otherwise text is left
                // as it is and the font at the requested size is returned.
                string line1 = "", line2 = "";

                //  Split into words
                string[] words = text.Split();

                //  Try wrapping with different line breaks to see which looks best
                font = canvas.GetFont(fontSize, true, false, false, false);

                //  With more than one word, break the line at the word closest to half the width
                if (words.Length > 1)
                {
                    // Adds one word at a time to line1 at the starting font size and tracks how
                    // far its width is from half the full width. The best break is after the word
                    // with the smallest difference, and the loop stops once the difference starts
                    // rising. The last word is never tried, so line2 always gets at least one
                    // word. For example, with four words and a full width of 200, cumulative
                    // widths 60, 110 and 160 give differences 40, 10 and 60, so the break follows
                    // the second word.
                    int breakIndex = 0;
                    float smallestWidthDiff = width;
                    for (int index = 0; index < words.Length - 1; index++)
                    {
                        string newLine1 = line1;
                        if (line1.Length > 0)
                            newLine1 += " ";
                        newLine1 += words[index];

                        textSize = font.StringSize(newLine1);
                        float widthDiff = Math.Abs(textSize.Width - width / 2);

                        //  Since width difference is starting to go up again, we are past half way
                        if (widthDiff > smallestWidthDiff)
                            break;
                        if (widthDiff < smallestWidthDiff)
                        {
                            smallestWidthDiff = widthDiff;
                            breakIndex = index + 1;
                        }
                        line1 = newLine1;
                    }
                    // line2 is rebuilt from the chosen break index to the end, with single spaces
                    // between words.
                    line2 = words[breakIndex];
                    for (int index = breakIndex + 1; index < words.Length; index++)
                        line2 += " " + words[index];
                }

                //  No spaces between words, just split in half
                else
                {
                    // A single word is cut at its middle character; with an odd length, line2 gets
                    // the extra character. For example, "ABCDEFG" becomes "ABC" and "DEFG".
                    line1 = text.Substring(0, text.Length / 2);
                    line2 = text.Substring(line1.Length);
                }

                //  Measure with two lines
                SizeF size1 = font.StringSize(line1);
                SizeF size2 = font.StringSize(line2);
                // Two-line size: the wider line's width by the sum of both line heights.
                textSize = new SizeF(Math.Max(size1.Width, size2.Width), size1.Height + size2.Height);

                //  Test new font size until it fits
                float newFontSize2 = fontSize;
                // Shrinks the two-line font step by step from the requested size until it fits. It
                // can go one step below the one-line size, and reaching that point means two lines
                // fit no better.
                while ((textSize.Height + padding > size.Height || textSize.Width + padding > size.Width) && newFontSize2 >= newFontSize)
                {
                    newFontSize2 -= step;

                    font = canvas.GetFont(newFontSize2, true, false, false, false);
                    size1 = font.StringSize(line1);
                    size2 = font.StringSize(line2);
                    textSize = new SizeF(Math.Max(size1.Width, size2.Width), size1.Height + size2.Height);
                }

                //  The two line title does not fit any better, just use one-line
                if (newFontSize > newFontSize2)
                {
                    // The one-line font is rebuilt at newFontSize, and text keeps its single line.
                    font = canvas.GetFont(newFontSize, true, false, false, false);
                }

                //  Two-line title fits better
                else
                {
                    // Two lines fit at a size equal to or above the one-line size, and the last
                    // two-line font measured is returned. For example, with a requested 20, one
                    // line fits at 14 and two lines at 17, so text gets a newline and the size-17
                    // font is returned.
                    text = line1 + "\n" + line2;
                }
            }

            return font;
        }
        #endregion
        #region Other methods


        /// <summary>
        /// Fills len bytes at mem with zero through FNWin32Api.FillMemory. len is cast to uint, so
        /// it must not be negative.
        /// </summary>
        public static void ZeroMemory(IntPtr mem, int len)
        {
            FNWin32Api.FillMemory(mem, (uint)len, 0);
        }


        /// <summary>
        /// Random opaque colour. Random.Next excludes its upper bound, so each channel falls
        /// between 0 and 254.
        /// </summary>
        public static Color GetRandomColor()
        {
            return Color.FromArgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
        }


        /// <summary>
        /// Same ranges, but alpha is fixed at 100 out of 255, so the colour is partly transparent.
        /// </summary>
        public static Color GetRandomTransparentColor()
        {
            return Color.FromArgb(100, rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255));
        }


        /// <summary>
        /// Uses the same weighted luma as TextColor, but as a float with a threshold of 128, so the
        /// two can disagree near the middle: a grey of 130 gives black here and white from
        /// TextColor.
        /// </summary>
        public static Color GetContrastingTextColor(Color background)
        {
            Color textColor = Color.Black;
            float average = (float)(background.R * 299 + background.G * 587 + background.B * 114) / 1000;
            textColor = (average < 128 ? Color.White : Color.Black);
            return textColor;
        }
        #endregion
    }
}
