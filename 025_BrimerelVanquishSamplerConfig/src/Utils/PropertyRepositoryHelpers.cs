using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using PropertyData = Mivotor.CoronaVeo.Config.PropertyData;
using PropertyRepository = Mivotor.CoronaVeo.Config.PropertyRepository;

namespace Brimerel.Vanquish.Utils
{
    /// <summary>Relay and input rows (Name, Enabled) between the configuration nodes and the grids.</summary>
    public static class PropertyRepositoryHelpers
    {
        /// <summary>One row per node; hidden nodes only in debug mode. Each value keeps its Parameter node.</summary>
        public static void FillBindingList(XmlNodeList nodes, BindingList<PropertyRepository> list, bool debugMode)
        {
            RowShape.Register();
            list.Clear();
            foreach (XmlNode node in nodes)
            {
                if (!debugMode && string.Equals((node.Attributes?.GetNamedItem("hidden") as XmlAttribute)?.Value, "true", StringComparison.OrdinalIgnoreCase))
                    continue;
                XmlNode name = node.SelectSingleNode("Parameter[@name=\"Name\"]");
                XmlNode enabled = node.SelectSingleNode("Parameter[@name=\"Enabled\"]");
                var row = new PropertyRepository();
                row.Properties.Add(new PropertyData("Name", typeof(string), null, name.InnerText, false, name, null));
                row.Properties.Add(new PropertyData("Enabled", typeof(bool), null, bool.Parse(enabled.InnerText), false, enabled, null));
                list.Add(row);
            }
        }

        /// <summary>Writes the rows' values back into their nodes.</summary>
        public static void ApplyBindingListConfiguration(BindingList<PropertyRepository> list)
        {
            foreach (PropertyRepository row in list)
                foreach (PropertyData property in row.Properties)
                    ((XmlNode)property.UserData).InnerText = Convert.ToString(property.Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The columns of a grid bound to rows: .NET takes them from the first row (a
    /// PropertyRepository describes itself), Mono from the row type; this gives the type the shape
    /// of a row (Name, Enabled) and leaves each row describing itself.
    /// </summary>
    sealed class RowShape : TypeDescriptionProvider
    {
        static bool s_Registered;

        RowShape() : base(TypeDescriptor.GetProvider(typeof(PropertyRepository))) { }

        public static void Register()
        {
            if (!s_Registered)
                TypeDescriptor.AddProvider(new RowShape(), typeof(PropertyRepository));
            s_Registered = true;
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance) =>
            instance as ICustomTypeDescriptor ?? new Shape();

        sealed class Shape : CustomTypeDescriptor
        {
            public override PropertyDescriptorCollection GetProperties() => GetProperties(null);

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                var row = new PropertyRepository();
                row.Properties.Add(new PropertyData("Name", typeof(string)));
                row.Properties.Add(new PropertyData("Enabled", typeof(bool)));
                return ((ICustomTypeDescriptor)row).GetProperties(attributes);
            }
        }
    }

    /// <summary>Handlers the relay and input grids share.</summary>
    public static class DataGridEventHelpers
    {
        /// <summary>The name of a disabled row is shown grey.</summary>
        public static void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var grid = (DataGridView)sender;
            var row = e.RowIndex >= 0 ? grid.Rows[e.RowIndex].DataBoundItem as PropertyRepository : null;
            if (row != null && grid.Columns[e.ColumnIndex].DataPropertyName == "Name" && !Convert.ToBoolean(row.FindProperty("Enabled")?.Value))
                e.CellStyle.ForeColor = SystemColors.GrayText;
        }

        /// <summary>An edit that ended was valid: the row's error goes.</summary>
        public static void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ((DataGridView)sender).Rows[e.RowIndex].ErrorText = string.Empty;
        }
    }
}
