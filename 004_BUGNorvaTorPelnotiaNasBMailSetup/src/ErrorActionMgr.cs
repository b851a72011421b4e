/*
 * Loads a list of ErrorAction entries from an XML file at a fixed path on the system drive. It
 * lets callers read and switch the sendmail flag of entries chosen by their ei and code pair, and
 * can write the list back to the file. The constructor reads the file once. Every get/set method
 * finds its entry through getErrorAction, which returns the entry's index so that setters can
 * change the entry in place in the list. Setters change only the in-memory list, so UpdateFile
 * must be called afterwards for the changes to reach the file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using BUG.NorvaTor.Pelnotia.Nas.BMailLib;
using MiriNex;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailSetup
{
    class ErrorActionMgr
    {
        /// <summary>
        /// Built from the SystemDrive environment variable, so with that variable set to C: the
        /// path starts with C:/Program Files (x86)/. Reload and UpdateFile both use this one path.
        /// </summary>
        private static readonly string m_filePath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/ErrorAction.xml";

        /// <summary>
        /// The in-memory copy of the file. Reload replaces it with the deserialized list, and the
        /// setters write into its entries directly.
        /// </summary>
        private List<ErrorAction> m_listErrorAction = new List<ErrorAction>();

        /// <summary>
        /// Reads the file during construction, so each new instance starts from the file's contents
        /// at that moment.
        /// </summary>
        public ErrorActionMgr()
        {
            Reload();
        }

        /// <summary>
        /// ファイルの再読み込み
        /// </summary>
        private void Reload()
        {

            // Cleared before the read. If opening or deserializing then fails, the list stays
            // empty, every getErrorAction call returns -1 and every checked setter returns false.
            m_listErrorAction.Clear();

            FileStream fs = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<ErrorAction>));
                // FileMode.Open throws when the file does not exist; that exception is caught
                // below and only logged.
                fs = new FileStream(m_filePath, FileMode.Open);
                m_listErrorAction = (List<ErrorAction>)serializer.Deserialize(fs);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here, so a missing or malformed file does not
                // make construction fail.
                Logger.ExceptionError(ex);
            }
            finally
            {
                // fs is still null when the FileStream constructor itself threw, so Close is
                // called only on a stream that was opened.
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }

        /// <summary>
        /// Writes the whole in-memory list back to the file, replacing what it held. Callers must
        /// call this after the set methods for their changes to persist.
        /// </summary>
        public void UpdateFile()
        {
            FileStream fs = null;
            try
            {

                XmlSerializer serializer = new XmlSerializer(typeof(List<ErrorAction>));
                // FileMode.Create truncates an existing file or creates a new one, so the file
                // ends up holding exactly the serialized list.
                fs = new FileStream(m_filePath, FileMode.Create);
                serializer.Serialize(fs, m_listErrorAction);
            }
            catch (Exception ex)
            {
                Logger.ExceptionError(ex);
                // Unlike Reload, a write failure is rethrown after logging, so the caller sees
                // that the settings were not saved.
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Searches the list in order for the first entry whose ei equals _type and whose code
        /// equals _code. On a match it stores that entry in _value and returns its index. With no
        /// match it returns -1 and leaves _value as the caller passed it. Example: with (ei A, code
        /// 1) at index 0 and (ei A, code 30) at index 1, looking up (A, 30) returns 1.
        /// </summary>
        public int getErrorAction(int _type, byte _code, ref ErrorAction _value)
        {
            int index = -1;

            for (int i = 0; i < m_listErrorAction.Count; i++)
            {
                if (m_listErrorAction[i].ei == _type && m_listErrorAction[i].code == _code)
                {
                    _value = m_listErrorAction[i];
                    index = i;
                    // Stopping at the first match means that, if an (ei, code) pair appears twice,
                    // only the earlier entry is ever read or changed.
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Reports the sendmail flag of the entry (EI_NOTIFICATION_INFO, 1). A missing entry reads
        /// as false, the same as a disabled one.
        /// </summary>
        public bool getBootRebootState()
        {
            //FM_BOOT_REBOOT
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 1, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;

        }


        /// <summary>
        /// Sets sendmail on the same entry that getBootRebootState reads. It returns false and
        /// changes nothing when the entry is missing, and the change stays in memory until
        /// UpdateFile.
        /// </summary>
        public bool setBootRebootState(bool _on)
        {
            //FM_BOOT_REBOOT
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 1, ref value);
            if (ret < 0)
            {
                return false;
            }

            // Writes through the list index, so the entry stored in the list is the one that
            // changes.
            m_listErrorAction[ret].sendmail = _on;

            return true;

        }


        /// <summary>
        /// Combines four entries, (EI_NOTIFICATION_ERROR 30, 16, 90) and (EI_NOTIFICATION_INFO 12),
        /// into one switch. It returns true only when all four have sendmail set, so three on and
        /// one off gives false. One value object is reused for all four lookups.
        /// </summary>
        public bool getHddErrorState()
        {
            //FM_HDD_ERROR, FM_U_S_MAJOR_FAILURE, FM_U_S_WARNING, FM_OP_FAILURE
            ErrorAction value = new ErrorAction();
            bool hdd = false;
            bool op = false;
            bool space = false;
            bool notice = false;

            getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 30, ref value);
            if (value.sendmail)
            {
                hdd = true;
            }

            getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 16, ref value);
            if (value.sendmail)
            {
                op = true;
            }

            getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 90, ref value);
            if (value.sendmail)
            {
                space = true;
            }

            getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 12, ref value);
            if (value.sendmail)
            {
                notice = true;
            }

            if (hdd && op && space && notice)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets sendmail on the same four entries, in the same order. It returns false at the first
        /// missing entry, and any entries changed before that one keep the new value in the list.
        /// True means all four were set.
        /// </summary>
        public bool setHddErrorState(bool _on)
        {
            //FM_HDD_ERROR, FM_U_S_MAJOR_FAILURE, FM_U_S_WARNING, FM_OP_FAILURE
            ErrorAction value = new ErrorAction();

            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 30, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;


            ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 16, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 90, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 12, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

        /// <summary>
        /// Same pattern as getBootRebootState, for the entry (EI_NOTIFICATION_ERROR, 11).
        /// </summary>
        public bool getFanErrorState()
        {
            //FM_FAN_ERROR
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 11, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of getFanErrorState. Returns false without changing anything when the entry
        /// is missing.
        /// </summary>
        public bool setFanErrorState(bool _on)
        {
            //FM_FAN_ERROR
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 11, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

        /// <summary>
        /// Reads sendmail of (EI_NOTIFICATION_INFO, 33); a missing entry gives false.
        /// </summary>
        public bool getReplicationErrorState()
        {
            //FM_ERROR_COPY
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 33, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of getReplicationErrorState. Returns false without changes when the entry is
        /// missing.
        /// </summary>
        public bool setReplicationErrorState(bool _on)
        {
            //FM_ERROR_COPY
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 33, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

        /// <summary>
        /// Reads sendmail of (EI_NOTIFICATION_INFO, 54); a missing entry gives false.
        /// </summary>
        public bool getBackupErrorState()
        {
            //FM_ERROR_BACKUP
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 54, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of getBackupErrorState, on the same entry.
        /// </summary>
        public bool setBackupErrorState(bool _on)
        {
            //FM_ERROR_BACKUP
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 54, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

        /// <summary>
        /// Reads (EI_NOTIFICATION_INFO, 154), a separate entry from the one getBackupErrorState
        /// reads; a missing entry gives false.
        /// </summary>
        public bool getWindowsBackupErrorState()
        {
            //FM_ERROR_BACKUP
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 154, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of getWindowsBackupErrorState, on entry 154.
        /// </summary>
        public bool setWindowsBackupErrorState(bool _on)
        {
            //FM_ERROR_BACKUP
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_INFO, 154, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

        /// <summary>
        /// Reads sendmail of (EI_NOTIFICATION_ERROR, 12). This shares code 12 with an entry used by
        /// the HDD methods, but the ei differs, so it is a different entry.
        /// </summary>
        public bool getTempErrorState()
        {
            //FM_TEMP_ERROR
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 12, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of getTempErrorState. Returns false without changes when the entry is
        /// missing.
        /// </summary>
        public bool setTempErrorState(bool _on)
        {
            //FM_TEMP_ERROR
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 12, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

        /// <summary>
        /// Reads sendmail of (EI_NOTIFICATION_ERROR, 31); a missing entry gives false.
        /// </summary>
        public bool getPSUErrorState()
        {
            //FM_PS_CONNECTION
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 31, ref value);
            if (ret < 0)
            {
                return false;
            }

            if (value.sendmail)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counterpart of getPSUErrorState, on the same entry.
        /// </summary>
        public bool setPSUErrorState(bool _on)
        {
            //FM_PS_CONNECTION
            ErrorAction value = new ErrorAction();
            int ret = getErrorAction(ErrorAction.EI_NOTIFICATION_ERROR, 31, ref value);
            if (ret < 0)
            {
                return false;
            }
            m_listErrorAction[ret].sendmail = _on;

            return true;
        }

    }
}
