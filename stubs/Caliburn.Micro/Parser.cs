// Stands in for Caliburn.Micro's Parser (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Interactivity;
    using TriggerBase = System.Windows.Interactivity.TriggerBase;

    /// <summary>
    /// Parses Message.Attach texts: messages separated by ';', each "[Event E] = [Action M(args)]"
    /// or just the action ("[Action M(args)]" or "M(args)"), which fires on the element's default
    /// event. Arguments are separated by ',': $eventArgs, $dataContext, $this (each may go on with a
    /// property path, $dataContext.ListNo), 'text' or a literal such as a number.
    /// </summary>
    public static class Parser
    {
        #region Fields

        private static readonly Regex _LongFormat = new Regex(@"^\s*(\[[^\]]*\])\s*=\s*\[([^\]]*)\]\s*$");

        /// <summary>
        /// Creates the trigger of a message from its trigger text ("[Event Click]", brackets
        /// included), or the element's default trigger when the text is null. Replaceable, so an
        /// application can add its own trigger kinds.
        /// </summary>
        public static Func<DependencyObject, string, TriggerBase> CreateTrigger = (target, triggerText) =>
        {
            if (triggerText == null)
            {
                return ConventionManager.GetElementConvention(target.GetType()).CreateTrigger();
            }

            string eventName = triggerText.Replace("[", string.Empty).Replace("]", string.Empty).Trim();
            if (eventName.StartsWith("Event "))
            {
                eventName = eventName.Substring("Event ".Length).Trim();
            }
            return new System.Windows.Interactivity.EventTrigger { EventName = eventName };
        };

        #endregion

        #region Internal Methods

        /// <summary>
        /// Makes one trigger, holding its ActionMessage, per message of the text.
        /// </summary>
        internal static IEnumerable<TriggerBase> Parse(DependencyObject target, string text)
        {
            List<TriggerBase> triggers = new List<TriggerBase>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return triggers;
            }

            foreach (string messageText in Split(text, ';'))
            {
                if (string.IsNullOrWhiteSpace(messageText))
                {
                    continue;
                }
                Match match = _LongFormat.Match(messageText);
                TriggerBase trigger = CreateTrigger(target, match.Success ? match.Groups[1].Value : null);
                trigger.Actions.Add(CreateMessage(match.Success ? match.Groups[2].Value : messageText));
                triggers.Add(trigger);
            }
            return triggers;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Makes the ActionMessage of "Action M(a, b)" (brackets and "Action" optional).
        /// </summary>
        private static ActionMessage CreateMessage(string actionText)
        {
            string text = actionText.Trim();
            if (text.StartsWith("[") && text.EndsWith("]"))
            {
                text = text.Substring(1, text.Length - 2).Trim();
            }
            if (text.StartsWith("Action "))
            {
                text = text.Substring("Action ".Length).Trim();
            }

            ActionMessage message = new ActionMessage();
            int open = text.IndexOf('(');
            if (open < 0)
            {
                message.MethodName = text;
                return message;
            }

            message.MethodName = text.Substring(0, open).Trim();
            int close = text.LastIndexOf(')');
            string arguments = text.Substring(open + 1, (close > open ? close : text.Length) - open - 1);
            if (!string.IsNullOrWhiteSpace(arguments))
            {
                foreach (string argument in Split(arguments, ','))
                {
                    message.Parameters.Add(argument.Trim());
                }
            }
            return message;
        }

        /// <summary>
        /// Splits at the separator except inside 'quotes'.
        /// </summary>
        private static List<string> Split(string text, char separator)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            bool inQuotes = false;
            foreach (char c in text)
            {
                if (c == '\'')
                {
                    inQuotes = !inQuotes;
                }
                if (c == separator && !inQuotes)
                {
                    parts.Add(part.ToString());
                    part.Clear();
                }
                else
                {
                    part.Append(c);
                }
            }
            parts.Add(part.ToString());
            return parts;
        }

        #endregion
    }
}
