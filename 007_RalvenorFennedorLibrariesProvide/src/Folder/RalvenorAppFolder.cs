using System;
using System.IO;
using System.Reflection;

namespace Ralvenor.Fennedor.Libraries.Providers.Folder
{
    /// <summary>
    /// The application's folders: the main folder under the user's application data and the
    /// common folder under the common application data, each named by the entry assembly's
    /// company and product (e.g. ApplicationData\Company\Product).
    /// </summary>
    public static class RalvenorAppFolder
    {
        #region Main folder

        /// <summary>
        /// Full name of the per-user main application folder.
        /// </summary>
        public static string BuildFullMainAppFolderName()
        {
            return BuildAppFolderName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
        }

        /// <summary>
        /// Creates the main application folder (and its parents) if it does not exist.
        /// </summary>
        public static void CreateMainAppFolder()
        {
            Directory.CreateDirectory(BuildFullMainAppFolderName());
        }

        /// <summary>
        /// Full name of a sub-folder: a relative name is resolved against the main application
        /// folder, an absolute one is taken as it is.
        /// </summary>
        public static string BuildFullMainSubFolderName(string subFolder)
        {
            return Path.GetFullPath(Path.Combine(BuildFullMainAppFolderName(), subFolder));
        }

        /// <summary>
        /// Creates the sub-folder (see BuildFullMainSubFolderName) and returns its full name.
        /// </summary>
        public static string CreateMainSubFolder(string subFolder)
        {
            string fullName = BuildFullMainSubFolderName(subFolder);
            Directory.CreateDirectory(fullName);
            return fullName;
        }

        #endregion

        #region Common folder

        /// <summary>
        /// Full name of the application folder shared by all users.
        /// </summary>
        public static string BuildFullCommonAppFolderName()
        {
            return BuildAppFolderName(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.DoNotVerify));
        }

        /// <summary>
        /// Creates the common application folder (and its parents) if it does not exist.
        /// </summary>
        public static void CreateCommonAppFolder()
        {
            Directory.CreateDirectory(BuildFullCommonAppFolderName());
        }

        #endregion

        #region Private Methods

        private static string BuildAppFolderName(string root)
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            AssemblyCompanyAttribute company = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));

            return Path.Combine(root, company.Company, product.Product);
        }

        #endregion
    }
}
