namespace QuaviMex
{
	#region 列挙

	/// <summary>
	/// ブザーの種類
	/// </summary>
	public enum BT_BUZZER_SOUND
	{
		/// <summary>
		/// These members have no explicit values, so their order sets the numbers passed to the
		/// component. Reordering or inserting members changes which sound plays.
		/// </summary>
		STOP ,			/// ビープ音　停止
		BOOT ,			/// ビープ音　ブート　10回
		BUTTON ,			/// ビープ音　ボタン
		ON ,				/// ビープ音　連続鳴動
		ON3OFF3 ,		/// ビープ音　3s ON 3s OFF 10
		ON5OFF3 ,		/// ビープ音　5s ON 3s OFF 10
		MUSIC,			/// おもちゃのチャチャチャ
		FINEPIX 			/// 鉄腕アトム
	}

	/// <summary>
	/// ボタンの状態を表す
	/// </summary>
	public enum BT_BUTTON_STATUS
	{
		BN_UNKNOWN,			// 不明
		BN_NOT_PRESSED,		// 押されていない
		BN_PRESSED			// 押された
	}
	
	/// <summary>
	/// CMOS の AC回Power設定
	/// </summary>
	public enum BT_CMOS_ACPOWER
	{
		/// <summary>
		/// Zero is UNKNOWN, so a default or undecoded CMOS struct reads as unknown rather than as a
		/// real setting.
		/// </summary>
		CA_POWER_UNKNOWN = 0,	/// 不明
		CA_POWER_OFF = 1,		/// 電源OFFを維持
		CA_POWER_ON = 2,		/// 電源ONを維持
		CA_LAST_STATE = 3,		/// 前回状態の維持
	}
	
	/// <summary>
	/// GbE LANブート設定
	/// </summary>
	public enum BT_CMOS_GBE_LAN_BOOT
	{
		CG_UNKNOWN = 0,		/// 不明
		CG_ENABLE  = 1,		/// 有効
		CG_DISABLE = 2,		/// 無効
	}


	#endregion



	#region 構造体
	/// <summary>
	/// In this struct, zero for the two enums shown means unknown. This is also what
	/// GetCMOSInformation returns when decoding yields nothing.
	/// </summary>
	public struct BT_CMOS_INFORMATION
	{
		public BT_CMOS_ACPOWER acpower;
		public BT_CMOS_WOL wol;
		public BT_CMOS_GBE_LAN_BOOT Gbe_lan_boot;
	}

	#endregion
}
