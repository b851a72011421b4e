/*
 * Builds a localized notification mail body from a template file. The constructor stores the
 * template number, event filters and parameters, picks the file by UI culture and reads it at
 * once, so Body is final once construction ends. Macros are replaced in a fixed order: host name,
 * IP addresses, event-log details found through EventLogUtils, then the parameters %0% to %9%. A
 * missing Template folder or template file is not caught and comes out of the constructor as an
 * exception.
 */
using System;
using System.Text;
using System.Xml;
using System.Net;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;



namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
	public class MailTemplateInfo {
		#region 定数

		private const string CultureNameEnUs = "en-US";
		private const string TemplateFolderName = "Template";
		private const string TemplateFileExtension = "xml";
		private const string XmlNodeName_Root = "BMailTemplate";
		private const string XmlNodeName_Body = "Body";

		private const string Macro_Host = "%host%";
		private const string Macro_IPAddress = "%ipaddress%";
		private const string Macro_EventLogType = "%eventlogtype%";
		private const string Macro_EventSource = "%eventsource%";
		private const string Macro_EventId = "%eventid%";
		private const string Macro_EventGeneratedTime = "%eventgeneratedtime%";
		private const string Macro_EventMessage = "%eventmessage%";

		#endregion

		#region テンプレート番号

		/// <summary>
		/// Each value is also a file name; for example, RaidResync (12) is read from 12.xml.
		/// </summary>
		public enum TemplateNumber {
			// テストメール
			TestMail = 1,

			// 状態系エラー
			RaidDegrade = 11,
			RaidResync = 12,
			RaidRebuild = 13,
			HddError = 21,
			HddIOError = 22,
			HddSmartError = 23,
			HddInsertRemove = 31,
			FanError = 41,

			// 起動/再起動通知
			BootReboot = 101,

			// 障害監視イベント
			PeriodicalReport = 111,

			// イベント　トリガー
			EventTrigger = 201,

			// バックアップエラー
			BackupError = 300,

			// リプリケーションエラー
			ReplicationError = 301,
            
            // 温度異常
            TempError = 302,

            // PSU故障
            PSUError = 303,

			// その他
			OtherTrouble = 999,
		}

		#endregion

		#region メンバ

		private TemplateNumber m_TemplateNumber = TemplateNumber.TestMail;
		private Types.EventLogType m_EventLogType;
		private string m_Source = string.Empty;
		private int m_EventId = (-1);
		private string[] m_Parameters;

		private string m_TemplateFilePath = string.Empty;
		private string m_Body = string.Empty;

		#endregion

		#region プロパティ

		/// <summary>
		/// 本文
		/// </summary>
		public string Body {
			get { return m_Body; }
		}

		#endregion

		#region 構築/消滅

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="inTemplateNumber">テンプレート番号</param>
		public MailTemplateInfo(TemplateNumber inTemplateNumber, Types.EventLogType inEventLogType, string inSource, int inEventId, string[] inParameters) {
			m_TemplateNumber = inTemplateNumber;
			m_EventLogType = inEventLogType;
			m_Source = inSource;
			m_EventId = inEventId;
			m_Parameters = inParameters;
			// The fields above must be set before ReadTemplateFile runs, because macro replacement
			// reads them.
			m_TemplateFilePath = GetTemplateFilePath(m_TemplateNumber);
			ReadTemplateFile();
		}

		#endregion

		#region テンプレートファイルを読み込んでメンバを設定

		/// <summary>
		/// テンプレートファイルを読み込んでメンバを設定
		/// </summary>
		private void ReadTemplateFile() {
			string tempBody = string.Empty;

			using(XmlTextReader reader = new XmlTextReader(m_TemplateFilePath)) {
				// With no resolver, external resources such as a DTD are not fetched.
				reader.XmlResolver = null;
				while(reader.Read()) {
					switch(reader.NodeType) {
						case XmlNodeType.Element:
							switch(reader.LocalName) {
								// Any element named Body is taken, at any depth, and a later one
								// replaces an earlier one.
								case XmlNodeName_Body:
									tempBody = reader.ReadString() ;
									break;
							}
							break;
						case XmlNodeType.EndElement:
							break;
					}
				}
			}

			// An empty body skips replacement, so no settings, network or event-log lookups
			// happen.
			if(!string.IsNullOrEmpty(tempBody)) {
				tempBody = GetMacroReplacedBody(tempBody);
			}

			m_Body = tempBody;
		}

		private string GetMacroReplacedBody(string inBody) {
			NetInfoCache netInfoCache = NetInfoCache.Instance;
			string body = inBody;


			// ホスト名	
			string hostString = netInfoCache.HostName;
			body = Regex.Replace(body, GetMacroPattern(Macro_Host), hostString);

			// IP アドレス
			SettingParams sp = new SettingParams();
			sp.Read();
			StringBuilder adBuilder = new StringBuilder();
			string _add, _add6;
			IPAddress wkIp;
			// In each group, the code keeps the last enabled IPv4 address and the last enabled
			// non-link-local IPv6 address. Both give "A(B)", one alone is shown as is, and groups
			// are joined by quote, space, quote, as in A(B)" "C.
			foreach (string[] ip in netInfoCache.IPAddress) {
				_add = string.Empty;
				_add6 = string.Empty;
				foreach (string i in ip)
				{
					IPAddress.TryParse(i, out wkIp);
					if (sp.Ipv4 && wkIp.AddressFamily == AddressFamily.InterNetwork)
						_add = i;
					else if (sp.Ipv6 && wkIp.AddressFamily == AddressFamily.InterNetworkV6 && !wkIp.IsIPv6LinkLocal)
						_add6 = i;
				}

				if (_add.Length > 0 && _add6.Length > 0)
				{
					adBuilder.AppendFormat("{0}({1})\" \"", _add, _add6);
				}
				else if (_add.Length > 0)
					adBuilder.AppendFormat("{0}\" \"", _add);
				else if (_add6.Length > 0)
					adBuilder.AppendFormat("{0}\" \"", _add6);
			}
			// Drops the separator left after the last group.
			if (adBuilder.Length > 0) adBuilder.Length -= 3;
			body = Regex.Replace(body, GetMacroPattern(Macro_IPAddress), adBuilder.ToString());

			// イベントログ関連
			{
				string[] macros =
				{
					Macro_EventLogType,
					Macro_EventSource,
					Macro_EventId,
					Macro_EventGeneratedTime,
					Macro_EventMessage
				};
				// The event-log lookup runs only when a lowercase event macro appears in the body.
				if (Array.Exists<string>(macros, delegate(string s) { return body.Contains(s); })) {
					// マクロ文字列がひとつでも存在すれば呼び出す
					string eventLogType = (m_EventLogType != Types.EventLogType.None) ? m_EventLogType.ToString() : string.Empty;
					// Searches only when at least one filter is set; with none set, any recent
					// entry would match, so no entry is used. The call also sets eventLogType to
					// the name of the matching log.
					EventLogEntry entry = (!string.IsNullOrEmpty(eventLogType) || !string.IsNullOrEmpty(m_Source) || m_EventId >= 0) ? EventLogUtils.GetRecentEventLogEntry(ref eventLogType, m_Source, m_EventId) : null;

					string source = (entry != null) ? entry.Source : m_Source;
					// Without an entry, the preset source and ID are used and the time and message
					// stay empty.
					int eventId = (entry != null) ? (int)(entry.InstanceId & 0xFFFF) : m_EventId;
					string eventTime = (entry != null) ? entry.TimeGenerated.ToString() : string.Empty;
					string eventMessage = (entry != null) ? entry.Message : string.Empty;

					body = Regex.Replace(body, GetMacroPattern(Macro_EventLogType), eventLogType);
					body = Regex.Replace(body, GetMacroPattern(Macro_EventSource), source);
					body = Regex.Replace(body, GetMacroPattern(Macro_EventId), (eventId >= 0) ? eventId.ToString() : string.Empty);
					body = Regex.Replace(body, GetMacroPattern(Macro_EventGeneratedTime), eventTime);
					body = Regex.Replace(body, GetMacroPattern(Macro_EventMessage), eventMessage);
				}
			}

			// パラメータ %0%～%9% を置換
			for (int i = 0; i <= 9; ++i) {
				string paramString = (m_Parameters != null && m_Parameters.Length > i) ? m_Parameters[i] : string.Empty;
				body = Regex.Replace(body, "%"+i.ToString("0") + "%", paramString);
			}

			return body;
		}

		/// <summary>
		/// テンプレートフォルダパスを取得する
		/// </summary>
		/// <param name="inTemplateNumber">テンプレート番号</param>
		/// <returns>テンプレートフォルダパス</returns>
		/// <remarks>UIカルチャー名のフォルダ、言語コードが同じフォルダ、en-USフォルダの順に探す。</remarks>
		private static string GetTemplateFilePath(TemplateNumber inTemplateNumber) {
			string templateFolderPath = string.Empty;
			string templatesFolderPath = Path.Combine(PathUtils.GetApplicationFolderPath(), TemplateFolderName);

			// Templateフォルダパス一覧を探す
			string[] searchFolderPaths = Directory.GetDirectories(templatesFolderPath);
			CultureInfo ci = CultureInfo.CurrentUICulture;
			string cultureName = ci.Name;
			string langCode2 = ci.TwoLetterISOLanguageName;
			

			// カルチャー名フォルダが存在するか
			Array.ForEach<string>(searchFolderPaths,
			delegate(string path) {
				if(Path.GetFileName(path) == cultureName) {
					templateFolderPath = path;
				}
			});

			// カルチャー名フォルダがなければ先頭が同じフォルダが存在するか
			if(string.IsNullOrEmpty(templateFolderPath)) {
				Array.ForEach<string>(searchFolderPaths,
				delegate(string path) {
					string searchName = Path.GetFileName(path);
					// ForEach does not stop at a match, so when several folders share the language
					// code, the last one in GetDirectories order wins.
					if(searchName.Length >= 2 && searchName.Substring(0, 2) == langCode2)
					templateFolderPath = path;
				});
			}

			// それでもなければEN-USフォルダ
			if(string.IsNullOrEmpty(templateFolderPath)) {
				templateFolderPath = Path.Combine(templatesFolderPath, CultureNameEnUs);
			}

			string templateFileName = Path.ChangeExtension(((int)inTemplateNumber).ToString(), TemplateFileExtension);
			string templateFilePath = Path.Combine(templateFolderPath, templateFileName);

			return templateFilePath;
		}

		#endregion

		#region その他

		/// <summary>
		/// Matches the macro as written or in all capitals, e.g. "(%host%|%HOST%)"; a mixed-case
		/// form is left as is.
		/// </summary>
		private static string GetMacroPattern(string inMacro) {
			return "(" + inMacro + "|" + inMacro.ToUpper() + ")";
		}

		#endregion
	}
}
