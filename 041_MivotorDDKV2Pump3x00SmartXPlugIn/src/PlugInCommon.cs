/*
 * Holds static helpers shared by the pump plug-ins and startup components. They classify pumps by
 * driver ID, model number or model variant, and recognize auto-purge samplers of two families.
 * They also find the device whose PumpDeviceName names a given pump, and collect the flow devices
 * of a pump module and wrap them for startup and shutdown. Finally they decide whether an
 * instrument method sets a positive flow on a device.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;

using Mivotor.DDK.V2.Pump3x00.SmartXPlugIn.Properties;



namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    internal static class PlugInCommon
    {
        /// <summary>
        /// ModelVariant online values of a WPS-3000 sampler that IsAutoPurgeSamplerUltiMate
        /// accepts; any other value rejects the sampler.
        /// </summary>
        private const int SamplerModelVariantSplitloop = 1;
        private const int SamplerModelVariantSplitloopRS = 3;
        private const int SamplerModelVariantSplitloopXRS = 6;

        /// <summary>
        /// ModelVariant values for which IsDualGradientPump returns true.
        /// </summary>
        private const int DgpModelVariantBinaryLpgMixer = 4;
        private const int DgpModelVariantBinaryHpgMixer = 5;


        /// <summary>
        /// Matched by Contains with exact, case-sensitive string equality against the flow unit's
        /// model number.
        /// </summary>
        private static IEnumerable<string> GetMicropumpFlowUnitModelNumbers()
        {
            yield return "LPG-3x00";
            yield return "LPG-3400BM";
            yield return "DGP-3600BM";
            yield return "ISO-3100BM";
        }

        public static bool IsMicropump( IPlugInBase plugIn, ISymbol flowUnitSymbol )
        {
            // The driver ID alone decides for "LPG-3x00". Any other driver needs a model number
            // from the list, and a missing model number gives false.
            if (plugIn.DriverID == "LPG-3x00")
                return true;

            var modelNo = GenericDevice.GetModelNo( flowUnitSymbol );
            if (modelNo == null)
                return false;

            return GetMicropumpFlowUnitModelNumbers().Contains( modelNo );
        }


        /// <summary>
        ///  Returns the first device that has a linked pump (does not use the specified instance id but device name)
        /// </summary>
        public static IDevice GetLinkedEG( ISmartXPlugIn plugIn, ISymbol pumpDevice )
        {
            if (plugIn == null)
                throw new ArgumentNullException( "plugIn" );
            if (pumpDevice == null)
                throw new ArgumentNullException( "pumpDevice" );

            // Names are compared ignoring case, and the instance id is not used. The first match
            // in GetAllDevices order wins, and null comes back when nothing matches.
            return plugIn.GetAllDevices().FirstOrDefault( device => IsEGWithLinkedPump( device, pumpDevice.Name ) );
        }


        /// <summary>
        /// Tests whether the sampler device is an AutoPurge Sampler from UltiMate Pump family
        /// </summary>
        public static bool IsAutoPurgeSamplerUltiMate( IDevice samplerDevice )
        {
            if (samplerDevice == null)
                throw new ArgumentNullException( "samplerDevice" );

            // Non-inject devices are rejected before their driver ID is read.
            if (!GenericSampler.IsInjectDevice( samplerDevice ))
                return false;


            var drivedIdOrModelNo = GenericDevice.GetDriverIdOrModelNo( samplerDevice );

            // Only "WPS-3000", found by driver ID or model number, can qualify; every other
            // sampler falls through to false.
            if (drivedIdOrModelNo == "WPS-3000")
            {
                var modelVariant = samplerDevice.Child( "ModelVariant" ) as INumericProperty;
                if (modelVariant == null)
                    return false;                   // old samplers

                if (!modelVariant.OnlineValue.HasValue)
                    return false;                   // undefined model variant

                // The cast truncates, for example 3.0 becomes 3, which is SplitloopRS, so the
                // result is true; a value of 2 returns false.
                var modelVariantValue = (int)modelVariant.OnlineValue.Value;
                switch (modelVariantValue)
                {
                    case SamplerModelVariantSplitloop:
                    case SamplerModelVariantSplitloopRS:
                    case SamplerModelVariantSplitloopXRS:
                        return true;
                }
                return false;
            }

            return false;
        }


        /// <summary>
        /// Tests whether the sampler device is an AutoPurge Sampler from Vanquish pump family
        /// </summary>
        public static bool IsAutoPurgeSamplerVanquish( IDevice samplingUnit )
        {
            if (samplingUnit == null)
                throw new ArgumentNullException( nameof( samplingUnit ) );


            if (!GenericSampler.IsInjectDevice( samplingUnit ))
                return false;


            // The parent's ID is tested, not the unit's own, so any inject unit under a Vanquish
            // autosampler qualifies.
            return GenericDevice.GetDriverIdOrModelNo( samplingUnit.Parent ) == "Brimerel.Vanquish.Autosampler";
        }


        /// <summary>
        /// A device matches only when it has both a Concentration property and a string
        /// PumpDeviceName property; if either is missing it is skipped.
        /// </summary>
        private static bool IsEGWithLinkedPump(IDevice device, string pumpName)
        {
            var concentration = device.Child( "Concentration" ) as IProperty;
            if (concentration == null)
                return false;

            var pumpDeviceName = device.Child( "PumpDeviceName" ) as IStringProperty;
            if (pumpDeviceName == null)
                return false;

            return pumpDeviceName.Value.Equals( pumpName, StringComparison.InvariantCultureIgnoreCase );
        }


        /// <summary>
        /// When the symbol is itself a flow device, only it is yielded. Otherwise only its direct
        /// children that are flow devices are yielded, in child order, and deeper descendants are
        /// not searched. The sequence is lazy and re-reads the children on each enumeration.
        /// </summary>
        public static IEnumerable<IDevice> GetFlowDevicesFromPumpModule( ISymbol symbol )
        {
            if (GenericPump.IsFlowDevice( symbol ))
            {
                yield return symbol as IDevice;
                yield break;
            }

            foreach (var device in symbol.Children.Where( GenericPump.IsFlowDevice ))
            {
                yield return device as IDevice;
            }
        }


        /// <summary>
        /// One wrapper per flow device, in input order, built eagerly by ToList.
        /// </summary>
        public static IList<SmartStartupFlowDevice> CreateStartupFlowDevices( ISmartXPlugIn plugIn, IEnumerable<IDevice> flowDevices )
        {
            return flowDevices.Select( flowDevice => new SmartStartupFlowDevice( plugIn, flowDevice ) ).ToList();
        }


        /// <summary>
        /// Built eagerly like the startup list, one wrapper per flow device.
        /// </summary>
        public static IList<ShutdownFlowDevice> CreateShutdownFlowDevices( ISmartXPlugIn plugIn, IEnumerable<IDevice> flowDevices )
        {
            return flowDevices.Select( flowDevice => new ShutdownFlowDevice( plugIn, flowDevice ) ).ToList();
        }


        internal static bool IsDualGradientPump( ISymbol device )
        {
            // Math.Round rounds to the nearest integer, with ties going to the even value. For
            // example 5.0 gives 5, which returns true, while 4.5 rounds to 4, which also returns
            // true, and 3.0 returns false.
            var flowMeasuringConcept = (int)Math.Round( (device.Child( "ModelVariant" ) as INumericProperty).Value.Value );
            return flowMeasuringConcept == DgpModelVariantBinaryLpgMixer ||
                   flowMeasuringConcept == DgpModelVariantBinaryHpgMixer;
        }


        internal static bool IsFlowDeviceUsed( ISymbol flowDevice, IBaseMethod baseMethod )
        {
            if (flowDevice == null)
                throw new ArgumentNullException( nameof( flowDevice ) );

            if (baseMethod == null)
                throw new ArgumentNullException( nameof( baseMethod ) );


            // A device without a flow symbol is rejected with ArgumentException. Steps count only
            // when their value is a valid constant, so a flow set by a non-constant expression, or
            // set to 0, does not make the device used.
            var flowProperty = GenericPump.GetFlowSymbol( flowDevice );
            if (flowProperty == null)
                throw new ArgumentException( Resources.DeviceMustHaveAFlowProperty, nameof( flowDevice ) );

            //
            // search for flow > 0
            //
            return baseMethod.GetAllSymbolSteps().OfType<IPropertyStep>().Any( step => step.Symbol == flowProperty && step.ValueExpression.IsValid &&
                                                                                       step.ValueExpression.ValueAsConstantDouble.HasValue &&
                                                                                       step.ValueExpression.ValueAsConstantDouble.Value > 0 );
        }
    }
}
