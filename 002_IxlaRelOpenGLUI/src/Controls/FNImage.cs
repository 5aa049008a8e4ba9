/*
 * Shows a bitmap, or raw pixel data, through a texture. It uses one of three layouts: a nine-slice
 * layout when the insets are full, a tiled layout, or one rectangle at the image's own size,
 * either centred or at the top-left. Setting Image loads the texture, sizes it to the bitmap and
 * uploads the pixels. Any change that affects the layout calls SetNeedsRefresh, and Refresh then
 * rebuilds the rectangle arrays that DrawUnder draws. Fill and Fit choose a zoom, and Snapshot
 * reads the texture back into a new bitmap.
 */
using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNImage : FNControl
    {
        /// <summary>
        /// Above this many rectangles, Refresh asserts in debug builds that an FNBitmap is set.
        /// </summary>
        private const int				NUM_RECTS_ASSERT = 200;		// assert if arrays number of rectangles exceeds this

        protected static int			maxTextureSize;
        protected static bool			gotMaxTextureSize;

        /// <summary>
        /// Goes up once per construction and down once in Dispose; GetInfo reports it.
        /// </summary>
        protected static int			numImages;
        protected static int			numTextures;
        protected static int			allocTextures;

        protected FNBitmap				image = null;
        protected FNTexture				texture = null;
        protected bool					reloadImageData = false;
        protected int					numTextureBytes;
        /// <summary>
        /// Pixel size of the texture contents, which can differ from the control's Size.
        /// </summary>
        protected Size					imageSize = Size.Empty;
        protected FNRectangleInsets		insets = FNRectangleInsets.Empty;
        protected bool					tile = false;
        /// <summary>
        /// Set by Fill or Fit, and reset to None whenever Zoom is assigned directly.
        /// </summary>
        protected FNZoomType			zoomType = FNZoomType.None;
        protected bool					zeroMemory = false;
        /// <summary>
        /// Textured rectangles, drawn with the image shader after the solid ones in middleArrays.
        /// </summary>
        protected FNArrays				arrays = FNArrays.Create(FNShader.ImageShader, PrimitiveType.Triangles, 64);
        protected FNArrays				middleArrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
        /// <summary>
        /// Solid fill used for the middle when the image's interior is a single pixel.
        /// </summary>
        protected Color					middleColor = Color.Transparent;
        protected bool					alphaEnabled = true;
        protected bool					centerImage = true;

        public FNImage(FNCanvas canvas, string name) : base(canvas, name)
        {
            TouchEnabled = false;
            numImages++;
            CleanupAutomationObjects();
            // An automation provider is created only when the canvas has automation enabled.
            if (Canvas.AutomationEnabled)
                automationProvider = new FNImageAutoProv(this);
        }

        /// <summary>
        /// The frame takes the bitmap's size before Image is assigned, so the Image setter won't
        /// resize it.
        /// </summary>
        public FNImage(FNCanvas canvas, string name, FNBitmap image, bool resizable = false) : this(canvas, name)
        {
            imageSize = new Size(image.Width, image.Height);
            if (resizable)
                insets = new FNRectangleInsets(imageSize);
            frame.Size = imageSize;
            Image = image;
        }

        public FNImage(FNCanvas canvas, string name, FNBitmap image) : this(canvas, name, image, false)
        {
        }

        #region Dispose

        /// <summary>
        /// GL resources are released only on an explicit dispose. numImages drops only while arrays
        /// is still set, and arrays is then nulled, so disposing twice doesn't count twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                arrays?.Dispose();
                middleArrays?.Dispose();
                if (texture != null)
                    FNTexture.Unload(texture);
            }
            if (arrays != null)
                numImages--;
            image = null;
            arrays = middleArrays = null;
            texture = null;
            base.Dispose(disposing);
        }

        #endregion

        public override void Refresh(bool force = false)
        {
            if (needsRefresh | force)
            {
                // Cleared on every rebuild, so the solid middle exists only while the one-pixel
                // case applies.
                middleArrays.Clear();
                if (FNTexture.IsValid(texture) && !imageSize.IsEmpty)
                {
                    // Nine-slice layout: the corners keep their size, the edges repeat along their
                    // length, and the middle repeats in both directions. The column count is
                    // rounded up, so with a Width of 100, insets of 10 and 10, and an image 30
                    // wide, w is 80, imgSourceW is 10 and numW is 8. A w of 85 would give 9.
                    if (insets.IsFull)
                    {
                        int w = Width - insets.Left - insets.Right;
                        int h = Height - insets.Top - insets.Bottom;
                        int imgSourceW = imageSize.Width - insets.Left - insets.Right;
                        int imgSourceH = imageSize.Height - insets.Top - insets.Bottom;

                        int numW = w / imgSourceW;
                        if (w % imgSourceW != 0)
                            numW++;
                        // w goes negative when the control is narrower than its left and right
                        // insets together.
                        if (numW < 0)
                            numW = 0;
                        int numH = h / imgSourceH;
                        if (h % imgSourceH != 0)
                            numH++;
                        if (numH < 0)
                            numH = 0;

                        // Four corners, two edge rectangles per column and per row (only two when
                        // the source strip is one pixel and can be stretched), and one rectangle
                        // per middle tile. For an 8 by 3 grid of 10x10 tiles that is 4+16+6+24=50.
                        int numRects = 4;
                        if (numW > 0)
                            numRects += (imgSourceW == 1) ? 2 : (numW * 2);
                        if (numH > 0)
                            numRects += (imgSourceH == 1) ? 2 : (numH * 2);
                        bool oneToOne = imgSourceW == 1 && imgSourceH == 1;
                        if (!oneToOne)
                            numRects += numW * numH;
                        if (numRects > NUM_RECTS_ASSERT)
                            System.Diagnostics.Debug.Assert(image != null);

                        arrays.AllocRects(numRects);

                        // Top and bottom edges. The bottom strip starts at Height minus the bottom
                        // inset, and its texture coordinates run from the image's bottom inset to
                        // 1.
                        int x = insets.Left;
                        int y = Height - insets.Bottom;
                        var tcTopLeft = new PointF((float)insets.Left / imageSize.Width, 0);
                        var tcBottomRight = new PointF((float)(insets.Left + imgSourceW) / imageSize.Width, (float)insets.Top / imageSize.Height);
                        var tcTopLeft2 = new PointF(tcTopLeft.X, (float)(imageSize.Height - insets.Bottom) / imageSize.Height);
                        var tcBottomRight2 = new PointF(tcBottomRight.X, 1);
                        // A source wider than one pixel is repeated column by column; a one-pixel
                        // source becomes a single rectangle stretched across the interior width.
                        if (imgSourceW != 1)
                        {
                            for (int iX = 0; iX < numW; iX++)
                            {
                                int x2 = x + imgSourceW;
                                arrays.AddRect(x, 0, x2, insets.Top, tcTopLeft.X, tcTopLeft.Y, tcBottomRight.X, tcBottomRight.Y);
                                arrays.AddRect(x, y, x2, Height, tcTopLeft2.X, tcTopLeft2.Y, tcBottomRight2.X, tcBottomRight2.Y);
                                x = x2;
                            }
                        }
                        else if (numW > 0)
                        {
                            int x2 = x + imgSourceW * numW;
                            arrays.AddRect(x, 0, x2, insets.Top, tcTopLeft.X, tcTopLeft.Y, tcBottomRight.X, tcBottomRight.Y);
                            arrays.AddRect(x, y, x2, Height, tcTopLeft2.X, tcTopLeft2.Y, tcBottomRight2.X, tcBottomRight2.Y);
                        }

                        // Left and right edges, the same way down the interior height.
                        x = Width - insets.Right;
                        y = insets.Top;
                        tcTopLeft = new PointF(0, (float)insets.Top / imageSize.Height);
                        tcBottomRight = new PointF((float)insets.Left / imageSize.Width, (float)(insets.Top + imgSourceH) / imageSize.Height);
                        tcTopLeft2 = new PointF((float)(imageSize.Width - insets.Right) / imageSize.Width, tcTopLeft.Y);
                        tcBottomRight2 = new PointF(1, tcBottomRight.Y);
                        if (imgSourceH != 1)
                        {
                            for (int iY = 0; iY < numH; iY++)
                            {
                                int y2 = y + imgSourceH;
                                arrays.AddRect(0, y, insets.Left, y2, tcTopLeft.X, tcTopLeft.Y, tcBottomRight.X, tcBottomRight.Y);
                                arrays.AddRect(x, y, Width, y2, tcTopLeft2.X, tcTopLeft2.Y, tcBottomRight2.X, tcBottomRight2.Y);
                                y = y2;
                            }
                        }
                        else if (numH > 0)
                        {
                            int y2 = y + imgSourceH * numH;
                            arrays.AddRect(0, y, insets.Left, y2, tcTopLeft.X, tcTopLeft.Y, tcBottomRight.X, tcBottomRight.Y);
                            arrays.AddRect(x, y, Width, y2, tcTopLeft2.X, tcTopLeft2.Y, tcBottomRight2.X, tcBottomRight2.Y);
                        }

                        tcTopLeft = new PointF((float)insets.Left / imageSize.Width, (float)insets.Top / imageSize.Height);
                        tcBottomRight = new PointF((float)(imageSize.Width - insets.Right) / imageSize.Width, (float)(imageSize.Height - insets.Bottom) / imageSize.Height);
                        var bottomRight = new Point(Width - insets.Right, Height - insets.Bottom);
                        // The single-pixel interior is drawn as one rectangle of solid middleColor
                        // in middleArrays instead of textured tiles.
                        if (oneToOne)
                        {
                            middleArrays.AllocRects(1, false, true);
                            middleArrays.AddRect(insets.Left, insets.Top, bottomRight.X, bottomRight.Y, middleColor);
                        }
                        else
                        {
                            // Row by row, each tile shows the whole interior of the image.
                            y = insets.Top;
                            for (int iY = 0; iY < numH; iY++)
                            {
                                x = insets.Left;
                                int y2 = y + imgSourceH;
                                for (int iX = 0; iX < numW; iX++)
                                {
                                    int x2 = x + imgSourceW;
                                    arrays.AddRect(x, y, x2, y2, tcTopLeft.X, tcTopLeft.Y, tcBottomRight.X, tcBottomRight.Y);
                                    x = x2;
                                }
                                y = y2;
                            }
                        }
                        // Corners come last, each mapping the matching image corner at 1:1 size.
                        arrays.AddRect(0, 0, insets.Left, insets.Top, 0, 0, tcTopLeft.X, tcTopLeft.Y);
                        arrays.AddRect(bottomRight.X, 0, Width, insets.Top, tcBottomRight.X, 0, 1, tcTopLeft.Y);
                        arrays.AddRect(bottomRight.X, bottomRight.Y, Width, Height, tcBottomRight.X, tcBottomRight.Y, 1, 1);
                        arrays.AddRect(0, bottomRight.Y, insets.Left, Height, 0, tcBottomRight.Y, tcTopLeft.X, 1);
                    }
                    else if (tile)
                    {
                        // Rounded-up counts: a Width of 100 with an image 30 wide gives 4 columns,
                        // and the last column reaches 120, past the control's edge.
                        int numH = Height / imageSize.Height;
                        if (Height % imageSize.Height != 0)
                            numH++;
                        int numW = Width / imageSize.Width;
                        if (Width % imageSize.Width != 0)
                            numW++;
                        arrays.AllocRects(numH * numW);

                        int h = 0;
                        for (int iH = 0; iH < numH; iH++)
                        {
                            int h2 = h + imageSize.Height;
                            int w = 0;
                            for (int iW = 0; iW < numW; iW++)
                            {
                                int w2 = w + imageSize.Width;
                                arrays.AddRect(w, h, w2, h2, 0, 0, 1, 1);
                                w = w2;
                            }
                            h = h2;
                        }
                    }
                    else
                    {
                        arrays.AllocRects(1);
                        // With a Width of 100 and an image 60 wide, the image starts at X 20. An
                        // image larger than the control gets a negative offset.
                        Point topLeft = centerImage ? new Point((Width-imageSize.Width)/2, (Height-imageSize.Height)/2) : Point.Empty;
                        Point bottomRight = new Point(topLeft.X+imageSize.Width, topLeft.Y+imageSize.Height);
                        arrays.AddRect(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y, 0, 0, 1, 1);
                    }
                }
                else
                    arrays.Clear();
                base.Refresh(force);
            }
        }

        /// <summary>
        /// After a context change, clearing the field first lets the Image setter see a new value
        /// and load the texture again. With no bitmap, reassigning ImageSize only reallocates the
        /// texture; pixels supplied through ImageData are not uploaded again here.
        /// </summary>
        protected override void Recontext()
        {
            if (texture != null)
            {
                if (image != null)
                {
                    var tmpImage = image;
                    image = null;
                    Image = tmpImage;
                }
                else if (!ImageSize.IsEmpty)
                    ImageSize = imageSize;
            }
            base.Recontext();
        }

        public int TextureId
        {
            get
            {
                // Returns 0 when no texture is loaded, the GL name that unbinds.
                if (texture == null)
                    return 0;
                return (int)texture.Id;
            }
        }

        /// <summary>
        /// A non-empty size needs a texture already set, since texture is used directly. The
        /// texture is freed if its size differs, then allocated at 4 bytes per pixel, zeroed when
        /// ZeroMemory is set. An empty size unloads the texture.
        /// </summary>
        public virtual Size ImageSize
        {
            get { return imageSize; }
            set
            {
                imageSize = value;
                if (!imageSize.IsEmpty)
                {
                    if (!imageSize.Equals(texture.Size))
                        texture.Free();
                    if (!texture.Allocated)
                        texture.Allocate(imageSize, 4, zeroMemory);
                }
                else if (texture != null)
                {
                    FNTexture.Unload(texture);
                    texture = null;
                }
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Write-only. The pointer must hold imageSize pixels in the texture's format. A zero
        /// pointer or an invalid texture is ignored, and an upload marks the canvas dirty so it
        /// repaints.
        /// </summary>
        public virtual IntPtr ImageData
        {
            set
            {
                if (value != IntPtr.Zero && FNTexture.IsValid(texture))
                {
                    texture.LoadData(value, imageSize, reloadImageData);
                    canvas.IsDirty = true;
                }
            }
        }

        public virtual FNBitmap Image
        {
            get { return image; }
            set
            {
                // Assigning the same bitmap does nothing, not even a refresh.
                if (image != value)
                {
                    image = value;
                    if (image != null)
                    {
                        var data = IntPtr.Zero;
                        // Loads by the bitmap's Name and keeps the current texture when Load
                        // returns that same object; otherwise the old one is unloaded.
                        var tmpTexture = FNTexture.Load(canvas, image.Name);
                        if (texture == null || (object)tmpTexture != (object)texture)
                        {
                            FNTexture.Unload(texture);
                            texture = tmpTexture;
                        }
                        ImageSize = new Size(image.Width, image.Height);
                        // The frame takes the image size only for a non-nine-slice image whose
                        // control has a zero width or height.
                        if (!insets.IsFull)
                        {
                            if (Width == 0 || Height == 0)
                                frame.Size = imageSize;
                        }
                        if (FNTexture.IsValid(texture))
                        {
                            try
                            {
                                // The pixels stay locked for the colour lookup and the upload. Any
                                // exception is logged, and the finally unlocks only if the lock
                                // returned a pointer.
                                data = image.LockPixels();
                                if (insets.IsFull && imageSize.Width - insets.Width == 1 && imageSize.Height - insets.Height == 1)
                                    middleColor = image.FindMiddleColor(insets, data);
                                if (data != IntPtr.Zero)
                                    ImageData = data;
                            }
                            catch (Exception exc)
                            {
                                FNLogger.Error("Image: {0}", exc.ToString());
                            }
                            finally
                            {
                                if (data != IntPtr.Zero)
                                {
                                    image.UnlockPixels();
                                    data = IntPtr.Zero;
                                }
                            }
                        }
                    }
                    else
                        ImageSize = Size.Empty;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Copies the texture into a new bitmap by attaching it to a temporary framebuffer and
        /// reading its pixels. A pack alignment of 1 keeps the rows unpadded. The framebuffer is
        /// detached, unbound and deleted afterwards. An error is logged and the bitmap is still
        /// returned, possibly unfilled.
        /// </summary>
        public virtual FNBitmap Snapshot
        {
            get
            {
                FNBitmap bitmap = null;
                var data = IntPtr.Zero;
                try
                {
                    bitmap = new FNBitmap(imageSize);
                    data = bitmap.LockPixels();

                    int fboId;
                    GL.GenFramebuffers(1, out fboId);
                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, fboId);
                    GL.BindTexture(TextureTarget.Texture2D, TextureId);
                    GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, TextureId, 0);
                    GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
                    GL.ReadPixels(0, 0, imageSize.Width, imageSize.Height, texture.PixelFormat, PixelType.UnsignedByte, data);
                    var status = GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
                    GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, 0, 0);
                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                    GL.DeleteFramebuffers(1, ref fboId);
                }
                catch (Exception exc)
                {
                    FNLogger.Error("Snapshot: {0}", exc.ToString());
                }
                finally
                {
                    if (bitmap != null && data != IntPtr.Zero)
                        bitmap.UnlockPixels();
                }
                return bitmap;
            }
        }

        /// <summary>
        /// False turns blending off only while this image's textured rectangles draw.
        /// </summary>
        public bool AlphaEnabled
        {
            get { return alphaEnabled; }
            set
            {
                if (value != alphaEnabled)
                {
                    alphaEnabled = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Takes effect at the next texture allocation.
        /// </summary>
        public bool ZeroMemory
        {
            get { return zeroMemory; }
            set
            {
                zeroMemory = value;
            }
        }

        public bool ReloadImageData
        {
            get { return reloadImageData; }
            set
            {
                reloadImageData = value;
            }
        }

        /// <summary>
        /// Matters only in the single-rectangle layout.
        /// </summary>
        public bool CenterImage
        {
            get { return centerImage; }
            set
            {
                centerImage = value;
                SetNeedsRefresh();
            }
        }

        public FNRectangleInsets Insets
        {
            get { return insets; }
            set
            {
                if (value != insets)
                {
                    insets = value;
                    // A one-pixel interior needs its solid colour read from the bitmap again;
                    // failures are ignored.
                    if (image != null && image.Bitmap != null && insets.IsFull && imageSize.Width-insets.Width == 1 && imageSize.Height-insets.Height == 1)
                    {
                        try
                        {
                            middleColor = image.FindMiddleColor(insets);
                        }
                        catch { }
                    }
                    SetNeedsRefresh();
                }
            }
        }

        public bool Tile
        {
            get { return tile; }
            set
            {
                if (value != tile)
                {
                    tile = value;
                    SetNeedsRefresh();
                }
            }
        }

        public override float Zoom
        {
            get { return base.Zoom; }
            set
            {
                // A direct zoom is no longer a Fill or Fit, so the zoom type goes back to None.
                base.Zoom = value;
                zoomType = FNZoomType.None;
            }
        }

        public virtual FNZoomType ZoomType
        {
            get { return zoomType; }
        }

        /// <summary>
        /// Uses the larger ratio, so the image covers the control: a 200x100 control and a 100x100
        /// image give a Zoom of 2. Only plain images are zoomed, and the current Zoom is returned
        /// either way.
        /// </summary>
        public virtual float Fill()
        {
            if (!insets.IsFull && !tile && imageSize.Width != 0 && imageSize.Height != 0)
            {
                var zoomW = (float)Width / imageSize.Width;
                var zoomH = (float)Height / imageSize.Height;
                Zoom = Math.Max(zoomW, zoomH);
                Pan = Size.Empty;
                // Set after Zoom, because the Zoom setter resets it.
                zoomType = FNZoomType.Fill;
            }
            return Zoom;
        }

        /// <summary>
        /// Uses the smaller ratio, so the whole image shows: the same example gives a Zoom of 1.
        /// Below MinZoom the zoom is kept, but the pan still resets and the type still becomes Fit.
        /// Without an image size the Zoom is 1.
        /// </summary>
        public virtual float Fit()
        {
            if (!insets.IsFull && !tile)
            {
                if (imageSize.Width != 0 && imageSize.Height != 0)
                {
                    var zoomW = (float)Width / imageSize.Width;
                    var zoomH = (float)Height / imageSize.Height;
                    if (Math.Min(zoomW, zoomH) >= MinZoom)
                        Zoom = Math.Min(zoomW, zoomH);
                }
                else
                    Zoom = 1;
                Pan = Size.Empty;
                zoomType = FNZoomType.Fit;
            }
            return Zoom;
        }

        public virtual void Clear()
        {
            if (FNTexture.IsValid(texture))
            {
                int fboId;
                GL.GenFramebuffers(1, out fboId);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, fboId);
                GL.BindTexture(TextureTarget.Texture2D, TextureId);
                GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, TextureId, 0);
                GL.Clear(ClearBufferMask.ColorBufferBit);
                GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, 0, 0);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                GL.DeleteFramebuffers(1, ref fboId);
                GL.BindTexture(TextureTarget.Texture2D, 0);
            }
        }

        public override bool CanZoom
        {
            // Zooming and panning need an image with a width and a height.
            get { return imageSize.Width != 0 && imageSize.Height != 0 && base.CanZoom; }
        }

        public override bool CanPan
        {
            get { return imageSize.Width != 0 && imageSize.Height != 0 && base.CanPan; }
        }

        /// <summary>
        /// Half of the zoomed image's overflow per axis, never below zero: with a Width of 200, a
        /// Zoom of 2 and an image 150 wide, (150-100)/2 gives 25.
        /// </summary>
        public override Size MaxPan
        {
            get { return new Size((int)Math.Max(Math.Round(-(Width / Zoom - imageSize.Width) / 2), 0), (int)Math.Max(Math.Round(-(Height / Zoom - imageSize.Height) / 2), 0)); }
        }

        /// <summary>
        /// The base draws first, then the solid middle, then the textured rectangles with the
        /// texture bound. Blending is restored and the texture unbound afterwards.
        /// </summary>
        public override void DrawUnder(FNDrawState drawState)
        {
            base.DrawUnder(drawState);
            if (FNTexture.IsValid(texture) && Visible && !imageSize.IsEmpty)
            {
                middleArrays.Draw(canvas.ModelViewMatrix);
                GL.BindTexture(TextureTarget.Texture2D, TextureId);
                if (!alphaEnabled)
                    GL.Disable(EnableCap.Blend);
                arrays.Draw(canvas.ModelViewMatrix);
                if (!alphaEnabled)
                    GL.Enable(EnableCap.Blend);
                GL.BindTexture(TextureTarget.Texture2D, 0);
            }
        }

        /// <summary>
        /// Canvas rectangle of the zoomed image centred in the control: a 200x100 control at the
        /// origin with a 100x50 image at a zoom of 1.5 gives 150x75 at (25,12).
        /// </summary>
        public Rectangle ZoomedClippingRectangle
        {
            get
            {
                var location = canvas.CanvasLocation(this);
                var size = new Size((int)(imageSize.Width * zoom), (int)(imageSize.Height * zoom));
                var centeredLocation = new Point(location.X + (Width - size.Width) / 2, location.Y + (Height - size.Height) / 2);
                return new Rectangle(centeredLocation, size);
            }
        }

        public static void GetInfo(out int numImages)
        {
            numImages = FNImage.numImages;
        }
    }
}
