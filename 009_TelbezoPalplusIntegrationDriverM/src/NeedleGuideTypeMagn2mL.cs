/*
 * Exposes the Magn2mL needle guide module's Id and Offset as read-only typed properties on
 * DynamicModule. The values come from the inherited TryGetValue by key, and null means the lookup
 * did not succeed. The internal constructor keeps creation within this assembly.
 */
using System.Reflection;
using NLog;
using Telbezo.Palplus.Integration.Driver.Entities;
using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions;

namespace Telbezo.Palplus.Integration.Driver.Modules
{
    [DriverModelObject(DriverModelObjectType.DamtecModule, "NeedleGuideTypeMagn2mLDescription")]
	public class NeedleGuideTypeMagn2mL : Implementation.Objects.Modules.DynamicModule
	{
		#region Metadata, only used internally by PaPlus model
        public static string TypeName { get { return "NeedleGuideTypeMagn2mLDescription"; } }
		
        private static DriverModelObjectAttribute Metadata { get { return (typeof(NeedleGuideTypeMagn2mL).GetCustomAttributes(typeof(DriverModelObjectAttribute), false)[0] as DriverModelObjectAttribute); } }
        #endregion Metadata, only used internally by PaPlus model
		// Parameters
		public int? Id { get { int temp; if (TryGetValue<int>("Id", out temp)) { return temp; } else { return null; } } }

		// AbstractComponentProperties
		public EuclideanVector Offset { get { EuclideanVector temp; if (TryGetValue<EuclideanVector>("Offset", out temp)) { return temp; } else { return null; } } }
		
		// Constructors
		internal NeedleGuideTypeMagn2mL() : base(){}
	}
}
