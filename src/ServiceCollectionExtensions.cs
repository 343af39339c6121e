using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Dictionary.CarBrands.Client
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Register Car Brands Domain Service Client Components to the application
        /// </summary>
        /// <param name="services">Service Collection</param>
        /// <param name="configuration">Configuration holding the Car Brands service settings</param>
        public static IServiceCollection RegisterCarBrandsClientComponents(this IServiceCollection services, IConfiguration configuration)
        {
            // If the section is absent, Get returns null and that null is registered as the
            // default settings.
            var settings = configuration.GetSection("CarBrandServiceSettings").Get<CarBrandServiceSettings>();
            services.AddSingleton<CarBrandServiceSettings>(settings);
            // Scoped lifetime yields one client per request scope, so header changes stay within
            // that scope.
            services.AddScoped<ICarBrandsServiceClient, CarBrandsServiceClient>();
            return services;
        }
    }
}
