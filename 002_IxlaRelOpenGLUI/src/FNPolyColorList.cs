namespace IxlaRel.OpenGL.UI
{
	using System.Timers;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Collections.Generic;
	using OpenTK;
	using OpenTK.Graphics.OpenGL;
	using IxlaRel.OpenGL.Res;
	using IxlaRel.OpenGL.UI.Controls;

	/// <summary>
	/// List of polygon color classes.
	/// </summary>
	public class FNPolyColorList : List<Color>
	{
		/// <summary>
		/// Indexer. Values larger than the last color return the last color, and negative values return the first color.
		/// </summary>
		/// <param name="index">Color index.</param>
		/// <returns>Color at the specified index.</returns>
		public Color this[int index]
		{
			get
			{
				if (Count == 0)
					return Color.Empty;
				if (index < 0)
					return this [0];
				if (index >= Count)
					return this [Count - 1];
				return base [index];
			}
			set	{ base [index] = value; }
		}
	}
}
