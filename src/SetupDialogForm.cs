using System;
using System.Windows.Forms;

namespace ASCOM.IMG1S2S
{
    public partial class SetupDialogForm : Form
    {
        public SetupDialogForm()
        {
            InitializeComponent();
        }

        private void trackBarGain_Scroll(object sender, EventArgs e)
        {
            labelGainNum.Text = trackBarGain.Value.ToString();
        }
    }
}
