/*
 * Holds bus names as view-model items and groups them under a robot name. Setting a name or
 * replacing the whole list calls On_property_changed.
 */
using System.Collections.Generic;

namespace GUI.Model
{
    /// <summary>
    /// Esb model class
    /// </summary>
    public class EsbModel : ViewModelBase
    {
        /// <summary>
        /// Name of esbus
        /// </summary>
        public string Esb { get { return esb;} set {
                esb = value;
                On_property_changed("Esb");
            } }
        /// <summary>
        /// Starts empty rather than null, until the constructor assigns through the Esb setter.
        /// </summary>
        string esb = string.Empty;

        public EsbModel(string new_esb)
        {
            Esb = new_esb;
        }
    }

    /// <summary>
    /// Class for esb building
    /// </summary>
    public class RobotEsbModel : ViewModelBase
    {
        List<EsbModel> esb_list;

        /// <summary>
        /// Plain auto-property, so changing the robot name is not notified, unlike Esb_list_model.
        /// </summary>
        public string Robot_name { get; set; }

        public List<EsbModel> Esb_list_model
        {
            get
            {
                return esb_list;
            }

            set
            {
                esb_list = value;
                On_property_changed("Esb_list_model");
            }
        }
        public RobotEsbModel(string robot_name)
        {
            Robot_name = robot_name;
            Esb_list_model = new List<EsbModel>();
        }
    }
}
