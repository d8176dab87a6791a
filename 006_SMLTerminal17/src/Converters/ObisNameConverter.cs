using System;
using System.Windows.Data;

using Ralvenor.Fennedor.Drivers.SML.Data.Models;

namespace SMLTerminal17.Converters
{
    /// <summary>
    /// Shows a value row's name: a header row's raw OBIS bytes as OBIS text (as
    /// CmdIOItemValue.ToString() formats them), any other name as it is.
    /// </summary>
    public class ObisNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is byte[] ? SMLDataBase.ToObis((byte[])value) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
