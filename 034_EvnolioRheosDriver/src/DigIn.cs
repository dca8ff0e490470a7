/*
 * Represents one digital input by its index and forwards every read and write to the low-level
 * wrapper, so each property access is a fresh device request and nothing is cached here.
 */
namespace Evnolio.Rheos.Driver
{
    /// <summary />
    public class DigIn
    {
        private int _index;
        private LowLevelCommWrapper _lowLevelCommWrapper;

        /// <summary>
        /// Internal, so only code in this assembly creates instances, each bound to one wrapper and
        /// one index.
        /// </summary>
        internal DigIn(LowLevelCommWrapper lowLevelCommWrapper, int index)
        {
            _index = index;
            _lowLevelCommWrapper = lowLevelCommWrapper;
        }

        /// <summary />
        public bool Active
        {
            get
            {
                return _lowLevelCommWrapper.GetDigInState(_index);
            }
        }

        /// <summary />
        public DigInProgram Program
        {
            get
            {
                return _lowLevelCommWrapper.GetDigInProgram(_index);
            }

            set
            {
                _lowLevelCommWrapper.SetDigInProgram(_index, value);
            }
        }
    }
}
