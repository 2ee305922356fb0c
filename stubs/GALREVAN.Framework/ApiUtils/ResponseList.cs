// Stand-in for the maker's GALREVAN.Framework.ApiUtils envelope of an answer that is a list.
namespace GALREVAN.Framework.ApiUtils.Responses
{
	public class ResponseList<T> : ResponseObject<List<T>>
	{
	}
}
