using System;
using System.Windows.Forms;

namespace Brimerel.Vanquish.Utils
{
    /// <summary>
    /// Sampler models. Each model has its model number (the name of the Subtype and of the
    /// device's ModelID answer, '-' written as '_') and a short name; both name the same value.
    /// </summary>
    public enum VAS_ModelIDs
    {
        Undefined = 0,
        /// <summary>Split sampler without temperature control and barcode reader.</summary>
        VH_A10_A,
        VWS,
        VP_A10_A = VWS,
        VPS,
        VP_A10_B = VPS,
        VH3,
        VP_A10_HP_H = VH3,
        /// <summary>Dual samplers: two injection units.</summary>
        VHS,
        VH_A10_HP_H = VHS,
        VCT,
        VH_A10_H = VCT,
        /// <summary>Barcode reader, no temperature control.</summary>
        VF3,
        VP_A15k_A = VF3,
    }

    public static class VanquishUtilities
    {
        /// <summary>Whether a control of the dialog is busy with the device (a firmware download).</summary>
        public enum DialogState
        {
            Idle,
            Busy,
        }
    }

    public delegate void DialogStateUpdate(VanquishUtilities.DialogState newState);

    public delegate bool DeviceNameValidation(string deviceName, out string errorString);

    public delegate bool DuplicateDeviceNames(string deviceName, out string errorString, bool checkServiceChannels);

    public delegate bool DuplicateDeviceNamesOnInstrument(string deviceName, out string errorString, bool checkServiceChannels, long isAttachedTo);

    /// <summary>What a configuration page's controls get from the dialog that holds them.</summary>
    public class ParentConfigPageArguments
    {
        public TabControl ParentTabControl;
        public TabPage ParentPage;
        public bool IsDebugMode;
        public ErrorProvider ErrorProvider;
        public ConfigurationParser ConfigParser;
        public DeviceNameValidation DeviceNameValidationCb;
        public DuplicateDeviceNames DuplicateDeviceNamesCb;
        public DuplicateDeviceNamesOnInstrument DuplicateDeviceNamesCbOnInstrument;
    }

    /// <summary>What a firmware download control asks of the dialog that holds it.</summary>
    public interface IFirmwareCtrlCallback
    {
        /// <summary>The device the dialog talks to is the configured one.</summary>
        bool CanUpgradeFirmware { get; }
        void SendReceive(string inStr, out string outStr);
        void UpdateDialogResult(DialogResult newRes);
        void UpdateDialogState(VanquishUtilities.DialogState newState);
    }
}
