/*
 * Turns the command line into public flags and strings that client_start reads. option_set fills
 * and checks them, option_list prints the usage on failure, and versiondisp prints the version.
 * The constructor starts every flag false and both strings empty, so options that are not given
 * keep those values.
 */
using System;

class option_analysis
{
	public bool                    bVersion;
	public bool                    bUnicast;
	public string                  stIpAddress;
	public bool                    bBroadCast;
	public bool                    bDiscover;
	public bool                    bInfo;
	public bool                    bShare;
	public bool                    bPassword;
	public string                  stPassword;

	public option_analysis(){
		bVersion = false;
		bUnicast = false;
		stIpAddress = "";
		bBroadCast = false;
		bDiscover = false;
		bInfo = false;
		bShare = false;
		bPassword = false;
		stPassword = "";
	}

	/// <summary>
	/// Reads the command line into the flags. -V stands alone; otherwise one target (-i or -b) and at least one
	/// packet (-a, -k, -s) are needed, and with -b only -a. Returns false for anything else.
	/// </summary>
	public bool option_set(string[] args){
		for(int i = 0; i < args.Length; i++){
			switch(args[i]){
			case "-V": bVersion = true; break;
			case "-b": bBroadCast = true; break;
			case "-a": bDiscover = true; break;
			case "-k": bInfo = true; break;
			case "-s": bShare = true; break;
			case "-i":
				// -i and -p take the next argument as their value, and parsing fails when none
				// follows. If either is given twice, the later value wins.
				if(++i >= args.Length) return false;
				bUnicast = true;
				stIpAddress = args[i];
				break;
			case "-p":
				if(++i >= args.Length) return false;
				bPassword = true;
				stPassword = args[i];
				break;
			// Any unknown argument, a stray value included, fails the whole line.
			default: return false;
			}
		}
		// "-V -a" has two arguments, so it fails.
		if(bVersion) return args.Length == 1;
		if(bUnicast == bBroadCast) return false;
		if(bBroadCast && (bInfo || bShare || !bDiscover)) return false;
		return bDiscover || bInfo || bShare;
	}

	public void option_list(){
		Console.Error.WriteLine("invalid option");
		Console.WriteLine("Usage:  ls_sonar [-V]|[[-i ip|hostname]|[-b] [-sak] [-p password]]");
		Console.WriteLine("   -V           Get the version information of ls_sonar.");
		Console.WriteLine("   -i ip        Give the target machine's ip address or hostname");
		Console.WriteLine("   -b           Use the Broadcast(in this case only the -a option can be used");
		Console.WriteLine("   -a           Send the DISCOVER packet");
		Console.WriteLine("   -k           Send the INFO packet");
		Console.WriteLine("   -s           Send the SHARE packet");
		Console.WriteLine("   -p password  Give the password to get the SHARE information");
	}
		
	public void versiondisp(){
		// X4 prints 0x0010 as 0010.
		int version = 0x0010;
		Console.WriteLine("The version of this ls_sonar is {0}",version.ToString("X4"));
	}
}
