// Stands in for Caliburn.Micro's ActionMessage (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    /// <summary>
    /// Calls a method of the view model when its trigger fires. The target is the first
    /// DataContext, from the element up its parents, that has a public method of that name taking
    /// as many parameters as given. A bool property Can&lt;Method&gt; on the target enables and
    /// disables the element and is checked before each call.
    /// </summary>
    public class ActionMessage : TriggerAction<FrameworkElement>
    {
        #region Fields

        private readonly List<string> _Parameters = new List<string>();

        private object _Target;

        private MethodInfo _Method;

        private PropertyInfo _Guard;

        #endregion

        #region Properties

        /// <summary>
        /// The name of the method to call.
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// The argument texts, as written in Message.Attach.
        /// </summary>
        internal List<string> Parameters
        {
            get { return _Parameters; }
        }

        #endregion

        #region Protected Methods

        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnElementLoaded;
            AssociatedObject.Unloaded += OnElementUnloaded;
            AssociatedObject.DataContextChanged += OnElementDataContextChanged;
            UpdateTarget();
        }

        protected override void Invoke(object parameter)
        {
            if (_Method == null)
            {
                UpdateTarget();
            }
            if (_Method == null)
            {
                throw new InvalidOperationException(string.Format("No target found for method {0}.", MethodName));
            }
            if (_Guard != null && !(bool)_Guard.GetValue(_Target))
            {
                return;
            }

            ParameterInfo[] parameterInfos = _Method.GetParameters();
            object[] arguments = new object[parameterInfos.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                arguments[i] = CoerceValue(parameterInfos[i].ParameterType, ResolveParameter(_Parameters[i], parameter));
            }
            _Method.Invoke(_Target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        #endregion

        #region Private Methods

        private void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            UpdateTarget();
        }

        private void OnElementUnloaded(object sender, RoutedEventArgs e)
        {
            ReleaseTarget();
        }

        private void OnElementDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateTarget();
        }

        /// <summary>
        /// Finds the target and method, and follows the guard property if there is one.
        /// </summary>
        private void UpdateTarget()
        {
            ReleaseTarget();

            object checkedContext = null;
            DependencyObject element = AssociatedObject;
            while (element != null)
            {
                object context = (element as FrameworkElement)?.DataContext ?? (element as FrameworkContentElement)?.DataContext;
                if (context != null && context != checkedContext)
                {
                    MethodInfo method = context.GetType().GetMethods()
                        .FirstOrDefault(m => m.Name == MethodName && m.GetParameters().Length == _Parameters.Count);
                    if (method != null)
                    {
                        _Target = context;
                        _Method = method;
                        break;
                    }
                    checkedContext = context;
                }
                // A context menu is not in its owner's tree; go on at the element it opened on.
                if (element is ContextMenu contextMenu && contextMenu.PlacementTarget != null)
                {
                    element = contextMenu.PlacementTarget;
                }
                else
                {
                    element = ((element is Visual) ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
                }
            }

            if (_Target == null)
            {
                return;
            }
            _Guard = _Target.GetType().GetProperty("Can" + MethodName);
            if (_Guard != null)
            {
                if (_Target is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged += OnTargetPropertyChanged;
                }
                AssociatedObject.IsEnabled = (bool)_Guard.GetValue(_Target);
            }
        }

        private void ReleaseTarget()
        {
            if (_Guard != null && _Target is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged -= OnTargetPropertyChanged;
            }
            _Target = null;
            _Method = null;
            _Guard = null;
        }

        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_Guard != null && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _Guard.Name))
            {
                AssociatedObject.IsEnabled = (bool)_Guard.GetValue(_Target);
            }
        }

        /// <summary>
        /// The value of one argument text; a special value may be followed by a property path
        /// ($dataContext.ListNo).
        /// </summary>
        private object ResolveParameter(string text, object eventArgs)
        {
            if (text.StartsWith("$"))
            {
                string[] path = text.Split('.');
                object value;
                switch (path[0].ToLowerInvariant())
                {
                    case "$eventargs":
                        value = eventArgs;
                        break;
                    case "$datacontext":
                        value = AssociatedObject.DataContext;
                        break;
                    case "$this":
                        // The element's default property (its convention's parameter property).
                        value = AssociatedObject.GetValue(ConventionManager.GetElementConvention(AssociatedObject.GetType()).ParameterProperty);
                        break;
                    default:
                        return text;
                }
                for (int i = 1; i < path.Length && value != null; i++)
                {
                    value = value.GetType().GetProperty(path[i]).GetValue(value);
                }
                return value;
            }
            if (text.Length >= 2 && text.StartsWith("'") && text.EndsWith("'"))
            {
                return text.Substring(1, text.Length - 2);
            }
            return text;
        }

        /// <summary>
        /// Converts an argument to the parameter's type (texts through the type's converter).
        /// </summary>
        private static object CoerceValue(Type destinationType, object value)
        {
            if (value == null || destinationType.IsInstanceOfType(value))
            {
                return value;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(destinationType);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            return Convert.ChangeType(value, destinationType, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
