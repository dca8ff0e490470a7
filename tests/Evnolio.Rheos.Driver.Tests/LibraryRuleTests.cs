using System;
using System.Threading;
using Xunit;

namespace Evnolio.Rheos.Driver.Tests
{
    /// <summary>Rules of the library that need no pump.</summary>
    public class LibraryRuleTests
    {
        /// <summary>
        /// Builds an unlock code from four seeds: low byte of a, second byte of b, low byte of c in
        /// the third byte, second byte of d in the top byte. Seeds 0x1234, 0x5678, 0x9ABC, 0xDEF0
        /// give 0xDEBC5634.
        /// </summary>
        static uint Code(uint a, uint b, uint c, uint d)
        {
            return (a & 0xFF) | (b & 0xFF00) | ((c & 0xFF) << 16) | ((d & 0xFF00) << 16);
        }

        [Fact]
        public void Unlock_takes_only_the_codes_of_the_current_seeds_and_wrong_codes_renew_them()
        {
            LowLevelCommWrapper wrapper = new LowLevelCommWrapper();
            uint s1, s2, s3, s4, t1, t2, t3, t4;
            wrapper.GetUnlockSeeds(out s1, out s2, out s3, out s4);
            // Each code rotates the seeds by one; the last one is flipped by XOR 1, so exactly one
            // of the four codes is wrong.
            Assert.False(wrapper.Unlock(Code(s1, s2, s3, s4), Code(s4, s1, s2, s3), Code(s3, s4, s1, s2), Code(s2, s3, s4, s1) ^ 1));
            Assert.True(wrapper.Locked);
            // the failed attempt made new seeds, so the codes of the old ones no longer fit
            Assert.False(wrapper.Unlock(Code(s1, s2, s3, s4), Code(s4, s1, s2, s3), Code(s3, s4, s1, s2), Code(s2, s3, s4, s1)));
            wrapper.GetUnlockSeeds(out t1, out t2, out t3, out t4);
            // Codes built from the fresh seeds are accepted.
            Assert.True(wrapper.Unlock(Code(t1, t2, t3, t4), Code(t4, t1, t2, t3), Code(t3, t4, t1, t2), Code(t2, t3, t4, t1)));
            Assert.False(wrapper.Locked);
            // Lock must restore the locked state after a successful unlock.
            wrapper.Lock();
            Assert.True(wrapper.Locked);
        }

        [Fact]
        public void Errors_and_states_read_their_texts_from_the_resources()
        {
            Assert.Equal("The pump is locked: this setting is protected.", new CommWrapperException(CommWrapperException.Locked).Message);
            // Active status flags are joined with " | ".
            Assert.Equal("Gradient | Paused", new Status(StatusCode.Gradient | StatusCode.Paused).ToString());
            Assert.Equal("High pressure error", new Error(ErrorCode.HighPressureError).ToString());
        }

        [Fact]
        public void A_serial_port_that_fails_to_open_leaves_its_access_free_for_others()
        {
            // A random suffix gives a device path that does not exist, so Attach fails.
            string port = "/tmp/p034-none-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string name = (string)typeof(CommWrapper).Assembly.GetType("Evnolio.Rheos.Driver.CommDeviceDefinitions")
                .GetMethod("GetAccessorMutexName").Invoke(null, new object[] { port });
            // The test opens the same named mutex that guards the port, without owning it.
            using (Mutex access = new Mutex(false, name))
            {
                CommWrapper wrapper = new CommWrapper { CommType = new CommType(CommTypeCode.Serial), Id = port };
                Assert.ThrowsAny<Exception>(() => wrapper.Attach());
                bool free = false;
                // The check runs on another thread because a mutex is reentrant for its owner. A
                // WaitOne on the test thread would succeed even if Attach had kept it. The release
                // stops the mutex from being left abandoned.
                Thread other = new Thread(() => { free = access.WaitOne(0); if (free) access.ReleaseMutex(); });
                other.Start();
                other.Join();
                Assert.True(free);
            }
        }

        [Fact]
        public void Simulation_offers_one_fixed_id_and_a_detached_pump_refuses_queries()
        {
            CommWrapperIdCollection ids = new CommWrapperIdCollection(new CommType(CommTypeCode.Simulation));
            Assert.Equal(1, ids.Count);
            Assert.Equal("12345", ids[0]);
            // Queries on a wrapper that was never attached throw NotAttached.
            CommWrapperException error = Assert.Throws<CommWrapperException>(() => new CommWrapper().LowLevelCommWrapper.IsNpg);
            Assert.Equal(CommWrapperException.NotAttached, error.Code);
        }
    }
}
