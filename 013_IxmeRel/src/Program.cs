/*
 * Hosts one Service instance as a Windows service; ServiceBase.Run blocks until it stops.
 */
using System.ServiceProcess;

namespace IxmeRel
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		static void Main()
		{
			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[] 
			{ 
				new Service() 
			};
			ServiceBase.Run(ServicesToRun);
		}
	}
}
