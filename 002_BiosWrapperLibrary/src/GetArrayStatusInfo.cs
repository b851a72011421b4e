/*
 * Decodes a fixed-layout status block into public fields. unmarshall reads the RAID status and
 * mode, the drive, fan and power counts, the per-slot status bytes and three temperatures, all
 * from the first 256 bytes. unmarshallExtend256forGAS then reads one 12-byte record per drive
 * after offset 256. It depends on HDDCount, which only unmarshall sets, so unmarshall must be
 * called first; otherwise the count is 0 and the method only logs an error.
 */
using System;
using SelreNex;

namespace BiosWrapperLibrary
{
  public class GetArrayStatusInfo
  {
    /// <summary>
    /// These constants fix the array lengths whatever HDDCount, FanCount and PWRCount say, so the
    /// arrays always have 16, 28, 2 and 3 entries.
    /// </summary>
    public const int HDD_COUNT = 16;
    public const int FAN_COUNT = 28;
    public const int PWR_COUNT = 2;
    public const int TEMP_COUNT = 3;

    public uint RAIDStatus;
    public uint RAIDMode;
    public uint HDDCount;
    public uint FanCount;
    public uint PWRCount;
    public uint[] HDDStatusList;
    public uint[] FanStatusList;
    public uint[] PWRStatusList;
    public uint[] TempList;

    // ExtendInfo by 16...  P.160
    public Int32 GASLen;
    /// <summary>
    /// These arrays are allocated only by unmarshallExtend256forGAS. They stay null, or keep their
    /// earlier contents, when HDDCount is zero or the data is too short.
    /// </summary>
    public uint[] SAVInfo;
    public uint[] SenseKey;
    public uint[] SenseCode;
    public uint[] ASCQuali;
    public uint[] LBAdata;

    public GetArrayStatusInfo()
    {
    }

    public GetArrayStatusInfo(byte[] data)
    {
      // unmarshall returns false only when data is shorter than 256 bytes.
      if (!unmarshall(data))
        throw new InvalidData();
    }

    public bool unmarshall(byte[] data)
    {
      // All fixed offsets below, up to 151, are within the first 256 bytes.
      if (data.Length < 256)
      {
        return false;
      }
      this.RAIDStatus = data[0];
      this.RAIDMode = data[65];
      this.HDDCount = data[64];
      this.FanCount = data[96];
      this.PWRCount = data[125];

      HDDStatusList = new uint[GetArrayStatusInfo.HDD_COUNT];
      // The drive status bytes sit at 1..16, directly after RAIDStatus at 0.
      for (int i = 0; i < HDDStatusList.Length; i++)
      {
        HDDStatusList[i] = data[1 + i];
      }

      FanStatusList = new uint[FAN_COUNT];
      for (int i = 0; i < FanStatusList.Length; i++)
      {
        // The fan status bytes occupy 97..124, which ends just before PWRCount at 125.
        FanStatusList[i] = data[97 + i];
      }
      PWRStatusList = new uint[PWR_COUNT];
      for (int i = 0; i < PWRStatusList.Length; i++)
      {
        PWRStatusList[i] = data[126 + i];
      }
      TempList = new uint[TEMP_COUNT];
      for (int i = 0; i < TempList.Length; i++)
      {
        // Reading i uses bytes 146+2i and 147+2i, so the three readings span 146..151. For
        // example, 0x2C followed by 0x01 gives 0x012C = 300, which is stored as 30.
        uint msb = data[146 + i * 2];
        uint lsb = data[147 + i * 2];
        // Each reading is two bytes, low first, in tenths, truncated to whole units.
        TempList[i] = (msb + lsb * 0x100u) / 10;
      }
      return true;
    }

    public void unmarshallExtend256forGAS(byte[] data)
    {
      // ExtendInfo by 16...  P.160
      Int32 wk_Offset = 256;
      // Each record holds four single-byte fields followed by 8 bytes that are copied into
      // LBAdata.
      Int32 wk_ExtendInfoLen = 12;
      Int32 HddLbaCountData = 8;

      // GASLen counts the whole buffer, including the first 256 bytes.
      GASLen = data.Length;
      Logger.Debug("--- start Extend 256 data for Get Array Status " + data.Length + "byte. ---");
      if (this.HDDCount != 0)
      {
        // --- extend data set check. ---
        if ((GASLen - wk_Offset) < (this.HDDCount * wk_ExtendInfoLen))
        {
          Logger.Error("### (GetArrayStatus) No ExtendInfo Area.  HDD data don't get...  HDDCount=" + this.HDDCount + " ###");
          // error
          return;
        }

        // --- change of SMART setting. ---
        SAVInfo = new uint[this.HDDCount];
        // --- error handling record. ---
        SenseKey = new uint[this.HDDCount];
        SenseCode = new uint[this.HDDCount];
        ASCQuali = new uint[this.HDDCount];
        // --- Last access to HDD LBA. ---
        LBAdata = new uint[this.HDDCount * HddLbaCountData];

        for (int wk_Count = 0; wk_Count < this.HDDCount; wk_Count++)
        {
          // Drive k's record starts at 256 + 12k. For example, drive 2 starts at 280, and its LBA
          // bytes are 284..291.
          SAVInfo[wk_Count] = data[wk_Offset + (wk_ExtendInfoLen * wk_Count) + 0];
          SenseKey[wk_Count] = data[wk_Offset + (wk_ExtendInfoLen * wk_Count) + 1];
          SenseCode[wk_Count] = data[wk_Offset + (wk_ExtendInfoLen * wk_Count) + 2];
          ASCQuali[wk_Count] = data[wk_Offset + (wk_ExtendInfoLen * wk_Count) + 3];
          for (int wk_LbaCount = 0; wk_LbaCount < HddLbaCountData; wk_LbaCount++)
          {
            LBAdata[(wk_Count * HddLbaCountData) + wk_LbaCount] = data[wk_Offset + (wk_ExtendInfoLen * wk_Count) + 4 + wk_LbaCount];
          }
        }
      }
      else
      {
        Logger.Error("### HDD data is nothing...  HDDCount=" +  this.HDDCount + " ###");
      }

    } // end of unmarshallExtend256forGAS
  }
}
