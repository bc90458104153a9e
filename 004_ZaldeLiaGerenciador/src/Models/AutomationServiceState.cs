/*
 * Installation flag plus an optional Windows service status. The derived flags compare against
 * that status, so a null Status makes all three false.
 */
using System.ServiceProcess;

namespace ZaldeLia.Gerenciador.Models
{
    public sealed class AutomationServiceState
    {
        public bool Instalado { get; init; }

        public ServiceControllerStatus? Status { get; init; }

        public bool Rodando => Status == ServiceControllerStatus.Running;

        public bool Iniciando => Status == ServiceControllerStatus.StartPending;

        public bool Parando => Status == ServiceControllerStatus.StopPending;
    }
}
