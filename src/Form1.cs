using System;
using System.Windows.Forms;

namespace ExtendPictureBox
{
  /// <summary>
  /// The main window; Program renders into its pctEditor.
  /// </summary>
  public partial class Form1 : Form
  {
    public Form1()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Sets up the double buffer before Program creates Rendering on the control.
    /// </summary>
    private void Form1_Load(object sender, EventArgs e)
    {
      pctEditor.InitializeDoubleBuffer();
    }
  }
}
