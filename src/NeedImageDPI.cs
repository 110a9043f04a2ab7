/*
 * Asks the user for a scan resolution in DPI when it cannot be read from an image file. The text
 * box starts at 600, and the OK button is enabled only while the box holds a positive integer. OK
 * asks for confirmation below 100 and only then stores the value, which callers read back through
 * DPI.
 */
using System;
using System.Windows.Forms;

namespace ZalsaTec
{
    public partial class NeedImageDPI : Form
    {
        private int dpi;

        public NeedImageDPI(string ImageFileName)
        {
            InitializeComponent();
            lable1.Text = "Can't determine image resolution for "+System.IO.Path.GetFileName( ImageFileName) 
                        + "\n\nEnter approximate value in DPI:";
            dpi = 600;
            this.Width = 350;
            // The controls are stacked under the label after its text is set, because the two-line
            // message makes the auto-sized label taller than its designer size.
            TBX_dpi.Top = lable1.Bottom + 10;
            TBX_dpi.Text = dpi.ToString();
            BTN_OK.Top = TBX_dpi.Bottom + 30;
            BTN_OK.Enabled = true;
        }

        public int DPI { get { return dpi; } set { } }

        private void TBX_dpi_TextChanged(object sender, EventArgs e)
        { 
            try
            {
                if (Convert.ToInt32(TBX_dpi.Text) > 0)
                    BTN_OK.Enabled = true;
                else
                    BTN_OK.Enabled = false;
            }
            catch
            {
                BTN_OK.Enabled = false;
            }
        }

        private void BTN_OK_Click(object sender, EventArgs e)
        {
            int typed = Convert.ToInt32(TBX_dpi.Text);
            // Answering No keeps the dialog open, and dpi keeps its value until a value is taken.
            if (typed < 100)
            {
                if (MessageBox.Show("This would be a very low resolution scan. Are you sure?", "",
                                    MessageBoxButtons.YesNo) == DialogResult.No)
                    return;
            }
            dpi = typed;
            DialogResult = DialogResult.OK;
        }
    }
}
