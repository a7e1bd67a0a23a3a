/*
 * Wraps a HALCON window control that fills the view, with its image coordinates fixed to the width
 * and height given at construction. Callers queue objects and strings under a lock. Repaint takes
 * the pending lists, draws objects as green outlines and then strings, and flushes once. The owner
 * can attach start and end actions, and Dispose runs the end action.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HalconDotNet;

namespace ControlLib
{
    /// <summary>
    /// Image view on a HALCON window. Objects and strings added since the last Repaint are shown
    /// by it, then the view starts afresh. Safe to call from background tasks; a disposed view
    /// ignores later calls.
    /// </summary>
    public class BaseVisionWindow : UserControl
    {
        private readonly HWindowControl hWindow;
        private readonly int iWidth, iHeight;
        private readonly object viewLock = new object();
        private List<HObject> viewObjs = new List<HObject>();
        private List<Tuple<string, double, double, string>> viewStrings = new List<Tuple<string, double, double, string>>();
        private Action startAction, endAction;
        /// <summary>
        /// Read under viewLock everywhere except StartAction.
        /// </summary>
        private bool bIsDisposed;

        public event HMouseEventHandler HMouseDown
        {
            add { hWindow.HMouseDown += value; }
            remove { hWindow.HMouseDown -= value; }
        }
        public event HMouseEventHandler HMouseMove
        {
            add { hWindow.HMouseMove += value; }
            remove { hWindow.HMouseMove -= value; }
        }
        public event HMouseEventHandler HMouseUp
        {
            add { hWindow.HMouseUp += value; }
            remove { hWindow.HMouseUp -= value; }
        }

        public BaseVisionWindow(int width, int height)
        {
            iWidth = width;
            iHeight = height;
            hWindow = new HWindowControl();
            hWindow.Dock = DockStyle.Fill;
            // Passes the inner control's MouseLeave on as this control's own event.
            hWindow.MouseLeave += (sender, e) => OnMouseLeave(e);
            Controls.Add(hWindow);
            // With auto-flush off, drawing stays in the buffer until FlushBuffer, so Repaint's
            // clear and redraw appear as one frame.
            hWindow.HalconWindow.SetWindowParam("flush", "false");
            // Maps image rows 0..height-1 and columns 0..width-1 onto the whole window whatever
            // the control's size, e.g. 640 by 480 gives (0,0) to (479,639).
            hWindow.HalconWindow.SetPart(0, 0, height - 1, width - 1);
        }

        public void SetStartAction(Action action)
        {
            startAction = action;
        }

        public void SetEndAction(Action action)
        {
            endAction = action;
        }

        public void StartAction()
        {
            if (startAction != null && !bIsDisposed)
                startAction();
        }

        public void AddViewObj(HObject obj)
        {
            lock (viewLock)
            {
                // Null objects are dropped without notice.
                if (!bIsDisposed && obj != null)
                    viewObjs.Add(obj);
            }
        }

        public void AddString(string text, double row, double col, string color)
        {
            lock (viewLock)
            {
                if (!bIsDisposed)
                    viewStrings.Add(Tuple.Create(text, row, col, color));
            }
        }

        public void Repaint()
        {
            List<HObject> objs;
            List<Tuple<string, double, double, string>> strings;
            lock (viewLock)
            {
                if (bIsDisposed)
                    return;
                // Fresh lists replace the old ones, so each Repaint shows only items queued since
                // the previous one; the taken objects are not disposed here.
                objs = viewObjs;
                strings = viewStrings;
                viewObjs = new List<HObject>();
                viewStrings = new List<Tuple<string, double, double, string>>();
                HWindow wnd = hWindow.HalconWindow;
                wnd.ClearWindow();
                // Margin mode draws regions as outlines only.
                wnd.SetDraw("margin");
                wnd.SetColor("green");
                foreach (HObject obj in objs)
                {
                    wnd.DispObj(obj);
                }
                foreach (var s in strings)
                {
                    // Strings are drawn after all objects, so setting each string's color never
                    // changes the green used for objects.
                    wnd.SetColor(s.Item4);
                    wnd.SetTposition(s.Item2, s.Item3);
                    wnd.WriteString(s.Item1);
                }
                wnd.FlushBuffer();
            }
        }

        /// <summary>
        /// Runs the end action once, outside the view lock, so a loop that still adds to the view
        /// can finish; not from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Action end = null;
            lock (viewLock)
            {
                // The finalizer path (disposing false) and any second Dispose skip the end action.
                if (!bIsDisposed && disposing)
                {
                    bIsDisposed = true;
                    end = endAction;
                }
            }
            if (end != null)
                end();
            // The base dispose runs on every path.
            base.Dispose(disposing);
        }
    }
}
