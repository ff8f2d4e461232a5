/*
 * Defines the Rhino plugin that hosts both commands; OnLoad reports success, and LoadLibraries is
 * a hook run once per session.
 */
using System;

namespace TerrainMesh
{
    public class CompilerPlugin : Rhino.PlugIns.PlugIn
    {
        static bool librariesLoaded;

        protected override Rhino.PlugIns.LoadReturnCode
          OnLoad(ref string errorMessage)
        {
            string command = string.Empty;

            if (!String.IsNullOrEmpty(command))
            {
                Rhino.RhinoApp.WriteLine(command);
            }

            return Rhino.PlugIns.LoadReturnCode.Success;
        }

        internal static void LoadLibraries()
        {
            // The flag is static, so it is shared by both commands and only the first call gets
            // past this check.
            if (librariesLoaded) return;
            librariesLoaded = true;
        }
    }
}
