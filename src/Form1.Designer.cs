namespace ExtendPictureBox
{
  partial class Form1
  {
    /// <summary>
    /// Lays out the window: pctEditor fills the client area.
    /// </summary>
    private void InitializeComponent()
    {
      this.pctEditor = new ExtendPictureBox.PictureBoxEx();
      this.SuspendLayout();
      // 
      // pctEditor
      // 
      this.pctEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pctEditor.Name = "pctEditor";
      // 
      // Form1
      // 
      this.ClientSize = new System.Drawing.Size(640, 480);
      this.Controls.Add(this.pctEditor);
      this.Name = "Form1";
      this.Text = "Form1";
      this.Load += new System.EventHandler(this.Form1_Load);
      this.ResumeLayout(false);
      // Docks pctEditor now, so that no resize reaches it between Load and Rendering's callbacks.
      this.PerformLayout();
    }

    internal ExtendPictureBox.PictureBoxEx pctEditor;
  }
}
