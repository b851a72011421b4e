/*
 * Holds one snapshot of NAS status for the dashboard: system, power supply, temperature, fan,
 * network, disk, volume, backup, CMOS and online update data. Each section carries its own
 * IsUpdated flag. SetUpdatedIfChanged compares this snapshot with another and only ever raises
 * flags, and IsUpdated on the snapshot is true when any section or collection item is flagged.
 * SetAllUpdated and SetAllUnUpdated force every flag at once. Clone and the per-section Clone
 * methods make deep copies by serializing with DataContractSerializer and reading the result back.
 */
using System;
using System.Collections.Generic;

namespace LorreRio
{
    /// <summary>
    /// 送信用のNAS情報を格納するクラス
    /// Dashbordに送る構造となっているので、情報変更の際にはDashbord側も確認してください
    /// </summary>
    [Serializable]
    public class NasInfo
    {
        /// <summary>
        /// SystemInfoを格納
        /// </summary>
        public SystemInfo SystemInfo { get; set; }

        /// <summary>
        /// PsuInfoを格納
        /// </summary>
        public PsuInfo PsuInfo { get; set; }

        /// <summary>
        /// TemperatureInfoを格納
        /// </summary>
        public TemperatureInfo TemperatureInfo { get; set; }

        /// <summary>
        /// FanInfoを格納
        /// </summary>
        public FanInfoCollection FanInfoCollection { get; set; }

        /// <summary>
        /// NetworkInfoを格納
        /// </summary>
        public NetworkInfoCollection NetworkInfoCollection { get; set; }

        /// <summary>
        /// DiskInfoを格納
        /// </summary>
        public DiskInfoCollection DiskInfoCollection { get; set; }

        /// <summary>
        /// VolumeInfoを格納
        /// </summary>
        public VolumeInfoCollection VolumeInfoCollection { get; set; }

        /// <summary>
        /// WindowsBackupInfoを格納
        /// </summary>
        public WindowsBackupInfo WindowsBackupInfo { get; set; }

        /// <summary>
        /// CMOSDatainfoを格納
        /// </summary>
        public CMOSInfo CMOSInfo { get; set; }

        /// <summary>
        /// OnlineUpdate用情報
        /// </summary>
        public OnlineUpdateInfo OnlineUpdateInfo { get; set; }


        /// <summary>
        /// Every section and collection is created here, so the comparison and flag methods can
        /// dereference them without null checks. Collections start empty and every flag starts
        /// false.
        /// </summary>
        public NasInfo()
        {
            SystemInfo = new SystemInfo();
            PsuInfo = new PsuInfo();
            TemperatureInfo = new TemperatureInfo();
            FanInfoCollection = new FanInfoCollection();
            NetworkInfoCollection = new NetworkInfoCollection();
            DiskInfoCollection = new DiskInfoCollection();
            VolumeInfoCollection = new VolumeInfoCollection();
            WindowsBackupInfo = new WindowsBackupInfo();
            CMOSInfo = new CMOSInfo();
            OnlineUpdateInfo = new OnlineUpdateInfo();
        }

        /// <summary>
        /// 本クラスが、送信OK状態かどうかを判定
        /// 送信OK状態＝1つでも情報として意味のある更新が行われているかどうか
        /// </summary>
        public bool IsUpdated
        {
            get
            {
                // Returns at the first flagged section; the order of the checks does not change
                // the result, only how much is inspected.
                if (SystemInfo.IsUpdated) return true;
                if (PsuInfo.IsUpdated) return true;
                if (TemperatureInfo.IsUpdated) return true;

                // An empty collection adds nothing, so a snapshot whose only change is losing all
                // fans reports nothing for fans.
                foreach (FanInfo item in FanInfoCollection.Items)
                {
                    if (item.IsUpdated == true) { return true; }
                }

                foreach (NetworkInfo item in NetworkInfoCollection.Items)
                {
                    if (item.IsUpdated == true) { return true; }
                }

                if (WindowsBackupInfo.IsUpdated) return true;

                foreach (VolumeInfo item in VolumeInfoCollection.Items)
                {
                    if (item.IsUpdated == true) { return true; }
                }

                if (CMOSInfo.IsUpdated) return true;
                if (OnlineUpdateInfo.IsUpdated) return true;

                foreach (DiskInfo item in DiskInfoCollection.Items)
                {
                    if (item.IsUpdated == true) { return true; }
                }

                return false;
            }
        }

