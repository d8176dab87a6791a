/*
 * Filters an array of COSEM attributes down to those whose access type is not NONE, for one-way
 * WPF binding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;

namespace SMLTerminal17.Converters
{
    public class CosemAttributeListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<CosemAttribute> visibleAttributes = new List<CosemAttribute>();

            // Any value that is not a CosemAttribute array, including null, yields an empty list
            // instead of an error.
            if(value is CosemAttribute[] carr )
            {
                foreach(CosemAttribute ca in carr)
                {
                    if(ca.Access != AccessTypes.NONE)
                    {
                        visibleAttributes.Add(ca);
                    }
                }
            }

            return visibleAttributes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
