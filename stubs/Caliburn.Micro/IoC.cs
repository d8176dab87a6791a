// Stands in for Caliburn.Micro's IoC (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The service locator; BootstrapperBase.Initialize points it at the bootstrapper's container.
    /// </summary>
    public static class IoC
    {
        #region Fields

        /// <summary>
        /// Returns the instance for a service type and key.
        /// </summary>
        public static Func<Type, string, object> GetInstance = (service, key) =>
        {
            throw new InvalidOperationException("IoC is not initialized.");
        };

        /// <summary>
        /// Returns all instances of a service type.
        /// </summary>
        public static Func<Type, IEnumerable<object>> GetAllInstances = service =>
        {
            throw new InvalidOperationException("IoC is not initialized.");
        };

        /// <summary>
        /// Satisfies the imports of an existing instance.
        /// </summary>
        public static Action<object> BuildUp = instance =>
        {
            throw new InvalidOperationException("IoC is not initialized.");
        };

        #endregion
    }
}
