/*
 * Prints an army list. The entries are first regrouped by category, then each page shows a title
 * line, category headings and, for each entry, its name, cost and description. The title line
 * holds the army book's game system and name, the page number and the summed cost of all entries.
 * currentEntryIndex and page carry the position from one page to the next: PrintList resets them
 * before Print, and OnPrintPage advances them and sets HasMorePages until no entries remain.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using ArmyBodger.Core;

namespace ArmyBodger.UI
{
    public class ListPrintDocument : PrintDocument
    {
        /// <summary>
        /// These sizes set the line heights measured in OnPrintPage, so changing one changes how
        /// many entries fit on a page.
        /// </summary>
        protected Font titleFont = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
        protected Font subTitleFont = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
        protected Font entryFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
        protected Font standardFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);

        protected EntryCollection entries;
        public EntryCollection Entries
        {
            get { return entries; }
            // Groups entries by category name in sorted order while keeping their original order
            // within each category; PrintList sets its entries through here too.
            set
            {
                // sort them by category
                var categories = new System.Collections.Generic.List<string>();
                // A null value throws here, before entries is replaced.
                foreach (var entry in value)
                {
                    // Each distinct category is kept once, in order of first appearance.
                    if (!categories.Contains(entry.Category))
                    {
                        categories.Add(entry.Category);
                    }
                }

                categories.Sort();

                entries = new EntryCollection();
                // Every entry is rescanned once per category; for example, [Troops X, HQ Y, Troops
                // Z] becomes [HQ Y, Troops X, Troops Z].
                foreach (string category in categories)
                {
                    foreach (var entry in value)
                    {
                        if (entry.Category == category) entries.Add(entry);
                    }
                }
            }
        }
        /// <summary>
        /// Index of the first entry the next page draws; page counts pages already started in this
        /// run.
        /// </summary>
        protected int currentEntryIndex;
        protected int page;
        /// <summary>
        /// Must be set before printing, since OnPrintPage reads its Header for the title.
        /// </summary>
        protected ArmyBook armyBook;
        public ArmyBook ArmyBook
        {
            get { return armyBook; }
            set { armyBook = value; }
        }

        /// <summary>
        /// The indices are reset after the entries are regrouped, so a run that was stopped earlier
        /// starts again at page 1 with the first entry.
        /// </summary>
        public void PrintList(ArmyBook armyBook, EntryCollection entries)
        {
            this.armyBook = armyBook;
            Entries = entries;
            currentEntryIndex = 0;
            page = 0;
            Print();
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            bool printingMorePages = false;
            page++;
            // Cleared for each page, so a category continuing onto a new page gets its heading
            // drawn again.
            System.Collections.Generic.List<string> printedCategory = new System.Collections.Generic.List<string>();
            int top = e.MarginBounds.Top;
            int left = e.MarginBounds.Left;
            int right = e.MarginBounds.Right;

            int titleHeight = (int)e.Graphics.MeasureString("A", titleFont).Height;
            int subTitleHeight = (int)e.Graphics.MeasureString("A", subTitleFont).Height;
            int entryHeight = (int)e.Graphics.MeasureString("A", entryFont).Height;
            int standardHeight = (int)e.Graphics.MeasureString("A", standardFont).Height;
            // totalPrice sums every entry rather than this page's entries, so each page shows the
            // list total; a boxBottom of 0 means no entry has been drawn on this page yet.
            int totalPrice = 0;
            int boxBottom = 0;

            foreach (var entry in entries)
            {
                totalPrice += entry.Cost;
            }

            // Header is dynamic, so a header type without GameSystem or Name fails only at print
            // time.
            string title = armyBook.Header.GameSystem + " - " + armyBook.Header.Name + " Pg. " + page;
            e.Graphics.DrawString(title, titleFont, Brushes.Black, left, top);
            // Costs are drawn at fixed offsets from the right margin, 100 for the total and 50 for
            // each entry.
            e.Graphics.DrawString(totalPrice + " pts", titleFont, Brushes.Black, right - 100, top);
            top += titleHeight;

            for (int i = currentEntryIndex; i < entries.Count; i++)
            {
                Entry item = entries[i];
                if (!printedCategory.Contains(item.Category))
                {
                    // A heading takes a blank line, the heading line and a 5-unit gap after its
                    // rule, which is 2 * subTitleHeight + 5, the amount reserved in the break
                    // test.
                    top += subTitleHeight;
                    printedCategory.Add(item.Category);
                    e.Graphics.DrawString(item.Category, subTitleFont, Brushes.Black, left, top);
                    top += subTitleHeight;
                    e.Graphics.DrawLine(Pens.Black, left, top, right, top);
                    top += 5;
                }

                // Records the top of the first entry on this page; the light-gray line drawn after
                // the loop runs from here down to the final top.
                if (boxBottom == 0) boxBottom = top;
                e.Graphics.DrawString(item.Name, entryFont, Brushes.Black, left, top);
                e.Graphics.DrawString(item.Cost + "pts", entryFont, Brushes.Black, right - 50, top);

                top += entryHeight;
                e.Graphics.DrawString(item.Description, standardFont, Brushes.Black, left, top);
                top += standardHeight;
                e.Graphics.DrawLine(Pens.DarkGray, left, top, right, top);
                top += 5;
                // Breaks when another entry follows and its name line and description line, with
                // the heading of a new category, would reach the bottom margin; the next page
                // resumes at the entry after this one.
                int headingHeight = i + 1 < entries.Count && !printedCategory.Contains(entries[i + 1].Category) ? 2 * subTitleHeight + 5 : 0;
                // For example, with entryHeight 19, standardHeight 16, top 1000 and a bottom
                // margin of 1050, a next entry in the same category needs 1035 and still fits. The
                // last entry never triggers a break.
                if (i + 1 < entries.Count && top + headingHeight + entryHeight + standardHeight >= e.MarginBounds.Bottom)
                {
                    printingMorePages = true;
                    currentEntryIndex = i + 1;
                    break;
                }
            }

            e.Graphics.DrawLine(Pens.LightGray, right - 50, boxBottom, right - 50, top);
            if (printingMorePages)
            {
                e.HasMorePages = true;
            }
            else
            {
                // After the last page a further print of this document, such as the preview's
                // print, starts again from page 1 and the first entry.
                currentEntryIndex = 0;
                page = 0;
            }
        }
    }
}
