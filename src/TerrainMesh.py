import Rhino
import scriptcontext


def elevation(points, x, y):
    total = 0.0
    weights = 0.0
    for point in points:
        distance2 = (point.X - x) ** 2 + (point.Y - y) ** 2
        if distance2 == 0:
            return point.Z
        total += point.Z / distance2
        weights += 1.0 / distance2
    return total / weights


def terrain_mesh():
    result, objrefs = Rhino.Input.RhinoGet.GetMultipleObjects("Select points", False, Rhino.DocObjects.ObjectType.Point)
    if result != Rhino.Commands.Result.Success:
        return
    result, cells = Rhino.Input.RhinoGet.GetInteger("Number of cells along each side", False, 10)
    if result != Rhino.Commands.Result.Success:
        return
    if cells < 1:
        Rhino.RhinoApp.WriteLine("The number of cells must be at least 1.")
        return
    points = [objref.Point().Location for objref in objrefs]
    x0 = min(point.X for point in points)
    y0 = min(point.Y for point in points)
    dx = (max(point.X for point in points) - x0) / cells
    dy = (max(point.Y for point in points) - y0) / cells
    mesh = Rhino.Geometry.Mesh()
    for j in range(cells + 1):
        for i in range(cells + 1):
            x = x0 + i * dx
            y = y0 + j * dy
            mesh.Vertices.Add(Rhino.Geometry.Point3d(x, y, elevation(points, x, y)))
    for j in range(cells):
        for i in range(cells):
            a = j * (cells + 1) + i
            mesh.Faces.AddFace(a, a + 1, a + cells + 2)
            mesh.Faces.AddFace(a, a + cells + 2, a + cells + 1)
    scriptcontext.doc.Objects.AddMesh(mesh)


if __name__ == "__main__":
    terrain_mesh()
