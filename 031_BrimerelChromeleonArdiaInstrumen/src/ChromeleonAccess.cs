/*
 * Starts the connection to Chromeleon. Each instance hooks an assembly resolver, waits until the
 * Chromeleon user and license services are both running, works out the Chromeleon binary directory
 * and then constructs the implementation object. The resolver loads each requested assembly by
 * simple name from that directory, which the static ChromeleonBinPath shares between all
 * instances. If a service is missing, the lookup throws or the directory does not exist,
 * ChromeleonImplementation stays null. Dispose disposes the implementation and removes this
 * instance's resolver hook; without Dispose the finalizer removes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;


namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector
{
    public class ChromeleonAccess : IDisposable
    {
        /// <summary>
        /// Both service names are matched against ServiceController.ServiceName without regard to
        /// case.
        /// </summary>
        private const string s_CmUserService = "ChromeleonUserServer";
        private const string s_CmLicenseService = "ChromeleonLicenseServer";
        private static readonly ILog m_Log;
        private bool m_Disposed;

        /// <summary>
        /// Static, so the last instance to load sets it for every instance and for
        /// OnAssemblyResolve; it stays null until a load has run.
        /// </summary>
        public static string ChromeleonBinPath { get; private set; }

        static ChromeleonAccess()
        {
            m_Log = LogManager.GetLogger("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector");
        }

        public ChromeleonAccess(string chromeleonBinPath = null)
        {
            // Each instance hooks the resolver before it loads the implementation and its
            // Chromeleon assemblies, and unhooks its own hook once, so other instances keep theirs.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            // The directory is looked up and the implementation built only once both services run;
            // otherwise ChromeleonImplementation stays null.
            if (EnsureCmServicesRunning())
            {
                var ct = LoadChromeleonImplementation(chromeleonBinPath);
                if (ct != null)
                    ChromeleonImplementation = ct;
            }
        }

        public IChromeleonAccessImplementation ChromeleonImplementation { get; }

        /// <summary>
        /// Returns true once both services exist and report Running, polling their status every 500
        /// ms until then. Returns false without waiting if either service is not installed, and
        /// false after logging if the lookup throws.
        /// </summary>
        private static bool EnsureCmServicesRunning()
        {
            ServiceController cmUserService = null;
            ServiceController cmLicenseService = null;
            try
            {
                var services = ServiceController.GetServices();
                foreach (var serviceController in services)
                {
                    if (string.Equals(serviceController.ServiceName, s_CmUserService, StringComparison.OrdinalIgnoreCase))
                    {
                        cmUserService = serviceController;
                    }
                    else if (string.Equals(serviceController.ServiceName, s_CmLicenseService, StringComparison.OrdinalIgnoreCase))
                    {
                        cmLicenseService = serviceController;
                    }
                    // Stops the scan as soon as both services have been found.
                    if (cmUserService != null && cmLicenseService != null)
                        break;
                }

                if (cmUserService != null && cmLicenseService != null)
                {
                    while (cmUserService.Status != ServiceControllerStatus.Running || cmLicenseService.Status != ServiceControllerStatus.Running)
                    {
                        cmUserService.Refresh();
                        cmLicenseService.Refresh();
                        Thread.Sleep(500);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                m_Log.Error(e);
            }
            finally
            {
                // The controllers are disposed whether the method returns true, returns false or
                // throws.
                if (cmUserService != null)
                {
                    SafeInvoke(() => cmUserService.Dispose());
                }
                if (cmLicenseService != null)
                {
                    SafeInvoke(() => cmLicenseService.Dispose());
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the action, and logs rather than rethrows any exception it raises.
        /// </summary>
        public static void SafeInvoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                m_Log.Error(ex);
            }
        }

        private static IChromeleonAccessImplementation LoadChromeleonImplementation(string chromeleonBinPath)
        {
            m_Log.Info("Loading Chromeleon Access");
            // A null or empty argument falls back to the default directory next to the executing
            // assembly.
            ChromeleonBinPath = string.IsNullOrEmpty(chromeleonBinPath) ? GetChromeleonBinPath() : chromeleonBinPath;
            // A directory that does not exist leaves ChromeleonImplementation null instead of
            // failing.
            if (string.IsNullOrWhiteSpace(ChromeleonBinPath) || !Directory.Exists(ChromeleonBinPath))
            {
                return null;
            }

            // Constructing the implementation loads the Chromeleon assemblies through
            // OnAssemblyResolve, which by now reads the path set above.
            return new ChromeleonAccessImplementation();
        }

        private static string GetChromeleonBinPath()
        {
            // Appends a parent-directory step, so an assembly in dir\Connector yields
            // dir\Connector\..\, which names dir.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\..\\";
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                if (string.IsNullOrEmpty(ChromeleonBinPath))
                {
                    return null;
                }

                // Keeps only the simple name. For a display name such as "Lib, Culture=neutral",
                // the file looked for is Lib.dll in ChromeleonBinPath.
                var assemblyName = args.Name.Split(',')[0];
                var assemblyPath = Path.Combine(ChromeleonBinPath, assemblyName + ".dll");
                // Returning null lets the runtime go on with its other resolution steps or fail
                // the load.
                return File.Exists(assemblyPath) ? Assembly.LoadFrom(assemblyPath) : null;
            }
            catch (Exception e)
            {
                // Errors go only to Trace, so a failed resolve ends as a null result.
                Trace.WriteLine(e);
            }

            return null;
        }

        public void Dispose()
        {
            // The resolver hook of this instance is removed here or, without Dispose, in the
            // finalizer.
            lock (this)
            {
                // The implementation is disposed on every call, but the hook is removed only on
                // the first call.
                SafeInvoke(() => ChromeleonImplementation?.Dispose());
                if (!m_Disposed)
                    AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
                m_Disposed = true;
                // Suppressing finalization keeps the finalizer from removing the hook a second
                // time.
                GC.SuppressFinalize(this);
            }
        }

        ~ChromeleonAccess()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
        }
    }
}
