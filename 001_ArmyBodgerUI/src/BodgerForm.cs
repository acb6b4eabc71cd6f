/*
 * The main window loads the game system folders at startup, then lets the user open an army book,
 * build a list from its entries, save, reopen and print that list. The constructor publishes the
 * window as the static MainForm and as the script variable "MainForm", parses each game system
 * folder, and hands the shared script engine to the list control. OpenArmyBook must run before any
 * list work: it sets CurrentArmyBook, fills the entry tree, clears the list and enables the menu
 * items and add button that start disabled. Entries reach the list through AddEntry, from the add
 * button or a double-click in the tree.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using ArmyBodger.Core;
using ArmyBodger.UI.Properties;

namespace ArmyBodger.UI
{
    public partial class BodgerForm : Form
    {
        /// <summary>
        /// The running main window, which the list, the equipment panel and the scripts reach.
        /// </summary>
        public static BodgerForm MainForm { get; private set; }

        public BodgerForm()
        {
            InitializeComponent();
            // Set before any script or the list control runs, so code that reaches the window
            // through MainForm finds this instance.
            MainForm = this;

            ScriptCore.Instance.AddVariable("MainForm", this);

            GameSystems = new GameSystemCollection();
            var parser = new GameSystemParser { ScriptCore = ScriptCore.Instance };
            // Each subfolder of the game systems path is parsed as one system; a folder the parser
            // refuses is reported and skipped, so startup goes on with the rest.
            foreach (string path in Directory.GetDirectories(Settings.Default.GameSystemsPath))
            {
                try
                {
                    GameSystems.Add(parser.ParseGameSystemPath(path));
                }
                catch (GameSystemParserException ex)
                {
                    MessageBox.Show(ex.Message, "Game system skipped");
                }
            }

            entryListControl.Form = this;
            entryListControl.ScriptCore = ScriptCore.Instance;
            entryListControl.Render();
        }

        public ArmyBook CurrentArmyBook { get; private set; }

        public GameSystemCollection GameSystems { get; private set; }

        public EquipmentPanel EquipmentPanel
        {
            get { return equipmentPanel; }
        }

        public EntryListControl GetListControl()
        {
            return entryListControl;
        }

        /// <summary>
        /// Opens "&lt;game system folder&gt;/&lt;book file&gt;" under the army books path, loads its
        /// scripts and shows its entries by category; throws when the book cannot be parsed,
        /// leaving the open book as it was.
        /// </summary>
        public void OpenArmyBook(string file)
        {
            ArmyBook armyBook = new ArmyBookParser(GameSystems).ParseArmyBookFile(Settings.Default.ArmyBooksPath, file, Settings.Default.TempDirectory);
            // The book's scripts go into the shared engine before the book becomes current, so the
            // event text its entries name can be run once entries are added.
            foreach (string scriptFile in armyBook.ScriptFiles)
            {
                ScriptCore.Instance.LoadFile(scriptFile);
            }

            CurrentArmyBook = armyBook;
            Text = Settings.Default.ApplicationName + " - " + armyBook.Header.GameSystem + " - " + armyBook.Header.Name;

            treeViewEntries.Nodes.Clear();
            foreach (Entry entry in armyBook.AvailableEntries)
            {
                // Category nodes are keyed by their category text: the indexer finds an existing
                // node, or Add makes one, so two HQ entries give one HQ node with two children.
                // Only these child nodes carry an Entry in Tag.
                TreeNode categoryNode = treeViewEntries.Nodes[entry.Category] ?? treeViewEntries.Nodes.Add(entry.Category, entry.Category);
                categoryNode.Nodes.Add(entry.Name).Tag = entry;
            }
            treeViewEntries.ExpandAll();

            // Any list from an earlier book is cleared, then the menu items and the add button,
            // disabled until a book is open, are enabled.
            NewList();
            saveListToolStripMenuItem.Enabled = openListToolStripMenuItem.Enabled = printPreviewToolStripMenuItem.Enabled = printToolStripMenuItem.Enabled = buttonAddEntry.Enabled = true;
        }

        /// <summary>
        /// Adds a default copy of an available entry to the list, then runs its add event.
        /// </summary>
        public void AddEntry(Entry availableEntry)
        {
            // The tree's entry is only a template; the list gets a fresh default copy, so edits in
            // the list leave the book's entry as it was.
            Entry entry = availableEntry.CreateDefaultEntry();
            entryListControl.AddEntry(entry);
            // The add event runs as script only when the entry names one, and only after the entry
            // is already in the list control.
            if (!string.IsNullOrEmpty(entry.OnAddEvent))
            {
                ScriptCore.Instance.Execute(entry.OnAddEvent);
            }
        }

        public void NewList()
        {
            // The equipment panel is emptied first so it holds no entry from the list being
            // dropped.
            equipmentPanel.CurrentEntry = null;
            entryListControl.Clear();
        }

        public void SaveList(string path)
        {
            // The whole list is written as XML, replacing any file already at the path.
            File.WriteAllText(path, entryListControl.ToXml());
        }

        /// <summary>
        /// Replaces the list with the one saved in the file; returns null, or, when the file was
        /// made with another army book than the open one, the message that names the book to open.
        /// </summary>
        public string OpenList(string path)
        {
            XDocument doc = XDocument.Load(path);
            string gameSystem = doc.Root.Element("gameSystem").Value;
            string armyBook = doc.Root.Element("armyBook").Value;
            // Both names must match the open book exactly, as a case-sensitive string comparison;
            // with no book open the file is always refused and the current list stays.
            if (CurrentArmyBook == null || CurrentArmyBook.Header.GameSystem != gameSystem || CurrentArmyBook.Header.Name != armyBook)
            {
                return "This list was made with the army book " + armyBook + " of " + gameSystem + ". Open that army book first.";
            }

            // The list is cleared only after the check passes; each entry the save file parser
            // rebuilds against the open book and its game system is then added in the order
            // returned.
            NewList();
            foreach (Entry entry in new SaveFileParser().Load(CurrentArmyBook, doc, GameSystems[gameSystem]))
            {
                entryListControl.AddEntry(entry);
            }
            return null;
        }

        public ListPrintDocument CreatePrintDocument()
        {
            return new ListPrintDocument { ArmyBook = CurrentArmyBook, Entries = entryListControl.GetEntries() };
        }

        private void newListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewList();
        }

        private void openArmyBookToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts in the army books folder, given as an absolute path.
            openArmyBookDialog.InitialDirectory = Path.GetFullPath(Settings.Default.ArmyBooksPath);
            if (openArmyBookDialog.ShowDialog(this) != DialogResult.OK) return;

            // The parser takes the book as "<game system folder>/<book file>".
            string file = Path.GetFileName(Path.GetDirectoryName(openArmyBookDialog.FileName)) + "/" + Path.GetFileName(openArmyBookDialog.FileName);
            try
            {
                // Any exception from parsing the book or loading its scripts is shown as a message
                // and the handler returns.
                OpenArmyBook(file);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Army book not opened");
            }
        }

        private void openListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openListDialog.ShowDialog(this) != DialogResult.OK) return;

            string message = OpenList(openListDialog.FileName);
            if (message != null)
            {
                MessageBox.Show(this, message, "List not opened");
            }
        }

        private void saveListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog writes nothing.
            if (saveListDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveList(saveListDialog.FileName);
            }
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The document gets the book and the list's entries as they are when the item is
            // clicked; the dialog is disposed once closed.
            using (var dialog = new PrintPreviewDialog { Document = CreatePrintDocument() })
            {
                dialog.ShowDialog(this);
            }
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The print dialog gets an empty document; the book and entries are handed to it
            // through PrintList only after OK.
            var document = new ListPrintDocument();
            using (var dialog = new PrintDialog { Document = document })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    document.PrintList(CurrentArmyBook, entryListControl.GetEntries());
                }
            }
        }

        private void gameSystemsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog is filled from the systems loaded at startup, shown modally and disposed.
            using (var form = new BodgerGameSystemsForm())
            {
                form.UpdateTable(GameSystems);
                form.ShowDialog(this);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonAddEntry_Click(object sender, EventArgs e)
        {
            // A selected category node, or no selection, adds nothing.
            if (treeViewEntries.SelectedNode != null && treeViewEntries.SelectedNode.Tag is Entry)
            {
                AddEntry((Entry)treeViewEntries.SelectedNode.Tag);
            }
        }

        private void treeViewEntries_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Category nodes carry no Entry, so double-clicking one adds nothing.
            if (e.Node.Tag is Entry)
            {
                AddEntry((Entry)e.Node.Tag);
            }
        }
    }
}