        /// <summary>
        /// 引数で指定したNasInfoクラスと比較して、相違する場合は、IsUpdatedにtrueを設定する
        /// ただし、相違時にIsUpdatedをfalseに設定はしない
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        public void SetUpdatedIfChanged(NasInfo other)
        {
            // Only raises flags: if SystemInfo was already true and both snapshots now match, it
            // stays true. Example: ComputerName differs and nothing else does, so
            // SystemInfo.IsUpdated becomes true, the snapshot's IsUpdated returns true, and every
            // other section keeps its previous flag. other and each of its sections must be
            // non-null or a NullReferenceException is thrown.
            if (!SystemInfo.InfoEquals(other.SystemInfo))
            {
                SystemInfo.IsUpdated = true;
            }

            if (!PsuInfo.InfoEquals(other.PsuInfo))
            {
                PsuInfo.IsUpdated = true;
            }

            if (!TemperatureInfo.InfoEquals(other.TemperatureInfo))
            {
                TemperatureInfo.IsUpdated = true;
            }

            // Collections compare item by item or by count, as each collection's
            // SetUpdatedIfChanged defines.
            FanInfoCollection.SetUpdatedIfChanged(other.FanInfoCollection);
            NetworkInfoCollection.SetUpdatedIfChanged(other.NetworkInfoCollection);
            DiskInfoCollection.SetUpdatedIfChanged(other.DiskInfoCollection);
            VolumeInfoCollection.SetUpdatedIfChanged(other.VolumeInfoCollection);

            if (!WindowsBackupInfo.InfoEquals(other.WindowsBackupInfo))
            {
                WindowsBackupInfo.IsUpdated = true;
            }

            if (!CMOSInfo.InfoEquals(other.CMOSInfo))
            {
                CMOSInfo.IsUpdated = true;
            }

            if (!OnlineUpdateInfo.InfoEquals(other.OnlineUpdateInfo))
            {
                OnlineUpdateInfo.IsUpdated = true;
            }
        }

        /// <summary>
        /// 保持する情報をすべてIsUpdated=trueにする
        /// </summary>
        public void SetAllUpdated()
        {
            // Marks the whole snapshot as changed, so the next IsUpdated check returns true
            // whenever any section exists.
            SetAllUpdatedStatus(true);
        }

        /// <summary>
        /// 保持する情報をすべてIsUpdated=falseにする
        /// </summary>
        public void SetAllUnUpdated()
        {
            // Clears every flag; after this, IsUpdated stays false until a comparison or a direct
            // assignment raises one again.
            SetAllUpdatedStatus(false);
        }

        /// <summary>
        /// 保持する情報のIsUpdatedを引数指定の値に変更する
        /// </summary>
        /// <param name="updated">変更する状態（true:更新あり／false:更新なし）</param>
        private void SetAllUpdatedStatus(bool updated)
        {
            SystemInfo.IsUpdated = updated;
            PsuInfo.IsUpdated = updated;
            TemperatureInfo.IsUpdated = updated;
            // Only items already in the collections are touched, so items added later keep
            // whatever flag they were given.
            FanInfoCollection.Items.ForEach(i => { i.IsUpdated = updated; });
            NetworkInfoCollection.Items.ForEach(i => i.IsUpdated = updated);
            DiskInfoCollection.Items.ForEach(i => i.IsUpdated = updated);
            VolumeInfoCollection.Items.ForEach(i => i.IsUpdated = updated);
            WindowsBackupInfo.IsUpdated = updated;
            CMOSInfo.IsUpdated = updated;
            OnlineUpdateInfo.IsUpdated = updated;
        }


        /// <summary>
        /// NasInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public NasInfo Clone()
        {
            // The copy carries the current IsUpdated flags too, because serialization includes
            // them.
            return (NasInfo)this.DeepCopy();
        }

    }

    /// <summary>
    /// システム情報
    /// </summary>
    [Serializable]
    public class SystemInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// 機種名
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// ホスト名
        /// </summary>
        public string ComputerName { get; set; }

