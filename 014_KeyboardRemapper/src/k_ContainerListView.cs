using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Keyboard_Remapper
{
    /// <summary>
    /// A details ListView that edits its rows in place: the control kept in a sub-item's Tag is
    /// laid over that cell, and moves with it when the list scrolls or a column is resized.
    /// </summary>
    public class k_ContainerListView : ListView
    {
        private List<Control> mk_HostedControls = new List<Control>();
        private int mi_RowHeight;
        // A list view tells of no scrolling and no added rows, so the cells are checked often.
        private Timer mk_ArrangeTimer = new Timer();

        /// <summary>
        /// Height of every row in pixels, tall enough for the controls in the cells.
        /// </summary>
        public int RowHeight
        {
            get { return mi_RowHeight; }
            set
            {
                mi_RowHeight = value;
                // A list view's rows are as high as its small images.
                SmallImageList = new ImageList();
                SmallImageList.ImageSize = new Size(1, value);
            }
        }

        /// <summary>
        /// Removes every row together with the controls in its cells.
        /// </summary>
        public void ClearItems()
        {
            Items.Clear();
            ArrangeControls();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            mk_ArrangeTimer.Interval = 50;
            mk_ArrangeTimer.Tick += delegate(object sender, EventArgs args) { ArrangeControls(); };
            mk_ArrangeTimer.Start();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            mk_ArrangeTimer.Dispose();
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Lays each row's controls over their cells, hides those scrolled out of view, and drops
        /// the controls of rows that are no longer in the list.
        /// </summary>
        public void ArrangeControls()
        {
            List<Control> lk_Hosted = new List<Control>();
            foreach (ListViewItem lk_Item in Items)
            {
                for (int li_Column = 0; li_Column < lk_Item.SubItems.Count && li_Column < Columns.Count; li_Column++)
                {
                    Control lk_Control = lk_Item.SubItems[li_Column].Tag as Control;
                    if (lk_Control == null)
                        continue;
                    if (lk_Control.Parent != this)
                    {
                        Controls.Add(lk_Control);
                        lk_Control.BringToFront();
                    }
                    Rectangle lk_Cell = lk_Item.SubItems[li_Column].Bounds;
                    lk_Cell.Inflate(-2, -2);
                    if (lk_Control.Bounds != lk_Cell)
                        lk_Control.Bounds = lk_Cell;
                    lk_Control.Visible = lk_Cell.Top >= 0 && lk_Cell.Top < ClientSize.Height;
                    lk_Hosted.Add(lk_Control);
                }
            }
            foreach (Control lk_Control in mk_HostedControls)
            {
                if (!lk_Hosted.Contains(lk_Control))
                {
                    Controls.Remove(lk_Control);
                    lk_Control.Dispose();
                }
            }
            mk_HostedControls = lk_Hosted;
        }
    }
}
