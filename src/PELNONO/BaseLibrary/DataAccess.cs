using System.Data;
using System.Data.SqlClient;
using PELNONO.Solbedex.AppServices;

namespace PELNONO.BaseLibrary
{
    /// <summary>
    /// The name the business classes use for the data layer. Every call goes to ConDataAccess, so
    /// there is one data layer and one connection string ("SqlConnectionStringCon").
    /// </summary>
    public static class DataAccess
    {
        public static DataSet GetDataSet(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            return ConDataAccess.GetDataSet(ProcNameORQuery, commandType, mySqlParam);
        }

        public static DataTable GetDataTable(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            return ConDataAccess.GetDataTable(ProcNameORQuery, commandType, mySqlParam);
        }

        public static int ExecuteDMLQuery(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            return ConDataAccess.ExecuteDMLQuery(ProcNameORQuery, commandType, mySqlParam);
        }

        public static object ExecuteScaler(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            return ConDataAccess.ExecuteScaler(ProcNameORQuery, commandType, mySqlParam);
        }

        public static string GetCurrectDateTime(string DateTimeFormat)
        {
            return ConDataAccess.GetCurrectDateTime(DateTimeFormat);
        }
    }
}
