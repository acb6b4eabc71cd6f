/*
 * Shows one entry's units, upgrades and equipment in a Windows Forms control and turns clicks on
 * it into changes to that entry. Assigning CurrentEntry calls UpdatePanel, which either clears the
 * control or runs PopulatePanel. PopulatePanel fills the primary-unit counter and the add/remove
 * unit list, lays out one check box per upgrade and lists each distinct unit name. Selecting a
 * unit in that list calls PopulateEquipment, which lays out the unit's options by category. The
 * edit handlers change the model, run any attached script event through ScriptCore, refresh the
 * entry, ask the main form's list control to update its total, and rebuild the controls. The
 * updating flag is raised while controls are rebuilt, so change events raised by filling in their
 * values do not run the option and replacement handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArmyBodger.Core;

namespace ArmyBodger.UI
{
    /// <summary>
    /// Holds no model of its own: all state lives in currentEntry, and after each change the
    /// controls are rebuilt from it rather than updated in place.
    /// </summary>
    public class EquipmentPanel : UserControl
    {
        #region member variables

        private IContainer components;
        private HeaderPanel headerPanel;
        private Panel panelContents;
        private ComboBox comboBoxUnits;
        private Panel panelUpgrades;
        private Label labelUnit;
        private HeaderPanel headerPanelUpgrades;
        private HeaderPanel headerPanelEquipment;
        private HeaderPanel headerPanelUnits;
        private ComboBox comboBoxAddUnits;
        private Button buttonAddUnit;
        private Button buttonDelUnit;
        private Label labelPrimaryUnit;
        private Button buttonIncrement;
        private Button buttonDecrement;

        /// <summary>
        /// Vertical scroll position of the equipment list. PopulatePanel captures it before
        /// clearing, and PopulateEquipment restores it, clamped, at its end. Calls that rebuild
        /// only the equipment list restore the value from the last PopulatePanel call.
        /// </summary>
        private int lastEquipmentOptionVerticalScrollAmount = 0;

        /// <summary>
        /// Entry being edited; null means nothing is shown. Most methods read currentEntry.Entry
        /// without a null check and expect a non-null entry, which UpdatePanel ensures by calling
        /// Clear instead when it is null.
        /// </summary>
        protected EntryItem currentEntry;
        /// <summary>
        /// True while controls are being filled in. The option and replacement handlers return at
        /// once while it is set, so setting a check box's Checked or a spinner's Value during a
        /// rebuild does not feed back into the model. The upgrade and unit-selection handlers do
        /// not read it.
        /// </summary>
        protected bool updating;
        
        #endregion

        #region Implementation

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelContents = new System.Windows.Forms.Panel();
            this.comboBoxUnits = new System.Windows.Forms.ComboBox();
            this.panelUpgrades = new System.Windows.Forms.Panel();
            this.labelUnit = new System.Windows.Forms.Label();
            this.comboBoxAddUnits = new System.Windows.Forms.ComboBox();
            this.buttonAddUnit = new System.Windows.Forms.Button();
            this.buttonDelUnit = new System.Windows.Forms.Button();
            this.labelPrimaryUnit = new System.Windows.Forms.Label();
            this.buttonIncrement = new System.Windows.Forms.Button();
            this.buttonDecrement = new System.Windows.Forms.Button();
            this.headerPanelUnits = new ArmyBodger.UI.HeaderPanel();
            this.headerPanelEquipment = new ArmyBodger.UI.HeaderPanel();
            this.headerPanelUpgrades = new ArmyBodger.UI.HeaderPanel();
            this.headerPanel = new ArmyBodger.UI.HeaderPanel();
            this.SuspendLayout();
            // 
            // panelContents
            // 
            this.panelContents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelContents.AutoScroll = true;
            this.panelContents.Location = new System.Drawing.Point(0, 258);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(266, 223);
            this.panelContents.TabIndex = 1;
            // 
            // comboBoxUnits
            // 
            this.comboBoxUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUnits.FormattingEnabled = true;
            this.comboBoxUnits.Location = new System.Drawing.Point(38, 231);
            this.comboBoxUnits.Name = "comboBoxUnits";
            this.comboBoxUnits.Size = new System.Drawing.Size(225, 21);
            this.comboBoxUnits.TabIndex = 2;
            this.comboBoxUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxUnits_SelectedIndexChanged);
            // 
            // panelUpgrades
            // 
            this.panelUpgrades.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelUpgrades.AutoScroll = true;
            this.panelUpgrades.Location = new System.Drawing.Point(0, 114);
            this.panelUpgrades.Name = "panelUpgrades";
            this.panelUpgrades.Size = new System.Drawing.Size(266, 93);
            this.panelUpgrades.TabIndex = 4;
            // 
            // labelUnit
            // 
            this.labelUnit.AutoSize = true;
            this.labelUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUnit.Location = new System.Drawing.Point(3, 234);
            this.labelUnit.Name = "labelUnit";
            this.labelUnit.Size = new System.Drawing.Size(34, 13);
            this.labelUnit.TabIndex = 5;
            this.labelUnit.Text = "Unit:";
            // 
            // comboBoxAddUnits
            // 
            this.comboBoxAddUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxAddUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAddUnits.FormattingEnabled = true;
            this.comboBoxAddUnits.Location = new System.Drawing.Point(6, 65);
            this.comboBoxAddUnits.Name = "comboBoxAddUnits";
            this.comboBoxAddUnits.Size = new System.Drawing.Size(192, 21);
            this.comboBoxAddUnits.TabIndex = 9;
            this.comboBoxAddUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxAddUnits_SelectedIndexChanged);
            // 
            // buttonAddUnit
            // 
            this.buttonAddUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddUnit.Location = new System.Drawing.Point(204, 66);
            this.buttonAddUnit.Name = "buttonAddUnit";
            this.buttonAddUnit.Size = new System.Drawing.Size(29, 21);
            this.buttonAddUnit.TabIndex = 10;
            this.buttonAddUnit.Text = "Add";
            this.buttonAddUnit.UseVisualStyleBackColor = true;
            this.buttonAddUnit.Click += new System.EventHandler(this.buttonAddUnit_Click);
            // 
            // buttonDelUnit
            // 
            this.buttonDelUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDelUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDelUnit.Location = new System.Drawing.Point(234, 66);
            this.buttonDelUnit.Name = "buttonDelUnit";
            this.buttonDelUnit.Size = new System.Drawing.Size(29, 21);
            this.buttonDelUnit.TabIndex = 10;
            this.buttonDelUnit.Text = "Del";
            this.buttonDelUnit.UseVisualStyleBackColor = true;
            this.buttonDelUnit.Click += new System.EventHandler(this.buttonDelUnit_Click);
            // 
            // labelPrimaryUnit
            // 
            this.labelPrimaryUnit.AutoSize = true;
            this.labelPrimaryUnit.Location = new System.Drawing.Point(41, 49);
            this.labelPrimaryUnit.Name = "labelPrimaryUnit";
            this.labelPrimaryUnit.Size = new System.Drawing.Size(77, 13);
            this.labelPrimaryUnit.TabIndex = 11;
            this.labelPrimaryUnit.Text = "No primary unit";
            // 
            // buttonIncrement
            // 
            this.buttonIncrement.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonIncrement.Location = new System.Drawing.Point(5, 46);
            this.buttonIncrement.Name = "buttonIncrement";
            this.buttonIncrement.Size = new System.Drawing.Size(17, 18);
            this.buttonIncrement.TabIndex = 12;
            this.buttonIncrement.Text = "+";
            this.buttonIncrement.UseVisualStyleBackColor = true;
            this.buttonIncrement.Click += new System.EventHandler(this.buttonIncrement_Click);
            // 
            // buttonDecrement
            // 
            this.buttonDecrement.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDecrement.Location = new System.Drawing.Point(21, 46);
            this.buttonDecrement.Name = "buttonDecrement";
            this.buttonDecrement.Size = new System.Drawing.Size(17, 18);
            this.buttonDecrement.TabIndex = 12;
            this.buttonDecrement.Text = "-";
            this.buttonDecrement.UseVisualStyleBackColor = true;
            this.buttonDecrement.Click += new System.EventHandler(this.buttonDecrement_Click);
            // 
            // headerPanelUnits
            // 
            this.headerPanelUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerPanelUnits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerPanelUnits.ForeColor = System.Drawing.Color.White;
            this.headerPanelUnits.From = System.Drawing.Color.SkyBlue;
            this.headerPanelUnits.Location = new System.Drawing.Point(0, 28);
            this.headerPanelUnits.Name = "headerPanelUnits";
            this.headerPanelUnits.Size = new System.Drawing.Size(266, 12);
            this.headerPanelUnits.TabIndex = 8;
            this.headerPanelUnits.Title = "Units";
            this.headerPanelUnits.To = System.Drawing.Color.Black;
            // 
            // headerPanelEquipment
            // 
            this.headerPanelEquipment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerPanelEquipment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerPanelEquipment.ForeColor = System.Drawing.Color.White;
            this.headerPanelEquipment.From = System.Drawing.Color.SkyBlue;
            this.headerPanelEquipment.Location = new System.Drawing.Point(0, 213);
            this.headerPanelEquipment.Name = "headerPanelEquipment";
            this.headerPanelEquipment.Size = new System.Drawing.Size(266, 12);
            this.headerPanelEquipment.TabIndex = 7;
            this.headerPanelEquipment.Title = "Equipment";
            this.headerPanelEquipment.To = System.Drawing.Color.Black;
            // 
            // headerPanelUpgrades
            // 
            this.headerPanelUpgrades.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerPanelUpgrades.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerPanelUpgrades.ForeColor = System.Drawing.Color.White;
            this.headerPanelUpgrades.From = System.Drawing.Color.SkyBlue;
            this.headerPanelUpgrades.Location = new System.Drawing.Point(0, 101);
            this.headerPanelUpgrades.Name = "headerPanelUpgrades";
            this.headerPanelUpgrades.Size = new System.Drawing.Size(266, 12);
            this.headerPanelUpgrades.TabIndex = 6;
            this.headerPanelUpgrades.Title = "Upgrades";
            this.headerPanelUpgrades.To = System.Drawing.Color.Black;
            // 
            // headerPanel
            // 
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerPanel.ForeColor = System.Drawing.Color.Black;
            this.headerPanel.From = System.Drawing.Color.Yellow;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(266, 24);
            this.headerPanel.TabIndex = 0;
            this.headerPanel.Title = "No Entry";
            this.headerPanel.To = System.Drawing.Color.Tomato;
            // 
            // EquipmentPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonDecrement);
            this.Controls.Add(this.buttonIncrement);
            this.Controls.Add(this.labelPrimaryUnit);
            this.Controls.Add(this.buttonDelUnit);
            this.Controls.Add(this.buttonAddUnit);
            this.Controls.Add(this.comboBoxAddUnits);
            this.Controls.Add(this.headerPanelUnits);
            this.Controls.Add(this.headerPanelEquipment);
            this.Controls.Add(this.headerPanelUpgrades);
            this.Controls.Add(this.labelUnit);
            this.Controls.Add(this.panelUpgrades);
            this.Controls.Add(this.comboBoxUnits);
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.headerPanel);
            this.Name = "EquipmentPanel";
            this.Size = new System.Drawing.Size(266, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public EquipmentPanel()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the current entry shown in the helper.
        /// </summary>
        public EntryItem CurrentEntry
        {
            get
            {
                return this.currentEntry;
            }
            set
            {
                // Assigning always rebuilds, so assigning the same entry again refreshes the
                // panel.
                this.currentEntry = value;
                UpdatePanel();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update helper panel
        /// </summary>
        public void UpdatePanel()
        {
            // With no entry the header shows its designer text again, and Clear empties both
            // panels and both lists and disables the lists and all four buttons.
            if (currentEntry == null)
            {
                headerPanel.Title = "No Entry";

                Clear();
            }
            else
            {
                headerPanel.Title = currentEntry.Entry.Name;

                PopulatePanel();
                PopulateUpgrades();
            }
        }

        /// <summary>
        /// Clears the helper panel
        /// </summary>
        public void Clear()
        {
            panelContents.Controls.Clear();
            panelUpgrades.Controls.Clear();

            comboBoxUnits.Items.Clear();
            
            comboBoxAddUnits.Items.Clear();

            // Chained assignment disables all six inputs. The populate methods re-enable only
            // those that apply; for example, the + and - buttons stay disabled when the entry has
            // no primary unit.
            comboBoxUnits.Enabled = buttonAddUnit.Enabled = buttonDecrement.Enabled = buttonDelUnit.Enabled = buttonIncrement.Enabled = comboBoxAddUnits.Enabled = false;
        }

        /// <summary>
        /// Populates the helper panel
        /// </summary>
        public void PopulatePanel()
        {
            // Raised for the whole rebuild. PopulateEquipment, which the unit selection at the end
            // reaches, raises and lowers the flag itself.
            updating = true;

            // Captured before Clear empties panelContents, because emptying it removes the content
            // the position refers to.
            lastEquipmentOptionVerticalScrollAmount = panelContents.VerticalScroll.Value;

            Clear();

            // Fills the primary-unit counter and the add/remove list first. The selection made
            // there also sets the Add and Del buttons through
            // comboBoxAddUnits_SelectedIndexChanged.
            PopulateUnitOptions();

            PopulateUpgrades();

            // Clear disabled the unit list; it is the one input this method re-enables without a
            // condition.
            comboBoxUnits.Enabled = true;

            // The first instance marked primary becomes the initial selection; when none is
            // marked, the first listed name is selected instead.
            Unit selected = null;

            List<Unit> unitsToBeAdded = new List<Unit>();
            // Several instances can share a unit name, and only the first of each name is listed,
            // in entry order: units A, A, B, A give the list A, B. The lookup is a linear scan, so
            // the work grows with the square of the unit count.
            foreach (Unit unit in currentEntry.Entry.Units)
            {
                if (unit.IsPrimary && selected == null)
                {
                    selected = unit;
                }

                bool found = false;
                foreach (Unit addedUnit in unitsToBeAdded)
                {
                    if (addedUnit.Name == unit.Name)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    unitsToBeAdded.Add(unit);
                }
            }

            comboBoxUnits.Items.AddRange(unitsToBeAdded.ToArray());

            updating = false;

            // After Clear the list has no selection, so setting one raises
            // comboBoxUnits_SelectedIndexChanged. That handler builds the equipment list for the
            // selected unit, which is how PopulatePanel ends up rebuilding panelContents.
            if (selected == null)
            {
                comboBoxUnits.SelectedIndex = 0;
            }
            else
            {
                comboBoxUnits.SelectedItem = selected;
            }
        }

        /// <summary>
        /// Populates the helper panel
        /// </summary>
        public void PopulateUnitOptions()
        {
            comboBoxAddUnits.Items.Clear();

            string primaryName = currentEntry.Entry.GetPrimary();
            // Only a name with at least one character counts as a primary unit; otherwise the
            // label shows the grey placeholder.
            if (primaryName.Length > 0)
            {
                labelPrimaryUnit.Text = primaryName;
                labelPrimaryUnit.ForeColor = Color.Black;

                // units are the primary's instances in the entry. possibleUnits are the templates
                // with that name, and the first template supplies Minimum and Maximum, so
                // PossibleUnits must hold a unit with the primary's name.
                List<Unit> units = currentEntry.Entry.Units.GetUnitsByName(primaryName);
                List<Unit> possibleUnits = currentEntry.Entry.PossibleUnits.GetUnitsByName(primaryName);

                // Special cases - other units may replace it
                int total = units.Count;
                // Units of another name whose Replaces is the primary's name count towards its
                // limit. Example: a primary with Minimum 1 and Maximum 5, two instances and one
                // replacing unit give total 3, so + and - are both enabled; at total 5 only - is.
                foreach (Unit unit in currentEntry.Entry.Units)
                {
                    if (unit.Name != possibleUnits[0].Name && unit.Replaces == possibleUnits[0].Name)
                    {
                        total++;
                    }
                }

                buttonIncrement.Enabled = total < possibleUnits[0].Maximum;
                buttonDecrement.Enabled = total > possibleUnits[0].Minimum;
            }
            else
            {
                labelPrimaryUnit.Text = "No primary unit";
                labelPrimaryUnit.ForeColor = Color.DarkGray;
            }
            
            // The primary is handled by the + and - buttons, so every other possible unit goes
            // into the add/remove list.
            foreach (Unit unit in currentEntry.Entry.PossibleUnits)
            {
                if (unit.Name != primaryName)
                {
                    comboBoxAddUnits.Items.Add(unit);
                }
            }

            // Selecting the first item raises comboBoxAddUnits_SelectedIndexChanged, which sets
            // Add and Del for that unit. When called from PopulatePanel with an empty list, both
            // buttons stay disabled as Clear left them.
            comboBoxAddUnits.Enabled = comboBoxAddUnits.Items.Count > 0;
            if (comboBoxAddUnits.Enabled)
            {
                comboBoxAddUnits.SelectedIndex = 0;
            }
        }
        
        /// <summary>
        /// Populates the helper panel with possible upgrades
        /// </summary>
        public void PopulateUpgrades()
        {
            // Rows are stacked from the top of panelUpgrades, each 18 pixels high with a 2-pixel
            // gap, so the third upgrade starts at 40.
            int currentTop = 0;

            // Cleared here as well as in Clear, so calling this method alone replaces the rows
            // instead of adding to them.
            panelUpgrades.Controls.Clear();

            foreach (Upgrade upgrade in currentEntry.Entry.Upgrades)
            {
                Label label = new Label();
                label.Text = upgrade.Name;
                label.Top = currentTop;
                label.Height = 18;
                label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                label.Left = 2;

                CheckBox checkBox = new CheckBox();
                // The Upgrade itself is the tag, and UpgradeCheckBoxChanged reads it back.
                checkBox.Tag = upgrade;
                checkBox.Width = 35;
                // Right-aligned 2 pixels from the panel edge. The label's width is reduced by the
                // check box width plus 5, so the two do not overlap.
                checkBox.Left = panelUpgrades.Width - (checkBox.Width + 2);
                checkBox.Top = currentTop;
                // Checked is set before the handler is attached, so loading the current value does
                // not run UpgradeCheckBoxChanged, which does not check the updating flag.
                checkBox.Checked = upgrade.Applied;
                checkBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                checkBox.CheckedChanged += new EventHandler(UpgradeCheckBoxChanged);

                label.Width = panelUpgrades.Width - (checkBox.Width + 5);

                currentTop += label.Height + 2;

                panelUpgrades.Controls.Add(label);
                panelUpgrades.Controls.Add(checkBox);
            }

            // With no upgrades, a single centred message fills the panel, and its anchors keep it
            // filling the panel on resize.
            if (currentEntry.Entry.Upgrades.Count == 0)
            {
                Label label = new Label();
                label.Text = "No upgrades available for " + currentEntry.Entry.Name;
                label.Width = panelUpgrades.Width;
                label.Height = panelUpgrades.Height;
                label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                label.TextAlign = ContentAlignment.MiddleCenter;
                panelUpgrades.Controls.Add(label);
            }
        }

        /// <summary>
        /// Populates the helper panel with all possible unit options
        /// </summary>
        /// <param name="unit">The unit</param>
        public void PopulateEquipment(Unit unit)
        {
            // Raised for the whole rebuild because the replacement check boxes get their Checked
            // value after their handler is attached and would otherwise re-enter
            // ReplacementCheckBox.
            updating = true;

            panelContents.Controls.Clear();

            int currentTop = 0;

            // categories keeps first-seen order for the headings, and the dictionary collects each
            // heading's options. Options in Weapons, Armour, Weapons give the headings Weapons
            // then Armour, with two options under Weapons.
            List<string> categories = new List<string>();

            Dictionary<string, EquipmentOptionCollection> categorisedEquipmentOptions = new Dictionary<string, EquipmentOptionCollection>();

            // Archetype options come first. For each applied upgrade, in upgrade order, the unit's
            // archetype entries whose key equals the upgrade's name add their options. The unit's
            // own equipment follows. Archetypes of upgrades that are not applied are left out.
            EquipmentOptionCollection combined = new EquipmentOptionCollection();
            // First add archetypes
            foreach (Upgrade upgrade in currentEntry.Entry.Upgrades)
            {
                if (upgrade.Applied)
                {
                    foreach (var archetype in unit.Archetypes)
                    {
                        if (archetype.Key == upgrade.Name)
                        {
                            combined.AddRange(archetype.Value);
                        }
                    }
                }
            }

            combined.AddRange(unit.Equipment);

            foreach (EquipmentOption option in combined)
            {
                string categoryName = option.Equipment.Category;
                // A non-empty overridden category name moves the option under that heading instead
                // of its equipment's category.
                if (!String.IsNullOrEmpty(option.OverridenCategoryName))
                {
                    categoryName = option.OverridenCategoryName;
                }

                if (!categories.Contains(categoryName))
                {
                    categories.Add(categoryName);

                    categorisedEquipmentOptions.Add(categoryName, new EquipmentOptionCollection());
                }

                categorisedEquipmentOptions[categoryName].Add(option);
            }

            foreach (string category in categories)
            {
                // Category heading
                Label label = new Label();
                label.Left = 2;
                label.Top = currentTop;
                label.Text = category;
                label.Font = new Font(label.Font, FontStyle.Bold);
                label.Width = panelContents.ClientSize.Width;
                label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                label.Height = 18;
                panelContents.Controls.Add(label);

                // Each heading takes 20 pixels (18 plus a 2-pixel gap) before its options.
                currentTop += label.Height + 2;

                foreach (EquipmentOption option in categorisedEquipmentOptions[category])
                {
                    Label optionText = new Label();
                    optionText.Top = currentTop;
                    optionText.Text = option.Description;
                    optionText.Left = 2;
                    optionText.Height = 18;
                    optionText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    panelContents.Controls.Add(optionText);

                    // With more than one instance of this unit's name, each option is shown as a
                    // count across the instances; with a single instance it is a plain check box.
                    if (currentEntry.Entry.Units.GetUnitsByName(unit.Name).Count > 1)
                    {
                        NumericUpDown numericUpDown = new NumericUpDown();
                        // Number of instances of this unit's name; it caps the spinners below.
                        int numberOfUnits = currentEntry.Entry.Units.GetUnitsByName(unit.Name).Count;
                        // A zero option maximum means no per-option limit: the spinner goes up to
                        // the number of instances.
                        if (option.Maximum == 0)
                        {
                            numericUpDown.Maximum = numberOfUnits;
                        }
                        else
                        {
                            // A positive maximum is clamped to the instance count: with 4
                            // instances, an option maximum of 2 gives 2 and a maximum of 6 gives
                            // 4.
                            numericUpDown.Maximum = option.Maximum;
                            if (numericUpDown.Maximum > numberOfUnits)
                            {
                                numericUpDown.Maximum = numberOfUnits;
                            }
                        }
                        numericUpDown.Name = unit.Name + "." + option.Equipment.Name + ".nud";
                        // Maximum is assigned first because NumericUpDown rejects a Value outside
                        // Minimum to Maximum. The handler is attached only afterwards, so this
                        // initial value does not run OptionQuantityChanged.
                        numericUpDown.Value = currentEntry.Entry.NumberOfUnitsEquipped(unit.Name, option.Equipment.Name);
                        numericUpDown.Top = currentTop;
                        numericUpDown.Width = 35;
                        numericUpDown.Height = 18;
                        numericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                        numericUpDown.Left = panelContents.ClientSize.Width - numericUpDown.Width;

                        numericUpDown.ValueChanged += new EventHandler(OptionQuantityChanged);
                        // The tag carries the unit, entry and option to the handler; a null
                        // replacement marks this spinner as the option's own count.
                        numericUpDown.Tag = new NumericUpDownTag(unit, currentEntry, option, null);

                        // Fixed options are shown grey with the spinner disabled; Default options
                        // are shown bold.
                        if (option.Fixed)
                        {
                            optionText.ForeColor = Color.DarkGray;
                            numericUpDown.Enabled = false;
                        }

                        if (option.Default)
                        {
                            optionText.Font = new Font(optionText.Font, FontStyle.Bold);
                        }

                        // The label leaves room for the spinner plus 2 pixels on each side, and
                        // the spinner is then placed 2 pixels from the right edge.
                        optionText.Width = panelContents.ClientSize.Width - (numericUpDown.Width + 2 + 2);
                        numericUpDown.Left = panelContents.ClientSize.Width - numericUpDown.Width - 2;

                        panelContents.Controls.Add(numericUpDown);

                        // Each replacement gets its own indented row below the option. currentTop
                        // advances before each row, so the advance at the end of the option loop
                        // covers the last row.
                        foreach (EquipmentOption replacement in option.Replacements)
                        {
                            currentTop += optionText.Height + 2;

                            optionText = new Label();
                            optionText.Text = " - " + replacement.Description;
                            optionText.Top = currentTop;
                            optionText.Left = 2;
                            optionText.Height = 18;
                            optionText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                            numericUpDown = new NumericUpDown();
                            // The same cap as the option's spinner, taken from the replacement's
                            // own maximum.
                            if (replacement.Maximum == 0)
                            {
                                numericUpDown.Maximum = numberOfUnits;
                            }
                            else
                            {
                                numericUpDown.Maximum = replacement.Maximum;
                                if (numericUpDown.Maximum > numberOfUnits)
                                {
                                    numericUpDown.Maximum = numberOfUnits;
                                }
                            }
                            numericUpDown.Name = unit.Name + "." + option.Equipment.Name + "." + replacement.Equipment.Name + ".nud";
                            int value = 0;
                            // Counts instances whose copy of this option has this replacement
                            // chosen, matched by equipment name. Instances X, none, X give 2 on
                            // the X row. Each lookup is by the option's equipment name, so every
                            // instance must carry that option.
                            foreach (var replacementUnit in currentEntry.Entry.Units.GetUnitsByName(unit.Name))
                            {
                                if (replacementUnit.Equipment[option.Equipment.Name].Replacement != null &&
                                            replacementUnit.Equipment[option.Equipment.Name].Replacement.Equipment.Name == replacement.Equipment.Name)
                                {
                                    value++;
                                }
                            }
                            // Assigned after Maximum and before the ValueChanged handler is
                            // attached, for the same reasons as the option's own spinner.
                            numericUpDown.Value = value;
                            numericUpDown.Top = currentTop;
                            numericUpDown.Width = 35;
                            numericUpDown.Height = 18;
                            numericUpDown.Left = panelContents.ClientSize.Width - numericUpDown.Width - 2;
                            numericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;

                            numericUpDown.ValueChanged += new EventHandler(ReplacementQuantityChanged);
                            numericUpDown.Tag = new NumericUpDownTag(unit, currentEntry, option, replacement);

                            optionText.Width = panelContents.ClientSize.Width - (numericUpDown.Width + 2 + 2);

                            panelContents.Controls.Add(optionText);

                            panelContents.Controls.Add(numericUpDown);
                        }

                    }
                    else
                    {
                        // Single-instance case: the box shows whether the option is equipped. It
                        // is forced unticked while one of its replacements is applied, so a chosen
                        // replacement shows on its own row.
                        CheckBox checkBox = new CheckBox();
                        checkBox.Checked = option.Equipped;
                        checkBox.Tag = new CheckBoxTag(unit, currentEntry, option, null);
                        if (option.ReplacementApplied)
                        {
                            checkBox.Checked = false;
                        }

                        // Fixed options are disabled and greyed, as in the spinner case.
                        if (option.Fixed)
                        {
                            checkBox.Enabled = false;
                            optionText.ForeColor = Color.DarkGray;
                        }

                        checkBox.Top = currentTop;
                        checkBox.Width = 35;
                        checkBox.Height = 18;
                        // Placed flush with the right edge with no margin, unlike the spinners.
                        checkBox.Left = panelContents.ClientSize.Width - checkBox.Width;
                        checkBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                        checkBox.CheckedChanged += new EventHandler(OptionCheckbox);

                        optionText.Width = panelContents.ClientSize.Width - (checkBox.Width + 2);

                        panelContents.Controls.Add(checkBox);

                        foreach (EquipmentOption replacement in option.Replacements)
                        {
                            currentTop += optionText.Height + 2;

                            optionText = new Label();
                            optionText.Text = " - " + replacement.Description;
                            optionText.Top = currentTop;
                            optionText.Left = 2;
                            optionText.Height = 18;
                            optionText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                            // Replacement check box; its tag names the replacement, so
                            // ReplacementCheckBox knows which one to equip.
                            checkBox = new CheckBox();
                            checkBox.Top = currentTop;
                            checkBox.Width = 35;
                            checkBox.Height = 18;
                            checkBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                            checkBox.Tag = new CheckBoxTag(unit, currentEntry, option, replacement);

                            checkBox.CheckedChanged += new EventHandler(ReplacementCheckBox);

                            optionText.Width = panelContents.ClientSize.Width - (checkBox.Width + 2);
                            // Ticked only for the replacement currently chosen on the option. The
                            // handler is already attached here, so this assignment relies on the
                            // updating flag raised at the top of the method.
                            checkBox.Checked = option.Replacement == replacement;
                            panelContents.Controls.Add(optionText);

                            checkBox.Left = panelContents.ClientSize.Width - checkBox.Width;

                            panelContents.Controls.Add(checkBox);
                        }
                    }

                    // Advances past the option's last row, which is either the option itself or
                    // its last replacement.
                    currentTop += optionText.Height + 2;
                }
            }

            // currentTop stays 0 only when no heading was added, that is, when the combined option
            // list was empty.
            if (currentTop == 0)
            {
                Label label = new Label();
                label.Text = "No options for " + unit.Name;
                label.Width = panelContents.ClientSize.Width;
                label.Height = panelContents.Height;
                label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                label.TextAlign = ContentAlignment.MiddleCenter;
                panelContents.Controls.Add(label);
            }

            // A shorter list than before scrolls no further than its own end.
            panelContents.VerticalScroll.Value = Math.Min(lastEquipmentOptionVerticalScrollAmount, panelContents.VerticalScroll.Maximum);

            updating = false;
        }

        /// <summary>
        /// Updates the list of possible equipment depending on whether a replacement has been chosen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReplacementCheckBox(object sender, EventArgs e)
        {
            // Ignores Checked changes made while PopulateEquipment fills in the rows.
            if (!updating)
            {
                // The sender is a check box created in PopulateEquipment, and its tag is a
                // CheckBoxTag.
                CheckBox checkBox = sender as CheckBox;
                CheckBoxTag tag = checkBox.Tag as CheckBoxTag;

                if (checkBox.Checked)
                {
                    // Ticking equips the replacement first and then runs its script event; a
                    // result equal to false undoes the choice through Reset.
                    tag.Option.EquipReplacement(tag.Replacement.Equipment.Name);

                    if (!String.IsNullOrEmpty(tag.Replacement.OnEquipEvent))
                    {
                        dynamic onEquipCallResult = ScriptCore.Instance.Execute(tag.Replacement.OnEquipEvent);
                        if (onEquipCallResult != null)
                        {
                            // Comparing a dynamic result with false throws at run time when the
                            // result's type cannot be compared with a bool. The catch ignores
                            // that, so such a result leaves the replacement equipped.
                            try
                            {
                                if (onEquipCallResult == false)
                                {
                                    tag.Option.Reset();
                                }
                            }
                            catch
                            {
                                // Do nothing - we don't
                                // mind if we aren't
                                // confirmed back as "true"
                            }
                        }
                    }
                }
                else
                {
                    // Unticking calls Reset on the option, the same call used above to undo a
                    // rejected choice.
                    tag.Option.Reset();
                }

                // The entry is refreshed before the total is updated. Only the equipment list for
                // the tagged unit is rebuilt, so the unit selection and the upgrades stay as they
                // are.
                tag.Entry.Refresh();

                BodgerForm.MainForm.GetListControl().UpdateTotal();

                PopulateEquipment(tag.Unit);
            }
        }

        /// <summary>
        /// Updates the list of possible equipment depending on whether the equipment option has been chosen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionCheckbox(object sender, EventArgs e)
        {
            if (!updating)
            {
                CheckBox checkBox = sender as CheckBox;
                CheckBoxTag tag = checkBox.Tag as CheckBoxTag;

                // Stays null when the box is unticked or the option has no script; the check below
                // treats null as approval.
                dynamic onEquipResult = null;
                // Only ticking runs the script. A false result resets the option, and, as in
                // ReplacementCheckBox, a result that cannot be compared with false is ignored by
                // the catch.
                if (checkBox.Checked && !String.IsNullOrEmpty(tag.Option.OnEquipEvent))
                {
                    onEquipResult = ScriptCore.Instance.Execute(tag.Option.OnEquipEvent);
                    if (onEquipResult != null)
                    {
                        try
                        {
                            if (onEquipResult == false)
                            {
                                tag.Option.Reset();
                            }
                        }
                        catch
                        {
                            // Do nothing - we don't
                            // mind if we aren't
                            // confirmed back as "true"
                        }
                    }
                }

                // EquipReplacement is called with an empty name on every change of this box,
                // before Equipped is set.
                tag.Option.EquipReplacement("");

                // Equipped follows the box only when there was no script result or the result is
                // the bool true. Example: a script returning 1 neither resets the option nor
                // changes Equipped.
                if (onEquipResult == null || (onEquipResult is bool && onEquipResult == true))
                {
                    tag.Option.Equipped = checkBox.Checked;
                }
                
                // An option with replacements and none chosen is set back to equipped, so
                // unticking it leaves it equipped. The entry is refreshed only in the other
                // branch.
                if (tag.Option.HasReplacements && tag.Option.Replacement == null)
                {
                    tag.Option.Equipped = true;
                }
                else
                {
                    tag.Entry.Refresh();
                }

                BodgerForm.MainForm.GetListControl().UpdateTotal();

                // Rebuilds only the equipment list, for the tagged unit.
                PopulateEquipment(tag.Unit);
            }
        }

        /// <summary>
        /// Handles the event where the number of Equipment options have been increased or decreased
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionQuantityChanged(object sender, EventArgs e)
        {
            // Ignores Value changes made while PopulateEquipment fills in the rows.
            if (!updating)
            {
                NumericUpDown numericUpDown = sender as NumericUpDown;
                NumericUpDownTag tag = numericUpDown.Tag as NumericUpDownTag;

                // Counts, across all instances of the unit's name, those whose copy of the option
                // is equipped; the spinner's new value is compared with that count.
                int numberEquipped = 0;
                foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                {
                    if (optionUnit.Equipment[tag.Option.Equipment.Name].Equipped)
                    {
                        numberEquipped++;
                    }
                }

                // Each change moves one instance. A value above the count changes the first
                // unequipped instance; any other value unequips the first equipped one. Example:
                // three instances with one equipped and the spinner raised to 2 change one
                // instance.
                if (numberEquipped < numericUpDown.Value)
                {
                    foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                    {
                        EquipmentOption option = optionUnit.Equipment[tag.Option.Equipment.Name];
                        
                        if (!option.Equipped)
                        {
                            if (!String.IsNullOrEmpty(option.OnEquipEvent))
                            {
                                dynamic onEquipCallResult = ScriptCore.Instance.Execute(option.OnEquipEvent);
                                // A bool false result from the instance's script rebuilds the
                                // whole panel from the unchanged model and returns. A non-bool
                                // result does not stop the change, unlike in OptionCheckbox.
                                if (onEquipCallResult is bool && onEquipCallResult == false)
                                {
                                    PopulatePanel();

                                    tag.Entry.Refresh();

                                    BodgerForm.MainForm.GetListControl().UpdateTotal();

                                    return;
                                }
                            }

                            // The change for this instance is made by Reset, and the loop stops
                            // after the first unequipped instance.
                            option.Reset();
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                    {
                        EquipmentOption option = optionUnit.Equipment[tag.Option.Equipment.Name];

                        // Only instances whose option has no replacements are unequipped. If every
                        // equipped instance's option has replacements, nothing changes and the
                        // rebuild shows the old count again.
                        if (option.Equipped && option.Replacements.Count == 0)
                        {
                            option.Equipped = false;
                            break;
                        }
                    }
                }

                // Rebuilds the whole panel, not just the equipment list, then refreshes the entry
                // and updates the total. PopulateEquipment restores the scroll position that
                // PopulatePanel saved.
                PopulatePanel();

                tag.Entry.Refresh();

                BodgerForm.MainForm.GetListControl().UpdateTotal();
            }
        }
        
        /// <summary>
        /// Handles the event where the number of Equipment options have been increased or decreased
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReplacementQuantityChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                NumericUpDown numericUpDown = sender as NumericUpDown;
                NumericUpDownTag tag = numericUpDown.Tag as NumericUpDownTag;

                // Counts instances whose option currently has this replacement, matched by
                // equipment name.
                int numberEquipped = 0;
                foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                {
                    if (optionUnit.Equipment[tag.Option.Equipment.Name].Replacement != null && 
                            optionUnit.Equipment[tag.Option.Equipment.Name].Replacement.Equipment.Name == tag.Replacement.Equipment.Name)
                    {
                        numberEquipped++;
                    }
                }

                // Raising the count first looks for an instance with no replacement chosen. Only
                // when every instance already has one does the second pass switch an instance
                // holding a different replacement. Example: instances X, Y, Y with the X spinner
                // raised to 2 switch the first Y instance to X.
                if (numberEquipped < numericUpDown.Value)
                {
                    bool isReplacementFound = false;
                    foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                    {
                        EquipmentOption option = optionUnit.Equipment[tag.Option.Equipment.Name];
                        // Each instance has its own copies of the option and its replacements,
                        // looked up by equipment name.
                        EquipmentOption replacement = option.Replacements[tag.Replacement.Equipment.Name];

                        if (option.Replacement == null)
                        {
                            if (!String.IsNullOrEmpty(replacement.OnEquipEvent))
                            {
                                dynamic onEquipCallResult = ScriptCore.Instance.Execute(replacement.OnEquipEvent);
                                // A bool false script result rebuilds the panel from the unchanged
                                // model and stops before any instance changes.
                                if (onEquipCallResult is bool && onEquipCallResult == false)
                                {
                                    PopulatePanel();

                                    tag.Entry.Refresh();

                                    BodgerForm.MainForm.GetListControl().UpdateTotal();

                                    return;
                                }
                            }

                            option.EquipReplacement(replacement.Equipment.Name);
                            isReplacementFound = true;
                            break;
                        }
                    }

                    // Reached only when every instance's option already has a replacement, so
                    // option.Replacement is set for each instance in this loop.
                    if (!isReplacementFound)
                    {
                        foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                        {
                            EquipmentOption option = optionUnit.Equipment[tag.Option.Equipment.Name];
                            EquipmentOption replacement = option.Replacements[tag.Replacement.Equipment.Name];

                            // Instances already holding this replacement are skipped. If all of
                            // them hold it, nothing changes and the rebuild shows the old count.
                            if (option.Replacement.Equipment.Name != replacement.Equipment.Name)
                            {
                                if (!String.IsNullOrEmpty(replacement.OnEquipEvent))
                                {
                                    dynamic onEquipCallResult = ScriptCore.Instance.Execute(replacement.OnEquipEvent);
                                    if (onEquipCallResult is bool && onEquipCallResult == false)
                                    {
                                        PopulatePanel();

                                        tag.Entry.Refresh();

                                        BodgerForm.MainForm.GetListControl().UpdateTotal();

                                        return;
                                    }
                                }

                                option.EquipReplacement(replacement.Equipment.Name);
                                isReplacementFound = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Any value not above the count resets the first instance holding this
                    // replacement.
                    foreach (var optionUnit in tag.Entry.Entry.Units.GetUnitsByName(tag.Unit.Name))
                    {
                        EquipmentOption option = optionUnit.Equipment[tag.Option.Equipment.Name];

                        if (option.Replacement != null && option.Replacement.Equipment.Name == tag.Replacement.Equipment.Name)
                        {
                            option.Reset();
                            break;
                        }
                    }
                }

                PopulatePanel();

                tag.Entry.Refresh();

                BodgerForm.MainForm.GetListControl().UpdateTotal();
            }
        }

        #endregion

        /// <summary>
        /// Handles the change of Unit to review
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void comboBoxUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the equipment list for the chosen unit. This runs alike for a user's choice
            // and for the selection made at the end of PopulatePanel.
            Unit selectedUnit = comboBoxUnits.SelectedItem as Unit;
            PopulateEquipment(selectedUnit);
        }

        /// <summary>
        /// Handle the upgrade checkbox being changed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void UpgradeCheckBoxChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            Upgrade upgrade = checkBox.Tag as Upgrade;

            // Without a script the change is always accepted. With one, the script's result is
            // converted to bool and decides whether Applied follows the box.
            bool scriptEventResult = true;
            if (!String.IsNullOrEmpty(upgrade.OnUpgradeEvent))
            {
                scriptEventResult = ScriptCore.Instance.Execute(upgrade.OnUpgradeEvent);
            }

            if (scriptEventResult)
            {
                upgrade.Applied = checkBox.Checked;
            }

            // The entry is refreshed and the total updated whether or not the change was accepted.
            // PopulatePanel then rebuilds the upgrades from the model, so a rejected change shows
            // the box in its previous state, and applying an upgrade can add archetype options to
            // the equipment list.
            currentEntry.Refresh();

            BodgerForm.MainForm.GetListControl().UpdateTotal();

            PopulatePanel();
        }

        /// <summary>
        /// Handle the add / remove unit combo box being changed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void comboBoxAddUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            Unit selectedUnit = comboBox.SelectedItem as Unit;

            UpdateAddRemoveButtonStatus(selectedUnit);
        }

        /// <summary>
        /// Updates the state of the add / remove buttons
        /// </summary>
        /// <param name="unit">The current Unit value</param>
        public void UpdateAddRemoveButtonStatus(Unit unit)
        {
            // Compares the number of instances of this unit's name with the template's limits: Add
            // is enabled below Maximum and Del above Minimum. Minimum 0, Maximum 3 and three
            // instances enable only Del.
            int currentUnitQuantity = currentEntry.Entry.Units.GetUnitsByName(unit.Name).Count;

            buttonAddUnit.Enabled = currentUnitQuantity < unit.Maximum;
            buttonDelUnit.Enabled = currentUnitQuantity > unit.Minimum;
        }

        /// <summary>
        /// Handle the add primary unit button being clicked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void buttonIncrement_Click(object sender, EventArgs e)
        {
            // Adds by the name shown in the label, which PopulateUnitOptions sets to the primary
            // unit's name.
            currentEntry.Entry.AddUnit(labelPrimaryUnit.Text);

            // Rebuilds the panel, the "+" and "-" states and the spinners, against the new count
            // before the entry and total are refreshed.
            PopulatePanel();

            currentEntry.Refresh();

            BodgerForm.MainForm.GetListControl().UpdateTotal();
        }

        /// <summary>
        /// Handle the remove primary unit button being clicked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void buttonDecrement_Click(object sender, EventArgs e)
        {
            // The first template with the primary's name supplies Replaces, and the first instance
            // of that name in the entry is the one removed.
            Unit unitToRemove = currentEntry.Entry.PossibleUnits.GetUnitsByName(labelPrimaryUnit.Text)[0];

            Unit removeUnitInstance = null;
            foreach (Unit unit in currentEntry.Entry.Units)
            {
                if (unit.Name == unitToRemove.Name)
                {
                    removeUnitInstance = unit;
                    break;
                }
            }

            if (removeUnitInstance != null)
            {
                // Removing a unit that replaces another adds one instance of the replaced unit
                // back before this one is removed. With one instance of a unit that replaces Y,
                // the result is one Y and none of the removed unit.
                if (unitToRemove.Replaces != null && unitToRemove.Replaces.Length > 0)
                {
                    currentEntry.Entry.AddUnit(unitToRemove.Replaces);
                }

                // If no instance carries the name, nothing is removed, but the entry is still
                // refreshed and the panel rebuilt.
                currentEntry.Entry.Units.Remove(removeUnitInstance);
            }

            // Here the entry is refreshed before the rebuild, the reverse of
            // buttonIncrement_Click.
            currentEntry.Refresh();

            PopulatePanel();

            BodgerForm.MainForm.GetListControl().UpdateTotal();
        }

        /// <summary>
        /// Handle the add unit button being clicked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void buttonAddUnit_Click(object sender, EventArgs e)
        {
            // Adds one instance of the unit selected in the add/remove list, by name.
            Unit unitToAdd = comboBoxAddUnits.SelectedItem as Unit;

            currentEntry.Entry.AddUnit(unitToAdd.Name);

            currentEntry.Refresh();

            // PopulatePanel rebuilds the add/remove list and selects its first item, so the unit
            // just added is selected again and the button states are set for it.
            PopulatePanel();

            comboBoxAddUnits.SelectedItem = unitToAdd;
            UpdateAddRemoveButtonStatus(unitToAdd);

            BodgerForm.MainForm.GetListControl().UpdateTotal();
        }

        /// <summary>
        /// Handle the remove unit button being clicked
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void buttonDelUnit_Click(object sender, EventArgs e)
        {
            // Removes the first instance in the entry whose name matches the selected template,
            // with the same Replaces rule as the - button.
            Unit unitToRemove = comboBoxAddUnits.SelectedItem as Unit;

            Unit removeUnitInstance = null;
            foreach (Unit unit in currentEntry.Entry.Units)
            {
                if (unit.Name == unitToRemove.Name)
                {
                    removeUnitInstance = unit;
                    break;
                }
            }

            if (removeUnitInstance != null)
            {
                if (unitToRemove.Replaces != null && unitToRemove.Replaces.Length > 0)
                {
                    currentEntry.Entry.AddUnit(unitToRemove.Replaces);
                }
                currentEntry.Entry.Units.Remove(removeUnitInstance);
            }

            currentEntry.Refresh();

            PopulatePanel();

            // The unit that was removed is selected again, and the button states are set for it.
            comboBoxAddUnits.SelectedItem = unitToRemove;
            UpdateAddRemoveButtonStatus(unitToRemove);

            BodgerForm.MainForm.GetListControl().UpdateTotal();
        }

        #endregion
    }
}
