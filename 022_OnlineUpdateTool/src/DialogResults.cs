namespace OnlineUpdateTool
{
    /// <summary>
    /// DownloadProgressFormの結果
    /// </summary>
    public enum DOWNLOADPROGRESS_RESULT
    {
        NONE,
        CANCEL,
        FAILED,
        SUCCESS,
        TIMEOUT,
    }

    /// <summary>
    /// OnlineUpdateForm_NoRebootの結果
    /// </summary>
    public enum INFORMDIALOG_NOREBOOT_RESULT
    {
        NONE,
        EXECUTE,
        CANCEL,
    }

    /// <summary>
    /// OnlineUpdateFormの結果
    /// </summary>
    public enum INFORMDIALOG_RESULT
    {
        NONE,
        EXECUTE,
        CANCEL,
    }

    /// <summary>
    /// DownloadFirmwareFormの結果
    /// </summary>
    public enum DOWNLOADFIRMWARE_RESULT
    {
        NONE,
        CANCEL,
        FAILED,
        SUCCESS,
    }
}
