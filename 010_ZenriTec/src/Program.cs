/*
 * Entry point that runs one Service instance as a Windows service through ServiceBase.Run.
 */
using System.ServiceProcess;

namespace ZenriTec {
  static class Program {
    /// <summary>
    /// アプリケーションのメイン エントリ ポイントです。
    /// </summary>
    static void Main() {
      ServiceBase[] serviceList = new ServiceBase[]{new Service()};
      ServiceBase.Run(serviceList);
    }
  }
}
