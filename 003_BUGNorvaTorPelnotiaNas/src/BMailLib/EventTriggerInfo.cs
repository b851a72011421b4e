/*
 * Holds one event notification trigger setting: a category, a name, an event log type, a source,
 * an event ID, a command path and a trigger ID, all exposed as read/write properties.
 * IncludesTrigger treats a log type of None, an empty source and a negative event ID as wildcards.
 * EqualsTrigger compares the same three fields exactly. The two display properties show those
 * unset values as empty strings.
 */
using BUG.Products.Lib.Util;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	public class EventTriggerInfo
	{
		/// <summary>
		/// These defaults stay in place for any field a constructor does not set. The second
		/// constructor relies on them for log type, source and event ID.
		/// </summary>
		private Types.EventCategory m_Category = Types.EventCategory.UserCustom;
		private string m_TriggerName = string.Empty;
		private Types.EventLogType m_EventLogType = Types.EventLogType.Application;
		private string m_Source = string.Empty;
		/// <summary>
		/// -1 means no event ID. EventIdDisplayString shows any negative value as empty, and
		/// IncludesTrigger skips the ID check for it.
		/// </summary>
		private int m_EventId = -1;
		private string m_CommandPath = string.Empty;
		/// <summary>
		/// Only the copy constructor and the setter change this, so the other constructors leave it
		/// at -1.
		/// </summary>
		private int m_TriggerId = -1;

		public EventTriggerInfo()
		{
		}
		/// <summary>
		/// コンストラクタ1
		/// </summary>
		/// <param name="inCategory">カテゴリ</param>
		/// <param name="inTriggerName">トリガ設定名</param>
		/// <param name="inEventLogType">イベントログのタイプ</param>
		/// <param name="inSource">ソース</param>
		/// <param name="inEventId">イベントID</param>
		/// <param name="inCommandPath">任意のコマンドパス</param>
		public EventTriggerInfo(Types.EventCategory inCategory, string inTriggerName, Types.EventLogType inEventLogType
			, string inSource, int inEventId, string inCommandPath)
		{
			this.m_Category = inCategory;
			this.m_TriggerName = inTriggerName;
			this.m_EventLogType = inEventLogType;
			this.m_Source = inSource;
			this.m_EventId = inEventId;
			this.m_CommandPath = inCommandPath;
		}

		/// <summary>
		/// コンストラクタ2(イベントタイプ, ソース、イベントIDは除外)
		/// </summary>
		/// <param name="inCategory">カテゴリ</param>
		/// <param name="inTriggerName">トリガ設定名</param>
		/// <param name="inCommandPath">任意のコマンドパス</param>
		public EventTriggerInfo(Types.EventCategory inCategory, string inTriggerName, string inCommandPath)
		{
			// Leaves log type Application, source empty and event ID -1. IncludesTrigger on such
			// an object still requires an Application log type but accepts any source and ID.
			this.m_Category = inCategory;
			this.m_TriggerName = inTriggerName;
			this.m_CommandPath = inCommandPath;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		/// <param name="inTriggerInfo">トリガ情報</param>
		public EventTriggerInfo(EventTriggerInfo inTriggerInfo)
		{
			// Copies all seven fields, including TriggerId, through the source's properties. A
			// null argument throws NullReferenceException.
			this.m_Category = inTriggerInfo.Category;
			this.m_TriggerName = inTriggerInfo.TriggerName;
			this.m_EventLogType = inTriggerInfo.EventLogType;
			this.m_Source = inTriggerInfo.Source;
			this.m_EventId = inTriggerInfo.EventId;
			this.m_CommandPath = inTriggerInfo.CommandPath;
			this.TriggerId = inTriggerInfo.TriggerId;
		}

		/// <summary>
		/// トリガ設定名
		/// </summary>
		public string TriggerName
		{
			get { return this.m_TriggerName; }
			set { this.m_TriggerName = value; }
		}

		/// <summary>
		/// イベントログのタイプ
		/// </summary>
		public Types.EventLogType EventLogType
		{
			get { return this.m_EventLogType; }
			set { this.m_EventLogType = value; }
		}

		/// <summary>
		/// ソース
		/// </summary>
		public string Source
		{
			get	{ return this.m_Source; }
			set { this.m_Source = value; }
		}

		/// <summary>
		/// イベントID
		/// </summary>
		public int EventId
		{
			get { return this.m_EventId; }
			set { this.m_EventId = value; }
		}

		/// <summary>
		/// 任意のコマンドパス
		/// </summary>
		public string CommandPath
		{
			get { return this.m_CommandPath; }
			set { this.m_CommandPath = value; }
		}

		/// <summary>
		/// トリガID
		/// </summary>
		public int	TriggerId
		{
			get { return this.m_TriggerId; }
			set { this.m_TriggerId = value; }
		}

		/// <summary>
		/// カテゴリ
		/// </summary>
		public Types.EventCategory Category
		{
			get { return this.m_Category; }
			set { this.m_Category = value; }
		}


		/// <summary>
		/// イベントログのタイプの表示用文字列
		/// </summary>
		public string EventLogTypeDisplayString
		{
			get {
				// None maps to an empty string, and every other value shows its enum name, such as
				// "System".
				if (this.m_EventLogType == Types.EventLogType.None) {
					return string.Empty;
				}
				return this.m_EventLogType.ToString();
			}
		}

		/// <summary>
		/// イベントIDの表示用文字列
		/// </summary>
		public string EventIdDisplayString
		{
			get {
				if (this.m_EventId < 0) {
					return string.Empty;
				}
				return this.m_EventId.ToString();
			}
		}

		/// <summary>
		/// 別のトリガ情報が当トリガ情報内のトリガ情報にふくまれるか
		/// </summary>
		/// <param name="inTriggerInfo">トリガ情報</param>
		/// <returns>含まれていたらtrue</returns>
		public bool IncludesTrigger(EventTriggerInfo inTriggerInfo)
		{
			// Each check runs only when this trigger's field is set. Example: this has System, an
			// empty source and ID -1. A trigger with System, source "Disk" and ID 7 is included,
			// while one with Application is not.
			if (this.m_EventLogType != Types.EventLogType.None) {
				if (this.m_EventLogType != inTriggerInfo.EventLogType) {
					return false;
				}
			}
			if (!string.IsNullOrEmpty(this.m_Source)) {
				if (this.m_Source != inTriggerInfo.Source) {
					return false;
				}
			}
			if (this.m_EventId >= 0) {
				if (this.m_EventId != inTriggerInfo.EventId) {
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// 別のトリガ情報が当トリガ情報と等値であるか否かの判定
		/// </summary>
		/// <param name="inTriggerInfo">トリガ情報</param>
		/// <returns>等値の場合はtrue</returns>
		public bool EqualsTrigger(EventTriggerInfo inTriggerInfo)
		{
			// No wildcards apply here. Category, name, command path and trigger ID are ignored, so
			// triggers with different names can still be equal.
			return this.m_EventLogType == inTriggerInfo.EventLogType &&
					this.m_Source == inTriggerInfo.Source &&
					this.m_EventId == inTriggerInfo.EventId;
		}
	}
}
