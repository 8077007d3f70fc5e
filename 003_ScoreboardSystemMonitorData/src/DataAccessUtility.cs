using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Configuration;

namespace Scoreboard.SystemMonitor.Data
{
    /// <summary>
    /// Class used for encapsulating the data required for SystemStatusSubscription creation and management UI.
    /// </summary>
    public class SystemStatusSubscription
    {
        public string UserName { get; set; }
        public string HostAddress { get; set; }
        public string ClientAddress { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// Class used for encapsulating the data required for SystemUser creation and management UI.
    /// </summary>
    public class SystemUser
    {
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// Simple class for managing network status data used by the mailer service.
    /// </summary> 
    public sealed class NetworkStatusForUser 
    {
        public string Email { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string Lastname { get; set; }
        public string HostAddress { get; set; }
        public string ClientAddress { get; set; }
        public string Notes { get; set; }
        public string Status { get; set; }
        public int TimeElapsed { get; set; }
    }

    /// <summary>
    /// DataAccessUtility provides methods for reading/write access to the data source for the SitemonMailerService.
    /// </summary>
    public static class DataAccessUtility
    {
        #region Private Members

        /// <summary>
        /// Gets the connection string from the config file.
        /// </summary>
        internal static string ConnectionString
        {
            // Looks up the "scoreboard" entry on every access, so a changed config file is picked
            // up by the next call; if the entry is missing, the indexer returns null and this line
            // throws a NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["scoreboard"].ConnectionString; }
        }

        /// <summary>
        /// Gets the subscriptions list.
        /// </summary>
        /// <returns>DataTable of subscription data</returns>
        private static DataTable GetSystemStatusSubscriptions()
        {
            // Get the subscriptions list
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                DataTable table = new DataTable();

                SqlCommand cmd = new SqlCommand("spGetSystemStatusSubscriptions", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter adpt = new SqlDataAdapter(cmd);
                try
                {
                    // Fill opens and closes the connection itself when it is closed, which is why
                    // no Open call comes before it.
                    adpt.Fill(table);
                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" resets the stack trace to this method, so callers
                    // see the failure as coming from here rather than from inside Fill.
                    throw ex;
                }

                // The table name is fixed so that callers which look the table up by name find it
                // under the same name every time.
                table.TableName = "Return_spGetSystemStatusSubscriptions";
                return table;
            }
        }

        /// <summary>
        /// Method for writing a system status subscription to the database.
        /// </summary>
        /// <param name="subscription">SystemStatusSubscription to save</param>
        /// <returns>Bool value depending on whether the save was successful</returns>
        private static bool SaveSystemStatusSubscriptions(SystemStatusSubscription subscription)
        {
            // Write the subscription through the stored procedure
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("spWriteSystemStatusSubscription", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                SqlParameter param = cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128);
                // A null UserName, HostAddress or ClientAddress leaves the parameter value null,
                // which ADO.NET treats as not supplied, so the procedure's default or an error
                // applies instead of NULL.
                param.Value = subscription.UserName;

                param = cmd.Parameters.Add("@HostAddress", SqlDbType.NVarChar, 64);
                param.Value = subscription.HostAddress;

                param = cmd.Parameters.Add("@ClientAddress", SqlDbType.NVarChar, 64);
                param.Value = subscription.ClientAddress;

                param = cmd.Parameters.Add("@Notes", SqlDbType.NVarChar, 512);
                // An empty string and null are both stored as SQL NULL, so a note cleared in the
                // UI comes back as null, not "", when read through GetStatusSubscriptionList.
                if (!string.IsNullOrEmpty(subscription.Notes))
                {
                    param.Value = subscription.Notes;
                }
                else
                {
                    param.Value = DBNull.Value;
                }

                // The procedure's return code is captured here but never read; success is reported
                // by the absence of an exception.
                SqlParameter p = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                p.Direction = ParameterDirection.ReturnValue;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                // Always true when reached; any failure surfaces as a SqlException instead of a
                // false result.
                return true;
            }
        }

        /// <summary>
        /// Method for deleting a client user's subscription.
        /// </summary>
        /// <param name="user">System user of client</param>
        /// <param name="host">Client's host</param>
        /// <param name="client">Client's client</param>
        /// <returns>Bool value depending on whether the subscription delete was successful</returns>
        private static bool DeleteSystemStatusSubscription(string user, string host, string client)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                string sql = "DELETE FROM tblSystemStatusSubscriptions WHERE SubscriberUserName = @UserName AND HostAddress = @HostAddress AND ClientAddress = @ClientAddress ";

                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                // Nulls become empty strings because a comparison with NULL never matches in SQL;
                // an empty key deletes only rows stored with empty values.
                cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = user ?? string.Empty;
                cmd.Parameters.Add("@HostAddress", SqlDbType.NVarChar, 64).Value = host ?? string.Empty;
                cmd.Parameters.Add("@ClientAddress", SqlDbType.NVarChar, 64).Value = client ?? string.Empty;
                int results = cmd.ExecuteNonQuery();
                conn.Close();

                // All three columns must match. False means no row matched. When the key is not
                // unique, one call can delete several rows and still return true.
                return results > 0;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a ist of network status data for mailer service.
        /// </summary>
        /// <returns>Generic list of NetworkstatusForUser datatypes <seealso cref="NetworkStatusForUser"/></returns>
        public static List<NetworkStatusForUser> GetNetworkStatusList()
        {
            // Create the list to return
            List<NetworkStatusForUser> statusList = new List<NetworkStatusForUser>();

            // Get the network status list for the service to process
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                // Open the connection
                conn.Open();

                // Select statement to retrieve the network status joined with the users' information
                SqlCommand cmd = new SqlCommand("SELECT Email, UserName, LastName, FirstName, HostAddress, " +
                                                "ClientAddress, Notes, TimeElapsed, Status FROM vwSystemNetworkStatusForMailerService", conn);
                cmd.CommandType = CommandType.Text;
                // Rows are mapped by column name, so the column list in the SELECT above must keep
                // these names; the order of the columns does not matter.
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    // ExecuteReader throws rather than returning null, so this check never skips
                    // the loop; an empty view simply yields an empty list.
                    if (rdr != null)
                    {
                        while (rdr.Read())
                        {
                            // Create the status for user data type instance and fill in the data
                            NetworkStatusForUser status = new NetworkStatusForUser();

                            if (rdr["Email"] != DBNull.Value)
                            {
                                status.Email = rdr["Email"].ToString();
                            }

                            if (rdr["UserName"] != DBNull.Value)
                            {
                                status.UserName = rdr["UserName"].ToString();
                            }

                            // The indexer lookup ignores case, so "Lastname" finds the LastName
                            // column selected above.
                            if (rdr["Lastname"] != DBNull.Value)
                            {
                                status.Lastname = rdr["Lastname"].ToString();
                            }

                            if (rdr["FirstName"] != DBNull.Value)
                            {
                                status.FirstName = rdr["FirstName"].ToString();
                            }

                            if (rdr["HostAddress"] != DBNull.Value)
                            {
                                status.HostAddress = rdr["HostAddress"].ToString();
                            }

                            if (rdr["ClientAddress"] != DBNull.Value)
                            {
                                status.ClientAddress = rdr["ClientAddress"].ToString();
                            }

                            if (rdr["Notes"] != DBNull.Value)
                            {
                                status.Notes = rdr["Notes"].ToString();
                            }

                            // A null column leaves the matching property null, or 0 for
                            // TimeElapsed, so callers cannot tell a missing value from a real
                            // zero.
                            if (rdr["Status"] != DBNull.Value)
                            {
                                status.Status = rdr["Status"].ToString();
                            }

                            if (rdr["TimeElapsed"] != DBNull.Value)
                            {
                                // The value is rendered as text and parsed again, so a fractional
                                // value such as 12.5 throws a FormatException and aborts the whole
                                // list instead of being rounded.
                                status.TimeElapsed = Convert.ToInt32(rdr["TimeElapsed"].ToString());
                            }

                            // Add the object to the return value
                            statusList.Add(status);
                        }

                        rdr.Close();
                    }
                }
            }

            // Connection and reader are both disposed by the using blocks before this returns,
            // even if a row fails to map.
            return statusList;
        }

        /// <summary>
        /// Deletes a status subscription.
        /// </summary>
        /// <param name="subscription">SystemStatusSubscription to delete</param>
        /// <returns>Bool value depending on whether the subscription delete was successful</returns>
        public static bool DeleteStatusSubscription(SystemStatusSubscription subscription)
        {
            // Throws a NullReferenceException if subscription is null; null fields within it are
            // handled by the private delete.
            return DeleteSystemStatusSubscription(subscription.UserName, subscription.HostAddress, subscription.ClientAddress);
        }

        /// <summary>
        /// Gets a list of SystemStatusSubscription objects.
        /// </summary>
        /// <returns>Generic list of SystemStatus subscripiton objects</returns>
        public static List<SystemStatusSubscription> GetStatusSubscriptionList()
        {
            // Create the list to return
            List<SystemStatusSubscription> subscriptions = new List<SystemStatusSubscription>();

            DataTable table = GetSystemStatusSubscriptions();
            foreach (DataRow row in table.Rows)
            {
                SystemStatusSubscription sub = new SystemStatusSubscription();
                // Unlike the other columns, the three key columns are read without a DBNull check;
                // a NULL there becomes "", because DBNull.ToString() returns an empty string.
                sub.UserName = row["SubscriberUserName"].ToString();
                sub.HostAddress = row["HostAddress"].ToString();
                sub.ClientAddress = row["ClientAddress"].ToString();

                if (row["Notes"] != DBNull.Value)
                {
                    sub.Notes = row["Notes"].ToString();
                }

                subscriptions.Add(sub);
            }

            return subscriptions;
        }

        /// <summary>
        /// Writes a status subscription to the database.
        /// </summary>
        /// <param name="subscription">SystemStatusSubscription to save</param>
        public static void SaveStatusSubscription(SystemStatusSubscription subscription)
        {
            // The boolean result is discarded; callers learn of a failure only through the
            // exception propagating.
            SaveSystemStatusSubscriptions(subscription);
        }

        /// <summary>
        /// Gets the network status of the clients mapped to one host, for the status page's grid.
        /// </summary>
        /// <param name="hostAddress">Host whose clients are shown</param>
        /// <returns>DataTable of network status data</returns>
        public static DataTable GetNetworkStatusTable(string hostAddress)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                DataTable table = new DataTable();

                SqlCommand cmd = new SqlCommand("SELECT UserName, HostAddress, ClientAddress, Notes, TimeElapsed, Status " +
                                                "FROM vwSystemNetworkStatusForMailerService WHERE HostAddress = @HostAddress " +
                                                "ORDER BY ClientAddress, UserName", conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@HostAddress", SqlDbType.NVarChar, 64).Value = hostAddress ?? string.Empty;

                SqlDataAdapter adpt = new SqlDataAdapter(cmd);
                adpt.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Gets the hosts that clients have sent heartbeats to.
        /// </summary>
        /// <returns>Generic list of host addresses</returns>
        public static List<string> GetHostAddressList()
        {
            List<string> hosts = new List<string>();

            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("SELECT DISTINCT HostAddress FROM tblClientActivities ORDER BY HostAddress", conn);
                cmd.CommandType = CommandType.Text;
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        hosts.Add(rdr["HostAddress"].ToString());
                    }
                }
            }

