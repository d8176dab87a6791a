/*
 * Checks how the folder provider names and creates the user and common application folders. The
 * user data root is moved to a fresh temp path through XDG_CONFIG_HOME. The constructor sets the
 * variable for each test, and Dispose restores the old value and deletes the temp tree. Expected
 * paths end in the entry assembly's company and product.
 */
using System;
using System.IO;
using System.Reflection;
using Ralvenor.Fennedor.Libraries.Providers.Folder;
using Xunit;

namespace SMLTerminal17.Tests.Provider
{
    /// <summary>
    /// The folder tests move the user's application data (XDG_CONFIG_HOME) for the whole process,
    /// so they run alone.
    /// </summary>
    [CollectionDefinition(nameof(AppFolderCollection), DisableParallelization = true)]
    public class AppFolderCollection
    {
    }

    [Collection(nameof(AppFolderCollection))]
    public class AppFolderTests : IDisposable
    {
        /// <summary>
        /// Only a path: nothing creates it here, so Dispose deletes it only when a test made it.
        /// </summary>
        private readonly string _Home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Null when the variable was unset; setting null in Dispose then removes it again.
        /// </summary>
        private readonly string _SavedConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public AppFolderTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _Home);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _SavedConfigHome);
            if (Directory.Exists(_Home))
            {
                Directory.Delete(_Home, true);
            }
        }

        /// <summary>
        /// Gives the two-level relative path, company then product, that both the main and the
        /// common folder end in.
        /// </summary>
        private static string CompanyAndProduct()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            return Path.Combine(entry.GetCustomAttribute<AssemblyCompanyAttribute>().Company, entry.GetCustomAttribute<AssemblyProductAttribute>().Product);
        }

        [Fact]
        public void CreatesMainFolderAndSubFolders_NamedByEntryCompanyAndProduct()
        {
            string main = Path.Combine(_Home, CompanyAndProduct());

            RalvenorAppFolder.CreateMainAppFolder();
            string logs = RalvenorAppFolder.CreateMainSubFolder("logs");

            Assert.Equal(main, RalvenorAppFolder.BuildFullMainAppFolderName());
            Assert.True(Directory.Exists(main));
            Assert.Equal(Path.Combine(main, "logs"), logs);
            Assert.True(Directory.Exists(logs));
            // DoNotVerify yields the common path even when that directory is absent; only the name
            // is compared here.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.DoNotVerify), CompanyAndProduct()),
                         RalvenorAppFolder.BuildFullCommonAppFolderName());
        }

        [Fact]
        public void SubFolderNames_RelativeUnderMainFolder_AbsoluteAsTheyAre()
        {
            string absolute = Path.Combine(_Home, "elsewhere");

            Assert.Equal(Path.Combine(_Home, CompanyAndProduct(), "lists"), RalvenorAppFolder.BuildFullMainSubFolderName("lists"));
            // An absolute name comes back unchanged, and building it creates no directory.
            Assert.Equal(absolute, RalvenorAppFolder.BuildFullMainSubFolderName(absolute));
            Assert.False(Directory.Exists(absolute));
        }

        [Fact]
        public void CreateMainSubFolder_ThrowsWhenAFileIsInTheWay()
        {
            RalvenorAppFolder.CreateMainAppFolder();
            // A file takes the subfolder's name, so creating the directory must fail with
            // IOException or a subclass of it.
            File.WriteAllText(RalvenorAppFolder.BuildFullMainSubFolderName("taken"), "");

            Assert.ThrowsAny<IOException>(() => RalvenorAppFolder.CreateMainSubFolder("taken"));
        }
    }
}
