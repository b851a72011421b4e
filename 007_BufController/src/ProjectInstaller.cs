/*
 * Registers the program with Windows at install time. An installer run finds this class through
 * RunInstaller(true) and adds a service named BufController that runs under the LocalSystem
 * account and starts automatically. That name must match the ServiceName set in
 * Service.InitializeComponent.
 */
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace BufController
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // Create Installer:
            serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();

            // Service Process Installer:
            serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;

            // Service Installer:
            serviceInstaller1.DisplayName = "Fabrikam Controller";
            serviceInstaller1.ServiceName = "BufController";
            serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            
            // Add Installer to Collection:
            this.Installers.AddRange(
                 new System.Configuration.Install.Installer[] {
                     this.serviceProcessInstaller1,
                     this.serviceInstaller1
                });
        }

        private System.ComponentModel.IContainer components = null;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;
    }
}
