/*
 * A bare Control subclass in the FENRALIX namespace whose only method returns 1.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;


namespace FENRALIX {
    class ToolboxBitmapAnchor : Control {


        public int dummy () {
            return 1;
        }
    }
}
