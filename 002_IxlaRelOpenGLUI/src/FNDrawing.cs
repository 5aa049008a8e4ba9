namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Line cap styles.
	/// </summary>
	public enum FNLineCap
	{
		/// <summary>
		/// Butt cap.
		/// </summary>
		Butt,

		/// <summary>
		/// Square cap.
		/// </summary>
		Square,

		/// <summary>
		/// Round cap.
		/// </summary>
		Round
	}

	/// <summary>
	/// Line join styles.
	/// </summary>
	public enum FNLineJoin
	{
		/// <summary>
		/// Miter join.
		/// </summary>
		Miter,

		/// <summary>
		/// Bevel join.
		/// </summary>
		Bevel,

		/// <summary>
		/// Round join.
		/// </summary>
		Round
	}

	/// <summary>
	/// Vertex with position, texture coordinates and color.
	/// </summary>
	public struct FNVertex
	{
		/// <summary>
		/// Position.
		/// </summary>
		public float x;
		public float y;

		/// <summary>
		/// Texture coordinates.
		/// </summary>
		public float s;
		public float t;

		/// <summary>
		/// Color.
		/// </summary>
		public float r;
		public float g;
		public float b;
		public float a;
	}
}
