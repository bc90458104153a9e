/*
 * Records one image file for a Grupo: its file name, its storage path and its Ordem, along with
 * the creation time and the creator. The row has no fields for later changes.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoImagem
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public int IdEmpresa { get; set; }

        [Required]
        public int IdGrupo { get; set; }

        [Required]
        public string NomeArquivo { get; set; }

        [Required]
        public string CaminhoArquivo { get; set; }

        [Required]
        public int Ordem { get; set; }

        [Required]
        public DateTime DataCriacao { get; set; }

        [Required]
        public int IdUsuarioCriacao { get; set; }

        // ==========================
        // Navegações opcionais
        // ==========================
        public virtual EmpresaContratante Empresa { get; set; }
        /// <summary>
        /// Each Grupo reaches its many image rows through its GrupoImagems collection.
        /// </summary>
        public virtual Grupo Grupo { get; set; }
        public virtual Usuario UsuarioCriacao { get; set; }

    }
}
