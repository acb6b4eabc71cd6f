using System.Windows.Forms;
using ArmyBodger.Core;

namespace ArmyBodger.UI
{
    public partial class BodgerGameSystemsForm : Form
    {
        public BodgerGameSystemsForm()
        {
            InitializeComponent();
        }

        public void UpdateTable(GameSystemCollection systems)
        {
            // Rebinding swaps the grid's rows; every row, shown or not, is then resized so tall
            // icon images show whole.
            gameSystemBindingSource.DataSource = systems;
            dataGridViewGameSystems.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
        }
    }
}
