/*
 * Holds the name or name resource and the help text resource shared by the symbol attributes, with
 * audit level, not-ready and exclusion settings starting at the default audit level and false.
 */
namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;
	using Mivotor.Chromeleon.Symbols;

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class StructAttribute : SymbolAttribute {
		/// <summary>
		/// Passes a null name, so only the help text is recorded.
		/// </summary>
		public StructAttribute(string helpText)
			: base(null, helpText) {
		}
	}

	public abstract class SymbolAttribute : Attribute {
		protected SymbolAttribute(string nameResource, string helpTextResource) {
			NameOrResource = nameResource;
			HelpTextResource = helpTextResource;
			AuditLevel = default(AuditLevel);
			ImmediateNotReady = false;
			ExcludeFromSymbolTable = false;
		}

		public string NameOrResource { get; private set; }

		public string HelpTextResource { get; private set; }

		public AuditLevel AuditLevel { get; set; }

		public bool ImmediateNotReady { get; set; }

		public bool ExcludeFromSymbolTable { get; set; }
	}
}
