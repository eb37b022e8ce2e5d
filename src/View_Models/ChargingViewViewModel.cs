/*
 * Holds the charging panel's display state in a lazily created shared instance that the view binds
 * to. The constructor subscribes to the publisher's custom event, starts the panel disabled and
 * sets default background values. After that, Process_event_core sends robot-change events to pick
 * the background picture and field visibility, and sends telemetry events to fill the charge
 * readings and enable the panel. Which readings a telemetry event refreshes depends on
 * Connected_robot_type at that moment. A double-click command switches the border between
 * automatic height and minimum height.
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
	/// Every setter raises On_property_changed with its property's name as a string, so renaming a
	/// property also means changing that string, or the view stops updating.
	/// </summary>
	public class ChargingViewViewModel : ViewModelBase
		{
		//field for loack
		private static readonly object lockObj = new object();
		//variable and object declciations
		private static volatile ChargingViewViewModel instance;

		//private variables
		private string charging_border_height; //is used to resize the border
		/// <summary>
		/// The string readings keep whatever text was last assigned. Their setters notify only for
		/// non-null values, so assigning null clears the field while the view keeps showing the old
		/// text.
		/// </summary>
		private string charging_charge_voltage;
		private string charging_charge_current;
		private string charging_charge_pwm;
		private string charging_charge_stage;
		private string charging_charge_source;
		private bool charging_cell_volt_balance;
		private GuiVariables.ComponentState charging_state;

		private Visibility charging_source_visibility;
		private Visibility charging_volt_balance_visibility;

		//ports background image variables
		private string background_image_path;
		/// <summary>
		/// These five fields are static, so every instance of this class shares one set of
		/// background values, and the constructor of any new instance overwrites them.
		/// </summary>
		private static AlignmentX grid_default_background_image_alignment_x;
		private static AlignmentY grid_default_background_image_alignment_y;
		private static Stretch grid_default_background_image_stretch;
		private static TileMode grid_default_background_tile_mode;
		private static double grid_default_background_opacity;



		//public propeties
		public static ChargingViewViewModel Instance
			{
			get
				{
				// Double-checked locking. The first null test skips the lock once the instance
				// exists, and the second test inside the lock stops two threads that both saw null
				// from each building an instance. The volatile field lets a thread outside the
				// lock see the finished object.
				if (instance == null)
					{
					lock (lockObj)
						{
						if (instance == null)
							{
							instance = new ChargingViewViewModel();
							}
						}
					}
				return instance;
				}
			}

		//relatyComands
		public RelayCommand<object> Border_double_click_command { get; set; } //is bound to the border to toggle its height

			//properties that update the gui
		public string Charging_border_height
			{
			get
				{
			    // Null reads as "Auto", so the border sizes to its content even before a value is
			    // assigned.
			    if (this.charging_border_height == null)
            		{
                	return "Auto";
                	}
			    else
			        {
        			return this.charging_border_height;
        			}
				}
			set
				{
				this.charging_border_height = value;
				this.On_property_changed("Charging_border_height");
				}
			}
		public string Charging_charge_voltage
			{
			get 
				{
                return this.charging_charge_voltage;
				}

			set
				{
				this.charging_charge_voltage = value;
                if (value != null)
				    this.On_property_changed("Charging_charge_voltage");
				}
			}
		public string Charging_charge_current
			{
			get
				{
                return this.charging_charge_current;
				}
			set
				{
                this.charging_charge_current = value;
                if (value != null)
				    this.On_property_changed("Charging_charge_current");
				}
			}
		public string Charging_charge_pwm
			{
			get
				{
                return this.charging_charge_pwm;
				}
			set
				{
                this.charging_charge_pwm = value;
                if (value != null)
                    this.On_property_changed("Charging_charge_pwm");
				}
			}
		public string Charging_charge_stage
			{
			get
				{
                return this.charging_charge_stage;
				}
			set
				{
                this.charging_charge_stage = value;
                if (value != null)
				    this.On_property_changed("Charging_charge_stage");
				}
			}
		public string Charging_charge_source
			{
			get
				{
                return this.charging_charge_source;
				}
			set
				{
                this.charging_charge_source = value;
                if (value != null)
				    this.On_property_changed("Charging_charge_source");
				}
			}
		public bool Charging_cell_volt_balance
			{
			get
				{
                return this.charging_cell_volt_balance;
				}
			set
				{
                this.charging_cell_volt_balance = value; 
				// A bool cannot be null, so unlike the string readings every assignment raises a
				// notification.
				this.On_property_changed("Charging_cell_volt_balance");
				}
			}
		public GuiVariables.ComponentState State
			{
			get
				{
                return this.charging_state;
				}
            set
                {
                this.charging_state = value;
                this.On_property_changed("State");
                }
			}
		public Visibility Charging_source_visibility
			{
			get
				{
				return this.charging_source_visibility;
				}
			set
				{
				this.charging_source_visibility = value;
				this.On_property_changed("Charging_source_visibility");
				}
			}
		public Visibility Charging_volt_balance_visibility
			{
			get
				{
				return this.charging_volt_balance_visibility;
				}
			set
				{
				this.charging_volt_balance_visibility = value;
				this.On_property_changed("Charging_volt_balance_visibility");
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

		public ChargingViewViewModel()
			{
			// The handlers start receiving events as soon as the instance exists, and nothing in
			// this class unsubscribes.
			Publisher.Instance.Raise_custom_event += Process_event_core; //subscribe to raed CustomEvent
			this.State = GuiVariables.ComponentState.disable; //disble user interface on default
			Border_double_click_command = new RelayCommand<object>(Border_resize);
			// Same picture as the RS case, so the panel has a background before any robot-change
			// event arrives.
			Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Charging.png";
			Grid_default_background_image_alignment_x = System.Windows.Media.AlignmentX.Left;
			Grid_default_background_image_alignment_y = System.Windows.Media.AlignmentY.Bottom;
			Grid_default_background_image_stretch = System.Windows.Media.Stretch.None;
			Grid_default_background_image_tile_mode = System.Windows.Media.TileMode.Tile;
			Grid_default_background_image_opacity = GuiVariables.GRID_DEFAULT_BACKGROUND_IMAGE_OPACITY;
			this.Charging_border_height = "Auto";
			}

		//implement processing event from custom event publisher
		private void Process_event_core(object sender, BaseEventArgs event_to_process)
			{
			// Any other event type is ignored. The is test guarantees that the as cast passes a
			// non-null argument to the matching handler.
			if (event_to_process is TelemetryResponseEvent)
				Handle_telemetry_response_event((event_to_process as TelemetryResponseEvent));
            else if (event_to_process is ConnectedRobotChangeEvent)
                Handle_selected_robot_change_event((event_to_process as ConnectedRobotChangeEvent));
			}

        /// <summary>
        /// Chooses the background picture for each model and shows or hides the source and balance
        /// fields. For None, and for any RobotType value without a case, nothing is assigned, so
        /// the previous picture and visibility stay.
        /// </summary>
        private void Handle_selected_robot_change_event(ConnectedRobotChangeEvent selected_robot_change_event)
            {
            switch(selected_robot_change_event.Robot_type)
                {
                case GlobalVariables.RobotType.RS:
					Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RS Charging.png";
					Charging_source_visibility = Visibility.Visible;
					Charging_volt_balance_visibility = Visibility.Visible;

					break;

				case GlobalVariables.RobotType.RC:
					Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RC Charging.png";
					Charging_source_visibility = Visibility.Visible;
					Charging_volt_balance_visibility = Visibility.Visible;
					break;

				case GlobalVariables.RobotType.RX:
					Background_image_path = GuiVariables.SYSTEM_VIEW_DEFAULT_PATH + "RX Charging.png";
					// Source and balance are never read for RX below, so their fields are
					// hidden for that model.
					Charging_source_visibility = Visibility.Collapsed;
					Charging_volt_balance_visibility = Visibility.Collapsed;
					break;

				case GlobalVariables.RobotType.None:
                    break;
                }
            }

        public void Handle_telemetry_response_event(TelemetryResponseEvent telemetry_response_event)
			{
			try
				{
				// The response list is copied into a new collection. The telemetry message id
				// selects that message, and the event's name-to-index dictionary selects each
				// parameter within it. A missing name throws KeyNotFoundException and an id past
				// the list's end throws ArgumentOutOfRangeException; the catch below handles both.
				var rspInfoList = new ObservableCollection<GlobalVariables.ResponseInfoType>(
					telemetry_response_event.Response_info);
				int api_telemetry_call_id = Manager.Get_robot_api_message_id("telemetry");

				var api_telemetry_parameters_id = telemetry_response_event.Telemetry_data_dictionary;

				//Charging
				Charging_charge_voltage = GlobalFunctions.Convert_robot_voltage_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_voltage"]].parameter);
				Charging_charge_pwm = GlobalFunctions.Convert_robot_pwm_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_pwm"]].parameter);
				Charging_charge_stage = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_stage"]].parameter.ToString();
				// The panel is enabled only after voltage, PWM and stage have all been read. If
				// any of them throws, this event leaves the panel's enabled state unchanged, and
				// readings assigned before the failure stay shown.
				this.State = GuiVariables.ComponentState.enable;
				// Source, balance and current are refreshed only in the model cases below. For
				// None, or any value without a case, they keep their last text.
				switch (this.Connected_robot_type)
					{
					case GlobalVariables.RobotType.RS:
						Charging_charge_source = GlobalFunctions.Convert_robot_charge_source_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_source"]].parameter);
						// Any nonzero balance parameter counts as true. For example, 0 gives false
						// and 1 or 3 gives true.
						Charging_cell_volt_balance = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_battery_cell_voltage_balance"]].parameter == 0 ? false : true;
						Charging_charge_current = GlobalFunctions.Convert_robot_current_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_current"]].parameter);

						break;

					case GlobalVariables.RobotType.RC:
						Charging_charge_source = GlobalFunctions.Convert_robot_charge_source_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_source"]].parameter);
						Charging_cell_volt_balance = rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_battery_cell_voltage_balance"]].parameter == 0 ? false : true;
						Charging_charge_current = GlobalFunctions.Convert_robot_current_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_current"]].parameter);
						break;

					case GlobalVariables.RobotType.RX:
						// For RX, current is converted only while the PWM parameter is nonzero. A
						// PWM of 0 shows "Not Set" whatever the current parameter holds, while a
						// PWM of 120 shows the converted current. Source and balance are not
						// touched.
						if (rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_pwm"]].parameter != 0)
							Charging_charge_current = GlobalFunctions.Convert_robot_current_to_string(rspInfoList[api_telemetry_call_id].api_parameters[api_telemetry_parameters_id["charge_current"]].parameter);
						else
							Charging_charge_current = "Not Set";
						break;
					}
				//--charging
				}

			catch (Exception e)
				{
				// The exception and this method's name go to Manager.Catch_exception and are not
				// passed back to the publisher that raised the event.
				Manager.Catch_exception(e, nameof(Handle_telemetry_response_event));
				}
			}
		/// <summary>
		/// Switches by reading the backing field, not the property. "Auto" becomes
		/// GuiVariables.MIN_BORDER_HEIGHT on the first double-click, and any other value, including
		/// null, becomes "Auto" on the next. The parameter is not used.
		/// </summary>
		private void Border_resize(object name)
			{
			if (charging_border_height == "Auto")
				Charging_border_height = GuiVariables.MIN_BORDER_HEIGHT;
			else
				Charging_border_height = "Auto";
			}
		}
	}
