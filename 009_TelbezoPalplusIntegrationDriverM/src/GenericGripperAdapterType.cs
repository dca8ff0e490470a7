/*
 * Exposes the stored parameters of a gripper adapter module as typed, read-only properties on top
 * of DynamicModule. Each property looks up its value by a fixed key through the base class's
 * TryGetValue and returns null when that lookup reports failure, so callers must handle missing
 * values. The grip direction is stored as an integer and is also offered as an enum derived from
 * that integer. The class attribute registers the type under its description name, and the
 * internal constructor keeps creation inside this assembly.
 */
using System;
using System.Reflection;
using NLog;
using Telbezo.Palplus.Integration.Driver.Entities;
using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions;

namespace Telbezo.Palplus.Integration.Driver.Modules
{
    [DriverModelObject(DriverModelObjectType.DamtecModule, "GenericGripperAdapterTypeDescription")]
	public class GenericGripperAdapterType : Implementation.Objects.Modules.DynamicModule
	{
		#region Metadata, only used internally by PaPlus model
        public static string TypeName { get { return "GenericGripperAdapterTypeDescription"; } }
		
        /// <summary>
        /// Reads the DriverModelObject attributes declared directly on this class (inherit is
        /// false) and takes the first one; the index throws if the attribute is ever removed.
        /// </summary>
        private static DriverModelObjectAttribute Metadata { get { return (typeof(GenericGripperAdapterType).GetCustomAttributes(typeof(DriverModelObjectAttribute), false)[0] as DriverModelObjectAttribute); } }
        #endregion Metadata, only used internally by PaPlus model
		// Parameters
		public bool? IsImmutable { get { bool temp; if (TryGetValue<bool>("IsImmutable", out temp)) { return temp; } else { return null; } } }

		public bool? IsEmbeddedResource { get { bool temp; if (TryGetValue<bool>("IsEmbeddedResource", out temp)) { return temp; } else { return null; } } }

		// AbstractComponentProperties
		public EuclideanVector Offset { get { EuclideanVector temp; if (TryGetValue<EuclideanVector>("Offset", out temp)) { return temp; } else { return null; } } }

		public Quantity RestDistance { get { Quantity temp; if (TryGetValue<Quantity>("RestDistance", out temp)) { return temp; } else { return null; } } }

		public Quantity PreloadDistance { get { Quantity temp; if (TryGetValue<Quantity>("PreloadDistance", out temp)) { return temp; } else { return null; } } }

		public bool? MagneticAttachment { get { bool temp; if (TryGetValue<bool>("MagneticAttachment", out temp)) { return temp; } else { return null; } } }

		public Quantity DefaultGrabDistance { get { Quantity temp; if (TryGetValue<Quantity>("DefaultGrabDistance", out temp)) { return temp; } else { return null; } } }

		public Quantity DefaultGripForce { get { Quantity temp; if (TryGetValue<Quantity>("DefaultGripForce", out temp)) { return temp; } else { return null; } } }

		public enum DefaultGripDirectionOptions
		{
			/// <summary>
			/// Inward and Outward are matched to the integers 0 and 1 held by DefaultGripDirection.
			/// </summary>
			Inward  = 0,		
			Outward  = 1,		
		}
		
		public DefaultGripDirectionOptions DefaultGripDirection_Enum
        {
            get
            {
                // Converts the stored integer through its text form: a stored 1 becomes "1", which
                // parses to Outward. A number outside 0 and 1, such as 5, parses without error to
                // an unnamed enum value. A null DefaultGripDirection makes Enum.Parse throw
                // ArgumentException.
                return (DefaultGripDirectionOptions) Enum.Parse(typeof(DefaultGripDirectionOptions), this.DefaultGripDirection.ToString());
            }
        }

		public int? DefaultGripDirection { get { int temp; if (TryGetValue<int>("DefaultGripDirection", out temp)) { return temp; } else { return null; } } }

		public Quantity DefaultRelReleaseDistance { get { Quantity temp; if (TryGetValue<Quantity>("DefaultRelReleaseDistance", out temp)) { return temp; } else { return null; } } }

		public bool? TeachingAllowed { get { bool temp; if (TryGetValue<bool>("TeachingAllowed", out temp)) { return temp; } else { return null; } } }
		
		// Constructors
		internal GenericGripperAdapterType() : base(){}
	}
}
