/*
 * Reads the replication service's three text inputs and maintains its status file.
 * Replication_Exclude parses the exclude settings into a DataList, and Replication_List_Read
 * parses the numbered replication entries into the same kind of object. Replication_Log_check
 * replays the replication log to work out which task bits remain. The status methods keep a
 * four-line file whose lines start with System:, Error:, Running: and Waiting:, each followed by
 * comma-terminated entries, and Replication_Status_Clear must create it before Add or Delete can
 * open it. Failures go to the event log, with message text picked from EventStr arrays by the
 * event ID minus its band base.
 */
using System.ServiceProcess;
using System.Text;
using System.IO;
using System.Diagnostics;
using System;
using RsyncModule;

namespace BralaVio
{
	class ListFile
	{

		// レプリケーションの状態種別
		public enum ReplicationStatus
		{
			/// <summary>
			/// Each value picks the line prefix that Replication_Status_Add and
			/// Replication_Status_Delete edit. A value outside these four maps to Nothing:, which
			/// matches no line, so the file is rewritten without change.
			/// </summary>
			SystemError = 0,
			TaskError = 1,
			Running = 2,
			Waiting = 3,
		}

		// ====================未処理集合ファイル====================

		public bool Replication_Exclude(ref DataList ExcludeList, RsyncModule.ErrorString EventStr)
		{
			//存在確認
			if (!File.Exists(DataList.ReplicationExclude))
			{
				// 未処理ファイルがない
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
					EventStr.EventID_3000[5] + "\r\n" + DataList.ReplicationExclude,
					DataList.event_exclude_found);

				//ステータスファイルの更新
				if (!Replication_Status_Add(DataList.SystemError, ReplicationStatus.SystemError))
				{
					// A failed status update is logged but does not change the result.
					// EventID_3000[9] is the message for event_status_add_fail (3009).
					RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
					EventStr.EventID_3000[(int)DataList.event_status_add_fail - DataList.event_fsw_original_del],
					DataList.event_status_add_fail);
				}
				// When the exclude file is missing, the method returns false without touching
				// ExcludeList. The literal index 5 above equals event_exclude_found minus the band
				// base 3000.
				return false;
			}

			// Every Path: line is counted, including those past the limit, so only the first
			// PATH_MAX (20) reach PathList. The 21st and later are dropped without any error.
			int Path_Count = 0;	// 比較用文字列格納用の配列位置

