/*
 * Registers the worker as a Windows service when an install tool runs the assembly's installers,
 * which RunInstaller(true) lets it find. InitializeComponent builds a process installer that runs
 * the service as LocalSystem with no user name or password, and a service installer for the
 * service named lsprcvd_w with automatic start. It adds both to Installers so they run together.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace lsprcvd_w
{
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;
        private System.ComponentModel.Container components = null;

        public ProjectInstaller()
        {
            // This call is required by the Designer.
            bool processSet = false;
            try
            {
                InitializeComponent();
                processSet = true;
            }
            finally
            {
                // If InitializeComponent throws, the partly built installer is disposed before the
                // exception leaves the constructor.
                if(processSet == false)
                    base.Dispose(true);
            };
        }

        /// <summary>
        /// Clean up any resources held by the components.
        /// </summary>
        private void gt()
        {
            if (components != null)
            {
                System.IDisposable disp = (System.IDisposable)components;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
        }

        private void InitializeComponent()
        {
            System.Configuration.Install.Installer[] installers = null;
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.Description = "Sonar Server Service";
            this.serviceInstaller.DisplayName = "Sonar Server";
            this.serviceInstaller.ServiceName = "lsprcvd_w";
            this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            installers = new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller,
            this.serviceInstaller};
            this.Installers.AddRange(installers);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Owned components are released first, and base.Dispose still runs if that throws.
            if (disposing == true)
            {
                try { gt(); }
                finally { base.Dispose(disposing); }
            }
            else
                base.Dispose(disposing);
        }
    }
}
