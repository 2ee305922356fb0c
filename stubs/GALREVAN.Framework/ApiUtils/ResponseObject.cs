// Stand-in for the maker's GALREVAN.Framework.ApiUtils response envelope: the answer's data, or
// the message of the error that stopped the request.
namespace GALREVAN.Framework.ApiUtils.Responses
{
	public class ResponseObject<T>
	{
		public T Data { get; set; }
		public string Message { get; set; }
	}
}
