/*
 * Stores an image file name and path per company, with creation and change audit fields. Unlike
 * ComboImagem, it has no combo id and no navigations.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Combo;

public class ComboGrupoImagem
{
    [Key]
    public int Id { get; set; }

    [Required]
    public int IdEmpresa { get; set; }

    [Required]
    public string NomeArquivo { get; set; } = string.Empty;

    [Required]
    public string CaminhoArquivo { get; set; } = string.Empty;

    [Required]
    public DateTime DataCriacao { get; set; }

    [Required]
    public int IdUsuarioCriacao { get; set; }

    public DateTime? DataAlteracao { get; set; }

    public int? IdUsuarioAlteracao { get; set; }
}
