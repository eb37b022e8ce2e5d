using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Manager: the database: tests, software versions, notifications and service operations.
    /// </summary>
    public static partial class Manager
    {
        /// <summary> Records a service operation performed on the connected robot. </summary>
        internal static void Record_service_operation(string operation, string details = "")
        {
            Guarded(() => Database.Database.Execute(
                "INSERT INTO service_operations (robot_serial, operation, details) VALUES (@p0, @p1, @p2)",
                Get_robot_info().Serial_number ?? string.Empty, operation, details), nameof(Record_service_operation));
        }

        public static void Client_up()
        {
            throw new NotImplementedException();
        }

        public static void Sql_server_get_tables()
        {
            throw new NotImplementedException();
        }

        public static List<SoftwareVerions> Get_software_version_table()
        {
            throw new NotImplementedException();
        }

        public static void Check_for_notifications()
        {
            throw new NotImplementedException();
        }

        public static void Last_robot_operation_get_tables()
        {
            throw new NotImplementedException();
        }
    }
}
