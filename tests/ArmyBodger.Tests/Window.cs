using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArmyBodger.UI;

namespace ArmyBodger.Tests
{
    /// <summary>
    /// Drives the real main window as a user does: its menus, buttons, check boxes and spinners.
    /// </summary>
    internal static class Window
    {
        public static BodgerForm OpenWithShippedBook()
        {
            var form = new BodgerForm();
            form.Show();
            form.OpenArmyBook("Skirmish/Greenskins.zip");
            return form;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static ToolStripMenuItem Menu(BodgerForm form, string name)
        {
            return form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>().Concat(new[] { menu }))
                .Single(item => item.Name == name);
        }

        /// <summary>
        /// A mouse click: buttons raise Click, check boxes toggle, rows select themselves.
        /// </summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static void AddEntry(BodgerForm form, string name)
        {
            TreeView tree = Find<TreeView>(form, "treeViewEntries");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(category => category.Nodes.Cast<TreeNode>()).Single(node => node.Text == name);
            Click(Find<Button>(form, "buttonAddEntry"));
        }

        public static EntryItem Row(BodgerForm form, string name)
        {
            return form.GetListControl().Items.Single(item => item.Entry.Name == name);
        }

        public static EntryItem TotalRow(BodgerForm form)
        {
            return form.GetListControl().Controls.OfType<EntryItem>().Single(item => item.TotalItem);
        }

        /// <summary>
        /// The check box or spinner on the same line as a label of the equipment panel.
        /// </summary>
        public static T Beside<T>(BodgerForm form, string panel, string label) where T : Control
        {
            Panel rows = Find<Panel>(form.EquipmentPanel, panel);
            Label text = rows.Controls.OfType<Label>().Single(control => control.Text == label);
            return rows.Controls.OfType<T>().Single(control => control.Top == text.Top);
        }
    }
}
