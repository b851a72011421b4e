/*
 * Loads event ID presets once from a compressed XML file in the application folder and answers
 * which presets match a category, or a given event log type, source and ID. The single instance is
 * built on first use of Instance or GetInstance, whose constructor calls Read; presets are not
 * reloaded afterwards. Read walks the XML forward, building one preset between each EventIDPreset
 * start and end tag, and the query methods only scan that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  public class EventIdPresetMgr {
    private const string CompressedFileName = "BMailEventIdPresets";
    private const string XmlNodeName_Root = "BMailEventIDPresets";
    private const string XmlNodeName_EventIdPreset = "EventIDPreset";
    private const string XmlNodeName_Category = "Category";
    private const string XmlNodeName_MailTemplateNumber = "MailTemplateNumber";
    private const string XmlNodeName_EventLogType = "EventLogType";
    private const string XmlNodeName_Source = "Source";
    private const string XmlNodeName_EventId = "EventID";

    public static EventIdPresetMgr Instance {
      get { return Singleton; }
    }

    public static EventIdPresetMgr GetInstance() {
      return Instance;
    }

    static readonly EventIdPresetMgr Singleton = new EventIdPresetMgr();

    /// <summary>
    /// Field initializers run before the constructor body, so this path is already set when the
    /// constructor calls Read.
    /// </summary>
    private string m_FilePath = Path.Combine(PathUtils.GetApplicationFolderPath(), CompressedFileName);

    private List<EventIdPreset> m_EventIdPresets = new List<EventIdPreset>();

    private EventIdPresetMgr() {
      Read();
    }

    public EventIdPreset[] EventIdPresets {
      // Returns a new array on each call; the preset objects in it are the same ones the manager
      // holds.
      get { return this.m_EventIdPresets.ToArray(); }
    }

    public EventIdPreset[] GetEventIdPresets(Types.EventCategory inCategory) {
      List<EventIdPreset> eventIdPresets = new List<EventIdPreset>();
      foreach(EventIdPreset preset in this.m_EventIdPresets) {
        // Categories are matched as bit flags, so any shared bit selects the preset: a query of
        // 0b0101 against a preset of 0b0100 gives 0b0100, which is included, while a zero query
        // matches nothing.
        if(0 != (inCategory & preset.Category)) {
          eventIdPresets.Add(preset);
        }
      }

      return eventIdPresets.ToArray();
    }

    public bool Exists(Types.EventLogType inEventLogType, string inSource, int inEventId) {
      // Each preset field acts as a wildcard when unset: EventLogType 0, a null or empty Source,
      // or a negative EventId matches any value; otherwise the field must equal the argument.
      return m_EventIdPresets.Exists(p => {
        if((0 == p.EventLogType) || (p.EventLogType == inEventLogType)) {
          if((String.IsNullOrEmpty(p.Source)) || (p.Source == inSource)) {
            return (p.EventId < 0) || (p.EventId == inEventId);
          }
        }

        return false;
      });
    }

    public bool Exists(Types.EventCategory inEventCategory) {
      return m_EventIdPresets.Exists(p => {
        return (0 != (inEventCategory & p.Category));
      });
    }

    private void Read() {
      string xmlString = String.Empty;
      XmlTextReader xmlTextReader = null;

      try {
        // An empty result leaves the list empty; any exception thrown here or while parsing is
        // logged, and the presets added before it are kept.
        xmlString = MsCompressExpander.ReadMsCompressFile(m_FilePath, Encoding.UTF8);
        if(!String.IsNullOrEmpty(xmlString)) {
          int num = 0;
          EventIdPreset preset = null;
          xmlTextReader = new XmlTextReader(new StringReader(xmlString));
          // With no resolver, the reader does not fetch external DTDs or entities referenced by
          // the file.
          xmlTextReader.XmlResolver = null;
          while(xmlTextReader.Read()) {
            switch(xmlTextReader.NodeType) {
              case XmlNodeType.Element:
                switch(xmlTextReader.LocalName) {
                  // A new start tag replaces any preset still open, so only presets that reach
                  // their closing tag are added.
                  case XmlNodeName_EventIdPreset:
                    preset = new EventIdPreset();
                    break;

                  case XmlNodeName_Category:
                    // Child elements that appear before any EventIDPreset start tag are ignored
                    // because preset is still null.
                    if(null != preset) {
                      try {
                        // Enum.Parse accepts a name or numeric text; when it throws, this field
                        // keeps its prior value and the rest of the preset is still read.
                        preset.Category = (Types.EventCategory)Enum.Parse(typeof(Types.EventCategory), xmlTextReader.ReadString());
                      }
                      catch {
                      }
                    }
                    break;

                  case XmlNodeName_MailTemplateNumber:
                    if(null != preset) {
                      try {
                        preset.MailTemplateNumber = (MailTemplateInfo.TemplateNumber)Enum.Parse(typeof(MailTemplateInfo.TemplateNumber), xmlTextReader.ReadString());
                      }
                      catch {
                      }
                    }
                    break;

                  case XmlNodeName_EventLogType:
                    if(null != preset) {
                      try {
                        preset.EventLogType = (Types.EventLogType)Enum.Parse(typeof(Types.EventLogType), xmlTextReader.ReadString());
                      }
                      catch {
                      }
                    }
                    break;

                  case XmlNodeName_Source:
                    if(null != preset) {
                      preset.Source = xmlTextReader.ReadString();
                    }
                    break;

                  case XmlNodeName_EventId:
                    // Text that is not a valid int leaves EventId unchanged; a later duplicate
                    // element overwrites an earlier one.
                    if((null != preset) && int.TryParse(xmlTextReader.ReadString(), out num)) {
                      preset.EventId = num;
                    }
                    break;
                }
                break;

              case XmlNodeType.EndElement:
                switch(xmlTextReader.LocalName) {
                  case XmlNodeName_EventIdPreset:
                    if(null != preset) {
                      m_EventIdPresets.Add(preset);
                    }
                    preset = null;
                    break;
                }
                break;
            }
          }
        }
      }
      catch(Exception ex) {
        Logger.ExceptionError(ex);
      }
      finally {
        if(null != xmlTextReader) {
          xmlTextReader.Close();
        }
      }
    }
  }
}
