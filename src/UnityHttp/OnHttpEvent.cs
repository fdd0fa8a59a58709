/*
 * Delegate called with the HttpRequest that an event concerns.
 */
namespace UnityHttp
{
	public delegate void OnHttpEvent(HttpRequest request);
}
