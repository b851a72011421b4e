/*
 * Creates, deletes and lists Windows scheduled tasks that start when a matching event-log entry is
 * written, by running schtasks through the base class. CreateTrigger builds an ONEVENT task whose
 * action runs a command path, with an optional log channel and an XPath filter on provider name,
 * event ID or both; DeleteTrigger removes a task by name. QueryTriggers parses the CSV task
 * listing and keeps only tasks whose names fit the prefix_category_timestamp_sequence form made by
 * GetTriggerName. It pairs each kept task with its script path and caches the list. Any create or
 * delete clears that cache, so the next query runs schtasks again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    public class EventTriggersMgr : ControlCommandMgr
    {
        private const string TriggerNamePrefix              = @"TeraStation_Event_";
        private const string CommandName                    = @"schtasks";
        /// <summary>
        /// {0} takes the task name and {1} the command path; the escaped quotes keep a path with
        /// spaces together inside the cmd /c action.
        /// </summary>
        private const string CreateSwitches                 = @"/create /sc ONEVENT /tn {0} /tr ""cmd /c \""{1}\""""";
        private const string CreateLogTypeSwitch            = @" /ec {0}";
        /// <summary>
        /// XPath filters given to /mo: provider and ID together here, then provider only, then ID
        /// only.
        /// </summary>
        private const string CreateSourceAndEventIdSwitch   = @" /mo *[System[Provider[@Name=""\""{0}""\""]][EventID={1}]]";
        private const string CreateSourceSwitch             = @" /mo *[System[Provider[@Name=""\""{0}""\""]]]";
        private const string CreateEventIdSwitch            = @" /mo *[System[EventID={0}]]";
        private const string DeleteSwitches                 = @"/delete /f /tn ""{0}""";
        private const string QuerySwitches                  = @"/query /fo csv";

        private static readonly EventTriggersMgr Singleton = new EventTriggersMgr();

        public static EventTriggersMgr Instance
        {
            get { return Singleton; }
        }
        public static EventTriggersMgr GetInstance()
        {
            return Instance;
        }

        #region Member Variables

        /// <summary>
        /// Every matching trigger found by the last successful query, in all categories; null means
        /// the next query must run schtasks.
        /// </summary>
        private List<EventTriggerInfo> m_CachedTriggerInfoList;

        #endregion

        #region Constructors
        private EventTriggersMgr()
        {
        }

        #endregion

        #region Methods

        protected override string GetCommandName()
        {
            return CommandName;
        }
        protected override string GetCommandFailedMessage()
        {
            return LanguageXMLUtil.GetText(@"RES_Error_FailedEventTriggers");
        }

        #region Trigger information

        public void CreateTrigger(EventTriggerInfo inTriggerInfo)
        {
            // A source or a non-negative event ID is required, or no /mo filter would be added; a
            // negative EventId means no ID condition.
            Trace.Assert(!String.IsNullOrEmpty(inTriggerInfo.Source) || (inTriggerInfo.EventId >= 0));

            // Cleared before the command runs, so a later query reruns schtasks even if this
            // command fails.
            m_CachedTriggerInfoList = null; 

            string arguments = String.Format(CreateSwitches, inTriggerInfo.TriggerName, inTriggerInfo.CommandPath);

            if (inTriggerInfo.EventLogType != Types.EventLogType.None)
            {
                arguments += String.Format(CreateLogTypeSwitch, inTriggerInfo.EventLogType.ToString());
            }
            if (!String.IsNullOrEmpty(inTriggerInfo.Source))
            {
                if (inTriggerInfo.EventId >= 0)
                {
                    arguments += String.Format(CreateSourceAndEventIdSwitch, inTriggerInfo.Source, inTriggerInfo.EventId);
                }
                else
                {
                    arguments += String.Format(CreateSourceSwitch, inTriggerInfo.Source);
                }
            }
            else
            {
                if (inTriggerInfo.EventId >= 0)
                {
                    arguments += String.Format(CreateEventIdSwitch, inTriggerInfo.EventId);
                }
            }
            string authSwitchs = GetAuthSwitches();
            if (!string.IsNullOrEmpty(authSwitchs))
            {
                arguments += @" " + authSwitchs;
            }

            ExecuteCommand(arguments);

            // ExecuteCommand itself does not throw; failures surface here.
            ThrowIfError();
        }
        public void DeleteTrigger(string inTriggerName)
        {
            m_CachedTriggerInfoList = null;

            string arguments = String.Format(DeleteSwitches, inTriggerName);
            ExecuteCommand(arguments);
            ThrowIfError();
        }

        #endregion

        #region QUERY

        public bool ExistsTrigger(string inTriggerName)
        {
            EventTriggerInfo[] eventTrigger = QueryTriggers(Types.EventCategory.All);
            // Goes through QueryTriggers with All, so it uses the cache when present and only sees
            // names of the trigger form.
            return Array.Exists(eventTrigger, i => i.TriggerName == inTriggerName);
        }
        public EventTriggerInfo[] QueryTriggers(Types.EventCategory inCategory)
        {
            List<EventTriggerInfo> eventTrigger = new List<EventTriggerInfo>();

            // Categories are tested as flags: a trigger is returned when its category shares any
            // bit with the request, or always for All.
            if (m_CachedTriggerInfoList != null)
            {
                Logger.Notice("Using a cache of eventtrigger");

                // Use the cached list; the query runs only the first time.
               foreach (EventTriggerInfo info in m_CachedTriggerInfoList)
                {
                    if (inCategory == Types.EventCategory.All || ((inCategory & info.Category) != 0))
                    {
                        eventTrigger.Add(info);
                    }
                }
            }
            else
            {
                // On a non-zero exit code the result is empty and the cache stays null, so the
                // next call tries schtasks again.
                int exitCode = ExecuteCommand(QuerySwitches);

                if (exitCode == 0)
                {
                    List<EventTriggerInfo> cachedTrigger = new List<EventTriggerInfo>();
                    Regex regex = new Regex(@"TeraStation_Event_(?<category>.+)_\d{14}_\d{3}");

                    // Doubled quote pairs around a field are collapsed first, so TextFieldParser
                    // reads each field as one quoted value.
                    TextFieldParser parser = new TextFieldParser(new StringReader(PathUtils.MergeEnclosing2DoubleQuotes(StandardOutput)));
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(",");
                    parser.HasFieldsEnclosedInQuotes = true;

                    while (!parser.EndOfData)
                    {
                        long current = parser.LineNumber;
                        string[] fields = parser.ReadFields();
                        if (current != 1)
                        {
                            // The first character of the name field is dropped; this shortened
                            // name is the one matched, stored and used for the script path.
                            string triggerName = fields[0].Substring(1);
                            Match match = regex.Match(triggerName);
                            //check that the task is one of our triggers
                            if (match.Length > 0)
                            {
                                Types.EventCategory eventCategory = Types.EventCategory.None;
                                try
                                {
                                    // Category text that is not an enum member throws here and
                                    // leaves None, so that task is skipped.
                                    eventCategory = (Types.EventCategory)Enum.Parse(typeof(Types.EventCategory), match.Groups[@"category"].ToString());
                                }
                                catch
                                {
                                    // Ignored
                                }
                                if (eventCategory != Types.EventCategory.None)
                                {
                                    try
                                    {
                                        EventTriggerInfo triggerInfo = new EventTriggerInfo(eventCategory,
                                                                                            triggerName, ScriptFileMgr.GetFilePath(triggerName));
                                                                                     
                                        // Added to the cache whatever category was requested, so
                                        // later calls for other categories can be served from it.
                                        cachedTrigger.Add(triggerInfo);

                                        if (inCategory == Types.EventCategory.All || ((inCategory & eventCategory) != 0))
                                        {
                                            eventTrigger.Add(triggerInfo);
                                        }
                                    }
                                    catch(Exception ee)
                                    {      
                                        // A failure while building one entry is logged, and only
                                        // that task is left out.
                                        Logger.ExceptionError(ee);
                                    }
                                }
                            }
                        }
                    }
                    // The cache is replaced only after the whole listing has been parsed.
                    m_CachedTriggerInfoList = cachedTrigger;
                }
            }
            return eventTrigger.ToArray();
        }
        #endregion

        #endregion

        #region Functions

        /// <summary>
        /// Example: sequence 7 gives prefix + category + "_" + 14 digits of local time as
        /// yyyyMMddHHmmss + "_007", the shape matched by the query regex and GetTriggerNamePattern.
        /// Two calls in the same second with the same sequence give the same name.
        /// </summary>
        public static string GetTriggerName(Types.EventCategory inEventCategory, int inSequence)
        {
            return TriggerNamePrefix + inEventCategory.ToString() + "_" +
                   DateTime.Now.ToString(@"yyyyMMddHHmmss") + "_" + inSequence.ToString(@"000");
        }
        public static string GetTriggerNamePattern(Types.EventCategory inEventCategory)
        {
            // Regex text for the names of one category; it is unanchored, so it also matches
            // inside a longer name.
            return TriggerNamePrefix + inEventCategory.ToString() + @"_\d{14}_\d{3}";
        }

        #endregion
    }
}
