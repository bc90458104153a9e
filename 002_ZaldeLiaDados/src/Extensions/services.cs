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
            // One context instance is built here and shared by every scope for the app's lifetime.
            services.AddSingleton(new ZaldeLiaDbContext());

            services.AddScoped<EmpresaRepositorio>();
            
            return services;
        }
    }
}
