using System;
using System.Windows.Forms;
using System.Drawing;

namespace ExtendPictureBox
{
  #region Delegates

  /// <summary>
  /// Response to the PictureBoxEx's OnResize methods,
  /// use *refGraphics.ClipBounds* to guess the required size of the buffer
  /// for double buffering.
  /// </summary>
  /// 
  public delegate void GraphicsCallBack(Graphics gr);
  /// <summary>
  /// Call within your rendering loop or to request redraw your image.
  /// </summary>
  public delegate void RenderCallBack();
  #endregion

  public class PictureBoxEx : PictureBox
  {


    #region Properties
    /// <summary>
    /// Objects for double buffering. 
    /// </summary>


    private BufferedGraphicsContext myContext;
    private BufferedGraphics grafx; // reference to the managed double buffer

    private GraphicsCallBack refGraphicsCallBack;
    private RenderCallBack refRenderCallBack;

    private Pen penRed = new Pen(Color.Red);
    #endregion


    #region Methods
    /// <summary>
    /// Can be copied into your constructor, it mainly turns off WIN32's default PictureBox
    /// repainting rules and uses your rules.
    /// Default painting is disabled, double buffering is mandatory to use your custom OnPaint method.
    /// </summary>
    public PictureBoxEx()
    {
      // With all painting in OnPaint and the background erase skipped, the buffer copy does not
      // flicker.
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>
    /// Non managed double buffering to render to this control
    /// call this periodically to update the buffer size.
    /// e.g. in your Main Form Load
    /// </summary>
    public void InitializeDoubleBuffer()
    {
      // Creates a BufferedGraphicsContext for this application domain.
      myContext = new BufferedGraphicsContext();

      //  This Increases this.Width and this.Height by +1,
      //  buffer will draw 1 pixel outside the dimensions of the PictureBox control ?!?!?!

      myContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
      // The control must have a window handle and nonzero size before this call, because
      // CreateGraphics and Allocate need them.
      // The screen Graphics is only needed while allocating; OnPaint renders to e.Graphics.
      using (Graphics screen = CreateGraphics())
      {
        grafx = myContext.Allocate(screen, new Rectangle(0, 0, Width, Height));
      }



    }

    /// <summary>
    /// Only copies the off-screen buffer; all drawing happens through the callbacks or
    /// DrawToBuffer.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      grafx.Render(e.Graphics);
    }

    /// <summary>
    /// Called if the main window resize event occours.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      // Resize events that arrive before InitializeDoubleBuffer are ignored because there is no
      // context to allocate from.
      if (myContext == null)
        return;

      //  This Increases this.Width and this.Height by +1,
      //  buffer will draw 1 pixel outside the dimensions of the PictureBox control ?!?!?!
      myContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);

      if (grafx != null)
      {
        // The old buffer is disposed before reallocating, so callers must not keep a Graphics
        // taken from it.
        grafx.Dispose();
        grafx = null;
      }

      // Initialize the double buffer 
      using (Graphics screen = CreateGraphics())
      {
        grafx = myContext.Allocate(screen,
        new Rectangle(0, 0, this.Width, this.Height > 0 ? this.Height : 1));
      }

      // Both callbacks must be set before any resize after initialization, otherwise Invoke throws
      // on null; the renderer gets the new Graphics first, then redraws into it.
      refGraphicsCallBack.Invoke(grafx.Graphics);
      refRenderCallBack.Invoke();

    }



    public void Clear(System.Drawing.Brush color)
    {
      grafx.Graphics.FillRectangle(color, 0, 0, Width, Height);
    }

    public Graphics GetGraphics()
    {
      return grafx.Graphics;
    }

    public void SetRefGraphicsCallBack(GraphicsCallBack r)
    {
      refGraphicsCallBack = r;
      refGraphicsCallBack.Invoke(grafx.Graphics);
    }

    public void SetRendererCallBack(RenderCallBack r)
    {
      refRenderCallBack = r;
    }


    public void DrawToBuffer()
    {

      grafx.Graphics.FillRectangle(Brushes.White, 0, 0, Width, Height);

      for (int i = 1; i <= 100; i++)
        grafx.Graphics.DrawEllipse(penRed, 0, 0, Width / i, Height / i);

      grafx.Graphics.DrawLine(penRed, 100, 100, 100, 100);
      grafx.Graphics.DrawRectangle(penRed, 100, 100, 1, 1);
      grafx.Graphics.FillRectangle(Brushes.Orange, 110, 110, 1, 1);


      Refresh();

    }
    #endregion
  }


}
