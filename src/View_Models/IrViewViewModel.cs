/*
 * Keeps the IR sensor panel's view state: two detection flags, a component state, the panel height
 * and the background image settings, each exposed as a property that raises a change notification.
 * The constructor subscribes Process_event_core to the server publisher's custom event. Each
 * TelemetryResponseEvent is passed on to Handle_telemetry_response_event, which finds the IR
 * detection parameters in the telemetry response and sets the flags and State from them. A border
 * double click runs Border_resize, which toggles the panel height between "Auto" and "40". One
 * shared instance is reached through Instance.
 */
using GalaSoft.MvvmLight.Command;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace GUI.View_Models
{
    public class IrViewViewModel : ViewModelBase
    {

        #region Singelton and Class Variables

        /// <summary>
        /// Volatile, so a thread that takes the unlocked null check in Instance sees a fully built
        /// object once another thread has stored it.
        /// </summary>
        private static volatile IrViewViewModel instance;
        private static readonly object lockObj = new object();
        private string ir_border_height;
 
        /// <summary>
        /// Static, so State holds one value shared by every instance of this class. The grid
        /// background fields below are static in the same way.
        /// </summary>
        private static GuiVariables.ComponentState state;
        private bool ir_detect_front;
        private bool ir_detect_rear;

        private string background_image_path;


        static AlignmentX grid_default_background_image_alignment_x;
        static AlignmentY grid_default_background_image_alignment_y;
        static Stretch grid_default_background_image_stretch;
        static TileMode grid_default_background_tile_mode;
        static double grid_default_background_opacity;
        public static IrViewViewModel Instance
        {
            get
            {
                // Double-checked locking. The outer test skips the lock once the instance exists.
                // The inner test stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new IrViewViewModel();
                        }
                    }
                }

                return IrViewViewModel.instance;
            }
        }
        #endregion

        #region ICommands

        public RelayCommand<object> Border_double_click_command { get; set; }

        #endregion

        #region Variables
       
        public string Ir_border_height 
        {   
            get 
            {
                // A null height is reported as "Auto", so bindings never receive null from this
                // getter.
                if (ir_border_height == null)
                {
                    return "Auto";
                }
                return ir_border_height;
            }
        
            set 
            { 
                ir_border_height = value; 
                On_property_changed("Ir_border_height"); 
            } 
        }

      
        public GuiVariables.ComponentState State  {get => state; set { state = value; On_property_changed("State"); } }
        /// <summary>
        /// Stores Ir detect front data from Robot.
        /// </summary>
        public bool Ir_detect_front { get => ir_detect_front; set { ir_detect_front = value; On_property_changed("Ir_detect_front"); } }
        /// <summary>
        /// Stores Ir detect rear data from Robot.
        /// </summary>
        public bool Ir_detect_rear { get => ir_detect_rear; set { ir_detect_rear = value; On_property_changed("Ir_detect_rear"); } }

        /// <summary>
        /// Path of image of IR system.
        /// </summary>
        public string Background_image_path 
        { 
            get => background_image_path; 
            set 
            {   background_image_path = value; 

                // Setting null still stores the null but raises no change notification, so a bound
                // view keeps showing the previous image.
                if (value != null)
                {
                    On_property_changed("Background_image_path");
                }
            } 
        }
        public AlignmentX Grid_default_background_image_alignment_x { get => grid_default_background_image_alignment_x; set { grid_default_background_image_alignment_x = value; On_property_changed("Grid_default_background_image_alignment_x"); } }
        public AlignmentY Grid_default_background_image_alignment_y { get => grid_default_background_image_alignment_y; set { grid_default_background_image_alignment_y = value; On_property_changed("Grid_default_background_image_alignment_y"); } }
        public Stretch Grid_default_background_image_stretch { get => grid_default_background_image_stretch; set { grid_default_background_image_stretch = value; On_property_changed("Grid_default_background_image_stretch"); } }
        public TileMode Grid_default_background_image_tile_mode { get => grid_default_background_tile_mode; set { grid_default_background_tile_mode = value; On_property_changed("Grid_default_background_image_tile_mode"); } }
        public double Grid_default_background_image_opacity { get => grid_default_background_opacity; set { grid_default_background_opacity = value; On_property_changed("Grid_default_background_image_opacity"); } }

        #endregion

        #region Functions

        public IrViewViewModel()
        {
            // From here on, every event the publisher raises reaches Process_event_core. State
            // starts as disable below and stays that way until the first telemetry response
            // changes it.
            Server.Publisher.Instance.Raise_custom_event += Process_event_core;
            Border_double_click_command = new RelayCommand<object>(Border_resize);
                Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS IR.png";

            

            Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Center;
            Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
            Grid_default_background_image_stretch = Stretch.None;
            Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
            Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
            State = GuiVariables.ComponentState.disable;

            // Puts "Auto" in the backing field itself. Border_resize depends on this because it
            // compares the field, not the property getter.
            Ir_border_height = "Auto";
        }

        /// <summary>
        /// Process any event occured and forward to respective function.
        /// </summary> 
        /// <param name="sender">Object that rasied the event.</param>
        /// <param name="event_to_process">Event to be handled.</param>
        void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Events of any other type are ignored.
            if (event_to_process is TelemetryResponseEvent)
            {
                Handle_telemetry_response_event(event_to_process as TelemetryResponseEvent);
            }
        }

        /// <summary>
        /// Handles Telemetry response returned from Robot, filters out the required data.
        /// </summary>
        /// <param name="telemetry_response_event">Event arguments to handle.</param>
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
        {
            try
            {
               
                // The response list is indexed by API message id, and telemetry_index below picks
                // out the telemetry message's entry.
                ObservableCollection<Server.GlobalVariables.ResponseInfoType> response_info = new ObservableCollection<Server.GlobalVariables.ResponseInfoType>(telemetry_response_event.Response_info);
                int telemetry_index = Server.Manager.Get_robot_api_message_id("telemetry");
                // Maps parameter names to their positions in that entry's api_parameters list.
                // Both IR lookups below go through it.
                Dictionary<string, int> telemetry_data = telemetry_response_event.Telemetry_data_dictionary;

                // Detection flags are updated only for RS robots; for other types they keep
                // their previous values.
                if (Connected_robot_type == Server.GlobalVariables.RobotType.RS)
                {
                    // Any nonzero parameter counts as a detection, so a value of 2 gives true just
                    // as 1 does.
                    Ir_detect_front = response_info[telemetry_index].api_parameters[telemetry_data["ds_ir_detect_front"]].parameter == 0 ? false : true;
                    Ir_detect_rear = response_info[telemetry_index].api_parameters[telemetry_data["ds_ir_detect_rear"]].parameter == 0 ? false : true;
                }

                // Runs for every robot type and tests for exactly 1. Front 0 with rear 1 gives
                // error, and both 0 gives enable. A value of 2 sets the flag true on RS robots but
                // leaves State at enable.
                if (response_info[telemetry_index].api_parameters[telemetry_data["ds_ir_detect_front"]].parameter == 1 || response_info[telemetry_index].api_parameters[telemetry_data["ds_ir_detect_rear"]].parameter == 1)
                    State = GuiVariables.ComponentState.error;
                else
                    State = GuiVariables.ComponentState.enable;


            }
            catch (Exception e)
            {
                // A missing name key or an out-of-range index lands here and leaves State
                // unchanged. If the failure comes after the front flag was set, the rear flag
                // keeps its old value.
                Server.Manager.Catch_exception(e, "Handle_telemetry_response_event");
            }
        }

        void Border_resize(object name)
        {
            // Reads the field directly. "Auto" becomes "40", and any other value, including "40",
            // goes back to "Auto".
            if (ir_border_height == "Auto")
                Ir_border_height = "40";
            else
                Ir_border_height = "Auto";
        }


        #endregion

    }

}
