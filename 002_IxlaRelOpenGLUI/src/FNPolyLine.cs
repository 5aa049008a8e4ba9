//	==================
//	OpenGL PolyLine Class
//	==================
//
//	This class implements an OpenGL polyline shape.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;



namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNPolyLine Class - Implements an polyline shape.
	//	====================
	
	public class FNPolyLine : IDisposable
	{
		//	Public instance properties
		
		public float Weight
		{
			// Returns 0 when no weights are set, for example after the parameterless constructor.
			get { return weights.Count > 0 ? weights[0] : 0; }
			set {
				// Setting the property replaces any per-point weights with one shared weight. No
				// refresh happens when the list already holds exactly that single value.
				if (weights.Count != 1 || weights[0] != value) {
					weights.Clear();
					weights.Add(value);
					SetNeedsRefresh();
				}
			}
		}
		
		public Color Color
		{
			// Returns Color.Empty when no colours are set.
			get { return colors.Count > 0 ? colors[0] : Color.Empty; }
			set {
				if (colors.Count != 1 || colors[0] != value) {
					colors.Clear();
					colors.Add(value);
					SetNeedsRefresh();
				}
			}
		}
		
		public bool CapStart
		{
			get { return capStart; }
			set {
				if (capStart != value) {
					capStart = value;
					SetNeedsRefresh();
				}
			}
		}
		
		public bool CapEnd
		{
			get { return capEnd; }
			set {
				if (capEnd != value) {
					capEnd = value;
					SetNeedsRefresh();
				}
			}
		}
		
		public bool Smooth
		{
			get { return smooth; }
			set {
				if (smooth != value) {
					smooth = value;
					SetNeedsRefresh();
				}
			}
		}
		
		public bool Closed
		{
			get { return closed; }
			set {
				if (closed != value) {
					closed = value;
					SetNeedsRefresh();
				}
			}
		}
		
		/// <summary>
		/// Returns the live list, which has no setter; editing it directly does not raise the
		/// refresh flag, so SetNeedsRefresh must be called afterwards.
		/// </summary>
		public List<Vector2> Points
		{
			get { return points; }
		}
		
		public FNPolyColorList Colors
		{
			get { return colors; }
		}
		
		public FNPolyWeightList Weights
		{
			get { return weights; }
		}
		
		//	Instance variables
		
		protected FNLineJoin lineJoin;
		protected FNLineCap lineCap;
		protected bool smooth, closed;
		protected List<Vector2> points = new List<Vector2>();
		/// <summary>
		/// Colours and weights hold either one shared entry or entries added alongside points by
		/// the Add overloads. Both lists are passed unchanged to GetPolyline.
		/// </summary>
		protected FNPolyColorList colors = new FNPolyColorList();
		protected FNPolyWeightList weights = new FNPolyWeightList();
		
		protected bool capStart = true, capEnd = true;
		protected bool needsRefresh = true;
		
		protected FNPolyPoints polyPoints = new FNPolyPoints();
		/// <summary>
		/// Replaced in Refresh, emptied in FreeArrays and read in Draw, always under lockLines.
		/// </summary>
		protected FNArraysList lineArrays = new FNArraysList();
		/// <summary>
		/// Keeps Draw from reading lineArrays while it is being freed or swapped.
		/// </summary>
		protected readonly object lockLines = new object();
		
		
		//	Public constructors/finalizers
		
		public FNPolyLine(Color color, float weight, FNLineJoin lineJoin = FNLineJoin.Bevel, FNLineCap lineCap = FNLineCap.Butt, bool closed = false)
		{
			colors.Add(color);
			weights.Add(weight);
			this.lineJoin = lineJoin;
			this.lineCap = lineCap;
			this.closed = closed;
		}
		
		/// <summary>
		/// This constructor leaves colours and weights empty, so they must come from the Add
		/// overloads or the Color and Weight setters.
		/// </summary>
		public FNPolyLine(FNLineJoin lineJoin = FNLineJoin.Bevel, FNLineCap lineCap = FNLineCap.Butt, bool closed = false)
		{
			this.lineJoin = lineJoin;
			this.lineCap = lineCap;
			this.closed = closed;
		}
		
		//	Public IDisposable methods
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				FreeArrays();
			}
			
			lineArrays = null;
		}
		
		//	Public FNPolyLine instance methods (overloaded Add(), Clear() and Draw() methods)
		
		public void Add(float x, float y)
		{
			// Adds only a point, so this point uses whatever colour and weight entries already
			// exist.
			points.Add(new Vector2(x, y));
			SetNeedsRefresh();
		}
		
		public void Add(Point point)
		{
			Add((float)point.X, (float)point.Y);
		}
		
		public void Add(float x, float y, Color color)
		{
			points.Add(new Vector2(x, y));
			colors.Add(color);
			SetNeedsRefresh();
		}
		
		public void Add(Point point, Color color)
		{
			Add((float)point.X, (float)point.Y, color);
		}
		
		public void Add(float x, float y, float weight)
		{
			points.Add(new Vector2(x, y));
			weights.Add(weight);
			SetNeedsRefresh();
		}
		
		public void Add(Point point, float weight)
		{
			Add((float)point.X, (float)point.Y, weight);
		}
		
		public void Add(float x, float y, Color color, float weight)
		{
			points.Add(new Vector2(x, y));
			colors.Add(color);
			weights.Add(weight);
			SetNeedsRefresh();
		}
		
		public void Add(Point point, Color color, float weight)
		{
			Add((float)point.X, (float)point.Y, color, weight);
		}
		
		/// <summary>
		/// A single shared colour or weight survives Clear, but per-point lists are emptied
		/// completely; one red entry stays red, while five colour entries become none.
		/// </summary>
		public void Clear()
		{
			points.Clear();
			
			bool clear = colors.Count == 1;
			// Color and Weight are read before their lists are cleared so that a single value can
			// be restored.
			Color color = Color;
			colors.Clear();
			if (clear) colors.Add(color);
			
			clear = weights.Count == 1;
			float weight = Weight;
			weights.Clear();
			if (clear) weights.Add(weight);
			
			SetNeedsRefresh();
		}
		
		private void Refresh(bool force = false)
		{
			//	If the refresh is needed, calculate the shape points, otherwise do nothing.
			
			if (needsRefresh || force)
			{
				// The previous GPU arrays are released before the new ones are built.
				FreeArrays();
				
				List<Vector2> bpoints;
				// Smoothing needs more than two points. The first pass drops points within √40 ≈
				// 6.3 px of the last kept point, the Bezier pass expands corners into curves, and
				// the second pass thins the curve at √20 ≈ 4.5 px; the zero second tolerance turns
				// off perpendicular simplification.
				if (smooth && points.Count > 2) {
					bpoints = FNBezierPath.ReducePoints(points, 40f, 0);
					bpoints = FNBezierPath.GetPoints(bpoints);
					bpoints = FNBezierPath.ReducePoints(bpoints, 20f, 0);
				}
				else {
					// Works on a copy so that closing and duplicate removal never change Points.
					bpoints = new List<Vector2>(points);
				}
				
				//	Ensure that we have no length zero lines.
				
				if (bpoints.Count >= 2)
				{
					if (closed && bpoints.Count > 0) {
						// A closed line repeats its first point at the end.
						bpoints.Add(bpoints[0]);
					}
					
					// Removes consecutive duplicates, and the index advances only when nothing was
					// removed; A,A,A,B becomes A,B. This also drops a closing point that equals
					// the last point.
					for (int i = 1; i < bpoints.Count; )
					{
						if (bpoints[i] == bpoints[i-1]) {
							bpoints.RemoveAt(i);
						}
						else {
							++i;
						}
					}
					
					try
					{
						// Arrays are built outside the lock and swapped in under it, so Draw keeps
						// the freed list until the new one is ready.
						FNArraysList arrays = polyPoints.GetPolyline(bpoints, colors, weights, lineJoin, lineCap, capStart, capEnd);
						lock (lockLines) {
							lineArrays = arrays;
						}
					}
					catch (Exception exc)
					{
						// On failure the list stays empty and the flag below is still cleared, so
						// no retry happens until a property or point changes.
						FNLogger.Error(exc.ToString());
					}
				}
				
				//	Clear the needsRefresh flag after all the above properties are set, just in case one of them sets it to true.
				
				needsRefresh = false;
			}
		}

		/// <summary>
		/// Disposes every FNArrays and empties the list in place rather than replacing it.
		/// </summary>
		private void FreeArrays()
		{
			lock (lockLines)
			{
				if (lineArrays != null) {
					foreach (FNArrays arrays in lineArrays) {
						arrays.Dispose();
					}
					lineArrays.Clear();
				}
			}
		}
		
		public void SetNeedsRefresh()
		{
			needsRefresh = true;
		}
		
		public virtual void Draw(Matrix4 modelViewMatrix)
		{
			Refresh();
			
			// Waits for any swap in progress before drawing.
			lock (lockLines)
			{
				if (lineArrays != null) {
					lineArrays.Draw(modelViewMatrix);
				}
			}
		}
	}
	
	
	//	====================
	//	FNPolyLineList Class - Implements a list of polyline objects.
	//	====================
	
	public class FNPolyLineList : List<FNPolyLine>
	{
	}
}
