using Telviren.SDK.GIS.GPS;
using Telviren.SDK.GIS.GPS.Sentences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SkyView
{
    /// <summary>
    /// Draws a polar sky radar: the centre is straight overhead and the outer ring is the horizon.
    /// </summary>
    public class SkyControl : UserControl
    {
        private Font _font;
        private Brush _blackBrush;
        private Brush _blueBrush;
        private Brush _redBrush;
        private Brush _greenBrush;
        private Pen _whitePen;
        private Pen _greenPen;
        private Brush _whiteBrush;
        private IContainer components;
        List<Satellite> _satellites = new List<Satellite>();        
        object _lock = new object();

        /// <summary>
        /// Nine rings spaced w apart; the largest drawn ring has diameter (RING_COUNT-1)*w.
        /// </summary>
        int RING_COUNT = 9;

        public SkyControl()
            : base()
        {
            InitializeComponent();

            //draw one time only
            _greenBrush = Brushes.Green;
            _blackBrush = Brushes.Black;            
            _whitePen = new Pen(Brushes.White);
            _whiteBrush = Brushes.White;            
            _greenPen = new Pen(Brushes.Green);
            _blueBrush = Brushes.Blue;
            _redBrush = Brushes.Red;

            _font = SystemFonts.SmallCaptionFont;

            this.ResizeRedraw = true;
        }

        protected override void  OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            lock (_lock)
            {
                var g = e.Graphics;

                g.FillRectangle(_blackBrush, 0, 0, this.Width, this.Height);

                //find center of the window
                int shortestSide = this.Width < this.Height ? this.Width : this.Height;
                float x = this.Width / 2;
                float y = this.Height / 2;
                // Integer division, so w is whole pixels: with shortestSide 513, w = 513/10 = 51.
                float w = shortestSide / (RING_COUNT + 1);

                //rings for commonly mentioned elevations
                for (int i = 0; i != RING_COUNT; i++)
                {
                    var xx = i * w;
                    var ww = xx / 2;
                    g.DrawEllipse(_whitePen, x - ww, y - ww, xx, xx);
                }

                //compass
                double max_distance = (RING_COUNT - 1) * (w / 2);

                const double end_angle = 2 * Math.PI;
                // Degrees to radians, so a spoke every 15 degrees, 24 in all.
                const double spiral_angle = 15 * 0.0174532925;
                for (double angle = 0; angle <= end_angle; angle += spiral_angle)
                {
                    float xx = (float)(max_distance * Math.Cos(angle));
                    float yy = (float)(max_distance * Math.Sin(angle));
                    g.DrawLine(_whitePen, x, y, x + xx, y + yy);
                }

                var size = (float)max_distance / 16f;
                var half_size = size / 2;

                foreach (var sat in _satellites)
                {
                    //convert our el angle to a scalar so that center of radar is directly overhead
                    var distance = (max_distance) - max_distance / (Math.PI / 2) * sat.AngleEl;
                    
                    //convert our polar coordinates into an xy point
                    var xx = (float)(distance * Math.Cos(sat.Az));
                    // Y is subtracted when drawing, because screen y grows downward.
                    var yy = (float)(distance * Math.Sin(sat.Az));

                    //draw our icons
                    g.FillEllipse(sat.UsedInFixed ? _blueBrush : _redBrush, (float)(x + xx - size), (float)y - yy - half_size, (float)(size * 2), (float)size);
                    g.DrawString(" G" + sat.ID.ToString(), _font, _whiteBrush, new RectangleF(x + xx - size, (float)y - yy - half_size, (float)size * 2, (float)size), StringFormat.GenericDefault);
                    // The bar width assumes SNR on a 0 to 100 scale; SNR 50 fills half the icon
                    // width.
                    g.FillRectangle(_greenBrush, x + xx - size, (float)y - yy + half_size + 1, (float)(((float)size * 2) * ((double)Convert.ToDouble(sat.SNR) / 100)), 2);
                }
            }
        }

        internal void Draw(GPSReading gpsReading)
        {
            lock (_lock)
            {
                // Each reading replaces the whole list, so satellites missing from it disappear.
                _satellites.Clear();

                //GPGSV provides
                //CNO The SV C/No values for the SVs on the emulated sky view.
                //Azimuth The azimuth of the SVs on the emulated sky view.
                //Elevation The elevation of the SVs on the emulated sky view.
                //PRN The satellite identifier numbers of the SVs on the emulated sky view.
                //NR The navigation receiver channel number tracking the indicated satellite. The value 0xFF indicates that a navigation receiver channel number is unknown.
                //TotalGSV The total number of GSV sentences to be transmitted in this group.
                //TotalSV The total number of SVs contained in the complete set of satellites for which you want to receive messages.

                //SV or SATELLITE IN VIEW
                //SatellitesInView = total number of satellites in view

                //PRN is PSEUDO RANDOM NOISE
                foreach (var item in gpsReading.SatellitesInView)
                {
                    foreach (var satellite in item.Satellites)
                    {
                        _satellites.Add(new Satellite(satellite));
                    }
                }
            }

            //surface changed
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        class Satellite
        {
            public double Az;
            public double AngleEl;
            public int SNR;
            public int ID;
            public bool UsedInFixed;

            public Satellite(Telviren.SDK.GIS.GPS.Satellite svSat)
            {
                // Converts compass azimuth (0 north, clockwise) to math angle (0 east,
                // counter-clockwise) in radians; north 0 becomes pi/2 and is drawn upward.
                Az = (90 - svSat.Azimuth) * 0.0174532925;
                AngleEl = svSat.AngleOfElvation * 0.0174532925;
                SNR = svSat.SignalStrength;
                ID = svSat.ID;

                UsedInFixed = svSat.UsedInPositionFix;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SkyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "SkyControl";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
