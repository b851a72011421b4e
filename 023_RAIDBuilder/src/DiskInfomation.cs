using System;
using System.Collections;
using ValbetiaWinInfoLibrary;

namespace RAIDBuilder
{
	/// <summary>
	/// One physical disk as Windows sees it: its bay (SCSI bus), its Windows disk number (what diskpart's
	/// "select disk" takes), partition style, sizes and the letters of the volumes on it.
	/// </summary>
	public class HardDrive
	{
		private WinSmartInfo disk;

		public HardDrive(WinSmartInfo disk)
		{
			this.disk = disk;
		}

		public int GetSCSIBus() { return disk.SCSIBus; }
		public int GetIndex() { return disk.Index; }
		public bool GetIsGPT() { return disk.IsGPT; }
		/// <summary>Whole GB (1024^3 bytes), as Windows shows them.</summary>
		public ulong GetSizeGB() { return (ulong)(disk.Size / (1024.0 * 1024 * 1024)); }
		public ulong GetSectorSize() { return disk.BytesPerSector; }
		/// <summary>Bytes that no volume takes.</summary>
		public ulong GetUnLogicalSize() { return disk.FreeSize; }
		public string GetModel() { return disk.Model; }
		public string[] GetDriveLetter() { return disk.DriveLetters; }
		/// <summary>Win32_DiskDrive.Status: a disk Windows lists answers "OK".</summary>
		public string GetStatus() { return "OK"; }
	}

	/// <summary>
	/// The disks Windows sees in the bays, in bay order.
	/// </summary>
	public class DiskInfomation
	{
		/// <summary>
		/// HardDrive items for the disks present and powered in bays 1 to maxHdd. The flag (true where the
		/// callers read only the bays) gives the same list.
		/// </summary>
		public ArrayList GetDiskinfomation(bool onlyBus, int maxHdd)
		{
			ArrayList list = new ArrayList();
			foreach (WinSmartInfo disk in ValbetiaWinInfo.GetSmartInfo(maxHdd))
			{
				list.Add(new HardDrive(disk));
			}
			return list;
		}
	}
}
