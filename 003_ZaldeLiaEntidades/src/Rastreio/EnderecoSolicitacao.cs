/*
 * Records an address request made for a company's client, holding the address parts, coordinates,
 * a canonical key and the client's note. A new request starts with type Novo and status Pendente.
 * MotivoRecusa holds a reason of up to 300 characters when one is given.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldeLia.Entidades.Rastreio;

/// <summary>
/// Maps to an explicitly named table instead of the class name.
/// </summary>
[Table("endereco_solicitacao")]
public class EnderecoSolicitacao
{

    [Key]
    public long Id { get; set; }

    [Required]
    public int IdEmpresa { get; set; }

    public int? IdUsuarioCliente { get; set; }

    [Required]
    public EnderecoSolicitacaoTipo Tipo { get; set; } = EnderecoSolicitacaoTipo.Novo;

    [Required]
    public EnderecoSolicitacaoStatus Status { get; set; } = EnderecoSolicitacaoStatus.Pendente;

    [Required]
    [MaxLength(2)]
    public string Uf { get; set; } = "";

    [Required]
    [MaxLength(128)]
    public string Cidade { get; set; } = "";

    [Required]
    [MaxLength(128)]
    public string Bairro { get; set; } = "";

    [Required]
    [MaxLength(256)]
    public string Rua { get; set; } = "";

    [Required]
    [MaxLength(32)]
    public string Numero { get; set; } = "";

    [MaxLength(16)]
    public string Cep { get; set; } = "";

    [MaxLength(256)]
    public string Complemento { get; set; } = "";

    [Required]
    public double Latitude { get; set; }

    [Required]
    public double Longitude { get; set; }

    [MaxLength(500)]
    public string? ObservacaoCliente { get; set; }

    /// <summary>
    /// Defaults to local time through DateTime.Now, while the cache entities in this namespace use
    /// UTC fields.
    /// </summary>
    [Required]
    public DateTime DataCriacao { get; set; } = DateTime.Now;

    public DateTime? DataAlteracao { get; set; }

    [Required]
    [MaxLength(512)]
    public string CanonicalKey { get; set; } = null!;

    [Required]
    public int IdUsuarioCriacao { get; set; }

    public int? IdUsuarioAlteracao { get; set; }

    [MaxLength(300)]
    public string? MotivoRecusa { get; set; }
}
