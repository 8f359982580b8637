// Stand-in for the game's SQLite plug-in (SQLiteDB, SQLiteQuery), on Microsoft.Data.Sqlite.
using System;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
    internal SqliteConnection conn;

    public void Open(string path)
    {
        conn = new SqliteConnection("Data Source=" + path + ";Pooling=False");
        conn.Open();
    }

    public void Close()
    {
        conn?.Close();
        conn = null;
    }
}

// One statement: positional Bind for each "?", Step gives the next row, values read by column name.
public class SQLiteQuery
{
    SqliteCommand cmd;
    SqliteDataReader reader;
    int bound;

    public SQLiteQuery(SQLiteDB db, string sql)
    {
        int n = 0;
        cmd = db.conn.CreateCommand();
        cmd.CommandText = System.Text.RegularExpressions.Regex.Replace(sql, @"\?", m => "@p" + ++n);
        cmd.Prepare(); // a bad statement throws here, as the plug-in's does
    }

    public void Bind(int v) => cmd.Parameters.AddWithValue("@p" + ++bound, v);
    public void Bind(string v) => cmd.Parameters.AddWithValue("@p" + ++bound, (object)v ?? DBNull.Value);

    public bool Step()
    {
        reader ??= cmd.ExecuteReader();
        return reader.Read();
    }

    public int GetInteger(string col)
    {
        int i = reader.GetOrdinal(col);
        return reader.IsDBNull(i) ? 0 : reader.GetInt32(i);
    }

    public string GetString(string col)
    {
        int i = reader.GetOrdinal(col);
        return reader.IsDBNull(i) ? null : reader.GetString(i);
    }

    public void Release()
    {
        reader?.Dispose();
        cmd.Dispose();
    }
}
