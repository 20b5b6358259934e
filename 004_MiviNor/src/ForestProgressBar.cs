/*
 * Draws a progress bar entirely in OnPaint. The background color fills the control, then a
 * fraction Wartosc/Maximum of the width is drawn in one of three ways: a single gradient bar,
 * spaced gradient segments, or, in the floating mode, a bell-shaped band starting at that position
 * over a Kolor1 fill. Setters store their value and invalidate. Wartosc invalidates only while the
 * control is visible, which OnVisibleChanged tracks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MiviNor
{
  public class ForestProgressBar : Control
  {
    public enum RodzajPaskaEnum
    {
      Liniowy,
      Segmentowy,
      Plywajacy
    }

    private RodzajPaskaEnum m_rodzajPaska;

    public RodzajPaskaEnum RodzajPaska
    {
      get
      {
        return this.m_rodzajPaska;
      }
      set
      {
        this.m_rodzajPaska = value;
        this.F_odswiez();
      }
    }

    private Color m_kolor1 = Color.LightSkyBlue;

    private Color m_kolor2 = Color.CornflowerBlue;

    private Color m_kolorTlo = Color.White;

    /// <summary>
    /// Mirrors Visible, so value updates on a hidden bar skip the repaint.
    /// </summary>
    private bool m_odrysowujKontroke = true;

    private int m_wartosc = 50;

    private int m_maximum = 100;

    /// <summary>
    /// Segment width and gap in pixels; each segment advances 8 + 2 = 10 pixels by default.
    /// </summary>
    private int m_szerokoscSegmentu = 8;

    private int m_odstepMiedzySegmentami = 2;

    /// <summary>
    /// Width in pixels of the moving band in the floating mode.
    /// </summary>
    private int m_dlugoscSegmentu = 80;

    private int m_katRysowania;

    /// <summary>
    /// Disabled and without a tab stop, the bar takes no input or focus.
    /// </summary>
    public ForestProgressBar()
    {
      this.TabStop = false;
      this.Enabled = false;
      this.DoubleBuffered = true;
    }

    public Color Kolor1
    {
      get
      {
        return this.m_kolor1;
      }
      set
      {
        this.m_kolor1 = value;
        this.F_odswiez();
      }
    }

    public Color Kolor2
    {
      get
      {
        return this.m_kolor2;
      }
      set
      {
        this.m_kolor2 = value;
        this.F_odswiez();
      }
    }

    public Color KolorTlo
    {
      get
      {
        return this.m_kolorTlo;
      }
      set
      {
        this.m_kolorTlo = value;
        this.F_odswiez();
      }
    }

    private void F_odswiez()
    {
      this.Invalidate(false);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      this.m_odrysowujKontroke = this.Visible;
    }

    public int Wartosc
    {
      get
      {
        return this.m_wartosc;
      }
      set
      {
        this.m_wartosc = value;
        if (this.m_odrysowujKontroke)
        {
          this.F_odswiez();
        }
      }
    }

    public int Maximum
    {
      get
      {
        return this.m_maximum;
      }
      set
      {
        this.m_maximum = value;
        this.F_odswiez();
      }
    }

    public int SzerokoscSegmentu
    {
      get
      {
        return this.m_szerokoscSegmentu;
      }
      set
      {
        this.m_szerokoscSegmentu = value;
        this.F_odswiez();
      }
    }

    /// <summary>
    /// Values outside 0 to 360 are ignored, but the bar still repaints.
    /// </summary>
    public int KatRysowania
    {
      get
      {
        return this.m_katRysowania;
      }
      set
      {
        if (value >= 0 && value <= 360)
        {
          this.m_katRysowania = value;
        }

        this.F_odswiez();
      }
    }

    public int DlugoscSegmentu
    {
      get
      {
        return this.m_dlugoscSegmentu;
      }
      // Stores without invalidating, so the new band width appears on the next repaint.
      set
      {
        this.m_dlugoscSegmentu = value;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var graphics = e.Graphics;
      graphics.FillRectangle(new SolidBrush(this.m_kolorTlo), 0, 0, Width, Height);
      // Example: Wartosc 50, Maximum 100 and Width 200 give 100 pixels. The division is done in
      // float so small fractions are not truncated to zero first.
      var szerokoscWypelnienia = (int)(this.m_wartosc / (float)this.m_maximum * Width);
      if (this.m_rodzajPaska == RodzajPaskaEnum.Liniowy)
      {
        if (szerokoscWypelnienia <= 0)
        {
          return;
        }

        var rectangle = new Rectangle(0, 0, szerokoscWypelnienia, Height);
        var linearGradientBrush = new LinearGradientBrush(rectangle, this.m_kolor1, this.m_kolor2, (float)this.m_katRysowania);
        graphics.FillRectangle(linearGradientBrush, rectangle);
        linearGradientBrush.Dispose();
        return;
      }
      else if (this.m_rodzajPaska == RodzajPaskaEnum.Plywajacy)
      {
        // The zero width is replaced in the field itself, because LinearGradientBrush rejects an
        // empty rectangle.
        if (this.m_dlugoscSegmentu == 0)
        {
          this.m_dlugoscSegmentu = 1;
        }
        var rect = new Rectangle(0, 0, Width, Height);
        var brush = new SolidBrush(m_kolor1);
        graphics.FillRectangle(brush, rect);
        brush.Dispose();

        var linearGradientBrush = new LinearGradientBrush(new Rectangle(szerokoscWypelnienia, 0, this.m_dlugoscSegmentu, 75), this.m_kolor1, this.m_kolor2, LinearGradientMode.Horizontal);
        // Places the blend peak at the band's centre, half-way towards Kolor2, fading back to
        // Kolor1 at both edges.
        linearGradientBrush.SetSigmaBellShape(0.5f, 0.5f);
        e.Graphics.FillRectangle(linearGradientBrush, new Rectangle(szerokoscWypelnienia, 0, this.m_dlugoscSegmentu, 75));

        linearGradientBrush.Dispose();
      }
      else
      {
        if (szerokoscWypelnienia <= 0)
        {
          return;
        }

        // Only whole segments are drawn. Example: 100 pixels with a step of 10 give 10 segments at
        // x = 0, 10, … 90.
        var iloscSegmentow = szerokoscWypelnienia / (this.m_szerokoscSegmentu + this.m_odstepMiedzySegmentami);
        LinearGradientBrush linearGradientBrush = null;
        for (var i = 0; i < iloscSegmentow; i++)
        {
          var rectangle = new Rectangle(i * (this.m_szerokoscSegmentu + this.m_odstepMiedzySegmentami), 0, this.m_szerokoscSegmentu, Height);
          linearGradientBrush = new LinearGradientBrush(rectangle, this.m_kolor1, this.m_kolor2, (float)this.m_katRysowania);
          graphics.FillRectangle(linearGradientBrush, rectangle);
        }

        if (linearGradientBrush != null)
        {
          linearGradientBrush.Dispose();
        }
      }
    }
  }
}
