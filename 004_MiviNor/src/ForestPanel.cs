/*
 * Paints a panel entirely in OnPaintBackground, in this order: the parent's background showing
 * through, an optional shadow, the fill, the border, an on-screen keyboard icon and a dashed
 * outline. Appearance properties store their value and invalidate, so the next background paint
 * picks them up. Mouse enter and leave swap the fill colors for the optional hover pair unless
 * Aktywny is set. In touch mode a mouse-down saves the fill color and border width, thickens the
 * border and fills with the border color. OnClick or F_wylaczPodswietlenieDotykowe then restores
 * the saved values and resets child text boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Common.Global;
using MiviNor.Properties;

namespace MiviNor
{
  [DefaultEvent("Click")]
  public class ForestPanel : Panel
  {
    public enum OrientacjaGradientuEnum
    {
      Pionowy,
      Poziomy
    }

    public enum ObrazKlawiaturyEnum
    {
      Brak,
      Lewo,
      Prawo
    }

    /// <summary>
    /// While true, OnMouseEnter and OnMouseLeave leave the fill colors untouched.
    /// </summary>
    private bool m_aktywny;

    /// <summary>
    /// The press highlight runs only when this is true, the touch interface is on and
    /// DotykPogrubienieRamkiPoKliknieciu is zero or more.
    /// </summary>
    private bool m_podswietlajDotykowo = true;

    public bool PodswietlajDotykowo
    {
      get
      {
        return this.m_podswietlajDotykowo;
      }
      set
      {
        this.m_podswietlajDotykowo = value;
      }
    }

    /// <summary>
    /// Outside design mode, adds one extended window style bit to the parameters the base Panel
    /// builds; the designer gets the base parameters unchanged.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        var createParams = base.CreateParams;
        if (this.DesignMode) return createParams;
        createParams.ExStyle = (createParams.ExStyle | 33554432);
        return createParams;
      }
    }

    public bool Aktywny
    {
      get
      {
        return this.m_aktywny;
      }
      set
      {
        this.m_aktywny = value;
      }
    }

    /// <summary>
    /// Border width saved by OnMouseDown and written back when the press highlight is removed.
    /// </summary>
    private int m_kopiaGrubosciRamki;

    /// <summary>
    /// Fill color saved by OnMouseDown, because the highlight overwrites m_kolor1 with the border
    /// color.
    /// </summary>
    private Color m_kopiaKoloruPanelu;

    /// <summary>
    /// The default -1 keeps the press highlight off, since every touch path checks for a value of
    /// zero or more. A value of 0 turns it on but draws no border, because OnPaintBackground
    /// strokes a border only for widths above 0.
    /// </summary>
    private int m_pogrubienieRamkiPoKliknieciu = -1;

    /// <summary>
    /// Set by a highlighted press and cleared on restore; F_wylaczPodswietlenieDotykowe does
    /// nothing unless it is set.
    /// </summary>
    private bool m_ramkaZostalaPogrubiona;

    private ObrazKlawiaturyEnum m_obrazKlawiaturyEnum = ObrazKlawiaturyEnum.Brak;

    /// <summary>
    /// The hover pair is applied only when both this and m_kolorNajechanoMyszkaTlo2 have a value;
    /// the same holds for the leave pair below.
    /// </summary>
    private Color? m_kolorNajechanoMyszkaTlo1 = new Color?();

    private Color? m_kolorNajechanoMyszkaTlo2 = new Color?();

    private Color? m_kolorOpuszczonoMyszkaTlo1 = new Color?();

    private Color? m_kolorOpuszczonoMyszkaTlo2 = new Color?();

    /// <summary>
    /// Records whether the last highlighted press found a ForestTextBox or
    /// ForestNumericValidatedTextBox child, so restore knows to reset their state.
    /// </summary>
    private bool m_etykietaWSrodkuBylaZaznaczona;

    /// <summary>
    /// Shadow size in pixels; it also shrinks the fill and the dashed outline by this amount on the
    /// right and bottom.
    /// </summary>
    private int m_cien;

    private Color m_cienKolor1 = Color.Black;

    private Color m_cienKolor2 = Color.FromArgb(64, 64, 64);

    private GraphicsPath border;

    private bool m_rysowanieBezGradientu = true;

    /// <summary>
    /// Alpha for both shadow colors; Color.FromArgb throws for values outside 0 to 255 when the
    /// shadow is painted.
    /// </summary>
    private int m_przezroczystoscCienia = 100;

    private Color m_kolorRamki = Color.Black;

    private Color m_kolor1 = GuiGlobalneUstawienia.Instance.KolorInterfejsu;

    private Color m_kolor2 = GuiGlobalneUstawienia.Instance.KolorInterfejsu;

    private Pen borderPen;

    private ForestPanel.OrientacjaGradientuEnum m_orientacjaGradientu;

    private Color? m_kolorKreskowany;

    private Color m_podswietlonyKolorRamki = Color.White;

    private bool m_podswietlony;

    private Color m_podswietlonyKolor1 = Color.Orange;

    private Color m_podswietlonyKolor2 = Color.Orange;

    /// <summary>
    /// Angle in degrees passed to LinearGradientBrush; the default 90 runs the gradient from top to
    /// bottom.
    /// </summary>
    private float m_katRysowania = 90;

    private int m_zaokraglenie;

    private int m_grubosc;

    private int m_kopiaGrubosci;

    private bool m_zaokraglajGornyLewyRog = false;

    private bool m_zaokraglajGornyPrawyRog = false;

    private bool m_zaokraglajDolnyLewyRog = false;

    private bool m_zaokraglajDolnyPrawyRog = false;

    /// <summary>
    /// UserPaint and double buffering let the overrides below do all drawing without flicker.
    /// </summary>
    public ForestPanel()
    {
      this.TabStop = false;
      this.Margin = new Padding(0, 0, 0, 0);
      this.SetStyle(ControlStyles.UserPaint, true);
      this.DoubleBuffered = true;
      this.CausesValidation = false;
    }

    public int DotykPogrubienieRamkiPoKliknieciu
    {
      get
      {
        return this.m_pogrubienieRamkiPoKliknieciu;
      }
      set
      {
        this.m_pogrubienieRamkiPoKliknieciu = value;
      }
    }

    public ObrazKlawiaturyEnum DotykObrazKlawiatury
    {
      get
      {
        return this.m_obrazKlawiaturyEnum;
      }
      set
      {
        this.m_obrazKlawiaturyEnum = value;
        // Invalidate(false) repaints this panel without invalidating its child controls.
        this.Invalidate(false);
      }
    }

    /// <summary>
    /// Passes null as the event arguments. The override ignores them, but the base call raises
    /// MouseLeave with null, so handlers must cope with that.
    /// </summary>
    public void F_zasymulujZdarzenieOnMouseLeave()
    {
      this.OnMouseLeave(null);
    }

    public Color? KolorNajechanoMyszkaTlo1
    {
      get
      {
        return this.m_kolorNajechanoMyszkaTlo1;
      }
      set
      {
        this.m_kolorNajechanoMyszkaTlo1 = value;
      }
    }

    public Color? KolorNajechanoMyszkaTlo2
    {
      get
      {
        return this.m_kolorNajechanoMyszkaTlo2;
      }
      set
      {
        this.m_kolorNajechanoMyszkaTlo2 = value;
      }
    }

    public Color? KolorOpuszczonoMyszkaTlo1
    {
      get
      {
        return this.m_kolorOpuszczonoMyszkaTlo1;
      }
      set
      {
        this.m_kolorOpuszczonoMyszkaTlo1 = value;
      }
    }

    public Color? KolorOpuszczonoMyszkaTlo2
    {
      get
      {
        return this.m_kolorOpuszczonoMyszkaTlo2;
      }
      set
      {
        this.m_kolorOpuszczonoMyszkaTlo2 = value;
      }
    }

    /// <summary>
    /// Hover colors go straight into m_kolor1 and m_kolor2, replacing the configured fill until the
    /// leave pair, if set, replaces them again.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
      if (this.m_kolorNajechanoMyszkaTlo1.HasValue && this.m_kolorNajechanoMyszkaTlo2.HasValue && !this.m_aktywny)
      {
        this.m_kolor1 = this.m_kolorNajechanoMyszkaTlo1.Value;
        this.m_kolor2 = this.m_kolorNajechanoMyszkaTlo2.Value;
        this.Invalidate();
      }

      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      if (this.m_kolorOpuszczonoMyszkaTlo1.HasValue && this.m_kolorOpuszczonoMyszkaTlo2.HasValue && !this.m_aktywny)
      {
        this.m_kolor1 = this.m_kolorOpuszczonoMyszkaTlo1.Value;
        this.m_kolor2 = this.m_kolorOpuszczonoMyszkaTlo2.Value;
        this.Invalidate();
      }

      base.OnMouseLeave(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Like the leave simulation, this passes null, so MouseDown handlers receive null arguments.
    /// </summary>
    public void F_zasymulujZdarzenieOnMouseDown()
    {
      this.OnMouseDown(null);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Cleared on every press so a text box found by an earlier press does not trigger a reset
      // now.
      this.m_etykietaWSrodkuBylaZaznaczona = false;
      if (KontrolkiUstawienia.InterfejsDotykowy && this.m_podswietlajDotykowo && this.m_pogrubienieRamkiPoKliknieciu >= 0)
      {
        // Child text boxes are set to the Brak state while the panel is held down.
        foreach (Control control in this.Controls)
        {
          if (control is ForestTextBox)
          {
            this.m_etykietaWSrodkuBylaZaznaczona = true;
            ((ForestTextBox)control).Stan = ForestTextBox.StanEnum.Brak;
          }
          else if (control is ForestNumericValidatedTextBox)
          {
            this.m_etykietaWSrodkuBylaZaznaczona = true;
            ((ForestNumericValidatedTextBox)control).Stan = ForestNumericValidatedTextBox.StanEnum.Brak;
          }
        }

        // Save before the setters below run, since Kolor1 overwrites m_kolor1 and RamkaGrubosc
        // overwrites m_grubosc.
        this.m_kopiaKoloruPanelu = this.m_kolor1;
        this.m_kopiaGrubosciRamki = this.m_grubosc;
        this.RamkaGrubosc = this.m_pogrubienieRamkiPoKliknieciu;
        // The panel is filled with its own border color for the duration of the press.
        this.Kolor1 = this.m_kolorRamki;
        this.m_ramkaZostalaPogrubiona = true;
        // Update paints at once, so the highlight is visible before any MouseDown or Click handler
        // does lengthy work.
        this.Update();
      }

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Undoes a press highlight without a click, for example when the press is cancelled. Text
    /// boxes go to Karetka if empty and to Zaznaczenie otherwise. Example: an empty ForestTextBox
    /// returns to Karetka, while one holding "12" returns to Zaznaczenie.
    /// </summary>
    public void F_wylaczPodswietlenieDotykowe()
    {
      if (KontrolkiUstawienia.InterfejsDotykowy && this.m_pogrubienieRamkiPoKliknieciu >= 0 && this.m_ramkaZostalaPogrubiona)
      {
        if (m_etykietaWSrodkuBylaZaznaczona)
        {
          foreach (Control control in this.Controls)
          {
            if (control is ForestTextBox)
            {
              if (((ForestTextBox)control).Text == string.Empty)
              {
                ((ForestTextBox)control).Stan = ForestTextBox.StanEnum.Karetka;
              }
              else
              {
                ((ForestTextBox)control).Stan = ForestTextBox.StanEnum.Zaznaczenie;
              }
            }
            else if (control is ForestNumericValidatedTextBox)
            {
              if (((ForestNumericValidatedTextBox)control).Text == string.Empty)
              {
                ((ForestNumericValidatedTextBox)control).Stan = ForestNumericValidatedTextBox.StanEnum.Karetka;
              }
              else
              {
                ((ForestNumericValidatedTextBox)control).Stan = ForestNumericValidatedTextBox.StanEnum.Zaznaczenie;
              }
            }
          }
        }

        // Restored through the setters so the panel invalidates; Update then repaints before
        // returning.
        this.RamkaGrubosc = this.m_kopiaGrubosciRamki;
        this.Kolor1 = this.m_kopiaKoloruPanelu;
        this.m_ramkaZostalaPogrubiona = false;
        this.Update();
      }
    }

    public void F_zasymulujZdarzenieOnClick()
    {
      this.OnClick(null);
    }

    /// <summary>
    /// The highlight is restored before the base call raises Click, so handlers see the panel in
    /// its normal look. Here text boxes always become Zaznaczenie, whatever their text.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
      if (KontrolkiUstawienia.InterfejsDotykowy && this.m_podswietlajDotykowo && this.m_pogrubienieRamkiPoKliknieciu >= 0)
      {
        if (m_etykietaWSrodkuBylaZaznaczona)
        {
          foreach (Control control in this.Controls)
          {
            if (control is ForestTextBox)
            {
              ((ForestTextBox)control).Stan = ForestTextBox.StanEnum.Zaznaczenie;
            }
            else if (control is ForestNumericValidatedTextBox)
            {
              ((ForestNumericValidatedTextBox)control).Stan = ForestNumericValidatedTextBox.StanEnum.Zaznaczenie;
            }
          }
        }

        this.RamkaGrubosc = this.m_kopiaGrubosciRamki;
        this.Kolor1 = this.m_kopiaKoloruPanelu;
        this.m_ramkaZostalaPogrubiona = false;
        this.Update();
      }

      base.OnClick(e);
    }

    /// <summary>
    /// A size change repaints, since fill, border and icon positions all derive from Width and
    /// Height.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      this.Invalidate(false);
    }

    public int Cien
    {
      get
      {
        return this.m_cien;
      }
      set
      {
        this.m_cien = value;
        this.Invalidate(false);
      }
    }

    /// <summary>
    /// Builds a path of four corner arcs, each of diameter depth, clockwise from the top-left.
    /// Example: r = (0,0,100,40) and depth 10 put the arcs' bounding squares at (0,0), (90,0),
    /// (90,30) and (0,30).
    /// </summary>
    public static GraphicsPath GetRoundPath(Rectangle r, int depth)
    {
      var graphicsPath = new GraphicsPath();
      graphicsPath.AddArc((float)r.X, (float)r.Y, (float)depth, (float)depth, 180f, 90f);
      graphicsPath.AddArc((float)(r.X + r.Width - depth), (float)r.Y, (float)depth, (float)depth, 270f, 90f);
      graphicsPath.AddArc((float)(r.X + r.Width - depth), (float)(r.Y + r.Height - depth), (float)depth, (float)depth, 0f, 90f);
      graphicsPath.AddArc((float)r.X, (float)(r.Y + r.Height - depth), (float)depth, (float)depth, 90f, 90f);
      // Joins the last arc back up the left edge; with the example above it runs from (0,30) to
      // (0,5).
      graphicsPath.AddLine(r.X, r.Y + r.Height - depth, r.X, r.Y + depth / 2);
      return graphicsPath;
    }

    public Color CienKolor1
    {
      get
      {
        return this.m_cienKolor1;
      }
      set
      {
        this.m_cienKolor1 = value;
      }
    }

    public Color CienKolor2
    {
      get
      {
        return this.m_cienKolor2;
      }
      set
      {
        this.m_cienKolor2 = value;
      }
    }

    public OrientacjaGradientuEnum OrientacjaGradientu
    {
      get
      {
        return this.m_orientacjaGradientu;
      }
      set
      {
        this.m_orientacjaGradientu = value;
      }
    }

    /// <summary>
    /// The caller owns the returned brush and disposes it. Podswietlony picks the highlighted color
    /// pair over m_kolor1/m_kolor2. Because RysowanieBezGradientu reports true, the solid branch is
    /// taken and only the first color of the chosen pair is used.
    /// </summary>
    private Brush F_zwrocBrush(Rectangle obszar)
    {
      if (this.m_kolor1 == this.m_kolor2 || this.RysowanieBezGradientu)
      {
        SolidBrush solidBrush = null;
        if (this.m_podswietlony)
        {
          solidBrush = new SolidBrush(this.m_podswietlonyKolor1);
        }
        else
        {
          solidBrush = new SolidBrush(this.m_kolor1);
        }

        return solidBrush;
      }

      LinearGradientBrush linearGradientBrush = null;
      if (this.m_podswietlony)
      {
        linearGradientBrush = new LinearGradientBrush(obszar, this.m_podswietlonyKolor1, this.m_podswietlonyKolor2, this.m_katRysowania);
      }
      else
      {
        linearGradientBrush = new LinearGradientBrush(obszar, this.m_kolor1, this.m_kolor2, this.m_katRysowania);
      }

      return linearGradientBrush;
    }

    /// <summary>
    /// Reports true whatever is assigned.
    /// </summary>
    public bool RysowanieBezGradientu
    {
      get
      {
        return true;
      }
      set
      {
        this.m_rysowanieBezGradientu = true;
      }
    }

    public int PrzezroczystoscCienia
    {
      get
      {
        return this.m_przezroczystoscCienia;
      }
      set
      {
        this.m_przezroczystoscCienia = value;
      }
    }

    /// <summary>
    /// Overridden without calling base, so Paint event handlers are not raised; all drawing is done
    /// in OnPaintBackground.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
    }

    /// <summary>
    /// Runs the layers in a fixed order: parent, shadow, fill, border, keyboard icon, then dashed
    /// outline. Each layer draws over the one before it.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs bg)
    {
      // The container keeps the translation from leaking into this panel's own drawing. Shifting
      // by -Left,-Top makes the parent draw its own coordinates onto ours. Example: at Left 20,
      // Top 10, the parent's point (20,10) lands at our (0,0).
      var graphicsContainer = bg.Graphics.BeginContainer();
      bg.Graphics.TranslateTransform((float)(-this.Left), (float)(-this.Top));
      // The clip rectangle is Bounds, which is in the parent's coordinates and matches the
      // translated origin.
      var pe = new PaintEventArgs(bg.Graphics, this.Bounds);
      // With no rounding and no shadow, the parent is painted only inside the loop over
      // ForestLabel children. Otherwise the parent's background alone is painted once.
      if (this.m_zaokraglenie <= 1 && this.m_cien <= 0)
      {
        foreach (var forestLabel in Controls.OfType<ForestLabel>())
        {
          this.InvokePaintBackground(this.Parent, pe);
          this.InvokePaint(this.Parent, pe);
        }
      }
      else
      {
        this.InvokePaintBackground(this.Parent, pe);
      }

      // Reset so the following drawing uses client coordinates again.
      bg.Graphics.ResetTransform();
      bg.Graphics.EndContainer(graphicsContainer);
      bg.Graphics.SmoothingMode = SmoothingMode.HighQuality;
      var rectangle = this.ClientRectangle;
      if (this.m_cien > 0)
      {
        rectangle.Inflate(-1, -1);
        // m_zaokraglenie is raised from 0 to 1 only while the shadow path is built, then put back.
        var zapamietaneZaokraglenie = this.m_zaokraglenie;
        if (this.m_zaokraglenie == 0)
        {
          this.m_zaokraglenie = 1;
        }

        this.border = this.RoundRectangle(rectangle, true);
        // Example: with Cien 3 on a 100x40 panel the gradient spans (7,7,90,40). The filled area
        // is still the border path, so this rectangle only positions the gradient.
        var rect = new Rectangle(this.m_cien + 4, this.m_cien + 4, Width - 10, Height);
        // LinearGradientBrush rejects an empty rectangle, which happens when Width is exactly 10.
        if (rect.Height != 0 && rect.Width != 0)
        {
          var drawColor = Color.FromArgb(this.m_przezroczystoscCienia, this.m_cienKolor1);
          var drawColor2 = Color.FromArgb(this.m_przezroczystoscCienia, this.m_cienKolor2);
          var linearGradientBrush = new LinearGradientBrush(rect, drawColor, drawColor2, 45f);
          bg.Graphics.FillPath(linearGradientBrush, this.border);
          linearGradientBrush.Dispose();
        }

        this.m_zaokraglenie = zapamietaneZaokraglenie;
      }

      if (this.m_zaokraglenie == 0)
      {
        // Starting at -1,-1 with one extra pixel covers the client edges. Example: 100x40 with no
        // shadow fills (-1,-1,101,41); with Cien 3 it fills (-1,-1,98,38), leaving a strip on the
        // right and bottom for the shadow.
        var rect2 = new Rectangle(-1, -1, Width + 1 - this.m_cien, Height + 1 - this.m_cien);
        if (this.m_kolor1 != this.m_kolor2)
        {
          var brush = this.F_zwrocBrush(rect2);
          bg.Graphics.FillRectangle(brush, rect2);
          brush.Dispose();
        }
        else
        {
          var brush2 = this.F_zwrocBrush(rect2);
          bg.Graphics.FillRectangle(brush2, rect2);
          brush2.Dispose();
        }
      }
      else
      {
        // Shrinks the rectangle again, so with a shadow the fill and border sit two pixels inside
        // the client area.
        rectangle.Inflate(-1, -1);
        this.border = this.RoundRectangle(rectangle, false);
        var rect3 = new Rectangle(-1, -1, Width - this.m_cien, Height - this.m_cien);
        // Same empty-rectangle guard as for the shadow, since F_zwrocBrush may build a
        // LinearGradientBrush from rect3.
        if (rect3.Height != 0 && rect3.Width != 0)
        {
          if (this.m_kolor1 != this.m_kolor2)
          {
            Brush brush3 = null;
            brush3 = this.F_zwrocBrush(rect3);
            bg.Graphics.FillPath(brush3, this.border);
            brush3.Dispose();
          }
          else
          {
            Brush brush4 = null;
            brush4 = this.F_zwrocBrush(rect3);
            bg.Graphics.FillPath(brush4, this.border);
            brush4.Dispose();
          }
        }
      }

      // The border follows the current rectangle, so its inset depends on which branches ran
      // above. Its color switches to PodswietlonyKolorRamki while Podswietlony is set.
      if (this.m_grubosc > 0)
      {
        this.border = this.RoundRectangle(rectangle, false);
        this.borderPen = this.m_podswietlony ? new Pen(this.m_podswietlonyKolorRamki, (float)this.m_grubosc) : new Pen(this.m_kolorRamki, (float)this.m_grubosc);
        bg.Graphics.DrawPath(this.borderPen, this.border);
      }

      // The keyboard icon is drawn only when the touch interface is on, even if
      // DotykObrazKlawiatury is set.
      if (this.m_obrazKlawiaturyEnum != ObrazKlawiaturyEnum.Brak && KontrolkiUstawienia.InterfejsDotykowy)
      {
        bg.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        var margines = 5;
        var szerokoscIkony = 31;
        var wysokoscIkony = 31;
        // Shrinks the 31x31 icon when the panel is too short for it. Example: with Height 30, 31 +
        // 5 > 30, so the height becomes 20 and the width comes from scaling 31x31 to a target of
        // 25.
        if (wysokoscIkony + margines > Height)
        {
          szerokoscIkony = Funkcje.F_zwrocWyskalowanyRozmiar(new Size(szerokoscIkony, wysokoscIkony), Height - 5, false).Width;
          wysokoscIkony = Height - 10;
        }

        // Lewo places the icon at the top-left margin; any other non-Brak value places it against
        // the right edge.
        if (this.m_obrazKlawiaturyEnum == ObrazKlawiaturyEnum.Lewo)
        {
          var rect4 = new Rectangle(margines, margines, szerokoscIkony, wysokoscIkony);
          bg.Graphics.DrawImage(Resources.klawiatura_ekranowa2, rect4);
        }
        else
        {
          var rect5 = new Rectangle(this.Width - margines - szerokoscIkony, margines, szerokoscIkony, wysokoscIkony);
          bg.Graphics.DrawImage(Resources.klawiatura_ekranowa2, rect5);
        }
      }

      if (this.m_kolorKreskowany.HasValue)
      {
        // The outline is inset by Cien on the right and bottom, matching the fill.
        var rect6 = new Rectangle(0, -1, Width - 1 - this.m_cien, Height - this.m_cien);
        var pen = new Pen(this.m_kolorKreskowany.Value, 5f)
        {
          DashStyle = DashStyle.DashDotDot
        };
        bg.Graphics.DrawRectangle(pen, rect6);
        pen.Dispose();
      }
    }

    /// <summary>
    /// Null turns the dashed outline off.
    /// </summary>
    public Color? KolorKreskowany
    {
      get
      {
        return this.m_kolorKreskowany;
      }
      set
      {
        this.m_kolorKreskowany = value;
        this.Invalidate();
      }
    }

    /// <summary>
    /// Switches the fill and border to the Podswietlony colors on the next paint.
    /// </summary>
    public virtual bool Podswietlony
    {
      get
      {
        return this.m_podswietlony;
      }
      set
      {
        this.m_podswietlony = value;
        this.F_odswiez();
      }
    }

    public virtual Color KolorRamki
    {
      get
      {
        return this.m_kolorRamki;
      }
      set
      {
        this.m_kolorRamki = value;
        this.F_odswiez();
      }
    }

    public virtual Color Kolor1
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

    public virtual Color Kolor2
    {
      get
      {
        return this.m_kolor1;
      }

      set
      {
      }
    }

    public virtual Color PodswietlonyKolorRamki
    {
      get
      {
        return this.m_podswietlonyKolorRamki;
      }
      set
      {
        this.m_podswietlonyKolorRamki = value;
        this.F_odswiez();
      }
    }

    public virtual Color PodswietlonyKolor1
    {
      get
      {
        return this.m_podswietlonyKolor1;
      }
      set
      {
        this.m_podswietlonyKolor1 = value;
        this.F_odswiez();
      }
    }

    public virtual Color PodswietlonyKolor2
    {
      get
      {
        return this.m_podswietlonyKolor2;
      }
      set
      {
        this.m_podswietlonyKolor2 = value;
        this.F_odswiez();
      }
    }

    public virtual int RamkaZaokraglenie
    {
      get
      {
        return this.m_zaokraglenie;
      }

      set
      {
      }
    }

    public virtual int RamkaGrubosc
    {
      get
      {
        return this.m_grubosc;
      }
      set
      {
        this.m_kopiaGrubosci = value;
        this.m_grubosc = value;
        this.F_odswiez();
      }
    }

    private void F_odswiez()
    {
      this.Invalidate(false);
    }

    /// <summary>
    /// Values outside 0 to 360 are ignored but still trigger a repaint. Example: 400 keeps the
    /// previous angle.
    /// </summary>
    public float KatRysowania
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

    /// <summary>
    /// Returns a closed path of just the rectangle r, whatever doCieniowania and m_zaokraglenie
    /// are; the caller stores it in border.
    /// </summary>
    private GraphicsPath RoundRectangle(Rectangle r, bool doCieniowania)
    {
      var graphicsPath = new GraphicsPath();
      graphicsPath.AddRectangle(r);
      graphicsPath.CloseFigure();
      return graphicsPath;
    }
  }
}
