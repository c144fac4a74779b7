/*
 * Holds a shared connection and optional transaction for derived data-access classes, and turns
 * reader columns into plain values. Subclasses set Connection and Transaction, call OpenConnection
 * before their work and CloseConnection after it. Closing is skipped while a transaction is set,
 * so the connection stays open until Transaction is cleared. The Get*Value helpers read a column
 * by name and replace DBNull with a default such as 0, false or an empty string.
 */
using System;
using System.Data;

namespace DAL
{
    public class DataAccessBase
    {
        private IDbConnection mConnection;
        private IDbTransaction mTransaction;

        protected IDbConnection Connection
        {
            get { return mConnection; }
            set { mConnection = value; }
        }

        protected IDbTransaction Transaction
        {
            get { return mTransaction; }
            set { mTransaction = value; }
        }

        internal void OpenConnection()
        {
            // Opens only when a connection exists and isn't already open, so a second call doesn't
            // try to reopen it.
            if ((mConnection != null && mConnection.State != ConnectionState.Open))
            {
                mConnection.Open();
            }
        }

        internal void CloseConnection()
        {
            // Leaves the connection open while a transaction is set, since the transaction needs
            // the open connection.
            if ((mTransaction == null) && (mConnection != null) && (mConnection.State == ConnectionState.Open))
            {
                mConnection.Close();
            }
        }

        internal bool IsTransactionSet()
        {
            if (mTransaction != null)
            {
                return true;
            }
            else { return false; }
        }

        protected string GetStringValue(IDataReader dataReader, string columnName)
        {
            string stringValue = string.Empty;
            // Any exception here, such as an unknown column name, is swallowed and the empty
            // string is returned.
            try
            {
                Object oValue = dataReader[columnName];

                if (oValue != DBNull.Value)
                {
                    stringValue = Convert.ToString(oValue);
                }
            }
            catch (Exception)
            { }

            return stringValue;
        }

        protected int GetIntegerValue(IDataReader dataReader, string columnName)
        {
            // Unlike GetStringValue, an unknown column or an unconvertible value such as "abc"
            // throws to the caller.
            Object value = dataReader[columnName];

            int intValue = 0;

            if (value != DBNull.Value)
            {
                intValue = Convert.ToInt32(value);
            }

            return intValue;
        }

        protected bool GetBooleanValue(IDataReader dataReader, string columnName)
        {
            Object value = dataReader[columnName];

            bool boolValue = false;

            if (value != DBNull.Value)
            {
                boolValue = Convert.ToBoolean(value);
            }

            return boolValue;
        }

        protected byte[] GetBinaryValue(IDataReader dataReader, string columnName)
        {
            Object value = dataReader[columnName];

            // On DBNull the caller gets a new zero-filled 255-byte array, not null; otherwise the
            // column's own array is cast and returned.
            byte[] binary = new byte[255];

            if (value != DBNull.Value)
            {
                binary = (byte[])value;
            }

            return binary;
        }

        protected DateTime GetDateTimeValue(IDataReader dataReader, string columnName)
        {
            Object value = dataReader[columnName];

            // DateTime.MinValue stands for a NULL column, so callers compare against it.
            DateTime dateValue = DateTime.MinValue;

            if (value != DBNull.Value)
            {
                dateValue = Convert.ToDateTime(value);
            }

            return dateValue;
        }

        protected decimal GetDecimalValue(IDataReader dataReader, string columnName)
        {
            Object value = dataReader[columnName];

            decimal decValue = 0.0M;

            if (value != DBNull.Value)
            {
                decValue = Convert.ToDecimal(value);
            }

            return decValue;
        }

    }
}
