/*
 * Runs as a child process that loads a component from a DLL and serves it over interprocess
 * communication. Main reads the parent's process id, a pipe name and a DLL path from its
 * arguments, then creates the first concrete class implementing IComponentReflection<ILogger> and
 * gives it the shared logger. That component and a ParentMonitor for the parent id go to
 * ProcessHandlerServer, which is started on a named IPC server. Exceptions escaping these steps
 * are logged, not rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Jalnetro.Components.Common.ComponentInterfaces;
using Jalnetro.Components.InterprocessCommunication;
using Jalnetro.Components.Logger;
using Jalnetro.Components.ProcessHandler;

namespace Jalnetro.Components.ProcessHandler.DemoProcess
{
    internal class Program
    {
        private static ProcessHandlerServer _consoleProcessHandler;
        private static IComponentReflection<ILogger> _component;
        private static ILogger _logger;

        static async Task Main(string[] args)
        {
            try
            {
                _logger = new ProcessLogger();

                _logger.Debug("External process started");
                int parentPid = 0;
                string pipeName = string.Empty;
                string dllPath = string.Empty;

                if (args.Length > 0)
                {
                    // Arguments are positional: parent pid, pipe name, DLL path. Each failed check
                    // logs an error and returns, ending the process.
                    if (int.TryParse(args[0], out int parent)) 
                    {
                        parentPid = parent;
                    }
                    else
                    {
                        _logger.Error("Parent pid could not be parsed");
                        return;
                    }

                    pipeName = args[1];
                    if (string.IsNullOrWhiteSpace(pipeName))
                    {
                        _logger.Error("Pipeline name is empty");
                        return;
                    }

                    dllPath = args[2];
                    if (string.IsNullOrWhiteSpace(dllPath))
                    {
                        _logger.Error("DLL path is null or whitespace.");
                        return;
                    }

                    if (!File.Exists(dllPath))
                    {
                        _logger.Error("DLL path is not valid.");
                        return;
                    }
                }

                _logger.Debug("Trying to load in dll assembly.");
                var assembly = Assembly.LoadFrom(dllPath);
                // FirstOrDefault takes whichever matching type GetTypes yields first. Abstract
                // classes and interfaces are excluded because Activator.CreateInstance needs a
                // concrete type with a parameterless constructor.
                var componentType = assembly.GetTypes().FirstOrDefault(t =>
                    typeof(IComponentReflection<ILogger>).IsAssignableFrom(t) &&
                    t.IsClass && !t.IsAbstract);

                if (componentType == null)
                {
                    _logger.Error("Did not find proper object.", new InvalidOperationException(
                        "No valid IProcessor implementation found in " + dllPath));
                    return;
                }

                _component = (IComponentReflection<ILogger>)Activator.CreateInstance(componentType);
                _component.SetLogger(_logger);

                _consoleProcessHandler = new ProcessHandlerServer(new ParentMonitor(parentPid), _component, _logger);

                IIPCServer transportServer = new IPCServer(pipeName, false);
                
                // The ready marker is written after the component and server objects exist, but
                // before the IPC server starts.
                Console.WriteLine("PROCESS_READY");

                // Awaiting this keeps Main, and so the process, alive while the server runs.
                await _consoleProcessHandler.CreateAndStartIpcServer(transportServer);
            }
            catch (Exception ex)
            {
                _logger.Error("Error in process main", ex);
            }
        }
    }
}
