// Stand-in for the Windows runtime's packaged startup task (Windows.ApplicationModel.StartupTask),
// which runs a packaged app at sign-in. This one keeps the task as a value under the user's Run
// key, named by the task id and holding the running program's path.
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Windows.ApplicationModel
{
    public enum StartupTaskState
    {
        Disabled,
        Enabled
    }

    public sealed class StartupTask
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        private StartupTask(string taskId)
        {
            TaskId = taskId;
        }

        public string TaskId { get; }

        public StartupTaskState State
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey))
                {
                    return key?.GetValue(TaskId) != null ? StartupTaskState.Enabled : StartupTaskState.Disabled;
                }
            }
        }

        public static Task<StartupTask> GetAsync(string taskId)
        {
            return Task.FromResult(new StartupTask(taskId));
        }

        public Task<StartupTaskState> RequestEnableAsync()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.SetValue(TaskId, "\"" + System.Reflection.Assembly.GetEntryAssembly()?.Location + "\"");
            }
            return Task.FromResult(State);
        }

        public void Disable()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
            {
                key?.DeleteValue(TaskId, false);
            }
        }
    }
}
