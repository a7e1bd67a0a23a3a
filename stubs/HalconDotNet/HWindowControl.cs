// Stand-in for HALCON's display window (HWindowControl and its HWindow): HALCON's renderer is
// not rebuilt. This control draws what it is given (gray images, region outlines or fills,
// contours, text) into a back buffer with GDI+, from any thread, shows it at FlushBuffer (or at
// once while "flush" is "true"), and raises HMouseDown/HMouseMove/HMouseUp in image
// coordinates of the part set by SetPart.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HalconDotNet
{
    public class HMouseEventArgs : EventArgs
    {
        public HMouseEventArgs(MouseButtons button, int clicks, double x, double y, int delta)
        {
            Button = button;
            Clicks = clicks;
            X = x;
            Y = y;
            Delta = delta;
        }
        public MouseButtons Button { get; private set; }
        public int Clicks { get; private set; }
        /// <summary>
        /// Image column.
        /// </summary>
        public double X { get; private set; }
        /// <summary>
        /// Image row.
        /// </summary>
        public double Y { get; private set; }
        public int Delta { get; private set; }
    }

    public delegate void HMouseEventHandler(object sender, HMouseEventArgs e);

    public class HWindow
    {
        private readonly HWindowControl owner;
        private readonly object drawLock = new object();
        private int partRow, partCol, partWidth = 640, partHeight = 480;
        private int[] canvas = new int[640 * 480];
        private readonly List<Action<Graphics>> overlays = new List<Action<Graphics>>();
        private Color color = Color.White;
        private bool fill, flushEach = true;
        private double textRow, textCol;

        internal HWindow(HWindowControl owner)
        {
            this.owner = owner;
        }

        public void SetPart(HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            lock (drawLock)
            {
                partRow = row1.I;
                partCol = column1.I;
                partWidth = Math.Max(1, column2.I - partCol + 1);
                partHeight = Math.Max(1, row2.I - partRow + 1);
                canvas = new int[partWidth * partHeight];
                overlays.Clear();
            }
        }

        internal void ToImage(Point p, Size client, out double row, out double col)
        {
            lock (drawLock)
            {
                row = partRow + (p.Y + 0.5) * partHeight / Math.Max(1, client.Height) - 0.5;
                col = partCol + (p.X + 0.5) * partWidth / Math.Max(1, client.Width) - 0.5;
            }
        }

        public void SetWindowParam(HTuple param, HTuple value)
        {
            // Every parameter other than "flush" is ignored here, whereas HALCON acts on its other
            // window parameters.
            if (param.S == "flush")
                flushEach = value.S == "true";
        }

        /// <summary>
        /// HALCON colour names, e.g. "red", "green", "cyan".
        /// </summary>
        public void SetColor(HTuple colorName)
        {
            // A name that .NET's Color.FromName does not know gives white here, whereas HALCON
            // reports an error for an unknown colour name. This includes HALCON names written with
            // spaces.
            var c = Color.FromName(colorName.S);
            color = c.IsKnownColor ? c : Color.White;
        }

        /// <summary>
        /// "margin" draws region outlines, "fill" fills them.
        /// </summary>
        public void SetDraw(HTuple mode)
        {
            // Any mode other than "fill" draws outlines here, whereas HALCON accepts only "fill"
            // and "margin" and reports an error for any other mode.
            fill = mode.S == "fill";
        }

        public void ClearWindow()
        {
            lock (drawLock)
            {
                Array.Clear(canvas, 0, canvas.Length);
                overlays.Clear();
            }
            AfterDraw();
        }

        public void DispObj(HObject obj)
        {
            if (obj == null)
                return;
            lock (drawLock)
            {
                foreach (var item in obj.Items)
                {
                    if (item is Image)
                        DrawImage((Image)item);
                    else if (item is Region)
                        DrawRegion((Region)item);
                    else if (item is Contour)
                        DrawContour((Contour)item);
                }
            }
            AfterDraw();
        }

        private void DrawImage(Image img)
        {
            foreach (var run in img.Domain.Clip(img.Width, img.Height).Runs)
                for (int c = run.C1; c <= run.C2; c++)
                {
                    int g = img[run.Row, c];
                    Plot(run.Row, c, unchecked((int)0xFF000000) | (g << 16) | (g << 8) | g);
                }
        }

        private void DrawRegion(Region region)
        {
            int argb = color.ToArgb();
            foreach (var run in (fill ? region : region.Boundary()).Runs)
                for (int c = run.C1; c <= run.C2; c++)
                    Plot(run.Row, c, argb);
        }

        private void Plot(int row, int col, int argb)
        {
            int r = row - partRow, c = col - partCol;
            if (r >= 0 && c >= 0 && r < partHeight && c < partWidth)
                canvas[r * partWidth + c] = argb;
        }

        private void DrawContour(Contour contour)
        {
            var pen = new Pen(color);
            int pr = partRow, pc = partCol;
            var points = contour.Rows.Select((r, i) => new PointF((float)(contour.Cols[i] - pc), (float)(r - pr))).ToArray();
            overlays.Add(g =>
            {
                if (points.Length > 1)
                    g.DrawLines(pen, points);
            });
        }

        public void SetTposition(HTuple row, HTuple column)
        {
            textRow = row.D;
            textCol = column.D;
        }

        public void WriteString(HTuple text)
        {
            var brush = new SolidBrush(color);
            float x = (float)(textCol - partCol), y = (float)(textRow - partRow);
            string s = text.S;
            lock (drawLock)
                overlays.Add(g =>
                {
                    using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(8f, partHeight / 48f), GraphicsUnit.Pixel))
                        g.DrawString(s, font, brush, x, y);
                });
            AfterDraw();
        }

        private void AfterDraw()
        {
            if (flushEach)
                FlushBuffer();
        }

        /// <summary>
        /// Shows what was drawn so far.
        /// </summary>
        public void FlushBuffer()
        {
            Bitmap bmp;
            lock (drawLock)
            {
                bmp = new Bitmap(partWidth, partHeight, PixelFormat.Format32bppArgb);
                var bd = bmp.LockBits(new Rectangle(0, 0, partWidth, partHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int r = 0; r < partHeight; r++)
                    Marshal.Copy(canvas, r * partWidth, bd.Scan0 + r * bd.Stride, partWidth);
                bmp.UnlockBits(bd);
                using (var g = Graphics.FromImage(bmp))
                    foreach (var o in overlays)
                        o(g);
            }
            owner.Show(bmp);
        }
    }

    public class HWindowControl : Control
    {
        private readonly HWindow window;
        private readonly object frontLock = new object();
        private Bitmap front;

        public HWindowControl()
        {
            window = new HWindow(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Black;
        }

        public HWindow HalconWindow { get { return window; } }

        public event HMouseEventHandler HMouseDown;
        public event HMouseEventHandler HMouseMove;
        public event HMouseEventHandler HMouseUp;

        internal void Show(Bitmap bmp)
        {
            Bitmap old;
            lock (frontLock)
            {
                old = front;
                front = bmp;
            }
            if (old != null)
                lock (old)
                    old.Dispose();
            try
            {
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(new Action(Invalidate));
            }
            catch (InvalidOperationException)
            {
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp;
            lock (frontLock)
                bmp = front;
            if (bmp == null)
            {
                e.Graphics.Clear(BackColor);
                return;
            }
            lock (bmp)
            {
                try
                {
                    e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    e.Graphics.DrawImage(bmp, ClientRectangle);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        private HMouseEventArgs ToImage(MouseEventArgs e)
        {
            double row, col;
            window.ToImage(e.Location, ClientSize, out row, out col);
            return new HMouseEventArgs(e.Button, e.Clicks, col, row, e.Delta);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (HMouseDown != null)
                HMouseDown(this, ToImage(e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (HMouseMove != null)
                HMouseMove(this, ToImage(e));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (HMouseUp != null)
                HMouseUp(this, ToImage(e));
        }
    }
}