            return hosts;
        }

        /// <summary>
        /// Gets the subscriptions that match one key, for the mapping edit page's query string.
        /// </summary>
        /// <returns>Generic list of SystemStatus subscripiton objects</returns>
        public static List<SystemStatusSubscription> GetStatusSubscriptionList(string userName, string hostAddress, string clientAddress)
        {
            return GetStatusSubscriptionList().FindAll(sub => sub.UserName == userName && sub.HostAddress == hostAddress && sub.ClientAddress == clientAddress);
        }

        /// <summary>
        /// Gets a list of SystemUser objects.
        /// </summary>
        /// <returns>Generic list of SystemUser objects</returns>
        public static List<SystemUser> GetSystemUserList()
        {
            List<SystemUser> users = new List<SystemUser>();

            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("SELECT UserName, FirstName, LastName, Email FROM tblSystemUsers ORDER BY UserName", conn);
                cmd.CommandType = CommandType.Text;
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        SystemUser user = new SystemUser();
                        user.UserName = rdr["UserName"].ToString();

                        if (rdr["FirstName"] != DBNull.Value)
                        {
                            user.FirstName = rdr["FirstName"].ToString();
                        }

                        if (rdr["LastName"] != DBNull.Value)
                        {
                            user.LastName = rdr["LastName"].ToString();
                        }

                        if (rdr["Email"] != DBNull.Value)
                        {
                            user.Email = rdr["Email"].ToString();
                        }

                        users.Add(user);
                    }
                }
            }

            return users;
        }

        /// <summary>
        /// Gets the user with one name, for the user edit page's query string.
        /// </summary>
        /// <returns>Generic list of SystemUser objects</returns>
        public static List<SystemUser> GetSystemUserList(string userName)
        {
            return GetSystemUserList().FindAll(user => user.UserName == userName);
        }

        /// <summary>
        /// Writes a system user to the database, replacing the one with the same name.
        /// </summary>
        /// <param name="user">SystemUser to save</param>
        public static void SaveSystemUser(SystemUser user)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("spWriteSystemUser", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = user.UserName;
                cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar, 64).Value = (object)user.FirstName ?? DBNull.Value;
                cmd.Parameters.Add("@LastName", SqlDbType.NVarChar, 64).Value = (object)user.LastName ?? DBNull.Value;
                cmd.Parameters.Add("@Email", SqlDbType.NVarChar, 256).Value = (object)user.Email ?? DBNull.Value;

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Deletes a system user.
        /// </summary>
        /// <param name="user">SystemUser to delete</param>
        /// <returns>Bool value depending on whether the user delete was successful</returns>
        public static bool DeleteSystemUser(SystemUser user)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("DELETE FROM tblSystemUsers WHERE UserName = @UserName", conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 128).Value = user.UserName ?? string.Empty;
                int results = cmd.ExecuteNonQuery();
                conn.Close();

                return results > 0;
            }
        }
        #endregion
    }
}
