// Stand-in for FarsiLibrary.Win's tab strip (the library is not served): a strip of titled tabs
// above the selected item's page, with the members aP Lite's designer calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarsiLibrary.Win
{
    public class FATabStrip : Panel
    {
        private readonly FlowLayoutPanel tabHeaders = new FlowLayoutPanel();
        private readonly FATabStripItemCollection items;
        private FATabStripItem selectedItem;

        public FATabStrip()
        {
            items = new FATabStripItemCollection(this);
            tabHeaders.Dock = DockStyle.Top;
            tabHeaders.Height = 24;
            Controls.Add(tabHeaders);
        }

        public FATabStripItemCollection Items
        {
            get { return items; }
        }

        public FATabStripItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                foreach (FATabStripItem item in items.All)
                {
                    item.Visible = item == value;
                    item.Header.Font = new Font(Font, item == value ? FontStyle.Bold : FontStyle.Regular);
                }
            }
        }

        internal void AddItem(FATabStripItem item)
        {
            item.Dock = DockStyle.Fill;
            item.Header.Click += delegate { SelectedItem = item; };
            tabHeaders.Controls.Add(item.Header);
            Controls.Add(item);
            item.BringToFront();
            if (selectedItem == null) SelectedItem = item;
            else item.Visible = false;
        }
    }

    public class FATabStripItemCollection
    {
        private readonly FATabStrip owner;
        private readonly System.Collections.Generic.List<FATabStripItem> all = new System.Collections.Generic.List<FATabStripItem>();

        internal FATabStripItemCollection(FATabStrip owner)
        {
            this.owner = owner;
        }

        internal System.Collections.Generic.List<FATabStripItem> All
        {
            get { return all; }
        }

        public int Count
        {
            get { return all.Count; }
        }

        public void Add(FATabStripItem item)
        {
            all.Add(item);
            owner.AddItem(item);
        }
    }

    public class FATabStripItem : Panel
    {
        internal readonly Label Header = new Label();

        public FATabStripItem()
        {
            Header.AutoSize = true;
            Header.Padding = new Padding(6, 4, 6, 2);
        }

        public string Title
        {
            get { return Header.Text; }
            set { Header.Text = value; }
        }
    }
}
