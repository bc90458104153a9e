/*
 * Extra group for assembly with its extras list; its QuantidadeMaxima is a plain int defaulting to
 * zero, unlike the nullable one on GrupoExtraDto.
 */
using System.Collections.Generic;

namespace ZaldeLia.Core.DTOs;

public sealed class GrupoExtraMontagemDTO
{
    public int IdGrupoExtra { get; set; }
    public string Nome { get; set; } = string.Empty;
    public int QuantidadeMaxima { get; set; }
    public bool PermiteUsoSabor { get; set; }
    
    public List<ExtraMontagemDTO> Extras { get; set; } = new();
}
