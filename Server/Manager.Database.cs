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
