// Stand-in for Grasshopper (the host that loads the plug-in): editor window, canvas, fonts, drawing helpers and the GUI controls.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public static class GH_FontServer
    {
        public static Font Standard { get; } = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Regular);
        public static Font StandardBold { get; } = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Bold);

        public static int StringWidth(string text, Font font)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
                return (int)Math.Ceiling(graphics.MeasureString(text, font).Width);
        }
    }
}

namespace Grasshopper.Getters
{
    public static class GH_RectangleGetter
    {
        /// <summary>The world-XY rectangle around the selected objects of the active document; null when none is selected.</summary>
        public static GH_Rectangle GetRectangle()
        {
            // Grasshopper's rectangle getter asks the user to draw a rectangle in a Rhino
            // viewport. This stub never prompts: it bounds the objects already selected and lays
            // that box, flattened, on a world-XY plane at the box's minimum corner. For example, a
            // box from (1,2,0) to (4,6,3) gives a 3 by 4 rectangle at (1,2,0).
            var selected = RhinoDoc.ActiveDoc?.Objects.GetSelectedObjects(false, false).ToList();
            if (selected == null || selected.Count == 0) return null;
            var box = BoundingBox.Empty;
            foreach (var obj in selected) box.Union(obj.Geometry.GetBoundingBox(true));
            var plane = Plane.WorldXY;
            plane.Origin = box.Min;
            return new GH_Rectangle(new Rectangle3d(plane, box.Max.X - box.Min.X, box.Max.Y - box.Min.Y));
        }
    }
}

namespace Grasshopper.GUI.Canvas
{
    public class GH_Canvas : UserControl
    {
        public GH_Canvas()
        {
            BackColor = Color.FromArgb(212, 208, 200);
            Document = new GH_Document();
        }

        public GH_Document Document { get; set; }
    }
}

namespace Grasshopper.GUI
{
    public static class GH_GraphicsUtil
    {
        /// <summary>Draws the text centred on the given point.</summary>
        public static void RenderCenteredText(Graphics graphics, string text, Font font, Color colour, PointF location)
        {
            using (var brush = new SolidBrush(colour))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                graphics.DrawString(text, font, brush, location, format);
        }
    }

    /// <summary>
    /// The editor window: Controls[0] is the body panel whose Controls[1] is the toolbar (Controls[0]
    /// holds the canvas), Controls[1] the main menu. Creating it makes it Instances.DocumentEditor,
    /// creates its canvas as Instances.ActiveCanvas and raises Instances.CanvasCreated.
    /// </summary>
    public class GH_DocumentEditor : Form
    {
        public GH_DocumentEditor()
        {
            Text = "Grasshopper";
            Size = new Size(1000, 700);
            var menu = new MenuStrip { Name = "mnuMain", Dock = DockStyle.Top };
            var toolbar = new ToolStrip { Name = "tlbMain", Dock = DockStyle.Top };
            var canvasHost = new Panel { Dock = DockStyle.Fill };
            var body = new Panel { Dock = DockStyle.Fill };
            body.Controls.Add(canvasHost);
            body.Controls.Add(toolbar);
            Controls.Add(body);
            Controls.Add(menu);
            MainMenuStrip = menu;

            Instances.DocumentEditor = this;
            Canvas = new GH_Canvas { Dock = DockStyle.Fill };
            canvasHost.Controls.Add(Canvas);
            Instances.ActiveCanvas = Canvas;
            Instances.OnCanvasCreated(Canvas);
        }

        public GH_Canvas Canvas { get; }
    }

    public enum GH_SliderInputMode { Float, Integer, Even, Odd }

    public class GH_ColourPicker : UserControl
    {
        Color m_colour = Color.Black;
        public bool AllowNumericInput { get; set; }
        public bool ShowAlphaSlider { get; set; }
        public bool ShowChannelSliders { get; set; }
        public Color Colour { get => m_colour; set { m_colour = value; Invalidate(); } }

        /// <summary>
        /// The three option flags are ignored. This only fills the padded client area with the
        /// colour, whereas Grasshopper's picker draws interactive colour controls.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(m_colour))
                e.Graphics.FillRectangle(brush, Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
        }
    }

    public class GH_DigitScroller : UserControl
    {
        public bool AllowRadixDrag { get; set; }
        public bool AllowTextInput { get; set; }
        public int DecimalPlaces { get; set; }
        public int Digits { get; set; }
        public decimal MaximumValue { get; set; }
        public decimal MinimumValue { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public int Radix { get; set; }
        public bool ShowTextInputOnDoubleClick { get; set; }
        public bool ShowTextInputOnKeyDown { get; set; }
        public decimal Value { get; set; }

        /// <summary>
        /// Only the formatted value is drawn. Mouse and keys do nothing here, unlike Grasshopper's
        /// draggable scroller, and Digits, Radix and the limits go unused.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var text = Prefix + Value.ToString("F" + DecimalPlaces) + Suffix;
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.VerticalCenter);
        }
    }

    public class GH_Label : Label { }

    public class GH_IconLabel : Label
    {
        public Image LabelIcon { get => Image; set => Image = value; }
    }

    public class GH_Slider_Obsolete : UserControl
    {
        public string DisplayFormat { get; set; }
        public bool DrawRail { get; set; }
        public Color GripBackColor { get; set; }
        public Color GripForeColor { get; set; }
        public double Max { get; set; }
        public double Min { get; set; }
        public string NumericFormat { get; set; }
        public GH_SliderInputMode TextInputMode { get; set; }
        public int TickFrequency { get; set; }
        public double Value { get; set; }
        public float ValueF { get => (float)Value; set => Value = value; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = Height / 2;
            if (DrawRail) e.Graphics.DrawLine(SystemPens.ControlDark, 4, y, Width - 4, y);
            double t = Max > Min ? (Value - Min) / (Max - Min) : 0;
            int x = 4 + (int)(t * (Width - 8));
            using (var brush = new SolidBrush(GripBackColor))
                e.Graphics.FillRectangle(brush, x - 4, y - 8, 8, 16);
        }
    }

    public class GH_FontList : UserControl
    {
        public string DisplayText { get; set; }
        public string Filter { get; set; }
        public float FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
    }

    public class GH_ArrowControl : UserControl { }

    public class GH_DateTimePicker : UserControl { }

    public class GH_VariableParamProxy : UserControl
    {
        public bool Deleted { get; set; }
        public Guid ID { get; set; }
        public bool Mutable { get; set; }
        public string NickName { get; set; }
        public bool Variable { get; set; }
    }
}
