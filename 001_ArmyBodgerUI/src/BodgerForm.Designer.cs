namespace ArmyBodger.UI
{
    partial class BodgerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openArmyBookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gameSystemsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelEntries = new System.Windows.Forms.Panel();
            this.treeViewEntries = new System.Windows.Forms.TreeView();
            this.buttonAddEntry = new System.Windows.Forms.Button();
            this.entryListControl = new ArmyBodger.UI.EntryListControl();
            this.equipmentPanel = new ArmyBodger.UI.EquipmentPanel();
            this.openArmyBookDialog = new System.Windows.Forms.OpenFileDialog();
            this.openListDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveListDialog = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip.SuspendLayout();
            this.panelEntries.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.gameSystemsToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(900, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newListToolStripMenuItem,
            this.openArmyBookToolStripMenuItem,
            this.openListToolStripMenuItem,
            this.saveListToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.printToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newListToolStripMenuItem
            // 
            this.newListToolStripMenuItem.Name = "newListToolStripMenuItem";
            this.newListToolStripMenuItem.Text = "&New list";
            this.newListToolStripMenuItem.Click += new System.EventHandler(this.newListToolStripMenuItem_Click);
            // 
            // openArmyBookToolStripMenuItem
            // 
            this.openArmyBookToolStripMenuItem.Name = "openArmyBookToolStripMenuItem";
            this.openArmyBookToolStripMenuItem.Text = "Open &army book...";
            this.openArmyBookToolStripMenuItem.Click += new System.EventHandler(this.openArmyBookToolStripMenuItem_Click);
            // 
            // openListToolStripMenuItem
            // 
            this.openListToolStripMenuItem.Enabled = false;
            this.openListToolStripMenuItem.Name = "openListToolStripMenuItem";
            this.openListToolStripMenuItem.Text = "&Open list...";
            this.openListToolStripMenuItem.Click += new System.EventHandler(this.openListToolStripMenuItem_Click);
            // 
            // saveListToolStripMenuItem
            // 
            this.saveListToolStripMenuItem.Enabled = false;
            this.saveListToolStripMenuItem.Name = "saveListToolStripMenuItem";
            this.saveListToolStripMenuItem.Text = "&Save list...";
            this.saveListToolStripMenuItem.Click += new System.EventHandler(this.saveListToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Enabled = false;
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Text = "Print pre&view...";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Enabled = false;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Text = "&Print...";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // gameSystemsToolStripMenuItem
            // 
            this.gameSystemsToolStripMenuItem.Name = "gameSystemsToolStripMenuItem";
            this.gameSystemsToolStripMenuItem.Text = "&Game systems...";
            this.gameSystemsToolStripMenuItem.Click += new System.EventHandler(this.gameSystemsToolStripMenuItem_Click);
            // 
            // panelEntries
            // 
            this.panelEntries.Controls.Add(this.treeViewEntries);
            this.panelEntries.Controls.Add(this.buttonAddEntry);
            this.panelEntries.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelEntries.Name = "panelEntries";
            this.panelEntries.Size = new System.Drawing.Size(200, 576);
            this.panelEntries.TabIndex = 1;
            // 
            // treeViewEntries
            // 
            this.treeViewEntries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewEntries.HideSelection = false;
            this.treeViewEntries.Name = "treeViewEntries";
            this.treeViewEntries.TabIndex = 0;
            this.treeViewEntries.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewEntries_NodeMouseDoubleClick);
            // 
            // buttonAddEntry
            // 
            this.buttonAddEntry.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonAddEntry.Enabled = false;
            this.buttonAddEntry.Name = "buttonAddEntry";
            this.buttonAddEntry.Size = new System.Drawing.Size(200, 24);
            this.buttonAddEntry.TabIndex = 1;
            this.buttonAddEntry.Text = "Add entry";
            this.buttonAddEntry.UseVisualStyleBackColor = true;
            this.buttonAddEntry.Click += new System.EventHandler(this.buttonAddEntry_Click);
            // 
            // entryListControl
            // 
            this.entryListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entryListControl.Name = "entryListControl";
            this.entryListControl.TabIndex = 2;
            // 
            // equipmentPanel
            // 
            this.equipmentPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.equipmentPanel.Name = "equipmentPanel";
            this.equipmentPanel.Size = new System.Drawing.Size(266, 576);
            this.equipmentPanel.TabIndex = 3;
            // 
            // openArmyBookDialog
            // 
            this.openArmyBookDialog.Filter = "Army books (*.zip)|*.zip";
            this.openArmyBookDialog.Title = "Open army book";
            // 
            // openListDialog
            // 
            this.openListDialog.Filter = "Lists (*.xml)|*.xml";
            this.openListDialog.Title = "Open list";
            // 
            // saveListDialog
            // 
            this.saveListDialog.DefaultExt = "xml";
            this.saveListDialog.Filter = "Lists (*.xml)|*.xml";
            this.saveListDialog.Title = "Save list";
            // 
            // BodgerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.entryListControl);
            this.Controls.Add(this.equipmentPanel);
            this.Controls.Add(this.panelEntries);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "BodgerForm";
            this.Text = "Army Bodger";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.panelEntries.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openArmyBookToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gameSystemsToolStripMenuItem;
        private System.Windows.Forms.Panel panelEntries;
        private System.Windows.Forms.TreeView treeViewEntries;
        private System.Windows.Forms.Button buttonAddEntry;
        private EntryListControl entryListControl;
        private EquipmentPanel equipmentPanel;
        private System.Windows.Forms.OpenFileDialog openArmyBookDialog;
        private System.Windows.Forms.OpenFileDialog openListDialog;
        private System.Windows.Forms.SaveFileDialog saveListDialog;
    }
}
