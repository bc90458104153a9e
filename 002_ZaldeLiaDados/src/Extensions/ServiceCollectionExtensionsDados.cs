/*
 * Registers the data layer in the dependency injection container: a PostgreSQL-backed
 * ZaldeLiaDbContext and one scoped implementation per repository interface. AddDbContext registers
 * the context as scoped by default, so every repository resolved within one scope receives the
 * same context instance. Changes tracked by one repository are therefore committed by whichever
 * repository next calls SaveChangesAsync in that scope. The collection passed in is returned so
 * registration calls can be chained.
 */
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Interfaces;
using ZaldeLia.Dados.Repositorios;
using ZaldeLia.Dados.Repositorios.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace ZaldeLia.Dados.Extensions
{
    public static class ServiceCollectionExtensionsDados
    {
        /// <summary>
        /// The host environment is passed in because the options lambda below needs it, and the
        /// lambda captures it to run later, when the context options are built.
        /// </summary>
        public static IServiceCollection AddZaldeLiaInterfaceDados(
     this IServiceCollection services,
     IHostEnvironment env) // <-- recebe via parâmetro
        {

            services.AddDbContext<ZaldeLiaDbContext>(opt =>
            {
                opt.UseNpgsql(
                    "Host=203.0.113.10;Port=5432;Database=zaldelia;Username=usuario_app;Password=SUA_SENHA_AQUI"
                );
                // Detailed errors and sensitive data logging add richer exception messages and
                // parameter values to EF Core output, and they are turned on only for development
                // hosts.
                if (env.IsDevelopment())
                {
                    opt.EnableDetailedErrors();
                    opt.EnableSensitiveDataLogging();
                }
            });

            // Repositories are registered as scoped so their lifetime matches the shared context
            // they receive through their constructors.
            services.AddScoped<IUsuarioRepositorio, UsuarioRepositorio>();
            services.AddScoped<IGrupoProdutoRepositorio, GrupoProdutoRepositorio>();
            services.AddScoped<IGrupoImagemRepositorio, GrupoImagemRepositorio>();
            services.AddScoped<IDivisaoRepositorio, DivisaoRepositorio>();
            services.AddScoped<IGrupoDivisaoRepositorio, GrupoDivisaoRepositorio>();
            services.AddScoped<IProdutoImagemRepositorio, ProdutoImagemRepositorio>();
            services.AddScoped<IProdutoRepositorio, ProdutoRepositorio>();
            services.AddScoped<IGrupoExtraRepositorio, GrupoExtraRepositorio>();
            services.AddScoped<IExtraRepositorio, ExtraRepositorio>();
            services.AddScoped<IEmpresaRepositorio, EmpresaRepositorio>();
            services.AddScoped<IPedidoRepositorio, PedidoRepositorio>();
            services.AddScoped<ITamanhoRepositorio, TamanhoRepositorio>();
            services.AddScoped<IFormaPagamentoRepositorio, FormaPagamentoRepositorio>();
            services.AddScoped<ITaxaEntregaRegraRepositorio, TaxaEntregaRegraRepositorio>();
            services.AddScoped<IPedidoRepositorioImportacao, PedidoRepositorioImportacao>();
            services.AddScoped<IMesaRepositorio, MesaRepositorio>();
            services.AddScoped<IComboRepositorio, ComboRepositorio>();
            services.AddScoped<IRastreioRepositorio, RastreioRepositorio>();
            services.AddScoped<Interface.ITaxaEntregaRepositorio, Repositorio.TaxaEntregaRepositorio>();
            services.AddScoped<IClienteLojaRepositorio, ClienteLojaRepositorio>();
            services.AddScoped<IPlaceDetailsCatalogRepository, PlaceDetailsCatalogRepository>();
            services.AddScoped<IPlaceAutocompleteCatalogRepository, PlaceAutocompleteCatalogRepository>();
            services.AddScoped<IEnderecoSolicitacaoRepositorio, EnderecoSolicitacaoRepositorio>();
            services.AddScoped<IVersaoProdRepositorio, VersaoProdRepositorio>();
            services.AddScoped<ZaldeLia.Dados.Repositorios.Interfaces.IMonitoramentoRepositorio, ZaldeLia.Dados.Repositorios.MonitoramentoRepositorio>();
            // Returning the same collection lets the caller chain further Add calls.
            return services;
        }
    }
}
