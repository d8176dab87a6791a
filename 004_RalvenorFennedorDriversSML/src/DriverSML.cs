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
            var asl = Assembly.GetAssembly(typeof(DriverSML));
            AssemblyFileVersionAttribute ver = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(asl, typeof(AssemblyFileVersionAttribute));
            return ver.Version.ToString();
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns></returns>
        public static string GetDescription()
        {
            // Without AssemblyDescriptionAttribute on the assembly, ver is null and reading
            // Description throws NullReferenceException.
            var asl = Assembly.GetAssembly(typeof(DriverSML));
            AssemblyDescriptionAttribute ver = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(asl, typeof(AssemblyDescriptionAttribute));
            return ver.Description;
        }

    }
}
