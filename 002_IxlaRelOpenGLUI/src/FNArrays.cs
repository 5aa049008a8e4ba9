//	==================
//	OpenGL FNArrays Class
//	==================
//
//	Vertex, texture coordinate, colour and index arrays drawn with one FNArraysShader. The arrays
//	stay on the client side and are handed to GL at each Draw, so a lost context loses nothing.

using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;
using OpenTK.Graphics.OpenGL;


namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNArrays Class - Vertex streams (x,y / s,t / r,g,b,a) plus triangle indices.
	//	====================

	public class FNArrays : IDisposable
	{
		//	Class variables

		protected static Dictionary<int, FNArrays> arrays = new Dictionary<int, FNArrays>();
		/// <summary>
		/// Source of the ids that key each instance in the arrays registry.
		/// </summary>
		private static int nextId;
		/// <summary>
		/// Counts every instance ever constructed and is never decreased; GetInfo reports it as
		/// arrayCount.
		/// </summary>
		private static int numCreated;

		//	Instance variables

		protected int id;
		protected FNArraysShader shader;
		protected PrimitiveType drawMode;
		/// <summary>
		/// Minimum growth step, in vertices, colours or indices, when an array runs out of room;
		/// the constructor makes it at least 1.
		/// </summary>
		protected int allocInc;

		/// <summary>
		/// Lengths are capacities: two floats per vertex and per texture coordinate, four RGBA
		/// bytes per colour, one uint per index. The num counts below say how many entries are in
		/// use.
		/// </summary>
		private float[] vertices = new float[0];
		private float[] texCoords = new float[0];
		private byte[] colors = new byte[0];
		private uint[] indices = new uint[0];
		private int numVertices, numTexCoords, numColors, numIndices;
		/// <summary>
		/// Rectangles added through AddRectIndices, Copy or Add.
		/// </summary>
		private uint numRects;
		/// <summary>
		/// Set by Copy and counted as temporary by GetInfo; Clear leaves it set.
		/// </summary>
		private bool isCopy;

		//	Public static methods

		public static FNArrays Create(FNArraysShader shader, PrimitiveType drawMode = PrimitiveType.Triangles, int allocInc = 64)
		{
			// Makes sure the registry exists before the new instance is registered under its id.
			OpenArraysManager(null);
			FNArrays a = new FNArrays(shader, drawMode, allocInc);
			lock (arrays) {
				arrays[a.id] = a;
			}
			return a;
		}

		/// <summary>
		/// Start and length count rectangles.
		/// </summary>
		public static FNArrays Copy(FNArrays src, int startRect, int numRects)
		{
			FNArrays dst = Create(src.Shader, src.DrawMode, src.AllocationIncrement);
			Copy(src, ref dst, startRect, numRects);
			return dst;
		}

		/// <summary>
		/// Each rectangle owns four consecutive vertices and six consecutive indices, as AddRect
		/// lays them out, so a rectangle range maps directly to slices of every array.
		/// </summary>
		public static void Copy(FNArrays src, ref FNArrays dst, int startRect, int numRects)
		{
			if (dst == null)
				dst = Create(src.Shader, src.DrawMode, src.AllocationIncrement);
			// Clear resets only the counts, so an existing dst keeps its capacity.
			dst.Clear();
			dst.isCopy = true;
			// For example, startRect 2 and numRects 3 give v = 8 and nv = 12, so 24 vertex floats
			// are copied starting at float 16.
			int v = startRect * 4, nv = numRects * 4;
			dst.Reserve(nv, src.numTexCoords > 0 ? nv : 0, src.numColors > 0 ? nv : 0, numRects * 6);
			Array.Copy(src.vertices, v * 2, dst.vertices, 0, nv * 2);
			dst.numVertices = nv;
			if (src.numTexCoords > 0) {
				Array.Copy(src.texCoords, v * 2, dst.texCoords, 0, nv * 2);
				dst.numTexCoords = nv;
			}
			if (src.numColors > 0) {
				Array.Copy(src.colors, v * 4, dst.colors, 0, nv * 4);
				dst.numColors = nv;
			}
			// Indices are rebased by v so they point into dst, which starts at vertex 0: index 8
			// in src becomes 0.
			for (int i = 0; i < numRects * 6; i++)
				dst.indices[i] = src.indices[startRect * 6 + i] - (uint)v;
			dst.numIndices = numRects * 6;
			dst.numRects = (uint)numRects;
		}

		public static void OpenArraysManager(FNCanvas canvas)
		{
			if (arrays == null)
				arrays = new Dictionary<int, FNArrays>();
		}

		/// <summary>
		/// Empties the registry without disposing the arrays it held.
		/// </summary>
		public static void CloseArraysManager()
		{
			lock (arrays) {
				arrays.Clear();
			}
		}

		/// <summary>
		/// The arrays hold no GL objects, so a new context needs nothing rebuilt.
		/// </summary>
		public static void Recontext()
		{
		}

		public static void InvalidateContext()
		{
		}

		/// <summary>
		/// vertices is the number of vertices in use, vertexCount is the vertex capacity, and
		/// vertexBytes is the capacity in bytes. For example, 64 vertices and 64 texture
		/// coordinates as floats, 64 colours and 96 indices give 512 + 512 + 256 + 384 = 1664.
		/// </summary>
		public static void GetInfo(out int numArrays, out int vertices, out int arrayCount, out int vertexCount, out int vertexBytes, out int indexCount, out int tempCount)
		{
			numArrays = vertices = vertexCount = vertexBytes = indexCount = tempCount = 0;
			arrayCount = numCreated;
			lock (arrays) {
				numArrays = arrays.Count;
				foreach (FNArrays a in arrays.Values) {
					vertices += a.numVertices;
					vertexCount += a.vertices.Length / 2;
					vertexBytes += a.vertices.Length * 4 + a.texCoords.Length * 4 + a.colors.Length + a.indices.Length * 4;
					indexCount += a.numIndices;
					if (a.isCopy)
						tempCount++;
				}
			}
		}

		//	Initializers/finalizers

		protected FNArrays(FNArraysShader shader, PrimitiveType drawMode = PrimitiveType.Triangles, int allocInc = 64)
		{
			this.shader = shader;
			this.drawMode = drawMode;
			this.allocInc = Math.Max(1, allocInc);
			id = System.Threading.Interlocked.Increment(ref nextId);
			System.Threading.Interlocked.Increment(ref numCreated);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The instance leaves the registry on both paths; its counts are only cleared when
		/// disposing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			lock (arrays) {
				arrays.Remove(id);
			}
			if (disposing)
				Clear();
		}

		//	Properties

		public FNArraysShader Shader
		{
			get { return shader; }
		}

		public PrimitiveType DrawMode
		{
			get { return drawMode; }
		}

		public int AllocationIncrement
		{
			get { return allocInc; }
		}

		public uint NumRects
		{
			get { return numRects; }
		}

		//	Allocation

		public virtual void Clear()
		{
			numVertices = numTexCoords = numColors = numIndices = 0;
			numRects = 0;
		}

		/// <summary>
		/// Empties the arrays and makes room for the given counts.
		/// </summary>
		public void Alloc(int vertices, int texCoords, int colors, int indices)
		{
			Clear();
			Reserve(vertices, texCoords, colors, indices);
		}

		public void AllocRects(int numRects, bool texCoords = true, bool colors = false)
		{
			// Four vertices and six indices per rectangle, with texture coordinates and colours
			// only when asked for.
			Alloc(numRects * 4, texCoords ? numRects * 4 : 0, colors ? numRects * 4 : 0, numRects * 6);
		}

		/// <summary>
		/// Only grows the arrays, never shrinks them; Array.Resize keeps the entries already there.
		/// </summary>
		private void Reserve(int v, int t, int c, int i)
		{
			if (vertices.Length < v * 2) Array.Resize(ref vertices, v * 2);
			if (texCoords.Length < t * 2) Array.Resize(ref texCoords, t * 2);
			if (colors.Length < c * 4) Array.Resize(ref colors, c * 4);
			if (indices.Length < i) Array.Resize(ref indices, i);
		}

		/// <summary>
		/// With count 64, needed 65 and allocInc 64, the new capacity is 128, so adding one entry
		/// at a time does not resize on every call.
		/// </summary>
		private int Grow(int count, int needed)
		{
			return Math.Max(needed, count + allocInc);
		}

		//	Adding vertices, colours and rectangles

		public void AddVertex(float x, float y)
		{
			if (vertices.Length < (numVertices + 1) * 2)
				Array.Resize(ref vertices, Grow(numVertices, numVertices + 1) * 2);
			vertices[numVertices * 2] = x;
			vertices[numVertices * 2 + 1] = y;
			numVertices++;
		}

		/// <summary>
		/// Returns the index of the new vertex and pads the colours with c up to it, so earlier
		/// vertices without a colour get c as well.
		/// </summary>
		public uint AddVertex(float x, float y, Color c)
		{
			uint n = (uint)numVertices;
			AddVertex(x, y);
			while (numColors < numVertices)
				AddColor(c);
			return n;
		}

		public void AddColor(Color c)
		{
			if (colors.Length < (numColors + 1) * 4)
				Array.Resize(ref colors, Grow(numColors, numColors + 1) * 4);
			SetColor(numColors++, c);
		}

		private void SetColor(int vertex, Color c)
		{
			colors[vertex * 4] = c.R;
			colors[vertex * 4 + 1] = c.G;
			colors[vertex * 4 + 2] = c.B;
			colors[vertex * 4 + 3] = c.A;
		}

		private void AddTexCoord(float s, float t)
		{
			if (texCoords.Length < (numTexCoords + 1) * 2)
				Array.Resize(ref texCoords, Grow(numTexCoords, numTexCoords + 1) * 2);
			texCoords[numTexCoords * 2] = s;
			texCoords[numTexCoords * 2 + 1] = t;
			numTexCoords++;
		}

		/// <summary>
		/// Two triangles over the four vertices from firstVertex on (corners in order round the
		/// rectangle).
		/// </summary>
		public void AddRectIndices(uint firstVertex)
		{
			// Triangles (0,1,2) and (0,2,3) share the diagonal from corner 0 to corner 2. For
			// example, firstVertex 4 gives 4,5,6,4,6,7.
			if (indices.Length < numIndices + 6)
				Array.Resize(ref indices, Grow(numIndices, numIndices + 6));
			indices[numIndices++] = firstVertex;
			indices[numIndices++] = firstVertex + 1;
			indices[numIndices++] = firstVertex + 2;
			indices[numIndices++] = firstVertex;
			indices[numIndices++] = firstVertex + 2;
			indices[numIndices++] = firstVertex + 3;
			numRects++;
		}

		/// <summary>
		/// Corners go round the rectangle: (x1,y1), (x2,y1), (x2,y2), (x1,y2).
		/// </summary>
		private void AddRectVertices(float x1, float y1, float x2, float y2)
		{
			uint n = (uint)numVertices;
			AddVertex(x1, y1);
			AddVertex(x2, y1);
			AddVertex(x2, y2);
			AddVertex(x1, y2);
			AddRectIndices(n);
		}

		/// <summary>
		/// Texture coordinates follow the same corner order as the vertices.
		/// </summary>
		public void AddRect(float x1, float y1, float x2, float y2, float s1, float t1, float s2, float t2)
		{
			AddRectVertices(x1, y1, x2, y2);
			AddTexCoord(s1, t1);
			AddTexCoord(s2, t1);
			AddTexCoord(s2, t2);
			AddTexCoord(s1, t2);
		}

		public void AddRect(float x1, float y1, float x2, float y2, float s1, float t1, float s2, float t2, Color c)
		{
			AddRect(x1, y1, x2, y2, s1, t1, s2, t2);
			AddRectColors(c);
		}

		public void AddRect(float x1, float y1, float x2, float y2, Color c)
		{
			AddRectVertices(x1, y1, x2, y2);
			AddRectColors(c);
		}

		/// <summary>
		/// Colours the last rectangle added.
		/// </summary>
		protected void AddRectColors(Color c)
		{
			// Pads colours for every vertex that has none yet, not only the last rectangle's four.
			while (numColors < numVertices)
				AddColor(c);
		}

		/// <summary>
		/// Appends other's data after this one's. Its indices are shifted by the current vertex
		/// count, so when this array already holds 8 vertices, other's index 2 becomes 10.
		/// </summary>
		public void Add(FNArrays other)
		{
			uint first = (uint)numVertices;
			Reserve(numVertices + other.numVertices, numTexCoords + other.numTexCoords, numColors + other.numColors, numIndices + other.numIndices);
			Array.Copy(other.vertices, 0, vertices, numVertices * 2, other.numVertices * 2);
			Array.Copy(other.texCoords, 0, texCoords, numTexCoords * 2, other.numTexCoords * 2);
			Array.Copy(other.colors, 0, colors, numColors * 4, other.numColors * 4);
			for (int i = 0; i < other.numIndices; i++)
				indices[numIndices + i] = other.indices[i] + first;
			numVertices += other.numVertices;
			numTexCoords += other.numTexCoords;
			numColors += other.numColors;
			numIndices += other.numIndices;
			numRects += other.numRects;
		}

		//	Changing what was added

		public void SetRectColors(Color c, uint startRect, uint numRects)
		{
			// Every vertex first gets a colour, then the rectangle range is overwritten, clipped
			// to numColors. For example, startRect 1 and numRects 2 recolour vertices 4 to 11.
			AddRectColors(c);
			for (uint v = startRect * 4; v < (startRect + numRects) * 4 && v < numColors; v++)
				SetColor((int)v, c);
		}

		public void SetVertexColors(Color c)
		{
			for (int v = 0; v < numColors; v++)
				SetColor(v, c);
			AddRectColors(c);
		}

		/// <summary>
		/// Reads corner 0 and corner 2 of the rectangle, at eight floats per rectangle: rect 1
		/// reads floats 8, 9, 12 and 13.
		/// </summary>
		public void GetRectVertices(int rect, out float x1, out float y1, out float x2, out float y2)
		{
			x1 = vertices[rect * 8];
			y1 = vertices[rect * 8 + 1];
			x2 = vertices[rect * 8 + 4];
			y2 = vertices[rect * 8 + 5];
		}

		public void OffsetVertices(PointF d)
		{
			for (int v = 0; v < numVertices; v++) {
				vertices[v * 2] += d.X;
				vertices[v * 2 + 1] += d.Y;
			}
		}

		/// <summary>
		/// Moves the vertices sideways so that the leftmost one sits at x.
		/// </summary>
		public void TranslateXTo(float x)
		{
			// When there are no vertices there is no leftmost one, so nothing moves.
			if (numVertices == 0)
				return;
			float minX = float.MaxValue;
			for (int v = 0; v < numVertices; v++)
				minX = Math.Min(minX, vertices[v * 2]);
			// With a leftmost x of 10 and a target of 4, every vertex moves by -6.
			OffsetVertices(new PointF(x - minX, 0));
		}

		//	Drawing

		public virtual unsafe void Draw(Matrix4 modelViewMatrix)
		{
			if (numVertices == 0 || shader == null)
				return;
			shader.Bind();
			// Drawing stops when the shader's program id is still 0 after Bind.
			if (shader.Id == 0)
				return;
			GL.UniformMatrix4(shader.ModelViewMatrixLoc, false, ref modelViewMatrix);
			// The texture sampler reads texture unit 0.
			if (shader.TextureLoc >= 0)
				GL.Uniform1(shader.TextureLoc, 0);

			// The arrays are pinned only for this block, because GL reads the client memory during
			// the draw calls.
			fixed (float* v = vertices)
			fixed (float* t = texCoords)
			fixed (byte* c = colors)
			fixed (uint* i = indices)
			{
				GL.EnableVertexAttribArray(shader.VertexLoc);
				GL.VertexAttribPointer(shader.VertexLoc, 2, VertexAttribPointerType.Float, false, 0, (IntPtr)v);
				if (shader.TexCoordLoc >= 0) {
					// Texture coordinates are passed per vertex only when every vertex has one;
					// otherwise the attribute is held constant at (0,0).
					if (numTexCoords >= numVertices) {
						GL.EnableVertexAttribArray(shader.TexCoordLoc);
						GL.VertexAttribPointer(shader.TexCoordLoc, 2, VertexAttribPointerType.Float, false, 0, (IntPtr)t);
					}
					else {
						GL.DisableVertexAttribArray(shader.TexCoordLoc);
						GL.VertexAttrib2(shader.TexCoordLoc, 0f, 0f);
					}
				}
				if (shader.ColorLoc >= 0) {
					// Colour bytes are normalised to the 0 to 1 range; without one colour per
					// vertex the constant colour is opaque white.
					if (numColors >= numVertices) {
						GL.EnableVertexAttribArray(shader.ColorLoc);
						GL.VertexAttribPointer(shader.ColorLoc, 4, VertexAttribPointerType.UnsignedByte, true, 0, (IntPtr)c);
					}
					else {
						GL.DisableVertexAttribArray(shader.ColorLoc);
						GL.VertexAttrib4(shader.ColorLoc, 1f, 1f, 1f, 1f);
					}
				}

				// With indices the triangles come from the index list; without them the vertices
				// are drawn in order in drawMode.
				if (numIndices > 0)
					GL.DrawElements(drawMode, numIndices, DrawElementsType.UnsignedInt, (IntPtr)i);
				else
					GL.DrawArrays(drawMode, 0, numVertices);

				// The attribute arrays are disabled again because their pointers point into memory
				// that is no longer pinned once the fixed block ends.
				GL.DisableVertexAttribArray(shader.VertexLoc);
				if (shader.TexCoordLoc >= 0)
					GL.DisableVertexAttribArray(shader.TexCoordLoc);
				if (shader.ColorLoc >= 0)
					GL.DisableVertexAttribArray(shader.ColorLoc);
			}
		}
	}

	//	====================
	//	FNArraysList Class - A list of arrays drawn and destroyed together.
	//	====================

	public class FNArraysList : List<FNArrays>
	{
		public FNArraysList() : base() { }

		/// <summary>
		/// Each array is drawn in list order with the same matrix.
		/// </summary>
		public void Draw(Matrix4 modelViewMatrix)
		{
			foreach (FNArrays a in this)
				a.Draw(modelViewMatrix);
		}

		/// <summary>
		/// Disposes every array, which removes it from the registry, then empties the list.
		/// </summary>
		public void Destroy()
		{
			foreach (FNArrays a in this)
				a.Dispose();
			Clear();
		}
	}
}
