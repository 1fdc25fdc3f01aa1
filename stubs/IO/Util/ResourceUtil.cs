// Stand-in for the host layout library: finds embedded resources in the loaded assemblies.
using System;
using System.IO;
using System.Reflection;

namespace iText.IO.Util {
    public static class ResourceUtil {
        /// <summary>The manifest resource of that name in a loaded assembly; null when none has it.</summary>
        public static Stream GetResourceStream(String name) {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                if (assembly.IsDynamic) {
                    continue;
                }
                Stream stream = assembly.GetManifestResourceStream(name);
                if (stream != null) {
                    return stream;
                }
            }
            return null;
        }
    }
}
