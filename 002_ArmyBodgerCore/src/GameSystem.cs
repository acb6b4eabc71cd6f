/*
 * Describes a game system: its name and authors are read from and written to a dynamic Header,
 * which sits alongside global equipment, a file path and an icon.
 */
using System;
using System.Dynamic;
using System.Drawing;

namespace ArmyBodger.Core
{
    public class GameSystem : DynamicObject
    {
        public GameSystem()
        {
            Header = new Header();
            Globals = new EquipmentCollection();
            Path = "";
        }

        public String Name
        {
            get { return Header.Name; }
            set { Header.Name = value; }
        }

        public String Authors
        {
            get { return Header.Authors; }
            set { Header.Authors = value; }
        }

        public String Path { get; set; }

        public Image Icon { get; set; }

        /// <summary>
        /// Because Header is dynamic, the Name and Authors calls are bound at run time to whatever
        /// members the header object has.
        /// </summary>
        public dynamic Header { get; protected set; }

        public EquipmentCollection Globals { get; protected set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
