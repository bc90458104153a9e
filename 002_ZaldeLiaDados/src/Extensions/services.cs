using ZaldeLia.Core;
using ZaldeLia.Dados.Context;
using ZaldeLia.Dados.Repositorios;
using Microsoft.Extensions.DependencyInjection;

namespace ZaldeLia.Dados.Extensions
{
    public static class services
    {
        public static IServiceCollection AddDadosServices(this IServiceCollection services)
        {
            // A new context instance is built for each scope and disposed with it.
            services.AddScoped(_ => new ZaldeLiaDbContext());

            services.AddScoped<EmpresaRepositorio>();
            
            return services;
        }
    }
}
