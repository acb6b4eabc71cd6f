/*
 * Tests the parsers, entry costing and script error reporting against the data shipped with the
 * build, read by relative paths such as "Data/Game Systems/Skirmish". ParserTests holds helpers
 * that parse the Skirmish system and the Greenskins book into fresh temporary folders, and
 * EntryTests reuses them. ScriptCore.Instance is one engine for every test, so scripts loaded by
 * one parse stay defined for later tests, and the script test swaps a scope variable and puts it
 * back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using ArmyBodger.Core;
using Xunit;

// The window, its scripts and the script engine are shared by every test, so they run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArmyBodger.Tests
{
    /// <summary>
    /// The parsers on the shipped data, run from the build folder as the program is.
    /// </summary>
    public class ParserTests
    {
        internal static GameSystem ParseSystem()
        {
            // The shared engine is given to the parser so the system's scripts are loaded into it;
            // the first test relies on this to find CheckList.
            return new GameSystemParser { ScriptCore = ScriptCore.Instance }.ParseGameSystemPath("Data/Game Systems/Skirmish");
        }

        internal static ArmyBook ParseBook()
        {
            // The book parser is given the collection so it can find the book's game system; each
            // call gets a new temporary folder.
            var systems = new GameSystemCollection { ParseSystem() };
            return new ArmyBookParser(systems).ParseArmyBookFile("Data/Army Books", "Skirmish/Greenskins.zip", TempDirectory());
        }

        internal static string TempDirectory()
        {
            // GetRandomFileName gives a new name each call, so each parse or test works in its own
            // empty folder.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        [Fact]
        public void GameSystemParserReadsTheShippedSystem()
        {
            GameSystem system = ParseSystem();

            Assert.Equal("Skirmish", system.Name);
            Assert.Equal("The Army Bodger developers", system.Authors);
            Assert.Equal("CheckList()", system.Header.ListCheckEvent);
            Assert.Null(system.Icon);
            Assert.Equal(new[] { "Choppa", "Slugga", "Stikkbombs" }, system.Globals.Select(item => item.Name));
            // callable is evaluated as a Python expression in the shared engine, so this checks
            // that the system's script defined CheckList.
            Assert.True(ScriptCore.Instance.Execute("callable(CheckList)"));
        }

        [Fact]
        public void GameSystemParserRefusesAFolderWithoutIndexAndReadsAHeaderWithoutOptionalElements()
        {
            string path = TempDirectory();
            // A folder with no index.xml is refused with the parser's own exception type, the one
            // the window catches to skip a system.
            Assert.Throws<GameSystemParserException>(() => new GameSystemParser().ParseGameSystemPath(path));

            // A header with only a name still parses; the test accepts either null or an empty
            // string for the absent list check event.
            File.WriteAllText(Path.Combine(path, "index.xml"), "<system><header><name>Bare</name></header></system>");
            GameSystem system = new GameSystemParser().ParseGameSystemPath(path);

            Assert.Equal("Bare", system.Name);
            Assert.Null(system.Icon);
            Assert.True(string.IsNullOrEmpty(system.Header.ListCheckEvent));
        }

        [Fact]
        public void ArmyBookParserReadsTheShippedBook()
        {
            ArmyBook book = ParseBook();

            Assert.Equal("Greenskins", book.Header.Name);
            Assert.Equal("Skirmish", book.Header.GameSystem);
            // Single also demands that the book carries exactly one script file.
            Assert.EndsWith("greenskins.py", book.ScriptFiles.Single());
            Assert.Equal(5, book.BaseUnits["Warboss"].Attributes["Strength"].Value);

            Entry warboss = book.AvailableEntries["Warboss"];
            Assert.Equal("HQ", warboss.Category);
            Assert.True(warboss.IsSpecial);
            Assert.Equal("WarbossAdded()", warboss.OnAddEvent);
            Assert.Equal("SquigAllowed()", warboss.Upgrades["Attack squig"].OnUpgradeEvent);
            Unit boss = warboss.PossibleUnits.GetUnitsByName("Warboss")[0];
            Assert.True(boss.IsPrimary);
            // One model to start, minimum and maximum of one, base cost 60, compared as one tuple.
            Assert.Equal((1, 1, 1, 60), (boss.InitialQuantity, boss.Minimum, boss.Maximum, boss.BaseCost));
            EquipmentOption choppa = boss.Equipment["Choppa"];
            Assert.True(choppa.Default && choppa.Equipped);
            // The replacements keep the order given in the book.
            Assert.Equal(new[] { "Big choppa", "Power klaw" }, choppa.Replacements.Select(option => option.Equipment.Name));
            Assert.Equal("KlawAllowed()", choppa.Replacements["Power klaw"].OnEquipEvent);
            Assert.True(boss.Equipment["Slugga"].Fixed);

            Entry boyz = book.AvailableEntries["Boyz"];
            // Eavy armour costs 4 per model, while Bosspole is paid once for the unit; the Waaagh
            // banner upgrade starts applied.
            Assert.Equal((4, false), (boyz.Upgrades["Eavy armour"].Cost, boyz.Upgrades["Eavy armour"].CostIsUnitWide));
            Assert.True(boyz.Upgrades["Bosspole"].CostIsUnitWide);
            Assert.True(boyz.Upgrades["Waaagh banner"].Applied);
            Unit boy = boyz.PossibleUnits.GetUnitsByName("Boy")[0];
            // Archetypes are looked up by archetype name, then by equipment name.
            Assert.True(boy.Archetypes["Eavy armour"]["Eavy armour"].Fixed);
            EquipmentOption rokkit = boy.Equipment["Rokkit launcha"];
            Assert.Equal((1, "Heavy weapons", 5), (rokkit.Maximum, rokkit.OverridenCategoryName, rokkit.Cost));
            Unit nob = boyz.PossibleUnits.GetUnitsByName("Nob")[0];
            // The Nob stands for a Boy; AddUnit in EntryTests relies on this.
            Assert.Equal("Boy", nob.Replaces);
            Assert.Equal("Twin-linked Big shoota", nob.Equipment["Big shoota"].Description);
        }

        [Fact]
        public void ArmyBookParserRefusesAMissingFileAndAnUnsupportedGameSystem()
        {
            var parser = new ArmyBookParser(new GameSystemCollection { ParseSystem() });
            string books = TempDirectory();

            // A book path with no file behind it throws; Assert.Throws demands exactly Exception,
            // not a subclass.
            Assert.Throws<Exception>(() => parser.ParseArmyBookFile(books, "Skirmish/Greenskins.zip", TempDirectory()));

            Directory.CreateDirectory(Path.Combine(books, "Unknown"));
            // The same book copied under an unknown folder is refused with that folder's name, so
            // the game system is taken from the folder, not from the book's own header.
            File.Copy("Data/Army Books/Skirmish/Greenskins.zip", Path.Combine(books, "Unknown/Greenskins.zip"));
            Exception refusal = Assert.Throws<Exception>(() => parser.ParseArmyBookFile(books, "Unknown/Greenskins.zip", TempDirectory()));
            Assert.Equal("Unknown is not a supported game system.", refusal.Message);
        }

        [Fact]
        public void EquipmentBonusesApplyByTheirType()
        {
            ArmyBook book = ParseBook();

            // Each item has one bonus: the Big choppa turns 3 into 5, the Power klaw 4 into 8 and
            // Eavy armour 6 into 4; Divide by 2 maps 7 to 3, so division truncates, and Subtract 2
            // maps 7 to 5.
            Assert.Equal(5, book.Equipment["Big choppa"].Bonuses.Single().ApplyBonus(3));
            Assert.Equal(8, book.Equipment["Power klaw"].Bonuses.Single().ApplyBonus(4));
            Assert.Equal(4, book.Equipment["Eavy armour"].Bonuses.Single().ApplyBonus(6));
            Assert.Equal(3, new Bonus("Attacks", 2, BonusType.Divide).ApplyBonus(7));
            Assert.Equal(5, new Bonus("Attacks", 2, BonusType.Subtract).ApplyBonus(7));
        }
    }

    public class EntryTests
    {
        [Fact]
        public void DefaultEntryCostsItsUnitsOptionsAndUpgradesPerModelOrOnce()
        {
            ArmyBook book = ParserTests.ParseBook();
            Entry boyz = book.AvailableEntries["Boyz"].CreateDefaultEntry();

            // The default Boyz entry starts with five models costing 30 points in all.
            Assert.Equal(5, boyz.Units.Count);
            Assert.Equal(30, boyz.Cost);

            boyz.Upgrades["Eavy armour"].Applied = true;
            boyz.Upgrades["Bosspole"].Applied = true;
            boyz.Units[0].Equipment["Rokkit launcha"].Equipped = true;

            // Worked cost: 30 base, plus Eavy armour at 4 for each of 5 models (20), plus Bosspole
            // once (5), plus one Rokkit launcha (5), gives 60.
            Assert.Equal(30 + 5 * 4 + 5 + 5, boyz.Cost);
            Assert.Equal("5 x Boy (Eavy armour,Bosspole,Waaagh banner,1 x Rokkit launcha)", boyz.Description);
            // The template in the book is untouched: its upgrade is still off and it has no
            // models.
            Assert.False(book.AvailableEntries["Boyz"].Upgrades["Eavy armour"].Applied);
            Assert.Empty(book.AvailableEntries["Boyz"].Units);

            Entry warboss = book.AvailableEntries["Warboss"].CreateDefaultEntry();
            warboss.Units[0].Equipment["Choppa"].EquipReplacement("Power klaw");

            // 85 is the Warboss base cost of 60 plus 25 for the Power klaw, found by difference;
            // the default Choppa and Slugga do not appear in the description.
            Assert.Equal(85, warboss.Cost);
            Assert.Equal("1 x Warboss (1 x Power klaw)", warboss.Description);

            // An entry without models still has a description, and the copies keep the offsets.
            Entry bookBoyz = book.AvailableEntries["Boyz"];
            // With no models, the description is an empty model part followed by the applied
            // upgrades in brackets.
            Assert.Equal(" (Waaagh banner)", bookBoyz.Description);
            bookBoyz.CostOffset = 7;
            bookBoyz.WargearCostOffset = 3;
            // Offsets set on the template carry into the copy and add to its cost: 30 + 7 + 3 =
            // 40.
            Assert.Equal(40, bookBoyz.CreateDefaultEntry().Cost);
        }

        [Fact]
        public void AddUnitKeepsToTheMaximumAndReplacesTheUnitItStandsFor()
        {
            ArmyBook book = ParserTests.ParseBook();
            Entry boyz = book.AvailableEntries["Boyz"].CreateDefaultEntry();

            // Five more Boys bring the entry from five to ten models; the eleventh is refused.
            for (int count = 5; count < 10; count++)
            {
                Assert.True(boyz.AddUnit("Boy"));
            }
            Assert.False(boyz.AddUnit("Boy"));

            // A Nob takes one Boy's place, leaving nine Boys and one Nob; a second Nob is refused.
            Assert.True(boyz.AddUnit("Nob"));
            Assert.Equal((9, 1), (boyz.Units.GetUnitsByName("Boy").Count, boyz.Units.GetUnitsByName("Nob").Count));
            Assert.False(boyz.AddUnit("Nob"));

            // A plain Copy has no models, so the Nob has no Boy to stand for and nothing is added.
            Entry noBoyz = book.AvailableEntries["Boyz"].Copy();
            Assert.False(noBoyz.AddUnit("Nob"));
            Assert.Empty(noBoyz.Units);

            // A unit may be removed only while there are more than its minimum.
            Entry warboss = book.AvailableEntries["Warboss"].CreateDefaultEntry();
            // The lone Warboss is at its minimum and cannot be removed, while the ten Boyz are
            // above theirs.
            Assert.Equal((false, true), (warboss.Units[0].IsRemovePermitted(warboss), boyz.Units[0].IsRemovePermitted(boyz)));
        }
    }

    public class ScriptCoreTests
    {
        [Fact]
        public void AFailingScriptIsReportedOnceAndReturnsNull()
        {
            ScriptCore core = ScriptCore.Instance;
            // Confirms that the scope's MessageBox exists under that name before it is swapped.
            Assert.Equal("MessageBox", core.Execute("MessageBox.__name__"));

            // The dialog would block the test, so the script scope's MessageBox is swapped for one
            // that records what it is shown.
            dynamic messageBox = core.Execute("MessageBox");
            core.Execute("class RecordingMessageBox:\n    shown = []\n    @staticmethod\n    def Show(message):\n        RecordingMessageBox.shown.append(message)\nMessageBox = RecordingMessageBox");
            try
            {
                // Calling an undefined function makes Execute return null and report the error
                // once through the scope's MessageBox, with text naming the missing function.
                Assert.Null(core.Execute("NoSuchFunction()"));
                Assert.Equal(1, core.Execute("len(RecordingMessageBox.shown)"));
                Assert.Contains("NoSuchFunction", (string)core.Execute("RecordingMessageBox.shown[0]"));

                // A MessageBox that fails too gives way to the plain dialog, closed here.
                core.Execute("MessageBox = None");
                bool closed = false;
                // A form timer ticks inside the message loop the modal dialog runs, so it can
                // close the most recently opened form, the dialog, and record that it did.
                var closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (sender, e) =>
                {
                    closer.Stop();
                    System.Windows.Forms.Application.OpenForms[System.Windows.Forms.Application.OpenForms.Count - 1].Close();
                    closed = true;
                };
                closer.Start();
                // Execute still returns null when the report itself fails.
                Assert.Null(core.Execute("NoSuchFunction()"));
                Assert.True(closed);
            }
            finally
            {
                // The saved MessageBox goes back even when an assertion fails, because the engine
                // is shared by later tests.
                core.AddVariable("MessageBox", messageBox);
            }
        }
    }
}
