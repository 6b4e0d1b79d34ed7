/*
 * These tests drive the program two ways. RunMain starts the assembly's entry point, and a timer
 * polls and then closes the window it opens. The other tests build Form1 directly, wrap its
 * pctEditor in a Rendering and call Renderer one frame at a time. Shot captures the control, and
 * Near and Covered compare the captured pixels with some tolerance. Parallel runs are disabled
 * because RunMain reads Application.OpenForms[0], which assumes that only one window is open.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExtendPictureBox.Tests
{
  /// <summary>
  /// What the program does, run through Program, Form1, PictureBoxEx and Rendering.
  /// </summary>
  public class ProgramTests
  {
    static readonly Color Orange = Color.FromArgb(255, 165, 0);
    static readonly Color Red = Color.FromArgb(255, 0, 0);
    static readonly Color White = Color.FromArgb(255, 255, 255);

    /// <summary>
    /// Runs Program.Main; a timer closes its window once done holds or ten seconds pass.
    /// </summary>
    static Form1 RunMain(Func<Form1, bool> done)
    {
      Form1 seen = null;
      DateTime deadline = DateTime.Now.AddSeconds(10);
      Timer timer = new Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        // The tick runs inside Main's message loop, so the first open form is the one Main
        // created. done is checked on each tick until it holds or the deadline passes.
        seen = (Form1)Application.OpenForms[0];
        if (done(seen) || DateTime.Now > deadline)
        {
          timer.Stop();
          seen.Close();
        }
      };
      timer.Start();
      // This blocks until Main's message loop ends, which only happens once the tick closes the
      // form.
      typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
      timer.Dispose();
      return seen;
    }

    static Bitmap Shot(Control c)
    {
      Bitmap b = new Bitmap(c.Width, c.Height);
      c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
      return b;
    }

    /// <summary>
    /// Antialiased edges round a little differently from frame to frame.
    /// </summary>
    static bool Near(Color a, Color b)
    {
      // This is the sum of the channel distances. For example, (250,160,5) against orange is 5+5+5
      // = 15, which is above 12 and so is not near.
      return Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B) <= 12;
    }

    /// <summary>
    /// Counts the pixels, on a 3-pixel grid, that an ellipse covers over the white background.
    /// </summary>
    static int Covered(Bitmap b)
    {
      int covered = 0;
      for (int y = 0; y < b.Height; y += 3)
        for (int x = 0; x < b.Width; x += 3)
          if (!Near(b.GetPixel(x, y), White) && b.GetPixel(x, y) != Orange)
            covered++;
      return covered;
    }

    static Form1 ShowForm()
    {
      Form1 f = new Form1();
      f.Show();
      return f;
    }

    [Fact]
    public void StartRendersUntilTheWindowIsClosed()
    {
      Color pixel = Color.Empty;
      Form1 f = RunMain(form =>
      {
        pixel = Shot(form.pctEditor).GetPixel(110, 110);
        return true;
      });

      Assert.Equal(Orange, pixel);
      // Created is false once the window is closed and Main has returned.
      Assert.False(f.Created);
    }

    [Fact]
    public void TitleShowsFps()
    {
      Form1 f = RunMain(form => form.Text.StartsWith("FPS"));

      Assert.Matches(new Regex(@"^FPS = \d+\.\d\d$"), f.Text);
    }

    [Fact]
    public void FrameDrawsEllipsesDriftingOverTheBackground()
    {
      using (Form1 f = ShowForm())
      {
        PictureBoxEx p = f.pctEditor;
        Rendering r = new Rendering(p);
        r.Renderer();
        Bitmap first = Shot(p);
        r.Renderer();
        Bitmap second = Shot(p);

        Assert.Equal(Orange, second.GetPixel(110, 110));
        int moved = 0;
        for (int y = 4; y < p.Height - 16; y += 3)
        {
          for (int x = 4; x < p.Width - 16; x += 3)
          {
            // This skips the grid points within 4 pixels of the fixed orange spot around
            // (108,108), which stays put while the ellipses move.
            if (Math.Abs(x - 108) < 4 && Math.Abs(y - 108) < 4)
              continue;
            // first at (x, y) should match second at (x+4, y+4), meaning every ellipse drifts 4
            // pixels right and 4 down per frame. The loop bounds keep x+4 and y+4 inside the
            // control.
            if (!Near(second.GetPixel(x + 4, y + 4), first.GetPixel(x, y)))
              moved++;
          }
        }
        Assert.True(Covered(first) > 0);
        Assert.Equal(0, moved);
      }
    }

    [Fact]
    public void EllipsesWrapBackPastTheEdge()
    {
      using (Form1 f = ShowForm())
      {
        PictureBoxEx p = f.pctEditor;
        Rendering r = new Rendering(p);
        // Without the wrap, every ellipse has left the control by now and only white is left.
        for (int i = 0; i < p.Width / 4 + 2; i++)
          r.Renderer();

        Assert.True(Covered(Shot(p)) > 0);
      }
    }

    [Fact]
    public void ResizeReallocatesAndRedrawsAtTheNewSize()
    {
      using (Form1 f = ShowForm())
      {
        PictureBoxEx p = f.pctEditor;
        new Rendering(p);
        Graphics before = p.GetGraphics();

        f.ClientSize = new Size(700, 520);
        Bitmap shot = Shot(p);

        Assert.Equal(f.ClientSize, p.Size);
        // The resize must replace the buffer's Graphics, not reuse the old one.
        Assert.NotSame(before, p.GetGraphics());
        Assert.Equal(Orange, shot.GetPixel(110, 110));
        // An opaque pixel near the new bottom-right corner shows that the buffer was reallocated
        // at 700×520 and redrawn.
        Assert.Equal(255, shot.GetPixel(695, 515).A);

        f.ClientSize = new Size(700, 0);
        Assert.Equal(0, p.Height);
        // The control's height is 0, yet the drawing surface stays 1 pixel high.
        Assert.Equal(1f, p.GetGraphics().VisibleClipBounds.Height);
      }
    }

    [Fact]
    public void ResizeBeforeInitializeDoubleBufferIsIgnored()
    {
      using (PictureBoxEx p = new PictureBoxEx())
      {
        p.Size = new Size(200, 100);

        // Without a buffer, a resize must neither throw nor change the requested size.
        Assert.Equal(new Size(200, 100), p.Size);
      }
    }

    [Fact]
    public void DrawToBufferDrawsTheTestPattern()
    {
      using (Form1 f = ShowForm())
      {
        PictureBoxEx p = f.pctEditor;
        p.DrawToBuffer();
        Bitmap shot = Shot(p);

        Assert.Equal(White, shot.GetPixel(p.Width - 3, 2));
        Assert.Equal(Red, shot.GetPixel(0, p.Height / 2));
        Assert.Equal(Red, shot.GetPixel(100, 100));
        Assert.Equal(Orange, shot.GetPixel(110, 110));
      }
    }

    [Fact]
    public void ClearAndGetGraphicsDrawIntoTheBuffer()
    {
      using (Form1 f = ShowForm())
      {
        PictureBoxEx p = f.pctEditor;
        p.Clear(Brushes.Blue);
        p.GetGraphics().FillRectangle(Brushes.Lime, 10, 10, 5, 5);
        p.Refresh();
        Bitmap shot = Shot(p);

        // Blue comes from Clear and lime from the rectangle drawn through GetGraphics, and both
        // reach the screen only through the buffer.
        Assert.Equal(Color.FromArgb(0, 0, 255), shot.GetPixel(2, 2));
        Assert.Equal(Color.FromArgb(0, 255, 0), shot.GetPixel(12, 12));
      }
    }
  }
}
