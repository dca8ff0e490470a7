// Stand-in for the data system's device helper (Mivotor.Chromeleon.Common.Symbols.Helper) and tray
// layout (Mivotor.Common.LogicUtil.TrayLayout) that part 020 calls for a sampler's rack positions.
// The in-memory model keeps a sampler's positions in its User attribute "RackPositions"
// (comma- or blank-separated names, e.g. @RackPositions="RA1,RA2,RB1").
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Mivotor.Common.LogicUtil.TrayLayout
{
    public class RackPosition
    {
        public RackPosition(string name, int number) { Name = name; Number = number; }
        public string Name { get; }
        /// <summary>1-based number of the position in the tray.</summary>
        public int Number { get; }
        public override string ToString() => Name;
    }
}

namespace Mivotor.Chromeleon.Common.Symbols.Helper
{
    using Mivotor.Common.LogicUtil.TrayLayout;

    public static partial class DeviceHelper
    {
        /// <summary>The rack positions of a sampler; InvalidOperationException for a device that is no sampler.</summary>
        public static IEnumerable<RackPosition> GetRackPositions(IDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            string list = device.GetAttribute("RackPositions");
            if (string.IsNullOrWhiteSpace(list))
                throw new InvalidOperationException("Device '" + device.Path + "' is not a sampler (it has no rack positions).");
            return list.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select((name, i) => new RackPosition(name, i + 1)).ToList();
        }

        /// <summary>A numeric type whose discrete values are the position numbers, named after the positions.</summary>
        public static ITypeNumeric GetRackPositionType(IEnumerable<RackPosition> positions)
        {
            var values = new DiscreteValueCollection<double>();
            foreach (RackPosition position in positions)
                values.Add(new DiscreteValue<double>(position.Number, position.Name));
            return new TypeNumeric(null, null, 0, null, values);
        }
    }
}
