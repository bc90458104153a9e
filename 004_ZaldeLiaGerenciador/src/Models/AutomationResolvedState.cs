/*
 * Result of resolving the automation service's state for display. Its defaults describe a service
 * that is not installed: TemProblema is true, no manual action is offered, Health is null and
 * Service is a new state with Instalado false.
 */
namespace ZaldeLia.Gerenciador.Models
{
    public sealed class AutomationResolvedState
    {
        public string Status { get; init; } = "ServiceNotInstalled";

        public string Titulo { get; init; } = "Serviço não instalado";

        public string Detalhe { get; init; } =
            "O serviço ZaldeLia.Automation não está instalado.";

        public bool TemProblema { get; init; } = true;

        public AutomationManualAction Acao { get; init; } =
            AutomationManualAction.Nenhuma;

        public AutomationHealthView? Health { get; init; }

        public AutomationServiceState Service { get; init; } =
            new();
    }

    /// <summary>
    /// Values are fixed explicitly, so their numbers stay stable even if members are reordered.
    /// </summary>
    public enum AutomationManualAction
    {
        Nenhuma     = 0,
        Iniciar     = 1,
        Parar       = 2,
        Reiniciar   = 3,
        Gerenciar   = 4
    }
}
