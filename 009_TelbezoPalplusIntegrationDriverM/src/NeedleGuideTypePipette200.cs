/*
 * Maps the Pipette200 needle guide module's stored Id and Offset onto typed read-only properties
 * on DynamicModule. Each property asks the inherited TryGetValue for its key and turns a false
 * result into null. The internal constructor keeps instantiation within this assembly.
 */
using System.Reflection;
using NLog;
using Telbezo.Palplus.Integration.Driver.Entities;
using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions;

namespace Telbezo.Palplus.Integration.Driver.Modules
{
    [DriverModelObject(DriverModelObjectType.DamtecModule, "NeedleGuideTypePipette200Description")]
	public class NeedleGuideTypePipette200 : Implementation.Objects.Modules.DynamicModule
	{
		#region Metadata, only used internally by PaPlus model
        public static string TypeName { get { return "NeedleGuideTypePipette200Description"; } }
		
        private static DriverModelObjectAttribute Metadata { get { return (typeof(NeedleGuideTypePipette200).GetCustomAttributes(typeof(DriverModelObjectAttribute), false)[0] as DriverModelObjectAttribute); } }
        #endregion Metadata, only used internally by PaPlus model
		// Parameters
		public int? Id { get { int temp; if (TryGetValue<int>("Id", out temp)) { return temp; } else { return null; } } }

		// AbstractComponentProperties
		public EuclideanVector Offset { get { EuclideanVector temp; if (TryGetValue<EuclideanVector>("Offset", out temp)) { return temp; } else { return null; } } }
		
		// Constructors
		internal NeedleGuideTypePipette200() : base(){}
	}
}
