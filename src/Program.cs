/*
 * Shows the form, wraps its picture box in a Rendering, then draws frames until the form closes,
 * putting frames per second in the title.
 */
using System;
using System.Windows.Forms;

namespace ExtendPictureBox
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {

      Form1 f = new Form1();
      f.Show();

      Rendering rend = new Rendering(f.pctEditor);

      int tickStart = Environment.TickCount;
      int frameCounter = 0;

      while (f.Created)
      {

        rend.Renderer();
        frameCounter++;
        int tickFinal = Environment.TickCount;
        if (tickFinal - tickStart > 1000)
        {
          // For example, 60 frames over 1016 ms shows "FPS = 59.06".
          f.Text = String.Format("FPS = {0:F2}", (frameCounter * 1000) / (double)(tickFinal - tickStart));
          tickStart = tickFinal;
          frameCounter = 0;
        }

        // Handles pending window messages, so the form stays responsive and the loop ends once the
        // form is closed.
        Application.DoEvents();

      }
    }
  }
}
