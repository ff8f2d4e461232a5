import Rhino
import scriptcontext
import System


def terrain_scatter():
    result, objref = Rhino.Input.RhinoGet.GetOneObject("Select terrain mesh", False, Rhino.DocObjects.ObjectType.Mesh)
    if result != Rhino.Commands.Result.Success:
        return
    result, count = Rhino.Input.RhinoGet.GetInteger("Number of points", False, 10)
    if result != Rhino.Commands.Result.Success:
        return
    if count < 1:
        Rhino.RhinoApp.WriteLine("The number of points must be at least 1.")
        return
    mesh = objref.Mesh()
    triangles = []
    total = 0.0
    for face in mesh.Faces:
        a = mesh.Vertices[face.A]
        b = mesh.Vertices[face.B]
        c = mesh.Vertices[face.C]
        area = abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2
        triangles.append((a, b, c, area))
        total += area
    random = System.Random()
    for n in range(count):
        left = random.NextDouble() * total
        for a, b, c, area in triangles:
            left -= area
            if left < 0:
                break
        u = random.NextDouble()
        v = random.NextDouble()
        if u + v > 1:
            u = 1 - u
            v = 1 - v
        scriptcontext.doc.Objects.AddPoint(Rhino.Geometry.Point3d(
            a.X + (b.X - a.X) * u + (c.X - a.X) * v,
            a.Y + (b.Y - a.Y) * u + (c.Y - a.Y) * v,
            a.Z + (b.Z - a.Z) * u + (c.Z - a.Z) * v))


if __name__ == "__main__":
    terrain_scatter()
