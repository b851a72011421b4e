namespace RAIDBuilder.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RAIDBuilder.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   管理者権限がありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Error_NeedAdminPrivilege {
            get {
                return ResourceManager.GetString("IDM_Error_NeedAdminPrivilege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID構成を選択してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Error_RAID_Select {
            get {
                return ResourceManager.GetString("IDM_Error_RAID_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_ListView_error {
            get {
                return ResourceManager.GetString("IDM_ListView_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   正常 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_ListView_normal {
            get {
                return ResourceManager.GetString("IDM_ListView_normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全てのパワーダウンが完了し HDD の電源がOFFになっています\nまずは HDD LED が消えたことを確認してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_PowerDown_Already {
            get {
                return ResourceManager.GetString("IDM_PowerDown_Already", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択した構成は作成されていません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_PowerON_No_Select {
            get {
                return ResourceManager.GetString("IDM_PowerON_No_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理中です。しばらくお待ちください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Progres_Message {
            get {
                return ResourceManager.GetString("IDM_Progres_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID1 新規構成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_RAID1_Text {
            get {
                return ResourceManager.GetString("IDM_RAID1_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択ディスクに問題があるため処理を続行できません。ディスクを正しく認識させ、正常な状態で構成してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_RAID1_Text_Err {
            get {
                return ResourceManager.GetString("IDM_RAID1_Text_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID5 新規構成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Raid5_Text {
            get {
                return ResourceManager.GetString("IDM_Raid5_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択ディスクに問題があるため処理を続行できません。ディスクを正しく認識させ、正常な状態で構成してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_RAID5_Text_Err {
            get {
                return ResourceManager.GetString("IDM_RAID5_Text_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定のスクリプトがありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Script_Error_1 {
            get {
                return ResourceManager.GetString("IDM_Script_Error_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パワーダウンに失敗しました\nもう一度パワーダウン実行しても失敗する場合は本体の電源をOFFにして下さい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Script_Fail_Down {
            get {
                return ResourceManager.GetString("IDM_Script_Fail_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パワーオンに失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Script_Fial_On {
            get {
                return ResourceManager.GetString("IDM_Script_Fial_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定のスクリプトは成功 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Script_Success_1 {
            get {
                return ResourceManager.GetString("IDM_Script_Success_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   %s を安全な状態でパワーダウンしました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Script_Success_Down {
            get {
                return ResourceManager.GetString("IDM_Script_Success_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パワーオンに成功 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_Script_Success_On {
            get {
                return ResourceManager.GetString("IDM_Script_Success_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SPAN 新規構成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_SPAN_Text {
            get {
                return ResourceManager.GetString("IDM_SPAN_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択ディスクに問題があるため処理を続行できません。ディスクを正しく認識させ、正常な状態で構成してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_SPAN_Text_Err {
            get {
                return ResourceManager.GetString("IDM_SPAN_Text_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   STRIPE 新規構成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_STRIPE_Text {
            get {
                return ResourceManager.GetString("IDM_STRIPE_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択ディスクに問題があるため処理を続行できません。ディスクを正しく認識させ、正常な状態で構成してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDM_STRIPE_Text_Err {
            get {
                return ResourceManager.GetString("IDM_STRIPE_Text_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Button_Cancel {
            get {
                return ResourceManager.GetString("IDS_Button_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Button_OK {
            get {
                return ResourceManager.GetString("IDS_Button_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再スキャン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Button_Rescan {
            get {
                return ResourceManager.GetString("IDS_Button_Rescan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   クイック に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_CheckBox_Quick {
            get {
                return ResourceManager.GetString("IDS_CheckBox_Quick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power Down に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ComboMenu_HDDPowerDown {
            get {
                return ResourceManager.GetString("IDS_ComboMenu_HDDPowerDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power On に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ComboMenu_HDDPowerOn {
            get {
                return ResourceManager.GetString("IDS_ComboMenu_HDDPowerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Create に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ComboMenu_RAIDCreate {
            get {
                return ResourceManager.GetString("IDS_ComboMenu_RAIDCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ComboMenu_RAIDDelete {
            get {
                return ResourceManager.GetString("IDS_ComboMenu_RAIDDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rebuild に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ComboMenu_RAIDRebulid {
            get {
                return ResourceManager.GetString("IDS_ComboMenu_RAIDRebulid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択できるディスク枚数が有りません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_DiskSet_NotEnough {
            get {
                return ResourceManager.GetString("IDS_DiskSet_NotEnough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スクリプト作成文作成時にエラーが発生しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ERR_CREATE_SCRIPT {
            get {
                return ResourceManager.GetString("IDS_ERR_CREATE_SCRIPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択ディスク数が足りません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ERR_HDD_COUNT {
            get {
                return ResourceManager.GetString("IDS_ERR_HDD_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   容量 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_GroupBox_Capacity {
            get {
                return ResourceManager.GetString("IDS_GroupBox_Capacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_GroupBox_RAID {
            get {
                return ResourceManager.GetString("IDS_GroupBox_RAID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ディスク に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Label_DiskCapacity {
            get {
                return ResourceManager.GetString("IDS_Label_DiskCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ドライブレター に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Label_DriveLetter {
            get {
                return ResourceManager.GetString("IDS_Label_DriveLetter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   合計最大容量 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Label_MaxCapacity {
            get {
                return ResourceManager.GetString("IDS_Label_MaxCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   容量 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ListView_Capacity {
            get {
                return ResourceManager.GetString("IDS_ListView_Capacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ディスク に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ListView_Disk {
            get {
                return ResourceManager.GetString("IDS_ListView_Disk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   番号 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ListView_DiskNum {
            get {
                return ResourceManager.GetString("IDS_ListView_DiskNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モデル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ListView_Model {
            get {
                return ResourceManager.GetString("IDS_ListView_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ステータス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_ListView_Status {
            get {
                return ResourceManager.GetString("IDS_ListView_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   動作可能なディスク枚数が足りません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Power_DiskSet_NotEnough {
            get {
                return ResourceManager.GetString("IDS_Power_DiskSet_NotEnough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理中です。しばらくお待ち下さい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Progres_Message {
            get {
                return ResourceManager.GetString("IDS_Progres_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID1(ミラー) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Radio_RAID1 {
            get {
                return ResourceManager.GetString("IDS_Radio_RAID1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID5 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Radio_RAID5 {
            get {
                return ResourceManager.GetString("IDS_Radio_RAID5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シングル構成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Radio_Single {
            get {
                return ResourceManager.GetString("IDS_Radio_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SPAN(結合) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Radio_SPAN {
            get {
                return ResourceManager.GetString("IDS_Radio_SPAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   STRIPE(ストライプ) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_Radio_STRIPE {
            get {
                return ResourceManager.GetString("IDS_Radio_STRIPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枚数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_RAID_HDD_COUNT {
            get {
                return ResourceManager.GetString("IDS_RAID_HDD_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最大枚数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_RAID_HDD_MAXCOUNT {
            get {
                return ResourceManager.GetString("IDS_RAID_HDD_MAXCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   HDD電源OFF に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_RAID_HDD_OFF {
            get {
                return ResourceManager.GetString("IDS_RAID_HDD_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   システムドライブ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_RAID_SYSTEM_DRIVE {
            get {
                return ResourceManager.GetString("IDS_RAID_SYSTEM_DRIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID1 を構成するディスクが足りません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IDS_RAID1_DiskSet_NotEnough {
            get {
                return ResourceManager.GetString("IDS_RAID1_DiskSet_NotEnough", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon RAID {
            get {
                object obj = ResourceManager.GetObject("RAID", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_2disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_2disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_3disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_3disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_4disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_4disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_5disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_5disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_6disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_6disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_7disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_7disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_0_8disk {
            get {
                object obj = ResourceManager.GetObject("raid_0_8disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_1 {
            get {
                object obj = ResourceManager.GetObject("raid_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_5_3 {
            get {
                object obj = ResourceManager.GetObject("raid_5_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_5_4 {
            get {
                object obj = ResourceManager.GetObject("raid_5_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_5_5 {
            get {
                object obj = ResourceManager.GetObject("raid_5_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_5_6 {
            get {
                object obj = ResourceManager.GetObject("raid_5_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_5_7 {
            get {
                object obj = ResourceManager.GetObject("raid_5_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_5_8 {
            get {
                object obj = ResourceManager.GetObject("raid_5_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap raid_normal {
            get {
                object obj = ResourceManager.GetObject("raid_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_2disk {
            get {
                object obj = ResourceManager.GetObject("span_2disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_3disk {
            get {
                object obj = ResourceManager.GetObject("span_3disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_4disk {
            get {
                object obj = ResourceManager.GetObject("span_4disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_5disk {
            get {
                object obj = ResourceManager.GetObject("span_5disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_6disk {
            get {
                object obj = ResourceManager.GetObject("span_6disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_7disk {
            get {
                object obj = ResourceManager.GetObject("span_7disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap span_8disk {
            get {
                object obj = ResourceManager.GetObject("span_8disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
