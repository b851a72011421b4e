using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace LanguageXML
{
    /// <summary>
    /// Language file reader used by every WSUtil window and by BMailLib.
    /// </summary>
    /// <remarks>
    /// The language file is plain XML, one Item per text:
    /// <code>
    /// &lt;Language&gt;
    ///   &lt;Item key="WINDOW_TITLE" id="1"&gt;Mail notification&lt;/Item&gt;
    ///   &lt;Item key="Button_Close" id="2" top="54" left="227" width="75" height="26"&gt;Close&lt;/Item&gt;
    /// &lt;/Language&gt;
    /// </code>
    /// key names the text, id is the number the *ByID methods take (a short), and top/left/width/height
    /// are the optional rectangle of the control that shows the text (0 when left out).
    /// The text is kept as written: a two-character "\n" stays as it is, and the callers turn it into a line break.
    /// A file name without a folder is looked for in the current folder, then in the program's folder.
    /// </remarks>
    public class CLanguage
    {
        private const string XmlNodeName_Item = "Item";
        private const string XmlAttrName_Key = "key";
        private const string XmlAttrName_Id = "id";
        private const string XmlAttrName_Top = "top";
        private const string XmlAttrName_Left = "left";
        private const string XmlAttrName_Width = "width";
        private const string XmlAttrName_Height = "height";

        /// <summary>
        /// One text of the language file.
        /// </summary>
        private class LangItem
        {
            public short Id = -1;
            public string Text = string.Empty;
            public short Top;
            public short Left;
            public short Width;
            public short Height;
        }

        private Dictionary<string, LangItem> m_ItemsByKey = new Dictionary<string, LangItem>();
        private Dictionary<short, LangItem> m_ItemsById = new Dictionary<short, LangItem>();

        public CLanguage()
        {
        }

        /// <summary>
        /// Loads a language file.
        /// </summary>
        /// <param name="file">file name (a bare name is looked for in the current folder, then the program's folder)</param>
        /// <returns>0: loaded, -1: file not found, above 0: line of the XML error</returns>
        public int Open(string file)
        {
            Close();

            string path = file;
            if (!File.Exists(path) && !Path.IsPathRooted(file))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            }
            if (!File.Exists(path))
            {
                return -1;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                foreach (XmlElement element in doc.GetElementsByTagName(XmlNodeName_Item))
                {
                    LangItem item = new LangItem();
                    item.Text = element.InnerText;
                    item.Id = GetShortAttribute(element, XmlAttrName_Id, -1);
                    item.Top = GetShortAttribute(element, XmlAttrName_Top, 0);
                    item.Left = GetShortAttribute(element, XmlAttrName_Left, 0);
                    item.Width = GetShortAttribute(element, XmlAttrName_Width, 0);
                    item.Height = GetShortAttribute(element, XmlAttrName_Height, 0);

                    m_ItemsByKey[element.GetAttribute(XmlAttrName_Key)] = item;
                    if (item.Id != -1)
                    {
                        m_ItemsById[item.Id] = item;
                    }
                }
            }
            catch (XmlException ex)
            {
                Close();
                return Math.Max(ex.LineNumber, 1);
            }
            return 0;
        }

        /// <summary>
        /// Drops the loaded texts.
        /// </summary>
        public void Close()
        {
            m_ItemsByKey.Clear();
            m_ItemsById.Clear();
        }

        /// <summary>
        /// Text of a key ("" when the key is not in the file).
        /// </summary>
        public string GetLangText(string key)
        {
            LangItem item;
            return m_ItemsByKey.TryGetValue(key, out item) ? item.Text : string.Empty;
        }

        /// <summary>
        /// Id of a key (-1 when the key is not in the file or has no id).
        /// </summary>
        public short GetLangTextID(string key)
        {
            LangItem item;
            return m_ItemsByKey.TryGetValue(key, out item) ? item.Id : (short)-1;
        }

        public string GetLangTextByID(short id)
        {
            LangItem item;
            return m_ItemsById.TryGetValue(id, out item) ? item.Text : string.Empty;
        }

        public short GetLangRectTopByID(short id)
        {
            return GetItemById(id).Top;
        }

        public short GetLangRectLeftByID(short id)
        {
            return GetItemById(id).Left;
        }

        public short GetLangRectWidthByID(short id)
        {
            return GetItemById(id).Width;
        }

        public short GetLangRectHeightByID(short id)
        {
            return GetItemById(id).Height;
        }

        private LangItem GetItemById(short id)
        {
            LangItem item;
            return m_ItemsById.TryGetValue(id, out item) ? item : new LangItem();
        }

        private static short GetShortAttribute(XmlElement element, string name, short defaultValue)
        {
            short value;
            return short.TryParse(element.GetAttribute(name), out value) ? value : defaultValue;
        }
    }
}
