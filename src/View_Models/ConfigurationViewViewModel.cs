/*
 * Holds the configuration panel's robot identity and version details in a lazily created shared
 * instance for the view to bind to. The constructor subscribes to the publisher's custom event and
 * sets defaults, including a disabled panel and a hidden clock field. Process_event_core then
 * routes three kinds of event. Telemetry events fill the model, software and hardware versions
 * and, for RX, the robot clock. EEPROM string events fill the serial numbers and mainboard
 * version. Robot-change events choose the background picture and whether the clock is visible. A
 * double-click command switches the border height.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Server.Events;
using Server;
using System.Collections.ObjectModel;

namespace GUI.View_Models
	{
	/// <summary>
	/// The string detail setters skip the change notification when given null, so the view keeps
	/// the last text it showed. Each notification passes its property's name as a string, which
	/// must match the property.
	/// </summary>
	public class ConfigurationViewViewModel : ViewModelBase
		{
		//field for loack
		private static readonly object lockObj = new object();
		//variable and object declciations
		private static volatile ConfigurationViewViewModel instance;

		//private variables
		private string configuration_border_height; //is used to resize the border
		private GuiVariables.ComponentState state;
		private string robot_serial_number;
		private string mainboard_serial_number;
		private string mainboard_version;
		private string model;
		private string software_id;
		private string software_test_version;
		private string hardware_version;
		private string robot_date_time;
		private Visibility robot_date_time_visibility;

		//ports background image variables
		private string background_image_path;
		/// <summary>
		/// These fields are static, so every instance shares one set of background values, and each
		/// constructor call resets them.
		/// </summary>
		private static AlignmentX grid_default_background_image_alignment_x;
		private static AlignmentY grid_default_background_image_alignment_y;
		private static Stretch grid_default_background_image_stretch;
		private static TileMode grid_default_background_tile_mode;
		private static double grid_default_background_opacity;



		//public propeties
		public static ConfigurationViewViewModel Instance
			{
			get
				{
				// Double-checked locking. The outer test avoids the lock after creation, and the
				// inner test stops a second construction by a thread that waited on the lock. The
				// volatile field publishes the finished object to other threads.
				if (instance == null)
					{
					lock (lockObj)
						{
						if (instance == null)
							{
							instance = new ConfigurationViewViewModel();
							}
						}
					}
				return instance;
				}
			}

		//relatyComands
		public RelayCommand<object> Border_double_click_command { get; set; } //is bound to the border to toggle its height

		//properties that update the gui
		public string Configuration_border_height
			{
			get
				{
				// Null reads as "Auto", so the border sizes to its content before any value is
				// set.
				if (this.configuration_border_height == null)
					{
					return "Auto";
					}
				else
					{
					return this.configuration_border_height;
					}
				}
			set
				{
				this.configuration_border_height = value;
				this.On_property_changed("Configuration_border_height");
				}
			}
		public GuiVariables.ComponentState State 
			{ 
			get 
				{
				return this.state; 
				} 
			set 
				{ 
				this.state = value;
                this.On_property_changed("State");
                }
			}
		public string Robot_serial_number
			{
			get
				{
				return this.robot_serial_number;
				}
			set
				{
				this.robot_serial_number = value;
                if (value != null)
				    this.On_property_changed("Robot_serial_number");
				}
			}
		public string Mainboard_serial_number
			{
			get
				{
				return this.mainboard_serial_number;
				}
			set
				{
				this.mainboard_serial_number = value;
                if (value != null)
				    this.On_property_changed("Mainboard_serial_number");
				}
			}
		public string Mainboard_version
			{
			get
				{
				return this.mainboard_version;
				}
			set
				{
				this.mainboard_version = value;
                if (value != null)
				    this.On_property_changed("Mainboard_version");
				}
			}
		public string Model
			{
			get
				{
				return this.model;
				}
			set
				{
				this.model = value;
                if (value != null)
                    this.On_property_changed("Model");
				}
			}
		public string Software_id
			{
			get
				{
				return this.software_id;
				}
			set
				{
				this.software_id = value;
                if (value != null)
				    this.On_property_changed("Software_id");
				}
			}
		public string Software_test_version
			{
			get
				{
				return this.software_test_version;
				}
			set
				{
				this.software_test_version = value;
                if (value != null)
				    this.On_property_changed("Software_test_version");
				}
			}
		public string Hardware_version
			{
			get
				{
				return this.hardware_version;
				}
			set
				{
				this.hardware_version = value;
                if (value != null)
				    this.On_property_changed("Hardware_version");
				}
			}
		public string Robot_date_time
			{
			get
				{
				return this.robot_date_time;
				}
			set
				{
				this.robot_date_time = value;
                if (value != null)
				    this.On_property_changed("Robot_date_time");
				}
			}
		public Visibility Robot_date_time_visibility
			{
			get
				{
				return this.robot_date_time_visibility;
				}
			set
				{
				this.robot_date_time_visibility = value;
				this.On_property_changed("Robot_date_time_visibility");
				}
			}


		//ports background image properties

		public string Background_image_path
			{
			get
				{ 
                return this.background_image_path; 
                }
			set
				{
                this.background_image_path = value;
                if (value != null)
                    this.On_property_changed("Background_image_path");
				}
			}
		public AlignmentX Grid_default_background_image_alignment_x
			{
			get
				{
					return grid_default_background_image_alignment_x;
				}
			set
				{
					grid_default_background_image_alignment_x = value;
					this.On_property_changed("Grid_default_background_image_alignment_x");
				}
			}

		public AlignmentY Grid_default_background_image_alignment_y
			{
			get
				{
					return grid_default_background_image_alignment_y;
				}
			set
				{
					grid_default_background_image_alignment_y = value;
					this.On_property_changed("Grid_default_background_image_alignment_y");
				}
			}
		public Stretch Grid_default_background_image_stretch
			{
			get
				{
					return grid_default_background_image_stretch;
				}
			set
				{
					grid_default_background_image_stretch = value;
					this.On_property_changed("Grid_default_background_image_stretch");
				}
			}

		public TileMode Grid_default_background_image_tile_mode
			{
			get
				{
					return grid_default_background_tile_mode;
				}
				set
				{
					grid_default_background_tile_mode = value;
					this.On_property_changed("Grid_default_background_image_tile_mode");
				}
			}

		public double Grid_default_background_image_opacity
			{
			get
				{
					return grid_default_background_opacity;
				}
			set
				{
					grid_default_background_opacity = value;
					this.On_property_changed("Grid_default_background_image_opacity");
				}
			}

		public ConfigurationViewViewModel()
			{
			Publisher.Instance.Raise_custom_event += Process_event_core; //subscribe to raed CustomEvent
			Border_double_click_command = new RelayCommand<object>(Border_resize);
			// The RS picture is the default until a robot-change event names the connected model.
			Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Configuration.png";
			this.State = GuiVariables.ComponentState.disable; //disble user interface on default
			Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
			Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
			Grid_default_background_image_stretch = System.Windows.Media.Stretch.None;
			Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
			Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
			this.Configuration_border_height = "Auto";
            // Hidden until an RX connects, because only that model's clock is read from
            // telemetry.
            this.Robot_date_time_visibility = Visibility.Collapsed;
			}

		//implement processing event from custom event publisher
		private void Process_event_core(object sender, BaseEventArgs event_to_process)
			{
			// Events of any other type fall through without effect.
			if (event_to_process is TelemetryResponseEvent)
				Handle_telemetry_response_event((event_to_process as TelemetryResponseEvent));
			else if (event_to_process is EepromStringResponseEvent)
				Handle_eeprom_string_response_event((event_to_process as EepromStringResponseEvent));
			else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_connected_robot_change_event((event_to_process as ConnectedRobotChangeEvent));
            }

        /// <summary>
        /// RS and RC hide the clock field and RX shows it, matching the telemetry handler, which
        /// reads the clock only for RX. None, or any other value, leaves the picture and visibility
        /// as they were.
        /// </summary>
        public void Handle_connected_robot_change_event(ConnectedRobotChangeEvent connected_robot_change_event)
            {
            switch(connected_robot_change_event.Robot_type)
                {
                case GlobalVariables.RobotType.RS:
					Robot_date_time_visibility = Visibility.Collapsed;
					Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Configuration.png";
					break;

				case GlobalVariables.RobotType.RC:
					Robot_date_time_visibility = Visibility.Collapsed;
					Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Configuration.png";
					break;

				case GlobalVariables.RobotType.RX:
					Robot_date_time_visibility = Visibility.Visible;
					Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RX Configuration.png";
					break;
                }
            }

        /// <summary>
        /// Reads three strings from the response at fixed list position 9, not at an id looked up
        /// through Manager. There is no try/catch, so a missing dictionary name or a list with
        /// fewer than ten entries throws out of this handler to the code that raised the event. The
        /// panel's State is not changed here.
        /// </summary>
        public void Handle_eeprom_string_response_event(EepromStringResponseEvent eeprom_string_response_event)
            {
            int api_eeprom_string_call_id = 9;
            var api_eeprom_string_parameters_id = eeprom_string_response_event.Eeprom_string_dictionary;
            var rspInfoList = new ObservableCollection<Server.GlobalVariables.ResponseInfoType>(
                    eeprom_string_response_event.Response_info);

            Robot_serial_number = rspInfoList[api_eeprom_string_call_id].api_parameters[api_eeprom_string_parameters_id["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string.ToString();
            Mainboard_serial_number = rspInfoList[api_eeprom_string_call_id].api_parameters[api_eeprom_string_parameters_id["API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER"]].parameter_string.ToString();
            Mainboard_version = rspInfoList[api_eeprom_string_call_id].api_parameters[api_eeprom_string_parameters_id["API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME"]].parameter_string.ToString();

            }
        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
			{
			try
				{
				// The response list is copied. The telemetry id looked up by name picks the
				// message, and the event's dictionary maps each parameter name to its index. A
				// missing name or an id past the list's end throws into the outer catch.
				var rspInfoList = new ObservableCollection<GlobalVariables.ResponseInfoType>(
					telemetry_response_event.Response_info);
				int api_telemetry_call_id = Manager.Get_robot_api_message_id("telemetry");

				var api_telemetry_parameters_id = telemetry_response_event.Telemetry_data_dictionary;

				//Configuration
				this.Model = GlobalFunctions.Convert_robot_model_id_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["model_id"]].parameter);
				Software_id = GlobalFunctions.Convert_robot_software_release_id_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["software_version_id"]].parameter,"v");
				// A test-version parameter of 255 shows "Not set". Any other value, such as 3,
				// goes through the same release-id conversion as the software id, with the "v"
				// argument.
				Software_test_version = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["software_version_test_id"]].parameter == 255 ?
					"Not set" : GlobalFunctions.Convert_robot_software_release_id_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["software_version_test_id"]].parameter, "v");
				Hardware_version = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["hardware_version_id"]].parameter.ToString();
				// The panel is enabled only once all four common fields have been read without an
				// exception.
				this.State = GuiVariables.ComponentState.enable;
				// RS and RC add nothing beyond the common fields; only RX reads the clock.
				switch (Connected_robot_type)
					{
					case GlobalVariables.RobotType.RS:
						break;

					case GlobalVariables.RobotType.RC:
						break;

					case GlobalVariables.RobotType.RX:
						// This inner catch takes every failure in the clock block, including a
						// missing dictionary name or a date outside DateTime's range. Such
						// failures show "Not Set" and never reach Manager.Catch_exception.
						try
							{
							// The date is built as 1 January 2000 plus the day parameter, and the
							// time is that date plus the time parameter in seconds.
							double Robot_day = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["get_robot_current_date"]].parameter;
							double seconds = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["get_robot_current_rtc_time"]].parameter;
							
							// Example: day 1 and seconds 3600 give 2 January 2000. date_string is
							// then "02/01/00", where the slash becomes the current culture's date
							// separator. day_string is "Sun", the first three letters of "Sunday".
							// time_string is "01:00". Together they give "02/01/00 01:00 Sun".
							DateTime date = new DateTime(2000, 1, 1);
							date = date.AddDays(Robot_day);

							string date_string = date.ToString("dd/MM/yy");
							date = new DateTime(2000, 1, 1);
							date = date.AddDays(Robot_day);
							string day_string = date.DayOfWeek.ToString().Remove(3);
							date = new DateTime(2000, 1, 1);
							date = date.AddDays(Robot_day);
							// Seconds are added only here, so date_string and day_string come from
							// the day count alone, and "HH:mm" keeps only the hour and minute.
							date = date.AddSeconds(seconds);
							string time_string = date.ToString("HH:mm");
							
							Robot_date_time = date_string + " " + time_string + " " + day_string;
							}
						catch
							{
							Robot_date_time = "Not Set";
							}
						break;
					}
				//--configuration
				}

			catch(Exception e)
				{
				Manager.Catch_exception(e, nameof(Handle_telemetry_response_event));
				}
			}


		/// <summary>
		/// Tests the backing field. "Auto" becomes GuiVariables.MIN_BORDER_HEIGHT, and any other
		/// value, including null, becomes "Auto". The parameter is ignored.
		/// </summary>
		private void Border_resize(object name)
			{
			if (configuration_border_height == "Auto")
				Configuration_border_height = GuiVariables.MIN_BORDER_HEIGHT;
			else
				Configuration_border_height = "Auto";
			}
		}
	}
