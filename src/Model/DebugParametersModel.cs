/*
 * Wraps a parameter name, and a named row of such parameters, as view-model items. Each setter
 * assigns its field and then calls On_property_changed with the property's name.
 */
using System.Collections.Generic;

namespace GUI.Model
{
    /// <summary>
    /// Class debug parameters
    /// </summary>
    public class DebugParametersModel : ViewModelBase
    {
        private string parameter_Name;
        public string Parameter_Name
        {
            get
            {
                return parameter_Name;
            }

            set
            {
                parameter_Name = value;
                On_property_changed("Parameter_Name");
            }
        }
        public DebugParametersModel(string name)
        {
            Parameter_Name = name;
        }
    }

    /// <summary>
    /// Class debug rows
    /// </summary>
    public class DebugRowsModel : ViewModelBase
    {
        private List<DebugParametersModel> row_params;

        /// <summary>
        /// Row_name is a plain auto-property, so changing it sends no change notification, unlike
        /// Row_params.
        /// </summary>
        public string Row_name { get; set; }

        public List<DebugParametersModel> Row_params
        {
            get
            {
                return row_params;
            }

            set
            {
                // Only replacing the whole list notifies; adding to or removing from the existing
                // list does not.
                row_params = value;
                On_property_changed("Row_params");
            }
        }

        public DebugRowsModel(string row_name)
        {
            Row_name = row_name;
            Row_params = new List<DebugParametersModel>();
        }
    }

}
