// Stand-in for the third-party ToolStrip renderer "Office2007Renderer", which cannot be had:
// it draws as the standard professional renderer.
using System.Windows.Forms;

namespace Office2007Renderer
{
    public class Office2007Renderer : ToolStripProfessionalRenderer { }
}
