/*
 * Describes a promotion attached to one Grupo through IdGrupo, with a type, an active flag and
 * audit fields; its per-weekday discount rules live in the Regras collection of GrupoPromocaoRegra
 * rows.
 */
using ZaldeLia.Entidades.Produto;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

public class GrupoPromocao
{
    [Key]
    public int Id { get; set; }

    [Required]
    public int IdGrupo { get; set; }

    [Required]
    public TipoPromocao Tipo { get; set; } = TipoPromocao.Percentual;

    [Required]
    public bool Ativo { get; set; }

    [Required]
    public DateTime DataCriacao { get; set; } = DateTime.UtcNow;

    public DateTime? DataAlteracao { get; set; }

    [Required]
    public int IdUsuarioCriacao { get; set; }

    public int? IdUsuarioAlteracao { get; set; }

    // Navegação
    public virtual Grupo Grupo { get; set; }

    /// <summary>
    /// Starts as an empty list, so rules can be added to a new promotion before it is saved.
    /// </summary>
    public virtual ICollection<GrupoPromocaoRegra> Regras { get; set; }
        = new List<GrupoPromocaoRegra>();
}
