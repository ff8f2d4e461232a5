// A plain stand-in for Rhino and RhinoCommon, which can't be had here: the members the plug-in and
// its scripts call, the scripts run on IronPython, and Rhino's part as a console program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace Rhino
{
    public class RhinoDoc
    {
        internal static RhinoDoc ActiveDoc;

        public ObjectTable Objects { get; } = new ObjectTable();
    }

    public static class RhinoApp
    {
        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        public static void WriteLine(string format, object arg0)
        {
            Console.WriteLine(format, arg0);
        }

        public static void Main(string[] args)
        {
            Run(args);
        }

        public static RhinoDoc Run(string[] args)
        {
            Type[] types = Assembly.LoadFrom(args[0]).GetTypes();
            PlugIn plugIn = (PlugIn)Activator.CreateInstance(types.First(t => t.IsSubclassOf(typeof(PlugIn))));
            string errorMessage = string.Empty;
            if (plugIn.OnLoad(ref errorMessage) != LoadReturnCode.Success)
            {
                WriteLine(errorMessage);
                return null;
            }
            List<Command> commands = types.Where(t => t.IsSubclassOf(typeof(Command))).Select(t => (Command)Activator.CreateInstance(t)).ToList();
            RhinoDoc doc = RhinoDoc.ActiveDoc = new RhinoDoc();
            foreach (string line in args.Length > 1 ? File.ReadAllLines(args[1]) : new string[0])
            {
                double[] xyz = line.Split(',').Select(double.Parse).ToArray();
                doc.Objects.AddPoint(new Point3d(xyz[0], xyz[1], xyz[2]));
            }
            string name;
            while ((name = Console.ReadLine()) != null)
            {
                Command command = commands.Find(c => c.EnglishName == name);
                if (command == null)
                    WriteLine("Unknown command: {0}", name);
                else
                    command.RunCommand(doc, RunMode.Interactive);
            }
            return doc;
        }
    }
}

namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        Success
    }

    public abstract class PlugIn
    {
        protected internal virtual LoadReturnCode OnLoad(ref string errorMessage)
        {
            return LoadReturnCode.Success;
        }
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Cancel,
        Failure
    }

    public enum RunMode
    {
        Interactive
    }

    public enum Style
    {
        ScriptRunner
    }

    public class CommandStyleAttribute : Attribute
    {
        public CommandStyleAttribute(Style style)
        {
        }
    }

    public abstract class Command
    {
        public abstract string EnglishName { get; }

        protected internal abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    }
}

namespace Rhino.Runtime
{
    public class PythonScript
    {
        static ScriptEngine s_engine;
        internal ScriptScope m_scope;

        public static PythonScript Create()
        {
            if (s_engine == null)
            {
                s_engine = Python.CreateEngine();
                s_engine.Runtime.LoadAssembly(typeof(PythonScript).Assembly);
            }
            return new PythonScript { m_scope = s_engine.CreateScope() };
        }

        public PythonCompiledCode Compile(string code)
        {
            try
            {
                return new PythonCompiledCode { m_code = s_engine.CreateScriptSourceFromString(code, SourceCodeKind.Statements).Compile() };
            }
            catch (SyntaxErrorException e)
            {
                RhinoApp.WriteLine(e.Message);
                return null;
            }
        }

        public RhinoDoc ScriptContextDoc
        {
            set { Python.CreateModule(s_engine, "scriptcontext").SetVariable("doc", value); }
        }

        public void SetVariable(string name, object value)
        {
            m_scope.SetVariable(name, value);
        }
    }

    public class PythonCompiledCode
    {
        internal CompiledCode m_code;

        public void Execute(PythonScript script)
        {
            m_code.Execute(script.m_scope);
        }
    }
}

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString()
        {
            return X + "," + Y + "," + Z;
        }
    }

    public class Point
    {
        public Point3d Location { get; internal set; }
    }

    public struct MeshFace
    {
        public int A, B, C;
    }

    public class MeshFaceList : List<MeshFace>
    {
        public int AddFace(int a, int b, int c)
        {
            Add(new MeshFace { A = a, B = b, C = c });
            return Count - 1;
        }
    }

    public class Mesh
    {
        public List<Point3d> Vertices { get; } = new List<Point3d>();
        public MeshFaceList Faces { get; } = new MeshFaceList();
    }
}

namespace Rhino.DocObjects
{
    public enum ObjectType
    {
        Point,
        Mesh
    }

    public class ObjRef
    {
        internal ObjectType m_type;
        internal object m_geometry;

        public Point Point()
        {
            return m_geometry as Point;
        }

        public Mesh Mesh()
        {
            return m_geometry as Mesh;
        }
    }

    public class ObjectTable : List<ObjRef>
    {
        public Guid AddPoint(Point3d point)
        {
            return Add(ObjectType.Point, new Point { Location = point }, "point " + point);
        }

        public Guid AddMesh(Mesh mesh)
        {
            return Add(ObjectType.Mesh, mesh, "mesh with " + mesh.Vertices.Count + " vertices and " + mesh.Faces.Count + " faces");
        }

        Guid Add(ObjectType type, object geometry, string text)
        {
            Add(new ObjRef { m_type = type, m_geometry = geometry });
            RhinoApp.WriteLine("Added " + text);
            // RhinoCommon returns the id of the object it added, but this stub makes a fresh Guid
            // that is not kept with the object.
            return Guid.NewGuid();
        }
    }
}

namespace Rhino.Input
{
    public static class RhinoGet
    {
        /// <summary>
        /// Rhino lets the user pick objects, but this stub asks nothing: it returns every object of
        /// the filter type in the active document and cancels when there is none.
        /// </summary>
        public static Result GetMultipleObjects(string prompt, bool acceptNothing, ObjectType filter, out ObjRef[] rhObjects)
        {
            rhObjects = RhinoDoc.ActiveDoc.Objects.FindAll(o => o.m_type == filter).ToArray();
            return Selected(prompt, rhObjects.Length);
        }

        public static Result GetOneObject(string prompt, bool acceptNothing, ObjectType filter, out ObjRef rhObject)
        {
            // Instead of letting the user pick, this stub takes the most recently added object of
            // the filter type.
            rhObject = RhinoDoc.ActiveDoc.Objects.FindLast(o => o.m_type == filter);
            return Selected(prompt, rhObject == null ? 0 : 1);
        }

        static Result Selected(string prompt, int count)
        {
            Console.WriteLine("{0}: {1} object(s) selected", prompt, count);
            return count > 0 ? Result.Success : Result.Cancel;
        }

        public static Result GetInteger(string prompt, bool acceptNothing, ref int outputNumber)
        {
            // Rhino prompts on its command line, but this stub reads a console line: end of input
            // cancels, and an empty line keeps the default shown.
            Console.Write("{0} <{1}>: ", prompt, outputNumber);
            string line = Console.ReadLine();
            if (line == null)
                return Result.Cancel;
            if (line.Length == 0)
                return Result.Success;
            return int.TryParse(line, out outputNumber) ? Result.Success : Result.Failure;
        }
    }
}
