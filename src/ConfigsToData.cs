/*
 * Each sheet row becomes an instance of the row type, filled by reflection, checked, then stored
 * under its first cell. XML files are read whole with XmlSerializer. Load builds a new dictionary
 * unless append is set and one already exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads the game's data from Resources: sheets are tab-separated text with a header row, each row
/// keyed by its first column and its columns set to the public fields of the same name.
/// </summary>
public static class ConfigsToData
{
    public static void Load<T>(ref Dictionary<string, T> dict, string sheet, params Type[] rowType)
    {
        Load(ref dict, sheet, false, rowType);
    }

    public static void Load<T>(ref Dictionary<string, T> dict, string sheet, bool append, params Type[] rowType)
    {
        if (!append || dict == null)
            dict = new Dictionary<string, T>();
        // Only the first extra type is used; it lets a sheet fill a subclass of T.
        var type = rowType.Length > 0 ? rowType[0] : typeof(T);
        // Carriage returns are trimmed and blank lines dropped, so the first remaining line is the
        // header.
        var lines = Resources.Load<TextAsset>(sheet).text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
        var header = lines[0].Split('\t');
        foreach (var line in lines.Skip(1))
        {
            var cells = line.Split('\t');
            var row = Activator.CreateInstance(type);
            for (int i = 0; i < cells.Length; i++)
            {
                var field = type.GetField(header[i]);
                // Empty cells, and columns with no public field of that name, leave the field at
                // its default.
                if (field != null && cells[i].Length > 0)
                    field.SetValue(row, Parse(cells[i], field.FieldType));
            }
            (row as BaseData)?.Check();
            // Dictionary.Add throws on a repeated first cell, even when appending.
            dict.Add(cells[0], (T)row);
        }
    }

    static object Parse(string cell, Type type)
    {
        if (type.IsEnum)
            return Enum.Parse(type, cell);
        // Only "1" or "true" in any case gives true; any other text gives false.
        if (type == typeof(bool))
            return cell == "1" || cell.ToLower() == "true";
        // With the invariant culture, "1.5" reads as 1.5 whatever the device locale.
        return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
    }

    public static void LoadFromXml<T>(ref T obj, string file, XmlAttributeOverrides overrides = null)
    {
        var text = Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(file)).text;
        obj = (T)new XmlSerializer(typeof(T), overrides ?? new XmlAttributeOverrides()).Deserialize(new StringReader(text));
    }
}
