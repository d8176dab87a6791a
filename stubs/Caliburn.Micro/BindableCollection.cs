// Stands in for Caliburn.Micro's BindableCollection<T> (Caliburn.Micro is not served by any
// registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// An ObservableCollection whose adds, removes and clears are made on the UI thread, so
    /// background threads can add to a bound list.
    /// </summary>
    public class BindableCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        #region Protected Methods

        protected override void InsertItem(int index, T item)
        {
            Execute.OnUIThread(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            Execute.OnUIThread(() => base.RemoveItem(index));
        }

        protected override void ClearItems()
        {
            Execute.OnUIThread(() => base.ClearItems());
        }

        #endregion
    }
}
