/*
 * Runs parameterised SQL on MySQL and maps result tables onto objects by property name. Each call
 * opens its own connection and disposes it when the call ends. Query loads all rows into a
 * DataTable first, so the table stays usable after the connection closes. Map then turns that
 * table into typed objects.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using MySqlConnector;

namespace Jalsano.TDS.BusinessLayer
{
    /// <summary>
    /// Runs SQL on the TDS database (connection string "TDS"); parameters are @p0, @p1, ... in order.
    /// </summary>
    public static class DataAccess
    {
        public static DataTable Query(string sql, params object[] parameters)
        {
            using (MySqlConnection connection = Open())
            using (MySqlDataReader reader = Command(connection, sql, parameters).ExecuteReader())
            {
                DataTable table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        public static int Execute(string sql, params object[] parameters)
        {
            using (MySqlConnection connection = Open())
            {
                return Command(connection, sql, parameters).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] parameters)
        {
            using (MySqlConnection connection = Open())
            {
                return Command(connection, sql, parameters).ExecuteScalar();
            }
        }

        /// <summary>
        /// One object a row, each property set from the column of its name.
        /// </summary>
        public static List<T> Map<T>(DataTable table) where T : new()
        {
            List<T> list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    // A property with no matching column, or with a NULL value, keeps its default
                    // from new T(), e.g. 0 for an int.
                    if (table.Columns.Contains(property.Name) && row[property.Name] != DBNull.Value)
                    {
                        object value = row[property.Name];
                        // Enums go through Convert.ToInt32 first because ChangeType cannot convert
                        // to an enum type; e.g. a stored 2 becomes the member whose value is 2.
                        property.SetValue(item, property.PropertyType.IsEnum ? Enum.ToObject(property.PropertyType, Convert.ToInt32(value)) : Convert.ChangeType(value, property.PropertyType));
                    }
                }
                list.Add(item);
            }
            return list;
        }

        private static MySqlConnection Open()
        {
            // A missing "TDS" connection string makes the indexer return null, so this line throws
            // before any SQL runs.
            MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["TDS"].ConnectionString);
            connection.Open();
            return connection;
        }

        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] parameters)
        {
            MySqlCommand command = new MySqlCommand(sql, connection);
            for (int i = 0; i < parameters.Length; i++)
            {
                // Enum arguments are bound as ints, so enum columns hold their numeric values, the
                // same form Map reads back.
                command.Parameters.AddWithValue("@p" + i, parameters[i] is Enum ? Convert.ToInt32(parameters[i]) : parameters[i]);
            }
            return command;
        }
    }
}
