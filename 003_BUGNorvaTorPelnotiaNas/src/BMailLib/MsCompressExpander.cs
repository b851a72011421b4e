/*
 * Reads a file in the LZ-compressed format handled by lz32.dll and returns its decompressed
 * content as text in the given encoding. ReadMsCompressFile opens the file with LZOpenFile, pulls
 * 1024-byte chunks with LZRead, and strips a leading byte-order preamble from the first chunk. It
 * decodes through a single Decoder so that characters split across chunks stay whole, then closes
 * the handle with LZClose.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
    /// <summary>
    /// Microsoft拡張圧縮ファイル展開クラス
    /// </summary>
    public class MsCompressExpander
    {
        /// <summary>
        /// Mirrors the Win32 OFSTRUCT with a fixed 128-character ANSI path buffer. Its size is
        /// 1+1+2+2+2+128 = 136 bytes, which fits the byte-wide cBytes field set below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct OFSTRUCT
        {
            public byte cBytes;
            public byte fFixedDisk;
            public ushort nErrCode;
            public ushort Reserved1;
            public ushort Reserved2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPathName;
        }

        private const int ReadBytesAtATime = 1024;
        private const ushort OF_READ = 0x0000;
        private const ushort OF_CREAET = 0x1000;

        [DllImport("lz32.dll")]
        public static extern int LZOpenFile(
            string lpFileName,	                                    // ファイル名
            ref OFSTRUCT lpReOpenBuf,	                            // ファイル情報
            ushort wStyle);

        [DllImport("lz32.dll")]
        public static extern int LZInit(
            int hfSource);

        [DllImport("lz32.dll")]
        public static extern int LZRead(
            int hFile,
            byte[] lpBuffer,
            int cbRead);

        [DllImport("lz32.dll")]
        public static extern long LZCopy(
            int hfSource,
            int hfDest);

        [DllImport("lz32.dll")]
        public static extern void LZClose(
            int hFile);

        public static string ReadMsCompressFile(string inFilePath, System.Text.Encoding inEncoding)
        {
            System.Diagnostics.Trace.Assert(!(inFilePath == null));
            System.Diagnostics.Trace.Assert(!(inEncoding == null));

            byte[] preamble = inEncoding.GetPreamble();
            string fileContent = null;

            // 構造体の各フィールドを初期化する
            OFSTRUCT struOf = new OFSTRUCT();
            struOf.cBytes = (byte)Marshal.SizeOf(struOf);
            struOf.fFixedDisk = 1;
            struOf.nErrCode = 0;
            struOf.Reserved1 = 0;
            struOf.Reserved2 = 0;
            struOf.szPathName = "";

            // 読み込みに使用する文字列バッファ
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // 読み込みに使用するバイト配列
            byte[] readBytes = new byte[ReadBytesAtATime];

            // 読み込みの区切りをまたぐ文字を正しく復号するためのデコーダと文字配列
            System.Text.Decoder decoder = inEncoding.GetDecoder();
            // GetMaxCharCount of the chunk size is the most characters one chunk can produce, so
            // GetChars below never overruns this buffer.
            char[] readChars = new char[inEncoding.GetMaxCharCount(ReadBytesAtATime)];

            // lz32.dll を使用してファイルを開く
            int hfSource = -1;

            // 書庫の内容を読み込む
            hfSource = LZOpenFile(inFilePath, ref struOf, OF_READ);
            // LZOpenFile returns a negative value on failure; in that case nothing is read and
            // null is returned without an exception.
            if (hfSource >= 0)
            {
                bool firstRead = true;
                int rc = 0;
                // Reading stops when LZRead returns 0 at end of data or a negative error code;
                // text decoded up to that point is still returned.
                while ((rc = LZRead(hfSource, readBytes, ReadBytesAtATime)) > 0)
                {
                    int byteOffset = 0;
                    int byteLength = rc;

                    if (firstRead)
                    {
                        firstRead = false;

                        // The preamble is looked for only in the first chunk, and only when that
                        // chunk is at least as long as the preamble. For UTF-8 with a BOM the
                        // preamble is 3 bytes, so on a match decoding starts at offset 3 with
                        // length rc - 3.
                        if (preamble != null && preamble.Length > 0
                            && preamble.Length <= rc)   // 読み取ったバイト数がプリアンブルのバイト数以上の場合のみ
                        {
                            bool found = true;
                            for (int i = 0; i < preamble.Length; i++)
                            {
                                if (readBytes[i] != preamble[i])
                                {
                                    found = false;
                                    break;
                                }
                            }

                            if (found)
                            {
                                // プリアンブルを除外する
                                byteOffset = preamble.Length;
                                byteLength -= preamble.Length;
                            }
                        }
                    }

                    // ファイルを読み込む
                    int charCount = decoder.GetChars(readBytes, byteOffset, byteLength, readChars, 0);
                    sb.Append(readChars, 0, charCount);
                }
                fileContent = sb.ToString();
            }

            // ファイルを閉じる
            if (hfSource >= 0)
            {
                LZClose(hfSource);
            }

            // null when the file could not be opened; otherwise the decoded text, which is empty
            // for an empty file.
            return fileContent;
        }
    }
}
