using System.ServiceProcess;

namespace BralaVio
{
	static class Program
	{
		/// <summary>
		/// The Main() method should be used to start your service.
		/// </summary>
		static void Main()
		{
			// Several services that run in the same process
			ServiceBase[] ServicesToRun;
			// ServiceBase.Run blocks until the service stops, so nothing placed after it runs
			// earlier.
			ServicesToRun = new ServiceBase[] 
			{ 
				new Service1()
			};

			// Start the service
			ServiceBase.Run(ServicesToRun);
		}
	}
}
