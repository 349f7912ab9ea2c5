using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Reads an object from an XML file of Resources (or the copy saved in persistent data) and saves it
// to persistent data.
public class XmlParse
{
    private string path;

    public XmlParse(string path)
    {
        this.path = path;
    }

    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, path + ".xml"); }
    }

    public T Load<T>()
    {
        string xml = File.Exists(SavePath) ? File.ReadAllText(SavePath) : null;
        if (xml == null)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
                return Activator.CreateInstance<T>();
            xml = asset.text;
        }
        using (var reader = new StringReader(xml))
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
    }

    public void Save<T>(T data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        using (var writer = new StreamWriter(SavePath))
            new XmlSerializer(typeof(T)).Serialize(writer, data);
    }
}
