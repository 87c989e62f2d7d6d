using System;
using System.IO;
using System.Xml;

namespace TeltaTro.MelsaNex.Preferences
{
    /// <summary>
    /// Reads and writes preferences.xml: a preference path such as "Ribbon\LoadOnStartup" is the
    /// element Ribbon/LoadOnStartup under the root, holding the value as text.
    /// </summary>
    public class XmlPrefReaderWriter
    {
        const string RootName = "Preferences";

        readonly string _fileName;
        XmlDocument _document;

        public XmlPrefReaderWriter(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>False when the file is missing or is not a preferences file.</summary>
        public bool StartRead()
        {
            _document = null;
            if (!File.Exists(_fileName))
                return false;
            try
            {
                var document = new XmlDocument();
                document.Load(_fileName);
                if (document.DocumentElement == null || document.DocumentElement.Name != RootName)
                    return false;
                _document = document;
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>The text stored under the path, or null when the file has no such preference.</summary>
        public string ReadPref(string path)
        {
            XmlNode node = _document?.DocumentElement;
            foreach (var name in path.Split('\\'))
            {
                node = node?[name];
            }
            return node?.InnerText;
        }

        public void EndRead()
        {
            _document = null;
        }

        public bool StartWrite()
        {
            _document = new XmlDocument();
            _document.AppendChild(_document.CreateXmlDeclaration("1.0", "utf-8", null));
            _document.AppendChild(_document.CreateElement(RootName));
            return true;
        }

        public void WritePref(string path, object value)
        {
            XmlNode node = _document.DocumentElement;
            foreach (var name in path.Split('\\'))
            {
                node = node[name] ?? node.AppendChild(_document.CreateElement(name));
            }
            node.InnerText = Convert.ToString(value);
        }

        public void EndWrite()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_fileName)));
            _document.Save(_fileName);
            _document = null;
        }
    }
}
