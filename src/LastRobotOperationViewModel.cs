/*
 * A single shared view model that fetches the most recent robot operations on demand and shows
 * them once the server replies. Import_data_command calls Manager.Last_robot_operation_get_tables
 * with Number_of_operations, which is 10 by default. The reply comes back asynchronously as a
 * LastRobotOperationResponseEvent through the Publisher's custom event, which the constructor
 * subscribes to. Process_event_core stores the table, splits a fixed screen width evenly across
 * its columns and shows the section. Each property setter calls On_property_changed so that bound
 * views refresh.
 */
using GalaSoft.MvvmLight.Command;
using Server;
using Server.Events;
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using static Server.GlobalVariables;

namespace GUI
{
    public class LastRobotOperationViewModel : ViewModelBase
    {
        // Thread safe single instance creation
        private static readonly object lockObj = new object();

        /// <summary>
        /// Marked volatile so the unlocked null check in Instance reads the reference as last
        /// written by another thread.
        /// </summary>
        private static volatile LastRobotOperationViewModel instance = null;

        public static LastRobotOperationViewModel Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check inside
                // the lock stops two threads that both saw null from each creating an instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                            instance = new LastRobotOperationViewModel();
                    }
                }
                return instance;
            }
        }

        // Import data command
        public RelayCommand Import_data_command { get; set; }

        // Datatable
        private DataTable last_robot_operation_table;

        public DataTable Last_robot_operation_table
        {
            get { return last_robot_operation_table; }
            set
            {
                // A null table is ignored. The previous table stays bound and no change
                // notification is raised.
                if (value != null)
                {
                    last_robot_operation_table = value;
                    On_property_changed(nameof(Last_robot_operation_table));
                }
            }
        }

        // Screen width
        public const Int32 MAX_SCREEN_WIDTH = 1125;

        // Last operation visibility
        private Visibility last_operation_visibility;

        public Visibility Last_operation_visibility
        {
            get { return last_operation_visibility; }
            set
            {
                last_operation_visibility = value;
                On_property_changed(nameof(Last_operation_visibility));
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
        private Int32 column_last_operations_max_width;

        public Int32 Column_last_operations_max_width
        {
            get { return column_last_operations_max_width; }
            set
            {
                column_last_operations_max_width = value;
                On_property_changed(nameof(Column_last_operations_max_width));
            }
        }

        // Number of operations
        private Int32 number_of_operations;

        public Int32 Number_of_operations
        {
            get { return number_of_operations; }
            set
            {
                number_of_operations = value;
                On_property_changed(nameof(Number_of_operations));
            }
        }

        // Constructor
        public LastRobotOperationViewModel()
        {
            // Subscribed first so that responses raised after construction reach
            // Process_event_core.
            Publisher.Instance.Raise_custom_event += Process_event_core;
            Import_data_command = new RelayCommand(Import_data);
            Number_of_operations = 10; // Take last 10 operations
            // The section starts hidden and becomes visible only after the first response arrives.
            Last_operation_visibility = Visibility.Collapsed;
        }

        // ==============================================================================================
        // Import data
        private void Import_data()
        {
            // Only sends the request. The table arrives later through Process_event_core rather
            // than as a return value.
            Manager.Last_robot_operation_get_tables(Number_of_operations);
        }

        private void Process_event_core(object sender, BaseEventArgs event_to_process)
        {
            // Every other event type raised by the publisher is ignored here.
            if (event_to_process is LastRobotOperationResponseEvent response)
            {
                Last_robot_operation_table = response.Last_robot_operation_table;
                // Integer division gives each column an equal share. With 5 columns each gets 1125
                // / 5 = 225; with 4 columns each gets 281, and the remainder is dropped.
                Column_last_operations_max_width = MAX_SCREEN_WIDTH / Last_robot_operation_table.Columns.Count;
                Last_operation_visibility = Visibility.Visible;
            }
        }
    }
}
