using System;
using System.Drawing;

namespace ExtendPictureBox
{
  /// <summary>
  /// Dummy class that use the PictureBoxEx as a rendering output.
  /// </summary>
  class Rendering
  {
    /// <summary>
    /// In this example we need a reference to the pictureBoxEx, the rest of the data
    /// can be anything needed to perform your rendering of frames in its surface.
    /// These data can change from spectators, to meshes and entities, or interface information.
    /// E.g. remember to transform the refGraphics Fly Postition 0,0 from 'top left' to 'center screen'
    ///      according to your drawing system.
    /// </summary>
    private Pen penRed = new Pen(Color.Red);
    private Graphics g;
    private GraphicsCallBack graphicsCallBack;
    private RenderCallBack renderCallBack;
    private PictureBoxEx pcb;

    private const int N_PRIMITIVE = 300;
    /// <summary>
    /// One rectangle and one pen per ellipse, indexed together; loops run over coords.Length.
    /// </summary>
    private Rectangle[] coords = new Rectangle[N_PRIMITIVE];
    private Pen[] colors = new Pen[N_PRIMITIVE];
    private Bitmap background = new Bitmap(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Caffè.bmp"));

    /// <summary>
    /// The reference can be stored and updated any time you need
    /// by using the InitBuffer method or if the rendering control has changed its size.
    /// </summary>
    public Rendering(PictureBoxEx p)
    {
      pcb = p;

      // SetRefGraphicsCallBack calls back at once with the buffer graphics, so
      // InitializeDoubleBuffer must already have run on the control.
      graphicsCallBack = new GraphicsCallBack(UpdateGraphicsRef);
      pcb.SetRefGraphicsCallBack(graphicsCallBack);

      renderCallBack = new RenderCallBack(Renderer);
      pcb.SetRendererCallBack(renderCallBack);

      Random rnd = new Random();

      for (int i = 0; i < coords.Length; i++)
      {

        // Random.Next throws if the upper bound is below 20, so the control must be at least 60
        // pixels in each direction when this runs.
        int minx = rnd.Next(20, pcb.Width - 40);
        int miny = rnd.Next(20, pcb.Height - 40);
        // The third and fourth arguments are width and height, not a right and bottom edge, so an
        // ellipse can extend past the control before it wraps.
        coords[i] = new Rectangle(minx, miny, minx + rnd.Next(0, pcb.Width - minx - 20),
        miny + rnd.Next(0, pcb.Height - miny - 20));



        // Alpha is random too, which is what makes the ellipses translucent; Next(0, 255) never
        // returns 255.
        colors[i] = new Pen(Color.FromArgb(rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255), rnd.Next(0, 255)));

      }
    }


    //Callback function implementation
    public void UpdateGraphicsRef(Graphics gr)
    {
      g = gr;
    }

    //Callback function implementation
    public void Renderer()
    {

      // Drawing the background first erases the previous frame in the buffer.
      g.DrawImage(background, 0, 0, pcb.Width, pcb.Height);

      for (int i = 0; i < coords.Length; i++)
      {

        // Ellipses drift 4 pixels right and down per frame and jump back to 0 once the left or top
        // edge passes the control's edge.
        if ((coords[i].X += 4) > pcb.Width)
        {
          coords[i].X = 0;
        }

        if ((coords[i].Y += 4) > pcb.Height)
        {
          coords[i].Y = 0;
        }

        // The pen's Brush getter returns a new brush on each call, so each one is disposed here.
        using (Brush brush = colors[i].Brush)
        {
          g.FillEllipse(brush, coords[i]);
        }
      }

      g.FillRectangle(Brushes.Orange, 110, 110, 1, 1);
      // Refresh triggers OnPaint, which copies the finished buffer to the screen.
      pcb.Refresh();

    }


  }
}
