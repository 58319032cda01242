using System.Configuration.Install;
using System.ComponentModel;

namespace ZalleBex
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// The designer code runs the service as LocalSystem under service name TORDABEX_Kunak,
        /// which must match ServiceName set in iZalleBex.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
