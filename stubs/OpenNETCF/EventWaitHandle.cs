// Stand-in for OpenNETCF.Threading (Smart Device Framework, not on NuGet): only the members the
// program calls. As in OpenNETCF, the constructor's out flag is true when the named event already
// existed (the opposite of System.Threading's createdNew).
namespace OpenNETCF.Threading
{
    public enum EventResetMode
    {
        AutoReset = 0,
        ManualReset = 1
    }

    public class EventWaitHandle : System.Threading.EventWaitHandle
    {
        public EventWaitHandle(bool initialState, EventResetMode mode, string name, out bool alreadyExists)
            : this(initialState, mode, name, new bool[1], out alreadyExists)
        {
        }

        private EventWaitHandle(bool initialState, EventResetMode mode, string name, bool[] created, out bool alreadyExists)
            : base(initialState, (System.Threading.EventResetMode)mode, name, out created[0])
        {
            alreadyExists = !created[0];
        }
    }
}
