/*
 * Implements the server side of a length-prefixed UTF-8 message protocol over named pipes, plus a
 * client and server exchange that carries NasInfo between processes. Listen reads a command string
 * from a pipe that is already connected and dispatches it. An error notification is deserialized
 * from XML and may fire an error event, an ACP request is answered with a CSV snapshot of current
 * statuses, and an LED command passes on a drive number and an on/off flag. StreamString frames
 * every message as a two-byte big-endian length followed by the bytes, and XML payloads use that
 * same framing. Each handler disconnects the pipe when it finishes, so the single-instance server
 * can accept the next client.
 */
using SelreNex;
using GarriNix;
using MiriNex;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using LanbeLixLibrary;
using AltaLin;
using System.Threading;

namespace LorreRio
{
    public class ValbetiaNamedPipeServer
    {
        public const string PIPENAME_DASHBOARD = "DASHBOARD_EI";

        /// <summary>
        /// Holds the last detail decoded by EINotification. It is overwritten on every error
        /// notification, and set to null when conversion yields no detail. It stays unchanged when
        /// an exception is caught first.
        /// </summary>
        ValbetiaErrorStructDetail m_valbetiaErrorStructDetail;
        public ValbetiaErrorStructDetail valbetiaErrorStructDetail
        {
            get { return m_valbetiaErrorStructDetail; }
            set { m_valbetiaErrorStructDetail = value; }
        }
        /// <summary>
        /// パイプサーバのインスタンスを初期化し、戻り値として返します。
        /// 全ユーザからの読み書きを受け入れるように設定しています。
        /// </summary>
        /// <param name="strPipeName">パイプ名</param>
        /// <returns>パイプサーバのインスタンス</returns>
        public static NamedPipeServerStream CreatePipeServerStream(string strPipeName)
        {
            // パイプへのアクセス権を設定します。
            PipeSecurity ps = new PipeSecurity();
            // WorldSid is the built-in Everyone group, so this rule grants read/write to any
            // account. The security object is applied only on Windows NT; other platforms pass
            // null and get default security.
            SecurityIdentifier ident = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            PipeAccessRule par = new PipeAccessRule(ident, PipeAccessRights.ReadWrite, AccessControlType.Allow);
            // The server allows one instance of this name and uses byte-stream mode, asynchronous
            // I/O and 256-byte in/out buffers.
            ps.AddAccessRule(par);

            // パイプサーバのインスタンスを初期化し、戻り値として返します。
            return new NamedPipeServerStream(strPipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 256, 256, Environment.OSVersion.Platform == PlatformID.Win32NT ? ps : null);
        }
        /// <summary>
        /// クライアントから接続されたパイプのメッセージを処理します。
        /// </summary>
        /// <param name="pipeServer">パイプサーバのインスタンス</param>
        public void Listen(NamedPipeServerStream pipeServer)
        {
            // Locking on the type object serializes Listen across all instances of this class in
            // the process, so one client message is handled at a time. The pipe must already be
            // connected when passed in, because reading starts at once and finally disconnects it.
            lock (typeof(ValbetiaNamedPipeServer))
            {
                try
                {
                    // メッセージの送受信に使用するクラスのインスタンスを初期化します。
                    StreamString ss = new StreamString(pipeServer);
                    // ReadString returns an empty string both for a zero-length message and for
                    // any read failure, so this only logs a notice. An empty value then matches no
                    // case below and the pipe is simply disconnected.
                    string strType = ss.ReadString();
                    if (string.IsNullOrEmpty(strType)) { Logger.Notice("ValbetiaNamedPipeServer.Listen : strType is empty"); }

                    switch (strType)
                    {
                        case "ERROR_NOTIFICATION":
                            // ERROR_NOTIFICATION通知を受信
                            this.EINotification(ss);
                            break;

                        case "ACP_REQUEST":
                            // ACP_REQUEST通知を受信
                            this.ACP_Response(ss);
                            // WaitForPipeDrain blocks until the client has read the CSV reply,
                            // since disconnecting first could discard the unread response.
                            // ACP_REQUEST is the only case that writes a reply, so it is the only
                            // one that waits.
                            if (Environment.OSVersion.Platform == PlatformID.Win32NT) pipeServer.WaitForPipeDrain();
                            break;

                        case "HDD_ERRORLED_ONOFF":
                            // HDD_ERRORLED_ONOFF通知を受信
                            this.HddErrorLedOnOff(ss);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Any exception from a handler, such as int.Parse failing in HddErrorLedOnOff,
                    // is logged here, and the pipe is still disconnected.
                    Logger.ExceptionError(exception);
                }
                finally
                {
                    Logger.Debug("pipeServer.Disconnect()\n");
                    // Disconnect frees the single server instance so the caller can wait for the
                    // next client on the same stream.
                    pipeServer.Disconnect();
                }
            }
        }
        /// <summary>
        /// Reads one XML-serialized ValbetiaErrorStructDetailSerializable, converts it, and runs
        /// the error event only for a first occurrence or a recovery. If ReadXML returns null, the
        /// conversion call throws and the catch logs it.
        /// </summary>
        void EINotification(StreamString ss)
        {
            try
            {

                ValbetiaErrorStructDetailSerializable detailSerializable = (ValbetiaErrorStructDetailSerializable)ss.ReadXML(typeof(ValbetiaErrorStructDetailSerializable));
                ValbetiaErrorStructDetail valbetiaErrorStructDetail = detailSerializable.CreateValbetiaErrorStructDetail();

                if (valbetiaErrorStructDetail != null)
                {

                    MemoryPastError memPastErr = new MemoryPastError(valbetiaErrorStructDetail);
                    Logger.Debug(string.Format("ei:{0}\n", memPastErr.CurrentError.EI));
                    Logger.Debug(string.Format("code:{0}\n", memPastErr.CurrentError.Code));
                    Logger.Debug(string.Format("targetType:{0}\n", memPastErr.CurrentError.TargetType));
                    Logger.Debug(string.Format("target:{0}\n", memPastErr.CurrentError.Target));
                    Logger.Debug(string.Format("errorRecovery:{0}\n", memPastErr.CurrentError.ErrorRecovery));

                    // Any other result from CheckFirstTimeError falls through with no event, but
                    // the detail is still stored below.
                    int checkFirstTimeError = memPastErr.CheckFirstTimeError();
                    switch (checkFirstTimeError)
                    {
                        case MemoryPastError.ERROR_OCCRRED_FIRST:
                        case MemoryPastError.ERROR_RECOVERY:
                            Logger.Debug("今回発生したエラーは初めて または エラー回復通知");
                            memPastErr.RunErrorEvent();
                            break;
                    }
                }

                m_valbetiaErrorStructDetail = valbetiaErrorStructDetail;
            }
            catch (Exception exception)
            {
                Logger.ExceptionError(exception);
            }
        }

        /// <summary>
        /// Builds a status snapshot from the shared static lists and sends it back as one
        /// length-prefixed CSV message.
        /// </summary>
        void ACP_Response(StreamString ss)
        {
            ACPResponseStruct acpRes = new ACPResponseStruct();
            ss.WriteString(acpRes.ToCsv());
        }

        void HddErrorLedOnOff(StreamString ss)
        {
            // Expects two more messages in order: first the drive number as decimal text, then the
            // LED state. An empty or non-numeric number makes int.Parse throw, and Listen's catch
            // logs it before disconnecting.
            string hddNumberStr = ss.ReadString();
            if (string.IsNullOrEmpty(hddNumberStr)) { Logger.Notice("ValbetiaNamedPipeServer.HddErrorLedOnOff : hddNumber is empty"); }

            int hddNumber = int.Parse(hddNumberStr);

            string ledOnOffStr = ss.ReadString();
            if (string.IsNullOrEmpty(ledOnOffStr)) { Logger.Notice("ValbetiaNamedPipeServer.HddErrorLedOnOff : ledOnOffStr is empty"); }

            // Only the exact lowercase string "on" gives true; "ON", "off", empty or any other
            // text gives false.
            bool ledFlg = (ledOnOffStr == "on") ? true : false;
            Micon.SetHddErrorLedOnOff(hddNumber, ledFlg);
        }
    }

