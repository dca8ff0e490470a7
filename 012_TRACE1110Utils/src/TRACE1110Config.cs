/*
 * Holds one gas chromatograph configuration that is read from and written to XML: driver settings,
 * the options the instrument supports, and the modules actually installed. Clone makes a deep copy
 * by serializing to an XML string and reading it back. IsMatch treats this object as the expected
 * configuration and checks another one against it, running the inlet, detector, aux temperature
 * and oven checks in that order. One flag and one message list pass through all four checks. The
 * static helpers at the end turn enum values into localized text for the messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Mivotor.Chromeleon.Symbols;
using GcUtils.ConfigurationHelper;
using System.Globalization;

namespace TRACE1110Utils
{
    /// <summary>
    /// The root element name is what the serializer writes and what it expects when reading. XML
    /// written under another root name would no longer deserialize into this class, and Clone
    /// depends on that round trip.
    /// </summary>
    [XmlRoot("TRACE1110Config")]
    public class TRACE1110Config : GcConfig, ICloneable
    {
        /// <summary>
        /// The XML serializer collects here every attribute on the root element that matches no
        /// member. They can then be written out again rather than lost.
        /// </summary>
        [XmlAnyAttribute()]
        public XmlAttribute[] XAttributes;

        /// <summary>
        /// Collects every child element that maps to no member, the element counterpart of
        /// XAttributes. Unknown content therefore passes through a read and write cycle.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] XElements;

        //Driver settings
        public bool IsDriverRunningInDebugMode { get; set; }
        public bool DividekPaRateSetPointsByHundred { get; set; }
        public string SerialPort { get; set; }
        public bool ActivateFirmwareVersionCheck { get; set; }

        //Supported config

        /// <summary>
        /// The supported power line frequencies.
        /// </summary>
        public int[] SupportedPowerLineFrequencies { get; set; }

        /// <summary>
        /// The supported oven configuration.
        /// </summary>
        public TRACE1110OvenConfig SupportedOvenConfig { get; set; }

        /// <summary>
        /// The supported inlets.
        /// </summary>
        [XmlArrayItem(Type = typeof(NoInletConfig))]
        [XmlArrayItem(Type = typeof(PackedConfig))]
        [XmlArrayItem(Type = typeof(CapillaryConfig))]
        [XmlArrayItem(Type = typeof(PTVConfig))]
        [XmlArrayItem(Type = typeof(ValveOvenConfig))]
        public List<TRACE1110InletConfig> SupportedInletConfigs { get; set; }

        /// <summary>
        /// The supported detector.
        /// </summary>
        [XmlArrayItem(Type = typeof(NoDetectorConfig))]
        [XmlArrayItem(Type = typeof(TCDConfig))]
        [XmlArrayItem(Type = typeof(ECDConfig))]
        [XmlArrayItem(Type = typeof(NPDConfig))]
        [XmlArrayItem(Type = typeof(FIDConfig))]
        [XmlArrayItem(Type = typeof(FPDConfig))]
        [XmlArrayItem(Type = typeof(MethzerConfig))]
        [XmlArrayItem(Type = typeof(DIDConfig))]
        [XmlArrayItem(Type = typeof(PIDConfig))]
        [XmlArrayItem(Type = typeof(MSConfig))]
        public List<TRACE1110DetectorConfig> SupportedDetectorConfigs { get; set; }

        /// <summary>
        /// The supported auxiliary temperature configuration.
        /// </summary>
        /// <value>The supported aux temp configs.</value>
        public List<TRACE1110AuxTemperatureConfig> SupportedAuxTempConfigs { get; set; }

        /// <summary>
        /// The supported relays.
        /// </summary>
        public List<RelayConfig> SupportedRelayConfigs { get; set; }

        /// <summary>
        /// The supported EPCs.
        /// </summary>
        public List<EPCNumber> SupportedEPCs { get; set; }

        /// <summary>
        /// The supported channels.
        /// </summary>
        public List<ChannelNumber> SupportedChannels { get; set; }

        /// <summary>
        /// The supported auxiliary heaters.
        /// </summary>
        public List<AuxHeater> SupportedAuxHeaterTypes { get; set; }

        /// <summary>
        /// The installed power line frequency.
        /// </summary>
        public int PowerlineFrequency { get; set; }

        /// <summary>
        /// The installed oven. IsOvenConfigurationMatching reads only its serial number, firmware
        /// version and AD card firmware version, and only to produce warnings.
        /// </summary>
        public TRACE1110OvenConfig OvenConfig { get; set; }

        /// <summary>
        /// The serializer needs one XmlArrayItem per concrete inlet class that may sit in this
        /// list, and writes each entry as an element named after its class. A new inlet subclass
        /// must be added here and on SupportedInletConfigs. Otherwise the serializer rejects a list
        /// holding it, and Clone fails with it.
        /// </summary>
        [XmlArrayItem(Type = typeof(NoInletConfig))]
        [XmlArrayItem(Type = typeof(PackedConfig))]
        [XmlArrayItem(Type = typeof(CapillaryConfig))]
        [XmlArrayItem(Type = typeof(PTVConfig))]
        [XmlArrayItem(Type = typeof(ValveOvenConfig))]
        public List<TRACE1110InletConfig> InstalledInletConfigs { get; set; }
        /// <summary>
        /// Lists every concrete detector class the serializer may meet in this list, as for the
        /// inlet list. Any new detector subclass has to be registered here as well as on
        /// SupportedDetectorConfigs.
        /// </summary>
        [XmlArrayItem(Type = typeof(NoDetectorConfig))]
        [XmlArrayItem(Type = typeof(TCDConfig))]
        [XmlArrayItem(Type = typeof(ECDConfig))]
        [XmlArrayItem(Type = typeof(NPDConfig))]
        [XmlArrayItem(Type = typeof(FPDConfig))]
        [XmlArrayItem(Type = typeof(FIDConfig))]
        [XmlArrayItem(Type = typeof(MethzerConfig))]
        [XmlArrayItem(Type = typeof(DIDConfig))]
        [XmlArrayItem(Type = typeof(PIDConfig))]
        [XmlArrayItem(Type = typeof(MSConfig))]
        public List<TRACE1110DetectorConfig> InstalledDetectorConfigs { get; set; }

        /// <summary>
        /// Installed aux temperature modules. IsAuxTemperatureConfigurationMatching compares only
        /// the used ones, pairing them by Index together with AuxHeaterType.
        /// </summary>
        public List<TRACE1110AuxTemperatureConfig> InstalledAuxTempConfigs { get; set; }

        /// <summary>
        /// Installed relays. IsMatch does not compare them, so a relay difference never changes its
        /// result.
        /// </summary>
        public List<RelayConfig> InstalledRelayConfigs { get; set; }

        /// <summary>
        /// Timed event settings. These are copied by Clone but not examined by IsMatch.
        /// </summary>
        public TimedEventConfig TimedEventConfig { get; set; }

        /// <summary>
        /// The copy is built from XML text alone, so it shares no objects with the original. It
        /// keeps only what the serializer writes out: public read/write properties and public
        /// fields, including the captured unknown attributes and elements. Anything the serializer
        /// skips comes back with its default value.
        /// </summary>
        public override object Clone()
        {
            string serializedObject = XmlSerializerDeserializer.Serialize(this);

            // The XmlArrayItem lists above let derived inlet and detector classes come back as
            // their own types, not as the base class.
            return XmlSerializerDeserializer.Deserialize<TRACE1110Config>(serializedObject);
        }

        /// <summary>
        /// Determines whether the current configuration is matching the other configuration based on the
        /// installed devices and their locations.
        /// </summary>
        /// <param name="gcConfig">The configuration to comparer with.</param>
        /// <param name="messages">The String list of audit messages produced by the comparison.</param>
        /// <returns>
        /// 	<c>true</c> if the configuration is matching; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMatch(TRACE1110Config gcConfig, out List<KeyValuePair<AuditLevel, string>> messages)
        {
            // The out list is created before the null test, so a caller always receives a list,
            // even when the answer is false.
            messages = new List<KeyValuePair<AuditLevel, string>>();
            if (gcConfig == null)
            {
                // A null configuration counts as a mismatch but adds no message. Callers cannot
                // tell this case from a real mismatch by the messages alone.
                return false;
            }

            // Every check runs, even after an earlier one fails, so that messages gathers all
            // problems in one pass. Each helper returns either the flag it was given or false.
            // None sets it back to true, so one error anywhere makes the result false. Warnings
            // never change the flag.
            Boolean isMatching = true;

            // Message order follows call order: inlets first, then detectors, aux temperature
            // modules and finally the oven.
            isMatching = IsInletConfigurationMatching(gcConfig, messages, isMatching);
            isMatching = IsDetectorConfigurationMatching(gcConfig, messages, isMatching);
            isMatching = IsAuxTemperatureConfigurationMatching(gcConfig, messages, isMatching);
            // The oven check only adds warnings and returns the flag unchanged, so it can never
            // turn a match into a mismatch.
            isMatching = IsOvenConfigurationMatching(gcConfig, messages, isMatching);

            return isMatching;
        }

        /// <summary>
        /// Compares the used inlets of this configuration, taken as expected, against the inlets of
        /// gcConfig. If either list is null the check is skipped without a message. A type mismatch
        /// ends the inlet check at the first such inlet. The other differences are all reported and
        /// the loop goes on. More used inlets in gcConfig than expected is accepted; only fewer is
        /// an error.
        /// </summary>
        private bool IsInletConfigurationMatching(TRACE1110Config gcConfig, List<KeyValuePair<AuditLevel, string>> messages, Boolean isMatching)
        {
            // A missing list on either side means nothing can be compared. The flag passes through
            // untouched.
            if (gcConfig.InstalledInletConfigs != null && this.InstalledInletConfigs != null)
            {
                //only keep the used modules
                List<TRACE1110InletConfig> expectedInletConfigs = this.InstalledInletConfigs.FindAll(i => i.IsUsed);

                //Check number of used modules
                if (gcConfig.InstalledInletConfigs.FindAll(i => i.IsUsed).Count < expectedInletConfigs.Count)
                {
                    // When there are too few, no per-location checks run. Example: two used inlets
                    // expected and one used in gcConfig gives a single count error citing 2, and
                    // nothing else.
                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletNumberDoesNotMatch, expectedInletConfigs.Count)));
                    isMatching = false;
                }
                else
                {
                    // Walks only the used expected inlets. Each is paired with an installed inlet
                    // by Location, not by list position.
                    for (int j = 0; j < expectedInletConfigs.Count; j++)
                    {
                        TRACE1110InletConfig expectedInlet = expectedInletConfigs[j];
                        // The search covers every installed inlet, used or not, and the first
                        // entry with the same Location wins. An unused installed inlet at that
                        // location can therefore satisfy the pairing.
                        TRACE1110InletConfig foundInlet = gcConfig.InstalledInletConfigs.Find(delegate(TRACE1110InletConfig elem) { return elem.Location == expectedInlet.Location; });
                        // A null foundInlet means no installed inlet sits at that location. That
                        // case falls to the missing-device branch below.
                        if (expectedInlet != null && foundInlet != null)
                        {
                            // Two different messages are used. A found type of None means the slot
                            // is empty and gets the "does not exist" message. Any other type gets
                            // the "does not match" message naming both types.
                            if (expectedInlet.Type != foundInlet.Type)
                            {
                                //Type not found
                                if (foundInlet.Type != GcUtils.Defines.InletType.None)
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletTypeDoesNotMatch, GetLocalizedInletType(expectedInlet.Type), GetLocalizedLocation(expectedInlet.Location), GetLocalizedInletType(foundInlet.Type))));
                                }
                                else
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletTypeDoesNotExist, GetLocalizedInletType(expectedInlet.Type), GetLocalizedLocation(expectedInlet.Location))));
                                }
                                isMatching = false;
                                // Returns at the first type mismatch, so later expected inlets are
                                // not examined. IsMatch still goes on to detectors, aux modules
                                // and the oven.
                                return isMatching;
                            }

                            //Compare other properties
                            if (expectedInlet.UsedGasType != foundInlet.UsedGasType)
                            {
                                // The carrier gas type is compared for every paired inlet, whether
                                // or not it has an EPC.
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletGasTypeDoesNotMatch, GetLocalizedLocation(expectedInlet.Location), GetLocalizedGasType(expectedInlet.UsedGasType), GetLocalizedGasType(foundInlet.UsedGasType))));
                                isMatching = false;
                            }

                            // An EPC option mismatch is reported but does not stop the comparison.
                            // If the expected inlet has an EPC, its EPC numbers are still checked
                            // below against the found inlet.
                            if (expectedInlet.HasEpc != foundInlet.HasEpc)
                            {
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletEpcOptionDoesNotMatch, GetLocalizedLocation(expectedInlet.Location))));
                                isMatching = false;
                            }

                            // Which EPC numbers are compared depends on whether the expected inlet
                            // has an EPC. When it has none, no EPC numbers are checked at all.
                            if (expectedInlet.HasEpc)
                            {
                                // Valve oven inlets carry four aux EPC numbers (A to D) instead of
                                // a single EPCNumber. Each is compared and reported on its own.
                                if (expectedInlet.Type == GcUtils.Defines.InletType.ValveOven)
                                {
                                    //Valve oven: check Aux EPC numbers
                                    ValveOvenConfig expectedValveOvenInlet = expectedInlet as ValveOvenConfig;
                                    ValveOvenConfig installedValveOvenInlet = foundInlet as ValveOvenConfig;
                                    // The Type value says valve oven, but both objects must also
                                    // be ValveOvenConfig instances to reach the aux EPC fields.
                                    if (expectedValveOvenInlet != null && installedValveOvenInlet != null)
                                    {
                                        if (expectedValveOvenInlet.AuxAEPCNumber != installedValveOvenInlet.AuxAEPCNumber)
                                        {
                                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_ValveOvenAuxAEPCDoesNotMatch, GetLocalizedLocation(expectedValveOvenInlet.Location), expectedValveOvenInlet.AuxAEPCNumber, installedValveOvenInlet.AuxAEPCNumber)));
                                            isMatching = false;
                                        }

                                        if (expectedValveOvenInlet.AuxBEPCNumber != installedValveOvenInlet.AuxBEPCNumber)
                                        {
                                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_ValveOvenAuxBEPCDoesNotMatch, GetLocalizedLocation(expectedValveOvenInlet.Location), expectedValveOvenInlet.AuxBEPCNumber, installedValveOvenInlet.AuxBEPCNumber)));
                                            isMatching = false;
                                        }

                                        if (expectedValveOvenInlet.AuxCEPCNumber != installedValveOvenInlet.AuxCEPCNumber)
                                        {
                                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_ValveOvenAuxCEPCDoesNotMatch, GetLocalizedLocation(expectedValveOvenInlet.Location), expectedValveOvenInlet.AuxCEPCNumber, installedValveOvenInlet.AuxCEPCNumber)));
                                            isMatching = false;
                                        }

                                        if (expectedValveOvenInlet.AuxDEPCNumber != installedValveOvenInlet.AuxDEPCNumber)
                                        {
                                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_ValveOvenAuxDEPCDoesNotMatch, GetLocalizedLocation(expectedValveOvenInlet.Location), expectedValveOvenInlet.AuxDEPCNumber, installedValveOvenInlet.AuxDEPCNumber)));
                                            isMatching = false;
                                        }
                                    }
                                    else
                                    {
                                        // Unlike every other difference, this case throws rather
                                        // than adding a message. The exception leaves IsMatch, and
                                        // the remaining checks do not run.
                                        throw new Exception("Incorrect types for valve oven configurations");
                                    }
                                }
                                else
                                {

                                    // All inlet types other than valve oven are compared on their
                                    // main EPCNumber. The message shows the expected and found
                                    // numbers.
                                    if (expectedInlet.EPCNumber != foundInlet.EPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletEpcNumberDoesNotMatch,
                                                                                                   GetLocalizedLocation(expectedInlet.Location),
                                                                                                   expectedInlet.EPCNumber,
                                                                                                   foundInlet.EPCNumber)));
                                        isMatching = false;
                                    }

                                    // Only PTV and capillary inlets also have a split EPC. For
                                    // other types SplitEPCNumber is ignored even when it differs.
                                    if (expectedInlet.HasEpc && (expectedInlet.Type == GcUtils.Defines.InletType.PTV || expectedInlet.Type == GcUtils.Defines.InletType.Capillary))
                                    {
                                        if (expectedInlet.SplitEPCNumber != foundInlet.SplitEPCNumber)
                                        {
                                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_InletSplitEpcNumberDoesNotMatch,
                                                                                                       GetLocalizedLocation(expectedInlet.Location),
                                                                                                       expectedInlet.SplitEPCNumber,
                                                                                                       foundInlet.SplitEPCNumber)));
                                            isMatching = false;
                                        }
                                    }
                                }
                            }
                        }
                        else if (expectedInlet != null)
                        {
                            //Expected inlet not Installed
                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_MissingInletDevice, GetLocalizedLocation(expectedInlet.Location))));
                            // Reached when no installed inlet at all, used or unused, has the
                            // expected Location.
                            isMatching = false;
                        }
                    }
                }
            }
            // Returns the incoming flag, or false if any error was added above.
            return isMatching;
        }

        /// <summary>
        /// Compares the used detectors of this configuration with those of gcConfig, pairing them
        /// by Location as the inlet check does. A type mismatch and an EPC option mismatch both end
        /// the detector check at once. The remaining differences are all reported. Serial number
        /// and firmware version differences are only warnings, and only when both sides hold a
        /// non-empty value. They are compared ignoring case under the invariant culture, so "a1"
        /// against "A1" is no difference and an empty side is never reported.
        /// </summary>
        private bool IsDetectorConfigurationMatching(TRACE1110Config gcConfig, List<KeyValuePair<AuditLevel, string>> messages, Boolean isMatching)
        {
            // Skipped without a message when either side has no detector list.
            if (gcConfig.InstalledDetectorConfigs != null && InstalledDetectorConfigs != null)
            {
                //only keep the used modules
                List<TRACE1110DetectorConfig> expectedDetectorConfigs = this.InstalledDetectorConfigs.FindAll(d => d.IsUsed);

                //Check number of used modules
                if (gcConfig.InstalledDetectorConfigs.FindAll(d => d.IsUsed).Count < expectedDetectorConfigs.Count)
                {
                    // The count compares used detectors on both sides. Extra used detectors in
                    // gcConfig are accepted.
                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_DetectorNumberDoesNotMatch, expectedDetectorConfigs.Count)));
                    isMatching = false;
                }
                else
                {
                    // Only used expected detectors are visited. Each is paired by Location with
                    // any installed detector, used or not, and the first found wins.
                    for (int j = 0; j < expectedDetectorConfigs.Count; j++)
                    {
                        TRACE1110DetectorConfig expectedDetector = expectedDetectorConfigs[j];
                        TRACE1110DetectorConfig foundDetector = gcConfig.InstalledDetectorConfigs.Find(delegate(TRACE1110DetectorConfig elem) { return elem.Location == expectedDetector.Location; });
                        if (expectedDetector != null && foundDetector != null)
                        {
                            //Compare detectors
                            if (expectedDetector.Type != foundDetector.Type)
                            {
                                //Type not match
                                if (foundDetector.Type != GcUtils.Defines.DetectorType.None)
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_DetectorTypeDoesNotMatch, GetLocalizedLocation(expectedDetector.Location), GetLocalizedDetectorType(expectedDetector.Type), GetLocalizedDetectorType(foundDetector.Type))));
                                }
                                else
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_DetectorTypeDoesNotExist, GetLocalizedDetectorType(expectedDetector.Type), GetLocalizedLocation(expectedDetector.Location))));
                                }
                                isMatching = false;
                                // Later detectors go unchecked after this return, though IsMatch
                                // still runs the aux and oven checks.
                                return isMatching;
                            }

                            if (expectedDetector.HasEpc != foundDetector.HasEpc)
                            {
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_DetectorEpcOptionDoesNotMatch, GetLocalizedLocation(expectedDetector.Location))));
                                isMatching = false;
                                // Unlike the inlet check, an EPC option mismatch returns at once.
                                // Make-up gas, EPC numbers, serial number and firmware are not
                                // compared for this or any later detector.
                                return false;
                            }

                            //Compare other properties
                            if (expectedDetector.SelectedMakeUpFlowGasType != foundDetector.SelectedMakeUpFlowGasType)
                            {
                                // The make-up gas type is compared for every paired detector, with
                                // or without an EPC.
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_DetectorGasTypeDoesNotMatch, GetLocalizedLocation(expectedDetector.Location), GetLocalizedGasType(expectedDetector.SelectedMakeUpFlowGasType), GetLocalizedGasType(foundDetector.SelectedMakeUpFlowGasType))));
                                isMatching = false;
                            }

                            // Every detector with an EPC has its make-up EPC number compared. FID
                            // detectors also compare their air (UtilEPCNumber) and hydrogen
                            // (FuelEPCNumber) EPC numbers.
                            if (expectedDetector.HasEpc)
                            {
                                //expected EPCs
                                if (expectedDetector.MakeupEPCNumber != foundDetector.MakeupEPCNumber)
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_MakeUpEpcNumberDoesNotMatch, GetLocalizedLocation(expectedDetector.Location), expectedDetector.MakeupEPCNumber, foundDetector.MakeupEPCNumber)));
                                    isMatching = false;
                                }
                                if (expectedDetector.Type == GcUtils.Defines.DetectorType.FID)
                                {
                                    // For FID the util EPC is reported with the air message.
                                    if (expectedDetector.UtilEPCNumber != foundDetector.UtilEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_AirEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.UtilEPCNumber,
                                                                                    foundDetector.UtilEPCNumber)));
                                        isMatching = false;
                                    }

                                    // The fuel EPC of an FID is reported with the hydrogen
                                    // message.
                                    if (expectedDetector.FuelEPCNumber != foundDetector.FuelEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_HydrogenEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.FuelEPCNumber,
                                                                                    foundDetector.FuelEPCNumber)));
                                        isMatching = false;
                                    }
                                }
                            }

                            // For TCD the reference flow EPC number is compared only when there is
                            // an EPC. The reference gas type is compared either way.
                            if (expectedDetector.Type == GcUtils.Defines.DetectorType.TCD)
                            {
                                if (expectedDetector.HasEpc && expectedDetector.UtilEPCNumber != foundDetector.UtilEPCNumber)
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_ReferenceFlowEpcNumberDoesNotMatch,
                                                                                GetLocalizedLocation(expectedDetector.Location),
                                                                                expectedDetector.UtilEPCNumber,
                                                                                foundDetector.UtilEPCNumber)));
                                    isMatching = false;
                                }

                                // Uses the util flow gas type, which on a TCD is reported as the
                                // reference gas.
                                if (expectedDetector.SelectedUtilFlowGasType != foundDetector.SelectedUtilFlowGasType)
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_ReferenceGasTypeDoesNotMatch,
                                                                                GetLocalizedLocation(expectedDetector.Location),
                                                                                GetLocalizedGasType(expectedDetector.SelectedUtilFlowGasType),
                                                                                GetLocalizedGasType(foundDetector.SelectedUtilFlowGasType))));
                                    isMatching = false;
                                }
                            }

                            // A second EPC-only block covers the FPD and NPD cases. Their make-up
                            // EPC was already compared above.
                            if (expectedDetector.HasEpc)
                            {
                                // An FPD has three EPC numbers besides make-up: fuel (hydrogen),
                                // util (air bottom) and air cell (air top).
                                if (expectedDetector.Type == GcUtils.Defines.DetectorType.FPD)
                                {
                                    if (expectedDetector.FuelEPCNumber != foundDetector.FuelEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_HydrogenEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.FuelEPCNumber,
                                                                                    foundDetector.FuelEPCNumber)));
                                        isMatching = false;
                                    }

                                    // On an FPD the util EPC is reported with the air bottom
                                    // message, not the plain air message used for FID and NPD.
                                    if (expectedDetector.UtilEPCNumber != foundDetector.UtilEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_AirBottomEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.UtilEPCNumber,
                                                                                    foundDetector.UtilEPCNumber)));
                                        isMatching = false;
                                    }
                                    // AirCellEPCNumber is compared only for FPD detectors. It is
                                    // reported as the air top EPC.
                                    if (expectedDetector.AirCellEPCNumber != foundDetector.AirCellEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_AirTopEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.AirCellEPCNumber,
                                                                                    foundDetector.AirCellEPCNumber)));
                                        isMatching = false;
                                    }
                                }

                                // An NPD compares fuel (hydrogen) and util (air) EPC numbers, the
                                // same pair and messages as an FID.
                                if (expectedDetector.Type == GcUtils.Defines.DetectorType.NPD)
                                {
                                    if (expectedDetector.FuelEPCNumber != foundDetector.FuelEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_HydrogenEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.FuelEPCNumber,
                                                                                    foundDetector.FuelEPCNumber)));
                                        isMatching = false;
                                    }

                                    if (expectedDetector.UtilEPCNumber != foundDetector.UtilEPCNumber)
                                    {
                                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_AirEpcNumberDoesNotMatch,
                                                                                    GetLocalizedLocation(expectedDetector.Location),
                                                                                    expectedDetector.UtilEPCNumber,
                                                                                    foundDetector.UtilEPCNumber)));
                                        isMatching = false;
                                    }
                                }
                            }

                            // The methanizer fuel EPC is compared without any HasEpc condition, so
                            // it is checked even when the expected detector has no EPC.
                            if (expectedDetector.Type == GcUtils.Defines.DetectorType.Methanizer)
                            {
                                if (expectedDetector.FuelEPCNumber != foundDetector.FuelEPCNumber)
                                {
                                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_HydrogenEpcNumberDoesNotMatch,
                                                                                GetLocalizedLocation(expectedDetector.Location),
                                                                                expectedDetector.FuelEPCNumber,
                                                                                foundDetector.FuelEPCNumber)));
                                    isMatching = false;
                                }
                            }

                            //Serial number
                            if (!String.IsNullOrEmpty(expectedDetector.SerialNumber)
                                && !String.IsNullOrEmpty(foundDetector.SerialNumber)
                                && String.Compare(expectedDetector.SerialNumber, foundDetector.SerialNumber, StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                //Serial numbers does not match
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning,
                                    String.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.WAR_SerialNumberNotMatching, expectedDetector.ModuleName)));
                            }

                            //Firmware version
                            if (!String.IsNullOrEmpty(expectedDetector.FirmwareVersion)
                                && !String.IsNullOrEmpty(foundDetector.FirmwareVersion)
                                && String.Compare(expectedDetector.FirmwareVersion, foundDetector.FirmwareVersion, StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                //Firmware versions does not match
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning,
                                    String.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.WAR_FirmwareVersionNotMatching, expectedDetector.ModuleName, expectedDetector.FirmwareVersion, foundDetector.FirmwareVersion)));
                            }
                        }
                        else if (expectedDetector != null)
                        {
                            //Expected detector not Installed
                            messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(CultureInfo.CurrentCulture, ConfigCompareMessages.ERR_MissingDetectorDevice, GetLocalizedLocation(expectedDetector.Location))));
                            // Reached when no installed detector at all has the expected Location.
                            isMatching = false;
                        }
                    }
                }
            }
            // Returns the incoming flag or false. Serial number and firmware warnings never affect
            // it.
            return isMatching;
        }

        /// <summary>
        /// Compares oven identity data only when both configurations have an oven. Every difference
        /// found is a warning, so the flag is returned unchanged. Each string pair is compared only
        /// when both values are non-empty, ignoring case under the invariant culture.
        /// </summary>
        private bool IsOvenConfigurationMatching(TRACE1110Config gcConfig, List<KeyValuePair<AuditLevel, string>> messages, Boolean isMatching)
        {
            // A missing oven on either side is not reported at all.
            if (this.OvenConfig != null && gcConfig.OvenConfig != null)
            {
                //Serial number
                if (!String.IsNullOrEmpty(this.OvenConfig.SerialNumber)
                    && !String.IsNullOrEmpty(gcConfig.OvenConfig.SerialNumber)
                    && String.Compare(this.OvenConfig.SerialNumber, gcConfig.OvenConfig.SerialNumber, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    //Serial number does not match
                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning,
                        String.Format(ConfigCompareMessages.WAR_SerialNumberNotMatching, this.OvenConfig.ModuleName)));
                }

                //Firmware version
                if (!String.IsNullOrEmpty(this.OvenConfig.FirmwareVersion)
                    && !String.IsNullOrEmpty(gcConfig.OvenConfig.FirmwareVersion)
                    && String.Compare(this.OvenConfig.FirmwareVersion, gcConfig.OvenConfig.FirmwareVersion, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    //Firmware versions does not match
                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning,
                        String.Format(ConfigCompareMessages.WAR_FirmwareVersionNotMatching, this.OvenConfig.ModuleName,
                        this.OvenConfig.FirmwareVersion, gcConfig.OvenConfig.FirmwareVersion)));
                }

                //ADCard Firmware Version  
                if (!String.IsNullOrEmpty(this.OvenConfig.ADCardFirmwareVersion)
                    && !String.IsNullOrEmpty(gcConfig.OvenConfig.ADCardFirmwareVersion)
                    && string.Compare(this.OvenConfig.ADCardFirmwareVersion, gcConfig.OvenConfig.ADCardFirmwareVersion, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    // The AD card firmware version is checked in the same way as the oven firmware
                    // version, under its own warning message.
                    messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Warning,
                        String.Format(ConfigCompareMessages.WAR_ADCardFirmwareVersionNotMatching, this.OvenConfig.ModuleName,
                        this.OvenConfig.ADCardFirmwareVersion, gcConfig.OvenConfig.ADCardFirmwareVersion)));
                }
            }
            // The flag leaves this method as it came in.
            return isMatching;
        }

        /// <summary>
        /// Checks that each used aux temperature module of this configuration has a counterpart in
        /// gcConfig with the same Index and AuxHeaterType. If this configuration has no aux
        /// modules, or none are used, nothing is checked and no message is added.
        /// </summary>
        private bool IsAuxTemperatureConfigurationMatching(TRACE1110Config gcConfig, List<KeyValuePair<AuditLevel, string>> messages, Boolean isMatching)
        {
            // Both a null list and an empty list on the expected side mean there is nothing to
            // require.
            if (InstalledAuxTempConfigs != null && InstalledAuxTempConfigs.Count > 0)
            {
                //only keep the used modules
                List<TRACE1110AuxTemperatureConfig> expectedTempConfigs = InstalledAuxTempConfigs.FindAll(elem => elem.IsUsed);

                if (expectedTempConfigs != null && expectedTempConfigs.Count > 0)
                {
                    // The used expected modules are counted against all of gcConfig's aux entries,
                    // used or not. Example: two used expected modules against three entries, one
                    // of them unused, passes this test. Only the per-module search below can then
                    // fail.
                    if (gcConfig.InstalledAuxTempConfigs == null || gcConfig.InstalledAuxTempConfigs.Count == 0 || gcConfig.InstalledAuxTempConfigs.Count < expectedTempConfigs.Count)
                    {
                        // When there are too few, the per-module search is skipped and only this
                        // count error, citing the expected number, is added.
                        messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(ConfigCompareMessages.ERR_AuxTemperatureModulesDoNotMatch, expectedTempConfigs.Count)));
                        isMatching = false;
                    }
                    else
                    {
                        // Each used expected module is looked up on its own. Several missing
                        // modules give several errors.
                        foreach (TRACE1110AuxTemperatureConfig auxConfig in expectedTempConfigs)
                        {
                            // A match needs both the same Index and the same heater type. A module
                            // at the right index with another heater type counts as missing.
                            if (gcConfig.InstalledAuxTempConfigs.Find(elem => elem.Index == auxConfig.Index && elem.AuxHeaterType == auxConfig.AuxHeaterType) == null)
                            {
                                // The index is shown one-based. Example: a module with Index 0
                                // appears as 1 in the message.
                                messages.Add(new KeyValuePair<AuditLevel, string>(AuditLevel.Error, string.Format(ConfigCompareMessages.ERR_AuxTemperatureModuleTypeDoNotMatch, GetLocalizedHeaterType(auxConfig.AuxHeaterType), auxConfig.Index + 1)));
                                isMatching = false;
                            }
                        }
                    }
                }
            }

            // Returns the incoming flag, or false if any aux error was added.
            return isMatching;
        }

        #region Localize messages

        /// <summary>
        /// Maps positions 1 to 4 to their display text. Any other location gives an empty string,
        /// so a message would show a blank where the location belongs.
        /// </summary>
        private static string GetLocalizedLocation(GcUtils.Defines.Location loc)
        {
            switch (loc)
            {
                case GcUtils.Defines.Location.Position1: return ConfigCompareMessages.HID_Position1;
                case GcUtils.Defines.Location.Position2: return ConfigCompareMessages.HID_Position2;
                case GcUtils.Defines.Location.Position3: return ConfigCompareMessages.HID_Position3;
                case GcUtils.Defines.Location.Position4: return ConfigCompareMessages.HID_Position4;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Only PTV, capillary, packed and valve oven have their own text. None and any other value
        /// give the Unknown text. The type mismatch message is only formatted when the found type
        /// is not None.
        /// </summary>
        private static string GetLocalizedInletType(GcUtils.Defines.InletType type)
        {
            switch (type)
            {
                case GcUtils.Defines.InletType.PTV: return ConfigCompareMessages.HID_PTV;
                case GcUtils.Defines.InletType.Capillary: return ConfigCompareMessages.HID_Capillary;
                case GcUtils.Defines.InletType.Packed: return ConfigCompareMessages.HID_Packed;
                case GcUtils.Defines.InletType.ValveOven: return ConfigCompareMessages.HID_ValveOven;

                default: return ConfigCompareMessages.HID_Unknown;
            }
        }

        /// <summary>
        /// Each named detector type has its own text. Any other value, None included, shows as
        /// Unknown.
        /// </summary>
        private static string GetLocalizedDetectorType(GcUtils.Defines.DetectorType type)
        {
            switch (type)
            {
                case GcUtils.Defines.DetectorType.ECD: return ConfigCompareMessages.HID_ECD;
                case GcUtils.Defines.DetectorType.FID: return ConfigCompareMessages.HID_FID;
                case GcUtils.Defines.DetectorType.TCD: return ConfigCompareMessages.HID_TCD;
                case GcUtils.Defines.DetectorType.NPD: return ConfigCompareMessages.HID_NPD;
                case GcUtils.Defines.DetectorType.FPD: return ConfigCompareMessages.HID_FPD;
                case GcUtils.Defines.DetectorType.Methanizer: return ConfigCompareMessages.HID_Methanizer;
                case GcUtils.Defines.DetectorType.DID: return ConfigCompareMessages.HID_DID;
                case GcUtils.Defines.DetectorType.PID: return ConfigCompareMessages.HID_PID;
                case GcUtils.Defines.DetectorType.MS: return ConfigCompareMessages.HID_MS;
                default: return ConfigCompareMessages.HID_Unknown;
            }
        }

        /// <summary>
        /// Covers nitrogen, hydrogen, helium, air, argon and argon-methane. Any other gas type
        /// shows as Unknown.
        /// </summary>
        private static string GetLocalizedGasType(GcUtils.Defines.GasType type)
        {
            switch (type)
            {
                case GcUtils.Defines.GasType.GasType_NITROGEN: return ConfigCompareMessages.HID_Nitrogen;
                case GcUtils.Defines.GasType.GasType_HYDROGEN: return ConfigCompareMessages.HID_Hydrogen;
                case GcUtils.Defines.GasType.GasType_HELIUM: return ConfigCompareMessages.HID_Helium;
                case GcUtils.Defines.GasType.GasType_AIR: return ConfigCompareMessages.HID_Air;
                case GcUtils.Defines.GasType.GasType_ARGON: return ConfigCompareMessages.HID_Argon;
                case GcUtils.Defines.GasType.GasType_ARGON_METHANE: return ConfigCompareMessages.HID_ArgonMethane;
                default: return ConfigCompareMessages.HID_Unknown;
            }
        }

        /// <summary>
        /// Maps a rising edge to the low-to-high text and a falling edge to the high-to-low text.
        /// Anything else gives Unknown.
        /// </summary>
        private static string GetLocalizedEdgeTriggeredSignal(GcUtils.Defines.EdgeSignal edge)
        {
            switch (edge)
            {
                case GcUtils.Defines.EdgeSignal.EdgeSignal_RISE: return ConfigCompareMessages.HID_LowToHigh;
                case GcUtils.Defines.EdgeSignal.EdgeSignal_FALL: return ConfigCompareMessages.HID_HighToLow;
                default: return ConfigCompareMessages.HID_Unknown;
            }
        }

        /// <summary>
        /// Maps high and low levels to their texts, and the unavailable level to the None text. Any
        /// other value gives Unknown.
        /// </summary>
        private static string GetLocalizedLevelTriggeredSignal(GcUtils.Defines.LevelSignal level)
        {
            switch (level)
            {
                case GcUtils.Defines.LevelSignal.LevelSignal_HIGH: return ConfigCompareMessages.HID_WhenHigh;
                case GcUtils.Defines.LevelSignal.LevelSignal_LOW: return ConfigCompareMessages.HID_WhenLow;
                case GcUtils.Defines.LevelSignal.LevelSignal_UNAVAILABLE: return ConfigCompareMessages.HID_None;
                default: return ConfigCompareMessages.HID_Unknown;
            }
        }

        /// <summary>
        /// Unlike the other helpers, an unlisted heater type gives an empty string, not the Unknown
        /// text.
        /// </summary>
        private static string GetLocalizedHeaterType(AuxHeater type)
        {
            switch (type)
            {
                case AuxHeater.ECD1: return ConfigCompareMessages.HID_AuxHeaterType_ECD1;
                case AuxHeater.ECD2: return ConfigCompareMessages.HID_AuxHeaterType_ECD2;
                case AuxHeater.ECD3: return ConfigCompareMessages.HID_AuxHeaterType_ECD3;
                case AuxHeater.ECD4: return ConfigCompareMessages.HID_AuxHeaterType_ECD4;
                case AuxHeater.None: return ConfigCompareMessages.HID_AuxHeaterType_None;
                case AuxHeater.Other: return ConfigCompareMessages.HID_AuxHeaterType_Other;
                default: return string.Empty;
            }
        }
        #endregion
    }
}
