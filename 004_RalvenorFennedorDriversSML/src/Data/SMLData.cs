using System;
using System.Collections.Generic;
using System.Globalization;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Data
{
    /// <summary>
    /// Shared SML data helpers for the views: the abortOnError choices and the server id text.
    /// </summary>
    public static class SMLData
    {
        #region Fields

        private static IList<AbortOnErrorItem> _AbortOnErrorList;

        #endregion

        /// <summary>
        /// One item per AbortOnErrorTypes value, with its text from the resources.
        /// </summary>
        public static IList<AbortOnErrorItem> AbortOnErrorList
        {
            get
            {
                if (_AbortOnErrorList == null)
                {
                    var list = new List<AbortOnErrorItem>();
                    foreach (AbortOnErrorTypes type in Enum.GetValues(typeof(AbortOnErrorTypes)))
                    {
                        list.Add(new AbortOnErrorItem(type, Resources.ResourceManager.GetString("SML104Data_AbortOnErrorItem_" + type, Resources.Culture)));
                    }
                    _AbortOnErrorList = list;
                }
                return _AbortOnErrorList;
            }
        }

        /// <summary>
        /// Meter number (DIN 43863-5) of a server id given as hex text, e.g.
        /// "0A0149534B00047A5544" gives "1ISK0075126084": medium, manufacturer, fabrication block,
        /// 8-digit fabrication number. Any other text is returned unchanged.
        /// </summary>
        /// <param name="serverIdHex">The server id as hex nibbles.</param>
        /// <returns>The meter number, or the text as given.</returns>
        public static string FormatServerID(string serverIdHex)
        {
            if (serverIdHex == null || serverIdHex.Length != 20 || !serverIdHex.StartsWith("0A", StringComparison.OrdinalIgnoreCase))
                return serverIdHex;

            byte[] id;
            try
            {
                id = Convert.FromHexString(serverIdHex);
            }
            catch (FormatException)
            {
                return serverIdHex;
            }

            uint number = ((uint)id[6] << 24) | ((uint)id[7] << 16) | ((uint)id[8] << 8) | id[9];
            return string.Format(CultureInfo.InvariantCulture, "{0:X}{1}{2:D2}{3:D8}",
                id[1], SMLStringEncoding.GetString(new byte[] { id[2], id[3], id[4] }), id[5], number);
        }
    }
}
