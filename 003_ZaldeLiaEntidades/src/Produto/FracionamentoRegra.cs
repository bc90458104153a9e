/*
 * Stores an ordered rule for a company that can be switched on or off, pairing a CodigoFraciona
 * with a CodigoDivisao by string code rather than by numeric id.
 */
using ZaldeLia.Entidades.Empresa;

namespace ZaldeLia.Entidades.Produto
{
    public class FracionamentoRegra
    {
        public int Id { get; set; }

        public string CodigoFraciona { get; set; }
        public string CodigoDivisao { get; set; }

        public int Ordem { get; set; }
        public int IdEmpresa { get; set; }
        public bool Ativo { get; set; }

        public EmpresaContratante Empresa { get; set; }
    }
}
