/*
 * A plain list of FNButton with no added behaviour.
 */
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNButtonList : List<FNButton>
	{
		public FNButtonList()
		{
		}
	}
}
