/*
 * Runs SQL against PostgreSQL, opening a new connection for each call from the settings'
 * connection string and closing it before returning. Command binds the values; Query returns every
 * row in a DataTable, and Execute returns the affected row count.
 */
using System.Data;
using Npgsql;

namespace Server.Database
{
    /// <summary>
    /// The service database (PostgreSQL), reached with the connection string from the settings.
    /// Values always go in as parameters: @p0, @p1, ... in the order given.
    /// </summary>
    public static class Database
    {
        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            // Value i is bound as parameter "p" + i, so the first value fills @p0; a null becomes
            // DBNull.Value, which stores SQL NULL.
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("p" + i, values[i] ?? System.DBNull.Value);
            return command;
        }

        public static DataTable Query(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Manager.Settings.database_connection_string))
            {
                connection.Open();
                using (NpgsqlDataReader reader = Command(connection, sql, values).ExecuteReader())
                {
                    DataTable table = new DataTable();
                    // Load reads every row before the reader and connection are disposed, so the
                    // returned table stays usable.
                    table.Load(reader);
                    return table;
                }
            }
        }

        public static int Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Manager.Settings.database_connection_string))
            {
                connection.Open();
                // For the single-row INSERT in Record_service_operation this returns 1.
                return Command(connection, sql, values).ExecuteNonQuery();
            }
        }
    }
}
