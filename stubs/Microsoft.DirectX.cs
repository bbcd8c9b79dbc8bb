// Stand-in for Managed DirectX (Microsoft.DirectX), which no registry serves and which can't run
// here. The code imports its namespace without using any type of it, so the namespace is empty.
namespace Microsoft.DirectX
{
}
