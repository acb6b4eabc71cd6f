/*
 * A scrolling panel that shows an army list as stacked rows: one shaded header per category, the
 * entry rows of that category beneath it, and a total row docked at the bottom. AddEntry and
 * RemoveEntry change the items and categories lists. They then call Render, which rebuilds the
 * panel's child controls from those lists, run the game system's list-check script, and render
 * once more. GetEntries, the indexers, Total and ToXml read the rendered child controls rather
 * than the lists, so they reflect the state as of the last Render. Selection changes are passed on
 * to the owning form's equipment panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Text;
using System.Windows.Forms;
using ArmyBodger.Core;

namespace ArmyBodger.UI
{
    public class EntryListControl : Panel
    {
        private IContainer components;

        /// <summary>
        /// Render copies this onto the total row only when it is not empty.
        /// </summary>
        string _ErrorMessage;
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; }
        }
        public EntryListControl()
        {
            InitializeComponent();
            // ResizeRedraw repaints the whole panel on resize, so the dark gray fill in OnPaint
            // also covers newly exposed area.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.Resize += new EventHandler(EntryListControl_Resize);

            this.AutoScroll = true;
            
        }

        /// <summary>
        /// The position follows GetEntries, which is the order the last Render added rows:
        /// categories in sorted order, and items in insertion order within each category.
        /// </summary>
        public Entry this[int index]
        {
            get
            {
                return GetEntries()[index];
            }
        }

        public BodgerForm Form { get; set; }

        public EntryCollection this[string name]
        {
            get
            {
                return GetEntries().GetEntriesByName(name);
            }
        }

        /// <summary>
        /// Does nothing without a form or a loaded army book. The army book header names its game
        /// system, which is the key into Form.GameSystems. That system's ListCheckEvent script runs
        /// through ScriptCore only if it is not empty.
        /// </summary>
        public void CheckValidity()
        {
            if (Form != null && Form.CurrentArmyBook != null)
            {
                var armyBook = Form.CurrentArmyBook;
                GameSystem gs = Form.GameSystems[armyBook.Header.GameSystem];
                if (!string.IsNullOrEmpty(gs.Header.ListCheckEvent))
                {
                    ScriptCore.Execute(gs.Header.ListCheckEvent);

                }
            }

        }

        public void OnSelectionChange(EntryItem selected)
        {
            // The row control itself, not its Entry, is handed to the equipment panel.
            Form.EquipmentPanel.CurrentEntry = selected;
        }

        public ScriptCore ScriptCore { get; set; }

        /// <summary>
        /// Only widths change here; Top and Height stay as Render set them, so a resize does not
        /// rebuild the rows.
        /// </summary>
        public void ResizeRender()
        {
            foreach (Control ctl in this.Controls)
            {
                ctl.Width = this.Width;
            }
        }

        public void RemoveEntry(Entry entry)
        {
            EntryItem itemToRemove = null;
            // Rows are matched with ==, and only the first match is removed.
            foreach (EntryItem item in items)
            {
                if (item.Entry == entry)
                {
                    itemToRemove = item;
                    break;
                }
            }
            if (itemToRemove != null)
            {
                var cat = itemToRemove.Entry.Category;
                items.Remove(itemToRemove);

                // The category is dropped once its last item goes, so its header is no longer
                // drawn. For example, removing the only Heroes entry removes the Heroes header,
                // while removing one of two Heroes entries keeps it.
                bool catHasItem = false;
                foreach (EntryItem item in items)
                {
                    if (item.Entry.Category == cat)
                    {
                        catHasItem = true;
                        break;
                    }
                }
                if (!catHasItem)
                {
                    categories.Remove(cat);
                }
                // CheckValidity comes after a render because GetEntries and Total read the
                // rendered rows, not the items list.
                Render();
                CheckValidity();
                Render();// render again in case a validity script set any colors
            }
        }

        public string ToXml()
        {
            var sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n");
            sb.Append("<list>\n");
            // The header values are escaped, so characters such as & or < in these names read
            // back as they were.
            sb.Append("  <gameSystem>" + SecurityElement.Escape(BodgerForm.MainForm.CurrentArmyBook.Header.GameSystem) + "</gameSystem>\n");
            sb.Append("  <armyBook>" + SecurityElement.Escape(BodgerForm.MainForm.CurrentArmyBook.Header.Name) + "</armyBook>\n");
            // Entries are written in rendered order, category by category; header and total rows
            // have no Entry, so GetEntries skips them.
            foreach (Entry entry in GetEntries())
            {
                sb.Append(entry.ToXml());
            }
            sb.Append("</list>\n");
            return sb.ToString();
        }
        /// <summary>
        /// Each item keeps its own control across renders, while AddEntry keeps categories sorted.
        /// </summary>
        protected List<EntryItem> items = new List<EntryItem>();
        protected List<string> categories = new List<string>();
        /// <summary>
        /// Set by each Render so that UpdateTotal can change the total text without a rebuild.
        /// </summary>
        protected EntryItem listTotalItem;
        /// <summary>
        /// A call to Render made while a render is already running returns at once without drawing
        /// anything.
        /// </summary>
        protected bool rendering;

        public void Render()
        {
            if (!rendering)
            {
                rendering = true;
                // Every child control is removed and added back in category order, so item rows
                // keep their own Height while Top is set again from a running offset. The rows
                // that are not items (the old headers and total, and a removed entry) are disposed.
                List<Control> oldRows = new List<Control>();
                foreach (Control ctl in this.Controls)
                {
                    if (!items.Contains(ctl as EntryItem)) oldRows.Add(ctl);
                }
                this.Controls.Clear();
                foreach (Control ctl in oldRows)
                {
                    ctl.Dispose();
                }
                int top = 0;
                foreach (string cat in categories)
                {
                    // Header rows are EntryItems with no Entry, which is how GetEntries leaves
                    // them out.
                    var catItem = new EntryItem(null);
                    
                    catItem.fromColor = Color.FromArgb(200, 200, 240);
                    catItem.Category = cat;
                    catItem.Top = top;
                    catItem.Height = 20;
                    catItem.Width = this.Width;
                    catItem.Left = 0;
                    top += catItem.Height;

                    this.Controls.Add(catItem);

                    // All items are scanned once per category, which keeps rows in insertion order
                    // within each category.
                    foreach (EntryItem item in items)
                    {
                        if (item.Category == cat)
                        {
                            item.Width = this.Width;
                            item.Left = 0;
                            item.Top = top;
                            top += item.Height;

                            item.SetButtonStates();

                            this.Controls.Add(item);
                        }
                    }
                }

                var totalItem = new EntryItem(null);
                totalItem.TotalItem = true;
                // Total is read after the item rows are added back, since it sums over GetEntries.
                // For example, rows costing 120 and 85 give "Total: 205 pts".
                totalItem.Category = "Total: "+Total+" pts";
                totalItem.Height = 20;
                totalItem.fromColor = Color.FromArgb(220, 220, 240);
                totalItem.Top = top;
                totalItem.Width = this.Width;
                totalItem.Left = 0;
                listTotalItem = totalItem;
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    totalItem.ErrorMessage = ErrorMessage;
                }
                // Docking to the bottom lets layout place this row at the panel's lower edge,
                // overriding the Top given above.
                totalItem.Dock = DockStyle.Bottom;
                this.Controls.Add(totalItem);
                if (Form != null && Form.EquipmentPanel != null)
                {
                    Form.EquipmentPanel.UpdatePanel();
                }

                rendering = false;
            }
        }

        /// <summary>
        /// Rewrites only the existing total row's text and repaints it; before the first Render
        /// this does nothing.
        /// </summary>
        public void UpdateTotal()
        {
            if (listTotalItem != null)
            {
                listTotalItem.Category = "Total: " + Total + " pts";
                listTotalItem.Refresh();
            }
        }

        public int Total
        {
            get
            {
                // Cost is summed over rendered entries only, so an item added to the list but not
                // yet rendered is not counted.
                int total = 0;
                foreach (Entry entry in GetEntries())
                {
                    total += entry.Cost;
                }
                return total;
            }
        }

        public void DeselectAll()
        {
            // The flag is cleared on every item, the equipment panel's current entry is cleared,
            // and then the panel is rebuilt once.
            foreach (var item in items)
            {
                item.Selected = false;
                item.SetButtonStates();
            }
            if (Form != null && Form.EquipmentPanel != null)
            {
                Form.EquipmentPanel.CurrentEntry = null;
            }
            Render();
        }

        public Entry SelectedEntry
        {
            get
            {
                // Returns the entry of the first selected row, or null when no row is selected.
                foreach (var item in items)
                {
                    if (item.Selected)
                    {
                        return item.Entry;
                    }
                }
                return null;
            }
            set
            {
                // DeselectAll renders once. A second render follows only if some row holds value,
                // so a value not in the list leaves nothing selected.
                DeselectAll();
                foreach (var item in items)
                {
                    if (item.Entry == value)
                    {
                        item.Selected = true;
                        item.SetButtonStates();
                        Render();
                        break;
                    }
                }
            }
        }

        public void AddEntry(Entry entry)
        {
            // After each new category the list is sorted with the default string comparer. For
            // example, adding Troops to Heroes, Special gives Heroes, Special, Troops, so headers
            // appear in alphabetical order rather than order of arrival.
            if (!categories.Contains(entry.Category))
            {
                categories.Add(entry.Category);
                categories.Sort();
            }
            var item = new EntryItem(entry);
            item.Category = entry.Category;
            items.Add(item);
            Render();
            CheckValidity();
            Render();// render again in case a validity script set any colors
        }

        public void Clear()
        {
            // With no items left, Render takes every row off the panel and disposes it, so
            // GetEntries returns nothing until the new render finishes and the total row reads 0
            // pts.
            this.Items.Clear();
            this.categories.Clear();
            Render();
        }

        public List<EntryItem> Items
        {
            get { return items; }
        }

        public EntryCollection GetEntries()
        {
            // A fresh collection is built from the child controls on each call; rows with no Entry
            // or with an empty entry name are left out.
            EntryCollection entries = new EntryCollection();
            foreach (var control in this.Controls)
            {
                if (control is EntryItem)
                {
                    var item = (EntryItem)control;
                    if (item.Entry != null && !string.IsNullOrEmpty(item.Entry.Name))
                    {
                        entries.Add(item.Entry);
                    }
                }
            }
            return entries;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first, then the dark gray fill covers the client area; the rows
            // are child controls and draw themselves over it.
            base.OnPaint(e);
            e.Graphics.FillRectangle(Brushes.DarkGray, this.ClientRectangle);
        }

        private void EntryListControl_Resize(object sender, EventArgs e)
        {
            ResizeRender();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
