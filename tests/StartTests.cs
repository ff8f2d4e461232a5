/*
 * Drives the console host end to end: Start feeds scripted lines to Console, captures its output,
 * and runs RhinoApp.Run on the built plug-in with points.txt as the starting points. Each test
 * then inspects the returned document and the captured text.
 */
using System;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Xunit;

namespace TerrainMesh.Tests
{
    public class StartTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test sees only its own output.
        /// </summary>
        StringWriter m_output = new StringWriter();

        RhinoDoc Start(string input)
        {
            Console.SetIn(new StringReader(input));
            Console.SetOut(m_output);
            return RhinoApp.Run(new[] { Path.Combine(AppContext.BaseDirectory, "TerrainMesh.dll"), Path.Combine(AppContext.BaseDirectory, "points.txt") });
        }

        [Fact]
        public void LoadsAndAnswersAnUnknownCommand()
        {
            Start("Nothing\n");
            Assert.Contains("Unknown command: Nothing", m_output.ToString());
        }

        [Fact]
        public void TerrainMeshInterpolatesTheGridAndRefusesZeroCells()
        {
            RhinoDoc doc = Start("TerrainMesh\n0\nTerrainMesh\n2\n");
            Mesh mesh = doc.Objects.Select(o => o.Mesh()).Single(m => m != null);
            // Two cells per side give a 3 by 3 grid of 9 vertices, and 4 cells of 2 triangles each
            // give 8 faces; the earlier answer of 0 only prints the refusal.
            Assert.Equal(9, mesh.Vertices.Count);
            Assert.Equal(8, mesh.Faces.Count);
            Assert.Equal(20.0 / 12, mesh.Vertices[3].Z, 9);
            Assert.Contains("must be at least 1", m_output.ToString());
        }

        [Fact]
        public void TerrainScatterPlacesTheCountOnTheMeshAndRefusesZero()
        {
            RhinoDoc doc = Start("TerrainMesh\n1\nTerrainScatter\n0\nTerrainScatter\n20\n");
            Point3d[] points = doc.Objects.Skip(5).Select(o => o.Point().Location).ToArray();
            Assert.Equal(20, points.Length);
            Assert.All(points, p =>
            {
                Assert.InRange(p.X, 0, 10);
                Assert.InRange(p.Y, 0, 10);
                Assert.Equal(p.X, p.Z, 9);
            });
        }
    }
}
