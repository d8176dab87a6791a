// Stands in for Caliburn.Micro's ViewLocator (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Finds the view of a view model by name: Xxx.ViewModels.YyyViewModel shows as
    /// Xxx.Views.YyyView from the view model's assembly.
    /// </summary>
    internal static class ViewLocator
    {
        #region Internal Methods

        /// <summary>
        /// Creates the model's view with the model as its DataContext; a TextBlock saying so when
        /// there is no such view.
        /// </summary>
        internal static UIElement LocateForModel(object model)
        {
            Type modelType = model.GetType();
            string viewName = modelType.FullName.Replace(".ViewModels.", ".Views.");
            if (viewName.EndsWith("ViewModel"))
            {
                viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            }

            Type viewType = modelType.Assembly.GetType(viewName);
            if (viewType == null)
            {
                return new TextBlock { Text = string.Format("Cannot find view for {0}.", modelType) };
            }

            FrameworkElement view = (FrameworkElement)Activator.CreateInstance(viewType);
            view.DataContext = model;
            return view;
        }

        #endregion
    }
}
