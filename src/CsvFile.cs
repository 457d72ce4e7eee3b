/*
 * Base of the csv row classes. Read turns csv text into rows: the first line names the columns,
 * each further line fills a new row's public field of the same name (int, float, bool as 0/1,
 * string, Vector3 as x|y|z; numbers in invariant culture). Write turns rows back into such text.
 * Values are comma separated; a value in double quotes may hold commas, line breaks and "" for a
 * quote. Blank lines are skipped and \r\n is read like \n.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class CsvFile
{
    /// <summary>
    /// Each row with the raw text of its first column, which the tables use as key.
    /// </summary>
    public static List<KeyValuePair<string, T>> Read<T>(string text) where T : CsvFile, new()
    {
        List<KeyValuePair<string, T>> rows = new List<KeyValuePair<string, T>>();
        List<List<string>> lines = SplitLines(text);
        if (lines.Count == 0)
        {
            return rows;
        }

        List<string> header = lines[0];
        FieldInfo[] fields = new FieldInfo[header.Count];
        for (int i = 0; i < header.Count; i++)
        {
            fields[i] = typeof(T).GetField(header[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
        }

        for (int l = 1; l < lines.Count; l++)
        {
            T row = new T();
            List<string> values = lines[l];
            for (int i = 0; i < values.Count && i < fields.Length; i++)
            {
                if (fields[i] != null)
                {
                    fields[i].SetValue(row, ToValue(fields[i].FieldType, values[i]));
                }
            }
            rows.Add(new KeyValuePair<string, T>(values[0], row));
        }
        return rows;
    }

    public static string Write<T>(IEnumerable<T> rows) where T : CsvFile
    {
        FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < fields.Length; i++)
        {
            sb.Append(i == 0 ? "" : ",").Append(Quote(fields[i].Name));
        }
        sb.Append('\n');

        foreach (T row in rows)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                sb.Append(i == 0 ? "" : ",").Append(Quote(ToText(fields[i].GetValue(row))));
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }

    private static List<List<string>> SplitLines(string text)
    {
        List<List<string>> lines = new List<List<string>>();
        List<string> values = new List<string>();
        StringBuilder value = new StringBuilder();
        bool inQuotes = false;
        bool hasQuotes = false;

        for (int i = 0; i <= text.Length; i++)
        {
            char c = i < text.Length ? text[i] : '\n';
            if (inQuotes && i < text.Length)
            {
                if (c != '"')
                {
                    value.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    value.Append('"');
                    i++;
                }
                else
                {
                    inQuotes = false;
                }
            }
            else if (c == '"')
            {
                inQuotes = true;
                hasQuotes = true;
            }
            else if (c == ',')
            {
                values.Add(value.ToString());
                value.Length = 0;
            }
            else if (c == '\n')
            {
                values.Add(value.ToString());
                value.Length = 0;
                // A line holding nothing but blanks is skipped.
                if (hasQuotes || values.Count > 1 || values[0].Trim().Length > 0)
                {
                    lines.Add(values);
                }
                values = new List<string>();
                inQuotes = false;
                hasQuotes = false;
            }
            else if (c != '\r')
            {
                value.Append(c);
            }
        }
        return lines;
    }

    private static object ToValue(Type type, string text)
    {
        if (type == typeof(int))
        {
            int intVal;
            int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intVal);
            return intVal;
        }
        if (type == typeof(float))
        {
            return ToFloat(text);
        }
        if (type == typeof(bool))
        {
            return text.Trim() == "1";
        }
        if (type == typeof(Vector3))
        {
            string[] split = text.Split('|');
            return new Vector3(ToFloat(split[0]), split.Length > 1 ? ToFloat(split[1]) : 0f, split.Length > 2 ? ToFloat(split[2]) : 0f);
        }
        return text;
    }

    private static float ToFloat(string text)
    {
        float floatVal;
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out floatVal);
        return floatVal;
    }

    private static string ToText(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        if (value is bool)
        {
            return (bool)value ? "1" : "0";
        }
        if (value is float)
        {
            return ((float)value).ToString(CultureInfo.InvariantCulture);
        }
        if (value is Vector3)
        {
            Vector3 v = (Vector3)value;
            return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", v.x, v.y, v.z);
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An empty value is quoted too, so that a row of one empty value is not read as a blank line.
    /// </summary>
    private static string Quote(string value)
    {
        if (value.Length > 0 && value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) == -1)
        {
            return value;
        }
        return "\"" + value.Replace("\"", "\"\"") + "\"";
    }
}
