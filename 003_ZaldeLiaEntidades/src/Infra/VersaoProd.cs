/*
 * Registers a published package version for a channel, with the zip URL, an active flag, an
 * optional note and dates; the name and channel start with fixed defaults.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Infra
{
    public class VersaoProd
    {
        public int Id { get; set; }

        public string Nome { get; set; } = "PacoteZaldeLia";

        public string Canal { get; set; } = "estavel";

        public string Versao { get; set; } = "";

        public string UrlPacoteZip { get; set; } = "";

        public DateTime DataCriacao { get; set; } = DateTime.UtcNow;

        public bool Ativo { get; set; } = true;

        public string? Observacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
    }
}
