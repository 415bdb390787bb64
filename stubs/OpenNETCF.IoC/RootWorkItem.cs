// Stand-in for the outside library OpenNETCF.IoC (inversion of control for .NET Compact
// Framework programs), written from the program's calls: one process-wide container holding
// items and smart parts by name and services by type, and building objects through the
// constructor marked [InjectionConstructor], whose [ServiceDependency] parameters it fills with
// services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using OpenNETCF.IoC.UI;

namespace OpenNETCF.IoC
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class InjectionConstructorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ServiceDependencyAttribute : Attribute
    {
    }

    public static class RootWorkItem
    {
        static readonly ManagedObjectCollection<object> items = new ManagedObjectCollection<object>();
        static readonly ServiceCollection services = new ServiceCollection();
        static readonly ManagedObjectCollection<ISmartPart> smartParts = new ManagedObjectCollection<ISmartPart>();

        public static ManagedObjectCollection<object> Items { get { return items; } }

        public static ServiceCollection Services { get { return services; } }

        public static ManagedObjectCollection<ISmartPart> SmartParts { get { return smartParts; } }

        /// <summary>
        /// Builds an object through its injection constructor, or its parameterless one.
        /// </summary>
        internal static object CreateObject(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), false))
                ?? type.GetConstructor(Type.EmptyTypes);
            if (constructor == null)
                throw new MissingMethodException(type.FullName, "injection constructor");
            object[] arguments = constructor.GetParameters()
                .Select(p => p.IsDefined(typeof(ServiceDependencyAttribute), false) ? services.Get(p.ParameterType) : null)
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    /// <summary>
    /// Objects by name. Adding under a name already in use replaces the object held there.
    /// </summary>
    public class ManagedObjectCollection<TItem> where TItem : class
    {
        readonly Dictionary<string, TItem> items = new Dictionary<string, TItem>();

        public T AddNew<T>(string id) where T : TItem
        {
            T item = (T)RootWorkItem.CreateObject(typeof(T));
            items[id] = item;
            return item;
        }

        public void Add(TItem item, string id)
        {
            items[id] = item;
        }

        public TItem Get(string id)
        {
            TItem item;
            items.TryGetValue(id, out item);
            return item;
        }

        public T Get<T>(string id) where T : class
        {
            return Get(id) as T;
        }

        public TItem this[string id]
        {
            get { return Get(id); }
        }
    }

    /// <summary>
    /// One instance per type. A service added on demand is built at its first request; adding it
    /// again drops the instance built so far.
    /// </summary>
    public class ServiceCollection
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddOnDemand<T>()
        {
            services[typeof(T)] = null;
        }

        public T Get<T>() where T : class
        {
            return (T)Get(typeof(T));
        }

        public T GetOrCreate<T>() where T : class
        {
            return (T)(Get(typeof(T)) ?? (services[typeof(T)] = RootWorkItem.CreateObject(typeof(T))));
        }

        internal object Get(Type type)
        {
            object service;
            if (services.TryGetValue(type, out service) && service == null)
                services[type] = service = RootWorkItem.CreateObject(type);
            return service;
        }
    }
}
