//	======================
//	FNBezierPath Class
//	======================
//
//	This class provides methods for the reduction and smoothing of a polyline
//	made of straight segments.

using System;
using System.Collections.Generic;
using System.Linq;

using OpenTK;


namespace IxlaRel.OpenGL.UI
{
	//	===========================
	//	FNBezierPath Class - provides methods for the reduction and smoothing of a polyline
	//	===========================
	
	public static class FNBezierPath
	{
		//	Reduces the number of points in the source points list based
		//	on the various tolerance parameters provided.
		//		source: the list of input points
		//		tolerance1: minimum length of each segment - in pixels^^2
		//		tolerance2: maximum perpendicular distance from the original line
		
		public static List<Vector2> ReducePoints(List<Vector2> sourcePoints, float tolerance1, float tolerance2)
		{
			// Fewer than two points returns the same list instance, not a copy.
			if (sourcePoints.Count < 2) {
				return sourcePoints;
			}
			
			List<Vector2> points;
			// tolerance1 is compared with squared lengths; a value of 40 means about 6.3 pixels.
			if (tolerance1 != 0)
			{
				points = new List<Vector2>();
				
				points.Add(sourcePoints[0]);
				int lastIndex = 0;
				
				for (int i = 1; i < sourcePoints.Count; ++i)
				{
					float length = (sourcePoints[i] - sourcePoints[lastIndex]).LengthSquared;
					// Distance is measured from the last kept point, so small steps add up. With x
					// = 0, 2, 4, 6, 8 and tolerance 40 the squared distances are 4, 16, 36 and 64,
					// and only 0 and 8 are kept.
					if ((sourcePoints[i] - sourcePoints[lastIndex]).LengthSquared >= tolerance1)
					{
						points.Add(sourcePoints[i]);
						lastIndex = i;
					}
				}
				
				// The final source point is always kept, so both endpoints survive.
				if (lastIndex < sourcePoints.Count - 1) {
					points.Add(sourcePoints[sourcePoints.Count - 1]);
				}
				
				if (tolerance2 == 0) {
					return points;
				}
			}
			else
			{
				// No copy is made; the DP pass below reads the caller's list but builds a new one.
				points = sourcePoints;
			}
			
			if (tolerance2 != 0)
			{
				bool[] marked = new bool[points.Count];
				
				// The endpoints are always kept, and SimplifyDP marks only the interior points
				// that must stay.
				marked[0] = true;
				marked[points.Count - 1] = true;
				
				SimplifyDP(points, 0, points.Count - 1, marked, tolerance2);
				
				List<Vector2> newPoints = new List<Vector2>();
				for (int i = 0; i < points.Count; ++i)
				{
					if (marked[i]) {
						newPoints.Add(points[i]);
					}
				}
				
				return newPoints;
			}
			
			// Reached only when both tolerances are zero; the input list is returned as is.
			return sourcePoints;
		}
		
		//	Returns a set of points that represent the bezier curves that
		//	should be used to render a stroke made of straight segments.
		
		public static List<Vector2> GetPoints(List<Vector2> points)
		{
			// Each interior point becomes the control point of a quadratic curve that runs from
			// the previous output end to the midpoint between it and the next point. The last
			// curve ends exactly on the final point.
			List<Vector2> newPoints = new List<Vector2>();

			if (points.Count > 0)
			{
				newPoints.Add(points[0]);
				
				if (points.Count > 2)
				{
					int i;
					// For four points P0..P3 the loop runs once (i=1, ending at the midpoint of P1
					// and P2), then i=2 ends at P3, giving 1+5+5 = 11 points. Three points skip
					// the loop and give one curve P0 to P2 controlled by P1, which is 6 points.
					for (i = 1; i < points.Count - 2; ++i) {
						Vector2 endPoint = (points[i] + points[i+1]) / 2;
						AddPoints(points, newPoints, endPoint, i);
					}
					AddPoints(points, newPoints, points[i+1], i);
				}
				else if (points.Count == 2)
				{
					newPoints.Add(points[1]);
				}
			}
			
			return newPoints;
		}
		
		private static void AddPoints(List<Vector2> points, List<Vector2> newPoints, Vector2 endPoint, int index, int numSteps = 5)
		{
			// The OpenTK quadric takes start, end and control points; it starts at the last point
			// already emitted.
			BezierCurveQuadric bq = new BezierCurveQuadric(newPoints[newPoints.Count-1], endPoint, points[index]);
			
			// Sampling starts at j=1, so the start point, which is already in the list, is not
			// emitted twice.
			for (int j = 1; j <= numSteps; ++j) {
				newPoints.Add(bq.CalculatePoint((float)j / (float)numSteps));
			}
		}
		
		/// <summary>
		/// Douglas–Peucker over the range j..k. It finds the interior point farthest from segment
		/// j–k and, if that point lies beyond the tolerance, marks it and recurses on both halves.
		/// All comparisons use squared distances.
		/// </summary>
		private static void SimplifyDP(List<Vector2> points, int j, int k, bool[] marked, float tolerance)
		{
			// Adjacent indexes leave no interior point to test.
			if (k <= j + 1) {
				return;
			}
			
			int maxIndex = j;
			float maxDistance = 0;
			
			Vector2 p0 = points[k] - points[j];
			float tolerance2 = tolerance * tolerance;
			float lengthSquaredp0 = p0.LengthSquared;
			
			for (int i = j + 1; i < k; ++i)
			{
				Vector2 p1 = points[i] - points[j];
				
				float c1 = Vector2.Dot(p1, p0);
				float distanceSquared;
				
				// The projection falls before j, so the distance is taken to point j.
				if (c1 <= 0) {
					distanceSquared = (points[i] - points[j]).LengthSquared;
				}
				else {
					float c2 = lengthSquaredp0;
					// The projection falls past k, so the distance is taken to point k.
					if (c2 <= c1) {
						distanceSquared = (points[i] - points[k]).LengthSquared;
					}
					else {
						// b lies strictly between 0 and 1 and is the fraction along j–k where the
						// point projects.
						float b = c1 / c2;
						Vector2 pb = points[j] + b * p0;
						distanceSquared = (points[i] - pb).LengthSquared;
					}
				}

				if (distanceSquared > maxDistance) {
					maxIndex = i;
					maxDistance = distanceSquared;
				}
			}
			
			if (maxDistance > tolerance2) {
				marked[maxIndex] = true;
				SimplifyDP(points, j, maxIndex, marked, tolerance);
				SimplifyDP(points, maxIndex, k, marked, tolerance);
			}
		}
	}
}
