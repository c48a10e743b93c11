using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Jalnetro.Components.ProcessHandler
{
    /// <summary>
    /// Watches the parent process, so the host does not outlive it.
    /// </summary>
    public class ParentMonitor
    {
        private const int PollMilliseconds = 500;
        private readonly int _parentPid;

        public ParentMonitor(int parentPid)
        {
            _parentPid = parentPid;
        }

        /// <summary>
        /// Completes once the parent process is gone; at once when it cannot be found.
        /// </summary>
        public async Task WaitForParentExitAsync()
        {
            while (IsParentAlive())
            {
                await Task.Delay(PollMilliseconds);
            }
        }

        private bool IsParentAlive()
        {
            try
            {
                using (var parent = Process.GetProcessById(_parentPid))
                {
                    return !parent.HasExited;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
