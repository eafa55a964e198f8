/*
 * Internal flag values for ContentLoader's thread tracking, named like
 * System.Threading.ThreadState; ContentLoader uses only Running and Aborted.
 */
namespace HTTPUtils.Provider.Content
{
    enum ThreadState
    {
        Aborted,
        AbortRequested,
        Background,
        Running,
        Stopped,
        StopRequested,
        Suspended,
        SuspendRequested,
        Unstarted,
        WaitSleepJoin,
    }

}