    public enum DashboardCommandType
    {
        None,
        Init,
        Terminate,
    }


    /// <summary>
    /// ACPスレッドからの要求実行結果を通知し、データを受け取る構造体
    /// </summary>
    public class ACPResponseStruct
    {
        /// <summary>
        /// Filled only by the constructor from the process-wide ValbetiaErrorStructDetails lists.
        /// ToCsv writes this list before infoStatusList.
        /// </summary>
        public List<ValbetiaErrorStructDetail> errStatusList = new List<ValbetiaErrorStructDetail>();
        public List<ValbetiaErrorStructDetail> infoStatusList = new List<ValbetiaErrorStructDetail>();
		
		/// <summary>
		/// Snapshots the static status lists at construction time, and skips a null source list.
		/// Each entry whose ErrorAction has nasnavi set is copied into a new detail that keeps its
		/// EI, target type, target, recovery flag and occurrence time. The copy takes the action's
		/// notificationCode as its code. Entries without nasnavi are left out.
		/// </summary>
		public ACPResponseStruct()
        {

            //エラーステータス更新
            if (ValbetiaErrorStructDetails.errStatusList != null)
            {
                foreach (ValbetiaErrorStructDetail valbetiaErrorStructDetail in ValbetiaErrorStructDetails.errStatusList)
                {
                    ErrorAction errorAction = LanbeLixActionList.GetErrorInfoAction(valbetiaErrorStructDetail);
                    if (errorAction.nasnavi == true)
                    {
                        ValbetiaErrorStructDetail acpResValbetiaErrorStructDetail
                            = new ValbetiaErrorStructDetail(valbetiaErrorStructDetail.EI, errorAction.notificationCode, valbetiaErrorStructDetail.TargetType, valbetiaErrorStructDetail.Target, valbetiaErrorStructDetail.ErrorRecovery, valbetiaErrorStructDetail.OccurrenceDateTime);
                        this.errStatusList.Add(acpResValbetiaErrorStructDetail);
                    }
                }
            }
            //インフォステータス更新
            if (ValbetiaErrorStructDetails.infoStatusList != null)
            {
                foreach (ValbetiaErrorStructDetail valbetiaErrorStructDetail in ValbetiaErrorStructDetails.infoStatusList)
                {
                    ErrorAction errorAction = LanbeLixActionList.GetErrorInfoAction(valbetiaErrorStructDetail);
                    if (errorAction.nasnavi == true)
                    {
                        ValbetiaErrorStructDetail acpResValbetiaErrorStructDetail
                            = new ValbetiaErrorStructDetail(valbetiaErrorStructDetail.EI, errorAction.notificationCode, valbetiaErrorStructDetail.TargetType, valbetiaErrorStructDetail.Target, valbetiaErrorStructDetail.ErrorRecovery, valbetiaErrorStructDetail.OccurrenceDateTime);
                        this.errStatusList.Add(acpResValbetiaErrorStructDetail);
                    }
                }
            }
        }

