// Stand-in for the game client: its table loader. A table's rows come from data/tables/<ClassName>.json,
// an array of rows whose keys are the row's field names; a missing file is an empty table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

public static class TableLoader
{
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
    };
    static readonly Dictionary<string, object> mCache = new Dictionary<string, object>();

    /// <summary>Forgets the lazily loaded tables, so that the next use reads the current data folder.</summary>
    public static void ResetStandIn()
    {
        mCache.Clear();
    }

    public static List<T> Rows<T>(string name)
    {
        var path = ClientHost.DataPath("tables/" + name + ".json");
        if (!File.Exists(path))
            return new List<T>();
        try
        {
            return JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path), Options) ?? new List<T>();
        }
        catch (JsonException e)
        {
            throw new InvalidDataException(path + ": " + e.Message, e);
        }
    }

    /// <summary>Rows keyed by a field of the row; a repeated key is an error in the data.</summary>
    public static Dictionary<K, T> Load<K, T>(string name, Func<T, K> key)
    {
        var rows = new Dictionary<K, T>();
        foreach (var row in Rows<T>(name))
            if (!rows.TryAdd(key(row), row))
                throw new InvalidDataException(name + ": repeated key " + key(row));
        return rows;
    }

    /// <summary>Rows keyed by their position in the file, counted from 1.</summary>
    public static Dictionary<int, T> Load<T>(string name)
    {
        var rows = new Dictionary<int, T>();
        foreach (var row in Rows<T>(name))
            rows.Add(rows.Count + 1, row);
        return rows;
    }

    /// <summary>Load, done once per run (until ResetStandIn).</summary>
    public static Dictionary<K, T> Cached<K, T>(string name, Func<T, K> key)
    {
        if (!mCache.TryGetValue(name, out var rows))
            mCache[name] = rows = Load(name, key);
        return (Dictionary<K, T>)rows;
    }
}

/// <summary>A table the client constructs; rows keyed by position (from 1), read from the file named after the class.</summary>
public class TableRows<T>
{
    public Dictionary<int, T> mData;
    public TableRows() { mData = TableLoader.Load<T>(GetType().Name); }
    public void Dispose() { mData.Clear(); }
}

/// <summary>A table the client constructs; rows keyed by one of their fields.</summary>
public class TableByKey<K, T>
{
    public Dictionary<K, T> mData;
    protected TableByKey(Func<T, K> key) { mData = TableLoader.Load(GetType().Name, key); }
    public void Dispose() { mData.Clear(); }
}
