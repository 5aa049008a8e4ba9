/*
 * This is a named list type for the tree's row pool; it adds nothing to List of FNTreeRow.
 */
using System.Collections.Generic;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTreeRowList : List<FNTreeRow>
	{
	}
}
