/*
 * A list of FNTab objects that adds nothing to List<FNTab>.
 */
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Windows.Forms;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTabList : List<FNTab>
	{
		public FNTabList()
		{
		}
	}
}
