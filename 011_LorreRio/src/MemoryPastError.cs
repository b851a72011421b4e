/*
 * Tracks which error and info events are currently active, so each one is reported once when it
 * appears and once when it recovers. One instance wraps a single event detail. CheckFirstTimeError
 * looks it up in two process-wide static lists, one for info events and one for errors, matching
 * by code and target. On a first occurrence it appends the event, and on a recovery of a listed
 * event it removes every match. RunErrorEvent then passes the same detail on to the action list.
 */
using SelreNex;
using GarriNix;
using MiriNex;

namespace LorreRio
{
    /// <summary>
    /// ストアドエラー情報を格納するクラス
    /// </summary>
    public class MemoryPastError
    {
        /// <summary>
        /// 初発の確認で過去に発生したエラー
        /// </summary>
        public const int ERROR_OCCRRED_PAST = -1;

        /// <summary>
        /// 今回初発のエラー
        /// </summary>
        public const int ERROR_OCCRRED_FIRST = 1;

        /// <summary>
        /// エラーの回復
        /// </summary>
        public const int ERROR_RECOVERY = 2;

        // エラー情報
        private ValbetiaErrorStructDetail currentError;
        public ValbetiaErrorStructDetail CurrentError
        {
            get { return currentError; }
        }
        
        /// <summary>
        /// メモリ過去エラー確認処理のコンストラクタ
        /// </summary>
        /// <param name="valbetiaErrorStructDetail">エラー情報詳細</param>
        public MemoryPastError(ValbetiaErrorStructDetail valbetiaErrorStructDetail)
        {
            currentError = valbetiaErrorStructDetail;
        }

        /// <summary>
        /// エラー情報リストから、初発エラーかどうか確認する
        /// </summary>
        /// <returns>ERROR_OCCRRED_PAST,ERROR_OCCRRED_FIRST,ERROR_RECOVERYのケース</returns>
        public int CheckFirstTimeError()
        {
            // PAST is the default and covers two cases: a non-recovery event already in the list,
            // and a recovery event that was never listed.
            int ret = ERROR_OCCRRED_PAST;

            // Lookup only; the shared lists change only in the two branches below.
            bool existFlg = CheckPastErrorInfo();

            // メモリに無い場合
            if (existFlg == false)
            {
                // 初発エラーの場合
                if (!currentError.ErrorRecovery)
                {
                    // A new, non-recovery event is recorded, so a repeat of it later returns PAST
                    // instead of FIRST.
                    ret = ERROR_OCCRRED_FIRST;
                    AddEorIArray();
                }
            }
            // メモリにある場合
            else
            {
                if (currentError.ErrorRecovery)
                {
                    // A recovery of a listed event clears it, so a later occurrence counts as a
                    // first occurrence again.
                    ret = ERROR_RECOVERY;
                    RemoveEorIArray();
                }
            }

            return ret;
        }

        /// <summary>
        /// メモリに保持されている過去履歴情報の中に
        /// 引数で渡された履歴と同じものが有るかどうかを返す
        /// </summary>
        /// <returns></returns>
        private bool CheckPastErrorInfo()
        {
            bool EIEqual = false;
            // An event that is neither info nor error is reported as not present, so it can only
            // yield FIRST or PAST.
            if (currentError.IsInfo() == true)
            {
                foreach (var infoStatus in ValbetiaErrorStructDetails.infoStatusList)
                {
                    if (infoStatus.EICodeAndTargetEquals(currentError))
                    {
                        EIEqual = true;
                        break;
                    }
                }
            }
            else if (currentError.IsError() == true)
            {
                foreach (var errStatus in ValbetiaErrorStructDetails.errStatusList)
                {
                    if (errStatus.EICodeAndTargetEquals(currentError))
                    {
                        EIEqual = true;
                        break;
                    }
                }

            }
            else
            {
                return false;
            }
            return EIEqual;
        }

        /// <summary>
        /// EorIの状態をarrayに初発で発生したかを判定して追加する
        /// </summary>
        private void AddEorIArray()
        {
            // 0:Info, 1:Error
            if (this.currentError.EI == 0)
            {
                // Keyed on EI: 0 goes to the info list and 1 to the error list; any other EI value
                // adds nothing.
                ValbetiaErrorStructDetails.infoStatusList.Add(currentError);
            }
            else if (this.currentError.EI == 1)
            {
                ValbetiaErrorStructDetails.errStatusList.Add(currentError);
            }

        }

        /// <summary>
        /// EorIの状態をパイプエラー情報にエラー回復により状態削除を行う
        /// </summary>
        private void RemoveEorIArray()
        {

            if (this.currentError.EI == 0)
            {
                // Walks from the end, so a removal shifts only elements that have already been
                // checked and no match is skipped.
                for (int i = ValbetiaErrorStructDetails.infoStatusList.Count - 1; 0 <= i; i--)
                {
                    if (ValbetiaErrorStructDetails.infoStatusList[i].EICodeAndTargetEquals(currentError))
                    {
                        ValbetiaErrorStructDetails.infoStatusList.Remove(ValbetiaErrorStructDetails.infoStatusList[i]);
                    }
                }
            }
            else
            {
                // Any EI other than 0 is treated as an error here, including values AddEorIArray
                // ignores.
                for (int i = ValbetiaErrorStructDetails.errStatusList.Count - 1; 0 <= i; i--)
                {
                    if (ValbetiaErrorStructDetails.errStatusList[i].EICodeAndTargetEquals(currentError))
                    {
                        ValbetiaErrorStructDetails.errStatusList.Remove(ValbetiaErrorStructDetails.errStatusList[i]);
                    }
                }
            }

        }



        /// <summary>
        /// Errorを送信出来た時点で行われているアクションを実施する
        /// </summary>
        public void RunErrorEvent()
        {

            // Passes the same detail that CheckFirstTimeError evaluated.
            ErrorActionList.DoAction(this.currentError);

        }

    }

}
