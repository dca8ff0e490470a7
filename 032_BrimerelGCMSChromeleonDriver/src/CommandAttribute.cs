namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;
	using Mivotor.Chromeleon.DDK;
	using Mivotor.Chromeleon.Symbols;

	/// <summary>
	/// By default a command is skipped during preflight and runs during run execution.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : SymbolAttribute {
		public CommandAttribute(string name, string helpTextResource)
			: base(name, helpTextResource) {
			Preflight = false;
			Execute = true;
		}

		/// <summary>
		/// Passes a null name, so only help text is supplied.
		/// </summary>
		public CommandAttribute(string helpText)
			: this(null, helpText) {
		}

		/// <summary>
		/// Gets or sets a value indicating whether this command executes during preflight.
		/// </summary>
		public bool Preflight { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this command executes during run execution.
		/// </summary>
		public bool Execute { get; set; }
	}
}
