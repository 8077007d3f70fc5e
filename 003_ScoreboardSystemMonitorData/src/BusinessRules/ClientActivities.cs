/*
 * Writes client heartbeats to the database through a stored procedure and reads rows back from a
 * status view. Each method opens and disposes its own connection from
 * DataAccessUtility.ConnectionString. The two methods share no state and can be called in any
 * order. What the status rows contain comes from the view's columns, read as text apart from
 * TimeElapsed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Scoreboard.DataObjects;
using Scoreboard.SystemMonitor.Data;

namespace Scoreboard.BusinessRules
{
    /// <summary>
    /// Records client heartbeats and reads each client's status for the web service.
    /// </summary>
    public static class ClientActivities
    {
        /// <summary>
        /// Stores the heartbeat with the server's time; a null heartbeat is ignored.
        /// </summary>
        /// <param name="heartbeat">Heartbeat to store</param>
        public static void WriteClientActivity(EndpointActivity heartbeat)
        {
            // A null heartbeat returns before any connection is opened, so nothing is written and
            // no exception is raised.
            if (heartbeat == null)
            {
                return;
            }

            using (SqlConnection conn = new SqlConnection(DataAccessUtility.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("spWriteClientActivity", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // Both addresses are declared as NVarChar with size 64.
                cmd.Parameters.Add("@HostAddress", SqlDbType.NVarChar, 64).Value = heartbeat.HostAddress;
                cmd.Parameters.Add("@ClientAddress", SqlDbType.NVarChar, 64).Value = heartbeat.ClientAddress;

                // The connection opens only after the command is built, and the using block
                // disposes it even if ExecuteNonQuery throws.
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Gets one status per client that ever sent a heartbeat.
        /// </summary>
        /// <returns>Generic list of SystemClientActivityStatus objects</returns>
        public static List<SystemClientActivityStatus> GetClientConnectivityStatusList()
        {
            List<SystemClientActivityStatus> statusList = new List<SystemClientActivityStatus>();

            using (SqlConnection conn = new SqlConnection(DataAccessUtility.ConnectionString))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("SELECT HostAddress, ClientAddress, TimeElapsed, Status FROM vwSystemClientActivityStatus", conn);
                cmd.CommandType = CommandType.Text;
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        SystemClientActivityStatus status = new SystemClientActivityStatus();
                        // The text columns go through ToString, so a DBNull value arrives as an
                        // empty string rather than null.
                        status.HostAddress = rdr["HostAddress"].ToString();
                        status.ClientAddress = rdr["ClientAddress"].ToString();
                        // Convert.ToInt32 throws on DBNull, so a null TimeElapsed ends the read
                        // and no list is returned.
                        status.TimeElapsed = Convert.ToInt32(rdr["TimeElapsed"]);
                        status.Status = rdr["Status"].ToString();
                        statusList.Add(status);
                    }
                }
            }

            // An empty view yields an empty list, not null.
            return statusList;
        }
    }
}
