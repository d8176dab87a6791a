// Stands in for Caliburn.Micro's View attached properties (Caliburn.Micro is not served by any
// registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// View.Model on a ContentControl shows the located view of the bound view model
    /// (XAML: cal:View.Model="{Binding Xxx}").
    /// </summary>
    public static class View
    {
        #region Fields

        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        #endregion

        #region Public Methods

        public static object GetModel(DependencyObject d)
        {
            return d.GetValue(ModelProperty);
        }

        public static void SetModel(DependencyObject d, object value)
        {
            d.SetValue(ModelProperty, value);
        }

        #endregion

        #region Private Methods

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ContentControl host = (ContentControl)d;
            host.Content = (e.NewValue == null) ? null : ViewLocator.LocateForModel(e.NewValue);
        }

        #endregion
    }
}
