using System.Windows.Forms;

namespace fenbeMex
{
    /// <summary>
    /// One tab of a TabCollection; it holds the controls shown while it is selected.
    /// </summary>
    public class Tab : Control
    {
    }
}
