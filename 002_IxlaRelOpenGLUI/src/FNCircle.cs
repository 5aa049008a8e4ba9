//	==================
//	OpenGL Circle Class
//	==================
//
//	This class implements an OpenGL circle shape.

using System;
using System.Drawing;
using System.Windows.Forms;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;



namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNCircle Class - Implements an Circle shape.
	//	====================
	
	public class FNCircle : IDisposable
	{
		//	Constants
		
		private static int BaseRadius = 5;
		/// <summary>
		/// Point density is 16 points per 5 pixels of radius, so larger circles get proportionally
		/// more segments.
		/// </summary>
		private static int BaseNumPoints = 16;
		
		//	Variables
		
		protected Point center;
		protected int radius;
		protected FNPolyLine line;
		
		protected bool needsRefresh = true;
		
		//	Public constructors/finalizers
		
		public FNCircle(Point center, int radius, Color color, int lineWidth = 1)
		{
			this.center = center;
			this.radius = radius;
			
			// The circle is stroked as an open polyline with bevel joins and butt caps, and its
			// points are regenerated in Refresh.
			line = new FNPolyLine(color, lineWidth, FNLineJoin.Bevel, FNLineCap.Butt);
		}
		
		/// <summary>
		/// The finalizer only drops the polyline reference and does not dispose it.
		/// </summary>
		~FNCircle()
		{
			Dispose(false);
		}
		
		//	Public IDisposable methods
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				line?.Dispose();
			}
			
			line = null;
		}
		
		public Point Center {
			get { return center; }
			set {
				if (!center.Equals(value)) {
					center = value;
					SetNeedsRefresh();
				}
			}
		}
		
		public int Radius {
			get { return radius; }
			set {
				if (radius != value) {
					radius = value;
					SetNeedsRefresh();
				}
			}
		}
		
		public Color Color {
			get { return line.Color; }
			set {
				if (line.Color != value) {
					// The line raises its own refresh flag, and the circle's flag is set as well
					// so that both rebuild on the next Draw.
					line.Color = value;
					SetNeedsRefresh();
				}
			}
		}
		
		public void SetNeedsRefresh()
		{
			needsRefresh = true;
		}
		
		public void Refresh(bool force = false)
		{
			//	If the refresh is needed, calculate the shape points, otherwise do nothing.
			
			if (needsRefresh || force)
			{
				line.Clear();
				
				// Radius 10 gives 10 / 5 * 16 = 32 points, one every 2π/32 radians; the float
				// result is truncated toward zero.
				int numPoints = (int)((float)radius / (float)BaseRadius * BaseNumPoints);
				double incr = 2 * Math.PI / numPoints;
				double theta = 0;
				
				// The loop runs numPoints+2 times, so it passes the start angle again at 2π and
				// ends on the second point. The seam at angle zero is therefore an interior vertex
				// of the path and not two loose line ends.
				for (int i = 0; i <= numPoints+1; i++)
				{
					line.Add((float)center.X + (float)radius * (float)Math.Cos(theta), (float)center.Y + (float)radius * (float)Math.Sin(theta));
					theta += incr;
				}
				
				needsRefresh = false;
			}
		}
		
		public virtual void Draw(Matrix4 modelViewMatrix)
		{
			// Points are recomputed lazily, only when something marked them stale.
			Refresh();
			line.Draw(modelViewMatrix);
		}
	}
}
