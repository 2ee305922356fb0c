// Stand-in for the maker's GALREVAN.Framework.ApiUtils service registration.
using GALREVAN.Framework.ApiUtils.Utils;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Framework.ApiUtils.Extensions
{
	public static class ServiceCollectionExtensions
	{
		public static IServiceCollection AddHttpRequestHelper(this IServiceCollection services)
		{
			return services.AddSingleton<IHttpRequestHelper, HttpRequestHelper>();
		}
	}
}
