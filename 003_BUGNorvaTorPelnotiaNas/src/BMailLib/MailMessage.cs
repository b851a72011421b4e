/*
 * Holds the sender, recipient, subject and body of one mail as plain strings. It moves them to and
 * from XML as a MailMessage element with From, To, Subject and Body children. Write emits exactly
 * the shape Read looks for, so a message written and read back keeps its four values. No address
 * or content checks are made.
 */
using System.Xml;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
	/// <summary>
	/// メールメッセージクラス
	/// </summary>
	public class MailMessage {
		/// <summary>送信メールアドレス</summary>
		string m_From = string.Empty;
		/// <summary>送信先メールアドレス</summary>
		string m_To = string.Empty;
		/// <summary>件名</summary>
		string m_Subject = string.Empty;
		/// <summary>メール本文</summary>
		string m_Body = string.Empty;

		/// <summary>
		/// 構築
		/// </summary>
		public MailMessage() { }

		/// <summary>
		/// オーバーロード構築
		/// </summary>
		/// <param name="inFrom">送信メールアドレス</param>
		/// <param name="inTo">送信先メールアドレス</param>
		/// <param name="inSubject">件名</param>
		/// <param name="inBody">メール本文</param>
		public MailMessage(string inFrom, string inTo, string inSubject, string inBody) {
			this.m_From = inFrom;
			this.m_To = inTo;
			this.m_Subject = inSubject;
			this.m_Body = inBody;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		/// <param name="inMessage">コピー元</param>
		public MailMessage(MailMessage inMessage) {
			// A null source throws; strings are immutable, so the copy is independent.
			this.m_From = inMessage.From;
			this.m_To = inMessage.To;
			this.m_Subject = inMessage.Subject;
			this.m_Body = inMessage.Body;
		}

		/// <summary>
		/// 送信メールアドレス
		/// </summary>
		public string From {
			get { return m_From; }
			set { m_From = value; }
		}

		/// <summary>
		/// 送信先メールアドレス
		/// </summary>
		public string To {
			get { return m_To; }
			set { m_To = value; }
		}

		/// <summary>
		/// 件名
		/// </summary>
		public string Subject {
			get { return m_Subject; }
			set { m_Subject = value; }
		}

		/// <summary>
		/// メール本文
		/// </summary>
		public string Body {
			get { return m_Body; }
			set { m_Body = value; }
		}

		/// <summary>
		/// XMLからメールメッセージ情報を読み込む
		/// </summary>
		/// <param name="inReader">XML指定</param>
		public void Read(XmlReader inReader) {
			// True only while the reader is inside a MailMessage element, so From, To, Subject or
			// Body elements outside it are ignored.
			bool flag = false;

			// Reads to the end of the reader, not just to the end of the MailMessage element. A
			// child missing from the XML leaves the field's current value, and when there are
			// several MailMessage elements the later values win.
			while(inReader.Read()) {
				switch(inReader.NodeType) {
					case XmlNodeType.Element:
						if(flag) {
							// Names are matched case-sensitively and unknown children are skipped.
							switch(inReader.LocalName) {
								case "From":
									m_From = inReader.ReadString();
									break;
								case "To":
									m_To = inReader.ReadString();
									break;
								case "Subject":
									m_Subject = inReader.ReadString();
									break;
								case "Body":
									m_Body = inReader.ReadString();
									break;
							}
						}
						else {
							if(inReader.LocalName == "MailMessage") {
								flag = true;
							}
						}
						break;
					case XmlNodeType.EndElement:
						if(inReader.LocalName == "MailMessage") {
							flag = false;
						}
						break;
				}
			}
		}

		/// <summary>
		/// XMLファイルにメールメッセージ情報を保存する
		/// </summary>
		/// <param name="inWriter">XML指定</param>
		public void Write(XmlWriter inWriter) {
			// Writes only this element and its children; the caller owns the rest of the document.
			inWriter.WriteStartElement("MailMessage");

			inWriter.WriteStartElement("From");
			inWriter.WriteValue(m_From);
			inWriter.WriteEndElement();

			inWriter.WriteStartElement("To");
			inWriter.WriteValue(m_To);
			inWriter.WriteEndElement();

			inWriter.WriteStartElement("Subject");
			inWriter.WriteValue(m_Subject);
			inWriter.WriteEndElement();

			inWriter.WriteStartElement("Body");
			inWriter.WriteValue(m_Body);
			inWriter.WriteEndElement();

			inWriter.WriteEndElement();
		}
	}
}
