//	==================
//	OpenGL Border Class
//	==================
//
//	This class implements a colored border around an OpenGL control.

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using IxlaRel.OpenGL.UI.Controls;


namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNBorder Class - Implements an OpenGL border.
	//	====================
	
	public class FNBorder : IDisposable
	{
		//	Public instance properties
		
		public int Width => leftWidth;
		
		/// <summary>
		/// The setters only raise the refresh flag, and the four rectangles are rebuilt on the next
		/// Draw; the Width property above reports only the left side.
		/// </summary>
		public int LeftWidth
		{
			get { return leftWidth; }
			set { leftWidth = value; SetNeedsRefresh(); }
		}
		
		public int TopWidth
		{
			get { return topWidth; }
			set { topWidth = value; SetNeedsRefresh(); }
		}
		
		public int RightWidth
		{
			get { return rightWidth; }
			set { rightWidth = value; SetNeedsRefresh(); }
		}
		
		public int BottomWidth
		{
			get { return bottomWidth; }
			set { bottomWidth = value; SetNeedsRefresh(); }
		}
		
		public Color Color
		{
			get { return color; }
			set
			{
				if (color != value)
				{
					color = value;
					SetNeedsRefresh();
				}
			}
		}
		
		//	Instance variables
		
		protected FNControl control;
		protected Color color;
		/// <summary>
		/// Thickness of each side in pixels, measured inward from the control's edges.
		/// </summary>
		protected int leftWidth, topWidth, rightWidth, bottomWidth;
		
		/// <summary>
		/// One colour-shaded triangle batch that holds all four side rectangles, reused on every
		/// rebuild.
		/// </summary>
		protected FNArrays rectArrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
		
		/// <summary>
		/// Starts true so that the first Draw builds the geometry.
		/// </summary>
		protected bool needsRefresh = true;
		
		
		//	Public constructors/finalizers
		
		public FNBorder(FNControl control, int width, Color color)
		{
			this.control = control;
			SetWidth(width);
			this.color = color;
			
			// Moving or resizing the control invalidates the rectangles; Dispose removes these
			// handlers again.
			control.Resized += HandleControlResized;
			control.Moved += HandleControlMoved;
		}
		
		//	Public IDisposable methods
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// On the finalizer path (disposing false) only the references are dropped, and nothing is
		/// disposed or unsubscribed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				rectArrays?.Dispose();
				
				if (control != null)
				{
					control.Resized -= HandleControlResized;
					control.Moved -= HandleControlMoved;
				}
			}
			
			rectArrays = null;
			control = null;
		}
		
		//	Public instance methods
		
		public void SetWidth(int width)
		{
			leftWidth = topWidth = rightWidth = bottomWidth = width;
			SetNeedsRefresh();
		}
		
		public void SetWidth(int leftWidth, int topWidth, int rightWidth, int bottomWidth)
		{
			this.leftWidth = leftWidth;
			this.topWidth = topWidth;
			this.rightWidth = rightWidth;
			this.bottomWidth = bottomWidth;
			SetNeedsRefresh();
		}
		
		private void HandleControlResized(object sender, EventArgs e)
		{
			SetNeedsRefresh();
		}
		
		private void HandleControlMoved(object sender, EventArgs e)
		{
			SetNeedsRefresh();
		}
		
		private void Refresh(bool force = false)
		{
			// Geometry is built only when the control is strictly larger than the two opposite
			// sides together; a 10-pixel-wide control with left and right widths of 5 fails 10 >
			// 10 and draws nothing.
			if (control != null && control.Width > leftWidth+rightWidth && control.Height > topWidth+bottomWidth)
			{
				if (needsRefresh || force)
				{
					// Called with 4 to match the four AddRect calls below.
					rectArrays.AllocRects(4, false, true);
					
					int x1 = 0, y1 = 0;
					// Coordinates are local to the control. The top and bottom strips span the
					// full width and the side strips fit between them, so corners are covered
					// once; for 100x50 with width 2: top (0,0)-(100,2), bottom (0,48)-(100,50),
					// left (0,2)-(2,48), right (98,2)-(100,48).
					rectArrays.AddRect(x1, y1, x1+control.Width, y1+topWidth, color);

					y1 += control.Height-bottomWidth;
					rectArrays.AddRect(x1, y1, x1+control.Width, y1+bottomWidth, color);	
					
					y1 = 0;
					rectArrays.AddRect(x1, y1+topWidth, x1+leftWidth, y1+control.Height-bottomWidth, color);	

					x1 += control.Width-rightWidth;
					rectArrays.AddRect(x1, y1+topWidth, x1+rightWidth, y1+control.Height-bottomWidth, color);
					
					// Cleared only after a successful rebuild.
					needsRefresh = false;
				}
			}
			else
			{
				// The flag is left set here, so the rectangles are rebuilt as soon as the control
				// grows large enough again.
				rectArrays.Clear();
			}
		}
		
		public void SetNeedsRefresh()
		{
			needsRefresh = true;
		}
		
		public virtual void Draw(Matrix4 modelViewMatrix)
		{
			Refresh();
			
			// Skips the draw call entirely when the batch is empty.
			if (rectArrays.NumRects > 0)
			{
				rectArrays.Draw(modelViewMatrix);
			}
		}
	}
}
