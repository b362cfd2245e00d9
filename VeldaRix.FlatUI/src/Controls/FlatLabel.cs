using System.Windows.Forms;

namespace VeldaRix.FlatUI.Controls
{
    /// <summary>
    /// Plain label of the flat theme.
    /// </summary>
    public class FlatLabel : Label
    {
    }
}
