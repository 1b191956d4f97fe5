using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// A row of a master table. Its properties are named after the CSV columns.
/// </summary>
public class MasterBase {
}

/// <summary>
/// Loads a CSV TextAsset: the first line names the properties, each later line is one row. Fields
/// are split on ',' and converted to the property's type (int or string); an empty field gives 0
/// or an empty string. Blank lines are skipped.
/// </summary>
public class MasterTableBase<T> where T : MasterBase, new() {
    public List<T> All {
        get;
        private set;
    } = new List<T>();

    public void Load(string path) {
        All = new List<T>();
        string text = Resources.Load<TextAsset>(path).text;
        PropertyInfo[] columns = null;
        foreach (string line in text.Split('\n')) {
            string row = line.TrimEnd('\r');
            if (row == string.Empty) {
                continue;
            }
            string[] fields = row.Split(',');
            if (columns == null) {
                columns = new PropertyInfo[fields.Length];
                for (int i = 0; i < fields.Length; i++) {
                    columns[i] = typeof(T).GetProperty(fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                continue;
            }
            T master = new T();
            for (int i = 0; i < columns.Length; i++) {
                if (columns[i] == null) {
                    continue;
                }
                string field = (i < fields.Length) ? fields[i] : string.Empty;
                columns[i].SetValue(master, _convert(field, columns[i].PropertyType));
            }
            All.Add(master);
        }
    }

    private static object _convert(string field, Type type) {
        if (field == string.Empty) {
            return (type == typeof(string)) ? string.Empty : (object)0;
        }
        return Convert.ChangeType(field, type, CultureInfo.InvariantCulture);
    }
}
