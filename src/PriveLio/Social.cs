// PlatformUI imports these namespaces; nothing in them is used.
namespace PriveLio.Social.Share {
}
