// Stands in for Caliburn.Micro's ConventionManager and ElementConvention (Caliburn.Micro is not
// served by any registry; only Caliburn.Micro.Core 5 is, whose async API is not what this code
// calls).
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interactivity;
    using TriggerBase = System.Windows.Interactivity.TriggerBase;

    /// <summary>
    /// What an element type does in Message.Attach: its default event (the trigger used when only
    /// the action is given) and its default property (what $this passes).
    /// </summary>
    public class ElementConvention
    {
        #region Fields

        /// <summary>
        /// The property whose value $this passes.
        /// </summary>
        public DependencyProperty ParameterProperty;

        /// <summary>
        /// Creates the trigger of the default event.
        /// </summary>
        public Func<TriggerBase> CreateTrigger;

        #endregion
    }

    /// <summary>
    /// The element conventions, looked up by element type (else its nearest base type).
    /// </summary>
    public static class ConventionManager
    {
        #region Fields

        private static readonly Dictionary<Type, ElementConvention> _ElementConventions = new Dictionary<Type, ElementConvention>();

        #endregion

        #region Constructors

        static ConventionManager()
        {
            AddElementConvention<FrameworkElement>(FrameworkElement.DataContextProperty, "Loaded");
            AddElementConvention<ButtonBase>(FrameworkElement.DataContextProperty, "Click");
            AddElementConvention<MenuItem>(FrameworkElement.DataContextProperty, "Click");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The convention of the element type or of its nearest base type that has one.
        /// </summary>
        public static ElementConvention GetElementConvention(Type elementType)
        {
            while (elementType != null)
            {
                ElementConvention convention;
                if (_ElementConventions.TryGetValue(elementType, out convention))
                {
                    return convention;
                }
                elementType = elementType.BaseType;
            }
            return null;
        }

        #endregion

        #region Private Methods

        private static void AddElementConvention<T>(DependencyProperty parameterProperty, string eventName)
        {
            _ElementConventions[typeof(T)] = new ElementConvention
            {
                ParameterProperty = parameterProperty,
                CreateTrigger = () => new System.Windows.Interactivity.EventTrigger { EventName = eventName }
            };
        }

        #endregion
    }
}
