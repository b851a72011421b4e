/*
 * Carries two dashboard commands, initialize and terminate, over one local named pipe, and covers
 * both the sending and the receiving side. On the client side, SendInit and SendTerminate each
 * open a client stream to the pipe, write a send ID, read one reply and report success only when
 * the reply is the matching receive ID, making up to five attempts. On the server side,
 * CreatePipeServerStream builds the listening stream. The caller then passes a connected stream to
 * Receive, which reads one ID, writes the matching reply, waits for the reply to drain and
 * disconnects so the stream can take the next client.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading;
using SelreNex;


/// <summary>
/// Dashboardコマンド用クラス
/// 引数として渡したNamedPipeのPipeStreamにコマンドを書きだす。
/// </summary>
namespace LorreRio
{
    /// <summary>
    /// Dashboardコマンド用クラス
    /// 引数として渡したNamedPipeのPipeStreamにコマンドを書きだす。
    /// </summary>
    public class DashboardCommand
    {        
        // リトライ回数
        private const int PipeConnectRetryMaxCount = 5;

        // 接続可能になるまで待機する時間（ミリ秒） 
        private const int PipeConnectTimeout = 3000;

        // NamedPipeの名前
        private const string PipeName = "DASHBOARD_CMD";

        // 送信用ID
        private const string SendInitId = "SEND_DASHBOARD_INIT";
        private const string SendTerminateId = "SEND_DASHBOARD_TERMINATE";

        // 受信用ID
        private const string ReceiveInitId = "RECEIVE_DASHBOARD_INIT";
        private const string ReceiveTerminateId = "RECEIVE_DASHBOARD_TERMINATE";

        /// <summary>
        /// Static, so it is shared by every Receive call in the process; only one read, reply and
        /// disconnect sequence runs at a time.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// 初期化指示送信関数
        /// NamedPipeを通じてDashboard.exeに初期化要求を送る
        /// </summary>
        public static bool SendInit()
        {
            // ret becomes true only when the reply matches; retryCount counts failed attempts.
            bool ret = false;
            int retryCount = 0;

            // NamedPipe接続生成
            using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                ".", PipeName, PipeDirection.InOut, 
                PipeOptions.None, TokenImpersonationLevel.Impersonation))
            {
                // Trace: attempts run at retryCount 0 through 4, so there are at most five. Each
                // failure, including the last, sleeps 100 ms. With a Connect wait of up to 3000 ms
                // each, the worst case is about 15.5 seconds before false is returned.
                do
                {
                    try
                    {
                        // A Connect that times out throws, is logged by the catch below and counts
                        // as one failed attempt.
                        pipeClientStream.Connect(PipeConnectTimeout);
                        StreamString streamString = new StreamString(pipeClientStream);
                        streamString.WriteString(SendInitId);

                        string result = streamString.ReadString();
                        // An empty or null reply is only logged; the comparison below then fails,
                        // so the attempt is retried.
                        if (string.IsNullOrEmpty(result))
                        {
                            Logger.Notice("DashboardCommand.SendInit : type is empty");
                        }

                        if (result == ReceiveInitId)
                        {
                            ret = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.ExceptionError(ex);
                    }

                    if (ret == true)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                    retryCount++;

                } while (retryCount < 5);


            }


            return ret;

        }


        /// <summary>
        /// 終了指示送信関数
        /// NamedPipeを通じてDashboard.exeに終了要求を送る
        /// </summary>
        public static bool SendTerminate()
        {
            // Same attempt, sleep and reply-matching sequence as SendInit, but it sends the
            // terminate ID and expects the terminate reply.
            bool ret = false;
            int retryCount = 0;

            // NamedPipe接続生成
            using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                ".", PipeName, PipeDirection.InOut, 
                PipeOptions.None, TokenImpersonationLevel.Impersonation))
            {
                do
                {
                    try
                    {
                        pipeClientStream.Connect(PipeConnectTimeout);
                        StreamString streamString = new StreamString(pipeClientStream);
                        streamString.WriteString(SendTerminateId);

                        string result = streamString.ReadString();
                        if (string.IsNullOrEmpty(result))
                        {
                            Logger.Notice("DashboardCommand.SendTerminate : type is empty");
                        }

                        if (result == ReceiveTerminateId)
                        {
                            ret = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.ExceptionError(ex);
                    }

                    if (ret == true)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                    retryCount++;

                } while (retryCount < 5);

            }

            return ret;

        }

        /// <summary>
        /// PipeServerを生成
        /// </summary>
        public static NamedPipeServerStream CreatePipeServerStream()
        {
            // The access rule grants read and write on the pipe to the well-known everyone SID, so
            // processes running as other users can connect.
            PipeSecurity pipeSecurity = new PipeSecurity();
            SecurityIdentifier securityId =
                new SecurityIdentifier(
                            WellKnownSidType.WorldSid, // All Users に与えて 
                            null);
                PipeAccessRule pipeRule =
                new PipeAccessRule(
                            securityId,
                            PipeAccessRights.ReadWrite, // 読み書き権限 
                            AccessControlType.Allow);

            // パイプのアクセスコントロール リストに、ACE（アクセス コントロール エントリ）を追加
            pipeSecurity.AddAccessRule(pipeRule);


            // Allows one server instance, uses byte mode and asynchronous I/O, and sets 256-byte
            // in and out buffers. The access list is applied only when the platform reports
            // Win32NT; otherwise null is passed and default security applies.
            return new NamedPipeServerStream(
                            PipeName,
                            PipeDirection.InOut, // パイプの方向
                            1, // 最大インスタンス数
                            PipeTransmissionMode.Byte, // 送信モード
                            PipeOptions.Asynchronous, //ブロック オプション
                            256, // 入力ストリームのバッファ サイズ
                            256, // 出力ストリームのバッファ サイズ
                            Environment.OSVersion.Platform == PlatformID.Win32NT ? pipeSecurity : null); // vista以降のみ有効

        }

        /// <summary>
        /// PipeServerにコマンドを書きだす。
        /// 戻り値：コマンド種別
        /// </summary>
        public static DashboardCommandType Receive(NamedPipeServerStream pipeServer)
        {
            // Stays None when the ID is not recognised or an exception is caught, so callers can
            // treat None as "nothing to do".
            DashboardCommandType dashboardCommandType = DashboardCommandType.None;
            lock (lockObject)
            {
                try
                {
                    // Reads straight from the stream without waiting for a client, so the caller
                    // must hand over a stream that is already connected.
                    StreamString streamString = new StreamString(pipeServer);
                    string type = streamString.ReadString();
                    if (string.IsNullOrEmpty(type))
                    {
                        Logger.Notice("DashboardCommand.Receive : type is empty");
                    }

                    // 受け取ったコマンドによって処理を分岐
                    if (type == SendInitId)
                    {
                        dashboardCommandType = DashboardCommandType.Init;
                        streamString.WriteString(ReceiveInitId);
                    }
                    else if (type == SendTerminateId)
                    {
                        dashboardCommandType = DashboardCommandType.Terminate;
                        streamString.WriteString(ReceiveTerminateId);
                    }
                    else
                    {
                        Logger.Warning("DashboardCommandType illegal : " + type.ToString());
                        // Returning from inside try still runs the finally block, so an
                        // unrecognised ID also ends with a disconnect and no reply.
                        return dashboardCommandType;
                    }

                    // バッファフラッシュまたは、クライアントから応答待ち
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT) pipeServer.WaitForPipeDrain();

                }
                catch (Exception ex)
                {
                    Logger.ExceptionError(ex);
                }
                finally
                {
                    // Runs on every path, including errors, so the single-instance server stream
                    // is freed to accept the next client.
                    pipeServer.Disconnect();
                }
            }

            return dashboardCommandType;
        }

    }

}
