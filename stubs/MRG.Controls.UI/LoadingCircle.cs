// Stand-in for the MRG.Controls.UI LoadingCircle control, which no registry serves: a ring of
// spokes drawn by the control itself, one highlighted, turned by a Windows Forms timer while Active.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MRG.Controls.UI
{
    /// <summary>
    /// Only one spoke takes ForeColor and the others stay plain light grey; the library's control
    /// instead shades its spokes from its own Color property, fading behind the active one.
    /// </summary>
    public class LoadingCircle : Control
    {
        private const int SpokeCount = 8;
        private readonly Timer timer = new Timer();
        private int highlightedSpoke;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            timer.Interval = 100;
            timer.Tick += OnTimerTick;
        }

        public bool Active
        {
            get { return timer.Enabled; }
            set
            {
                timer.Enabled = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float radius = Math.Min(Width, Height) / 2f - 2;
            if (radius <= 0)
            {
                return;
            }
            PointF center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < SpokeCount; i++)
            {
                double angle = 2 * Math.PI * i / SpokeCount;
                PointF inner = new PointF(center.X + (float)(Math.Cos(angle) * radius / 2), center.Y + (float)(Math.Sin(angle) * radius / 2));
                PointF outer = new PointF(center.X + (float)(Math.Cos(angle) * radius), center.Y + (float)(Math.Sin(angle) * radius));
                Color color = Active && i == highlightedSpoke ? ForeColor : Color.LightGray;
                using (Pen pen = new Pen(color, Math.Max(2f, radius / 5)))
                {
                    e.Graphics.DrawLine(pen, inner, outer);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            highlightedSpoke = (highlightedSpoke + 1) % SpokeCount;
            Invalidate();
        }
    }
}
