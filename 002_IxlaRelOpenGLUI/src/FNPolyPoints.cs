//	==================
//	OpenGL FNPolyPoints Class
//	==================
//
//	This class turns a polyline (points with per-point colours and weights) into colour-shader
//	triangle arrays: one quad per segment, plus joins and caps.

using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;
using OpenTK.Graphics.OpenGL;


namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNPolyPoints Class - Polyline tessellator.
	//	====================

	public class FNPolyPoints
	{
		//	Constants

		/// <summary>
		/// Segments of a round join or cap (a full circle).
		/// </summary>
		private static int RoundSteps = 16;
		/// <summary>
		/// A miter longer than this many half widths becomes a bevel.
		/// </summary>
		private static float MiterLimit = 4;

		//	Public constructors

		public FNPolyPoints()
		{
		}

		//	Public methods

		/// <summary>
		/// Weights are line widths. Point i uses colors[i] and weights[i] (the lists clamp their
		/// indexes).
		/// </summary>
		public FNArraysList GetPolyline(List<Vector2> points, FNPolyColorList colors, FNPolyWeightList weights, FNLineJoin join, FNLineCap cap, bool capStart, bool capEnd)
		{
			FNArraysList list = new FNArraysList();
			int n = points.Count;
			if (n < 2)
				return list;

			FNArrays quads = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
			FNArrays joins = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
			list.Add(quads);
			list.Add(joins);
			quads.AllocRects(n - 1, false, true);

			for (int i = 0; i < n - 1; i++)
			{
				Vector2 p1 = points[i], p2 = points[i + 1];
				Vector2 d = Direction(p1, p2);
				Vector2 nrm = new Vector2(-d.Y, d.X);
				float hw1 = weights[i] / 2, hw2 = weights[i + 1] / 2;
				if (cap == FNLineCap.Square && i == 0 && capStart)
					p1 -= d * hw1;
				if (cap == FNLineCap.Square && i == n - 2 && capEnd)
					p2 += d * hw2;
				uint first = quads.AddVertex(p1.X + nrm.X * hw1, p1.Y + nrm.Y * hw1, colors[i]);
				quads.AddVertex(p2.X + nrm.X * hw2, p2.Y + nrm.Y * hw2, colors[i + 1]);
				quads.AddVertex(p2.X - nrm.X * hw2, p2.Y - nrm.Y * hw2, colors[i + 1]);
				quads.AddVertex(p1.X - nrm.X * hw1, p1.Y - nrm.Y * hw1, colors[i]);
				quads.AddRectIndices(first);
			}

			// joins at the interior points, on the outer side of each turn
			for (int i = 1; i < n - 1; i++)
			{
				Vector2 p = points[i];
				float hw = weights[i] / 2;
				Color c = colors[i];
				if (join == FNLineJoin.Round)
				{
					list.Add(Fan(p, hw, c));
					continue;
				}
				Vector2 d1 = Direction(points[i - 1], p), d2 = Direction(p, points[i + 1]);
				float cross = d1.X * d2.Y - d1.Y * d2.X;
				if (cross == 0)
					continue;
				float s = cross > 0 ? -1 : 1;
				Vector2 e1 = p + new Vector2(-d1.Y, d1.X) * hw * s;
				Vector2 e2 = p + new Vector2(-d2.Y, d2.X) * hw * s;
				Vector2 m = new Vector2(-d1.Y - d2.Y, d1.X + d2.X);
				float cosHalf = m.Length / 2;
				if (join == FNLineJoin.Miter && cosHalf > 1 / MiterLimit)
				{
					Vector2 tip = p + m / m.Length * (hw / cosHalf) * s;
					AddTriangle(joins, p, e1, tip, c);
					AddTriangle(joins, p, tip, e2, c);
				}
				else
					AddTriangle(joins, p, e1, e2, c);
			}

			if (cap == FNLineCap.Round)
			{
				if (capStart)
					list.Add(Fan(points[0], weights[0] / 2, colors[0]));
				if (capEnd)
					list.Add(Fan(points[n - 1], weights[n - 1] / 2, colors[n - 1]));
			}
			return list;
		}

		//	Private methods

		private static Vector2 Direction(Vector2 from, Vector2 to)
		{
			Vector2 d = to - from;
			float len = d.Length;
			return len > 0 ? d / len : Vector2.Zero;
		}

		private static void AddTriangle(FNArrays arrays, Vector2 a, Vector2 b, Vector2 c, Color color)
		{
			arrays.AddVertex(a.X, a.Y, color);
			arrays.AddVertex(b.X, b.Y, color);
			arrays.AddVertex(c.X, c.Y, color);
		}

		private static FNArrays Fan(Vector2 center, float radius, Color color)
		{
			FNArrays fan = FNArrays.Create(FNShader.ColorShader, PrimitiveType.TriangleFan, 64);
			fan.Alloc(RoundSteps + 2, 0, RoundSteps + 2, 0);
			fan.AddVertex(center.X, center.Y, color);
			for (int i = 0; i <= RoundSteps; i++)
			{
				double a = 2 * Math.PI * i / RoundSteps;
				fan.AddVertex(center.X + radius * (float)Math.Cos(a), center.Y + radius * (float)Math.Sin(a), color);
			}
			return fan;
		}
	}
}
