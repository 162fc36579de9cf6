// Stand-in for the Boo / UnityScript language runtime that the engine's script compiler brought
// along: only the string concatenation the scripts call, and the namespaces they import.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, object rhs) => lhs + rhs;
    }
}

namespace UnityScript.Lang
{
}
