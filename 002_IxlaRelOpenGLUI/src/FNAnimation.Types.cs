using System;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Whenever we redraw the animating item, this method is called.
	/// </summary>
	/// <param name="animation">FNAnimation object calling this delegate.</param>
	/// <param name="percent">Percentage (0 to 1) through the total duration.</param>
	public delegate void FNAnimationAnimate(FNAnimation animation, float percent);

	/// <summary>
	/// If there's something to be done before or after the deferral object
	/// begins animating, this method is called.
	/// </summary>
	/// <param name="animation">FNAnimation object calling this delegate.</param>
	public delegate void FNAnimationBeginEnd(FNAnimation animation);

	/// <summary>
	/// Flags associated with animations.
	/// </summary>
	public enum FNAnimationFlags
	{
		/// <summary>
		/// No flags set.
		/// </summary>
		None = 0,

		/// <summary>
		/// The animation object present at the bottom of the associated stack
		/// control will be the result of the animation having completed.
		/// </summary>
		Show = 0x0001,

		/// <summary>
		/// The animation object should be removed from the end of the associated
		/// stack control once the animation has completed.
		/// </summary>
		Hide = 0x0002,
	}
}
