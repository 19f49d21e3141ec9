/*
 * Draws a spinning busy indicator. While Active, a timer advances pozycja every RotationSpeed
 * milliseconds and repaints the control. OnPaint draws NumberSpoke lines between the inner and
 * outer radius with rising opacity, so the brightest spoke appears to rotate.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>Kręcący się wskaźnik pracy w tle, widoczny gdy Active.</summary>
    public class LoadingCircle : Control
    {
        private readonly Timer zegar = new Timer();
        private int pozycja;

        public LoadingCircle()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            this.zegar.Tick += (s, e) =>
            {
                // This keeps pozycja within 0..NumberSpoke-1, and Math.Max avoids a modulo by zero
                // when NumberSpoke is 0.
                this.pozycja = (this.pozycja + 1) % Math.Max(this.NumberSpoke, 1);
                this.Invalidate();
            };
        }

        public Color Color { get; set; } = Color.DarkGray;

        public int InnerCircleRadius { get; set; } = 8;

        public int OuterCircleRadius { get; set; } = 10;

        public int NumberSpoke { get; set; } = 10;

        public int SpokeThickness { get; set; } = 4;

        public int RotationSpeed
        {
            get { return this.zegar.Interval; }
            // The interval is kept at 1 ms or more, because the timer rejects smaller values.
            set { this.zegar.Interval = Math.Max(value, 1); }
        }

        public bool Active
        {
            get { return this.zegar.Enabled; }
            set
            {
                this.zegar.Enabled = value;
                // The control repaints at once, so the spokes vanish as soon as it is deactivated.
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!this.Active)
            {
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            PointF srodek = new PointF(this.Width / 2f, this.Height / 2f);
            for (int i = 0; i < this.NumberSpoke; i++)
            {
                // Spoke i sits at slot (pozycja + i) mod NumberSpoke. With 10 spokes and pozycja
                // 3, spoke 0 is at slot 3, which is 2π·3/10 radians, about 108 degrees.
                double kat = 2 * Math.PI * ((this.pozycja + i) % this.NumberSpoke) / this.NumberSpoke;
                // Opacity grows with i, giving 25, 51, ... 255 for 10 spokes. The last spoke, at
                // slot pozycja - 1 mod N, is therefore the brightest.
                int alfa = 255 * (i + 1) / this.NumberSpoke;
                using (Pen pioro = new Pen(Color.FromArgb(alfa, this.Color), this.SpokeThickness))
                {
                    pioro.StartCap = pioro.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pioro,
                        srodek.X + (float)(this.InnerCircleRadius * Math.Cos(kat)), srodek.Y + (float)(this.InnerCircleRadius * Math.Sin(kat)),
                        srodek.X + (float)(this.OuterCircleRadius * Math.Cos(kat)), srodek.Y + (float)(this.OuterCircleRadius * Math.Sin(kat)));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.zegar.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
