namespace ZaldeLia.Dados.Migrations {
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(ZaldeLia.Dados.Context.ZaldeLiaDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260203214420_AddPedidoTipoCriacao")]
    public partial class AddPedidoTipoCriacao
        : Microsoft.EntityFrameworkCore.Migrations.Migration {
    }
}
