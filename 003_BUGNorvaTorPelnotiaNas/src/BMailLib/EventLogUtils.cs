/*
 * Finds the newest event log entry from the last 60 seconds that matches an optional log name,
 * source and event ID. It scans every log on the machine and reports which log held the match.
 */
using System;
using System.Diagnostics;



namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
	public class EventLogUtils {
		private static int EventLogSearchSpanSeconds = 60;

		/// <summary>
		/// 直近のイベントログを取得します。
		/// </summary>
		/// <param name="ioEventLogType">イベントログタイプ</param>
		/// <param name="inSource">ソース</param>
		/// <param name="inEventId"> イベントId</param>
		/// <returns>イベントログ（NULL:見つからなかった）</returns>
		public static EventLogEntry GetRecentEventLogEntry(ref string ioEventLogType, string inSource, int inEventId) {
			DateTime now = DateTime.Now;

			EventLogEntry entry = null;

			try {
				// 全てのイベントログを取得してループを回す
				foreach (EventLog log in EventLog.GetEventLogs()) {
					// イベントタイプの指定がある場合はフィルタする
					// レジストリから取得した文字列と型の大文字小文字が違う場合でも比較できるようにしてみた
					if (string.IsNullOrEmpty(ioEventLogType) || (log.Log.ToUpper() == ioEventLogType.ToUpper())) {
						EventLogEntryCollection entries = log.Entries;
						// Walks from the last index backward, newest first. It stops at the first
						// entry older than the window, measured from the time taken on entry; for
						// example, an entry 61 seconds old ends this log's scan.
						for (int i = entries.Count - 1;i >= 0;--i ) {
							EventLogEntry tempEntry = entries[i];
							TimeSpan timeSpan = now - tempEntry.TimeGenerated;
							if(timeSpan.TotalSeconds > EventLogSearchSpanSeconds) {
								break;
							}

							// ソースの指定がある場合はフィルタする
							if (string.IsNullOrEmpty(inSource) || (tempEntry.Source.ToUpper() == inSource.ToUpper())) {
								// イベントIDの指定がある場合はフィルタする
								if (inEventId < 0 || ((int)(tempEntry.InstanceId & 0xFFFF) == inEventId)) {
									entry = tempEntry;
									// Writing the name back also narrows the filter, so later logs
									// fail it and the first match is the one returned.
									ioEventLogType = log.Log;
									break;
								}
							}
						}
					}
				}
			}
			catch (Exception e) {
				Logger.ExceptionError(e);
			}

			return entry;
		}
	}
}
