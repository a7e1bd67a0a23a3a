using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ControlLib;
using HalconDotNet;

namespace iCamera.Tests
{
    /// <summary>
    /// A shown form with a panel of the frames' size, mouse events for a view, and scripts that
    /// run on the form's thread while the library's own loop pumps messages.
    /// </summary>
    internal static class Ui
    {
        public static Form FormWithPanel(out Panel panel)
        {
            var form = new Form { ClientSize = new Size(TestImages.Width + 20, TestImages.Height + 20) };
            panel = new Panel { Location = Point.Empty, Size = new Size(TestImages.Width, TestImages.Height) };
            form.Controls.Add(panel);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static HWindowControl View(Control parent)
        {
            var view = parent.Controls.OfType<BaseVisionWindow>().LastOrDefault();
            return (view ?? parent).Controls.OfType<HWindowControl>().Single();
        }

        /// <summary>
        /// Raises a mouse event ("Down", "Move" or "Up") at a point of the view's client area.
        /// </summary>
        public static void Mouse(Control view, string what, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Runs the steps one after another on the form's thread, 200 ms apart.
        /// </summary>
        public static void Script(Form form, params Action[] steps)
        {
            new Thread(() =>
            {
                foreach (var step in steps)
                {
                    Thread.Sleep(200);
                    form.BeginInvoke(step);
                }
            }) { IsBackground = true }.Start();
        }

        public static void Pump(int milliseconds)
        {
            for (int i = 0; i < milliseconds / 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// What the control shows, as painted into a bitmap.
        /// </summary>
        public static Bitmap Shown(Control control)
        {
            var bmp = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
            return bmp;
        }
    
        /// <summary>
        /// A dialog's own control or other field, by name.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>
        /// Runs a dialog's own event handler, such as "btnSave_Click".
        /// </summary>
        public static void Handle(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { owner, EventArgs.Empty });
        }

        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
        }
    }
}
