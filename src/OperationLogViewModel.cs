/*
 * A single shared view model for the operation log screen. It holds two tables, operation events
 * and battery run time, along with their visibilities, their column widths, and commands to erase
 * each log. It listens to the Publisher's custom event. An EepromParametersResponseEvent that
 * reports all parameters returned can trigger Manager.Get_operation_log_data, and the
 * OperationLogResponseEvent that follows fills whichever tables it carries. The two handlers share
 * the Operation_log_data_exist flag. It records whether the last log response held any table and
 * decides whether a later EEPROM response must also report All_params_requested before a refetch.
 * Each erase command first asks for Yes/No confirmation in a dialog and calls the manager only on
 * Yes.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Server.GlobalVariables;

namespace GUI
{
    public class OperationLogViewModel : ViewModelBase
    {
        // Thread safe single instance creation
        private static readonly object lockObj = new object();

        /// <summary>
        /// Marked volatile so the unlocked null check in Instance reads the reference as last
        /// written by another thread.
        /// </summary>
        private static volatile OperationLogViewModel instance = null;

        public static OperationLogViewModel Instance
        {
            get
            {
                // The first check avoids locking after creation. The second check inside the lock
                // keeps two racing threads from both constructing an instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new OperationLogViewModel();
                    }
                }
                return instance;
            }
        }

        #region Datatable definitions
        // Commands
        public RelayCommand Erase_events_data_command { get; set; }
        /// <summary>
        /// Wraps Erase_battery_data. The erase goes ahead only after the user confirms in the
        /// dialog.
        /// </summary>
        public RelayCommand Erase_battery_data_command { get; set; }

        // Datatables
        private DataTable operation_events_log_table;

        public DataTable Operation_events_log_table
        {
            get { return operation_events_log_table; }
            set
            {
                // A null table is ignored, so the last received events table stays bound.
                if (value != null)
                {
                    operation_events_log_table = value;
                    On_property_changed(nameof(Operation_events_log_table));
                }
            }
        }

        
        private DataTable battery_run_time_log_table;

        public DataTable Battery_run_time_log_table
        {
            get { return battery_run_time_log_table; }
            set
            {
                // Same null rule as the events table. A response without battery data never clears
                // a table shown earlier.
                if (value != null)
                {
                    battery_run_time_log_table = value;
                    On_property_changed(nameof(Battery_run_time_log_table));
                }
            }
        }

        #endregion

        // Screen width
        public const Int32 MAX_SCREEN_WIDTH = 1125;

        // Operation log data received
        private bool Operation_log_data_exist;

        // Table visibilities
        private Visibility operation_events_log_visibility;

        private Visibility battery_run_time_log_visibility;

        private Visibility table_visibility;

        public Visibility Operation_events_log_visibility
        {
            get { return operation_events_log_visibility; }
            set
            {
                operation_events_log_visibility = value;
                On_property_changed(nameof(Operation_events_log_visibility));
            }
        }

        public Visibility Battery_run_time_log_visibility
        {
            get { return battery_run_time_log_visibility; }
            set
            {
                battery_run_time_log_visibility = value;
                On_property_changed(nameof(Battery_run_time_log_visibility));
            }
        }

        public Visibility Table_visibility
        {
            get { return table_visibility; }
            set
            {
                table_visibility = value;
                On_property_changed(nameof(Table_visibility));
            }
        }

        // Time format
        private CultureInfo time_format;
        public CultureInfo Time_format
        {
            get { return time_format; }
            set
            {
                time_format = value;
                On_property_changed(nameof(Time_format));
            }
        }

        // Operations data columns max width
        private Int32 column_operations_max_width;
        public Int32 Column_operations_max_width
        {
            get { return column_operations_max_width; }
            set
            {
                column_operations_max_width = value;
                On_property_changed(nameof(Column_operations_max_width));
            }
        }

        // Battery data columns max width
        private Int32 column_battery_max_width;
        public Int32 Column_battery_max_width
        {
            get { return column_battery_max_width; }
            set
            {
                column_battery_max_width = value;
                On_property_changed(nameof(Column_battery_max_width));
            }
        }

        // Constructor
        public OperationLogViewModel()
        {
            #region Subscribe to events

            // Routes every published event through Process_event_core, which picks out the two
            // response types this screen uses.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            #endregion

            // Table visibilities when screen loads
            Battery_run_time_log_visibility = Visibility.Visible;
            // Setting Visible and then Collapsed raises two change notifications and leaves the
            // table hidden until a response with data arrives.
            Battery_run_time_log_visibility = Visibility.Collapsed;
            Operation_events_log_visibility = Visibility.Visible;
            // The events table likewise ends up hidden at start.
            Operation_events_log_visibility = Visibility.Collapsed;
            // With no data yet, the first EEPROM response triggers a fetch only if it reports that
            // all parameters were requested.
            Operation_log_data_exist = false;

            // Instantiate commands
            Erase_events_data_command = new RelayCommand(Erase_events_data);
            Erase_battery_data_command = new RelayCommand(Erase_battery_data);
        }

        // ==============================================================================================
        // Event subscribtion
        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // The two type checks are independent. Any event matching neither is ignored.
            if (event_to_process is OperationLogResponseEvent)
                Handle_operation_log_response_event((OperationLogResponseEvent)event_to_process);

            if (event_to_process is EepromParametersResponseEvent)
                Handle_eeprom_parameters_response_event((EepromParametersResponseEvent)event_to_process);
        }

        // ==============================================================================================
        // Handle eeprom parameters response event - first to arrive - upon port open
        private void Handle_eeprom_parameters_response_event(EepromParametersResponseEvent eeprom_parameter_response_event)
        {
            // Triger operation log get - upon tab open-close
            if ((!Operation_log_data_exist && eeprom_parameter_response_event.All_params_requested) ||
                    (Operation_log_data_exist))
            {
                // The outer condition reduces to All_params_requested or Operation_log_data_exist.
                // For example, with no data and requested true, the fetch proceeds if returned is
                // true. With no data and requested false, nothing happens. Once data exists, any
                // EEPROM response that returned all parameters refetches.
                if (eeprom_parameter_response_event.All_params_returned)
                    Manager.Get_operation_log_data();
            }
        }

        // ==============================================================================================
        // Handle operation log response
        private void Handle_operation_log_response_event(OperationLogResponseEvent operation_log_response_event)
        {
            // Init
            Operation_log_data_exist = false;
            
            // Operations log
            if (operation_log_response_event.Operation_events_log_table != null)
            {
                // Assigned before the width is computed so that Columns.Count comes from the new
                // table.
                Operation_events_log_table = operation_log_response_event.Operation_events_log_table;
                // Integer division: 6 columns give 1125 / 6 = 187, with 187.5 truncated.
                Column_operations_max_width = MAX_SCREEN_WIDTH / (Operation_events_log_table.Columns.Count);
                Operation_events_log_visibility = Visibility.Visible;
                // Any non-null table marks data as present, so later EEPROM responses refetch
                // without needing All_params_requested.
                Operation_log_data_exist = true;
            }
            else
            {
                // Only the visibility changes. The property keeps the previous table because the
                // setter is not called.
                Operation_events_log_visibility = Visibility.Collapsed;
            }

            // Battery log
            if (operation_log_response_event.Battery_run_time_log_table != null)
            {
                // Set whether or not the events table was present, so battery data alone counts as
                // existing log data.
                Operation_log_data_exist = true;
                Battery_run_time_log_visibility = Visibility.Visible;
                Battery_run_time_log_table = operation_log_response_event.Battery_run_time_log_table;
                // Computed after the assignment above so the count comes from the new battery
                // table. For example, 3 columns give 375.
                Column_battery_max_width = MAX_SCREEN_WIDTH / (Battery_run_time_log_table.Columns.Count);
            }
            else
            {
                // Hides the battery section but leaves the old table in the property.
                Battery_run_time_log_visibility = Visibility.Collapsed;
            }
        }

        // ************************************************************************************************
        // Call server to erase data
        private async void Erase_events_data()
        {
            // Awaiting the dialog keeps the UI thread free. The method is async void because the
            // RelayCommand wraps a parameterless Action.
            var type_of_answer = await Open_message_dialog(GuiVariables.DialogType.Yes_no, "Erase operations events data",
                                                           "Are you sure you want to erase Operations Events Log?");
            // Yes counts as the confirmation. Any other result erases nothing.
            if (type_of_answer == DialogsUserButton.Yes)
                Manager.Erase_operation_log_data();
        }

        /// <summary>
        /// Follows the same confirm-then-erase pattern as Erase_events_data, but for the battery
        /// run time log.
        /// </summary>
        private async void Erase_battery_data()
        {
            var type_of_answer = await Open_message_dialog(GuiVariables.DialogType.Yes_no, "Erase battery run time data",
                                                           "Are you sure you want to erase Battery Run Time Log?");
            // Any answer other than Yes returns without contacting the manager.
            if (type_of_answer == DialogsUserButton.Yes)
                Manager.Erase_battery_run_time_log_data();
        }
    }
}
