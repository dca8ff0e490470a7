// Stand-in for the data system's service locator: a ServiceSetup names the services to register,
// a ServiceLocatorScope makes them current until it is disposed (scopes nest), and
// ServiceLocator.GetService finds the one registered for a type in the innermost scope that has it.
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Common
{
    public class ServiceRegistrar
    {
        internal readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        /// <summary>The data system's default services; the stand-in has none beyond those registered.</summary>
        public void RegisterDefaultServices()
        {
        }

        public void RegisterSingleton<T>(T service)
        {
            Services[typeof(T)] = service;
        }
    }

    public class ServiceSetup
    {
        private readonly Action<ServiceRegistrar> _register;

        public ServiceSetup(Action<ServiceRegistrar> register)
        {
            _register = register;
        }

        internal Dictionary<Type, object> Build()
        {
            var registrar = new ServiceRegistrar();
            _register(registrar);
            return registrar.Services;
        }
    }

    public sealed class ServiceLocatorScope : IDisposable
    {
        [ThreadStatic] private static List<ServiceLocatorScope> t_scopes;
        internal readonly Dictionary<Type, object> Services;
        private bool _disposed;

        public ServiceLocatorScope(ServiceSetup setup)
        {
            Services = setup.Build();
            Scopes.Add(this);
        }

        internal static List<ServiceLocatorScope> Scopes => t_scopes ?? (t_scopes = new List<ServiceLocatorScope>());

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Scopes.Remove(this);
            foreach (object service in Services.Values)
                (service as IDisposable)?.Dispose();
        }
    }

    public static class ServiceLocator
    {
        public static T GetService<T>()
        {
            var scopes = ServiceLocatorScope.Scopes;
            for (int i = scopes.Count - 1; i >= 0; i--)
                if (scopes[i].Services.TryGetValue(typeof(T), out object service))
                    return (T)service;
            throw new InvalidOperationException("No service " + typeof(T).FullName + " is registered in the current scope.");
        }
    }

    /// <summary>Organisation unit of the instrument server, as the licence server knows it.</summary>
    public static class DiscoveryUpdaterHelper
    {
        public static readonly Guid InstrumentServerOrgUnitId = new Guid("00000000-0000-0000-0000-000000000001");
    }
}
