/*
 * A plain typed list that holds help section controls.
 */
using System.Collections.Generic;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNXmlHelpSectionList : List<FNXmlHelpSection>
    {
        public FNXmlHelpSectionList()
        {
        }
    }
}
