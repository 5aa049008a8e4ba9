using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
#if __ANDROID__
using Point = System.Drawing.Point;
#else
using Matrix = OpenTK.Matrix4;
#endif

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Popup arrows give a pointed edge to popups.
	/// </summary>
	public class FNPopupArrow : FNControl
	{
		#region Properties

		public static Size DefaultArrowSize = new Size(FNCanvas.Scale(34), FNCanvas.Scale(20));
		public static Color DefaultArrowColor = Color.FromArgb(93, 93, 93);
		#endregion

		#region Protected variables

		protected FNArrays arrays;
		protected FNPopupArrowType arrowType;
		protected int target;
		#endregion

		#region Life cycle

		public FNPopupArrow(FNCanvas canvas, string name = null) : base(canvas, name)
		{
		}

		public FNPopupArrowType Type
		{
			get { return arrowType; }
			set
			{
				// clean up previous arrays
				if (arrays != null) {
					arrays.Dispose();
					arrays = null;
				}

				arrowType = value;

				// create arrays for arrow
				if (arrowType != FNPopupArrowType.None) {
					arrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
					arrays.Alloc(3, 0, 3, 0);
					int x = DefaultArrowSize.Width / 2, y = DefaultArrowSize.Height + 5;
					switch (arrowType) {
						case FNPopupArrowType.Left: {
							arrays.AddVertex(0, x);
							arrays.AddVertex(y, 0);
							arrays.AddVertex(y, DefaultArrowSize.Width);
							Size = new Size(y, DefaultArrowSize.Width);
							break;
						}
						case FNPopupArrowType.Right: {
							arrays.AddVertex(y, x);
							arrays.AddVertex(0, 0);
							arrays.AddVertex(0, DefaultArrowSize.Width);
							Size = new Size(y, DefaultArrowSize.Width);
							break;
						}
						case FNPopupArrowType.Top: {
							arrays.AddVertex(x, 0);
							arrays.AddVertex(0, y);
							arrays.AddVertex(DefaultArrowSize.Width, y);
							Size = new Size(DefaultArrowSize.Width, y);
							break;
						}
						case FNPopupArrowType.Bottom: {
							arrays.AddVertex(x, y);
							arrays.AddVertex(0, 0);
							arrays.AddVertex(DefaultArrowSize.Width, 0);
							Size = new Size(DefaultArrowSize.Width, y);
							break;
						}
					}
					arrays.AddColor(DefaultArrowColor);
					arrays.AddColor(DefaultArrowColor);
					arrays.AddColor(DefaultArrowColor);
				}
				SetNeedsRefresh();
			}
		}

		public int Target
		{
			get { return target; }
			set { target = value; }
		}
		#endregion

		#region Draw

		public override void DrawUnder(FNDrawState drawState)
		{
			base.DrawUnder(drawState);

			// draw the arrow
			if (arrays != null)
				arrays.Draw(canvas.ModelViewMatrix);
		}
		#endregion
	}
}
