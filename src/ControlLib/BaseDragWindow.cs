/*
 * Lets the form be moved by dragging its client area. A left-button press stores the cursor
 * position, each later move shifts the form by the cursor's offset from that point, and a release
 * of any button ends the drag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ControlLib
{
    /// <summary>
    /// Form that can also be dragged by its client area.
    /// </summary>
    public class BaseDragWindow : Form
    {
        private bool bIsDragging;
        private Point dragStart;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                bIsDragging = true;
                dragStart = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (bIsDragging)
            {
                // dragStart stays fixed in client coordinates, so e - dragStart is how far the
                // cursor moved: pressing at (10,10) and moving to (15,12) shifts the form 5 right
                // and 2 down.
                Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bIsDragging = false;
        }
    }
}
