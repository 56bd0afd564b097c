using System.Windows.Forms;

namespace ASCOM.IMG1S2S
{
    /// <summary>
    /// The fast-settings form that Camera creates. It has no controls yet.
    /// </summary>
    public class FastSetting : Form
    {
    }
}