        /// <summary>
        /// WorkGroup名
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// OS名
        /// </summary>
        public string OsName { get; set; }

        /// <summary>
        /// OSバージョン
        /// </summary>
        public string OsVersion { get; set; }

        /// <summary>
        /// SPインストール情報
        /// </summary>
        public string OsCSDVersion { get; set; }

        /// <summary>
        /// Product ID
        /// umasuuji：XXXXX-XXX-XXXXXXX-XXXXX
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// Os locale
        /// jp,en
        /// </summary>
        public string OsLocale { get; set; }

        /// <summary>
        /// BIOSバージョン
        /// </summary>
        public string FwVersion { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(SystemInfo other)
        {
            // String == compares by value, and two nulls count as equal. IsUpdated is left out, so
            // the flags never affect equality.
            return ProductName == other.ProductName &&
                   ComputerName == other.ComputerName &&
                   DomainName == other.DomainName &&
                   OsName == other.OsName &&
                   OsVersion == other.OsVersion &&
                   OsCSDVersion == other.OsCSDVersion &&
                   ProductId == other.ProductId &&
                   OsLocale == other.OsLocale &&
                   FwVersion == other.FwVersion;
        }

        /// <summary>
        /// SystemInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public SystemInfo Clone()
        {
            // Goes through DeepCopy, so the copy shares no references with this instance.
            return (SystemInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// PSU情報
    /// </summary>
    [Serializable]
    public class PsuInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// PSU電源状態
        /// </summary>
        public SystemStatus PsuStatus { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(PsuInfo other)
        {
            // Only the status value is compared; IsUpdated is ignored.
            return PsuStatus == other.PsuStatus;
        }

        /// <summary>
        /// PsuInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public PsuInfo Clone()
        {
            return (PsuInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// 温度情報
    /// </summary>
    [Serializable]
    public class TemperatureInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// CPU温度状態
        /// </summary>
        public SystemStatus CpuTemperatureStatus { get; set; }

        /// <summary>
        /// CPU温度
        /// </summary>
        public int CpuTemperature { get; set; }

        /// <summary>
        /// 筐体温度状態
        /// </summary>
        public TemperatureStatus SystemTemperatureStatus { get; set; }

        /// <summary>
        /// 筐体温度
        /// </summary>
        public int SystemTemperature { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(TemperatureInfo other)
        {
            // A change in either the status or the raw reading counts as a difference; for
            // example, a CPU temperature going from 45 to 46 with the status unchanged still marks
            // the section as updated.
            return CpuTemperatureStatus == other.CpuTemperatureStatus &&
                   CpuTemperature == other.CpuTemperature &&
                   SystemTemperatureStatus == other.SystemTemperatureStatus &&
                   SystemTemperature == other.SystemTemperature;
        }

        /// <summary>
        /// TemperatureInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public TemperatureInfo Clone()
        {
            return (TemperatureInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// FAN情報コレクションクラス
    /// </summary>
    [Serializable]
    public class FanInfoCollection
    {
        /// <summary>
        /// A public field, so callers can change the list directly; the dashboard data is carried
        /// through the list itself.
        /// </summary>
        public List<FanInfo> Items = new List<FanInfo>();

        /// <summary>
        /// リストの要素数
        /// </summary>
        public int Count
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// 引数のインデックスを持つFanInfoを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>FanInfo</returns>
        public FanInfo this[int index]
        {
            get
            {
                // Passes straight through to the list, so an index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                return this.Items[index];
            }
            set
            {
                this.Items[index] = value;
            }
        }

        /// <summary>
        ///下記の通りに情報を追加する
        /// IsUpdatedは、信頼できないので、送信者の責を持って、すべてtrueで上書きすること（Itemsに追加する前に行う）
        /// </summary>
        /// <param name="item">追加するFanInfo</param>
        public void Add(FanInfo item)
        {
            // Appends as given, without touching the item's IsUpdated flag.
            Items.Add(item);
        }

        /// <summary>
        /// 引数指定のクラスと比較して、相違する要素がある場合は、IsUpdatedにtrueを設定する
        /// ただし、相違時にIsUpdatedをfalseに設定はしない
        /// （送信が行われることがなかった場合に、送信する情報が消失するのを防ぐため）
        /// 要素数が異なる場合は、IsUpdatedを全部trueにする
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        public void SetUpdatedIfChanged(FanInfoCollection other)
        {
            // 要素数が異なる場合は、すべてUpdate trueとする
            if (this.Items.Count != other.Count)
            {
                // Count mismatch: every item in this collection is flagged and no items are
                // compared. Example: this has 3 fans and other has 2, so all 3 are flagged. If
                // this has 0 and other has 2, nothing is flagged, because this collection has no
                // items to mark.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    this[i].IsUpdated = true;
                }
                return;
            }

            // 要素ごとに異なる場合にのみUpdate trueとする
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Items are matched by position, not by identity; if two fans swap places, both
                // are flagged even though neither reading changed.
                if (!this[i].InfoEquals(other[i]))
                {
                    this[i].IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// FanInfoCollectionクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public FanInfoCollection Clone()
        {
            return (FanInfoCollection)this.DeepCopy();
        }
    }

    /// <summary>
    /// FAN情報
    /// </summary>
    [Serializable]
    public class FanInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// FAN状態
        /// </summary>
        public SystemStatus FanStatus { get; set; }

        /// <summary>
        /// FANスピード
        /// </summary>
        public int FanSpeed { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(FanInfo other)
        {
            // A change in speed alone, such as 1200 to 1250 with the status unchanged, counts as a
            // difference.
            return FanStatus == other.FanStatus &&
                   FanSpeed == other.FanSpeed;
        }

        /// <summary>
        /// FanInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public FanInfo Clone()
        {
            return (FanInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// NetworkInfoCollectionクラス
    /// </summary>
    [Serializable]
    public class NetworkInfoCollection
    {
        /// <summary>
        /// Same layout and comparison rules as FanInfoCollection, applied to network entries.
        /// </summary>
        public List<NetworkInfo> Items = new List<NetworkInfo>();

        /// <summary>
        /// リストの要素数
        /// </summary>
        public int Count
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// 引数のインデックスを持つNetworkInfoを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>NetworkInfo</returns>
        public NetworkInfo this[int index]
        {
            get
            {
                return this.Items[index];
            }
            set
            {
                this.Items[index] = value;
            }
        }

        /// <summary>
        /// 下記の通りに情報を追加する
        /// IsUpdatedは、信頼できないので、送信者の責を持って、すべてtrueで上書きすること（Itemsに追加する前に行う）
        /// </summary>
        /// <param name="item">追加するNetworkInfo</param>
        public void Add(NetworkInfo item)
        {
            Items.Add(item);
        }

        /// <summary>
        /// 引数指定のクラスと比較して、相違する要素がある場合は、IsUpdatedにtrueを設定する
        /// ただし、相違時にIsUpdatedをfalseに設定はしない
        /// （送信が行われることがなかった場合に、送信する情報が消失するのを防ぐため）
        /// 要素数が異なる場合は、IsUpdatedを全部trueにする
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        public void SetUpdatedIfChanged(NetworkInfoCollection other)
        {
            // 要素数が異なる場合は、すべてUpdate trueとする
            if (this.Items.Count != other.Count)
            {
                // A different count flags every entry of this collection without comparing any of
                // them.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    this[i].IsUpdated = true;
                }
                return;
            }

            // 要素ごとに異なる場合にのみUpdate trueとする
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Entries are paired by index, so a reordering of adapters flags every entry that
                // moved.
                if (!this[i].InfoEquals(other[i]))
                {
                    this[i].IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// NetworkInfoCollectionクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public NetworkInfoCollection Clone()
        {
            return (NetworkInfoCollection)this.DeepCopy();
        }
    }

    /// <summary>
    /// ネットワーク情報
    /// </summary>
    [Serializable]
    public class NetworkInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// ネットワーク状態
        /// </summary>
        public bool NetworkLinked { get; set; }

        /// <summary>
        /// 接続名
        /// </summary>
        public string ConnectionName { get; set; }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// サブネットアドレス
        /// </summary>
        public string SubnetAddress { get; set; }

        /// <summary>
        /// デフォルトゲートウエイ 
        /// </summary>
        public string DefaultGateway { get; set; }

        /// <summary>
        /// リンク速度
        /// </summary>
        public Int64 LinkSpeed { get; set; }

        /// <summary>
        /// ポート番号
        /// </summary>
        public int PortNo { get; set; }

        /// <summary>
        /// ネットワークチーミング状態
        /// </summary>
        public bool IsTeaming { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(NetworkInfo other)
        {
            // Every address field is a string compared by value; LinkSpeed is a 64-bit integer
            // compared exactly.
            return NetworkLinked == other.NetworkLinked &&
                   ConnectionName == other.ConnectionName &&
                   IpAddress == other.IpAddress &&
                   SubnetAddress == other.SubnetAddress &&
                   DefaultGateway == other.DefaultGateway &&
                   LinkSpeed == other.LinkSpeed &&
                   PortNo == other.PortNo &&
                   IsTeaming == other.IsTeaming;
        }

        /// <summary>
        /// NetworkInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public NetworkInfo Clone()
        {
            return (NetworkInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// DiskInfoCollectionクラス
    /// </summary>
    [Serializable]
    public class DiskInfoCollection
    {
        /// <summary>
        /// Same layout and comparison rules as FanInfoCollection, applied to disks.
        /// </summary>
        public List<DiskInfo> Items = new List<DiskInfo>();

        /// <summary>
        /// リストの要素数
        /// </summary>
        public int Count
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// 引数のインデックスを持つDiskInfoを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>DiskInfo</returns>
        public DiskInfo this[int index]
        {
            get
            {
                return this.Items[index];
            }
            set
            {
                this.Items[index] = value;
            }
        }

        /// <summary>
        /// 下記の通りに情報を追加する
        /// IsUpdatedは、信頼できないので、送信者の責を持って、すべてtrueで上書きすること（Itemsに追加する前に行う）
        /// </summary>
        /// <param name="item">追加するDiskInfo</param>
        public void Add(DiskInfo item)
        {
            Items.Add(item);
        }

        /// <summary>
        /// 引数指定のクラスと比較して、相違する要素がある場合は、IsUpdatedにtrueを設定する
        /// ただし、相違時にIsUpdatedをfalseに設定はしない
        /// （送信が行われることがなかった場合に、送信する情報が消失するのを防ぐため）
        /// 要素数が異なる場合は、IsUpdatedを全部trueにする
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        public void SetUpdatedIfChanged(DiskInfoCollection other)
        {
            // 要素数が異なる場合は、すべてUpdate trueとする
            if (this.Items.Count != other.Count)
            {
                // A different disk count flags every disk in this collection without comparing any
                // of them.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    this[i].IsUpdated = true;
                }
                return;
            }

            // 要素ごとに異なる場合にのみUpdate trueとする
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Disks are paired by position, so the same disk at another index is treated as
                // changed.
                if (!this[i].InfoEquals(other[i]))
                {
                    this[i].IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// DiskInfoCollectionクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public DiskInfoCollection Clone()
        {
            return (DiskInfoCollection)this.DeepCopy();
        }
    }

    /// <summary>
    /// Disk情報
    /// </summary>
    [Serializable]
    public class DiskInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Disk状態
        /// </summary>
        public SystemStatus DiskStatus { get; set; }

        /// <summary>
        /// Disk詳細状態
        /// </summary>
        public DiskStatusDetail DiskStatusDetail { get; set; }

        /// <summary>
        /// Disk認識状態(逆に言うとDisk非搭載を認識可能)
        /// </summary>
        public bool DiskConnected { get; set; }

        /// <summary>
        /// Disk電源状態
        /// </summary>
        public bool DiskPowerOn { get; set; }

        /// <summary>
        /// Disk OS boot状態
        /// </summary>
        public bool SystemDrive { get; set; }

        /// <summary>
        /// Diskディスク名
        /// </summary>
        public string DiskName { get; set; }

        /// <summary>
        /// Diskセクターサイズ(構築されているVolumeのセクターサイズが保持される)
        /// </summary>
        public UInt32 DiskSectorSize { get; set; }

        /// <summary>
        /// Diskキャパシティ(発注に使われている容量がInGBで保持される)
        /// </summary>
        public Double DiskCapacityInGB { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(DiskInfo other)
        {
            // Capacity is a double compared with ==, so only an exact match counts; a NaN capacity
            // makes this always false, so that disk is flagged on every comparison.
            return DiskStatus == other.DiskStatus &&
                   DiskStatusDetail == other.DiskStatusDetail &&
                   DiskConnected == other.DiskConnected &&
                   DiskPowerOn == other.DiskPowerOn &&
                   SystemDrive == other.SystemDrive &&
                   DiskName == other.DiskName &&
                   DiskSectorSize == other.DiskSectorSize &&
                   DiskCapacityInGB == other.DiskCapacityInGB;
        }

        /// <summary>
        /// DiskInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public DiskInfo Clone()
        {
            return (DiskInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// VolumeInfoCollectionクラス
    /// </summary>
    [Serializable]
    public class VolumeInfoCollection
    {
        /// <summary>
        /// Same layout and comparison rules as FanInfoCollection, applied to volumes.
        /// </summary>
        public List<VolumeInfo> Items = new List<VolumeInfo>();

        /// <summary>
        /// リストの要素数
        /// </summary>
        public int Count
        {
            get
            {
                return Items.Count;
            }
        }

        /// <summary>
        /// 引数のインデックスを持つVolumeInfoを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>VolumeInfo</returns>
        public VolumeInfo this[int index]
        {
            get
            {
                return this.Items[index];
            }
            set
            {
                this.Items[index] = value;
            }
        }

        /// <summary>
        /// 下記の通りに情報を追加する
        /// IsUpdatedは、信頼できないので、送信者の責を持って、すべてtrueで上書きすること（Itemsに追加する前に行う）
        /// </summary>
        /// <param name="item">追加するVolumeInfo</param>
        public void Add(VolumeInfo item)
        {
            Items.Add(item);
        }

        /// <summary>
        /// 引数指定のクラスと比較して、相違する要素がある場合は、
        /// 当該要素のIsUpdatedにtrueを設定する
        /// ただし、相違時にIsUpdatedをfalseに設定はしない
        /// （送信が行われることがなかった場合に、送信する情報が消失するのを防ぐため）
        /// 要素数が異なる場合は、IsUpdatedを全部trueにする
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        public void SetUpdatedIfChanged(VolumeInfoCollection other)
        {
            // 要素数が異なる場合は、すべてUpdate trueとする
            if (this.Items.Count != other.Count)
            {
                // A different volume count flags every volume in this collection without comparing
                // any of them.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    this[i].IsUpdated = true;
                }
                return;
            }

            // 要素ごとに異なる場合にのみUpdate trueとする
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Volumes are paired by position, not by VolumeNo.
                if (!this[i].InfoEquals(other[i]))
                {
                    this[i].IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// VolumeInfoCollectionクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public VolumeInfoCollection Clone()
        {
            return (VolumeInfoCollection)this.DeepCopy();
        }
    }

    /// <summary>
    /// VOLUME情報
    /// </summary>
    [Serializable]
    public class VolumeInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Volume番号
        /// </summary>
        public UInt32 VolumeNo { get; set; }

        /// <summary>
        /// Volumeステータス
        /// </summary>
        public DiskVolumeStatus VolumeStatus { get; set; }

        /// <summary>
        /// OSBOOTボリュームかどうか
        /// </summary>
        public bool IsBootVolume { get; set; }

        /// <summary>
        /// ドライブ文字(例：C, D)
        /// </summary>
        public string DriveLetter { get; set; }


        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(VolumeInfo other)
        {
            // DriveLetter is compared as a string, so a letter in different case counts as a
            // difference.
            return VolumeNo == other.VolumeNo &&
                   VolumeStatus == other.VolumeStatus &&
                   IsBootVolume == other.IsBootVolume &&
                   DriveLetter == other.DriveLetter;
        }

        /// <summary>
        /// VolumeInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public VolumeInfo Clone()
        {
            return (VolumeInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// Windows 自動作業状態情報
    /// </summary>
    [Serializable]
    public class WindowsBackupInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Windowsバックアップ状態
        /// 
        /// </summary>
        public SystemStatus BackupStatus { get; set; }

        /// <summary>
        /// イベントID
        /// </summary>
        public UInt32 EventCode { get; set; }

        /// <summary>
        /// 種別
        /// 警告　3
        /// エラー　1
        /// 成功　0
        /// </summary>
        public UInt32 EventType { get; set; }

        /// <summary>
        /// エラー内容
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// 生成日時 UTCとしてDateTimeで作成する
        /// </summary>
        public DateTime TimeGenerated { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(WindowsBackupInfo other)
        {
            // DateTime == compares ticks only, so two times with equal ticks but different Kind
            // count as equal.
            return BackupStatus == other.BackupStatus &&
                   EventCode == other.EventCode &&
                   EventType == other.EventType &&
                   Message == other.Message &&
                   TimeGenerated == other.TimeGenerated;
        }

        /// <summary>
        /// WindowsBackupInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public WindowsBackupInfo Clone()
        {
            return (WindowsBackupInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// CMOS設定 系　情報
    /// </summary>
    [Serializable]
    public class CMOSInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Number of AC Power及びPower On Statusの情報取得
        /// 0x19CBH.7
        /// (0x0 = Power On ,0x1 = Power Off,0xf = Last state)
        /// </summary>
        public CMOSACPowerStatus ACPowerStatus { get; set; }

        /// <summary>
        /// Wake-On-LAN情報取得
        /// Power Management Setup 0x46C2H.0 Wake On LAN
        /// </summary>
        public bool Wol { get; set; }

        /// <summary>
        /// 拡張GbE LAN Bootの情報取得
        /// 0x1849H.0 (Init Display First : GbE LAN)
        /// </summary>
        public bool GBELanBoot { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(CMOSInfo other)
        {
            // The three CMOS values are compared as stored, with no decoding of the bits.
            return ACPowerStatus == other.ACPowerStatus &&
                   Wol == other.Wol &&
                   GBELanBoot == other.GBELanBoot;
        }

        /// <summary>
        /// CMOSInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public CMOSInfo Clone()
        {
            return (CMOSInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// OnlineUpdate ステータス情報
    /// </summary>
    [Serializable]
    public class OnlineUpdateInfo
    {
        /// <summary>
        /// IsUpdated
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Online Updateステータス
        /// </summary>
        public OnlineUpdateStatus OnlineUpdateStatus { get; set; }

        /// <summary>
        /// Online Updateの最新結果
        /// </summary>
        public bool OnlineUpdateNewFW { get; set; }

        /// <summary>
        /// Online Update FW適用するか
        /// </summary>
        public bool OnlineUpdateCompletion { get; set; }

        /// <summary>
        /// 情報比較用メソッド
        /// </summary>
        /// <param name="other">比較対象クラス</param>
        /// <returns>true:比較対象クラスと同じ、false:比較対象クラスと異なる</returns>
        public bool InfoEquals(OnlineUpdateInfo other)
        {
            // Any one of the three update values changing flags the whole section.
            return
                this.OnlineUpdateStatus == other.OnlineUpdateStatus &&
                OnlineUpdateNewFW == other.OnlineUpdateNewFW && 
                OnlineUpdateCompletion == other.OnlineUpdateCompletion;
        }

        /// <summary>
        /// OnlineUpdateInfoクラスのディープコピーを取得する
        /// </summary>
        /// <returns>ディープコピー</returns>
        public OnlineUpdateInfo Clone()
        {
            return (OnlineUpdateInfo)this.DeepCopy();
        }
    }

    /// <summary>
    /// Adds DeepCopy to every object through an extension method; it is used by all the Clone
    /// methods above.
    /// </summary>
    internal static class DeepCopyUtils
    {
        public static object DeepCopy(this object target)
        {
            object result;
            // The serializer is built for the runtime type, so a subclass is copied as itself. A
            // null target throws NullReferenceException here.
            var serializer = new System.Runtime.Serialization.DataContractSerializer(target.GetType());
            var ms = new System.IO.MemoryStream();
            try
            {
                serializer.WriteObject(ms, target);
                // Rewinds to the start so ReadObject reads what WriteObject has just written.
                ms.Position = 0;
                result = serializer.ReadObject(ms);
            }
            finally
            {
                // Runs on every path, including serialization failures, so the memory stream is
                // always closed.
                ms.Close();
            }
            return result;
        }
    }

}
