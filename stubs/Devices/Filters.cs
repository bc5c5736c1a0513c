// Stand-ins for the vendor's native DirectShow filters: the caption overlay
// (NSTextOverlayFilter) and the network camera's capture pin (NSipCamFilter). Both do their
// real work in managed code inside the stand-in graph of DirectShow.cs.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using DsNetSnap;

namespace BraraVia.Video.NSTextOverlayFilter
{
    public interface INsTextOverlayFilter
    {
        void SetText(string text, uint x, uint y, ulong color);
        void SetBackGroundColor(ulong color);
        void SetFontName(string fontName, int fontSize, int fontStyle);
    }

    /// <summary>Draws the caption text, on its background colour, on every frame that passes.</summary>
    public class NSTextOverlayFilter : StubFilter, INsTextOverlayFilter
    {
        private readonly object _lock = new object();
        private string _text = "";
        private Point _position;
        private Color _textColor = Color.White;
        private Color _background = Color.Black;
        private Font _font = new Font("Arial", 12);

        public NSTextOverlayFilter()
        {
            Name = "NS Txt Overlay";
        }

        /// <summary>A colour packed as 0xAARRGGBB.</summary>
        private static Color Unpack(ulong color)
        {
            return Color.FromArgb(unchecked((int)(uint)color));
        }

        public void SetText(string text, uint x, uint y, ulong color)
        {
            lock (_lock)
            {
                _text = text ?? "";
                _position = new Point(unchecked((int)x), unchecked((int)y));
                _textColor = Unpack(color);
            }
        }

        public void SetBackGroundColor(ulong color)
        {
            lock (_lock)
                _background = Unpack(color);
        }

        public void SetFontName(string fontName, int fontSize, int fontStyle)
        {
            lock (_lock)
            lock (CaptureFilter.TextLock)
            {
                _font.Dispose();
                _font = new Font(fontName, fontSize, (FontStyle)fontStyle);
            }
        }

        internal override void Receive(Bitmap frame, double time)
        {
            lock (_lock)
            lock (CaptureFilter.TextLock)
            {
                using (Graphics g = Graphics.FromImage(frame))
                using (Brush back = new SolidBrush(_background))
                using (Brush fore = new SolidBrush(_textColor))
                {
                    SizeF size = g.MeasureString(_text, _font);
                    g.FillRectangle(back, _position.X, _position.Y, size.Width, size.Height);
                    g.DrawString(_text, _font, fore, _position);
                }
            }
            base.Receive(frame, time);
        }
    }
}

namespace BraraVia.Video.NSipCamFilter
{
    public interface INSipCamFilterPin
    {
        void put_IPParameters(string url, string user, string password, string page);
    }
}

namespace DsNetSnap
{
    using BraraVia.Video.NSipCamFilter;

    /// <summary>The network camera: each frame is the JPEG fetched from url + page.</summary>
    public class IPCamCaptureFilter : CaptureFilter
    {
        internal IPCamCaptureFilter(string name) : base(name, DsDevice.IPCamClassID)
        {
        }

        internal override CapturePin CreatePin()
        {
            return new IPCamPin(this);
        }

        protected override void Draw(Graphics g, long frame)
        {
            IPCamPin pin = (IPCamPin)CapturePin;
            string error;
            using (Image picture = pin.Fetch(out error))
            {
                if (picture != null)
                {
                    g.DrawImage(picture, 0, 0, 320, 240);
                    return;
                }
            }
            g.Clear(Color.DimGray);
            lock (TextLock)
                using (Font f = new Font(FontFamily.GenericSansSerif, 9))
                    g.DrawString("No picture from the network camera\n" + error, f, Brushes.White, new RectangleF(4, 100, 312, 100));
        }
    }

    public class IPCamPin : CapturePin, INSipCamFilterPin
    {
        private string _url, _user, _password, _page;

        internal IPCamPin(CaptureFilter filter) : base(filter)
        {
        }

        public void put_IPParameters(string url, string user, string password, string page)
        {
            _url = url;
            _user = user;
            _password = password;
            _page = page;
        }

        internal Image Fetch(out string error)
        {
            error = null;
            if (string.IsNullOrEmpty(_url))
            {
                error = "no address set";
                return null;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + _page);
                request.Timeout = 2000;
                if (!string.IsNullOrEmpty(_user))
                    request.Headers[HttpRequestHeader.Authorization] = "Basic " +
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(_user + ":" + _password));
                using (WebResponse response = request.GetResponse())
                using (Stream s = response.GetResponseStream())
                {
                    MemoryStream copy = new MemoryStream();
                    s.CopyTo(copy);
                    copy.Position = 0;
                    return Image.FromStream(copy);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }
    }
}
