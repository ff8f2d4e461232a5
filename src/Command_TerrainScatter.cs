/*
 * Runs the TerrainScatter Rhino command the same way, from the "TerrainScatter" entry of the
 * "ScriptCode" resource. Its code and flow match the TerrainMesh command, except for the resource
 * name and the Guid used for decryption. Decrypting and compiling happen once, and later runs
 * reuse the cached script and compiled code.
 */
using System;
using Rhino;
using Rhino.Commands;

using System.Security.Cryptography;  // AES

namespace TerrainMesh
{
    /// <summary>
    /// Run a Python command
    /// </summary>
    [System.Runtime.InteropServices.Guid("91f7dba7-090a-227c-d732-3cbe2df83faf")]
    [CommandStyle(Style.ScriptRunner)]
    public class Command_TerrainScatter : Rhino.Commands.Command
    {
        /// <summary>
        /// Cached after the first run, so the resource is decrypted and compiled at most once for
        /// each successful load.
        /// </summary>
        Rhino.Runtime.PythonScript m_script;
        Rhino.Runtime.PythonCompiledCode m_compiledCode;

        public override string EnglishName { get { return "TerrainScatter"; } }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            CompilerPlugin.LoadLibraries();

            if (m_compiledCode == null)
            {
                System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ScriptCode", System.Reflection.Assembly.GetExecutingAssembly());
                // A missing entry returns null, which makes DecryptString throw instead of
                // reaching the failure message below.
                string encryptedCode = resourceManager.GetString("TerrainScatter");

                string code = DecryptString(encryptedCode);

                m_script = Rhino.Runtime.PythonScript.Create();
                m_compiledCode = m_script.Compile(code);
            }

            // A failed compile leaves m_compiledCode null, so this run returns Failure and the
            // next run repeats the load.
            if (m_compiledCode == null)
            {
                Rhino.RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
                return Rhino.Commands.Result.Failure;
            }

            // The document is rebound on every run because the cached script can outlive the
            // document it first ran in.
            m_script.ScriptContextDoc = doc;
            m_script.SetVariable("__name__", "__main__");
            m_compiledCode.Execute(m_script);

            return Rhino.Commands.Result.Success;
        }
        /// <param name="text">text is the inputstring</param>
        private string DecryptString(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            if (text.Length == 0)
                return string.Empty;

            byte[] inputBytes =
                Convert.FromBase64String(text);

            RijndaelManaged myRijndael = new RijndaelManaged()
            {
                KeySize = 128,
                BlockSize = 128,
            };

            // Decryption only works with this exact Guid, which is also the class attribute,
            // because its 16 bytes are used as both the key and the IV.
            Guid myGuid = Guid.Parse("91f7dba7-090a-227c-d732-3cbe2df83faf");
            myRijndael.Key = myGuid.ToByteArray();
            myRijndael.IV = myGuid.ToByteArray();
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform decryptTransform =
                myRijndael.CreateDecryptor();

            // Any mismatch in the key, IV or padding causes this call to throw
            // CryptographicException rather than return data.
            byte[] outputBytes =
                decryptTransform.TransformFinalBlock(inputBytes, 0, inputBytes.Length);

            // Turns the decrypted bytes into the Python source text as UTF-8.
            return System.Text.Encoding.UTF8.GetString(outputBytes);
        }
    }
}
