using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;
using Microsoft.Win32;

namespace Pusher
{
    /// <summary>
    /// RunInstaller(true) lets InstallUtil find this class and register the service.
    /// </summary>
    [RunInstaller(true)]
    public class PusherProjectInstaller : Installer
    {
        private IContainer components = null;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller pusherServiceInstaller;

        public PusherProjectInstaller()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs as LocalSystem, delayed automatic start, and depends on soxaudit, so the audit
        /// service is started before this one.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.pusherServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // pusherServiceInstaller
            // 
            //Gets or sets a value indicating whether the service is automatically started at system startup, after other automatically started services.
            this.pusherServiceInstaller.DelayedAutoStart = true;
            //Gets or sets the description of the service.
            this.pusherServiceInstaller.Description = "Pushes FileSure Logs to the cloud";
            //Gets or sets the display name to identify the service.
            this.pusherServiceInstaller.DisplayName = "FileSure Push";
            //Gets or sets the name the system uses to identify the service.
            this.pusherServiceInstaller.ServiceName = "DorleMex FileSure.cloud Push";
            //Gets or sets the services that the system must start before this service.
            this.pusherServiceInstaller.ServicesDependedOn = new[] { "soxaudit" };
            //Gets or sets a value that indicates when the service should be started.
            this.pusherServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                this.serviceProcessInstaller1,
                this.pusherServiceInstaller});
        }
    }
}
