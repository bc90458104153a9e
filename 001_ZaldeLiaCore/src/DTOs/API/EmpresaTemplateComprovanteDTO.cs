/*
 * Carries one template record of an empresa, as returned by
 * TemplateComprovanteApi.ObterAtivoAsync.
 */
using System;

namespace ZaldeLia.Core.DTOs.API
{
    public class EmpresaTemplateComprovanteDTO
    {
        public int IdTemplate { get; set; }
        public int IdEmpresa { get; set; }
        public string Nome { get; set; } = "";

        // JSON do Quill Delta
        public string ConteudoDelta { get; set; } = "";

        /// <summary>
        /// Width in millimetres, 58 by default; ObterAtivoAsync selects a template by this same
        /// width.
        /// </summary>
        public int LarguraMm { get; set; } = 58;

        public DateTime? DataAlteracao { get; set; }
        public DateTime DataCriacao { get; set; }
    }
}
