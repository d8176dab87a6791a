// Stands in for Caliburn.Micro's AssemblySource (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System.Reflection;

    /// <summary>
    /// The assemblies the application's parts come from (filled from SelectAssemblies).
    /// </summary>
    public static class AssemblySource
    {
        #region Fields

        public static readonly IObservableCollection<Assembly> Instance = new BindableCollection<Assembly>();

        #endregion
    }
}
