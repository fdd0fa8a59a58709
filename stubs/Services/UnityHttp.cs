// Stand-in for the UnityHttp plug-in: the request type that src's UnityHttp.OnHttpEvent names.
namespace UnityHttp {
	public class HttpRequest { }
}
