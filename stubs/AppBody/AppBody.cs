// Stand-in for the AppBody library: src/ only imports the namespace and uses nothing from it.
namespace AppBody
{
}