        /// <summary>
        /// ステータスをCSV形式の文字列に変換します。
        /// </summary>
        /// <returns>1行1ステータスのCSV文字列</returns>
        public string ToCsv()
        {
            // Example: two error statuses and an empty infoStatusList give "e1\ne2\n", where each
            // line is that detail's own ToCsv output. Empty lists give an empty string, which
            // WriteString sends as length 0.
            StringBuilder csvBuilder = new StringBuilder();
            foreach (ValbetiaErrorStructDetail errStatus in this.errStatusList)
            {
                csvBuilder.Append(errStatus.ToCsv() + "\n");
            }
            foreach (ValbetiaErrorStructDetail infoStatus in this.infoStatusList)
            {
                csvBuilder.Append(infoStatus.ToCsv() + "\n");
            }
            return csvBuilder.ToString();
        }
    }

    /// <summary>
    /// Wraps a stream with the framing every pipe message here uses: a two-byte big-endian length,
    /// then that many UTF-8 bytes. Failures are reported as an empty string, 0 or null rather than
    /// thrown.
    /// </summary>
    public class StreamString
    {
        Stream ioStream;
        System.Text.UTF8Encoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new System.Text.UTF8Encoding();
        }

        public string ReadString()
        {
            // len counts payload bytes; need counts the bytes received so far.
            int len = 0, need;
            byte[] inBuffer = new byte[0];

            try
            {
                // 受信データ長さを取得
                len = ioStream.ReadByte() * 256;
                // The two header bytes form a big-endian length: bytes 0x01 and 0x2C give 1*256+44
                // = 300. ReadByte returns -1 at end of stream, so a closed pipe yields a negative
                // value such as -257, which the next check catches.
                len += ioStream.ReadByte();
                // 受信データ長さチェック
                if (len < 0)
                {
                    Logger.Warning("NamedPipe illegal read length : " + len.ToString());
                    return "";
                }
                // 受信データ長さ 0 のときはここで終了
                if (len == 0)
                {
                    return "";
                }
                inBuffer = new byte[len];
                need = 0;
                // Read may return fewer bytes than requested, so the loop keeps filling the buffer
                // from offset need until len bytes arrive. A return of 0 means the peer closed
                // early, and the partial data is dropped.
                while (need < len)
                {
                    int readLen = ioStream.Read(inBuffer, need, len - need);
                    if (readLen <= 0)
                    {
                        Logger.Warning("NamedPipe not enough read length : " + need.ToString() + " < " + len.ToString());
                        return "";
                    }
                    need += readLen;
                }

                return streamEncoding.GetString(inBuffer);

            }
            catch (Exception exception)
            {
                Logger.ExceptionError(exception);
                return "";
            }
        }


