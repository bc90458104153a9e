/*
 * Image file for one combo, identified by required company and combo ids, with audit fields.
 * Combo.Imagem points to this type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Combo;

public class ComboImagem
{
    [Key]
    public int Id { get; set; }

    [Required]
    public int IdEmpresa { get; set; }

    [Required]
    public int IdCombo { get; set; }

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

    /// <summary>
    /// The navigations are nullable although their ids are required, since they may be left
    /// unloaded.
    /// </summary>
    public virtual EmpresaContratante? Empresa { get; set; } 

    public virtual Combo? Combo { get; set; }      

    public virtual Usuario? UsuarioCriacao { get; set; } 
}
