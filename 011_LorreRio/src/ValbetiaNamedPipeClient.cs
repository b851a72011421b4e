/*
 * Client calls used by several applications to send requests to local named pipes whose names the
 * caller supplies. Each call opens its own client stream, connects with a 3000 ms limit and writes
 * a command string followed by its arguments. EINotification sends an error event as XML and makes
 * up to five attempts. ACP_Requet makes one attempt and returns the server's reply, or an empty
 * string on failure. HddErrorLedOnOff makes one attempt, sends the disk number and the on or off
 * state, and reads no reply.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;
using MiriNex;
using SelreNex;

namespace LorreRio
{
    /// <summary>
    /// 各種アプリが使用する通信用ライブラリ
    /// </summary>
    public class ValbetiaNamedPipeClient
    {
        // リトライ回数
        private const int PipeConnectRetryMaxCount = 5;

        // 接続可能になるまで待機する時間（ミリ秒） 
        private const int PipeConnectTimeout = 3000;

        /// <summary>
        /// Errorステータスの NamedPipeClient
        /// </summary>
        /// <param name="notifiData">ErrorStruct</param>
        /// <param name="pipeName">NamedPipeName</param>
        public void EINotification(ValbetiaErrorStructDetailSerializable notifiData, string pipeName)
        {
            // retFlg is set once the command and the XML payload have both been written;
            // retryCount counts failed attempts.
            int retryCount = 0;
            bool retFlg = false;
            // NamedPipe接続生成
            using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                ".", pipeName, PipeDirection.InOut, PipeOptions.None,
                TokenImpersonationLevel.Impersonation))
            {
                // At most five attempts, with a 100 ms pause after each failure, including the
                // last.
                do
                {
                    try
                    {
                        pipeClientStream.Connect(PipeConnectTimeout);
                        StreamString streamString = new StreamString(pipeClientStream);
                        // The server must read the command string first and then the XML body, in
                        // this order.
                        streamString.WriteString("ERROR_NOTIFICATION");
                        streamString.WriteXML(
                            typeof(ValbetiaErrorStructDetailSerializable), notifiData);

                        // Success here means the writes completed; no reply is read, so the
                        // server's handling is not confirmed.
                        retFlg = true;

                    }
                    catch (TimeoutException tex)
                    {
                        // Timeouts are logged only at debug level, while any other exception is
                        // logged as an error; both lead to another attempt.
                        Logger.Debug(tex.Message);
                    }
                    catch (Exception ex)
                    {
                        Logger.ExceptionError(ex);
                    }

                    if (retFlg == true)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                    retryCount++;

                } while (retryCount < 5);
            }
        }

        /// <summary>
        /// 主電源用 NamedPipeClient
        /// </summary>
        /// <param name="pipeName">NamedPipeName</param>
        public string ACP_Requet(string pipeName)
        {
            // Stays empty when the connect, write or read fails, so an empty result means no
            // answer was received.
            string ac_Request = "";
            // NamedPipe接続生成
            using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                ".", pipeName, PipeDirection.InOut, PipeOptions.None,
                TokenImpersonationLevel.Impersonation))
            {
                try
                {
                    pipeClientStream.Connect(PipeConnectTimeout);
                    StreamString streamString = new StreamString(pipeClientStream);
                    streamString.WriteString("ACP_REQUEST");
                    // Reads exactly one reply string after the request.
                    ac_Request = streamString.ReadString();

                }
                catch (TimeoutException tex)
                {
                    Logger.Debug(tex.Message);
                }
                catch (Exception ex)
                {
                    Logger.ExceptionError(ex);
                }


            }
            return ac_Request;
        }

        /// <summary>
        /// HDAMLEDのNamedPipeClient
        /// </summary>
        /// <param name="hddNumber">HDD番号（1～９）</param>
        /// <param name="on">点灯：true,点滅：false</param>
        /// <param name="pipeName">NamedPipeName</param>
        public void HddErrorLedOnOff(int hddNumber, bool on, string pipeName)
        {
            // NamedPipe接続生成
            using (NamedPipeClientStream pipeClientStream = new NamedPipeClientStream(
                ".", pipeName, PipeDirection.InOut, PipeOptions.None,
                TokenImpersonationLevel.Impersonation))
            {
                try
                {
                    pipeClientStream.Connect(PipeConnectTimeout);
                    StreamString streamString = new StreamString(pipeClientStream);
                    streamString.WriteString("HDD_ERRORLED_ONOFF");
                    // The disk number is sent as a decimal string, so 3 is sent as "3".
                    streamString.WriteString(hddNumber.ToString());

                    // The third write carries the state as the literal "on" or "off", following
                    // the command and the disk number.
                    string onOff = (on) ? "on" : "off";
                    streamString.WriteString(onOff);


                }
                catch (TimeoutException tex)
                {
                    Logger.Debug(tex.Message);
                }
                catch (Exception ex)
                {
                    Logger.ExceptionError(ex);
                }
            }
        }

    }

}
