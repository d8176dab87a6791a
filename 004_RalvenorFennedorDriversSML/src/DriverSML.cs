using System;

using System.Reflection;

namespace Ralvenor.Fennedor.Drivers.SML
{
    public class DriverSML
    {
        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            // Reads the attribute from the assembly holding this class; without
            // AssemblyFileVersionAttribute, ver is null and this throws NullReferenceException.
            var assembly = Assembly.GetAssembly(typeof(DriverSML));
            AssemblyFileVersionAttribute ver = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
            return ver.Version;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public static string GetDescription()
        {
            // Without AssemblyDescriptionAttribute on the assembly, description is null and reading
            // Description throws NullReferenceException.
            var assembly = Assembly.GetAssembly(typeof(DriverSML));
            AssemblyDescriptionAttribute description = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));
            return description.Description;
        }

    }
}
