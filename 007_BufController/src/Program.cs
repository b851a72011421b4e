/*
 * Hands the Windows service control manager a single Service instance and blocks until the service
 * ends.
 */
using System.ServiceProcess;

namespace BufController
{
  static class Program
  {
    /// <summary>
    /// エントリポイント
    /// </summary>
    static void Main()
    {
      ServiceBase[] ServicesToRun = new ServiceBase[] { new Service() };
      ServiceBase.Run(ServicesToRun);
    }
  }
}
