/*
 * Turns a raw ATA IDENTIFY DEVICE block into a serial number, firmware revision, model, 48-bit
 * sector count, size figure and sector size. unmarshall walks the buffer section by section and
 * checks the length before each one. It returns false at the first section that does not fit, so
 * fields parsed before that point keep their new values. The data constructor turns false into
 * InvalidData, which is declared at the end of the file.
 */
using System;
using SelreNex;

namespace BiosWrapperLibrary
{
  public class GetDriveIdentifyInfo
  {
    public string Serial;
    public string Firmware;
    public string ModelNo;
    public Int32 Size;
    public Int32 SectorSize;
    public UInt64 TotalSectorSize;

    public GetDriveIdentifyInfo()
    {
    }
    
    public GetDriveIdentifyInfo(byte[] data)
    {
      if (!unmarshall(data))
      {
        throw new InvalidData();
      }
    }

    public bool unmarshall(byte[] data)
    {
      // The serial occupies bytes 20..39. The check requires more than 40 bytes, so a buffer of
      // exactly 40 bytes returns false.
      if (data.Length <= 40)
      {
        Logger.Warning("GetDriveIdentifyInfo unmarshall Length under 40");
        return false;
      }
      byte[] b = new byte[20];
      Array.Copy(data, 20, b, 0, 20);
      this.Serial = "";
      // Each byte pair is swapped as it is appended; for example, bytes 0x42,0x41 become "AB".
      // Casting a byte to char maps it to U+0000..U+00FF.
      for (int i = 0; i < 20; i += 2)
      {
        this.Serial += (char)b[i + 1];
        this.Serial += (char)b[i];
      }
      this.Serial = this.Serial.Trim();

      // The firmware field occupies bytes 46..53, and the model field occupies bytes 54..93.
      if (data.Length <= 54)
      {
        Logger.Warning("GetDriveIdentifyInfo unmarshall Length under 54");
        return false;
      }
      byte[] f = new byte[8];
      Array.Copy(data, 46, f, 0, 8);
      this.Firmware = "";
      for (int i = 0; i < 8; i += 2)
      {
        this.Firmware += (char)f[i + 1];
        this.Firmware += (char)f[i];
      }
      this.Firmware = this.Firmware.Trim();

      if (data.Length <= 94)
      {
        Logger.Warning("GetDriveIdentifyInfo unmarshall Length under 94");
        return false;
      }
      byte[] m = new byte[40];
      Array.Copy(data, 54, m, 0, 40);
      this.ModelNo = "";
      for (int i = 0; i < 40; i += 2)
      {
        this.ModelNo += (char)m[i + 1];
        this.ModelNo += (char)m[i];
      }
      this.ModelNo = this.ModelNo.Trim();

      // The buffer must reach byte 213 to cover the 8-byte count at 200..207 and word 106 at
      // 212..213.
      if (data.Length <= 213)
      {
        Logger.Warning("GetDriveIdentifyInfo unmarshall Length under 213");
        return false;
      }
      // The count is assembled from eight bytes, least significant first.
      this.TotalSectorSize  = ((UInt64)data[200]) << 0;
      this.TotalSectorSize |= ((UInt64)data[201]) << 8;
      this.TotalSectorSize |= ((UInt64)data[202]) << 16;
      this.TotalSectorSize |= ((UInt64)data[203]) << 24;
      this.TotalSectorSize |= ((UInt64)data[204]) << 32;
      this.TotalSectorSize |= ((UInt64)data[205]) << 40;
      this.TotalSectorSize |= ((UInt64)data[206]) << 48;
      this.TotalSectorSize |= ((UInt64)data[207]) << 56;
      // Rejecting counts at or below 97696368 also keeps the unsigned subtraction below from
      // underflowing, because capacitySectors is never smaller than TotalSectorSize.
      if (this.TotalSectorSize <= 97696368)
      {
        Logger.Warning("Total Sector Size under 97696368");
        return false;
      }
      Int32 wordData106 = data[212];
      wordData106 |= data[213] << 8;
      UInt64 capacitySectors = this.TotalSectorSize;
      // The mask keeps bits 15, 14 and 12, and 0x5000 requires bits 14 and 12 set with bit 15
      // clear. The length test guarantees bytes 234..237 exist.
      if ((wordData106 & 0xD000) == 0x5000 && data.Length > 237)
      {
        // Words 117-118 give the logical sector size in 16-bit words; scale the count to 512-byte sectors.
        UInt64 logicalWords = (UInt64)data[234] | ((UInt64)data[235] << 8) | ((UInt64)data[236] << 16) | ((UInt64)data[237] << 24);
        // For example, logicalWords 2048 multiplies the count by 8.
        if (logicalWords > 256)
        {
          capacitySectors = this.TotalSectorSize * logicalWords / 256;
        }
      }
      // The integer division happens before the double cast, so Math.Round has nothing left to
      // round. For example, 1953525168 sectors gives (1953525168 - 97696368) / 1953504 = 950, plus
      // 50 = 1000.
      UInt64 capacity = (UInt64)Math.Round((double)((capacitySectors - 97696368) / 1953504 + 50));
      // The arithmetic is UInt64 and truncates. For example, 1000 * 10^9 / 2^30 = 931.32, which
      // becomes 931.
      this.Size = (Int32)Math.Round((double)(capacity * 1000 * 1000 * 1000 / 1024 / 1024 / 1024));

      // Convert.ToString with base 2 drops leading zeros. The string therefore has length 15 only
      // when bit 14 is the highest set bit, and then index j holds bit 14-j, so index 13 is bit 1.
      char[] wordData106bStr = Convert.ToString(wordData106, 2).ToCharArray();
      // For example, Size 931 with 1953525168 sectors gives 931 * 2^30 / 1953525168 = 511, which
      // the next range check snaps to 512.
      this.SectorSize = Convert.ToInt32(Convert.ToUInt64(this.Size) * 1024 * 1024 * 1024 / this.TotalSectorSize);
      if (500 < this.SectorSize && this.SectorSize < 521)
      {
        this.SectorSize = 512;
      }
      if (4000 < this.SectorSize && this.SectorSize < 4200)
      {
        this.SectorSize = 4096;
      }
      if (wordData106bStr.Length == 15 && wordData106bStr[13] == '1')
      {
        System.Text.StringBuilder wordData106DStr = new System.Text.StringBuilder();
        // Indexes 2, 1 and 0 hold bits 12, 13 and 14, so bit 14 becomes the lowest binary digit
        // and the exponent is always odd. For example, word 0x6002 gives "011" = 3, which
        // multiplies SectorSize by 8.
        wordData106DStr.Append(wordData106bStr[2]);
        wordData106DStr.Append(wordData106bStr[1]);
        wordData106DStr.Append(wordData106bStr[0]);
        for (Int32 i = 0; i < Convert.ToInt32(wordData106DStr.ToString(),2); i++)
        {
          this.SectorSize = this.SectorSize * 2;
        }
      }
      return true;
    }
  }

  /// <summary>
  /// The exception carries no message. It is thrown by the data constructors of GetArrayStatusInfo,
  /// GetDriveIdentifyInfo and GetSmartCtl.
  /// </summary>
  public class InvalidData : System.Exception
  {
    public InvalidData()
    {
    }
  }
}
