/*
 * Draws and drives one row of an army list hosted inside an EntryListControl. Depending on Entry
 * and TotalItem, the row paints a category heading, an entry with its name, cost and description,
 * or a totals line with an optional error. For entry rows, the constructor builds small buttons
 * and two drop-downs for changing the primary unit count, adding or removing optional units, and
 * applying upgrades. Each handler changes the Entry, calls SetButtonStates to rebuild the
 * drop-downs and enablement, and asks the parent list to Render. Selection is shared across
 * siblings through the Selected setter, which clears the others and reports the change to the
 * parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ArmyBodger.Core;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace ArmyBodger.UI
{
    /// <summary>
    /// Every click handler casts Parent to EntryListControl, so an item must sit inside such a
    /// control before its buttons or surface are clicked.
    /// </summary>
    public class EntryItem : Panel
    {
        /// <summary>
        /// Changed only by collapseButton_Click; when true the row is 20 pixels high, otherwise 40.
        /// </summary>
        public bool Collapsed { get; set; }

        public Entry Entry { get; set; }

        /// <summary>
        /// Top colour of the unselected gradient, and the border colour in every state, selected or
        /// not.
        /// </summary>
        public Color fromColor = Color.FromArgb(240, 240, 240);

        protected Color toColor = Color.White;

        /// <summary>
        /// Heading text on category rows, and the right-aligned total text on total rows.
        /// </summary>
        public string Category { get; set; }

        protected Button incrementButton = new System.Windows.Forms.Button();
        protected Button decrementButton = new System.Windows.Forms.Button();

        protected Button collapseButton = new System.Windows.Forms.Button();
        protected Button removeEntry = new System.Windows.Forms.Button();


        protected ComboBox addUnitComboBox = new ComboBox();
        protected ComboBox upgradesComboBox = new ComboBox();

        protected Button addUnitButton = new System.Windows.Forms.Button();
        protected Button removeUnitButton = new System.Windows.Forms.Button();
        
        protected Button addUpgradeButton = new System.Windows.Forms.Button();
        protected Button removeUpgradeButton = new System.Windows.Forms.Button();

        protected Font titleFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
        protected Font subTitleFont = new Font(FontFamily.GenericSansSerif, 7);
        protected Brush titleBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Drawn in red at the left, and only on total rows.
        /// </summary>
        public string ErrorMessage { get; set; }

        private bool selected = false;

        /// <summary>
        /// Setting true while parented makes this the only selected item among the parent's Items
        /// and notifies the parent; setting false touches only this item.
        /// </summary>
        public bool Selected
        {
            set
            {
                selected = value;
                if (Parent != null)
                {
                    if (value)
                    {
                        EntryListControl listControl = (EntryListControl)Parent;

                        foreach (EntryItem item in listControl.Items)
                        {
                            if (item != this)
                            {
                                // Writes the field rather than the property, so siblings neither
                                // recurse into this setter nor raise OnSelectionChange again.
                                item.selected = false;
                                item.SetButtonStates();
                            }
                            
                        }
                        listControl.OnSelectionChange(this);
                    }
                }

                SetButtonStates();
            }
            get
            {
                return selected;
            }
        }

        /// <summary>
        /// Rebuilds both drop-downs from the Entry and recomputes which unit and count buttons are
        /// enabled; it does nothing for category and total rows, whose Entry is null.
        /// </summary>
        public void SetButtonStates()
        {
            if (Entry != null)
            {
                String primary = Entry.GetPrimary();

                /*
                 * First, we get all the possible units, remove those that are primary, and populate our combobox
                 */

                addUnitComboBox.Items.Clear();

                foreach (Unit item in Entry.PossibleUnits)
                {
                    if (!item.IsPrimary)
                    {
                        // Units are matched by Name, so if PossibleUnits holds three non-primary
                        // units with the same name, the list gets one entry.
                        bool alreadyAdded = false;

                        foreach (Unit addedUnit in addUnitComboBox.Items)
                            if (addedUnit.Name == item.Name)
                            {
                                alreadyAdded = true;
                                break;
                            }

                        if (!alreadyAdded)
                            addUnitComboBox.Items.Add(item);
                    }
                }

                // Next, we want to add all our possible upgrades to the dropdown


                upgradesComboBox.Items.Clear();

                foreach (Upgrade upgrade in Entry.Upgrades)
                {
                    upgradesComboBox.Items.Add(upgrade);
                }

                upgradesComboBox.Enabled = upgradesComboBox.Items.Count > 0;

                // Moving the index from -1 to 0 raises upgradesComboBox_SelectedIndexChanged,
                // which is what sets the add and delete upgrade buttons; this method never sets
                // them itself.
                if (upgradesComboBox.Items.Count > 0)
                    upgradesComboBox.SelectedIndex = 0;

                // we select the first valid thing.
                if (addUnitComboBox.Items.Count > 0)
                {
                    // This also raises addUnitComboBox_SelectedIndexChanged, but the checks below
                    // overwrite the button states it sets.
                    addUnitComboBox.SelectedIndex = 0;
                    addUnitComboBox.Enabled = true;
                }
                else
                {
                    addUnitComboBox.Enabled = false;
                }

                // Set the button states

                addUnitButton.Enabled = false;
                removeUnitButton.Enabled = false;

                // Example: a unit with Minimum 0 and Maximum 2, and one already in the entry,
                // enables both Add and Del; with none present, only Add is enabled.
                if (addUnitComboBox.SelectedIndex != -1)
                {
                    Unit unit = (Unit)addUnitComboBox.SelectedItem;
                    UnitCollection units = Entry.Units.GetUnitsByName(unit.Name);

                    if (units.Count == 0)
                    {
                        addUnitButton.Enabled = true;
                        removeUnitButton.Enabled = false;
                    }
                    else
                    {
                        if (units.Count < unit.Maximum)
                            addUnitButton.Enabled = true;
                        if (units.Count > unit.Minimum)
                            removeUnitButton.Enabled = true;
                    }
                }

                // next, load up our increment states.

                if (primary == "")
                {
                    // An empty string from GetPrimary means the entry has no primary unit, so the
                    // count cannot be changed.
                    decrementButton.Enabled = incrementButton.Enabled = false;
                }
                else
                {
                    UnitCollection primaryUnits = Entry.Units.GetUnitsByName(primary);

                    // primaryUnits[0] assumes GetPrimary named a unit that is present in
                    // Entry.Units; if none of that name is present this indexer is read on an
                    // empty collection.
                    incrementButton.Enabled = primaryUnits.Count < primaryUnits[0].Maximum; // Enable if we haven't reached maximum quantity.
                    // Example: Minimum 5, Maximum 10, and 5 present enables "+" and disables "-".
                    decrementButton.Enabled = primaryUnits.Count > primaryUnits[0].Minimum; // Enable if we haven't reached minimum quantity.
                }

                bool buttonVisibility = false;

                if (!Collapsed && Selected) buttonVisibility = true;
                if (!Selected) buttonVisibility = false;

                //Hide everything
                buttonVisibility = false;
                // Because buttonVisibility is forced to false first, the checks above have no
                // effect and these nine controls are hidden; the collapse and remove-entry buttons
                // are not in this list and stay visible.
                addUnitButton.Visible = decrementButton.Visible = incrementButton.Visible = removeUnitButton.Visible = addUnitButton.Visible = addUnitComboBox.Visible = upgradesComboBox.Visible = addUpgradeButton.Visible= removeUpgradeButton.Visible = buttonVisibility;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Locals hold the gradient colours so that selection can swap them without changing
            // the fields.
            Color fromColour = fromColor;
            Color toColour = toColor;

            // if we're selected, we want to have a cool gradient
            if (Selected && Entry != null)
            {
                fromColour = Color.Yellow;
                toColour = Color.Tomato;
            }

            // The gradient brush and the pen are created on every paint and disposed at its end.
            LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle,
                    fromColour, toColour, 90.0f);

            // Built from the field, not the local, so the border keeps the unselected top colour
            // even while the row is highlighted.
            Pen borderPen = new Pen(fromColor);

            e.Graphics.FillRectangle(brush, this.ClientRectangle);
            e.Graphics.DrawRectangle(borderPen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));

            // Exactly one of three layouts is drawn; an item with both an Entry and TotalItem set
            // gets only the background and border.
            if (Entry == null && !TotalItem)
            {
                // we're a category.
                e.Graphics.DrawString(Category, titleFont, titleBrush, 2, 2);
            }
            else if (Entry != null && !TotalItem)
            {
                // Draw the title and size first, aligned to left.
                e.Graphics.DrawString(Entry.Name, titleFont, titleBrush, 36, 2);

                // Determine where we should draw the point cost.

                SizeF costSize = e.Graphics.MeasureString(Entry.Cost + " pts", titleFont);

                int costleft = (int)costSize.Width;

                // The text's right edge ends up 20 pixels from the panel's right edge; for
                // example, a width of 300 and text 40 pixels wide give an x of 240.
                costleft = Width - costleft;

                e.Graphics.DrawString(Entry.Cost + "pts", titleFont, titleBrush, costleft - 20, 2);
                e.Graphics.DrawString(Entry.Description, subTitleFont, titleBrush, 2, 20);

                // A dark line and a white line one pixel apart give an etched divider 70 pixels
                // from the right; the last line is a bottom separator between rows.
                e.Graphics.DrawLine(Pens.DarkGray, Width - 70, 2, Width - 70, Height - 2);
                e.Graphics.DrawLine(Pens.White, Width - 69, 2, Width - 69, Height - 2);
                e.Graphics.DrawLine(Pens.DarkGray, 0, Height - 1, Width, Height - 1);
            }
            else if(Entry == null && TotalItem)
            {
                // Right-aligned the same way as the entry cost, with a 20-pixel margin.
                int costleft = (int)e.Graphics.MeasureString(Category, titleFont).Width;
                

                costleft = Width - costleft;

                e.Graphics.DrawString(Category , titleFont, titleBrush, costleft - 20, 2);

                if (!string.IsNullOrEmpty(ErrorMessage))
                    e.Graphics.DrawString(ErrorMessage, titleFont, Brushes.Red, 5, 2);
            }

            brush.Dispose();
            borderPen.Dispose();
        }

        public bool TotalItem { get; set; }

        /// <summary>
        /// Leaves removing the Entry, and any rebuild of the rows, to the parent list.
        /// </summary>
        void removeEntry_Click(object sender, EventArgs e)
        {
            ((EntryListControl)Parent).RemoveEntry(Entry);
        }

        void removeUpgradeButton_Click(object sender, EventArgs e)
        {
            Upgrade toRemove = (Upgrade)upgradesComboBox.SelectedItem;

            // Only an applied upgrade is changed; for an unapplied one, nothing is refreshed or
            // redrawn.
            if (toRemove.Applied)
            {
                toRemove.Applied = false;
                SetButtonStates();
                ((EntryListControl)Parent).Render();
            }
        }

        void addUpgradeButton_Click(object sender, EventArgs e)
        {
            Upgrade toAdd = (Upgrade)upgradesComboBox.SelectedItem;

            // If the upgrade has an OnUpgradeEvent script, it runs before the upgrade is marked
            // applied; whatever the script returns, the upgrade is then applied.
            if (toAdd.OnUpgradeEvent != null && toAdd.OnUpgradeEvent.Length > 0)
            {
                ScriptCore.Instance.Execute(toAdd.OnUpgradeEvent);
            }

            toAdd.Applied = true;
            SetButtonStates();
            ((EntryListControl)Parent).Render();
        }

        void upgradesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Upgrade upgrade = (Upgrade)upgradesComboBox.SelectedItem;

            // Enablement follows the Applied flag of the Entry's upgrade stored under the selected
            // upgrade's Equipment name, so exactly one of Add or Del is enabled.
            if (!Entry.Upgrades[upgrade.Equipment.Name].Applied)
            {
                addUpgradeButton.Enabled = true;
                removeUpgradeButton.Enabled = false;
            }
            else
            {
                addUpgradeButton.Enabled = false;
                removeUpgradeButton.Enabled = true;
            }
        }

        /// <summary>
        /// DeselectAll runs before Selected is set; the setter then clears the siblings' fields and
        /// notifies the parent as well.
        /// </summary>
        void entryItem_Click(object sender, EventArgs e)
        {
            ((EntryListControl)Parent).DeselectAll();
            Selected = true;
            SetButtonStates();
        }

        void collapseButton_Click(object sender, EventArgs e)
        {
            // The height is chosen from the state before it is flipped: collapsed rows grow back
            // to 40 and expanded rows shrink to 20.
            if (Collapsed) Height = 40;
            else Height = 20;

            Collapsed = !Collapsed;

            if (Collapsed)
                collapseButton.Text = "^";
            else
                collapseButton.Text = "v";


            // The parent must Render so the rows below move to match the new height.
            SetButtonStates();
            ((EntryListControl)Parent).Render();
        }

        void removeUnitButton_Click(object sender, EventArgs e)
        {
            Unit unitToRemove = (Unit)addUnitComboBox.SelectedItem;

            Unit current = null;

            // Only the first unit whose name matches the drop-down choice is removed; if none
            // match, the entry's units are left as they were.
            foreach (Unit unit in Entry.Units)
            {
                if (unit.Name == unitToRemove.Name)
                {
                    current = unit;
                    break;
                }
            }

            if (current != null)
            {
                // A unit that Replaces another puts the replaced unit back by name before it is
                // removed.
                if (unitToRemove.Replaces != null && unitToRemove.Replaces.Length > 0)
                {
                    Entry.AddUnit(unitToRemove.Replaces);
                }

                Entry.Units.Remove(current);
            }

            SetButtonStates();
            ((EntryListControl)Parent).Render();
        }

        void addUnitComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike SetButtonStates, Del is disabled only when the count equals the unit's
            // Minimum, not whenever it is at or below it.
            Unit unitToAdd = (Unit)addUnitComboBox.SelectedItem;

            addUnitButton.Enabled = false;
            removeUnitButton.Enabled = true;

            UnitCollection units = Entry.Units.GetUnitsByName(unitToAdd.Name);

            if (units.Count == 0)
            {
                addUnitButton.Enabled = true;
            }
            else if (units.Count < unitToAdd.Maximum)
            {
                addUnitButton.Enabled = true;
            }

            if (units.Count == 0 || units.Count == unitToAdd.Minimum)
                removeUnitButton.Enabled = false;
        }

        void addUnitButton_Click(object sender, EventArgs e)
        {
            Entry.AddUnit(((Unit)addUnitComboBox.SelectedItem).Name);
            ((EntryListControl)Parent).Render();
            SetButtonStates();
        }

        void decrementButton_Click(object sender, EventArgs e)
        {
            String primary = Entry.GetPrimary();
            if (primary != "")
            {
                Unit current = null;

                // Removes the first unit in Entry.Units whose name equals the primary name.
                foreach (Unit unit in Entry.Units)
                {
                    if (unit.Name == primary)
                    {
                        current = unit;
                        break;
                    }
                }

                Entry.Units.Remove(current);
            }
            SetButtonStates();

            // Any exception from the parent's Render is discarded, so the click still completes.
            try { ((EntryListControl)Parent).Render(); } catch { };
        }

        void incrementButton_Click(object sender, EventArgs e)
        {
            String primary = Entry.GetPrimary();

            // Adds one more of the primary unit by name; the Maximum limit is enforced only
            // through the enabled state of the "+" button.
            if (primary != "")
                Entry.AddUnit(primary);

            try { ((EntryListControl)Parent).Render(); } catch { };
            SetButtonStates();
        }

        public EntryItem(Entry entry)
        {
            // Runs before Entry is assigned and before there is a Parent, so the setter's
            // SetButtonStates call does nothing.
            Selected = false;
            Entry = entry;
            TotalItem = false;
            SetStyle(ControlStyles.ResizeRedraw, true);

            Height = 40;
            // Replaces the font from the field initializer with a bold version of the panel's own
            // Font.
            titleFont = new Font(Font, FontStyle.Bold);

            Click += new EventHandler(entryItem_Click);

            if (entry != null)
            {
                incrementButton.Text = "+";
                decrementButton.Text = "-";

                incrementButton.Width = decrementButton.Width = 16;
                incrementButton.Height = decrementButton.Height = 16;

                // Positions come from the width at construction; the right anchors then keep each
                // control's distance from the right edge as the panel is resized.
                incrementButton.Left = Width - 234;
                incrementButton.Top = 2;
                incrementButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                decrementButton.Left = incrementButton.Left + incrementButton.Width;
                decrementButton.Top = 2;
                decrementButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                incrementButton.Click += new EventHandler(incrementButton_Click);
                decrementButton.Click += new EventHandler(decrementButton_Click);

                // One Font instance is shared by all ten child controls.
                addUnitButton.Font = removeEntry.Font = removeUnitButton.Font = incrementButton.Font = decrementButton.Font = addUnitComboBox.Font = upgradesComboBox.Font = addUpgradeButton.Font = removeUpgradeButton.Font = collapseButton.Font = new Font(FontFamily.GenericSansSerif, 5.5f);

                addUnitButton.Text = "Add";
                addUnitButton.Width = 28;
                addUnitButton.Height = 16;
                addUnitButton.Top = 2;
                addUnitButton.Left = Width - 128;
                addUnitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                removeUnitButton.Text = "Del";
                removeUnitButton.Width = 28;
                removeUnitButton.Height = 16;
                removeUnitButton.Top = 2;
                removeUnitButton.Left = addUnitButton.Left + addUnitButton.Width;
                removeUnitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                removeUnitButton.Click += new EventHandler(removeUnitButton_Click);

                addUnitComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                // Ends exactly where addUnitButton begins, so the drop-down sits immediately to
                // its left.
                addUnitComboBox.Left = addUnitButton.Left - 72;
                addUnitComboBox.Top = 2;
                addUnitComboBox.Height = 16;
                addUnitComboBox.Width = 72;

                addUnitComboBox.SelectedIndexChanged += new EventHandler(addUnitComboBox_SelectedIndexChanged);
                addUnitComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                addUnitButton.Click += new EventHandler(addUnitButton_Click);

                upgradesComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                // The upgrade row starts at y 20 below the unit controls, and its Add and Del
                // buttons line up under the unit Add and Del.
                upgradesComboBox.Left = incrementButton.Left;
                upgradesComboBox.Top = 20;
                upgradesComboBox.Width = 104;


                addUpgradeButton.Text = "Add";
                addUpgradeButton.Left = addUnitButton.Left;
                addUpgradeButton.Width = 28;
                addUpgradeButton.Height = 16;
                addUpgradeButton.Top = upgradesComboBox.Top;
                addUpgradeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                addUpgradeButton.Click += new EventHandler(addUpgradeButton_Click);

                removeUpgradeButton.Click += new EventHandler(removeUpgradeButton_Click);
                removeUpgradeButton.Text = "Del";
                removeUpgradeButton.Left = removeUnitButton.Left;
                removeUpgradeButton.Width = 28;
                removeUpgradeButton.Height = 16;
                removeUpgradeButton.Top = upgradesComboBox.Top;
                removeUpgradeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                upgradesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                upgradesComboBox.SelectedIndexChanged += new EventHandler(upgradesComboBox_SelectedIndexChanged);

                Controls.Add(incrementButton);
                Controls.Add(decrementButton);

                Controls.Add(addUnitComboBox);
                Controls.Add(addUnitButton);
                Controls.Add(removeUnitButton);

                Controls.Add(addUpgradeButton);
                Controls.Add(removeUpgradeButton);

                Controls.Add(upgradesComboBox);

                collapseButton.Width = collapseButton.Height = 16;
                collapseButton.Top = 2;
                collapseButton.Left = 2;
                collapseButton.Text = "v";

                collapseButton.Click += new EventHandler(collapseButton_Click);

                Controls.Add(collapseButton);

                removeEntry.Width = removeEntry.Height = 16;
                removeEntry.Top = 2;
                // With the collapse button at x 2 and this one at x 18, both 16 wide, they end at
                // x 34, just left of the entry name drawn at x 36.
                removeEntry.Left = 18;
                removeEntry.Text = "x";
                removeEntry.BackColor = Color.FromArgb(250, 200, 200);

                removeEntry.Click += new EventHandler(removeEntry_Click);
                Controls.Add(removeEntry);

                // Called after all handlers are wired, so selecting the first item in each
                // drop-down raises their SelectedIndexChanged handlers; category and total rows
                // get no child controls.
                SetButtonStates();
            }
        }
    }
}
