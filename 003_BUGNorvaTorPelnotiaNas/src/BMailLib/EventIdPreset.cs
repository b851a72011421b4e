/*
 * Holds one preset of event-mail settings: a category, a mail template number, and an event log
 * type, source and event ID. These are the same values MailTemplateInfo's constructor takes. The
 * copy constructor lets a preset be duplicated and changed without touching the original. No
 * property checks the value it is given.
 */
namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
	/// <summary>
	/// イベントIDのプリセットクラス
	/// </summary>
	public class EventIdPreset {
		#region private メンバ変数

		/// <summary>
		/// Left at the enum's default value when the parameterless constructor is used.
		/// </summary>
		private Types.EventLogType m_EventLogType;
		private Types.EventCategory m_Category = Types.EventCategory.UserCustom;
		private MailTemplateInfo.TemplateNumber m_MailTemplateNumber = MailTemplateInfo.TemplateNumber.TestMail;
		private string m_Source = string.Empty;
		/// <summary>
		/// -1 means no event ID, as in EventLogUtils.GetRecentEventLogEntry, where a negative ID
		/// turns off the ID filter.
		/// </summary>
		private int m_EventId = (-1);
		#endregion

		#region 構築/消滅

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public EventIdPreset() {
		}

		/// <summary>
		/// 構築
		/// </summary>
		/// <param name="inCategory">イベント種別</param>
		/// <param name="inMailTemplateNumber">メール本文テンプレート番号</param>
		/// <param name="inEventLogType">イベントログの種類</param>
		/// <param name="inSource">ソース</param>
		/// <param name="inEventId">イベントID</param>
		public EventIdPreset(Types.EventCategory inCategory, MailTemplateInfo.TemplateNumber inMailTemplateNumber, Types.EventLogType inEventLogType, string inSource, int inEventId) {
			m_Category = inCategory;
			m_MailTemplateNumber = inMailTemplateNumber;
			m_EventLogType = inEventLogType;
			m_Source = inSource;
			m_EventId = inEventId;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		/// <param name="inPreset">コピー元</param>
		public EventIdPreset(EventIdPreset inPreset) {
			// Reads through the source's properties, so a null source throws. Strings are
			// immutable and the other fields are value types, so the copy shares nothing that can
			// change.
			m_Category = inPreset.Category;
			m_MailTemplateNumber = inPreset.MailTemplateNumber;
			m_EventLogType = inPreset.EventLogType;
			m_Source = inPreset.Source;
			m_EventId = inPreset.EventId;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// イベントカテゴリ
		/// </summary>
		public Types.EventCategory Category {
			get { return m_Category; }
			set { m_Category = value; }
		}

		/// <summary>
		/// メール本文テンプレート番号
		/// </summary>
		public MailTemplateInfo.TemplateNumber MailTemplateNumber {
			get { return m_MailTemplateNumber; }
			set { m_MailTemplateNumber = value; }
		}

		/// <summary>
		/// イベントログの種類
		/// </summary>
		public Types.EventLogType EventLogType {
			get { return m_EventLogType; }
			set { m_EventLogType = value; }
		}

		/// <summary>
		/// ソース
		/// </summary>
		public string Source {
			get { return m_Source; }
			set { m_Source = value; }
		}

		/// <summary>
		/// イベントID
		/// </summary>
		public int EventId {
			get { return m_EventId; }
			set { m_EventId = value; }
		}

		#endregion
	}
}
