using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Image control that can animate through a series of images.
    /// </summary>
    public class FNAnimatedImage : FNImage
    {
        protected FNAnimatedImageFrameList frames;
        protected Boolean reverse;

        protected Int32 animationIndex;
        protected FNTimer animationTimer;

        /// <summary>
        /// Initializes a new instance of the FNAnimatedImage class.
        /// </summary>
        /// <param name="canvas">Canvas to add control to.</param>
        /// <param name="name">Name of control.</param>
        /// <param name="images">Images to show in the animation.</param>
        /// <param name="duration">Duration that each image is shown.</param>
        /// <param name="reverse">Whether the animation plays images forward and then in reverse, as opposed to just forward.</param>
        public FNAnimatedImage(FNCanvas canvas, string name, FNBitmap[] images, float[] durations, Boolean reverse = false) : base(canvas, name)
        {
            this.reverse = reverse;
            frames = new FNAnimatedImageFrameList();

            if (images != null)
            {
                Single duration = .1f;
                for (int i = 0; i < images.Length; i++)
                {
                    if (durations != null && i < durations.Length) duration = durations[i];
                    FNAnimatedImageFrame frame = new FNAnimatedImageFrame(images[i], duration);
                    frames.Add(frame);
                }

                // start with first image
                if (frames.Count > 0) Image = frames[0].Image;
            }
            animationTimer = new FNTimer(1.0, HandleAnimationTimerTick, false);
        }
        public FNAnimatedImage(FNCanvas canvas, string name, FNBitmap[] images, float duration, Boolean reverse = false) :this(canvas, name, images, new float[] { duration}, reverse) { }


        /// <summary>
        /// Frames in the animation.
        /// </summary>
        public FNAnimatedImageFrameList Frames
        {
            get { return frames; }
        }

        private void HandleAnimationTimerTick(object sender, EventArgs e)
        {
            if (frames.Count > 1)
            {
                animationIndex = (animationIndex + 1) % (reverse ? 2 * frames.Count - 2 : frames.Count);
                int frameIndex = animationIndex < frames.Count ? animationIndex : 2 * frames.Count - 2 - animationIndex;

                Image = frames[frameIndex].Image;

                animationTimer.Interval = frames[frameIndex].Duration;
                animationTimer.Start();
            }
            else Stop();
        }

        /// <summary>
        /// Start the animation.
        /// </summary>
        public void Start()
        {
            if (frames.Count > 1 && !animationTimer.Enabled)
            {
                animationIndex = 0;
                Image = frames[animationIndex].Image;
                animationTimer.Interval = frames[animationIndex].Duration;
                animationTimer.Start();
            }
        }

        /// <summary>
        /// Stop the animation
        /// </summary>
        public void Stop()
        {
            if (animationTimer.Enabled)
            {
                animationTimer.Stop();
            }
        }

        protected override void Dispose(bool disposing)
        {
            Stop();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates an animated image from an image containing multiple frames of an animation.
        /// </summary>
        /// <param name="canvas">Canvas to add control to.</param>
        /// <param name="gif">Bitmap of an animated image.</param>
        /// <returns>Animated image, or null if the image has no frames.</returns>
        public static FNAnimatedImage FromGif(FNCanvas canvas, FNBitmap gif)
        {
            FNAnimatedImage anim = null;
            Bitmap bitmap = gif.Bitmap;
            FrameDimension dimension = new FrameDimension(bitmap.FrameDimensionsList[0]);
            int count = bitmap.GetFrameCount(dimension);
            if (count > 0)
            {
                // get images from frames 
                FNBitmap[] images = new FNBitmap[count];
                float[] durations = new float[count];
                byte[] times = bitmap.PropertyIdList.Contains(0x5100) ? bitmap.GetPropertyItem(0x5100).Value : new byte[0];
                for (int index = 0; index < count; index++)
                {
                    bitmap.SelectActiveFrame(dimension, index);
                    images[index] = new FNBitmap(bitmap);

                    // get delay for frame
                    try
                    {
                        durations[index] = (BitConverter.ToInt32(times, index * 4) / 100.0f);
                    }
                    catch
                    {
                        durations[index] = 0.1f;
                    }
                }

                // create new animated image
                anim = new FNAnimatedImage(canvas, "animatedImage", images, durations);
            }
            return anim;
        }
    }
}
