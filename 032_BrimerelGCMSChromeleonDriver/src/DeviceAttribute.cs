/*
 * Marks a device class with the name and help text resources that DeviceBase reads.
 */
namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;

	[AttributeUsage(AttributeTargets.Class)]
	public class DeviceAttribute : SymbolAttribute {
		public DeviceAttribute(string nameResource, string helpTextResource)
			: base(nameResource, helpTextResource) {
		}
	}
}
