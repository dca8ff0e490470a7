using System.Threading;
using Brimerel.BrimerelUtils;
using Xunit;

namespace Brimerel.SamplerCommunication.Tests
{
    public class SamplerCommunicationTests
    {
        [Fact]
        public void ConnectDisconnectAndReconnect()
        {
            using (SamplerRig rig = new SamplerRig())
            {
                // Sending no line just waits for the connect result that the example prints on
                // start.
                Assert.Contains(": True", rig.Do(null, "^connect"));
                Assert.Contains("disconnect: True, connected: False", rig.Do("disconnect", "^disconnect"));
                // While disconnected, a command completes as NotConnected instead of being queued.
                Assert.Contains("R10 NotConnected", rig.Do("send R10", "^R10"));
                Assert.Contains("connect: True", rig.Do("connect", "^connect"));
                Assert.Contains("R10 Acknowledged -> '1000C8'", rig.Do("send R10", "^R10"));
            }
        }

        [Fact]
        public void PatternsDecideAcknowledgedOrRejected()
        {
            using (SamplerRig rig = new SamplerRig())
            {
                rig.Do(null, "^connect");
                // The ack pattern matches regardless of case: "ack000" accepts the reply 'ACK000'.
                Assert.Contains("Acknowledged -> 'ACK000'", rig.Do("send W10FFEC ack ack000", "^W10"));
                // A reply that fails the ack pattern counts as Rejected.
                Assert.Contains("Rejected -> 'NAK000'", rig.Do("send W80FFFF ack ACK000", "^W80"));
                Assert.Contains("Rejected -> 'NAK000'", rig.Do("send W800001 rej NAK000", "^W80"));
                // With no pattern every well-formed reply is acknowledged.
                Assert.Contains("XYZ Acknowledged -> 'NAK000'", rig.Do("send XYZ", "^XYZ"));
                // W10FFEC stored 0xFFEC, which reads back as the signed 16-bit value -20.
                Assert.Equal(-20, rig.Sampler[0x10]);
            }
        }

        [Fact]
        public void FailureInBlockDiscardsTheRestOfTheBlock()
        {
            using (SamplerRig rig = new SamplerRig())
            {
                rig.Do(null, "^connect");
                // W900001 is rejected, so W110009 is never sent. Register 0x10 keeps 0x32 and
                // register 0x11 stays at 1.
                string run = rig.Do("block B1 W100032 W900001 W110009 B0", "^W900001");
                Assert.Contains("W900001 Rejected", run);
                // The next command outside the block is sent; the discarded ones never were.
                Assert.Contains("R11 Acknowledged -> '110001'", rig.Do("send R11", "^R11"));
                Assert.Equal(0x32, rig.Sampler[0x10]);
                string ok = rig.Do("block B1 W110007 B0", "^B0");
                Assert.DoesNotContain("Rejected", ok);
                Assert.Equal(7, rig.Sampler[0x11]);
            }
        }

        [Fact]
        public void FirstErrorIsAuditedAndRecoveryReported()
        {
            using (SamplerRig rig = new SamplerRig())
            {
                rig.Do(null, "^connect");
                // Two corrupt answers give one CORRUPT ANSWER line: only the first error of a run
                // is reported, then recovery is reported once.
                rig.Sampler.Arm("corrupt", 2);
                string run = rig.Do("repeat 3 R83", "Acknowledged");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(run, "CORRUPT ANSWER"));
                Assert.Contains("reestablished", run);
                rig.Sampler.Arm("empty", 1);
                Assert.Contains("COMM ERROR", rig.Do("send R83", "^R83"));
                // A reply containing NUL bytes is still read as the clean value '830102'.
                rig.Sampler.Arm("nul", 1);
                Assert.Contains("R83 Acknowledged -> '830102'", rig.Do("send R83", "^R83 Ack"));
            }
        }

        [Fact]
        public void TimeoutReconnectsAndTheLinkGoesOn()
        {
            using (SamplerRig rig = new SamplerRig())
            {
                rig.Do(null, "^connect");
                rig.Sampler.Arm("silent", 1);
                Assert.Contains("TIMEOUT", rig.Do("send R83", "^R83 Timeout"));
                Assert.Contains("R10 Acknowledged", rig.Do("send R10", "^R10"));
            }
        }

        [Fact]
        public void HundredthSuccessiveErrorForcesDisconnect()
        {
            using (SamplerRig rig = new SamplerRig())
            {
                rig.Do(null, "^connect");
                rig.Sampler.Arm("corrupt", 100);
                // One hundred consecutive errors take a long time to run through, hence the 60 s
                // limit.
                string run = rig.Do("repeat 100 R10", "^disconnect", 60000);
                Assert.Contains("FORCE DISCONNECT: ERROR: To many communication errors", run);
                Assert.Contains("connected: False", run);
            }
        }

        [Fact]
        public void PortNoneGivesNoConnectionAndNotConnectedResults()
        {
            ConfigurationParser config = new ConfigurationParser("<Configuration><Communication><Port>None</Port></Communication></Configuration>");
            ECommunicationResult result = ECommunicationResult.Acknowledged;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // With port None, Connect fails. SendCommand still calls the callback, with
                // NotConnected.
                BrimerelSamplerSerialCommunication comm = new BrimerelSamplerSerialCommunication(config, null, null, m => { });
                Assert.False(comm.Connect());
                comm.SendCommand(new BrimerelSamplerCommand("R10", (r, c) => { result = r; done.Set(); }));
                // Waits up to 5 s for the callback before result is checked.
                Assert.True(done.WaitOne(5000));
            }
            Assert.Equal(ECommunicationResult.NotConnected, result);
        }

        [Theory]
        [InlineData("10FFEC", 2, 4, true, -20)]
        [InlineData("10FFEC", 2, 4, false, 65516)]
        [InlineData("107FFF", 2, 4, true, 32767)]
        [InlineData("10ZZEC", 2, 4, true, ParseBrimerelSamplerResponse._INVALID_HEX)]
        [InlineData("10FF", 2, 4, false, ParseBrimerelSamplerResponse._INVALID_HEX)]
        public void HexReplies(string response, int start, int length, bool signed, int expected)
        {
            Assert.Equal(expected, ParseBrimerelSamplerResponse.ExtractHexValue(response, start, length, signed));
            Assert.Equal(expected != ParseBrimerelSamplerResponse._INVALID_HEX, ParseBrimerelSamplerResponse.IsHexValue(response, start, length));
        }

        [Fact]
        public void DecimalReplies()
        {
            // Digits 2 to 5 of "820003" read as decimal give 3; any non-digit gives _INVALID_HEX.
            Assert.Equal(3, ParseBrimerelSamplerResponse.ExtractDecimalValue("820003", 2, 4));
            Assert.Equal(ParseBrimerelSamplerResponse._INVALID_HEX, ParseBrimerelSamplerResponse.ExtractDecimalValue("82003x", 2, 4));
            Assert.False(ParseBrimerelSamplerResponse.IsDecimalValue("82003x", 2, 4));
        }
    }
}
