/*
 * Drives a pump controller through a command-and-reply protocol over USB, serial, TCP or a
 * simulated link. Each public member builds a Session for one FirmwareCommand, appends its
 * parameters, runs it through ProcessSession and converts the reply fields to or from engineering
 * units with the paired ToInternal/ToExternal helpers. Attaching creates the link device for the
 * chosen CommType and then calls Initialize, which identifies the controller and fills the shared
 * state that conversions and offset lookups read: _firmwareInfo, _isNpg, _isXrs, the pressure
 * factors and the digital I/O counts. Members that talk to the device therefore work only after
 * Attach. Writes to system parameters, system variables and CanOpen variables, and the save and
 * reset commands, are refused while a lock flag is set; a seed-and-code exchange clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Evnolio.Rheos.Driver {
    /// <summary>
    /// One instance drives one link at a time. Set Id and CommType while detached, then Attach;
    /// Dispose or Detach closes the link, and the same instance can be attached again afterwards.
    /// </summary>
    public class LowLevelCommWrapper : IDisposable {
        #region Unlocking (unrestrict access to sensitive methods/properties)
        /// <summary>
        /// Starts true, so every guarded write throws ProtectedArea until Unlock succeeds. Lock
        /// only sets the flag again; it leaves the seeds unchanged.
        /// </summary>
        private bool _locked = true;

        /// <summary>
        /// The four seeds are the current challenge. Unlock compares the caller's codes with codes
        /// derived from whichever seeds are current, so any regeneration makes codes computed
        /// earlier useless.
        /// </summary>
        private uint _seed1;

        private uint _seed2;

        private uint _seed3;

        private uint _seed4;

        /// <summary>
        /// Fills all four seeds from the cryptographic random source, four bytes each out of one
        /// 16-byte buffer. Masking with int.MaxValue clears bit 31, so each seed lies in
        /// 0..2147483647.
        /// </summary>
        private void GenerateRandomSeed() {
            using (RandomNumberGenerator dice = RandomNumberGenerator.Create()) {
                byte[] buffer = new byte[16];
                dice.GetBytes(buffer);
                _seed1 = BitConverter.ToUInt32(buffer, 0) & int.MaxValue;
                _seed2 = BitConverter.ToUInt32(buffer, 4) & int.MaxValue;
                _seed3 = BitConverter.ToUInt32(buffer, 8) & int.MaxValue;
                _seed4 = BitConverter.ToUInt32(buffer, 12) & int.MaxValue;
            }
        }
        
        /// <summary>
        /// Issues a fresh challenge. The seeds are regenerated on every call, so only codes
        /// computed from the output of the latest call can pass Unlock.
        /// </summary>
        public void GetUnlockSeeds(out uint seed1, out uint seed2, out uint seed3, out uint seed4) {
            GenerateRandomSeed();
            seed1 = _seed1;
            seed2 = _seed2;
            seed3 = _seed3;
            seed4 = _seed4;
        }

        /// <summary>
        /// Derives the four expected codes from the current seeds and clears the lock only when all
        /// four match. The &amp;&amp; chain stops at the first mismatch, so later codes are not
        /// computed.
        /// </summary>
        public bool Unlock(uint code1, uint code2, uint code3, uint code4) {
            if (Code1FromSeed(_seed1, _seed2, _seed3, _seed4) == code1 &&
                Code2FromSeed(_seed1, _seed2, _seed3, _seed4) == code2 &&
                Code3FromSeed(_seed1, _seed2, _seed3, _seed4) == code3 &&
                Code4FromSeed(_seed1, _seed2, _seed3, _seed4) == code4) {
                _locked = false;
            } else {
                _locked = true;
                GenerateRandomSeed();
            }            
            // True exactly when the lock is now open.
            return !_locked;
        }

        /// <summary>
        /// Only sets the flag. The seeds stay as they were until GetUnlockSeeds or a failed Unlock
        /// replaces them.
        /// </summary>
        public void Lock() {
            _locked = true;
        }

        /// <summary>
        /// Read-only view of the lock flag. Reads from the device never check it; only the guarded
        /// writes do.
        /// </summary>
        public bool Locked {
            get { return _locked; }
        }

        /// <summary>
        /// Combines, through the ConvertUtil helpers, the LoByte of the low word of one seed with
        /// the HiByte of the low word of another, twice, into one 32-bit code. Only the low 16 bits
        /// of each seed take part, so seed bits 16..31 never affect any of the four codes.
        /// Convert.ToUInt32 on a uint returns the same value.
        /// </summary>
        private static uint Code1FromSeed(uint seed1, uint seed2, uint seed3, uint seed4) {
            uint code1 = ConvertUtil.MakeLong(
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2)))
                    ),
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4)))
                    )
                );
            return code1;
        }

        /// <summary>
        /// Same pattern as Code1FromSeed with the seeds rotated: the first pair comes from seed4
        /// and seed1, the second from seed2 and seed3.
        /// </summary>
        private static uint Code2FromSeed(uint seed1, uint seed2, uint seed3, uint seed4) {
            uint code2 = ConvertUtil.MakeLong(
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1)))
                    ),
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3)))
                    )
                );
            return code2;
        }

        /// <summary>
        /// Uses the same two seed pairs as Code1FromSeed in the opposite order, so its two words
        /// are those of code1 swapped.
        /// </summary>
        private static uint Code3FromSeed(uint seed1, uint seed2, uint seed3, uint seed4) {
            uint code3 = ConvertUtil.MakeLong(
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4)))
                    ),
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2)))
                    )
                );
            return code3;
        }

        /// <summary>
        /// Uses the same two seed pairs as Code2FromSeed in the opposite order, so its two words
        /// are those of code2 swapped.
        /// </summary>
        private static uint Code4FromSeed(uint seed1, uint seed2, uint seed3, uint seed4) {
            uint code4 = ConvertUtil.MakeLong(
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed2))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed3)))
                    ),
                    ConvertUtil.MakeWord(
                        ConvertUtil.LoByte(ConvertUtil.LoWord(Convert.ToUInt32(seed4))),
                        ConvertUtil.HiByte(ConvertUtil.LoWord(Convert.ToUInt32(seed1)))
                    )
                );
            return code4;
        }
        #endregion

        #region Data converter
        /// <summary>
        /// Flow rate travels in tenths: 1.5 becomes 15. Convert.ToUInt16 rounds to the nearest
        /// integer, with midpoints going to the even neighbour. It throws OverflowException when
        /// the rounded value is outside 0..65535, so the external range is 0..6553.5, and the
        /// public setters wrap that as BadInputValue.
        /// </summary>
        private static ushort ToInternalFlowRate(double externalFlowRate) {
            return Convert.ToUInt16(externalFlowRate * 10);
        }

        /// <summary>
        /// Inverse of ToInternalFlowRate: raw 15 reads as 1.5.
        /// </summary>
        private static double ToExternalFlowRate(double internalFlowRate) {
            return internalFlowRate / 10;
        }

        /// <summary>
        /// Ramps scale the other way, since one raw count is ten external units: 250 becomes 25,
        /// and 254 also rounds to 25, so the last digit is lost on a round trip.
        /// </summary>
        private static ushort ToInternalFlowRateRamp(double externalFlowRateRamp) {
            return Convert.ToUInt16(externalFlowRateRamp / 10);
        }

        /// <summary>
        /// ushort times int yields int, so raw 65535 gives 655350 without overflow before the
        /// widening to double.
        /// </summary>
        private static double ToExternalFlowRateRamp(ushort internalFlowRateRamp) {
            return internalFlowRateRamp * 10;
        }

        /// <summary>
        /// Scaling coefficients use tenths: 10.5 becomes 105.
        /// </summary>
        private static ushort ToInternalSensorScalingCoefficient(double externalSensorScalingCoefficient) {
            return Convert.ToUInt16(externalSensorScalingCoefficient * 10);
        }

        /// <summary>
        /// Inverse of the coefficient conversion: raw 105 reads as 10.5.
        /// </summary>
        private static double ToExternalSensorScalingCoefficient(double internalSensorScalingCoefficient) {
            return internalSensorScalingCoefficient / 10;
        }

        /// <summary>
        /// Pressure uses the per-device _pressureFactor, set by Initialize or by the PressureFactor
        /// setter. With factor 100, 12.34 becomes 1234; with factor 10, 400 becomes 4000. The
        /// 16-bit range caps the external value at 655.35 with factor 100.
        /// </summary>
        private ushort ToInternalPressure(double externalPressure) {
            return Convert.ToUInt16(externalPressure * _pressureFactor);
        }

        /// <summary>
        /// Divides by the factor that is current at call time. If the factor changes between a read
        /// and a write, the same raw value maps to a different pressure.
        /// </summary>
        private double ToExternalPressure(double internalPressure) {
            return internalPressure / _pressureFactor;
        }

        /// <summary>
        /// The SD threshold is a single byte. With factor 10 only 0..25.5 fits: 26 scales to 260,
        /// and Convert.ToByte throws OverflowException.
        /// </summary>
        private byte ToInternalPressureSDThreshold(double externalPressureSDThreshold) {
            return Convert.ToByte(externalPressureSDThreshold * _pressureFactor);
        }

        /// <summary>
        /// Inverse of the threshold conversion: raw 125 with factor 10 reads as 12.5.
        /// </summary>
        private double ToExternalPressureSDThreshold(double internalPressureSDThreshold) {
            return internalPressureSDThreshold / _pressureFactor;
        }

        /// <summary>
        /// Zero offsets are signed, so negative pressures survive. With factor 100, -1.5 becomes
        /// -150, and the limit is -327.68..327.67.
        /// </summary>
        private short ToInternalPressureOffset(double externalPressureOffset) {
            return Convert.ToInt16(externalPressureOffset * _pressureFactor);
        }

        /// <summary>
        /// Inverse of the offset conversion with the current pressure factor.
        /// </summary>
        private double ToExternalPressureOffset(double internalPressureOffset) {
            return internalPressureOffset / _pressureFactor;
        }

        /// <summary>
        /// Uses the factor picked by Initialize from bit 0 of the sensor configuration. With 0.1,
        /// an external 250 becomes raw 25; with 1.0 the value passes through, rounded.
        /// </summary>
        private short ToInternalPressureElectronicOffset(double externalPressureElectronicOffset) {
            return Convert.ToInt16(externalPressureElectronicOffset * _pressureSensorElectronicOffsetFactor);
        }

        /// <summary>
        /// Dividing by 0.1 multiplies by ten: raw 25 reads back as 250.
        /// </summary>
        private double ToExternalPressureElectronicOffset(double internalPressureElectronicOffset) {
            return internalPressureElectronicOffset / _pressureSensorElectronicOffsetFactor;
        }

        /// <summary>
        /// Force sensor electronic offsets use a fixed ten-to-one scale: 1234 becomes 123 and reads
        /// back as 1230.
        /// </summary>
        private static short ToInternalForceSensorElectronicOffset(double externalForceSensorElectronicOffset) {
            return Convert.ToInt16(externalForceSensorElectronicOffset / 10);
        }

        /// <summary>
        /// Inverse of the force sensor offset conversion.
        /// </summary>
        private static double ToExternalForceSensorElectronicOffset(double internalForceSensorElectronicOffset) {
            return internalForceSensorElectronicOffset * 10;
        }

        /// <summary>
        /// Solvent proportions use hundredths: 45.5 becomes 4550.
        /// </summary>
        private static ushort ToInternalSolventProportion(double externalSolventProportion) {
            return Convert.ToUInt16(externalSolventProportion * 100);
        }

        /// <summary>
        /// Divides by 100.0 rather than 100 because the argument is a ushort, and integer division
        /// would drop the fraction: 4550 gives 45.5, not 45.
        /// </summary>
        private static double ToExternalSolventProportion(ushort internalSolventProportion) {
            return internalSolventProportion / 100.0;
        }

        /// <summary>
        /// PCA uses hundredths, like the proportions.
        /// </summary>
        private static ushort ToInternalPCA(double externalPCA) {
            return Convert.ToUInt16(externalPCA * 100);
        }

        /// <summary>
        /// 100.0 keeps the fraction of the ushort argument.
        /// </summary>
        private static double ToExternalPCA(ushort internalPCA) {
            return internalPCA / 100.0;
        }

        /// <summary>
        /// CCF uses hundredths: 1.25 becomes 125.
        /// </summary>
        private static ushort ToInternalCCF(double externalCCF) {
            return Convert.ToUInt16(externalCCF * 100);
        }

        /// <summary>
        /// 100.0 keeps the fraction of the ushort argument.
        /// </summary>
        private static double ToExternalCCF(ushort internalCCF) {
            return internalCCF / 100.0;
        }

        /// <summary>
        /// Angles use hundredths of the external unit: raw 12345 reads as 123.45.
        /// </summary>
        private static double ToExternalAngle(ushort internalAngle) {
            return internalAngle / 100.0;
        }

        /// <summary>
        /// The ushort limits external angles to 0..655.35; anything outside throws
        /// OverflowException.
        /// </summary>
        private static ushort ToInternalAngle(double externalAngle) {
            return Convert.ToUInt16(externalAngle * 100);
        }

        /// <summary>
        /// Transfer volume uses hundredths: 0.25 becomes 25.
        /// </summary>
        private static ushort ToInternalTransferVolume(double externalTransferVolume) {
            return Convert.ToUInt16(externalTransferVolume * 100);
        }

        /// <summary>
        /// The argument is already double here, so plain 100 does not truncate.
        /// </summary>
        private static double ToExternalTransferVolume(double internalTransferVolume) {
            return internalTransferVolume / 100;
        }

        /// <summary>
        /// Dead volume uses hundredths, like transfer volume.
        /// </summary>
        private static ushort ToInternalDeadVolume(double externalDeadVolume) {
            return Convert.ToUInt16(externalDeadVolume * 100);
        }

        /// <summary>
        /// Inverse of the dead volume conversion.
        /// </summary>
        private static double ToExternalDeadVolume(double internalDeadVolume) {
            return internalDeadVolume / 100;
        }

        /// <summary>
        /// One byte of tenths, so only 0..25.5 fits: 25.5 becomes 255.
        /// </summary>
        private static byte ToInternalValveTimeOff(double externalValveTimeOff) {
            return Convert.ToByte(externalValveTimeOff * 10);
        }

        /// <summary>
        /// Raw 255 reads as 25.5.
        /// </summary>
        private static double ToExternalValveTimeOff(double internalValveTimeOff) {
            return internalValveTimeOff / 10;
        }

        /// <summary>
        /// A signed byte of tenths limits the offset to -12.8..12.7: -3.5 becomes -35.
        /// </summary>
        private static sbyte ToInternalMixOffset(double externalMixOffset) {
            return Convert.ToSByte(externalMixOffset * 10);
        }

        /// <summary>
        /// Raw -35 reads as -3.5.
        /// </summary>
        private static double ToExternalMixOffset(double internalMixOffset) {
            return internalMixOffset / 10;
        }

        /// <summary>
        /// A signed 16-bit value of hundredths gives -327.68..327.67.
        /// </summary>
        private static short ToInternalCCFDecompressionOffsetAngle(double externalCCFDecompressionOffsetAngle) {
            return Convert.ToInt16(externalCCFDecompressionOffsetAngle * 100);
        }

        /// <summary>
        /// Inverse of the decompression angle conversion.
        /// </summary>
        private static double ToExternalCCFDecompressionOffsetAngle(double internalCCFDecompressionOffsetAngle) {
            return internalCCFDecompressionOffsetAngle / 100;
        }

        /// <summary>
        /// One byte of tenths, 0..25.5.
        /// </summary>
        private static byte ToInternalCCFDecompressionOffsetTime(double externalCCFDecompressionOffsetTime) {
            return Convert.ToByte(externalCCFDecompressionOffsetTime * 10);
        }

        /// <summary>
        /// Inverse of the decompression time conversion.
        /// </summary>
        private static double ToExternalCCFDecompressionOffsetTime(double internalCCFDecompressionOffsetTime) {
            return internalCCFDecompressionOffsetTime / 10;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Seeds are drawn at construction, so an Unlock call made before GetUnlockSeeds is checked
        /// against random seeds the caller has never seen.
        /// </summary>
        public LowLevelCommWrapper() {
            GenerateRandomSeed();
        }

        /// <summary>
        /// Identifies the attached controller and fills the state that the rest of the class reads.
        /// Only the Attached setter calls it, after the link is open and _attached is true.
        /// _firmwareInfo is stored first, and every later version check reads this cached copy
        /// instead of asking the device again.
        /// </summary>
        private void Initialize() {
            _firmwareInfo = FirmwareInfo;
            ushort controllerType;
            ushort controllerVariant;
            // Firmware with version code 237 or later reports controller type and variant through
            // HardwareInfo. Older firmware only gives small codes in FirmwareInfo, and the else
            // branch maps them onto the same numbering.
            if (_firmwareInfo.FirmwareVersion.Code >= 237) {
                HardwareInfo hardwareInfo = HardwareInfo;
                controllerType = hardwareInfo.ControllerType.Code;
                controllerVariant = hardwareInfo.ControllerVariant.Code;
            } else {
                byte firmwareControllerType = _firmwareInfo.ControllerType.Code;
                // Old-firmware controller codes 0, 1 and 2 map to types 14, 41 and 48; any other
                // code throws NotSupported.
                switch (firmwareControllerType) {
                    case 0:
                        controllerType = 14;
                        break;
                    case 1:
                        controllerType = 41;
                        break;
                    case 2:
                        controllerType = 48;
                        break;
                    default:
                        throw new CommWrapperException(CommWrapperError.NotSupported);
                }
                byte firmwareControllerVariant = _firmwareInfo.ControllerVariant.Code;
                // Variant code 2 maps to 3, and every other code, 0 and 1 included, maps to 2.
                if (firmwareControllerVariant == 2) {
                    controllerVariant = 3;
                } else {
                    controllerVariant = 2;
                }
            }
            // Types 48 and 54 set _isNpg, and 54 also sets _isXrs, so _isXrs implies _isNpg. Both
            // flags are set before the branch below because PressureFactor resolves its offset
            // through ToSystemParameterOffset, which throws for controllers without _isNpg.
            _isNpg = (controllerType == 48) || (controllerType == 54);
            _isXrs = (controllerType == 54);
            // These controllers report their own I/O counts, pressure factor and sensor
            // configuration, so each value costs one exchange. _maxSupportedPressure keeps its
            // default here because MaxSupportedPressure asks the device on this family.
            if (_isNpg) {
                int digInCount;
                int digOutCount;
                InternalGetDigInOutCount(out digInCount, out digOutCount);
                _digInCount = digInCount;
                _digOutCount = digOutCount;
                _pressureFactor = PressureFactor;
                // Bit 0 of the sensor configuration selects 0.1 as the electronic offset factor; a
                // clear bit selects 1.0.
                _pressureSensorElectronicOffsetFactor =
                    (Convert.ToBoolean(SensorConfiguration.Code & 1))
                        ? 0.1
                        : 1.0;
            } else {
                // Other families use fixed values. Type 14, and type 41 with variant 1 or 2, get 2
                // inputs, 4 outputs, factor 100 and limit 400. Type 41 variant 3 gets 6 outputs,
                // factor 10 and limit 1000. Any other combination throws NotSupported.
                switch (controllerType) {
                    case 14:
                        _digInCount = 2;
                        _digOutCount = 4;
                        _pressureFactor = 100.0;
                        _maxSupportedPressure = 400.0;
                        break;
                    case 41:
                        switch (controllerVariant) {
                            case 1:
                            case 2:
                                _digInCount = 2;
                                _digOutCount = 4;
                                _pressureFactor = 100.0;
                                _maxSupportedPressure = 400.0;
                                break;
                            case 3:
                                _digInCount = 2;
                                _digOutCount = 6;
                                _pressureFactor = 10.0;
                                _maxSupportedPressure = 1000.0;
                                break;
                            default:
                                throw new CommWrapperException(CommWrapperError.NotSupported);
                        }
                        break;
                    default:
                        throw new CommWrapperException(CommWrapperError.NotSupported);
                }
            }
        }
        #endregion

        #region Communication
        /// <summary>
        /// Default path for commands built with Append calls; uses the ordinary command timeout.
        /// </summary>
        private void ProcessSession(Session session) {
            ProcessSession(session, CommSettings.OrdinaryCommandTimeout);
        }

        /// <summary>
        /// Request.Complete runs once, after all parameters are appended and before the buffer goes
        /// out, so nothing may be appended after this call. SendRequest skips it by calling
        /// ProcessRawSession directly.
        /// </summary>
        private void ProcessSession(Session session, int timeout) {
            session.Request.Complete();
            ProcessRawSession(session, timeout);
        }

        private void ProcessRawSession(Session session) {
            ProcessRawSession(session, CommSettings.OrdinaryCommandTimeout);
        }

        /// <summary>
        /// Sends the request, stores the reply in the session and validates it. The five transport
        /// exception types caught here are rethrown as CommunicationFailed, with the original as
        /// the inner exception.
        /// </summary>
        private void ProcessRawSession(Session session, int timeout) {
            // Checked before any device call. This is why the Attached setter sets _attached
            // before Initialize runs.
            if (!_attached) {
                throw new CommWrapperException(CommWrapperError.NotAttached);
            }
            try {
                session.Response.Buffer = _commDevice.SendAndReceive(session.Request.Buffer, timeout);
            } catch (Hid.Win32.Win32Exception ex) {
                throw new CommWrapperException(CommWrapperError.CommunicationFailed, ex);
            } catch (TimeoutException ex) {
                throw new CommWrapperException(CommWrapperError.CommunicationFailed, ex);
            } catch (IOException ex) {
                throw new CommWrapperException(CommWrapperError.CommunicationFailed, ex);
            } catch (NullReferenceException ex) {
                throw new CommWrapperException(CommWrapperError.CommunicationFailed, ex);
            } catch (AbandonedMutexException ex) {
                throw new CommWrapperException(CommWrapperError.CommunicationFailed, ex);
            }
            // A null reply counts as a transport failure.
            if (session.Response.Buffer == null) {
                throw new CommWrapperException(CommWrapperError.CommunicationFailed);
            }
            // The byte at index 2 of the reply must equal the one at index 2 of the request; a
            // mismatch raises IncorrectResponse before the state code is looked at.
            if (session.Response.Buffer[2] != session.Request.Buffer[2]){
                throw new CommWrapperException(CommWrapperError.IncorrectResponse);
            }
            // Byte 4 of the reply is a state code. 0 continues; 1, 2 and 3 raise StateCodeBad,
            // StateCodeTimeout and StateCodeError; any other value raises UnknownStateCode. The
            // check byte is verified only after state 0.
            switch (session.Response.Buffer[4]) {
                case 0:
                    // Only serial replies are checked. The last byte must equal the XOR of every
                    // byte from index 1 up to the one before it, with index 0 left out. For AA 10
                    // 20 30 00 01 01, the XOR of 10 20 30 00 01 is 01, which matches the last
                    // byte.
                    if (_commType.Code == CommTypeCode.Serial) {
                        int responseLength = session.Response.Buffer.Length;
                        byte byteCrc = 0;
                        for (byte index = 1; index < responseLength - 1; index++) {
                            byteCrc ^= session.Response.Buffer[index];
                        }
                        if (byteCrc != session.Response.Buffer[responseLength - 1]) {
                            throw new CommWrapperException(CommWrapperError.CrcError);
                        }
                    }
                    break;
                case 1:
                    throw new CommWrapperException(CommWrapperError.StateCodeBad);
                case 2:
                    throw new CommWrapperException(CommWrapperError.StateCodeTimeout);
                case 3:
                    throw new CommWrapperException(CommWrapperError.StateCodeError);
                default:
                    throw new CommWrapperException(CommWrapperError.UnknownStateCode);
            } 
        }
        #endregion
        
        #region Host parameters
        /// <summary>
        /// Reads the cached firmware version, so it needs a prior Attach. Version below 220 gives
        /// 0, meaning no host parameters; below 360 gives the standard count; otherwise the
        /// extended count.
        /// </summary>
        public int HostParameterCount {
            get {
                if (_firmwareInfo.FirmwareVersion.Code < 220) {
                    return 0;
                }
                if (_firmwareInfo.FirmwareVersion.Code < 360) {
                    return DefaultValues.HostParameterCount;
                }
                return DefaultValues.ExtendedHostParameterCount; // extended host parameters
            }
        }
        
        /// <summary>
        /// Host parameters are consecutive 16-bit words starting at the HostParameterBlock offset,
        /// 236 on both families: index 3 reads offset 236 + 6 = 242. Valid indexes run from 0 to
        /// HostParameterCount - 1, and firmware without host parameters raises NotSupported first.
        /// </summary>
        public ushort GetHostParameter(int index) {
            if (HostParameterCount == 0) {
                throw new CommWrapperException(CommWrapperError.NotSupported);
            } else if (index < 0 || index > HostParameterCount - 1) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, Resources.ErrorHostParameterIndexOutOfRange);
            }
            return GetSystemUInt16Param((ushort) (ToSystemParameterOffset(SystemParameter.HostParameterBlock) + index * 2));
        }
        
        /// <summary>
        /// Same addressing and range checks as GetHostParameter. The write goes through
        /// SetSystemUInt16Param, so it also needs the lock open.
        /// </summary>
        public void SetHostParameter(int index, ushort param) {
            if (HostParameterCount == 0) {
                throw new CommWrapperException(CommWrapperError.NotSupported);
            } else if (index < 0 || index > HostParameterCount - 1) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, Resources.ErrorHostParameterIndexOutOfRange);
            }
            SetSystemUInt16Param((ushort) (ToSystemParameterOffset(SystemParameter.HostParameterBlock) + index * 2), param);
        }
        #endregion

        #region System parameters
        /// <summary>
        /// Reads a 16-bit system variable named by a one-byte id; the value is the first word of
        /// the reply. Reads ignore the lock.
        /// </summary>
        private ushort GetSystemVariable(SystemVariable variable) {
            Session session = new Session(FirmwareCommand.GetSystemVariable);
            session.Request.AppendByteParam((byte) variable);
            ProcessSession(session);
            return session.Response.GetUInt16Param(0);
        }

        /// <summary>
        /// Needs the lock open. The request is the variable id byte followed by the 16-bit value.
        /// </summary>
        private void SetSystemVariable(SystemVariable variable, ushort value) {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.SetSystemVariable);
            session.Request.AppendByteParam((byte) variable);
            session.Request.AppendUInt16Param(value);
            ProcessSession(session);
        }

        /// <summary>
        /// Turns a named parameter into its byte offset in the controller's parameter area for the
        /// current family. Parameters kept only on _isNpg controllers throw UnknownSystemParameter
        /// elsewhere. MaxSupportedPressure instead depends on firmware 300 or later, and
        /// ValveFailCount and PositionErrorCount need both _isNpg and firmware 360. Unlisted values
        /// also throw. The result depends on state set by Initialize, so it is meaningful only
        /// after Attach.
        /// </summary>
        private ushort ToSystemParameterOffset(SystemParameter systemParameter) {
            switch (systemParameter) {
                case SystemParameter.HomingFlowrate:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else { 
                        return 92;
                    }
                case SystemParameter.MaxFlowrateSlope:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 494;
                    }
                case SystemParameter.MinFlowrateSlope:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 492;
                    }
                case SystemParameter.FlowrateSlopeFlowUp:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 496;
                    }
                case SystemParameter.FlowrateSlopeFlowDown:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 498;
                    }
                case SystemParameter.SDevPeriod:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 222;
                    }
                case SystemParameter.StablePressureSDev0:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 208;
                    }
                case SystemParameter.StablePressureSDevHp:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 209;
                    }
                case SystemParameter.PressureFactor:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 112;
                    }
                case SystemParameter.MaxSupportedPressure:
                    if (_firmwareInfo.FirmwareVersion.Code < 300) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 114;
                    }
                // Aux pressure sensor entries exist on both families at different offsets: 146,
                // 148 and 198 versus 126, 128 and 130.
                case SystemParameter.AuxPressureSensorScaling:
                    if (!_isNpg) {
                        return 146;
                    } else {
                        return 126;
                    }
                case SystemParameter.AuxPressureSensorZeroOffset:
                    if (!_isNpg) {
                        return 148;
                    } else {
                        return 128;
                    }
                case SystemParameter.AuxPressureSensorZeroElectronicOffset:
                    if (!_isNpg) {
                        return 198;
                    } else {
                        return 130;
                    }
                case SystemParameter.BufferPistonSensorScaling:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 132;
                    }
                case SystemParameter.BufferPistonSensorZeroOffset:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 136;
                    }
                case SystemParameter.BufferPistonSensorZeroElectronicOffset:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 140;
                    }
                case SystemParameter.WorkPistonSensorScaling:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 134;
                    }
                case SystemParameter.WorkPistonSensorZeroOffset:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 138;
                    }
                case SystemParameter.WorkPistonSensorZeroElectronicOffset:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 142;
                    }
                // SensorConfig sits at 200 on non-NPG controllers, which is where Config sits on
                // _isNpg controllers; the same number names different parameters on the two
                // families.
                case SystemParameter.SensorConfig:
                    if (!_isNpg) {
                        return 200;
                    } else {
                        return 124;
                    }
                // From PumpType through StrokeCount, and for MaxMotorCurrent, MaxPositionError and
                // HostParameterBlock, both branches return the same offset.
                case SystemParameter.PumpType:
                    if (!_isNpg) {
                        return 202;
                    } else {
                        return 202;
                    }
                case SystemParameter.PowerUpCount:
                    if (!_isNpg) {
                        return 874;
                    } else {
                        return 874;
                    }
                case SystemParameter.PowerDownCount:
                    if (!_isNpg) {
                        return 876;
                    } else {
                        return 876;
                    }
                case SystemParameter.PumpingTime:
                    if (!_isNpg) {
                        return 862;
                    } else {
                        return 862;
                    }
                case SystemParameter.TotalUptime:
                    if (!_isNpg) {
                        return 866;
                    } else {
                        return 866;
                    }
                case SystemParameter.StrokeCount:
                    if (!_isNpg) {
                        return 870;
                    } else {
                        return 870;
                    }
                case SystemParameter.PurgePumpOnTime:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 218;
                    }
                case SystemParameter.PurgePumpOffTime:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 220;
                    }
                // Valve timing offsets move between families. Non-NPG controllers keep the delays
                // at 164 and 165 and hit duty, hold duty and hit time at 190..192; _isNpg
                // controllers keep them at 190..194. So 190 and 191 mean different parameters
                // depending on the family.
                case SystemParameter.ValveOpenDelay:
                    if (!_isNpg) {
                        return 164;
                    } else {
                        return 190;
                    }
                case SystemParameter.ValveCloseDelay:
                    if (!_isNpg) {
                        return 165;
                    } else {
                        return 191;
                    }
                case SystemParameter.ValveHitDuty:
                    if (!_isNpg) {
                        return 190;
                    } else {
                        return 192;
                    }
                case SystemParameter.ValveHoldDuty:
                    if (!_isNpg) {
                        return 191;
                    } else {
                        return 193;
                    }
                case SystemParameter.ValveHitTime:
                    if (!_isNpg) {
                        return 192;
                    } else {
                        return 194;
                    }
                case SystemParameter.ValveTimeOff:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 195;
                    }
                case SystemParameter.ValveCurrentThreshold:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 196;
                    }
                case SystemParameter.MixOffset:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 227;
                    }
                case SystemParameter.CcfDecompOffsetAngle:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 224;
                    }
                case SystemParameter.CcfDecompOffsetTime:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 226;
                    }
                case SystemParameter.DeadVolume:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 102;
                    }
                // On non-NPG controllers HomePosition uses 126, the offset _isNpg controllers use
                // for AuxPressureSensorScaling.
                case SystemParameter.HomePosition:
                    if (!_isNpg) {
                        return 126;
                    } else {
                        return 98;
                    }
                case SystemParameter.CamIndexWidth:
                    if (!_isNpg) {
                        return 216;
                    } else {
                        return 94;
                    }
                case SystemParameter.IndexPosition:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 96;
                    }
                case SystemParameter.MaxMotorCurrent:
                    if (!_isNpg) {
                        return 878;
                    } else {
                        return 878;
                    }
                case SystemParameter.MaxPositionError:
                    if (!_isNpg) {
                        return 50;
                    } else {
                        return 50;
                    }
                case SystemParameter.HostParameterBlock:
                    if (!_isNpg) {
                        return 236;
                    } else {
                        return 236;
                    }
                case SystemParameter.Config:
                    if (!_isNpg) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 200;
                    }
                // Both conditions must hold: the _isNpg family and firmware 360 or later.
                case SystemParameter.ValveFailCount:
                    if (!_isNpg || _firmwareInfo.FirmwareVersion.Code < 360) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 212;
                    }
                case SystemParameter.PositionErrorCount:
                    if (!_isNpg || _firmwareInfo.FirmwareVersion.Code < 360) {
                        throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
                    } else {
                        return 213;
                    }
                default:
                    throw new CommWrapperException(CommWrapperError.UnknownSystemParameter);
            }
        }

        /// <summary>
        /// Raw block read. The request carries size, then offset, each as 16 bits, and every
        /// parameter byte of the reply is returned. Reads ignore the lock.
        /// </summary>
        public byte[] GetSystemParams(ushort offset, ushort size) {
            Session session = new Session(FirmwareCommand.GetSystemParameter);
            session.Request.AppendUInt16Param(size);
            session.Request.AppendUInt16Param(offset);
            ProcessSession(session);
            return session.Response.GetParams();
        }

        /// <summary>
        /// Raw block write, refused while locked. It uses the same size-then-offset header,
        /// followed by the data bytes. Data longer than 65535 bytes makes Convert.ToUInt16 throw
        /// OverflowException before anything is sent.
        /// </summary>
        public void SetSystemParams(ushort offset, byte[] data) {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.SetSystemParameter);
            session.Request.AppendUInt16Param(Convert.ToUInt16(data.Length));
            session.Request.AppendUInt16Param(offset);
            session.Request.AppendParams(data);
            ProcessSession(session);
        }

        /// <summary>
        /// The typed readers send a fixed size (1, 2 or 4 bytes) with the offset and decode the
        /// first value of the reply.
        /// </summary>
        public byte GetSystemByteParam(ushort offset) {
            Session session = new Session(FirmwareCommand.GetSystemParameter);
            session.Request.AppendUInt16Param(1);
            session.Request.AppendUInt16Param(offset);
            ProcessSession(session);
            return session.Response.GetByteParam(0);
        }

        /// <summary>
        /// Refused while locked; writes exactly one byte at the offset.
        /// </summary>
        public void SetSystemByteParam(ushort offset, byte param) {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.SetSystemParameter);
            session.Request.AppendUInt16Param(1);
            session.Request.AppendUInt16Param(offset);
            session.Request.AppendByteParam(param);
            ProcessSession(session);
        }

        /// <summary>
        /// The signed variants reinterpret the same bits through a cast, which wraps in the default
        /// unchecked context: a stored 0xFF reads as -1, and -1 is written as 0xFF.
        /// </summary>
        public sbyte GetSystemSByteParam(ushort offset) {
            return (sbyte) GetSystemByteParam(offset);
        }

        public void SetSystemSByteParam(ushort offset, sbyte param) {
            SetSystemByteParam(offset, (byte) param);
        }

        /// <summary>
        /// Two-byte read at the offset; the device's byte order is handled by GetUInt16Param.
        /// </summary>
        public ushort GetSystemUInt16Param(ushort offset) {
            Session session = new Session(FirmwareCommand.GetSystemParameter);
            session.Request.AppendUInt16Param(2);
            session.Request.AppendUInt16Param(offset);
            ProcessSession(session);
            return session.Response.GetUInt16Param(0);
        }

        /// <summary>
        /// Refused while locked; size 2, then offset, then the value.
        /// </summary>
        public void SetSystemUInt16Param(ushort offset, ushort param) {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.SetSystemParameter);
            session.Request.AppendUInt16Param(2);
            session.Request.AppendUInt16Param(offset);
            session.Request.AppendUInt16Param(param);
            ProcessSession(session);
        }

        /// <summary>
        /// Cast wraps: 0xFFFF reads as -1.
        /// </summary>
        public short GetSystemInt16Param(ushort offset) {
            return (short) GetSystemUInt16Param(offset);
        }

        public void SetSystemInt16Param(ushort offset, short param) {
            SetSystemUInt16Param(offset, (ushort) param);
        }

        /// <summary>
        /// Four-byte read at the offset.
        /// </summary>
        public uint GetSystemUInt32Param(ushort offset) {
            Session session = new Session(FirmwareCommand.GetSystemParameter);
            session.Request.AppendUInt16Param(4);
            session.Request.AppendUInt16Param(offset);
            ProcessSession(session);
            return session.Response.GetUInt32Param(0);
        }

        /// <summary>
        /// Refused while locked; size 4, then offset, then the value.
        /// </summary>
        public void SetSystemUInt32Param(ushort offset, uint param) {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.SetSystemParameter);
            session.Request.AppendUInt16Param(4);
            session.Request.AppendUInt16Param(offset);
            session.Request.AppendUInt32Param(param);
            ProcessSession(session);
        }

        /// <summary>
        /// Cast wraps: 0xFFFFFFFF reads as -1.
        /// </summary>
        public int GetSystemInt32Param(ushort offset) {
            return (int) GetSystemUInt32Param(offset);
        }

        public void SetSystemInt32Param(ushort offset, int param) {
            SetSystemUInt32Param(offset, (uint) param);
        }
        #endregion

        #region CanOpen parameters
        /// <summary>
        /// CanOpen variables exist only where IsXrs is true; IsXrs itself throws NotAttached when
        /// detached. The request is index (16 bits), sub-index (8 bits) and offset (16 bits), and
        /// all reply parameter bytes are returned.
        /// </summary>
        private byte[] GetCanOpenVariable(ushort index, byte subIndex, ushort offset) {
            if (!IsXrs) {
                throw new CommWrapperException(CommWrapperError.ActionNotAllowed);
            }            
            Session session = new Session(FirmwareCommand.GetCanOpenVariable);
            session.Request.AppendUInt16Param(index);
            session.Request.AppendByteParam(subIndex);
            session.Request.AppendUInt16Param(offset);
            ProcessSession(session);
            return session.Response.GetParams();
        }

        /// <summary>
        /// The family is checked first, then the lock. The data length goes as one byte between
        /// sub-index and offset, so data longer than 255 bytes makes Convert.ToByte throw
        /// OverflowException.
        /// </summary>
        private void SetCanOpenVariable(ushort index, byte subIndex, ushort offset, byte[] data) {
            if (!IsXrs) {
                throw new CommWrapperException(CommWrapperError.ActionNotAllowed);
            }
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.SetCanOpenVariable);
            session.Request.AppendUInt16Param(index);
            session.Request.AppendByteParam(subIndex);
            session.Request.AppendByteParam(Convert.ToByte(data.Length));
            session.Request.AppendUInt16Param(offset);
            session.Request.AppendParams(data);
            ProcessSession(session);
        }

        /// <summary>
        /// The first two reply bytes are a length and a token; the rest is decoded as UTF-16
        /// little-endian, the layout SetCanOpenStringVariable writes.
        /// </summary>
        private string GetCanOpenStringVariable(ushort index, byte subIndex, ushort offset) {
            byte[] result = GetCanOpenVariable(index, subIndex, offset);
            return new string(Encoding.Unicode.GetChars(result, 2, result.Length - 2));
        }

        /// <summary>
        /// Builds the descriptor layout that GetCanOpenStringVariable strips: a total length byte,
        /// a token byte, then two bytes per UTF-16 unit. For "AB" that is 6, the token, then 41 00
        /// 42 00. Strings longer than 126 units overflow the length byte in Convert.ToByte.
        /// </summary>
        private void SetCanOpenStringVariable(ushort index, byte subIndex, ushort offset, string data) {
            List<byte> byteData = new List<byte>();
            byteData.Add(Convert.ToByte(2 * data.Length + 2));
            byteData.Add(Convert.ToByte(DefaultValues.UsbStringToken));
            byteData.AddRange(Encoding.Unicode.GetBytes(data));
            SetCanOpenVariable(index, subIndex, offset, byteData.ToArray());
        }
        #endregion

        #region Valve parameters
        /// <summary>
        /// Duty values are stored as one raw byte. The double is rounded by Convert.ToByte, so 12.5
        /// stores 12 and 13.5 stores 14, and values outside 0..255 raise BadInputValue. The offset
        /// differs by family, 190 or 192.
        /// </summary>
        public double ValveHitPhaseDuty {
            get {
                return Convert.ToDouble(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveHitDuty)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveHitDuty), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same byte handling as the hit duty, at offset 191 or 193 depending on family.
        /// </summary>
        public double ValveHoldPhaseDuty {
            get {
                return Convert.ToDouble(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveHoldDuty)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveHoldDuty), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Uses fixed offsets instead of ToSystemParameterOffset: 194 read as a signed byte on
        /// _isNpg controllers, and 192 read as a signed 16-bit value on others. These are the same
        /// offsets ToSystemParameterOffset gives for ValveHitTime. A stored -1 is reported as
        /// PositiveInfinity.
        /// </summary>
        public double ValveHitPhaseDuration {
            get {
                if (_isNpg) {
                    sbyte shortDuration = GetSystemSByteParam(194);
                    if (shortDuration != -1) {
                        return Convert.ToDouble(shortDuration);
                    } else {
                        return Double.PositiveInfinity;
                    }
                }
                short duration = GetSystemInt16Param(192);
                if (duration != -1) {
                    return Convert.ToDouble(duration);
                } else {
                    return Double.PositiveInfinity;
                }
            }
            set {
                try {
                    if (_isNpg) {
                        // IsInfinity is true for both infinities, so either one stores -1. Finite
                        // values are rounded, and _isNpg controllers accept only -128..127, while
                        // others accept the 16-bit signed range.
                        sbyte shortDuration = (Double.IsInfinity(value)) ? (sbyte) -1 : Convert.ToSByte(value);
                        SetSystemSByteParam(194, shortDuration);
                    } else {
                        short duration = (Double.IsInfinity(value)) ? (short) -1 : Convert.ToInt16(value);
                        SetSystemInt16Param(192, duration);
                    }
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Raw byte, rounded on write. The offset is 164 or 190 depending on family.
        /// </summary>
        public double ValveOpeningDelay {
            get {
                return Convert.ToDouble(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveOpenDelay)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveOpenDelay), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Raw byte, rounded on write. The offset is 165 or 191 depending on family.
        /// </summary>
        public double ValveClosingDelay {
            get {
                return Convert.ToDouble(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveCloseDelay)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveCloseDelay), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Only on _isNpg controllers, stored in tenths in one byte, so 0..25.5.
        /// </summary>
        public double ValveTimeOff {
            get {
                return ToExternalValveTimeOff(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveTimeOff)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveTimeOff), ToInternalValveTimeOff(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Only on _isNpg controllers; a raw byte at offset 196, rounded on write.
        /// </summary>
        public double ValveCurrentThreshold {
            get {
                return Convert.ToDouble(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveCurrentThreshold)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveCurrentThreshold), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }
        #endregion
        
        #region Generic methods
        // IDisposable implemetation
        public void Dispose() {
            // Disposing only detaches, so the same instance can be attached again.
            Detach();
        }

        /// <summary>
        /// Identifier passed to the link device's Attach. It cannot change while attached, so it
        /// always names the open link.
        /// </summary>
        private string _id = "";

        /// <summary>
        /// Changing it while attached raises DeviceAlreadyAttached; detach first.
        /// </summary>
        public string Id {
            get { return _id; }
            set {
                if (_attached) {
                    throw new CommWrapperException(CommWrapperError.DeviceAlreadyAttached, Resources.ErrorSettingIdNotAllowed);
                } else {
                    _id = value;
                }
            }
        }

        /// <summary>
        /// Defaults to USB. ProcessRawSession also reads it to decide whether the serial check byte
        /// is verified.
        /// </summary>
        private CommType _commType = new CommType(CommTypeCode.Usb);

        /// <summary>
        /// Like Id, it can change only while detached, because the device object is created from it
        /// at attach time.
        /// </summary>
        public CommType CommType {
            get { return _commType; }
            set {
                if (_attached) {
                    throw new CommWrapperException(CommWrapperError.DeviceAlreadyAttached, Resources.ErrorSettingCommTypeNotAllowed);
                } else {
                    _commType = value; 
                }
            }
        }

        private bool _attached;

        /// <summary>
        /// Setting true reopens the link. Any existing link is closed first, a new device object is
        /// created for the current CommType and opened with _id, the flag is set, and Initialize
        /// identifies the controller. Setting false closes the link if open.
        /// </summary>
        public bool Attached {
            get { return _attached; }
            set {
                if (value) {
                    if (_attached) {
                        // Closes the previous link before _commDevice is replaced by a new object.
                        Detach();
                    }
                    switch (_commType.Code) {
                        case CommTypeCode.Usb:
                            _commDevice = new UsbDevice();
                            break;
                        case CommTypeCode.Serial:
                            _commDevice = new SerialDevice();
                            break;
                        case CommTypeCode.Tcp:
                            _commDevice = new TcpDevice();
                            break;
                        case CommTypeCode.Simulation:
                            _commDevice = new SimulationDevice();
                            break;
                        default:
                            throw new CommWrapperException(CommWrapperError.UnknownCommType);
                    }
                    _commDevice.Attach(_id);
                    // Set before Initialize, because every session made during identification
                    // checks this flag.
                    _attached = true;
                    Initialize();
                } else {
                    // The finally clears the flag even when the device's Detach throws, so the
                    // wrapper always ends up detached.
                    try {
                        if (_attached) {
                            _commDevice.Detach();
                       }
                    } finally {
                        _attached = false;
                    }
                }
            }
        }

        public void Attach() {
            // Same as setting Attached to true, including closing and reopening an existing link.
            Attached = true;
        }

        public void Detach() {
            // Same as setting Attached to false; calling it while detached does nothing but clear
            // the flag.
            Attached = false;
        }

        /// <summary>
        /// The current link. It is replaced on every attach and used by ProcessRawSession for each
        /// exchange.
        /// </summary>
        private ICommDevice _commDevice;
        
        /// <summary>
        /// Firmware identity cached by Initialize. Version checks throughout read it instead of
        /// asking the device.
        /// </summary>
        private FirmwareInfo _firmwareInfo;

        /// <summary>
        /// Set by Initialize for controller types 48 and 54. It selects offsets, request layouts
        /// and which members are allowed.
        /// </summary>
        private bool _isNpg;

        /// <summary>
        /// True only for type 54; it gates the CanOpen string members.
        /// </summary>
        private bool _isXrs;

        /// <summary>
        /// Raw pressure units per external unit. It keeps the default until Initialize sets it from
        /// the table or, on _isNpg controllers, from the device.
        /// </summary>
        private double _pressureFactor = DefaultValues.PressureFactor;

        /// <summary>
        /// Read by MaxSupportedPressure only for non-NPG controllers; _isNpg controllers are asked
        /// each time.
        /// </summary>
        private double _maxSupportedPressure = DefaultValues.MaxSupportedPressure;

        /// <summary>
        /// Scale for the aux sensor electronic offset: 0.1 or 1.0 on _isNpg controllers, otherwise
        /// the default.
        /// </summary>
        private double _pressureSensorElectronicOffsetFactor = DefaultValues.PressureSensorElectronicOffsetFactor;

        /// <summary>
        /// Input count used to range-check digital input numbers; set by Initialize.
        /// </summary>
        private int _digInCount = DefaultValues.DigInCount;

        /// <summary>
        /// Output count used to range-check digital output numbers; set by Initialize.
        /// </summary>
        private int _digOutCount = DefaultValues.DigOutCount;
        #endregion        

        #region LowLevelCommWrapper API

        /// <summary>
        /// Sends SetUpgradeFirmware with no parameters; neither the lock nor the controller state
        /// is checked.
        /// </summary>
        public void Reset() {
            Session session = new Session(FirmwareCommand.SetUpgradeFirmware);
            ProcessSession(session);
        }

        /// <summary>
        /// The serial number is a 16-bit value on the device and is exchanged as decimal text.
        /// </summary>
        public string SerialNumber {
            get {
                Session session = new Session(FirmwareCommand.GetSerialNumber);
                ProcessSession(session);
                return session.Response.GetUInt16Param(0).ToString();
            }
            set {
                ushort serialNumber;
                try {
                    // Convert.ToUInt16 on a string parses decimal text. Values above 65535 or
                    // below 0 throw OverflowException, which is wrapped as BadInputValue before
                    // any exchange.
                    serialNumber = Convert.ToUInt16(value);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                } catch (InvalidCastException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
                Session session = new Session(FirmwareCommand.SetSerialNumber);
                session.Request.AppendUInt16Param(serialNumber);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// USB string descriptors live in CanOpen variables. These three properties therefore work
        /// only where IsXrs is true, and their setters also need the lock open.
        /// </summary>
        public string UsbSerialNumberDescriptor {
            get {
                return GetCanOpenStringVariable(DefaultValues.SerialNumberStringIndex, DefaultValues.SerialNumberStringSubIndex, 0);
            }
            set {
                SetCanOpenStringVariable(DefaultValues.SerialNumberStringIndex, DefaultValues.SerialNumberStringSubIndex, 0, value);
            }
        }

        /// <summary>
        /// Same CanOpen string layout as the serial number descriptor, at the manufacturer index.
        /// </summary>
        public string UsbManufacturerDescriptor {
            get {
                return GetCanOpenStringVariable(DefaultValues.ManufacturerStringIndex, DefaultValues.ManufacturerStringSubIndex, 0);
            }
            set {
                SetCanOpenStringVariable(DefaultValues.ManufacturerStringIndex, DefaultValues.ManufacturerStringSubIndex, 0, value);
            }
        }

        /// <summary>
        /// Same CanOpen string layout, at the product index.
        /// </summary>
        public string UsbProductDescriptor {
            get {
                return GetCanOpenStringVariable(DefaultValues.ProductStringIndex, DefaultValues.ProductStringSubIndex, 0);
            }
            set {
                SetCanOpenStringVariable(DefaultValues.ProductStringIndex, DefaultValues.ProductStringSubIndex, 0, value);
            }
        }

        /// <summary>
        /// A 32-bit value on the device, exchanged as decimal text; values outside the uint range
        /// raise BadInputValue.
        /// </summary>
        public string BoardNumber {
            get {
                Session session = new Session(FirmwareCommand.GetBoardNumber);
                ProcessSession(session);
                return session.Response.GetUInt32Param(0).ToString();
            }
            set {
                uint boardNumber;
                try {
                    boardNumber = Convert.ToUInt32(value);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                } catch (InvalidCastException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
                Session session = new Session(FirmwareCommand.SetBoardNumber);
                session.Request.AppendUInt32Param(boardNumber);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// The name is exchanged as ASCII bytes with no length prefix. Encoding.ASCII replaces
        /// characters outside ASCII with '?' on write.
        /// </summary>
        public string PumpName {
            get {
                Session session = new Session(FirmwareCommand.GetPumpName);
                ProcessSession(session);
                return Encoding.ASCII.GetString(session.Response.GetParams());
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPumpName);
                    session.Request.AppendParams(Encoding.ASCII.GetBytes(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }


        /// <summary>
        /// Commits the current parameter set. It is refused while locked, and refused with
        /// InvalidControllerState unless the programmed flow rate reads exactly 0.0, which costs
        /// one extra GetFlowRate exchange.
        /// </summary>
        public void SaveSystemParameters() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            if (GetFlowRate(FlowRateType.Programmed) != 0.0) {
                throw new CommWrapperException(CommWrapperError.InvalidControllerState);
            }
            Session session = new Session(FirmwareCommand.SetSaveUserSettings);
            ProcessSession(session);
        }

        /// <summary>
        /// Both the lock and a controller without _isNpg raise ProtectedArea. The fixed token goes
        /// as a 32-bit parameter.
        /// </summary>
        public void ResetSystemParameters() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            if (!IsNpg) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.ResetSystemParameters);
            session.Request.AppendUInt32Param(DefaultValues.ResetSystemParametersToken);
            ProcessSession(session);
        }

        /// <summary>
        /// Three 16-bit words at 0, 2 and 4. It uses no cached state, which is why Initialize can
        /// call it before anything else is set.
        /// </summary>
        public HardwareInfo HardwareInfo {
            get {
                Session session = new Session(FirmwareCommand.GetHardwareVersion);
                ProcessSession(session);
                return new HardwareInfo(
                    session.Response.GetUInt16Param(0),
                    session.Response.GetUInt16Param(2),
                    session.Response.GetUInt16Param(4)
                );
            }
        }

        /// <summary>
        /// The version word is the first word of the reply. Initialize reads it before anything
        /// else, and every later version check uses that cached copy.
        /// </summary>
        public FirmwareInfo FirmwareInfo {
            get {
                Session session = new Session(FirmwareCommand.GetFirmwareVersion);
                ProcessSession(session);
                return new FirmwareInfo(session.Response.GetUInt16Param(0));
            }
        }

        /// <summary>
        /// Needs firmware 221 or later in both directions; the word at offset 202 is cast to
        /// PumpTypeCode.
        /// </summary>
        public PumpType PumpType {
            get {
                if (_firmwareInfo.FirmwareVersion.Code < 221) {
                    throw new CommWrapperException(CommWrapperError.NotSupported);
                }
                // Offset 202 is the same on both families.
                return new PumpType((PumpTypeCode) GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PumpType)));
            }
            set {
                if (_firmwareInfo.FirmwareVersion.Code < 221) {
                    throw new CommWrapperException(CommWrapperError.NotSupported);
                }
                // The write goes through SetSystemUInt16Param, so the setter also needs the lock
                // open.
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PumpType), (ushort) value.Code);
            }
        }

        /// <summary>
        /// The public accessors require an attached device; code inside the class reads _isNpg
        /// directly.
        /// </summary>
        public bool IsNpg {
            get {
                if (!_attached) {
                    throw new CommWrapperException(CommWrapperError.NotAttached);
                }
                return _isNpg;
            }
        }

        /// <summary>
        /// Same rule as IsNpg; CanOpen members use this accessor, so they also fail with
        /// NotAttached when detached.
        /// </summary>
        public bool IsXrs {
            get {
                if (!_attached) {
                    throw new CommWrapperException(CommWrapperError.NotAttached);
                }
                return _isXrs;
            }
        }

        /// <summary>
        /// Request layout: start flow in tenths, then acceleration, hold and deceleration times as
        /// raw 16-bit values, then hold flow in tenths, then the digital input byte. An
        /// out-of-range flow rate throws while the request is being built, so BadInputValue is
        /// raised before anything is sent.
        /// </summary>
        public void SetFlowRate(double startFlowRate, ushort rampAccelerationTime, ushort rampHoldTime, ushort rampDeccelerationTime, double holdFlowRate, byte digInStates) {
            try {
                Session session = new Session(FirmwareCommand.SetFlowRate);
                session.Request.AppendUInt16Param(ToInternalFlowRate(startFlowRate));
                session.Request.AppendUInt16Param(rampAccelerationTime);
                session.Request.AppendUInt16Param(rampHoldTime);
                session.Request.AppendUInt16Param(rampDeccelerationTime);
                session.Request.AppendUInt16Param(ToInternalFlowRate(holdFlowRate));
                session.Request.AppendByteParam(digInStates);
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// The flow type goes as one byte, and the first reply word is converted from tenths: raw
        /// 25 reads as 2.5.
        /// </summary>
        public double GetFlowRate(FlowRateType flowRateType) {
            Session session = new Session(FirmwareCommand.GetFlowRate);
            session.Request.AppendByteParam((byte) flowRateType);
            ProcessSession(session);
            return ToExternalFlowRate(session.Response.GetUInt16Param(0));
        }

        /// <summary>
        /// No parameters; the controller state is not checked here.
        /// </summary>
        public void PausePump() {
            Session session = new Session(FirmwareCommand.SetPausePump);
            ProcessSession(session);
        }

        /// <summary>
        /// No parameters; pairs with PausePump.
        /// </summary>
        public void ResumePump() {
            Session session = new Session(FirmwareCommand.SetResumePump);
            ProcessSession(session);
        }

        /// <summary>
        /// Four separate system variable reads, one exchange each; the values are returned raw,
        /// without unit conversion.
        /// </summary>
        public void GetAccelDecel(out ushort FlowrateSlope_Min, out ushort FlowrateSlope_Max, out ushort FlowrateSlope_MaxFlowUp, out ushort FlowrateSlope_MaxFlowDown) {
            try {
                FlowrateSlope_Min = GetSystemVariable(SystemVariable.FlowrateSlope_Min);
                FlowrateSlope_Max = GetSystemVariable(SystemVariable.FlowrateSlope_Max);
                FlowrateSlope_MaxFlowUp = GetSystemVariable(SystemVariable.FlowrateSlope_MaxFlowUp);
                FlowrateSlope_MaxFlowDown = GetSystemVariable(SystemVariable.FlowrateSlope_MaxFlowDown);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Four separate writes, each needing the lock. If one fails, the writes before it have
        /// already taken effect on the device.
        /// </summary>
        public void SetAccelDecel(ushort FlowrateSlope_Min, ushort FlowrateSlope_Max, ushort FlowrateSlope_MaxFlowUp, ushort FlowrateSlope_MaxFlowDown) {
            try {
                SetSystemVariable(SystemVariable.FlowrateSlope_Min, FlowrateSlope_Min);
                SetSystemVariable(SystemVariable.FlowrateSlope_Max, FlowrateSlope_Max);
                SetSystemVariable(SystemVariable.FlowrateSlope_MaxFlowUp, FlowrateSlope_MaxFlowUp);
                SetSystemVariable(SystemVariable.FlowrateSlope_MaxFlowDown, FlowrateSlope_MaxFlowDown);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Stored as one byte at the SDevPeriod offset (222, only on _isNpg controllers) and scaled
        /// by the pressure factor. The setter rejects values above MaxSupportedPressure first,
        /// which on _isNpg controllers costs an extra read.
        /// </summary>
        public double PressureSDThreshold {
            get {
                return ToExternalPressureSDThreshold(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.SDevPeriod)));
            }
            set {
                if (value > MaxSupportedPressure) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue);
                }
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.SDevPeriod), ToInternalPressureSDThreshold(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Reads the factor from the device (only on _isNpg controllers). The setter rounds it into
        /// 16 bits, writes it, and only then updates _pressureFactor, so a failed write leaves
        /// conversions unchanged. Every later pressure conversion uses the new factor at once.
        /// </summary>
        public double PressureFactor {
            get {
                return GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PressureFactor));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PressureFactor), Convert.ToUInt16(value));
                    _pressureFactor = value;
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// The sensor configuration word. Initialize derives the electronic offset factor from bit
        /// 0, so a change made here affects that factor only after the next Attach.
        /// </summary>
        public SensorConfiguration SensorConfiguration {
            get {
                return new SensorConfiguration(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.SensorConfig))); 
            }
            set {
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.SensorConfig), value.Code);
            }
        }

        /// <summary>
        /// Sends a single 0 byte and converts the first reply word with the pressure factor: raw
        /// 12345 with factor 100 reads as 123.45.
        /// </summary>
        public double Pressure {
            get {
                Session session = new Session(FirmwareCommand.GetPressure);
                session.Request.AppendByteParam(0);
                ProcessSession(session);
                return ToExternalPressure(session.Response.GetUInt16Param(0));
            }
        }

        /// <summary>
        /// Raw 16-bit sampling time, in both directions without conversion.
        /// </summary>
        public ushort PressureSDSamplingDuration {
            get {
                Session session = new Session(FirmwareCommand.GetPressureSamplingTime);
                ProcessSession(session);
                return session.Response.GetUInt16Param(0);
            }
            set {
                Session session = new Session(FirmwareCommand.SetPressureSamplingTime);
                session.Request.AppendUInt16Param(value);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// Needs firmware 300 or later. It sends 0 then 3 and reads three words: current, average
        /// and standard deviation, all scaled by the pressure factor.
        /// </summary>
        public void GetPressureInfo(out double pressure, out double averagePressure, out double pressureSD) {
            if (_firmwareInfo.FirmwareVersion.Code < 300) {
                throw new CommWrapperException(CommWrapperError.NotSupported);
            }
            Session session = new Session(FirmwareCommand.GetPressure);
            session.Request.AppendByteParam(0);
            session.Request.AppendByteParam(3);
            ProcessSession(session);
            pressure = ToExternalPressure(session.Response.GetUInt16Param(0));
            averagePressure = ToExternalPressure(session.Response.GetUInt16Param(2));
            pressureSD = ToExternalPressure(session.Response.GetUInt16Param(4));
        }

        /// <summary>
        /// Non-NPG controllers return the table limit from Initialize. _isNpg controllers read
        /// offset 114, which needs firmware 300 or later. The setter writes that device offset on
        /// both families.
        /// </summary>
        public double MaxSupportedPressure {
            get {
                if (!_isNpg) {
                    return _maxSupportedPressure;
                } else {
                    return ToExternalPressure(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.MaxSupportedPressure)));
                }
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.MaxSupportedPressure), ToInternalPressure(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// _isNpg controllers return three words selected by sensorReadoutMode, and 0xFFFF in any
        /// word becomes NaN. Other controllers have only the aux reading, so both piston outputs
        /// are NaN there.
        /// </summary>
        public void GetSensors(out double bufferPiston, out double workPiston, out double auxPressure, SensorReadoutMode sensorReadoutMode) {
            if (_isNpg) {
                Session session = new Session(FirmwareCommand.GetPressure);
                session.Request.AppendByteParam(0);
                session.Request.AppendByteParam((byte) sensorReadoutMode);
                ProcessSession(session);
                ushort bufferPistonValue = session.Response.GetUInt16Param(0);
                ushort workPistonValue = session.Response.GetUInt16Param(2);
                ushort auxValue = session.Response.GetUInt16Param(4);
                bufferPiston = (bufferPistonValue == ushort.MaxValue) ? Double.NaN : ToExternalPressure(bufferPistonValue);
                workPiston = (workPistonValue == ushort.MaxValue) ? Double.NaN : ToExternalPressure(workPistonValue);
                auxPressure = (auxValue == ushort.MaxValue) ? Double.NaN : ToExternalPressure(auxValue);
            } else {
                Session session = new Session(FirmwareCommand.GetPressure);
                session.Request.AppendByteParam(0);
                ProcessSession(session);
                bufferPiston = Double.NaN;
                workPiston = Double.NaN;
                auxPressure = ToExternalPressure(session.Response.GetUInt16Param(0));
            }
        }

        /// <summary>
        /// Only on _isNpg controllers. The words are signed, so negative forces survive, and they
        /// are scaled with the pressure factor.
        /// </summary>
        public void GetForceSensors(out double bufferPiston, out double workPiston, ForceSensorReadoutMode forceSensorReadoutMode) {
            if (!_isNpg) {
                throw new CommWrapperException(CommWrapperError.ActionNotAllowed);
            }
            Session session = new Session(FirmwareCommand.GetForceSensors);
            session.Request.AppendByteParam((byte) forceSensorReadoutMode);
            ProcessSession(session);
            bufferPiston = ToExternalPressure(session.Response.GetInt16Param(0));
            workPiston = ToExternalPressure(session.Response.GetInt16Param(2));
        }

        /// <summary>
        /// Mode 3 of the force sensor command returns four signed words, two per piston, each
        /// scaled with the pressure factor.
        /// </summary>
        public void GetSealFriction(out double bufferPiston1, out double bufferPiston2, out double workPiston1, out double workPiston2) {
            if (!_isNpg) {
                throw new CommWrapperException(CommWrapperError.ActionNotAllowed);
            }
            Session session = new Session(FirmwareCommand.GetForceSensors);
            session.Request.AppendByteParam(3);
            ProcessSession(session);
            bufferPiston1 = ToExternalPressure(session.Response.GetInt16Param(0));
            bufferPiston2 = ToExternalPressure(session.Response.GetInt16Param(2));
            workPiston1 = ToExternalPressure(session.Response.GetInt16Param(4));
            workPiston2 = ToExternalPressure(session.Response.GetInt16Param(6));
        }

        /// <summary>
        /// Uses the longer auto-zero timeout, and sends the sensor type byte only on _isNpg
        /// controllers. Reply byte 0 is a success flag, where 0 raises RunFailed. The values after
        /// it start at odd offsets: sensor offset as a raw signed word at 1, pressure offset scaled
        /// at 3, zero signal level raw at 5.
        /// </summary>
        public void AutoZeroSensorOffsets(SensorType sensorType, out double sensorOffset, out double pressureOffset, out double zeroSignalLevel) {
            Session session = new Session(FirmwareCommand.SetAutoZeroSensors);
            if (_isNpg) {
                session.Request.AppendByteParam((byte) sensorType);
            }
            ProcessSession(session, CommSettings.AutoZeroSensorsTimeout);
            if (session.Response.GetByteParam(0) == 0) {
                throw new CommWrapperException(CommWrapperError.RunFailed);
            }
            sensorOffset = session.Response.GetInt16Param(1);
            pressureOffset = ToExternalPressure(session.Response.GetInt16Param(3));
            zeroSignalLevel = session.Response.GetUInt16Param(5);
        }

        /// <summary>
        /// Coefficients are in tenths: raw 105 reads as 10.5. Only _isNpg controllers get the
        /// sensor type byte.
        /// </summary>
        public double GetSensorScalingCoefficient(SensorType sensorType) {
            Session session = new Session(FirmwareCommand.GetPressureScaling);
            if (_isNpg) {
                session.Request.AppendByteParam((byte) sensorType);
            }
            ProcessSession(session);
            return ToExternalSensorScalingCoefficient(session.Response.GetUInt16Param(0));
        }

        /// <summary>
        /// The coefficient word comes before the optional sensor type byte; in the read request the
        /// type is the only parameter.
        /// </summary>
        public void SetSensorScalingCoefficient(SensorType sensorType, double sensorScaling) {
            try {
                Session session = new Session(FirmwareCommand.SetPressureScaling);
                session.Request.AppendUInt16Param(ToInternalSensorScalingCoefficient(sensorScaling));
                if (_isNpg) {
                    session.Request.AppendByteParam((byte) sensorType);
                }
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// A leading 0 byte, then the sensor type on _isNpg controllers. The reply is a signed word
        /// scaled by the pressure factor.
        /// </summary>
        public double GetSensorZeroOffset(SensorType sensorType) {
            Session session = new Session(FirmwareCommand.GetPressureZeroOffset);
            session.Request.AppendByteParam(0);
            if (_isNpg) {
                session.Request.AppendByteParam((byte) sensorType);
            }
            ProcessSession(session);
            return ToExternalPressureOffset(session.Response.GetInt16Param(0));
        }

        /// <summary>
        /// Leading 0 byte, then the signed offset, then the optional type byte. An offset outside
        /// the 16-bit signed range after scaling raises BadInputValue.
        /// </summary>
        public void SetSensorZeroOffset(SensorType sensorType, double sensorZeroOffset) {
            try {
                Session session = new Session(FirmwareCommand.SetPressureZeroOffset);
                session.Request.AppendByteParam(0);
                session.Request.AppendInt16Param(ToInternalPressureOffset(sensorZeroOffset));
                if (_isNpg) {
                    session.Request.AppendByteParam((byte) sensorType);
                }
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// The aux sensor uses the aux-specific factor; the piston sensors use the fixed ten-to-one
        /// conversion. Piston entries exist only on _isNpg controllers and throw
        /// UnknownSystemParameter elsewhere; any other sensor type raises BadInputValue.
        /// </summary>
        public double GetSensorZeroElectronicOffset(SensorType sensorType) {
            switch (sensorType) {
                case SensorType.AuxPressure:
                    return ToExternalPressureElectronicOffset(GetSystemInt16Param(ToSystemParameterOffset(SystemParameter.AuxPressureSensorZeroElectronicOffset)));
                case SensorType.BufferPiston:
                    return ToExternalForceSensorElectronicOffset(GetSystemInt16Param(ToSystemParameterOffset(SystemParameter.BufferPistonSensorZeroElectronicOffset)));
                case SensorType.WorkPiston:
                    return ToExternalForceSensorElectronicOffset(GetSystemInt16Param(ToSystemParameterOffset(SystemParameter.WorkPistonSensorZeroElectronicOffset)));
                default:
                    throw new CommWrapperException(CommWrapperError.BadInputValue);
            }
        }

        /// <summary>
        /// Writes through SetSystemInt16Param, so the lock must be open. The conversions match the
        /// getter, so a piston offset of 1234 stores 123.
        /// </summary>
        public void SetSensorZeroElectronicOffset(SensorType sensorType, double offset) {
            try {
                switch (sensorType) {
                    case SensorType.AuxPressure:
                        SetSystemInt16Param(ToSystemParameterOffset(SystemParameter.AuxPressureSensorZeroElectronicOffset), ToInternalPressureElectronicOffset(offset));
                        break;
                    case SensorType.BufferPiston:
                        SetSystemInt16Param(ToSystemParameterOffset(SystemParameter.BufferPistonSensorZeroElectronicOffset), ToInternalForceSensorElectronicOffset(offset));
                        break;
                    case SensorType.WorkPiston:
                        SetSystemInt16Param(ToSystemParameterOffset(SystemParameter.WorkPistonSensorZeroElectronicOffset), ToInternalForceSensorElectronicOffset(offset));
                        break;
                    default:
                        throw new CommWrapperException(CommWrapperError.BadInputValue);
                }
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// A leading 0 byte. Reply words at 0, 2, 4 and 6 are minimum, minimum warning, maximum
        /// warning and maximum, each scaled by the pressure factor.
        /// </summary>
        public void GetPressureLimits(out double minimum, out double minimumWarning, out double maximumWarning, out double maximum) {
            Session session = new Session(FirmwareCommand.GetPressureLimits);
            session.Request.AppendByteParam(0);
            ProcessSession(session);
            minimum = ToExternalPressure(session.Response.GetUInt16Param(0));
            minimumWarning = ToExternalPressure(session.Response.GetUInt16Param(2));
            maximumWarning = ToExternalPressure(session.Response.GetUInt16Param(4));
            maximum = ToExternalPressure(session.Response.GetUInt16Param(6));
        }

        /// <summary>
        /// All four limits are converted while the request is built, so one out-of-range value
        /// cancels the whole write as BadInputValue. The order of the four values is not checked
        /// here.
        /// </summary>
        public void SetPressureLimits(double minimum, double minimumWarning, double maximumWarning, double maximum) {
            try {
                Session session = new Session(FirmwareCommand.SetPressureLimits);
                session.Request.AppendByteParam(0);
                session.Request.AppendUInt16Param(ToInternalPressure(minimum));
                session.Request.AppendUInt16Param(ToInternalPressure(minimumWarning));
                session.Request.AppendUInt16Param(ToInternalPressure(maximumWarning));
                session.Request.AppendUInt16Param(ToInternalPressure(maximum));
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Run time arrives as a 32-bit millisecond count.
        /// </summary>
        public TimeSpan RunTime {
            get {
                Session session = new Session(FirmwareCommand.GetRunTime);
                ProcessSession(session);
                return TimeSpan.FromMilliseconds(session.Response.GetUInt32Param(0));
            }
        }

        /// <summary>
        /// The status byte is cast to StatusCode as received.
        /// </summary>
        public Status Status {
            get {
                Session session = new Session(FirmwareCommand.GetStatus);
                ProcessSession(session);
                return new Status((StatusCode) session.Response.GetByteParam(0));
            }
        }

        /// <summary>
        /// The error byte is cast to ErrorCode as received.
        /// </summary>
        public Error Error {
            get {
                Session session = new Session(FirmwareCommand.GetError);
                ProcessSession(session);
                return new Error((ErrorCode) session.Response.GetByteParam(0));
            }
        }

        /// <summary>
        /// No parameters; the error state is not read first.
        /// </summary>
        public void ClearError() {
            Session session = new Session(FirmwareCommand.ClearError);
            ProcessSession(session);
        }

        /// <summary>
        /// A single exchange gives a consistent snapshot. Fields are packed without alignment:
        /// status byte at 0, flow at 1, pressure at 3, run time in milliseconds at 5, the four
        /// proportions at 9, 11, 13 and 15, and the digital states at 19 and 20. Bytes 17 and 18
        /// are not read.
        /// </summary>
        public void GetCompoundData1(out Status status, out double flowRate, out double pressure, out TimeSpan runTime, out SolventProportions solventProportions, out byte digInStates, out byte digOutStates) {
            Session session = new Session(FirmwareCommand.GetCompoundA);
            session.Request.AppendByteParam(0);
            ProcessSession(session);
            status = new Status((StatusCode) session.Response.GetByteParam(0));
            flowRate = ToExternalFlowRate(session.Response.GetUInt16Param(1));
            pressure = ToExternalPressure(session.Response.GetUInt16Param(3));
            runTime = TimeSpan.FromMilliseconds(session.Response.GetUInt32Param(5));
            solventProportions = new SolventProportions(
                ToExternalSolventProportion(session.Response.GetUInt16Param(9)),
                ToExternalSolventProportion(session.Response.GetUInt16Param(11)),
                ToExternalSolventProportion(session.Response.GetUInt16Param(13)),
                ToExternalSolventProportion(session.Response.GetUInt16Param(15))
            );
            digInStates = session.Response.GetByteParam(19);
            digOutStates = session.Response.GetByteParam(20);
        }

        /// <summary>
        /// A larger snapshot in one exchange. Six status bytes at 0..5, where purge is true for any
        /// nonzero byte; run time in milliseconds at 6; flow at 10; proportions at 12..18; pressure
        /// and its standard deviation at 20 and 22; digital states at 24 and 25; stroke count at
        /// 26.
        /// </summary>
        public ExtendedRunTimeData ExtendedRunTimeData {
            get {
                Session session = new Session(FirmwareCommand.GetExtendedStatus);
                ProcessSession(session);
                ExtendedRunTimeData result = new ExtendedRunTimeData();
                result.Status = new Status((StatusCode) session.Response.GetByteParam(0));
                result.Error = new Error((ErrorCode) session.Response.GetByteParam(1));
                result.Purge = Convert.ToBoolean(session.Response.GetByteParam(2));
                result.StandbyStatus = new StandbyStatus((StandbyStatusCode) session.Response.GetByteParam(3));
                result.LeakSensorStatus = new LeakSensorStatus((LeakSensorStatusCode) session.Response.GetByteParam(4));
                result.SealWashPumpStatus = new SealWashPumpStatus((SealWashPumpStatusCode) session.Response.GetByteParam(5));
                result.RunTime = TimeSpan.FromMilliseconds(session.Response.GetUInt32Param(6));
                result.FlowRate = ToExternalFlowRate(session.Response.GetUInt16Param(10));
                result.SolventProportions = new SolventProportions(
                    ToExternalSolventProportion(session.Response.GetUInt16Param(12)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(14)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(16)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(18))
                );
                result.Pressure = ToExternalPressure(session.Response.GetUInt16Param(20));
                result.PressureSd = ToExternalPressure(session.Response.GetUInt16Param(22));
                result.DigInStates = session.Response.GetByteParam(24);
                result.DigOutStates = session.Response.GetByteParam(25);
                result.StrokeCount = session.Response.GetUInt32Param(26);
                return result;
            }
        }

        /// <summary>
        /// Cam position 0xFFFF becomes NaN; both flow rates are in tenths, and the valve states are
        /// a raw byte.
        /// </summary>
        public void GetCompoundData2(out double camPosition, out double instantFlowRate, out double averageFlowRate, out byte valveStates) {
            Session session = new Session(FirmwareCommand.GetCompoundB);
            ProcessSession(session);
            ushort camValue = session.Response.GetUInt16Param(0);
            camPosition = (camValue == ushort.MaxValue) ? double.NaN : ToExternalAngle(camValue);
            instantFlowRate = ToExternalFlowRate(session.Response.GetUInt16Param(2));
            averageFlowRate = ToExternalFlowRate(session.Response.GetUInt16Param(4));
            valveStates = session.Response.GetByteParam(6);
        }

        /// <summary>
        /// CCF in hundredths: raw 125 reads as 1.25.
        /// </summary>
        public double CCF {
            get {
                Session session = new Session(FirmwareCommand.GetCCF);
                ProcessSession(session);
                return ToExternalCCF(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetCCF);
                    session.Request.AppendUInt16Param(ToInternalCCF(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// PCA in hundredths, like CCF.
        /// </summary>
        public double PCA {
            get {
                Session session = new Session(FirmwareCommand.GetPCA);
                ProcessSession(session);
                return ToExternalPCA(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPCA);
                    session.Request.AppendUInt16Param(ToInternalPCA(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Only on _isNpg controllers. It comes from the second word of the PCA reply and is
        /// returned raw, without scaling.
        /// </summary>
        public double Compressibility {
            get {
                if (!_isNpg) {
                    throw new CommWrapperException(CommWrapperError.ActionNotAllowed);
                }
                Session session = new Session(FirmwareCommand.GetPCA);
                ProcessSession(session);
                return session.Response.GetUInt16Param(2);
            }
        }

        /// <summary>
        /// Flow limits are system variables in tenths, so setting them needs the lock.
        /// </summary>
        public double MaxSupportedFlowRate {
            get {
                return ToExternalFlowRate(GetSystemVariable(SystemVariable.MaxSupportedFlowRate));        
            }
            set {
                try {
                    SetSystemVariable(SystemVariable.MaxSupportedFlowRate, ToInternalFlowRate(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same handling as the maximum, with its own variable id.
        /// </summary>
        public double MinSupportedFlowRate {
            get {
                return ToExternalFlowRate(GetSystemVariable(SystemVariable.MinSupportedFlowRate));
            }
            set {
                try {
                    SetSystemVariable(SystemVariable.MinSupportedFlowRate, ToInternalFlowRate(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Ramp limits are system parameters kept only on _isNpg controllers, using the ten-to-one
        /// ramp conversion: raw 25 reads as 250.
        /// </summary>
        public double MaxSupportedFlowRateRamp {
            get {
                return ToExternalFlowRateRamp(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.MaxFlowrateSlope)));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.MaxFlowrateSlope), ToInternalFlowRateRamp(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Offset 492, with the same conversion as the maximum at 494.
        /// </summary>
        public double MinSupportedFlowRateRamp {
            get {
                return ToExternalFlowRateRamp(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.MinFlowrateSlope)));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.MinFlowrateSlope), ToInternalFlowRateRamp(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Offset 496, with the same ramp conversion; _isNpg controllers only.
        /// </summary>
        public double MaxFlowRateRampUp {
            get {
                return ToExternalFlowRateRamp(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.FlowrateSlopeFlowUp)));
            }
            set {
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.FlowrateSlopeFlowUp), ToInternalFlowRateRamp(value));
            }
        }

        /// <summary>
        /// Offset 498, with the same ramp conversion; _isNpg controllers only.
        /// </summary>
        public double MaxFlowRateRampDown {
            get {
                return ToExternalFlowRateRamp(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.FlowrateSlopeFlowDown)));
            }
            set {
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.FlowrateSlopeFlowDown), ToInternalFlowRateRamp(value));
            }
        }

        /// <summary>
        /// Only on _isNpg controllers, at offset 92, in tenths like every flow rate.
        /// </summary>
        public double HomingFlowRate {
            get {
                return ToExternalFlowRate(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.HomingFlowrate)));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.HomingFlowrate), ToInternalFlowRate(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }        

        /// <summary>
        /// Angle in hundredths: 123.45 becomes 12345.
        /// </summary>
        public double AngleG {
            get {
                Session session = new Session(FirmwareCommand.GetAngleG);
                ProcessSession(session);
                return ToExternalAngle(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetAngleG);
                    session.Request.AppendUInt16Param(ToInternalAngle(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same encoding as AngleG, through its own commands.
        /// </summary>
        public double AngleP {
            get {
                Session session = new Session(FirmwareCommand.GetAngleP);
                ProcessSession(session);
                return ToExternalAngle(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetAngleP);
                    session.Request.AppendUInt16Param(ToInternalAngle(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// 0xFFFF means no position and becomes NaN.
        /// </summary>
        public double CamPosition {
            get {
                Session session = new Session(FirmwareCommand.GetCamAngle);
                ProcessSession(session);
                ushort camAngle = session.Response.GetUInt16Param(0);
                return (camAngle == ushort.MaxValue) ? double.NaN : ToExternalAngle(camAngle);
            }
        }

        /// <summary>
        /// Only on _isNpg controllers, at offset 96, in hundredths.
        /// </summary>
        public double CamIndexPosition {
            get {
                return ToExternalAngle(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.IndexPosition)));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.IndexPosition), ToInternalAngle(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Both families, at offset 216 or 94, in hundredths.
        /// </summary>
        public double CamIndexWidth {
            get {
                return ToExternalAngle(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.CamIndexWidth)));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.CamIndexWidth), ToInternalAngle(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// A raw byte in both directions, without checks.
        /// </summary>
        public byte ValveStates {
            get {
                Session session = new Session(FirmwareCommand.GetValveStates);
                ProcessSession(session);
                return session.Response.GetByteParam(0);
            }
            set {
                Session session = new Session(FirmwareCommand.SetValveStates);
                session.Request.AppendByteParam(value);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// Reads through its own command but writes the system parameter at 870 directly, so the
        /// setter needs the lock and the getter does not.
        /// </summary>
        public uint StrokeCount {
            get {
                Session session = new Session(FirmwareCommand.GetStrokeCount);
                ProcessSession(session);
                return session.Response.GetUInt32Param(0);
            }
            set {
                SetSystemUInt32Param(ToSystemParameterOffset(SystemParameter.StrokeCount), value);
            }
        }

        /// <summary>
        /// Refused while locked; the reset itself is a separate command with no parameters.
        /// </summary>
        public void ResetStrokeCount() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.ResetStrokeCount);
            ProcessSession(session);
        }

        /// <summary>
        /// Both counts come from one command, up at word 0 and down at word 2, but each getter runs
        /// its own exchange. The setters write offsets 874 and 876 and need the lock.
        /// </summary>
        public ushort PowerUpCount {
            get {
                Session session = new Session(FirmwareCommand.GetPowerUpDownCounts);
                ProcessSession(session);
                return session.Response.GetUInt16Param(0);
            }
            set {
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PowerUpCount), value);
            }
        }

        public ushort PowerDownCount {
            get {
                Session session = new Session(FirmwareCommand.GetPowerUpDownCounts);
                ProcessSession(session);
                return session.Response.GetUInt16Param(2);
            }
            set {
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PowerDownCount), value);
            }
        }

        /// <summary>
        /// Refused while locked; clears both counts with one command.
        /// </summary>
        public void ResetPowerUpDownCounts() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.ResetPowerUpDownCounts);
            ProcessSession(session);
        }

        /// <summary>
        /// Raw 32-bit value from its own command; the setter writes offset 862 and needs the lock.
        /// </summary>
        public uint PumpingTime {
            get {
                Session session = new Session(FirmwareCommand.GetPumpingTime);
                ProcessSession(session);
                return session.Response.GetUInt32Param(0);
            }
            set {
                SetSystemUInt32Param(ToSystemParameterOffset(SystemParameter.PumpingTime), value);
            }
        }

        public void ResetPumpingTime() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.ResetPumpingTime);
            ProcessSession(session);
        }

        /// <summary>
        /// Stored in hundredths of a minute: raw 150 is 1.5 minutes. The setter's cast truncates,
        /// so 0.999 minutes stores 99.
        /// </summary>
        public TimeSpan TotalUptime {
            get {
                Session session = new Session(FirmwareCommand.GetTotalTime);
                ProcessSession(session);
                return TimeSpan.FromMinutes(session.Response.GetUInt32Param(0) / 100.0);
            }
            set {
                SetSystemUInt32Param(ToSystemParameterOffset(SystemParameter.TotalUptime), (uint) (value.TotalMinutes * 100));
            }
        }

        public void ResetTotalUptime() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.ResetTotalTime);
            ProcessSession(session);
        }

        /// <summary>
        /// Raw 32-bit value; the setter writes offset 878 and needs the lock.
        /// </summary>
        public uint MaxMotorCurrent {
            get {
                Session session = new Session(FirmwareCommand.GetMaxMotorCurrent);
                ProcessSession(session);
                return session.Response.GetUInt32Param(0);
            }
            set {
                SetSystemUInt32Param(ToSystemParameterOffset(SystemParameter.MaxMotorCurrent), value);
            }
        }

        public void ResetMaxMotorCurrent() {
            if (_locked) {
                throw new CommWrapperException(CommWrapperError.ProtectedArea);
            }
            Session session = new Session(FirmwareCommand.ResetMaxMotorCurrent);
            ProcessSession(session);
        }

        /// <summary>
        /// Up and down counts of 0xFFFFFFFF become NaN. The home angle is read only when the raw
        /// firmware controller code is 2 with firmware 360 or later, or is 3; &amp;&amp; binds
        /// tighter than ||, so code 3 needs no version check. Otherwise, or when the word is
        /// 0xFFFF, the angle stays NaN.
        /// </summary>
        public CamIndexInfo CamIndexInfo {
            get {
                Session session = new Session(FirmwareCommand.GetCamIndexInfo);
                ProcessSession(session);
                uint upCounts = session.Response.GetUInt32Param(0);
                double upPosition = (upCounts == uint.MaxValue) ? double.NaN : upCounts;
                uint downCounts = session.Response.GetUInt32Param(4);
                double downPosition = (downCounts == uint.MaxValue) ? double.NaN : downCounts;
                double homeAngle = double.NaN;
                if (_firmwareInfo.ControllerType.Code == 2 && _firmwareInfo.FirmwareVersion.Code >= 360 ||
                    _firmwareInfo.ControllerType.Code == 3) {
                    ushort camAngle = session.Response.GetUInt16Param(8);
                    if (camAngle != ushort.MaxValue) {
                        homeAngle = ToExternalAngle(camAngle);                            
                    }
                }
                return new CamIndexInfo(upPosition, downPosition, homeAngle);
            }
        }

        /// <summary>
        /// No parameters.
        /// </summary>
        public void ReferenceCamIndex() {
            Session session = new Session(FirmwareCommand.ReferenceCamIndex);
            ProcessSession(session);
        }

        /// <summary>
        /// Only on _isNpg controllers. A signed byte of tenths, so -3.5 stores -35, and the range
        /// is -12.8..12.7.
        /// </summary>
        public double MixOffset {
            get {
                return ToExternalMixOffset(GetSystemSByteParam(ToSystemParameterOffset(SystemParameter.MixOffset)));
            }
            set {
                try {
                    SetSystemSByteParam(ToSystemParameterOffset(SystemParameter.MixOffset), ToInternalMixOffset(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Only on _isNpg controllers, as a signed 16-bit value of hundredths.
        /// </summary>
        public double CCFDecompressionOffsetAngle {
            get {
                return ToExternalCCFDecompressionOffsetAngle(GetSystemInt16Param(ToSystemParameterOffset(SystemParameter.CcfDecompOffsetAngle)));
            }
            set {
                try {
                    SetSystemInt16Param(ToSystemParameterOffset(SystemParameter.CcfDecompOffsetAngle), ToInternalCCFDecompressionOffsetAngle(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Only on _isNpg controllers, as one byte of tenths.
        /// </summary>
        public double CCFDecompressionOffsetTime {
            get {
                return ToExternalCCFDecompressionOffsetTime(GetSystemByteParam(ToSystemParameterOffset(SystemParameter.CcfDecompOffsetTime)));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.CcfDecompOffsetTime), ToInternalCCFDecompressionOffsetTime(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// A system variable in hundredths, so writing it needs the lock.
        /// </summary>
        public double TransferVolume {
            get {
                return ToExternalTransferVolume(GetSystemVariable(SystemVariable.TransferVolume));
            }
            set {
                try {
                    SetSystemVariable(SystemVariable.TransferVolume, ToInternalTransferVolume(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Only on _isNpg controllers, at offset 102, in hundredths.
        /// </summary>
        public double DeadVolume {
            get {
                return ToExternalDeadVolume(GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.DeadVolume)));
            }
            set {
                try {
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.DeadVolume), ToInternalDeadVolume(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// A 32-bit signed value at offset 50 on both families; the setter needs the lock.
        /// </summary>
        public int MaxPositionError {
            get {
                return Convert.ToInt32(GetSystemInt32Param(ToSystemParameterOffset(SystemParameter.MaxPositionError)));
            }
            set {
                try {
                    SetSystemInt32Param(ToSystemParameterOffset(SystemParameter.MaxPositionError), value);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// The span travels as whole seconds. Convert.ToUInt32 rounds, so 1.5 s stores 2, and spans
        /// that round below zero raise BadInputValue.
        /// </summary>
        public TimeSpan OperatingTime {
            get {
                Session session = new Session(FirmwareCommand.GetOperatingTime);
                ProcessSession(session);
                return TimeSpan.FromSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetOperatingTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32(value.TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same whole-second encoding as OperatingTime.
        /// </summary>
        public TimeSpan StandbyTime {
            get {
                Session session = new Session(FirmwareCommand.GetStandbyTime);
                ProcessSession(session);
                return TimeSpan.FromSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetStandbyTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32(value.TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same whole-second encoding as OperatingTime.
        /// </summary>
        public TimeSpan PowerOnTime {
            get {
                Session session = new Session(FirmwareCommand.GetPowerOnTime);
                ProcessSession(session);
                return TimeSpan.FromSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPowerOnTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32(value.TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Reads four proportions in hundredths. The setter sends only A, B and C.
        /// </summary>
        public SolventProportions SolventProportions {
            get {
                Session session = new Session(FirmwareCommand.GetSolventProportions);
                ProcessSession(session);
                return new SolventProportions(
                    ToExternalSolventProportion(session.Response.GetUInt16Param(0)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(2)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(4)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(6))
                );
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetSolventProportions);
                    session.Request.AppendUInt16Param(ToInternalSolventProportion(value.A));
                    session.Request.AppendUInt16Param(ToInternalSolventProportion(value.B));
                    session.Request.AppendUInt16Param(ToInternalSolventProportion(value.C));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// If the raw firmware controller code is 2, the reply gives eight bytes; otherwise only
        /// the first byte is used and the other seven fields are 0.
        /// </summary>
        public InletValveInfo InletValveInfo {
            get {
                Session session = new Session(FirmwareCommand.GetValveConfiguration);
                ProcessSession(session);
                if (_firmwareInfo.ControllerType.Code == 2) {
                    return new InletValveInfo(
                        session.Response.GetByteParam(0),
                        session.Response.GetByteParam(1),
                        session.Response.GetByteParam(2),
                        session.Response.GetByteParam(3),
                        session.Response.GetByteParam(4),
                        session.Response.GetByteParam(5),
                        session.Response.GetByteParam(6),
                        session.Response.GetByteParam(7)
                    );
                } else {
                    return new InletValveInfo(
                        session.Response.GetByteParam(0),
                        0,
                        0,
                        0,
                        0,
                        0,
                        0,
                        0
                    );
                }
            }
        }

        /// <summary>
        /// Called only by Initialize for _isNpg controllers: input count in byte 0, output count in
        /// byte 1.
        /// </summary>
        private void InternalGetDigInOutCount(out int digInCount, out int digOutCount) {
            Session session = new Session(FirmwareCommand.GetDigInOutCount);
            ProcessSession(session);
            digInCount = session.Response.GetByteParam(0);
            digOutCount = session.Response.GetByteParam(1);
        }

        /// <summary>
        /// Requires an attached device because the count comes from Initialize.
        /// </summary>
        public int DigInCount {
            get {
                if (!_attached) {
                    throw new CommWrapperException(CommWrapperError.NotAttached);
                }
                return _digInCount;
            }
        }

        /// <summary>
        /// Rejects numbers above _digInCount, but a number equal to the count passes. Negative
        /// numbers and numbers above 255 fail in Convert.ToByte and become BadInputValue. All input
        /// states come back in one byte, which is masked with ConvertUtil.NumberToBitMask of the
        /// number.
        /// </summary>
        public bool GetDigInState(int digInNumber) {
            if (digInNumber > _digInCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital input number is out of range");
            }
            try {
                Session session = new Session(FirmwareCommand.GetDigInState);
                ProcessSession(session);
                return Convert.ToBoolean(session.Response.GetByteParam(0) & ConvertUtil.NumberToBitMask(Convert.ToByte(digInNumber)));
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// The mask for the number is sent, and the reply's first byte is the program code.
        /// </summary>
        public DigInProgram GetDigInProgram(int digInNumber) {
            if (digInNumber > _digInCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital input number is out of range");
            }
            try {
                Session session = new Session(FirmwareCommand.GetDigInProgram);
                session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digInNumber)));
                ProcessSession(session);
                return new DigInProgram(session.Response.GetByteParam(0));
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Request: mask byte, program code, then a 16-bit zero.
        /// </summary>
        public void SetDigInProgram(int digInNumber, DigInProgram program) {
            if (digInNumber > _digInCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital input number is out of range");
            }
            try {
                Session session = new Session(FirmwareCommand.SetDigInProgram);
                session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digInNumber)));
                session.Request.AppendByteParam(program.Code);
                session.Request.AppendUInt16Param(0);
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }


        /// <summary>
        /// Requires an attached device because the count comes from Initialize.
        /// </summary>
        public int DigOutCount {
            get {
                if (!_attached) {
                    throw new CommWrapperException(CommWrapperError.NotAttached);
                }
                return _digOutCount;
            }
        }

        /// <summary>
        /// Same range check and masking as GetDigInState, applied to the byte of output states.
        /// </summary>
        public bool GetDigOutState(int digOutNumber) {
            if (digOutNumber > _digOutCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital output number is out of range");
            }
            try {
                Session session = new Session(FirmwareCommand.GetDigOutState);
                ProcessSession(session);
                return Convert.ToBoolean(session.Response.GetByteParam(0) & ConvertUtil.NumberToBitMask(Convert.ToByte(digOutNumber)));
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// The state goes as 1 or 0 after the mask byte.
        /// </summary>
        public void SetDigOutState(int digOutNumber, bool state) {
            if (digOutNumber > _digOutCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital output number is out of range");
            }
            try {
                Session session = new Session(FirmwareCommand.SetDigOutState);
                session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digOutNumber)));
                session.Request.AppendByteParam(Convert.ToByte(state));
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Same range check; the mask is sent and the reply's first byte is the program code.
        /// </summary>
        public DigOutProgram GetDigOutProgram(int digOutNumber) {
            if (digOutNumber > _digOutCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital output number is out of range");
            }
            Session session = new Session(FirmwareCommand.GetDigOutProgram);
            session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digOutNumber)));
            ProcessSession(session);
            return new DigOutProgram(session.Response.GetByteParam(0));
        }

        /// <summary>
        /// Request: mask byte, then program code.
        /// </summary>
        public void SetDigOutProgram(int digOutNumber, DigOutProgram program) {
            if (digOutNumber > _digOutCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital output number is out of range");
            }
            try {
                Session session = new Session(FirmwareCommand.SetDigOutProgram);
                session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digOutNumber)));
                session.Request.AppendByteParam(program.Code);
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// -1 from the device becomes PositiveInfinity; any other signed word is returned raw.
        /// </summary>
        public double GetDigOutDuration(int digOutNumber) {
            if (digOutNumber > _digOutCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital output number is out of range");
            }
            try {                
                Session session = new Session(FirmwareCommand.GetDigOutDuration);
                session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digOutNumber)));
                ProcessSession(session);
                short digOutDuration = session.Response.GetInt16Param(0);
                return (digOutDuration == -1) ? Double.PositiveInfinity : Convert.ToDouble(digOutDuration);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Either infinity is sent as -1; finite durations are rounded into a signed word, so
        /// values outside -32768..32767 raise BadInputValue.
        /// </summary>
        public void SetDigOutDuration(int digOutNumber, double duration) {
            if (digOutNumber > _digOutCount) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, "Digital output number is out of range");
            }
            try {
                short digOutDuration;
                if (Double.IsInfinity(duration)) {
                    digOutDuration = -1;
                } else {
                    digOutDuration = Convert.ToInt16(duration);
                }
                Session session = new Session(FirmwareCommand.SetDigOutDuration);
                session.Request.AppendByteParam(ConvertUtil.NumberToBitMask(Convert.ToByte(digOutNumber)));
                session.Request.AppendInt16Param(digOutDuration);
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Raw 16-bit count from the device.
        /// </summary>
        public int MaxSupportedGradientLineCount {
            get {
                Session session = new Session(FirmwareCommand.GetGradientLineCount);
                ProcessSession(session);
                return session.Response.GetUInt16Param(0);
            }
        }

        /// <summary>
        /// Reply layout: time at 0, four proportions at 2..8, flow at 10, PCA at 12, CCF at 14,
        /// digital in and out at 16 and 17, loop target and count at 18 and 20. The line number
        /// must fit 0..65535, or BadInputValue is raised.
        /// </summary>
        public void GetGradientLine(int lineNumber, out ushort time, out SolventProportions solventProportions, out double flowRate, out double pca, out double ccf, out byte digIns, out byte digOuts, out ushort loopTo, out ushort loopCount, out byte action) {
            try {
                Session session = new Session(FirmwareCommand.GetGradientLine);
                session.Request.AppendUInt16Param(Convert.ToUInt16(lineNumber));
                ProcessSession(session);
                time = session.Response.GetUInt16Param(0);
                solventProportions = new SolventProportions(
                    ToExternalSolventProportion(session.Response.GetUInt16Param(2)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(4)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(6)),
                    ToExternalSolventProportion(session.Response.GetUInt16Param(8))
                );
                flowRate = ToExternalFlowRate(session.Response.GetUInt16Param(10));
                pca = ToExternalPCA(session.Response.GetUInt16Param(12));
                ccf = ToExternalCCF(session.Response.GetUInt16Param(14));
                digIns = session.Response.GetByteParam(16);
                digOuts = session.Response.GetByteParam(17);
                loopTo = session.Response.GetUInt16Param(18);
                loopCount = session.Response.GetUInt16Param(20);
                action = 0;
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// The request follows the reply layout, except that only proportions A, B and C are sent.
        /// Every field after them therefore sits two bytes earlier than in GetGradientLine's reply:
        /// flow is at 8 counted from the time field, not 10.
        /// </summary>
        public void SetGradientLine(int lineNumber, ushort time, SolventProportions solventProportions, double flowRate, double pca, double ccf, byte digIns, byte digOuts, ushort loopTo, ushort loopCount, byte action) {
            try {
                Session session = new Session(FirmwareCommand.SetGradientLine);
                session.Request.AppendUInt16Param(Convert.ToUInt16(lineNumber));
                session.Request.AppendUInt16Param(time);
                session.Request.AppendUInt16Param(ToInternalSolventProportion(solventProportions.A));
                session.Request.AppendUInt16Param(ToInternalSolventProportion(solventProportions.B));
                session.Request.AppendUInt16Param(ToInternalSolventProportion(solventProportions.C));
                session.Request.AppendUInt16Param(ToInternalFlowRate(flowRate));
                session.Request.AppendUInt16Param(ToInternalPCA(pca));
                session.Request.AppendUInt16Param(ToInternalCCF(ccf));
                session.Request.AppendByteParam(digIns);
                session.Request.AppendByteParam(digOuts);
                session.Request.AppendUInt16Param(loopTo);
                session.Request.AppendUInt16Param(loopCount);
                ProcessSession(session);
            } catch (OverflowException ex) {
                throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
            }
        }

        /// <summary>
        /// Request: the 16-bit start line, then the digital input byte.
        /// </summary>
        public void StartGradient(ushort lineNumber, byte digIns) {
            Session session = new Session(FirmwareCommand.SetStartGradient);
            session.Request.AppendUInt16Param(lineNumber);
            session.Request.AppendByteParam(digIns);
            ProcessSession(session);
        }

        /// <summary>
        /// Same request layout as StartGradient, under its own command.
        /// </summary>
        public void HomeAndStartGradient(ushort lineNumber, byte digIns) {
            Session session = new Session(FirmwareCommand.SetHomeAndStartGradient);
            session.Request.AppendUInt16Param(lineNumber);
            session.Request.AppendByteParam(digIns);
            ProcessSession(session);
        }

        /// <summary>
        /// No parameters.
        /// </summary>
        public void PauseGradient() {
            Session session = new Session(FirmwareCommand.SetPauseGradient);
            ProcessSession(session);
        }

        /// <summary>
        /// No parameters; pairs with PauseGradient.
        /// </summary>
        public void ResumeGradient() {
            Session session = new Session(FirmwareCommand.SetResumeGradient);
            ProcessSession(session);
        }

        /// <summary>
        /// Built from a system variable read; ignores the lock.
        /// </summary>
        public PurgeValveType PurgeValveType {
            get {
                return new PurgeValveType(GetSystemVariable(SystemVariable.PurgeValveConfiguraton));
            }
        }

        /// <summary>
        /// Only Active and Inactive can be set, sent as 1 and 0; any other code raises
        /// BadInputValue before an exchange.
        /// </summary>
        public PurgeValveState PurgeValveState {
            get {
                Session session = new Session(FirmwareCommand.GetPurgeValveState);
                ProcessSession(session);
                return new PurgeValveState(session.Response.GetByteParam(0));
            }
            set {
                if (value.Code != PurgeValveStateCode.Active && value.Code != PurgeValveStateCode.Inactive) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue);
                }
                Session session = new Session(FirmwareCommand.SetPurgeValveState);
                session.Request.AppendByteParam((value.Code == PurgeValveStateCode.Active) ? (byte) 1 : (byte) 0);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// Only on _isNpg controllers. A stored 0xFFFF is reported as PositiveInfinity, and either
        /// infinity writes 0xFFFF. Finite values are rounded, so 65534.6 already overflows.
        /// </summary>
        public double PurgeValveActivePhaseDuration {
            get {
                ushort result = GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PurgePumpOnTime));
                if (result != ushort.MaxValue) {
                    return Convert.ToDouble(result);
                } else {
                    return Double.PositiveInfinity;
                }
            }
            set {
                try {
                    ushort value16 = (Double.IsInfinity(value)) ? ushort.MaxValue : Convert.ToUInt16(value);
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PurgePumpOnTime), value16);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same encoding as the active phase, at offset 220.
        /// </summary>
        public double PurgeValveInactivePhaseDuration {
            get {
                ushort result = GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PurgePumpOffTime));
                if (result != ushort.MaxValue) {
                    return Convert.ToDouble(result);
                } else {
                    return Double.PositiveInfinity;
                }
            }
            set {
                try {
                    ushort value16 = (Double.IsInfinity(value)) ? ushort.MaxValue : Convert.ToUInt16(value);
                    SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.PurgePumpOffTime), value16);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Passes the raw bytes through as parameters, without a length field.
        /// </summary>
        public void WriteSerialPort(byte[] data) {
            Session session = new Session(FirmwareCommand.WriteSerialPort);
            session.Request.AppendParams(data);
            ProcessSession(session);
        }

        /// <summary>
        /// Returns all parameter bytes of the reply.
        /// </summary>
        public byte[] ReadSerialPort() {
            Session session = new Session(FirmwareCommand.ReadSerialPort);
            ProcessSession(session);
            return session.Response.GetParams();
        }

        /// <summary>
        /// Baud rate as 32 bits, mode as 16 bits. Both are plain casts, so a negative rate wraps to
        /// a large unsigned value.
        /// </summary>
        public void ConfigureSerialPort(int baudRate, SerialPortMode mode) {
            Session session = new Session(FirmwareCommand.ConfigureSerialPort);
            session.Request.AppendUInt32Param((uint) baudRate);
            session.Request.AppendUInt16Param((ushort) mode);
            ProcessSession(session);
        }

        /// <summary>
        /// Enabled means the BuzzerDisabled bit in the Config word is clear (_isNpg controllers
        /// only). The setter is a read-modify-write across two exchanges that keeps every other bit
        /// as read, and it needs the lock.
        /// </summary>
        public bool BuzzerEnabled {
            get {
                return (GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.Config)) & (ushort) ConfigValues.BuzzerDisabled) == 0;
            }
            set {
                ushort currentConfig = GetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.Config));
                if (value) {
                    currentConfig &= (ushort) ~ConfigValues.BuzzerDisabled;
                } else {
                    currentConfig |= (ushort) ConfigValues.BuzzerDisabled;
                }
                SetSystemUInt16Param(ToSystemParameterOffset(SystemParameter.Config), currentConfig);
            }
        }

        /// <summary>
        /// A raw signed word, returned as double without scaling.
        /// </summary>
        public double MotorCurrent {
            get {
                Session session = new Session(FirmwareCommand.GetMotorCurrent);
                ProcessSession(session);
                return session.Response.GetInt16Param(0);
            }
        }

        /// <summary>
        /// Needs an _isNpg controller with firmware 360 or later; one byte, so values outside
        /// 0..255 raise BadInputValue.
        /// </summary>
        public int InletValveErrorThreshold {
            get {
                return GetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveFailCount));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.ValveFailCount), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same rules as InletValveErrorThreshold, at offset 213.
        /// </summary>
        public int PositionErrorThreshold {
            get {
                return GetSystemByteParam(ToSystemParameterOffset(SystemParameter.PositionErrorCount));
            }
            set {
                try {
                    SetSystemByteParam(ToSystemParameterOffset(SystemParameter.PositionErrorCount), Convert.ToByte(value));
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// A raw byte in both directions.
        /// </summary>
        public byte Brightness {
            get {
                Session session = new Session(FirmwareCommand.GetBrightness);
                ProcessSession(session);
                return session.Response.GetByteParam(0);
            }
            set {
                Session session = new Session(FirmwareCommand.SetBrightness);
                session.Request.AppendByteParam(value);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// A raw byte in both directions.
        /// </summary>
        public byte Contrast {
            get {
                Session session = new Session(FirmwareCommand.GetContrast);
                ProcessSession(session);
                return session.Response.GetByteParam(0);
            }
            set {
                Session session = new Session(FirmwareCommand.SetContrast);
                session.Request.AppendByteParam(value);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// The units code travels as one byte.
        /// </summary>
        public PressureUnits DisplayPressureUnits {
            get {
                Session session = new Session(FirmwareCommand.GetDisplayPressureUnits);
                ProcessSession(session);
                return new PressureUnits((PressureUnitsCode) session.Response.GetByteParam(0));
            }
            set {
                Session session = new Session(FirmwareCommand.SetDisplayPressureUnits);
                session.Request.AppendByteParam((byte) value.Code);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// The status byte is cast to LeakSensorStatusCode as received.
        /// </summary>
        public LeakSensorStatus LeakSensorStatus {
            get {
                Session session = new Session(FirmwareCommand.GetLeakSensorStatus);
                ProcessSession(session);
                return new LeakSensorStatus((LeakSensorStatusCode) session.Response.GetByteParam(0));
            }
        }

        /// <summary>
        /// Mode code as one byte. Convert.ToByte throws if the code does not fit a byte, and that
        /// exception is not wrapped.
        /// </summary>
        public LeakSensorMode LeakSensorMode {
            get {
                Session session = new Session(FirmwareCommand.GetLeakSensorMode);
                ProcessSession(session);
                return new LeakSensorMode((LeakSensorModeCode) session.Response.GetByteParam(0));
            }
            set {
                Session session = new Session(FirmwareCommand.SetLeakSensorMode);
                session.Request.AppendByteParam(Convert.ToByte(value.Code));
                ProcessSession(session);
            }
        }

        /// <summary>
        /// The device does not send the motor status. It is derived as On when the LED status is
        /// PumpOnVacuumOk or PumpOnBadVacuum, and Off otherwise. Chamber vacuum is a raw signed
        /// word at 2. The pump-on time is the signed word at 4 multiplied by 10 in integer
        /// arithmetic: 123 gives 1230.
        /// </summary>
        public DegasserInfo DegasserInfo {
            get {
                Session session = new Session(FirmwareCommand.GetDegasserStatus);
                ProcessSession(session);
                DegasserStatus degasserStatus = new DegasserStatus((DegasserStatusCode) session.Response.GetByteParam(0));
                DegasserLedStatus degasserLedStatus = new DegasserLedStatus((DegasserLedStatusCode) session.Response.GetByteParam(1));
                DegasserMotorStatus degasserMotorStatus = new DegasserMotorStatus(
                    (degasserLedStatus.Code == DegasserLedStatusCode.PumpOnVacuumOk || 
                     degasserLedStatus.Code == DegasserLedStatusCode.PumpOnBadVacuum) 
                    ? DegasserMotorStatusCode.On 
                    : DegasserMotorStatusCode.Off
                );
                short chamberVacuum = session.Response.GetInt16Param(2);
                double degasserPumpOnTime = session.Response.GetInt16Param(4) * 10;
                return new DegasserInfo(degasserStatus, degasserLedStatus, degasserMotorStatus, chamberVacuum, degasserPumpOnTime);
            }
        }

        /// <summary>
        /// The getter runs a full DegasserInfo exchange. The setter sends the motor status code to
        /// SetDegasserStatus.
        /// </summary>
        public DegasserMotorStatus DegasserMotorStatus {
            get {
                return DegasserInfo.DegasserMotorStatus;
            }
            set {
                Session session = new Session(FirmwareCommand.SetDegasserStatus);
                session.Request.AppendByteParam((byte) value.Code);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// The status code travels as one byte in both directions.
        /// </summary>
        public StandbyStatus StandbyStatus {
            get {
                Session session = new Session(FirmwareCommand.GetStandbyStatus);
                ProcessSession(session);
                return new StandbyStatus((StandbyStatusCode) session.Response.GetByteParam(0));
            }
            set {
                Session session = new Session(FirmwareCommand.SetStandbyStatus);
                session.Request.AppendByteParam((byte) value.Code);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// The status code travels as one byte in both directions.
        /// </summary>
        public SealWashPumpStatus SealWashPumpStatus {
            get {
                Session session = new Session(FirmwareCommand.GetSealWashPumpStatus);
                ProcessSession(session);
                return new SealWashPumpStatus((SealWashPumpStatusCode) session.Response.GetByteParam(0));
            }
            set {
                Session session = new Session(FirmwareCommand.SetSealWashPumpStatus);
                session.Request.AppendByteParam((byte) value.Code);
                ProcessSession(session);
            }
        }

        /// <summary>
        /// Sends a caller-built buffer unchanged, skipping Request.Complete. The reply still passes
        /// the echo, state code and check-byte validation, so the request must carry at index 2 the
        /// byte the reply echoes, and the reply must carry a state code at index 4.
        /// </summary>
        public byte[] SendRequest(byte[] data) {
            Session session = new Session();
            session.Request.Buffer = data;
            ProcessRawSession(session);
            return session.Response.Buffer;
        }

        /// <summary>
        /// Purge flow in tenths, like every flow rate.
        /// </summary>
        public double PurgeFlowRate {
            get {
                Session session = new Session(FirmwareCommand.GetPurgeFlowRate);
                ProcessSession(session);
                return ToExternalFlowRate(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPurgeFlowRate);
                    session.Request.AppendUInt16Param(ToInternalFlowRate(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// A raw 32-bit value in both directions.
        /// </summary>
        public uint PurgeTime {
            get {
                Session session = new Session(FirmwareCommand.GetPurgeTime);
                ProcessSession(session);
                return session.Response.GetUInt32Param(0);
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPurgeTime);
                    session.Request.AppendUInt32Param(value);
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Any nonzero reply byte reads as true; the setter sends 1 or 0.
        /// </summary>
        public bool Purge {
            get {
                Session session = new Session(FirmwareCommand.GetPurgeStatus);
                ProcessSession(session);
                return Convert.ToBoolean(session.Response.GetByteParam(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPurgeStatus);
                    session.Request.AppendByteParam(Convert.ToByte(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Days as a 16-bit count. The getter yields whole days, and the setter rounds TotalDays,
        /// so 1.5 days stores 2 and 2.5 days also stores 2.
        /// </summary>
        public TimeSpan QualificationWarningPeriod {
            get {
                Session session = new Session(FirmwareCommand.GetQualificationWarningPeriod);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetQualificationWarningPeriod);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same day encoding as the warning period.
        /// </summary>
        public TimeSpan QualificationGracePeriod {
            get {
                Session session = new Session(FirmwareCommand.GetQualificationGracePeriod);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetQualificationGracePeriod);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Timestamps are 32-bit counts of seconds since the Unix epoch. The DateTime Kind is
        /// ignored, so no time zone conversion takes place. Times before the epoch, or beyond the
        /// 32-bit range, raise BadInputValue.
        /// </summary>
        public DateTime QualificationDateTime {
            get {
                Session session = new Session(FirmwareCommand.GetQualificationDateTime);
                ProcessSession(session);
                return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetQualificationDateTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32((value - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// UTF-16 little-endian without a length prefix, unlike the CanOpen string layout.
        /// </summary>
        public string QualificationOperatorName {
            get {
                Session session = new Session(FirmwareCommand.GetQualificationOperatorName);
                ProcessSession(session);
                return Encoding.Unicode.GetString(session.Response.GetParams());
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetQualificationOperatorName);
                    session.Request.AppendParams(Encoding.Unicode.GetBytes(value));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Same day encoding as the other qualification periods.
        /// </summary>
        public TimeSpan QualificationInterval {
            get {
                Session session = new Session(FirmwareCommand.GetQualificationInterval);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetQualificationInterval);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Days as a 16-bit count, rounded on write.
        /// </summary>
        public TimeSpan ServiceWarningPeriod {
            get {
                Session session = new Session(FirmwareCommand.GetServiceWarningPeriod);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetServiceWarningPeriod);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch, with the same range rules as QualificationDateTime.
        /// </summary>
        public DateTime ServiceDateTime {
            get {
                Session session = new Session(FirmwareCommand.GetServiceDateTime);
                ProcessSession(session);
                return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetServiceDateTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32((value - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Days as a 16-bit count, rounded on write.
        /// </summary>
        public TimeSpan ServiceInterval {
            get {
                Session session = new Session(FirmwareCommand.GetServiceInterval);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetServiceInterval);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Days as a 16-bit count, rounded on write.
        /// </summary>
        public TimeSpan CheckValveServiceWarningPeriod {
            get {
                Session session = new Session(FirmwareCommand.GetCheckValveServiceWarningPeriod);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetCheckValveServiceWarningPeriod);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch, with the same range rules as QualificationDateTime.
        /// </summary>
        public DateTime CheckValveServiceDateTime {
            get {
                Session session = new Session(FirmwareCommand.GetCheckValveServiceDateTime);
                ProcessSession(session);
                return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetCheckValveServiceDateTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32((value - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Days as a 16-bit count, rounded on write.
        /// </summary>
        public TimeSpan CheckValveServiceInterval {
            get {
                Session session = new Session(FirmwareCommand.GetCheckValveServiceInterval);
                ProcessSession(session);
                return TimeSpan.FromDays(session.Response.GetUInt16Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetCheckValveServiceInterval);
                    session.Request.AppendUInt16Param(Convert.ToUInt16(value.TotalDays));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch, with the same range rules as QualificationDateTime.
        /// </summary>
        public DateTime PistonChangeDateTime {
            get {
                Session session = new Session(FirmwareCommand.GetPistonChangeDateTime);
                ProcessSession(session);
                return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetPistonChangeDateTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32((value - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch, with the same range rules as QualificationDateTime.
        /// </summary>
        public DateTime SealChangeDateTime {
            get {
                Session session = new Session(FirmwareCommand.GetSealChangeDateTime);
                ProcessSession(session);
                return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(session.Response.GetUInt32Param(0));
            }
            set {
                try {
                    Session session = new Session(FirmwareCommand.SetSealChangeDateTime);
                    session.Request.AppendUInt32Param(Convert.ToUInt32((value - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds));
                    ProcessSession(session);
                } catch (OverflowException ex) {
                    throw new CommWrapperException(CommWrapperError.BadInputValue, ex);
                }
            }
        }
        #endregion
    }
}
