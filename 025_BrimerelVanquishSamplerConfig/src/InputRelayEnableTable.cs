using System;
using Brimerel.Vanquish.Utils;

namespace Brimerel.Vanquish.Sampler.Config
{
	// -----------------------------------------------------------------------------
	public delegate void HasUpdatedVirtualModeSetting(bool newMode);

	// -----------------------------------------------------------------------------
	public delegate void HasUpdatedVirtualDeviceType(VAS_ModelIDs newModelID);

	// -----------------------------------------------------------------------------
	public delegate void HasChargerEnabledUpdate(Boolean newEnabled);
}
