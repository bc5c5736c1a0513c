using System;
using System.Drawing;
using System.Windows.Forms;

namespace Braravia.Controls
{
    /// <summary>
    /// A status lamp: lit in color when on, dark when off; when blink is set it flashes rate times
    /// a second while on.
    /// </summary>
    public class Led : UserControl
    {
        private Color _color = Color.Green;
        private bool _on;
        private bool _blink;
        private int _rate = 1;
        private bool _blinkPhase = true;
        private Timer _blinkTimer = new Timer();

        public Led()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            _blinkTimer.Tick += delegate { _blinkPhase = !_blinkPhase; Invalidate(); };
            UpdateTimer();
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; Invalidate(); }
        }

        public bool on
        {
            get { return _on; }
            set { _on = value; Invalidate(); }
        }

        public bool blink
        {
            get { return _blink; }
            set { _blink = value; UpdateTimer(); }
        }

        /// <summary>Flashes a second when blinking.</summary>
        public int rate
        {
            get { return _rate; }
            set { _rate = Math.Max(1, value); UpdateTimer(); }
        }

        /// <summary>True while the lamp shows its colour.</summary>
        private bool Lit
        {
            get { return _on && (!_blink || _blinkPhase); }
        }

        private void UpdateTimer()
        {
            // One flash is a lit half and a dark half.
            _blinkTimer.Interval = Math.Max(1, 500 / _rate);
            _blinkTimer.Enabled = _blink;
            _blinkPhase = true;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush b = new SolidBrush(Lit ? _color : Color.DimGray))
                e.Graphics.FillRectangle(b, ClientRectangle);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _blinkTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
