/*
 * Tests drive the main window the way a user would, through the Window helper. Each test gets its
 * own form opened on the shipped Skirmish Greenskins book. Tests click menus, list rows, buttons
 * and check boxes, or set spinner values. They then check the entries, costs, descriptions,
 * enabled states and total row that result. Some tests change the loaded army book in memory
 * before adding an entry, so that entry is built from the changed book. Other tests save and
 * reopen lists, and print through a subclass that records where each page begins.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArmyBodger.Core;
using ArmyBodger.UI;
using Xunit;

namespace ArmyBodger.Tests
{
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each fact, so every test starts from a
        /// freshly opened form. Dispose releases that form afterwards.
        /// </summary>
        private readonly BodgerForm form = Window.OpenWithShippedBook();

        public void Dispose()
        {
            form.Dispose();
        }

        [Fact]
        public void TheGameSystemsDialogListsTheShippedSystemWithItsAuthors()
        {
            object[] row = null;
            // The menu click below returns only once the dialog has closed, since row is read
            // straight after it. This Windows Forms timer ticks on the same message loop while the
            // dialog is open: it reads the grid and then closes the dialog.
            var closer = new Timer { Interval = 200 };
            closer.Tick += (sender, e) =>
            {
                // The timer is stopped first so the tick runs only once, even if closing the
                // dialog takes another loop turn.
                closer.Stop();
                var dialog = Application.OpenForms.OfType<BodgerGameSystemsForm>().Single();
                DataGridView grid = Window.Find<DataGridView>(dialog, "dataGridViewGameSystems");
                // The first cell of the row is skipped. Only the cells after it are compared with
                // the system's name and authors.
                row = grid.Rows[0].Cells.Cast<DataGridViewCell>().Skip(1).Select(cell => cell.Value).ToArray();
                dialog.Close();
            };
            closer.Start();

            Window.Menu(form, "gameSystemsToolStripMenuItem").PerformClick();

            Assert.Equal(new object[] { "Skirmish", "The Army Bodger developers" }, row);
        }

        [Fact]
        public void AddedEntriesShowByCategoryWithTheTotalAndTheListCheck()
        {
            EntryListControl list = form.GetListControl();

            Window.AddEntry(form, "Boyz");
            // With only a Troops entry, the total row carries the list check's error message.
            Assert.Equal("A list needs at least one HQ entry", Window.TotalRow(form).ErrorMessage);

            // The rows that a render replaces are disposed.
            EntryItem oldTotal = Window.TotalRow(form);
            Window.AddEntry(form, "Warboss");
            // The old total row must be disposed, not only removed from the list control.
            Assert.True(oldTotal.IsDisposed);
            // Category rows have no Entry and show their category name. HQ comes before Troops
            // even though Boyz was added first. The total is 30 for the boyz plus 60 for the
            // warboss, which gives 90.
            Assert.Equal(new[] { "HQ", "Warboss", "Troops", "Boyz", "Total: 90 pts" },
                list.Controls.OfType<EntryItem>().Select(item => item.Entry == null ? item.Category : item.Entry.Name));
            Assert.Equal("5 x Boy (Waaagh banner)", list.GetEntries()["Boyz"].Description);
            Assert.Null(Window.TotalRow(form).ErrorMessage);
            Assert.Equal("Waaagh!", list.GetEntries()["Warboss"].GetTag("Warcry"));

            EntryItem boyzRow = Window.Row(form, "Boyz");
            // The row's "v" button shrinks it to a 20-pixel-high line.
            Window.Click(boyzRow.Controls.OfType<Button>().Single(button => button.Text == "v"));
            Assert.Equal(20, boyzRow.Height);

            // Removing the only HQ entry brings the list check's error back.
            Window.Click(Window.Row(form, "Warboss").Controls.OfType<Button>().Single(button => button.Text == "x"));
            Assert.Equal(new[] { "Boyz" }, list.GetEntries().Select(entry => entry.Name));
            Assert.Equal("A list needs at least one HQ entry", Window.TotalRow(form).ErrorMessage);

            Window.Menu(form, "newListToolStripMenuItem").PerformClick();
            Assert.Empty(list.GetEntries());
            Assert.Equal("Total: 0 pts", Window.TotalRow(form).Category);
        }

        [Fact]
        public void TheEquipmentPanelAddsAndRemovesUnitsWithinTheirLimits()
        {
            // A second unit that may join the boyz, after the Nob in the add/remove list.
            Entry bookBoyz = form.CurrentArmyBook.AvailableEntries["Boyz"];
            // The Grot is copied from the Nob but replaces nothing and allows up to two. It is
            // added to the book's entry before AddEntry, so the new Boyz entry can offer it.
            Unit grot = bookBoyz.PossibleUnits.GetUnitsByName("Nob")[0].Copy(bookBoyz);
            grot.Name = "Grot";
            grot.Replaces = null;
            grot.Maximum = 2;
            bookBoyz.PossibleUnits.Add(grot);

            Window.AddEntry(form, "Boyz");
            Window.Click(Window.Row(form, "Boyz"));
            Entry boyz = form.GetListControl().SelectedEntry;
            Button plus = Window.Find<Button>(form.EquipmentPanel, "buttonIncrement");
            Button minus = Window.Find<Button>(form.EquipmentPanel, "buttonDecrement");
            Button add = Window.Find<Button>(form.EquipmentPanel, "buttonAddUnit");
            Button delete = Window.Find<Button>(form.EquipmentPanel, "buttonDelUnit");

            // A new Boyz entry starts with 5 boys, so minus is disabled at its minimum. Five
            // clicks take it from 5 to 10, where plus is disabled.
            Assert.Equal((true, false), (plus.Enabled, minus.Enabled));
            for (int count = 5; count < 10; count++)
            {
                Window.Click(plus);
            }
            Assert.Equal((false, true), (plus.Enabled, minus.Enabled));
            // Every boy carries a slugga, so its spinner follows the unit count.
            Assert.Equal(10, Window.Beside<NumericUpDown>(form, "panelContents", "Slugga").Value);
            Window.Click(minus);
            Assert.Equal(9, boyz.Units.Count);

            Assert.Equal((true, false), (add.Enabled, delete.Enabled));
            // Adding the Nob takes the place of one boy: 9 boys become 8 boys and 1 Nob. Add is
            // then disabled because the Nob has reached its limit.
            Window.Click(add);
            Assert.Equal((8, 1), (boyz.Units.GetUnitsByName("Boy").Count, boyz.Units.GetUnitsByName("Nob").Count));
            Assert.Equal((false, true), (add.Enabled, delete.Enabled));

            Window.Click(delete);
            Assert.Equal((9, 0), (boyz.Units.GetUnitsByName("Boy").Count, boyz.Units.GetUnitsByName("Nob").Count));
            // Each boy costs 6 points (5 boys cost 30), so 9 boys cost 54.
            Assert.Equal("Total: 54 pts", Window.TotalRow(form).Category);

            // Add and Del go with the unit that the list still shows after the panel is rebuilt.
            ComboBox units = Window.Find<ComboBox>(form.EquipmentPanel, "comboBoxAddUnits");
            // Index 1 is the Grot. After the click the panel is rebuilt, and the combo box must
            // still show the Grot. Add stays enabled because one Grot is under its limit of two.
            units.SelectedIndex = 1;
            Window.Click(add);
            Assert.Equal(("Grot", true, true), (units.SelectedItem.ToString(), add.Enabled, delete.Enabled));
        }

        [Fact]
        public void TheEquipmentPanelAppliesUpgradesOptionsAndReplacements()
        {
            Window.AddEntry(form, "Boyz");
            Window.Click(Window.Row(form, "Boyz"));
            Entry boyz = form.GetListControl().SelectedEntry;

            Window.Click(Window.Beside<CheckBox>(form, "panelUpgrades", "Eavy armour"));
            // The upgrade gives armour to all five boys at 4 points each: 30 + 20 = 50.
            Assert.Equal(30 + 5 * 4, boyz.Cost);
            Assert.Equal(5, Window.Beside<NumericUpDown>(form, "panelContents", "Eavy armour").Value);

            NumericUpDown rokkits = Window.Beside<NumericUpDown>(form, "panelContents", "Rokkit launcha");
            // The spinner is capped at one launcha. Equipping it raises the list total from 50 to
            // 55.
            Assert.Equal(1, rokkits.Maximum);
            rokkits.Value = 1;
            Assert.Equal(1, boyz.NumberOfUnitsEquipped("Boy", "Rokkit launcha"));
            Assert.Equal(55, form.GetListControl().Total);

            Window.AddEntry(form, "Warboss");
            Window.Click(Window.Row(form, "Warboss"));
            Entry warboss = form.GetListControl().SelectedEntry;
            EquipmentOption choppa = warboss.Units[0].Equipment["Choppa"];

            // The indented " - Big choppa" line replaces the Choppa. The cost goes from 60 to 70,
            // and unticking it restores the plain, equipped Choppa.
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", " - Big choppa"));
            Assert.Equal("Big choppa", choppa.Replacement.Equipment.Name);
            Assert.Equal(70, warboss.Cost);
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", " - Big choppa"));
            Assert.Equal((null, true), (choppa.Replacement, choppa.Equipped));

            // With an attack squig the power klaw's script refuses it.
            Window.Click(Window.Beside<CheckBox>(form, "panelUpgrades", "Attack squig"));
            // The squig adds 15 points, so 60 becomes 75.
            Assert.Equal(75, warboss.Cost);
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", " - Power klaw"));
            // The refused replacement leaves the Choppa as it was, and the check box is unticked
            // again.
            Assert.Equal((null, true), (choppa.Replacement, choppa.Equipped));
            Assert.False(Window.Beside<CheckBox>(form, "panelContents", " - Power klaw").Checked);

            // A bodyguard's option is a check box; with two bodyguards it is a spinner.
            Window.Click(Window.Find<Button>(form.EquipmentPanel, "buttonAddUnit"));
            // Index 1 of the unit combo box selects the bodyguard that was just added.
            Window.Find<ComboBox>(form.EquipmentPanel, "comboBoxUnits").SelectedIndex = 1;
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", "Stikkbombs"));
            Assert.Equal(1, warboss.NumberOfUnitsEquipped("Bodyguard", "Stikkbombs"));
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", "Stikkbombs"));
            Assert.Equal(0, warboss.NumberOfUnitsEquipped("Bodyguard", "Stikkbombs"));

            Window.Click(Window.Find<Button>(form.EquipmentPanel, "buttonAddUnit"));
            // Each change of a spinner shows the primary unit again.
            for (int count = 1; count <= 2; count++)
            {
                // The spinner change switches the panel back to the primary unit, so the bodyguard
                // is selected again before each step.
                Window.Find<ComboBox>(form.EquipmentPanel, "comboBoxUnits").SelectedIndex = 1;
                Window.Beside<NumericUpDown>(form, "panelContents", "Stikkbombs").Value = count;
            }
            Assert.Equal(2, warboss.NumberOfUnitsEquipped("Bodyguard", "Stikkbombs"));
            // The expected cost is written as the sum of its parts rather than as one number.
            Assert.Equal(60 + 3 * 15 + 2 * 15 + 2, warboss.Cost);

            // Two bosses get replacement spinners; with both on big choppas the squig still
            // refuses a power klaw.
            warboss.PossibleUnits.GetUnitsByName("Warboss")[0].Maximum = 2;
            // Clicking the row rebuilds the panel so the raised maximum counts. The increment then
            // adds a second boss.
            Window.Click(Window.Row(form, "Warboss"));
            Window.Click(Window.Find<Button>(form.EquipmentPanel, "buttonIncrement"));
            for (int count = 1; count <= 2; count++)
            {
                // The spinner is raised one step at a time, to 1 and then to 2.
                Window.Beside<NumericUpDown>(form, "panelContents", " - Big choppa").Value = count;
            }
            Window.Beside<NumericUpDown>(form, "panelContents", " - Power klaw").Value = 1;
            Assert.Equal(new[] { "Big choppa", "Big choppa" }, warboss.Units.GetUnitsByName("Warboss").Select(boss => boss.Equipment["Choppa"].Replacement.Equipment.Name));

            // A list scrolled to its end, then the shorter list of another unit.
            form.ClientSize = new System.Drawing.Size(900, 340);
            Panel options = Window.Find<Panel>(form.EquipmentPanel, "panelContents");
            // The options panel is scrolled to its end before the selected unit changes.
            options.VerticalScroll.Value = options.VerticalScroll.Maximum;
            Window.Click(Window.Beside<CheckBox>(form, "panelUpgrades", "Attack squig"));
            Window.Find<ComboBox>(form.EquipmentPanel, "comboBoxUnits").SelectedIndex = 1;
            // After switching to the shorter bodyguard list, the scroll position must match that
            // list's own maximum.
            Assert.Equal(options.VerticalScroll.Maximum, options.VerticalScroll.Value);
        }

        [Fact]
        public void ASavedListOpensAgainAsTheSameList()
        {
            EntryListControl list = form.GetListControl();
            Window.AddEntry(form, "Boyz");
            Window.Click(Window.Row(form, "Boyz"));
            Window.Click(Window.Beside<CheckBox>(form, "panelUpgrades", "Eavy armour"));
            Window.Click(Window.Beside<CheckBox>(form, "panelUpgrades", "Waaagh banner"));
            Window.Click(Window.Find<Button>(form.EquipmentPanel, "buttonIncrement"));
            Window.Click(Window.Find<Button>(form.EquipmentPanel, "buttonAddUnit"));
            Window.Find<ComboBox>(form.EquipmentPanel, "comboBoxUnits").SelectedIndex = 1;
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", "Choppa"));
            // The boss also gets an option, left off, beside the one that is replaced.
            Entry bookWarboss = form.CurrentArmyBook.AvailableEntries["Warboss"];
            // The copied Stikkbombs option stays unticked. It sits in the boss's equipment next to
            // the Choppa that is about to be replaced.
            bookWarboss.PossibleUnits.GetUnitsByName("Warboss")[0].Equipment.Add(bookWarboss.PossibleUnits.GetUnitsByName("Bodyguard")[0].Equipment["Stikkbombs"].Copy());
            Window.AddEntry(form, "Warboss");
            Window.Click(Window.Row(form, "Warboss"));
            Window.Click(Window.Beside<CheckBox>(form, "panelContents", " - Big choppa"));

            // The XML, descriptions and total are captured before saving, so the reopened list can
            // be compared with them.
            string saved = list.ToXml();
            string[] descriptions = list.GetEntries().Select(entry => entry.Description).ToArray();
            // Warboss comes first because HQ is listed before Troops. The banner click turned off
            // the banner the Boyz started with. Increment made 6 boys, and then the Nob replaced
            // one, which gives 5 Boy and 1 Nob.
            Assert.Equal(new[] { "1 x Warboss (1 x Big choppa)", "5 x Boy,1 x Nob (Eavy armour)" }, descriptions);
            int total = list.Total;
            string path = Path.Combine(ParserTests.TempDirectory(), "list.xml");

            form.SaveList(path);
            Window.Menu(form, "newListToolStripMenuItem").PerformClick();
            // OpenList returns null when it succeeds and an error message when it fails.
            Assert.Null(form.OpenList(path));

            Assert.Equal(saved, list.ToXml());
            Assert.Equal(descriptions, list.GetEntries().Select(entry => entry.Description));
            Assert.Equal(total, list.Total);
            Assert.Equal("Waaagh!", list.GetEntries()["Warboss"].GetTag("Warcry"));

            // Names with XML's own characters read back as they were.
            form.CurrentArmyBook.Header.Name = "Greens & <Skins>";
            // The header name now contains & and <, which XML must escape when writing and
            // unescape when reading.
            form.SaveList(path);
            Assert.Null(form.OpenList(path));
            Assert.Equal(descriptions, list.GetEntries().Select(entry => entry.Description));
        }

        [Fact]
        public void AListOfAnotherArmyBookIsRefusedAndTheListStays()
        {
            Window.AddEntry(form, "Boyz");
            string path = Path.Combine(ParserTests.TempDirectory(), "list.xml");
            form.SaveList(path);
            // The armyBook element is rewritten so that the file names a different book.
            File.WriteAllText(path, File.ReadAllText(path).Replace("<armyBook>Greenskins</armyBook>", "<armyBook>Grots</armyBook>"));
            // A Warboss is added after saving, so the current list differs from the file. This
            // shows the refused open did not replace it.
            Window.AddEntry(form, "Warboss");
            string before = form.GetListControl().ToXml();

            string message = form.OpenList(path);

            Assert.Contains("Grots", message);
            Assert.Equal(before, form.GetListControl().ToXml());
        }

        [Fact]
        public void PrintingALongListGoesOnToASecondPageWhereTheFirstStopped()
        {
            // Twenty-four entries, alternating HQ and Troops, fill more than one page.
            for (int count = 0; count < 12; count++)
            {
                Window.AddEntry(form, "Warboss");
                Window.AddEntry(form, "Boyz");
            }
            // Given with their categories interleaved, the entries print grouped by category.
            EntryCollection listed = form.GetListControl().GetEntries();
            var entries = new EntryCollection();
            for (int index = 0; index < 12; index++)
            {
                // The new collection alternates entries from the two halves of listed, starting
                // with listed[12].
                entries.Add(listed[12 + index]);
                entries.Add(listed[index]);
            }
            // The preview controller renders pages in memory without a printer, and reports them
            // through GetPreviewPageInfo.
            var document = new PageRecordingDocument { PrintController = new PreviewPrintController() };

            document.PrintList(form.CurrentArmyBook, entries);

            Assert.Equal(listed.Select(entry => entry.Category), document.Entries.Select(entry => entry.Category));
            Assert.Equal(2, ((PreviewPrintController)document.PrintController).GetPreviewPageInfo().Length);
            // The first page starts at entry 0, and the second starts somewhere strictly inside
            // the list.
            Assert.Equal(0, document.FirstEntries[0]);
            Assert.InRange(document.FirstEntries[1], 1, entries.Count - 1);

            // Printed again, as from the preview, the document starts again at its first page.
            document.Print();
            // The second print adds two more records, and they must repeat the first print's
            // starting indexes.
            Assert.Equal(new[] { 0, document.FirstEntries[1] }, document.FirstEntries.Skip(2));
        }

        /// <summary>
        /// Notes the entry that each page starts with.
        /// </summary>
        private class PageRecordingDocument : ListPrintDocument
        {
            /// <summary>
            /// One index is recorded for each page printed, across every print of this document.
            /// </summary>
            public List<int> FirstEntries = new List<int>();

            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                // The index is read before the base class prints the page and moves it on to the
                // next entry.
                FirstEntries.Add(currentEntryIndex);
                base.OnPrintPage(e);
            }
        }
    }
}
