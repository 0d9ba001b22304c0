/*
 * Wraps a Mono SQLite connection. OpenDB must be called first, and every other method runs one SQL
 * statement on the open connection. Each statement is built by joining the arguments into the SQL
 * text as they are, so any quoting must already be part of the values. The latest command and
 * reader are stored in fields, each call replacing the previous ones, and CloseDB releases
 * whatever is held.
 */
using System;
using System.Collections;
using Mono.Data.Sqlite;
using Array = UnityScript.Lang.Array;

[Serializable]
public class dbAccess
{
    private string connection;

    private SqliteConnection dbcon;

    private SqliteCommand dbcmd;

    private SqliteDataReader reader;

    public virtual void OpenDB(string fileName)
    {
        // fileName becomes a URI-style SQLite connection string, "URI=file:" followed by the path.
        connection = "URI=file:" + fileName;
        dbcon = new SqliteConnection(connection);
        dbcon.Open();
    }

    public virtual SqliteDataReader BasicQuery(string query, bool returnReader)
    {
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = query;
        reader = dbcmd.ExecuteReader();
        // With returnReader false the caller gets null, but the reader is still kept in the field
        // until CloseDB.
        return returnReader ? reader : null;
    }

    public virtual ArrayList ReadFullTable(string tableName)
    {
        // The table must have a column named time; rows come back oldest first.
        string text = "SELECT * FROM " + tableName + " ORDER BY time ";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
        ArrayList rows = new ArrayList();
        while (reader.Read())
        {
            // Each row is an ArrayList of raw column values in table order. An empty table gives
            // an empty outer list.
            ArrayList row = new ArrayList();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                row.Add(reader.GetValue(i));
            }
            rows.Add(row);
        }
        return rows;
    }

    public virtual void DeleteTableContents(string tableName, string whereClause)
    {
        // whereClause is required; an empty one leaves "WHERE" with nothing after it, which SQLite
        // rejects.
        string text = "DELETE FROM " + tableName + " WHERE " + whereClause;
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
    }

    public virtual void CreateTable(string name, Array col, Array colType)
    {
        // col and colType are parallel arrays, and col must have at least one entry. For example,
        // col ["name","time"] with colType ["TEXT","INTEGER"] gives "CREATE TABLE t(name TEXT,
        // time INTEGER)". The loop follows col.length, so colType must be at least as long.
        string text = "CREATE TABLE " + name + "(" + col[0] + " " + colType[0];
        for (int i = 1; i < col.length; i++)
        {
            text += ", " + col[i] + " " + colType[i];
        }
        text += ")";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
    }

    public virtual void InsertIntoSingle(string tableName, string colName, string value)
    {
        string text = "INSERT INTO " + tableName + "(" + colName + ") VALUES (" + value + ")";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
    }

    public virtual void InsertIntoSpecific(string tableName, Array col, Array values)
    {
        // The column list and the value list are built by separate loops, so the two arrays must
        // have equal length for SQLite to accept the insert.
        string text = "INSERT INTO " + tableName + "(" + col[0];
        for (int i = 1; i < col.length; i++)
        {
            text += ", " + col[i];
        }
        text += ") VALUES (" + values[0];
        for (int j = 1; j < values.length; j++)
        {
            text += ", " + values[j];
        }
        text += ")";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
    }

    public virtual void InsertInto(string tableName, Array values)
    {
        // Without a column list, values must supply every column of the table, in table order.
        string text = "INSERT INTO " + tableName + " VALUES (" + values[0];
        for (int i = 1; i < values.length; i++)
        {
            text += ", " + values[i];
        }
        text += ")";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
    }

    public virtual void DropTables()
    {
        // Drops five fixed tables in order, each with its own command. A table that does not exist
        // makes its statement fail, and the later drops do not run.
        string text = "DROP TABLE highscoresL1";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
        text = "DROP TABLE highscoresL2";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
        text = "DROP TABLE highscoresL3";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
        text = "DROP TABLE highscoresL4";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
        text = "DROP TABLE savedgames";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
    }

    public virtual Array GetData(string tableName)
    {
        // Returns only the first column of each row, read as a string, newest time first.
        string text = "SELECT * FROM " + tableName + " ORDER BY time desc";
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = text;
        reader = dbcmd.ExecuteReader();
        Array names = new Array();
        while (reader.Read())
        {
            names.Push(reader.GetString(0));
        }
        return names;
    }

    public virtual void CloseDB()
    {
        // The reader is closed before the command is disposed and the connection is closed. The
        // null checks and resets make a second CloseDB call do nothing.
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        if (dbcmd != null)
        {
            dbcmd.Dispose();
            dbcmd = null;
        }
        if (dbcon != null)
        {
            dbcon.Close();
            dbcon = null;
        }
    }
}
