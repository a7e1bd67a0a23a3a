using HalconDotNet;

namespace ViewPro
{
    /// <summary>
    /// Base of the views; ViewStaticLock guards creating and tearing down view controls.
    /// </summary>
    public abstract class IViewControl
    {
        public static readonly object ViewStaticLock = new object();
    }

    /// <summary>
    /// Shows images on a HALCON window with one draw colour and mode.
    /// </summary>
    public class ViewControl17 : IViewControl
    {
        private HWindowControl hWindow;
        private string drawColor = "green";
        private string drawMode = "margin";
        private HObject viewImage;
        private readonly object viewLock = new object();

        public void IntialView(HWindowControl window, int width, int height)
        {
            lock (viewLock)
            {
                hWindow = window;
                hWindow.HalconWindow.SetWindowParam("flush", "false");
                hWindow.HalconWindow.SetPart(0, 0, height - 1, width - 1);
            }
        }

        public void SetDraw(string color, string mode)
        {
            drawColor = color;
            drawMode = mode;
        }

        public void AddViewImage(HObject img)
        {
            lock (viewLock)
                viewImage = img;
        }

        /// <summary>
        /// Draws the last image given; with IsClear the window is cleared first.
        /// </summary>
        public void Repaint(bool IsClear)
        {
            lock (viewLock)
            {
                if (hWindow == null || hWindow.IsDisposed)
                    return;
                HWindow wnd = hWindow.HalconWindow;
                if (IsClear)
                    wnd.ClearWindow();
                wnd.SetColor(drawColor);
                wnd.SetDraw(drawMode);
                wnd.DispObj(viewImage);
                wnd.FlushBuffer();
            }
        }

        public void Clear()
        {
            lock (viewLock)
            {
                viewImage = null;
                hWindow = null;
            }
        }
    }
}
