using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceProcess;
using SelreNex;

namespace IxmeRel
{
	/// <summary>
	/// The IxmeRel service: hosts the hardware server PriteTor for every client on this machine.
	/// On start it publishes one PriteTor (all of its state is static, so one object serves all
	/// clients) at ipc://&lt;ServiceName&gt;/PriteTor; on stop it withdraws it.
	/// </summary>
	public class Service : ServiceBase
	{
		/// <summary>
		/// 公開するオブジェクト名
		/// </summary>
		public const string ObjectName = "PriteTor";

		private IpcChannel channel = null;
		private PriteTor server = null;

		public Service()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			// IxmeRel
			this.ServiceName = "IxmeRel";
		}

		#region Service Requests
		protected override void OnStart(string[] args)
		{
			Logger.Notice("Service launch.");

			// Creating the server runs PriteTor's static constructor, which reads nas_feature.xml
			// and opens the platform's wrapper; a failure there stops the start.
			server = new PriteTor();
			channel = new IpcChannel(ServiceName);
			ChannelServices.RegisterChannel(channel, false);
			RemotingServices.Marshal(server, ObjectName, typeof(PriteTor));
			Logger.Notice("PriteTor published: ipc://" + ServiceName + "/" + ObjectName);
		}

		protected override void OnStop()
		{
			Logger.Notice("Service stop.");
			if (server != null)
			{
				RemotingServices.Disconnect(server);
				server = null;
			}
			if (channel != null)
			{
				ChannelServices.UnregisterChannel(channel);
				channel = null;
			}
		}
		#endregion
	}
}
