// Stand-in for the maker's GALREVAN.Framework.ApiUtils request helper and the sign-in service
// behind it: the signed-in user is read from the X-User-Application-Id header (the user's own
// application), the caller's chosen application from the optional X-Application-Id header.
using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.ApiUtils.Utils
{
	public class RequestUser
	{
		public Guid ApplicationId { get; set; }
	}

	public interface IHttpRequestHelper
	{
		/// <summary>The signed-in user, or null where nobody is signed in.</summary>
		RequestUser GetUser(HttpRequest request);

		/// <summary>The application the caller asks for, or null to use the user's own.</summary>
		Guid? GetApplicationId(HttpRequest request);
	}

	public class HttpRequestHelper : IHttpRequestHelper
	{
		public RequestUser GetUser(HttpRequest request)
		{
			return ReadGuid(request, "X-User-Application-Id") is Guid applicationId
				? new RequestUser { ApplicationId = applicationId }
				: null;
		}

		public Guid? GetApplicationId(HttpRequest request)
		{
			return ReadGuid(request, "X-Application-Id");
		}

		private static Guid? ReadGuid(HttpRequest request, string header)
		{
			return Guid.TryParse(request.Headers[header], out var value) ? value : null;
		}
	}
}
