using System.Collections.Generic;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Animated image frame
    /// </summary>
    public class FNAnimatedImageFrame
    {
        public FNBitmap Image;
        public float Duration;

        public FNAnimatedImageFrame(FNBitmap image, float duration)
        {
            Image = image;
            Duration = duration;
        }
    }

    /// <summary>
    /// List of frames in an animated image.
    /// </summary>
    public class FNAnimatedImageFrameList : List<FNAnimatedImageFrame>
    {
    }
}
