/*
 * Builds a DebugCommandParameters object from multi-binding values: an integer shift, a debug type
 * derived from it and a checked flag. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Server;
using static Server.GlobalVariables;

namespace GUI.Model
{
    /// <summary>
    /// Convert debug command parameters for reading, setting and streaming
    /// </summary>
    public class DebugCommandParametersConverter : IMultiValueConverter
    {
        public object Convert(object[] values)
        {
            return values.Clone();
        }

        /// <summary>
        /// Needs at least two values. A null slot leaves its field at the default, and a non-null
        /// second value must be a boxed bool.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            DebugCommandParameters debug_parameters = new DebugCommandParameters();
            if (values[0] != null)
            {
                int int_converted;
                // A failed parse leaves 0, so shifting is 0 and the type is (DebugTypes)1; input
                // "2" gives shifting 2 and (DebugTypes)3.
                Int32.TryParse(values[0].ToString(), out int_converted);
                debug_parameters.shifting = int_converted;
                debug_parameters.debug_type = (DebugTypes)(int_converted + 1);
            }
            if (values[1] != null) debug_parameters.is_checked = (bool)values[1];
            return debug_parameters;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Class debug command parameters for reading, setting and streaming
    /// </summary>
    public class DebugCommandParameters
    {
        public int shifting { get; set; }
        public bool is_checked { get; set; }
        public DebugTypes debug_type { get; set; }
    }
}
