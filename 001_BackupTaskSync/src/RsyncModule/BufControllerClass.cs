using System;
using System.Globalization;
using LorreRio;
using MiriNex;

namespace RsyncModule
{
    /// <summary>
    /// IBufController の実装クラス。通知を BufController サービスの名前付きパイプへ渡す
    /// </summary>
    public class BufControllerClass : IBufController
    {
        /// <summary>
        /// BufController サービスのパイプ名
        /// </summary>
        private const string PIPENAME_BUFCONTROLLER = "BUF_CONTROLLER";

        public string GetAcpError()
        {
            return GetAcpErrorByPipeName(PIPENAME_BUFCONTROLLER);
        }

        public bool NotificationError(int ei, byte code, int targetType, int target, bool errorRecovery, string occurrenceDateTime)
        {
            return NotificationErrorByPipeName(ei, code, targetType, target, errorRecovery, occurrenceDateTime, PIPENAME_BUFCONTROLLER);
        }

        public string GetAcpErrorByPipeName(string pipeName)
        {
            // ACP_REQUEST の応答をそのまま返す
            ValbetiaNamedPipeClient client = new ValbetiaNamedPipeClient();
            return client.ACP_Requet(pipeName);
        }

        public bool NotificationErrorByPipeName(int ei, byte code, int targetType, int target, bool errorRecovery, string occurrenceDateTime, string pipeName)
        {
            // 発生日時は yyyyMMddHHmmss の文字列で渡される
            DateTime occurrence;
            if (!DateTime.TryParseExact(occurrenceDateTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out occurrence))
            {
                return false;
            }
            ValbetiaErrorStructDetailSerializable notifiData =
                new ValbetiaErrorStructDetailSerializable(ei, code, (TargetType)targetType, target, errorRecovery, occurrence);
            ValbetiaNamedPipeClient client = new ValbetiaNamedPipeClient();
            client.EINotification(notifiData, pipeName);
            return true;
        }
    }
}
