/*
 * Links a Grupo to a Divisao within a company, with an active flag and audit fields whose creation
 * time defaults to local time.
 */
using ZaldeLia.Entidades.Empresa;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace ZaldeLia.Entidades.Produto
{
    public class GrupoDivisao
    {
        [Key]
        public int Id { get; set; } // GERADO

        // Empresa
        public int IdEmpresa { get; set; }

        // Grupo
        public int IdGrupo { get; set; }
        /// <summary>
        /// System.Text.Json skips both navigations. Grupo and Divisao each hold a GrupoDivisoes
        /// collection that points back here, so serializing them would otherwise follow a reference
        /// cycle.
        /// </summary>
        [JsonIgnore]
        public virtual Grupo Grupo { get; set; }

        // Divisao
        public int IdDivisao { get; set; }
        [JsonIgnore]
        public virtual Divisao Divisao { get; set; }

        public bool Ativo { get; set; }

        public DateTime DataCriacao { get; set; } = DateTime.Now;

        public DateTime? DataAlteracao { get; set; }

        public int IdUsuarioCriacao { get; set; }

        public int? IdUsuarioAlteracao { get; set; }
    }
}
