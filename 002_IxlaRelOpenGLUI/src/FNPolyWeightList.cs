namespace IxlaRel.OpenGL.UI
{
	using System.Timers;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using OpenTK;
	using OpenTK.Graphics.OpenGL;

	/// <summary>
	/// Polygon weight.
	/// </summary>
	public class FNPolyWeightList : List<float>
	{
		/// <summary>
		/// Indexer. Values larger than the last weight return the last weight, and negative values return the first weight.
		/// </summary>
		/// <param name="index">Weight index.</param>
		/// <returns>Weight at the specified index.</returns>
		public float this[int index]
		{
			get
			{
				if (Count == 0)
					return 1;
				if (index < 0)
					return this [0];
				if (index >= Count)
					return this [Count - 1];
				return base [index];
			}
			set	{ base [index] = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the list holds exactly one weight.
		/// </summary>
		/// <value><c>true</c> if the list holds exactly one weight; otherwise, <c>false</c>.</value>
		public bool IsOne
		{
			get { return Count == 1; }
		}
	}
}
