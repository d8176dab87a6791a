// Stand-in for the electricity meter that SMLTerminal17 talks to: its command line.

#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace MeterStandIn
{
    /// <summary>
    /// The mode word followed by "--name value" pairs; a name may repeat (e.g. --value).
    /// </summary>
    public class Options
    {
        #region Fields

        private readonly Dictionary<string, List<string>> _Values = new Dictionary<string, List<string>>();

        #endregion

        #region Properties

        public string Mode { get; private set; }

        #endregion

        #region Public methods

        public static Options Parse(string[] args)
        {
            if (args.Length == 0)
                throw new ArgumentException("no mode given");

            var result = new Options() { Mode = args[0] };
            for (int i = 1; i < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--") || i + 1 >= args.Length)
                    throw new ArgumentException("expected '--name value' at '" + args[i] + "'");
                string name = args[i].Substring(2);
                if (!result._Values.ContainsKey(name))
                    result._Values[name] = new List<string>();
                result._Values[name].Add(args[i + 1]);
            }
            return result;
        }

        /// <summary>
        /// The last value given for name, or null.
        /// </summary>
        public string Get(string name)
        {
            List<string> values;
            return _Values.TryGetValue(name, out values) ? values[values.Count - 1] : null;
        }

        public IList<string> GetAll(string name)
        {
            List<string> values;
            return _Values.TryGetValue(name, out values) ? values : new List<string>();
        }

        /// <summary>
        /// The last number given for name, or 0.
        /// </summary>
        public int GetInt(string name)
        {
            string text = Get(name);
            int value;
            if (text == null)
                return 0;
            if (!int.TryParse(text, out value))
                throw new ArgumentException("--" + name + " needs a number");
            return value;
        }

        #endregion
    }
}
