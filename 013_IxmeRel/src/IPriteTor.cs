/*
 * Declares the COM-visible operations for querying and controlling NAS hardware: platform and
 * model, drives, fans, temperatures, power supply, LEDs, LCD, buzzer, RAID volumes and SMART data.
 * Every method but getPlatform returns bool and hands data back through out or ref parameters.
 * Several queries return their details as one string instead of the information structs, and the
 * physical and logical drive queries are described as XML. Initialization appears as
 * initializeSerialPort and setInitialize, but the interface itself sets no call order.
 */
using System;
using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// The fixed Guid keeps this interface's COM identity stable, so changing it breaks existing
	/// COM clients.
	/// </summary>
	[Guid( "FD73503F-FB8E-4b44-8D4C-AA676D7E9774" )]
	[ComVisibleAttribute( true )]
	public interface IPriteTor {

		// 機種判定情報
		// プラットフォームを示す列挙子を返します
		void getPlatform( out BT_NAS_PLATFORM _platform );
		bool getProductID( out string _id );
		bool getModelName( out string _name );

		// HDD
		bool getMaxHdd( out int _num );

		// FAN
		bool getNumberOfFan( out int _num );

		// 温度
		bool getMaxDriveTemperature( out int _temp );
		bool getMaxCpuTemperature( out int _temp );

		/// <summary>
		/// Temperature details come back as one string, not as BT_TEMP_INFORMATION structs.
		/// </summary>
		bool getTemperatureInformation( out string _strTi );

		// 最小回転数(設定できる最低値)
		bool getMinFanSpeed( out uint _speed );

		// FAN回転数の取得
		bool getFanInformation( out string _strFi );
		bool getFanSpeed( out string _strFs );
		// FANの設定
		bool setFanSpeed( BT_FAN_SPEED _fan_speed );

		// FAN停止状態か
		bool isFanSetStop( out bool _stop );

		// 電源の状態
		bool getPsuStatus( out BT_PSU_STATUS _state );

		// HDD情報
		// HDDの状態判定フラグを返します、ここ良く使うと思います
		bool getHddInformation( out string _strHi );

		// 物理ドライブ
		//その時点で存在する(アクセス可能な)物理ドライブ全ての情報を取得して、取得した情報をXML文字列としてを呼出元に返します。
		bool getPDInformation( out string _strPdi );

		// 論理ドライブ
		//その時点で存在する(アクセス可能な)論理ドライブ全ての情報を取得して、取得した情報をXML文字列としてを呼出元に返します。
		bool getLDInformation( out string _strLdi );

		// パワースイッチの状態
		bool getPowerButtonStatus( out BT_BUTTON_STATUS pwr_btn_status );

		// システムの電源状態再現
		bool getCMOSInformation( out string _strCi );
		bool setCMOSACPower( BT_CMOS_ACPOWER _power );

		// デバッグ
		bool setDebugMode( bool onoff );
		/// <summary>
		/// Takes only a raw argument string; execMiconaplEx also returns the exit code and standard
		/// output.
		/// </summary>
		bool execMiconapl( string _arg );

		// 初期化
		bool initializeSerialPort();
		// BBC成功
		bool bootEnd();

		// LED操作
		// この方法では前に設定した設定をすべて上書きして設定します
		bool setLedMiconControl( BT_LED_ITEM _item );
		// 個別に設定する場合
		bool setLedOnOff( BT_LED_ITEM _item );
		/// <summary>
		/// BT_LED_ITEM is a flags enum, so several LEDs can share one argument: POWER | INFO is
		/// 0x05.
		/// </summary>
		bool setLedBlinkOnOff( BT_LED_ITEM _item );
		/// <summary>
		/// Brightness is a plain int; the interface sets no range.
		/// </summary>
		bool setLedLuminance( int _luminance );
		// HDDのエラー、パワーLED
		bool setHddLedOnOff( BT_HDD_LED_ITEM _power, BT_HDD_LED_ITEM _error );

		// LCD設定
		bool setLcdBuffer( BT_LCD_ITEM _item, string _content );
		// 指定のものを今すぐ表示
		bool setLcdDisplayItem( BT_LCD_ITEM _item );
		// バッファを書く、つまりOneTouchCopy
		bool setLcdDisplayBuffer( BT_LCD_ITEM _item );
		bool setLcdLuminance( int _luminance );
		/// <summary>
		/// AUTO cycles items by itself; BUTTON advances on a press.
		/// </summary>
		bool setLcdChangeMode( BT_LCD_CHANGE_MODE _mode );

		// HDD電源操作
		bool setHddPower( BT_HDD_LOCATION _loc, bool _on );

		// ブザー出す
		bool buzzerOn( BT_BUZZER_SOUND _sound );

		// 私はここにいます（ボタン押下時に鳴らす音）
		bool imHereStart();
		/// <summary>
		/// Ends the sound started by imHereStart.
		/// </summary>
		bool imHereStop();

		// 汎用システム戻り値API
		bool execMiconaplEx( string _arg, out int _exitcode, out string _standardoutput );

		// PDをOnlineからUnconfiguredGoodにする。引数で指定したものを変更する
		bool changePdUnconfiguredGood( BT_HDD_LOCATION _loc );

		// ディスク再スキャン
		bool rescanDisk();

		// DiskPartから取得できる各情報
		bool getVolumeStatus( out string _standardoutput );
		bool getListDisk( out string _standardoutput );
		/// <summary>
		/// The disk number is a uint, so a negative number cannot be passed.
		/// </summary>
		bool getDetailDisk( uint _diskNo, out string _standardoutput );

		// OTC用
		bool getRaidVolumeSize( out int size );

		// Raidモードを取る
		bool getRaidMode( ref BT_RAID_MODE Rinfo );

		// DMD用
		bool createRaid( uint raidType, uint sizeType, uint sectorsizeType );
		bool formatRaidVolume();
		/// <summary>
		/// Takes no volume argument, like formatRaidVolume.
		/// </summary>
		bool cleanRaidVolume();

		// 18/07/06 同梱ユーティリティ使用Raid構築
			bool createRaidUseRaidBuilder();
		#region smart 情報取得
		// smart関連
		bool getSmartInfomation( int hddNo, out string _strSmti );
		#endregion

		// BT上の内部的な初期化
		bool setInitialize();
	}
}
