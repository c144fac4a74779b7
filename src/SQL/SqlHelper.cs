using System;
using System.Data.SqlClient;
using System.Data;


namespace DAL.SQL
{
    /// <summary>
    /// Commands run on the inherited connection and transaction. The connection must already be
    /// open, for example through OpenConnection, because none of these methods opens it.
    /// </summary>
    public class SqlHelper:DataAccessBase
    {
        /// <summary>
        /// These fields are overwritten by every call, so one instance must not run commands from
        /// several threads at once.
        /// </summary>
        SqlCommand command;
        SqlParameter param;
        SqlDataAdapter dataAdaptar;
        DataSet dataSet;
        DataTable dataTable;

        /// <summary>
        /// Fire the spName proc by setting proc name to command and 
        /// setting CommandType to StoredProcedure
        /// Fill parameters against @params in command
        /// Finally executes the proc
        /// </summary>
        /// <param name="spName"></param>
        /// <param name="params"></param>
        /// <returns>Returns IDataReader object</returns>
        protected IDataReader ExecuteReader(string spName, SqlParameter[] @params)
        {
            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            // SqlClient requires the transaction to be set on every command when the connection
            // has one pending; a null Transaction runs the command outside any transaction.
            command.Transaction = (SqlTransaction) this.Transaction;

            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;
            // CommandTimeout is in seconds, so 50000 allows nearly 14 hours.
            command.CommandTimeout = 50000;

            if (@params != null)
            {
                //Add Parameters in command
                foreach (SqlParameter p in @params)
                {
                    param = p;
                    // A SqlParameter can belong to only one command, so passing the same array to
                    // a second call throws unless it is rebuilt.
                    command.Parameters.Add(param);
                }
            }

            //Execute proc and return datareader object
            return command.ExecuteReader();
        }

        /// <summary>
        /// This overload leaves CommandTimeout at the SqlCommand default of 30 seconds.
        /// </summary>
        protected IDataReader ExecuteReader(string spName)
        {
            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;

            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;

            //Execute proc and return datareader object
            return command.ExecuteReader();
        }

        /// <summary>
        /// The adapter opens a closed connection itself and closes it again after Fill, but leaves
        /// an already open one open.
        /// </summary>
        protected DataSet ExecuteDataSet(string spName, SqlParameter[] @params)
        {
            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            command.CommandTimeout = 50000;
            command.Transaction = (SqlTransaction)this.Transaction;

            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;

            if (@params != null)
            {
                //Add Parameters in command
                foreach (SqlParameter p in @params)
                {
                    param = p;
                    command.Parameters.Add(param);
                }
            }

            //Declare DataSet Object
            dataAdaptar = new SqlDataAdapter(command);
            dataSet = new DataSet();

            //Execute proc and fill the dataset
            dataAdaptar.Fill(dataSet);

            return dataSet;

        }

        protected DataTable ExecuteDataTable(string spName, SqlParameter[] @params)
        {
            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;

            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;
            // 360000 seconds is 100 hours.
            command.CommandTimeout = 360000;

            if (@params != null)
            {
                //Add Parameters in command
                foreach (SqlParameter p in @params)
                {
                    param = p;
                    command.Parameters.Add(param);
                }
            }

            dataAdaptar = new SqlDataAdapter(command);
            dataTable = new DataTable();

            dataAdaptar.Fill(dataTable);

            return dataTable;
        }

        /// <summary>
        /// Single-parameter overload; a null parameter runs the procedure with no arguments.
        /// </summary>
        protected DataTable ExecuteDataTable(string spName, SqlParameter @params)
        {
            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;

            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = 360000;

            if (@params != null)
            {
                //Add Parameters in command
                param = @params;
                command.Parameters.Add(param);
            }

            dataAdaptar = new SqlDataAdapter(command);
            dataTable = new DataTable();

            //Execute proc and fill the datatable
            dataAdaptar.Fill(dataTable);

            return dataTable;

        }

        /// <summary>
        /// Returns the first column of the first row, or null when the result set is empty.
        /// </summary>
        protected object ExecuteScalar(string spName, SqlParameter[] @params)
        {
            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;

            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;

            if (@params != null)
            {
                //Add Parameters in command
                foreach (SqlParameter p in @params)
                {
                    param = p;
                    command.Parameters.Add(param);
                }
            }

            return command.ExecuteScalar();

        }

        /// <summary>
        /// The text runs as plain SQL with no parameters, so any values must already be part of
        /// strQuery.
        /// </summary>
        protected DataTable ExecuteDataTable(string strQuery)
        {
            command = new SqlCommand(strQuery, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;
            command.CommandTimeout = 360000;

            dataAdaptar = new SqlDataAdapter(command);
            dataTable = new DataTable();

            dataAdaptar.Fill(dataTable);

            return dataTable;

        }

        /// <summary>
        /// Returns the affected-row count. It is -1 for statements that report no count, or when
        /// SET NOCOUNT ON is in effect.
        /// </summary>
        protected Int32 ExecuteNonQuery(string strQuery)
        {
            command = new SqlCommand(strQuery, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;
            command.CommandTimeout = 360000;
            return command.ExecuteNonQuery();
        }

        protected int ExecuteNonQuery(string spName, SqlParameter[] @params)
        {

            //Set Stored Proc in command
            command = new SqlCommand(spName, (SqlConnection)this.Connection);
            command.Transaction = (SqlTransaction)this.Transaction;


            //Set CommandType to SP
            command.CommandType = CommandType.StoredProcedure;
            command.CommandTimeout = 360000;

            if (@params != null)
            {
                //Add Parameters in command
                foreach (SqlParameter p in @params)
                {
                    param = p;
                    command.Parameters.Add(param);
                }
            }

            // Output and return-value parameters in @params are filled only after this call
            // returns.
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Maps 0 to DBNull so an unset integer key is stored as NULL. Any other value, negatives
        /// included, is passed through boxed.
        /// </summary>
        protected object IsDBNull(int value)
        {
            if (value == 0)
                return DBNull.Value;
            else
                return value;
        }
    }

}
