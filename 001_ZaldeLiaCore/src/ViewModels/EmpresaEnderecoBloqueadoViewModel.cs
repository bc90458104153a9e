/*
 * View models for a company's blocked delivery addresses: one editable entry, a plain list
 * wrapper, and an index page model with a search text, a nullable active filter and its dropdown
 * options.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace ZaldeLia.Core.ViewModels
{
    public sealed class EmpresaEnderecoBloqueadoViewModel
    {
        public long Id { get; set; }

        public string Endereco { get; set; } = "";

        public string Numero { get; set; } = "";

        /// <summary>
        /// New entries start active unless the form posts false.
        /// </summary>
        public bool Ativo { get; set; } = true;

        /// <summary>
        /// Optional link to a cached address record; null when the entry has none.
        /// </summary>
        public long? EnderecoCacheId { get; set; }

        public string Cep { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public string Motivo { get; set; }

        public string FingerprintEndereco { get; set; }
    }

    public sealed class EmpresaEnderecosBloqueadosViewModel
    {
        public List<EmpresaEnderecoBloqueadoViewModel> Itens { get; set; } = new();
    }

    /// <summary>
    /// Status is nullable so the list can be shown without an active or inactive filter.
    /// </summary>
    public sealed class IndexEnderecoBloqueadoViewModel
    {
        public string Pesquisar { get; set; }
        public bool? Status { get; set; }

        public List<EmpresaEnderecoBloqueadoViewModel> Enderecos { get; set; } = new();
        public List<SelectListItem> StatusOptions { get; set; } = new();
    }
}
