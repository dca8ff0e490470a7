namespace Brimerel.GCMS.Chromeleon.Driver {
	using System;

	/// <summary>
	/// Marks a method tied to the named property. By default the property is not sent during
	/// preflight but is sent during run execution.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class SendPropertyAttribute : Attribute {
		public SendPropertyAttribute(string propertyName) {
			PropertyName = propertyName;
			Preflight = false;
			Execute = true;
		}

		public string PropertyName { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether to send this property during preflight.
		/// </summary>
		public bool Preflight { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to send this property during run execution.
		/// </summary>
		public bool Execute { get; set; }
	}
}
