using System.Collections.Generic;
using Mono.Data.Sqlite;

/// <summary>
/// One connection to the user's SQLite database. ExecuteQuery runs any statement and returns its
/// reader, which stays open until CloseSqlConnection; closing twice does nothing.
/// </summary>
public class DateBase
{
    SqliteConnection dbConnection;
    List<SqliteDataReader> readers = new List<SqliteDataReader>();

    public DateBase(string connectionString)
    {
        dbConnection = new SqliteConnection(connectionString);
        dbConnection.Open();
        ExecuteQuery("PRAGMA busy_timeout = 10000");
    }

    public SqliteDataReader ExecuteQuery(string sqlQuery)
    {
        SqliteCommand dbCommand = dbConnection.CreateCommand();
        dbCommand.CommandText = sqlQuery;
        SqliteDataReader reader = dbCommand.ExecuteReader();
        readers.Add(reader);
        return reader;
    }

    public void CloseSqlConnection()
    {
        foreach (SqliteDataReader reader in readers)
        {
            reader.Close();
        }
        readers.Clear();
        if (dbConnection != null)
        {
            dbConnection.Close();
            dbConnection = null;
        }
    }
}
