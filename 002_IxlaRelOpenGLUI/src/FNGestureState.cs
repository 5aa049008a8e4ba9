using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Gesture state.
	/// </summary>
	public enum FNGestureState
	{
		/// <summary>
		/// The gesture has just started.
		/// </summary>
		Started,

		/// <summary>
		/// The gesture is currently moving.
		/// </summary>
		Moved,

		/// <summary>
		/// The gesture is done, but it was a fling. It is up to the subscriber to continue performing the
		/// transformation based on whatever might have been initiated by the gesture recognizer at the start.
		/// It may continue firing these for some time.
		/// </summary>
		Flung,

		/// <summary>
		/// The gesture is done and that's it for good.
		/// </summary>
		Ended
	}
}
