/*
 * Maps a CmdIOItem I/O type to a brush for WPF binding: requests are red, responses green, and
 * anything else dark blue.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

using SMLTerminal17.Models;

namespace SMLTerminal17.Converters
{
    public class IOItemColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CmdIOItem.IOTypes iotype = CmdIOItem.IOTypes.Request;

            // Parses the value's text as an IOTypes name or number, and an unparsable string falls
            // through to dark blue. A null value throws on ToString before parsing.
            if (Enum.TryParse(value.ToString(), out iotype))
            {
                if (iotype == CmdIOItem.IOTypes.Request)
                {
                    return new SolidColorBrush(Colors.Red);
                }
                else if (iotype == CmdIOItem.IOTypes.Response)
                {
                    return new SolidColorBrush(Colors.Green);
                }
                else
                {
                    return new SolidColorBrush(Colors.DarkBlue);
                }
            }

            return new SolidColorBrush(Colors.DarkBlue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
