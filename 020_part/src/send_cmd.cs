using System;
using System.Diagnostics;
unsafe class send_cmd
{
        private String stIpAddress;
	private String stPassword;
	public EventLog client_log; 

	private void prt_ACPDiscoverReply(_ACPHeader*  stACPHeader, _ACPDiscoverReply* stACPDiscoverReply, string title){
		ushort us16,u5;
		UInt32 ui32;
		byte u1,u2,u3,u4;

		Console.WriteLine("{0}",title);
		Console.WriteLine("::::::::ACPDiscoverReply Start::::::::");
		// Offsets are byte offsets into the reply struct, and every text field is bounded by its
		// own width so an unterminated field cannot run into the next.
		ui32 = (uint)*(int*)stACPDiscoverReply;
		Console.WriteLine("PRODUCTID={0}\tPRODUCTNAME={1}",ui32.ToString("X8"),FieldString((byte*)stACPDiscoverReply+4,64));
		u4 = *((byte*)stACPDiscoverReply+85);
		u3 = *((byte*)stACPDiscoverReply+84);
		Console.WriteLine("hostname={0}\tVERSION={1}.{2}",FieldString((byte*)stACPDiscoverReply+68,16),u3.ToString("X"),u4.ToString("X"));
		Console.WriteLine("SUBVERSION={0}",FieldString((byte*)stACPDiscoverReply+110,32));
		u2 = *((byte*)stACPDiscoverReply+143);
		u1 = *((byte*)stACPDiscoverReply+142);
		Console.WriteLine("FLASH_VERSION={0}.{1}\tFLASH_SUBVERSION={2}\nFLASH_BUILDDATE={3}",u1.ToString("X"),u2.ToString("X"),FieldString((byte*)stACPDiscoverReply+144,32),FieldString((byte*)stACPDiscoverReply+176,24));
		Console.WriteLine("BUILDDATE={0}",FieldString((byte*)stACPDiscoverReply+86,24));
		// Pointer arithmetic on ushort* scales by two, so this reads the two bytes at byte offset
		// 200.
		us16 = *((ushort*)stACPDiscoverReply+100);
		Console.WriteLine("flag={0}",us16.ToString("X4"));
		u5 = *(ushort*)((byte*)stACPDiscoverReply+202);
		Console.WriteLine("ls_servd_ver={0}",u5.ToString("X4"));
		// The codepage field runs from offset 204 to the end of the struct.
		Console.WriteLine("codepage={0}",FieldString((byte*)stACPDiscoverReply+204,sizeof(_ACPDiscoverReply)-204));
		Console.WriteLine("::::::::ACPDiscoverReply End::::::::");

	}

	/// <summary>
	/// Stops at the first zero byte or after max bytes, whichever is first; a field starting with
	/// zero gives an empty string.
	/// </summary>
	private static string FieldString(byte* p, int max){
		int n = 0;
		while(n < max && p[n] != 0) n++;
		return new string((sbyte*)p,0,n);
	}

	private void OutMessage(string stMessage,Int32 iEventID){
		Console.WriteLine(stMessage);
		client_log.WriteEntry(stMessage,EventLogEntryType.Information,iEventID);
	}

	/// <summary>
	/// Goes to standard error, but is still logged as Information like normal messages.
	/// </summary>
	private void DeadlyMessage(string stMessage,Int32 iEventID){
		Console.Error.WriteLine(stMessage);
		client_log.WriteEntry(stMessage,EventLogEntryType.Information,iEventID);
	}

}
