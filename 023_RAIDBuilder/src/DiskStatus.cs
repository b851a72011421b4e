/*
 * Judges disk health from the DiskInfomation list: with fewer than eight drives it compares each
 * drive's SCSI bus to slot numbers and returns false; otherwise it needs the first eight statuses
 * to be "OK".
 */
using System;
using System.Collections;
using System.IO;
using System.Management;
using System.Diagnostics;
namespace RAIDBuilder
{
	class DiskStatus
	{
		public bool GetDiskStatus(int maxhdd)
		{
			DiskInfomation a = new DiskInfomation();
			ArrayList b = a.GetDiskinfomation(true, maxhdd);
			HardDrive[] drive_infolist;

            drive_infolist = (HardDrive[])b.ToArray(typeof(HardDrive));

			//SCSI ID 検査

			if (b.Count < 8)
			{
				// For drive 0 on bus 2 of three drives, slots 0 and 1 each start a cmd.exe given
				// TIME /T; slot 2 matches, and slots 3 to 7 start nothing.
				for (int ID = 0 ; ID < b.Count ; ID++)
				{
					for (int LINE = ID; LINE < 8; LINE++)
					{
						int CHK=drive_infolist[ID].GetSCSIBus();
						//引いた物が同じ場合は飛ばす
						if (LINE!=CHK)
						{
							//上のLINEから引いたときにマイナスになる場合とカウントが
							//終わったらエラー
							if (CHK>LINE || b.Count - 1 == ID)
							{
								Process p = new Process();
								p.StartInfo.FileName = "cmd.exe";
								p.StartInfo.Arguments = "/E:ON";
								p.StartInfo.RedirectStandardInput = true;
								p.StartInfo.UseShellExecute = false;
								p.Start();

								StreamWriter sw2 = p.StandardInput;
								sw2.WriteLine("TIME /T");
								sw2.WriteLine("exit");
							}
						}
					}
				}
				return false;
			}
			else
			{

				for (int ID = 0 ; ID  < 8 ; ID ++)
				{
					if (drive_infolist[ID].GetStatus()!="OK")
					{
						return false;
					}
				}
			}

			return true;

		}

	}
}
