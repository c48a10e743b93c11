/*
 * Hosts a component in a child process: each IPC message is passed by reflection to a public
 * one-string-argument method of the component whose name matches the message type, and that
 * method's result becomes the reply. CreateAndStartIpcServer stores the server that
 * OnMessageReceived later disconnects, so the handler must not run before it. The server's run is
 * raced against the parent's exit, and the server is disconnected when the parent goes first. A
 * CLOSING message ends the run from inside the handler.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Jalnetro.Components.Common.ComponentInterfaces;
using Jalnetro.Components.InterprocessCommunication;
using Jalnetro.Components.Logger;

namespace Jalnetro.Components.ProcessHandler
{
    /// <summary>
    /// Serves the loaded component over the pipe while the parent process lives.
    /// </summary>
    public class ProcessHandlerServer
    {
        private readonly ParentMonitor _parentMonitor;
        private readonly IComponentReflection<ILogger> _component;
        private readonly ILogger _logger;
        private IIPCServer _server;

        public ProcessHandlerServer(ParentMonitor parentMonitor, IComponentReflection<ILogger> component, ILogger logger)
        {
            _parentMonitor = parentMonitor;
            _component = component;
            _logger = logger;
        }

        /// <summary>
        /// Answers each message through the component until the client sends CLOSING or the parent
        /// process ends.
        /// </summary>
        public async Task CreateAndStartIpcServer(IIPCServer server)
        {
            _server = server;
            _server.MessageReceived += OnMessageReceived;

            Task serverTask = _server.Start();
            Task finished = await Task.WhenAny(serverTask, _parentMonitor.WaitForParentExitAsync());
            if (finished != serverTask)
            {
                _logger.Debug("Parent process has ended.");
                _server.Disconnect();
            }
            else
            {
                // Awaiting the finished task rethrows any exception the server ended with, which
                // WhenAny alone does not.
                await serverTask;
            }
            _logger.Debug("External process ending.");
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            if (string.Equals(e.MessageType, MessageTypes.Closing, StringComparison.OrdinalIgnoreCase))
            {
                // The reply is still written; the server then leaves its loop.
                e.Response = MessageTypes.Closing;
                _server.Disconnect();
                return;
            }

            // Underscores are dropped so that GET_TEXT becomes GETTEXT, which matches a method
            // GetText(string) case-insensitively.
            string name = e.MessageType.Replace("_", "");
            MethodInfo method = _component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
            if (method == null)
            {
                // An unknown type is flagged as an error and leaves Response unset.
                _logger.Error("No component method answers " + e.MessageType);
                e.IsError = true;
                return;
            }

            try
            {
                // Invoke wraps the component's exception in TargetInvocationException, so the
                // inner one is logged; a null return leaves Response null.
                e.Response = method.Invoke(_component, new object[] { e.Message })?.ToString();
            }
            catch (TargetInvocationException ex)
            {
                _logger.Error("Component failed on " + e.MessageType, ex.InnerException);
                e.IsError = true;
            }
        }
    }
}
