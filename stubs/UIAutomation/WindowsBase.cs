// Stand-in for the few WindowsBase types (System.Windows.Rect and Point, System.Windows.Threading.Dispatcher)
// that IxlaRelOpenGLUI's accessibility code and FNCanvas use. Mono's WindowsBase is not referenced: its
// Dispatcher cannot invoke with a priority. Only the members the library calls.
using System;

namespace System.Windows
{
	/// <summary>
	/// A rectangle in screen coordinates. Empty has infinite position and negative infinite size.
	/// </summary>
	public struct Rect
	{
		private double x, y, width, height;

		public Rect(double x, double y, double width, double height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public static Rect Empty
		{
			get { return new Rect { x = double.PositiveInfinity, y = double.PositiveInfinity, width = double.NegativeInfinity, height = double.NegativeInfinity }; }
		}

		public double X { get { return x; } }
		public double Y { get { return y; } }
		public double Width { get { return width; } }
		public double Height { get { return height; } }

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Rect && (Rect)o == this;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode();
		}
	}

	/// <summary>
	/// A point in screen coordinates.
	/// </summary>
	public struct Point
	{
		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; }
		public double Y { get; }
	}
}

namespace System.Windows.Threading
{
	/// <summary>
	/// The dispatcher of a thread; FNCanvas captures the one of its UI thread.
	/// </summary>
	public sealed class Dispatcher
	{
		[ThreadStatic]
		private static Dispatcher current;

		private Dispatcher()
		{
		}

		public static Dispatcher CurrentDispatcher
		{
			get { return current ?? (current = new Dispatcher()); }
		}
	}
}