        /// <summary>
        /// Sends outString as two length bytes plus the UTF-8 data in a single Write. Payloads
        /// above 65535 bytes are cut to their first 65535 bytes, because the header cannot express
        /// more.
        /// </summary>
        public int WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);
            try
            {
                int len = outBuffer.Length;
                // データ長制限
                if (len > UInt16.MaxValue)
                {
                    len = (int)UInt16.MaxValue;
                }
                // 送信データ長さを送信
                byte[] lenBufffer = new byte[len + 2];
                // Example: a 300-byte payload gives header bytes 300/256 = 1 and 300 & 0xFF = 44,
                // which ReadString reassembles to 300.
                lenBufffer[0] = (byte)(len / 256);
                lenBufffer[1] = (byte)(len & 0xFF);
                System.Array.Copy(outBuffer, 0, lenBufffer, 2, len);

                // 文字列データ送信
                ioStream.Write(lenBufffer, 0, lenBufffer.Length);
                ioStream.Flush();

                return outBuffer.Length + 2;
            }
            catch (Exception exception)
            {
                Logger.ExceptionError(exception);
                return 0;
            }
        }

        /// <summary>
        /// 押し出されたオブジェクトのタイプとオブジェクトのデータをシリアライズして送信する
        /// </summary>
        /// <param name="type">シリアライズするオブジェクトのタイプ</param>
        /// <param name="status">シリアライズするオブジェクト</param>
        public int WriteXML(Type type, object status)
        {
            // The serializer writes into a MemoryStream, and the bytes are decoded back to a
            // string and sent through WriteString. XML therefore shares the same framing and the
            // 65535-byte limit. The return value is WriteString's, or 0 if serialization fails.
            try
            {
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(type);
                MemoryStream ms = new MemoryStream();
                System.Xml.XmlTextWriter xtw = new System.Xml.XmlTextWriter(ms, Encoding.UTF8);
                xs.Serialize(xtw, status);
                ms = (MemoryStream)xtw.BaseStream;
                xtw.Close();

                string outXML = UTF8ByteArrayToString(ms.ToArray());
                Logger.Debug(outXML);
                return this.WriteString(outXML);
            }
            catch (Exception exception)
            {
                Logger.ExceptionError(exception);
                return 0;
            }
        }

        private string UTF8ByteArrayToString(Byte[] characters)
        {

            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                string constructedString = encoding.GetString(characters);
                return (constructedString);
            }
            catch (Exception exception)
            {
                Logger.ExceptionError(exception);
                return "";
            }
        }

        /// <summary>
        /// Reads one framed message and deserializes it as type. Any failure, including an empty
        /// message or XML that does not match type, is logged and yields null, so callers must
        /// check for null.
        /// </summary>
        public object ReadXML(Type type)
        {
            try
            {
                // シリアライズされたデータを受け取る
                string errXml = this.ReadString();
                if (string.IsNullOrEmpty(errXml)) { Logger.Notice("StreamString.ReadXML(" + type.ToString() + ") : errXml is empty"); }

                Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(errXml));
                // 受け取ったデータをデシリアライズする
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(type);

                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                // DTDs are rejected and no resolver is set, so a document that carries a DOCTYPE
                // fails to parse and this method returns null.
                readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, readerSettings))
                {
                    return xs.Deserialize(reader);
                }
            }
            catch (Exception exception)
            {
                Logger.ExceptionError(exception);
                return null;
            }
        }
    }

    /// <summary>
    /// <para>名前付きパイプを使用して、別プロセス間でNASINFOの更新情報を伝達するためのクラスです。</para>
    /// <para>送信側にはNasInfoUpdatedCommand.Send()メソッドがあります。</para>
    /// <para>受信側はNasInfoUpdatedCommand.CreatePipeServerStream()メソッドでパイプサーバを作成し、</para>
    /// <para>NasInfoUpdatedCommand.Receive()メソッドで受け取ります。</para>
    /// </summary>
    public class NasInfoUpdatedCommand
    {
        /// <summary>
        /// Shared by every Receive call in the process, so one NasInfo exchange is handled at a
        /// time.
        /// </summary>
        private static object lockObject = new object();
        /// <summary>
        /// パイプとの接続試行の最大回数
        /// </summary>
        private const int PipeConnectRetryMaxCount = 5;
        /// <summary>
        /// パイプが作成されるまでの最大待ち時間
        /// </summary>
        private const int PipeConnectTimeout = 3000;
        /// <summary>
        /// 名前付きパイプの名称
        /// </summary>
        private const string PipeName = "NASINFO_UPDATED";
        /// <summary>
        /// NASINFOの情報更新のコマンド送信時に使用する識別子
        /// </summary>
        private const string SendIdentifier = "SEND_NASINFO_UPDATED";
        /// <summary>
        /// NASINFOの情報更新のコマンドを受け取ったことを通知するための識別子
        /// </summary>
        private const string ReceiveIdentifier = "RECEIVE_NASINFO_UPDATED";

        /// <summary>
        /// <para>現在のNASINFO情報を、受信側のプロセスに送信します。</para>
        /// <para>接続時は、受信側の準備ができるまで、最大待ち時間[PipeConnectTimeout]まで待ちます。</para>
        /// <para>このメソッドは、自身で初期化したパイプクライアントのインスタンスを使用して送信します。</para>
        /// </summary>
        /// <param name="nasInfo">NASINFOが格納されたインスタンス</param>
        /// <returns>処理が成功したか否か</returns>
        public static bool Send(NasInfo nasInfo)
        {
            // Makes up to PipeConnectRetryMaxCount attempts, with retryCount running from 0 to 4,
            // and sleeps 100 ms after each failed attempt. A receiver that never answers can cost
            // up to about 5 × (3000 + 100) = 15.5 s before false is returned.
            var retryCount = 0;
            var sendSuccessed = false;

            // One client stream is created and used for every attempt.
            // TokenImpersonationLevel.Impersonation allows the server to impersonate the sender.
            using (NamedPipeClientStream pipeClient =
                   new NamedPipeClientStream(
                       ".", PipeName, PipeDirection.InOut,
                       PipeOptions.None, TokenImpersonationLevel.Impersonation))
            {
                do
                {
                    try
                    {
                        // 接続を開始します。
                        pipeClient.Connect(PipeConnectTimeout);

                        // メッセージの送受信に使用するクラスのインスタンスを初期化します。
                        StreamString ss = new StreamString(pipeClient);
                        // コマンドタイプを通知します。
                        ss.WriteString(SendIdentifier);
                        // NASINFOのシリアライズを通知します。
                        ss.WriteXML(typeof(NasInfo), nasInfo);

                        // データの受信を行います。
                        var type = ss.ReadString();
                        if (string.IsNullOrEmpty(type)) { Logger.Notice("NasInfoUpdatedCommand.Send : type is empty"); }

                        // Success requires the exact acknowledgement that Receive writes. An empty
                        // or different reply leaves sendSuccessed false and leads to another
                        // attempt.
                        if (type == ReceiveIdentifier)
                        {
                            sendSuccessed = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.ExceptionError(exception);
                    }

                    if (sendSuccessed)
                    {
                        break;
                    }

                    // 接続エラーの場合、100ミリ秒間待ちます。
                    Thread.Sleep(100);

                } while (++retryCount < PipeConnectRetryMaxCount);
            }

            return sendSuccessed;
        }

        /// <summary>
        /// <para>パイプサーバのインスタンスを初期化して戻り値として返します。</para>
        /// <para>全ユーザからの読み書きを受け入れるように設定しています。</para>
        /// </summary>
        /// <returns>パイプサーバのインスタンス</returns>
        public static NamedPipeServerStream CreatePipeServerStream()
        {
            // パイプへのアクセス権を設定します。
            PipeSecurity pipeSecurity = new PipeSecurity();
            // Same access setup as ValbetiaNamedPipeServer.CreatePipeServerStream: Everyone gets
            // read/write on Windows NT, and a single instance of the fixed pipe name is allowed.
            SecurityIdentifier pipeSecurityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            PipeAccessRule pipeAccessRules = new PipeAccessRule(pipeSecurityIdentifier, PipeAccessRights.ReadWrite, AccessControlType.Allow);
            pipeSecurity.AddAccessRule(pipeAccessRules);

            // パイプサーバのインスタンスを初期化し、戻り値として返します。
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, 1,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 256, 256, Environment.OSVersion.Platform == PlatformID.Win32NT ? pipeSecurity : null);
        }
        /// <summary>
        /// <para>現在のNASINFO情報の送信コマンドが、送信側から送られてくるのを待ち受けます。</para>
        /// <para>受信が完了すると、ReceiveIdentifierを送信することで、送信側に受信を完了したことを通知します。</para>
        /// <para>このメソッドを使用する場合は、自身でパイプサーバのインスタンスを初期化し、</para>
        /// <para>パイプの作成は、このメソッドのコール元で行う必要があります。</para>
        /// </summary>
        /// <param name="pipeServer">パイプサーバのインスタンス</param>
        /// <param name="nasInfo">NASINFOが格納されたインスタンス(出力用)</param>
        /// <returns>処理が成功したか否か</returns>
        public static bool Receive(NamedPipeServerStream pipeServer, out NasInfo nasInfo)
        {
            // The stream must already be connected. The order mirrors Send: the command identifier
            // arrives, then the NasInfo XML, and then this side writes the acknowledgement.
            var receiveSuccessed = false;
            nasInfo = null;

            lock (lockObject)
            {
                try
                {
                    // メッセージの送受信に使用するクラスのインスタンスを初期化します。
                    StreamString ss = new StreamString(pipeServer);

                    // データの受信を行います。
                    var type = ss.ReadString();
                    if (string.IsNullOrEmpty(type)) { Logger.Notice("NasInfoUpdatedCommand.Receive : type is empty"); }

                    // 受信したコマンドによって処理を分けます。
                    if (type != SendIdentifier)
                    {
                        // type is never null here, because ReadString returns an empty string on
                        // failure. This early return still runs finally and disconnects.
                        Logger.Warning("NasInfoUpdatedCommandType illegal : " + type.ToString());
                        return receiveSuccessed;
                    }

                    nasInfo = (NasInfo)ss.ReadXML(typeof(NasInfo));
                    if (nasInfo == null)
                    {
                        return receiveSuccessed;
                    }
                    receiveSuccessed = true;

                    // 取得後、処理が完了したことをレスポンスする
                    ss.WriteString(ReceiveIdentifier);

                    // Waits until Send has read the acknowledgement before finally disconnects;
                    // otherwise the sender could miss it and retry.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT) pipeServer.WaitForPipeDrain();
                }
                catch (Exception exception)
                {
                    Logger.ExceptionError(exception);
                }
                finally
                {
                    // Runs on every path, including the early returns, so the server is ready for
                    // the next client.
                    pipeServer.Disconnect();
                }
            }

            return receiveSuccessed;
        }
    }
}
