// Stands in for the Facebook SDK's HttpMethod: the verb of a graph request.
namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}
}
