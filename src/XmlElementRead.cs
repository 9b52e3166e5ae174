using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads tables kept as XML files under Application.dataPath. A file holds sections, each an
/// element whose children are the rows; a row's fields are its attributes or its child elements:
/// <code>
/// &lt;BillConfig&gt;
///   &lt;passConfig&gt;
///     &lt;item date="2018-05-01" num="123" /&gt;
///   &lt;/passConfig&gt;
/// &lt;/BillConfig&gt;
/// </code>
/// LoadXML opens a file, ReadConfig picks a section, ReadElementByIndex a row, and ReadString
/// and ReadInt read the row's fields.
/// </summary>
public static class XmlElementRead
{
    static XmlDocument document;
    static readonly List<XmlElement> rows = new List<XmlElement>();
    static XmlElement current;

    /// <summary>Opens Application.dataPath/name.xml; with no such file there is nothing to read.</summary>
    public static void LoadXML(string name)
    {
        UnLoadXML();
        string path = Path.Combine(Application.dataPath, name + ".xml");
        if (!File.Exists(path))
        {
            Debuger.LogError("XmlElementRead: no file " + path);
            return;
        }
        document = new XmlDocument();
        document.Load(path);
    }

    /// <summary>Picks the first element of that name as the section whose rows are read.</summary>
    public static void ReadConfig(string name)
    {
        rows.Clear();
        current = null;
        if (document == null)
        {
            return;
        }
        XmlNodeList found = document.GetElementsByTagName(name);
        if (found.Count == 0)
        {
            Debuger.LogError("XmlElementRead: no section " + name);
            return;
        }
        foreach (XmlNode node in found[0].ChildNodes)
        {
            XmlElement row = node as XmlElement;
            if (row != null)
            {
                rows.Add(row);
            }
        }
    }

    /// <summary>The number of rows of the section.</summary>
    public static int GetElementCount()
    {
        return rows.Count;
    }

    /// <summary>Makes the row at index (from 0) the one whose fields are read.</summary>
    public static void ReadElementByIndex(int index)
    {
        current = index >= 0 && index < rows.Count ? rows[index] : null;
    }

    /// <summary>The field of the row: its attribute of that name, else its child element's text; "" when it has neither.</summary>
    public static string ReadString(string name)
    {
        if (current == null)
        {
            return "";
        }
        if (current.HasAttribute(name))
        {
            return current.GetAttribute(name);
        }
        XmlElement child = current[name];
        return child == null ? "" : child.InnerText;
    }

    /// <summary>The field as a number; 0 when it is missing or not a number.</summary>
    public static int ReadInt(string name)
    {
        int value;
        return int.TryParse(ReadString(name).Trim(), out value) ? value : 0;
    }

    /// <summary>Closes the file.</summary>
    public static void UnLoadXML()
    {
        document = null;
        rows.Clear();
        current = null;
    }
}
