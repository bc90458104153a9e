/*
 * Data shapes for whether service is open right now: a status snapshot with local time, time zone,
 * today's opening periods and flags for special events and manual closing, plus a response that
 * wraps that snapshot after a link action.
 */
namespace ZaldeLia.Core.DTOs
{
    public sealed class AtendimentoStatusDto
    {
        public string Status { get; set; } = "";
        public string MotivoStatus { get; set; } = "";

        public bool AbertoAgora { get; set; }
        public DateTime AgoraLocal { get; set; }
        public string TimeZoneId { get; set; } = "";

        public DateTime DataLocal { get; set; }
        public List<AtendimentoPeriodoDto> HorariosHoje { get; set; } = new();

        public TimeSpan? FechaAs { get; set; }

        public DateTime? ProximaAberturaLocal { get; set; }

        public bool TemEventoEspecialHoje { get; set; }
        public bool FechamentoManualAtivo { get; set; }
        public long? IdEventoEspecialAtivo { get; set; }
        public string? MotivoEventoEspecial { get; set; }
    }

    public sealed class AtendimentoPeriodoDto
    {
        public TimeSpan HoraInicio { get; set; }
        public TimeSpan HoraFim { get; set; }
        /// <summary>
        /// True when the end time is earlier than the start, e.g. 22:00 to 02:00 crosses midnight;
        /// equal start and end give false.
        /// </summary>
        public bool ViraDia => HoraFim < HoraInicio;
    }

    public sealed class AtendimentoLinkAcaoResponse
    {
        public bool Success { get; set; }
        public string Mensagem { get; set; } = "";
        /// <summary>
        /// Nullable, so a failed action can return only Success and Mensagem without a snapshot.
        /// </summary>
        public AtendimentoStatusDto? Status { get; set; }
    }
}