			// ReplicationExcludeファイルを読込んで、ExcludeListを得る
			try
			{
				//テキストファイルを、UTF8コードで読込む
				var sr = new StreamReader(DataList.ReplicationExclude, Encoding.GetEncoding("utf-8"));

				// Lines are matched by case-sensitive prefix and blank lines are skipped. Any
				// non-blank line without a known prefix ends the parse with an error and leaves
				// the entries read so far in ExcludeList.
				while (!sr.EndOfStream)	//テキストファイルの最後まで
				{
					string header = sr.ReadLine();	//1行読込む

					//データ部格納
					if (0 < header.Length)	// 空行ではないか
					{
						//先頭を調べて、どのタグの行であるか
						if (header.StartsWith("Path:"))	//Pathの行か
						{
							Path_Count++;	//Pathに該当
							if (Path_Count <= DataList.PATH_MAX)	//項目数を超えていないか
							{
								//文字列の対応位置に保存
								header = header.Replace("Path:", "");	//Pathを除く
								// Replace removes every "Path:" in the line, not just the leading
								// one, before the rest goes to WindowsPath.Local_Path.
								ExcludeList.PathList.Add(WindowsPath.Local_Path(header));
							}
							else
							{
								continue;	//上限を超えた分はスキップ
							}

						}
						else if (header.StartsWith("Exclude_DS_Store"))	//.DS_Storeを除外か
						{
							ExcludeList.DsStore_Flag = true;	//除外マス
						}
						else if (header.StartsWith("Exclude_Resource"))	//レゾースを除外か
						{
							ExcludeList.Resource_Flag = true;	//除外マス
						}

						// 以下は、追加分
						else if (header.StartsWith("Exclude_File"))		//ファイル名で除外か
						{
							//ファイル名を抽出する
							int cp = header.IndexOf(':', 0);		//先頭文字コード「：」
							// The file name is everything after the first colon:
							// "Exclude_File:a.txt" has its colon at 12, so "a.txt" is stored. A
							// line without a colon is ignored, and an empty name after the colon
							// is still added.
							if (0 <= cp)
							{
								cp++;	//区切りを読み飛ばす
								//ファイル名を保存する
								ExcludeList.FileList.Add(header.Substring(cp));
							}
						}
						// 以下が、本来対応すべきエラー
						else
						{
							// EventID_3000[6] is the message for event_exclude_error (3006).
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_3000[(int)DataList.event_exclude_error - DataList.event_fsw_original_del]
								+ "\r\n" +  DataList.ReplicationExclude,
								DataList.event_exclude_error);

							//ステータスファイルの更新
							if (!Replication_Status_Add(DataList.SystemError, ReplicationStatus.SystemError))
							{
								RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_3000[(int)DataList.event_status_add_fail - DataList.event_fsw_original_del],
								DataList.event_status_add_fail);
							}

							return false;
						}
					}


				}//while (!sr.EndOfStream)	//テキストファイルの最後まで

				sr.Close();	//閉じる


				return true;
			}
			catch (Exception except)
			{
				// Reached when opening or reading the file throws. The exception message is
				// appended after the EventID_3000[7] text.
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
					EventStr.EventID_3000[(int)DataList.event_exclude_error_open - DataList.event_fsw_original_del]
					+ "\r\n" + except.Message,
					DataList.event_exclude_error_open);

				//ステータスファイルの更新
				if (!Replication_Status_Add(DataList.SystemError, ReplicationStatus.SystemError))
				{
					RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
					EventStr.EventID_3000[(int)DataList.event_status_add_fail - DataList.event_fsw_original_del],
					DataList.event_status_add_fail);
				}

				return false;
			}

		}


		// ====================レプリケ記録ファイル====================

		/// <summary>
		/// レプリケ記録ファイルの確認
		/// </summary>
		/// <param name="NaiveBit">実行可能なレプリケのビット値の返却</param>
		/// <param name="EventStr">記録エラー文字列集合</param>
		/// <returns>NaiveBitが0、または記録が確認できない場合はtrue</returns>
		public bool Replication_Log_check(ref uint NaiveBit, RsyncModule.ErrorString EventStr)
		{
			// Tells the catch whether the failure came while opening the log (false) or while
			// reading and parsing it (true), which selects event 1008 or 1032.
			bool Nec_flag = false;	// 記録ファイルを開けたフラグ
			try
			{
				//テキストファイルを、UTF8コードで読込む
				var sr = new StreamReader(DataList.replication_log, Encoding.GetEncoding("utf-8"));

				//初期化
				bool flag = false;		// データ部に１行でも存在すると、true
				bool End_flag = false;
				bool Retry_flag = false;
				int No = 0;
				Nec_flag = true;	// 記録ファイルを開けたので、ここでONにする

				//レプリケ記録ファイルを、各行ごとに読込む
				while (!sr.EndOfStream)	//テキストファイルの最後まで
				{
					//１行、読込む
					string header = sr.ReadLine();	//1行読込む

					//先頭を調べて、どのタグの行であるか
					if (header.StartsWith("[Start]/W:"))	//Startの行か
					{
						flag = true;	//記録データあり

						//開始の状態を再現する
						header = header.Replace("[Start]/W:", "");	//Startを除く
						// The value is hexadecimal, so "[Start]/W:1F" gives 31. Every Start, Retry
						// and End line overwrites NaiveBit, so the last such line in the file
						// decides it.
						NaiveBit = uint.Parse(header, System.Globalization.NumberStyles.HexNumber); // 先頭から順に評価する
					}
					else if (header.StartsWith("[Retry]/W:"))	//Retryの行か
					{
						flag = true;	//記録データあり

						//開始の状態を再現する
						header = header.Replace("[Retry]/W:", "");	//Retryを除く
						NaiveBit = uint.Parse(header, System.Globalization.NumberStyles.HexNumber);	// 先頭から順に評価する
					}
					else if (header.StartsWith("[End]/W:"))	//Endの行か
					{
						flag = true;	//記録データあり
						End_flag = true;

						//終了の状態を再現する
						header = header.Replace("[End]/W:", "");	//Endを除く
						// Once any End line appears, TaskNo lines no longer change the result,
						// even when they come after it.
						NaiveBit = uint.Parse(header, System.Globalization.NumberStyles.HexNumber);	// 先頭から順に評価する
					}
					else if (header.StartsWith("TaskNo:"))	//TaskNoの行か
					{
						flag = true;	//記録データあり
						Retry_flag = true;

						//途中から起動する
						header = header.Replace("TaskNo:", "");	//TaskNoを除く
						// Read as decimal, and only the last TaskNo line counts.
						No = int.Parse(header);	// 先頭から順に評価する
					}

				}// while (!sr.EndOfStream)	//テキストファイルの最後まで

				sr.Close();
				/////////////////////////////////////////////////////////////////
				//
				//	記録解析部
				//
				/////////////////////////////////////////////////////////////////

				//記録データが無い
				if(!flag){
					// NaiveBitを復元する記録が無い
					EventLog.WriteEntry(EventStr.Source_Names,
						EventStr.EventID_1000[(int)DataList.event_log_unknow_file - DataList.event_found_folder],
						EventLogEntryType.Warning, DataList.event_log_unknow_file, 0);

					// With no recognised line, NaiveBit keeps the value the caller passed in and
					// the check reports true.
					return true;
				}
				//End行が無い場合のみ、途中のタスクを反映する
				if(!End_flag) {
					//終了以外の記録データがある
					if(Retry_flag) {
						//NaiveBitの決定
						NaiveBit = NaiveBit | (uint)1 << (No - 1);	// No番の次から
					}
				}
				//そうでない場合、NaiveBitを更新しない

				//NaiveBitのチェック
				if (NaiveBit == 0) {
					// The shift binds tighter than |, so TaskNo:3 sets bit 2. A last [Start]/W:1
					// with TaskNo:3 and no End line gives 0x1 | 0x4 = 0x5, and false is returned.
					// True comes back only when no bit remains.
					return true;
				}
				else{
					return false;
				}
			}
			catch (Exception except)	//ファイルアクセスのエラーは、この処理となる
			{
				// Any exception, including a malformed number in uint.Parse or int.Parse, is
				// logged as a warning and still returns true. NaiveBit keeps whatever value it had
				// reached.
				if (!Nec_flag)
				{
					EventLog.WriteEntry(EventStr.Source_Names,
						EventStr.EventID_1000[(int)DataList.event_log_unknow - DataList.event_found_folder]
						+ "\r\n" + except.Message,
						EventLogEntryType.Warning, DataList.event_log_unknow, 0);
				}
				else
				{
					EventLog.WriteEntry(EventStr.Source_Names,
						EventStr.EventID_1000[(int)DataList.event_log_unknow_error - DataList.event_found_folder]
						+ "\r\n" + except.Message,
						EventLogEntryType.Warning, DataList.event_log_unknow_error, 0);
				}
				return true;
			}

		}

		/// <summary>
		/// 複写処理のリストファイルを読み込む
		/// </summary>
		/// <param name="List_Data">リスト4項目の配列</param>
		/// <param name="EventStr">イベント出力用文字列群</param>
		/// <returns>失敗時は、false</returns>
		public bool Replication_List_Read(ref DataList List_Data, RsyncModule.ErrorString EventStr)
		{
			// Entries are groups of No:, Mode:, I_Folder: and O_Folder: lines. No: selects the
			// slot, the following lines fill it, and O_Folder: closes the group. Lines with any
			// other prefix are ignored.
			try
			{
				//テキストファイルを、UTF8コードで読込む
				var sr = new StreamReader(DataList.set_file, Encoding.GetEncoding("utf-8"));

				//初期化
				int Mode_P = 0;
				bool ReadFlag = true;

				// Because all 32 slots are cleared first, a slot the file never mentions stays
				// all-null and the final check treats it as unused.
				for (int i = 0; i < DataList.wat_count; i++)	// 存在しない情報を処理しない様、初期化は必須
				{
					List_Data.Replication_List[i].Rsync_Mode =null;
					List_Data.Replication_List[i].My_Folder_Path =null;
					List_Data.Replication_List[i].Send_Host_Name = null;
				}

				// Without this flag, a Mode:, I_Folder: or O_Folder: line outside a group would
				// write into the slot of the previous No: line.
				bool No_OmaAssert_flag = false;	// Noの行を読込み済みの場合true

				while (!sr.EndOfStream)	//テキストファイルの最後まで
				{
					string header = sr.ReadLine();	//1行読込む

					//先頭を調べて、どのタグの行であるか
					if (header.StartsWith("No:"))	//Noの行か
					{
						No_OmaAssert_flag = true;	// assertフラグを引き上げ

						//Noタグを除く
						header = header.Replace("No:", "");

						//int型に置き換え
						try
						{
							// A non-numeric value stops reading at once. The completeness check
							// after the loop still runs on what was read, and the result is false.
							Mode_P = int.Parse(header);
						}
						catch
						{
							//読込み中の問題発生
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_1000[(int)DataList.event_config_error_no - DataList.event_found_folder],
								DataList.event_config_error_no);
							ReadFlag = false;
							break;
						}

						//設定が0-31まで対応確認
						Mode_P = Mode_P -1;	//範囲 0-31
						// The file numbers slots from 1, so No:1 goes to index 0 and No:32 to
						// index 31. No:0 (-1) and No:33 (32) are rejected. A repeated number
						// reuses its slot and overwrites the fields.
						if ( (!(Mode_P <DataList.wat_count)) || (Mode_P < 0))
						{
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_1000[(int)DataList.event_config_error_no_over - DataList.event_found_folder],
								DataList.event_config_error_no_over);
							ReadFlag = false;
							break;
						}

					}
					else if (header.StartsWith("Mode:"))	// Modeの行か
					{
						if (!No_OmaAssert_flag)	// Noの行があったか
						{
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_1000[(int)DataList.event_config_error_mode - DataList.event_found_folder],
								DataList.event_config_error_mode);
							ReadFlag = false;
							break;
						}

						//rsyncモードを取得
						header = header.Replace("Mode:", "");
						// The mode is stored before it is validated, so an unknown mode stays in
						// the slot.
						List_Data.Replication_List[Mode_P].Rsync_Mode = header;

						switch (header)
						{
							case "Replication":
								break;
							default:
								RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
									EventStr.EventID_1000[(int)DataList.event_config_error_kind - DataList.event_found_folder],
									DataList.event_config_error_kind);
								ReadFlag = false;
								// This break leaves only the switch: an unknown mode makes the
								// result false, but reading goes on.
								break;
						}

					}
					else if (header.StartsWith("I_Folder:"))	// I_Folderの行か
					{
						if (!No_OmaAssert_flag)	// Noの行があったか
						{
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_1000[(int)DataList.event_config_error_input - DataList.event_found_folder],
								DataList.event_config_error_input);
							ReadFlag = false;
							break;
						}

						//入力側のフォルダ取得
						header = header.Replace("I_Folder:", "");
						List_Data.Replication_List[Mode_P].My_Folder_Path = header;
					}

					else if (header.StartsWith("O_Folder:"))	// O_Folderの行か
					{
						if (!No_OmaAssert_flag)	// Noの行があったか
						{
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_1000[(int)DataList.event_config_error_output - DataList.event_found_folder],
								DataList.event_config_error_output);
							ReadFlag = false;
							break;
						}
						//出力側のフォルダ取得
						header = header.Replace("O_Folder:", "");
						List_Data.Replication_List[Mode_P].Send_Host_Name = header;
						// After O_Folder:, the next group must start with its own No: line.
						No_OmaAssert_flag = false;	// assertフラグ消去
					}

				}// while (!sr.EndOfStream)	//テキストファイルの最後まで

				sr.Close();

				//メインプログラムのチェック
				for (int i = 0; i < DataList.wat_count; i++)
				{
					// Partly filled slots are cleared and reported. Complete and empty slots are
					// kept, so a false result can still leave usable entries in Replication_List.
					if ((List_Data.Replication_List[i].My_Folder_Path != null) ||
						(List_Data.Replication_List[i].Send_Host_Name != null) ||
						(List_Data.Replication_List[i].Rsync_Mode != null))
					{
						//複写指定のNoで、入力・出力・モードが未指定があれば、そのNoは使えない
						if ((List_Data.Replication_List[i].My_Folder_Path == null) ||
							(List_Data.Replication_List[i].Send_Host_Name == null) ||
							(List_Data.Replication_List[i].Rsync_Mode == null))
						{
							List_Data.Replication_List[i].Rsync_Mode = null;
							List_Data.Replication_List[i].My_Folder_Path = null;
							List_Data.Replication_List[i].Send_Host_Name = null;
							RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
								EventStr.EventID_1000[(int)DataList.event_config_error
								- DataList.event_found_folder], DataList.event_config_error);
							ReadFlag = false;	//読み込みエラー有り
						}
					}
				}
				return ReadFlag;
			}
			catch	//レプリケ設定ファイル未存在エラー
			{
				// Reached mainly when the settings file cannot be opened. Because the open comes
				// before the clearing loop, Replication_List is then left as the caller had it.
				RsyncModule.EventUtil.Error(EventStr.Error_Source_Names,
					EventStr.EventID_1000[(int)DataList.event_config_error_open - DataList.event_found_folder],
					DataList.event_config_error_open);
				return false;
			}
		}




		#region レプリケーションステータスファイル更新用メソッド

		// 状態ファイルクリア
		public bool Replication_Status_Clear()
		{
			//ステータスファイル名
			string Status_File_Path_Name = DataList.ProgramFiles_Path() + DataList.StartupPath + '/' + DataList.Statu_File;

			//削除
			if (File.Exists(Status_File_Path_Name))
			{
				// A file that exists but cannot be deleted makes the method return false before
				// anything is written.
				try
				{
					File.Delete(Status_File_Path_Name);
				}
				catch
				{
					return false;
				}
			}

			//============文字データ固定で記録する================

			//レプリケーションステータスファイルのデータ
			string base_data_Status = "";

			// These four prefixes must match the ones chosen in Replication_Status_Add and
			// Replication_Status_Delete, or their updates find no line to edit.
			base_data_Status += "System:" + "\r\n";
			base_data_Status += "Error:" + "\r\n";
			base_data_Status += "Running:" + "\r\n";
			base_data_Status += "Waiting:" + "\r\n";

			// ============================

			//UTF-8のバイト配列に変換
			byte[] Writebyte = System.Text.Encoding.UTF8.GetBytes(base_data_Status);

			//UTF-8のバイト配列のサイズを確保
			int WriteByteLength = Writebyte.Length;

			try
			{
				//ステータスファイルを開く
				FileStream fsCmd = new FileStream(Status_File_Path_Name,
					FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

				//ステータスファイルの書き込み
				fsCmd.Write(Writebyte, 0, WriteByteLength);

				//ステータスファイルを閉じる
				fsCmd.Close();

				return true;
			}
			catch
			{
				return false;
			}

		}


		/*---<状態ファイルを更新する>------------------------------
		 * 
		 * 状態ファイルにプロセスの状態を追加書きする
		 * 
		 *-------------------------------------------*/
		public bool Replication_Status_Add(string Add_Status, ReplicationStatus status)
		{
			//ステータスファイル名
			string Status_File_Path_Name = DataList.ProgramFiles_Path() + DataList.StartupPath + '/' + DataList.Statu_File;

			//組み込むメッセージの内容
			string Comped_Data = "";
			string Error_Code;

			// 状態種別の選択
			switch (status)
			{
				case ReplicationStatus.SystemError:
					Error_Code = "System:";
					break;

				case ReplicationStatus.TaskError:
					Error_Code = "Error:";
					break;

				case ReplicationStatus.Running:
					Error_Code = "Running:";
					break;

				case ReplicationStatus.Waiting:
					Error_Code = "Waiting:";
					break;

				default:
					Error_Code = "Nothing:";
					break;

			}


			// FileMode.Open fails when the file is missing, so Add returns false until
			// Replication_Status_Clear has created it.
			try
			{
				//ステータスファイルを開く
				FileStream fsCmd = new FileStream(Status_File_Path_Name,
					FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

				//ステータスファイルのバイトデータ格納用
				int ByteLength = (int)fsCmd.Length;
				byte[] ByteData = new byte[ByteLength];

				//ステータスファイルの読み込み
				fsCmd.Read(ByteData, 0, ByteLength);	//ファイルクローズする
				// With the whole file in memory, it is rebuilt line by line. Add("Error",
				// SystemError) turns "System:" into "System:Error,", and a second identical call
				// makes "System:Error,Error,". Duplicates are not checked, and blank lines are
				// kept.
				fsCmd.Close();

				// UTF-8で読込む用
				string base_data_Status = System.Text.Encoding.UTF8.GetString(ByteData);

				//読込んだバイト配列を、文字列に変換できるストリームに変換
				StringReader FileString = new StringReader(base_data_Status);

				//データを読込み
				while (true)
				{
					//１行確認して、
					string one_read = FileString.ReadLine();
					if (one_read == null)
					{
						break;	// whileから脱出
					}

					//状態種別が先頭
					if (one_read.StartsWith(Error_Code))
					{
						//増やすステータスを後尾に組み込む
						Comped_Data += one_read + Add_Status + "," + "\r\n";
					}
					else
					{
						//行をそのまま残す
						Comped_Data += one_read + "\r\n";
					}
				}

				//読込みストリームを閉じる
				FileString.Close();

				// 状態ファイルを更新用に、再度開く
				fsCmd = new FileStream(Status_File_Path_Name,
					FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

				//UTF-8のバイト配列に変換
				byte[] Writebyte = System.Text.Encoding.UTF8.GetBytes(Comped_Data);

				//UTF-8のバイト配列のサイズを確保
				int WriteByteLength = Writebyte.Length;

				//UTF-8のバイト配列の書込み
				fsCmd.Write(Writebyte, 0, WriteByteLength);

				//更新終了
				fsCmd.Close();

				// The rebuilt text replaces the whole file through FileMode.Create, so any line
				// the loop did not copy would be lost.
				return true;
			}
			catch
			{
				return false;
			}


		}


		/*---<状態ファイルを1件削除する>------------------------------
		 * 
		 * Add_Statusで引き渡された文字列を追加された場合は消す。
		 * 
		 *-------------------------------------------*/
		public bool Replication_Status_Delete(string Add_Status, ReplicationStatus status)
		{
			//ステータスファイル名
			string Status_File_Path_Name = DataList.ProgramFiles_Path() + DataList.StartupPath + '/' + DataList.Statu_File;

			//組み込むメッセージの内容
			string Comped_Data = "";
			string Error_Code;

			// 状態種別の選択
			switch (status)
			{
				case ReplicationStatus.SystemError:
					Error_Code = "System:";
					break;

				case ReplicationStatus.TaskError:
					Error_Code = "Error:";
					break;

				case ReplicationStatus.Running:
					Error_Code = "Running:";
					break;

				case ReplicationStatus.Waiting:
					Error_Code = "Waiting:";
					break;

				default:
					Error_Code = "Nothing:";
					break;

			}

			try
			{
				//ステータスファイルを開く
				FileStream fsCmd = new FileStream(Status_File_Path_Name,
					FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

				//ステータスファイルのバイトデータ格納用
				int ByteLength = (int)fsCmd.Length;
				byte[] ByteData = new byte[ByteLength];

				//ステータスファイルの読み込み
				fsCmd.Read(ByteData, 0, ByteLength);	//ファイルクローズする
				fsCmd.Close();

				// UTF-8で読込む用
				string base_data_Status = System.Text.Encoding.UTF8.GetString(ByteData);

				//読込んだバイト配列を、文字列に変換できるストリームに変換
				StringReader FileString = new StringReader(base_data_Status);

				//データを読込み
				while (true)
				{
					//１行確認して、
					string one_read = FileString.ReadLine();
					if (one_read == null)
					{
						break;	// whileから脱出
					}

					// Unlike Add, Delete drops blank lines, so each call also compacts the file.
					if (0 < one_read.Length)	//空の行は残さない
					{
						//状態種別が先頭
						if (one_read.StartsWith(Error_Code))
						{
							//指定のステータスを取り除く
							string Del_Head = Add_Status + ',';
							// Replace removes every occurrence of Add_Status followed by a comma,
							// so "System:Error,Error," becomes "System:". A name that was never
							// added leaves the line unchanged.
							Comped_Data += one_read.Replace(Del_Head, "") + "\r\n";
						}
						else
						{
							//行をそのまま残す
							Comped_Data += one_read + "\r\n";
						}
					}
				}

				//読込みストリームを閉じる
				FileString.Close();

				// 状態ファイルを更新用に、再度開く
				fsCmd = new FileStream(Status_File_Path_Name,
					FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

				//UTF-8のバイト配列に変換
				byte[] Writebyte = System.Text.Encoding.UTF8.GetBytes(Comped_Data);

				//UTF-8のバイト配列のサイズを確保
				int WriteByteLength = Writebyte.Length;

				//UTF-8のバイト配列の書込み
				fsCmd.Write(Writebyte, 0, WriteByteLength);

				//更新終了
				fsCmd.Close();

				return true;
			}
			catch (Exception except)
			{
				// Only Delete reports its exception to the event log. Add and Clear return false
				// without logging.
				RsyncModule.EventUtil.ExceptionError("BackupReplication", except, DataList.info_error_message);
				return false;
			}


		}
		#endregion

	}
}
