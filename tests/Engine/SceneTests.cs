using System;
using System.IO;
using Animation;
using App.Geometry;
using Engine.Resources;
using PELRIVIK.Core;
using Primitives;
using tangible.Melvivio.Scene;
using Xunit;

namespace Melvivio.Tests.Engine
{
  public class SceneTests
  {
    static readonly double HalfView = Math.Tan(Math.PI / 8d);

    static void AssertVector(double x, double y, double z, Vector3 actual, double tolerance = 1e-4)
    {
      Assert.Equal(x, actual.X, tolerance);
      Assert.Equal(y, actual.Y, tolerance);
      Assert.Equal(z, actual.Z, tolerance);
    }

    static void AssertBounds(Vector3 min, Vector3 max, BoundingBox actual)
    {
      AssertVector(min.X, min.Y, min.Z, actual.BottomLeft);
      AssertVector(max.X, max.Y, max.Z, actual.TopRight);
    }

    static string TempFolder()
    {
      string folder = Path.Combine(Path.GetTempPath(), "melvivio-scene-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      return folder;
    }

    /// <summary>
    /// box.obj and box.mtl: group "box", a 2 x 3 x 4 block of six quads in material Blue, and
    /// group "roof", one triangle without a material reaching up to z 6.
    /// </summary>
    static string WriteObj(string folder)
    {
      File.WriteAllText(Path.Combine(folder, "box.mtl"), "newmtl Blue\nKa 0 0 0.2\nKd 0 0 1\n");
      string path = Path.Combine(folder, "box.obj");
      File.WriteAllText(path, string.Join("\n",
        "mtllib box.mtl",
        "v 0 0 0", "v 2 0 0", "v 2 3 0", "v 0 3 0",
        "v 0 0 4", "v 2 0 4", "v 2 3 4", "v 0 3 4",
        "v 1 1.5 6",
        "g box",
        "usemtl Blue",
        "f 1 4 3 2", "f 5 6 7 8", "f 1 2 6 5", "f 2 3 7 6", "f 3 4 8 7", "f 4 1 5 8",
        "g roof",
        "f 5 6 9",
        ""));
      return path;
    }

    /// <summary>
    /// A 3DS chunk: its id, its length including the six header bytes, then the body.
    /// </summary>
    static byte[] Chunk(ushort id, Action<BinaryWriter> body)
    {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream);
      writer.Write(id);
      writer.Write(0u);
      body(writer);
      writer.Flush();
      byte[] bytes = stream.ToArray();
      BitConverter.GetBytes((uint)bytes.Length).CopyTo(bytes, 2);
      return bytes;
    }

    static void Name(BinaryWriter writer, string name)
    {
      writer.Write(System.Text.Encoding.ASCII.GetBytes(name + "\0"));
    }

    /// <summary>
    /// A 3DS file with material "Red" and object "Wedge": a tetrahedron with corners at the origin
    /// and 2 along x, 3 along y and 4 along z of the file, its four faces in Red. With
    /// splitVertices the corners come in three vertex chunks of 2, 1 and 1.
    /// </summary>
    static byte[] ThreeDs(bool splitVertices = false)
    {
      float[] corners = { 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, 4 };
      ushort[] faces = { 0, 2, 1, 0, 1, 3, 1, 2, 3, 2, 0, 3 };
      return Chunk(0x4D4D, main =>
      {
        main.Write(Chunk(0x0002, w => w.Write(3)));
        main.Write(Chunk(0x3D3D, editor =>
        {
          editor.Write(Chunk(0x3D3E, w => w.Write(3)));
          editor.Write(Chunk(0xAFFF, material =>
          {
            material.Write(Chunk(0xA000, w => Name(w, "Red")));
            material.Write(Chunk(0xA020, w => w.Write(Chunk(0x0011, c => c.Write(new byte[] { 255, 0, 0 })))));
          }));
          editor.Write(Chunk(0x4000, block =>
          {
            Name(block, "Wedge");
            block.Write(Chunk(0x4100, mesh =>
            {
              int[] starts = splitVertices ? new[] { 0, 2, 3, 4 } : new[] { 0, 4 };
              for (int c = 0; c + 1 < starts.Length; c++)
              {
                int from = starts[c], to = starts[c + 1];
                mesh.Write(Chunk(0x4110, w =>
                {
                  w.Write((ushort)(to - from));
                  for (int i = from * 3; i < to * 3; i++)
                    w.Write(corners[i]);
                }));
              }
              mesh.Write(Chunk(0x4120, w =>
              {
                w.Write((ushort)4);
                for (int i = 0; i < faces.Length; i += 3)
                {
                  w.Write(faces[i]);
                  w.Write(faces[i + 1]);
                  w.Write(faces[i + 2]);
                  w.Write((ushort)7);
                }
                w.Write(Chunk(0x4130, group =>
                {
                  Name(group, "Red");
                  group.Write((ushort)4);
                  for (ushort i = 0; i < 4; i++)
                    group.Write(i);
                }));
              }));
            }));
          }));
        }));
      });
    }

    [Fact]
    public void ObjWithItsMtlAnd3dsLoadIntoMeshesWithTheirCountsMaterialsAndBounds()
    {
      string folder = TempFolder();
      try
      {
        var obj = new Model(WriteObj(folder));
        Assert.Equal("box", obj.Name);
        Assert.Equal(new[] { "box", "roof" }, obj.Sources.ConvertAll(source => ((ObjGeometry)source).Name));
        var box = (ObjGeometry)obj.Sources[0];
        var roof = (ObjGeometry)obj.Sources[1];
        // Corners shared by the quads are stored once; each quad gives two triangles.
        Assert.Equal(8, box.VertexCount);
        Assert.Equal(12, box.FaceCount);
        Assert.Equal(3, roof.VertexCount);
        Assert.Equal(1, roof.FaceCount);
        Assert.Equal("Blue", box.Material.Name);
        Assert.Equal(1f, box.Material.Diffuse.Blue);
        Assert.Equal(0f, box.Material.Diffuse.Red);
        Assert.Equal(0.2f, box.Material.Ambient.Blue);
        Assert.Same(obj.Material, roof.Material);
        Assert.Contains(box.Material, obj.Materials);
        AssertBounds(new Vector3(0, 0, 0), new Vector3(2, 3, 6), obj.AABB);

        string path = Path.Combine(folder, "wedge.3ds");
        File.WriteAllBytes(path, ThreeDs());
        var threeDs = new Model(path);
        var wedge = (ObjGeometry)Assert.Single(threeDs.Sources);
        Assert.Equal("Wedge", wedge.Name);
        Assert.Equal(4, wedge.VertexCount);
        Assert.Equal(4, wedge.FaceCount);
        Assert.Equal("Red", wedge.Material.Name);
        Assert.Equal(1f, wedge.Material.Diffuse.Red);
        // The file's (x, y, z) is read as (x, z, -y).
        AssertBounds(new Vector3(0, 0, -3), new Vector3(2, 4, 0), threeDs.AABB);

        // Corners split over several chunks are all read, and so are the faces after them.
        path = Path.Combine(folder, "parts.3ds");
        File.WriteAllBytes(path, ThreeDs(true));
        var parts = (ObjGeometry)Assert.Single(new Model(path).Sources);
        Assert.Equal(4, parts.VertexCount);
        Assert.Equal(4, parts.FaceCount);
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    [Fact]
    public void BadModelFilesFailAsTheirLoaderSays()
    {
      string folder = TempFolder();
      try
      {
        // The face names a vertex the file does not have: the OBJ loader logs it and keeps no face.
        string obj = Path.Combine(folder, "bad.obj");
        File.WriteAllText(obj, "v 0 0 0\nv 1 0 0\nf 1 2 3\n");
        Assert.Throws<InvalidDataException>(() => new Model(obj));

        string threeDs = Path.Combine(folder, "bad.3ds");
        File.WriteAllBytes(threeDs, Chunk(0x3D3D, w => w.Write(3)));
        Assert.Equal("Not a proper 3DS file.", Assert.Throws<ApplicationException>(() => new Model(threeDs)).Message);

        string stl = Path.Combine(folder, "part.stl");
        File.WriteAllText(stl, "solid part\nendsolid part\n");
        Assert.Throws<NotSupportedException>(() => new Model(stl));
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    [Fact]
    public void BoxAndCylinderBoundsFollowTheirSizesAndPlacement()
    {
      using (new GlContext())
      {
        var box = new Shapes.Box(2f, 4f, 6f, new Vector3(10, 0, 0));
        AssertBounds(new Vector3(9, -2, -3), new Vector3(11, 2, 3), box.GetBounds());
        // A new size is measured again, as the selection indicator is resized to its model.
        box.Width = 8f;
        AssertBounds(new Vector3(6, -2, -3), new Vector3(14, 2, 3), box.GetBounds());

        // Along Z, Width and Height across it; turned a quarter about Y it lies along X.
        var cylinder = new Shapes.Cylinder(4f, 2f, 10f);
        AssertBounds(new Vector3(-2, -1, -5), new Vector3(2, 1, 5), cylinder.GetBounds());
        cylinder.Coordinates = new Coordinates(new Pose(new Vector3(10, 0, 0), new Angles2(0d, Math.PI / 2, 0d, ShaderKind.Default)));
        AssertBounds(new Vector3(5, -1, -2), new Vector3(15, 1, 2), cylinder.GetBounds());
        box.Dispose();
        cylinder.Dispose();
      }
    }

    /// <summary>
    /// The nodes under a camera 20 before the origin looking along +Y with Z up (45 degrees, near
    /// 1, far 100), in a viewport over all but the left 16 pixels of a 64 x 64 window, rendered
    /// once so the viewport and camera know their area: x 16 to 64, y 0 to 64.
    /// </summary>
    static Panel Render(out Viewport viewport, out CameraNode camera, params Canvas2[] nodes)
    {
      var panel = new Panel("Panel", 64, 64, "Test") { InputContext = new InputContext() };
      viewport = new Viewport(16f, 0f, null, 1f);
      camera = new CameraNode(new PerspectiveLens(45f, 0f, 1f, 100f), Coordinates.Create(new Trajectory(new Vector3(0, -20, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 1))), "Camera");
      camera.Add(nodes);
      viewport.Add(camera);
      panel.Add(viewport);
      panel.Render();
      return panel;
    }

    [Fact]
    public void PressInTheViewportHitsTheNearestNodeFirstAndReportsItsFace()
    {
      string folder = TempFolder();
      using (new GlContext())
      {
        // The model spans x -1 to 1, y -8 to -5, z -3 to 3; the box behind it y 4 to 6.
        var model = new Model(WriteObj(folder)) { Coordinates = Coordinates.Create(new Vector3(-1, -8, -3)) };
        var behind = new Shapes.Box(2f, 2f, 2f, new Vector3(0, 5, 0));
        var ignored = new Shapes.Box(4f, 4f, 4f, new Vector3(0, 0, 0)) { Collidable = false };
        Viewport viewport;
        CameraNode camera;
        var panel = Render(out viewport, out camera, behind, ignored, model);
        try
        {
          var mouse = panel.InputContext.Mouse;
          mouse.X.Value = 40f;
          mouse.Y.Value = 32f;
          mouse.Buttons[0].SetDown(true);
          mouse.Buttons[0].SetDown(false);

          Assert.Equal(2, viewport.Hits.Count);
          Assert.Same(model, viewport.Hits[0].Node);
          Assert.Equal(BoundingBox.BoxFace.Bottom, viewport.Hits[0].Side);
          AssertVector(0, -8, 0, viewport.Hits[0].Point);
          Assert.Same(behind, viewport.Hits[1].Node);
          Assert.Equal(BoundingBox.BoxFace.Bottom, viewport.Hits[1].Side);
        }
        finally
        {
          // Viewports stay subscribed to every button press.
          viewport.Visible = false;
          model.Dispose();
          behind.Dispose();
          ignored.Dispose();
          Directory.Delete(folder, true);
        }
      }
    }

    [Fact]
    public void CameraUnprojectMapsViewportPixelsOntoItsNearAndFarPlanes()
    {
      using (new GlContext())
      {
        Viewport viewport;
        CameraNode camera;
        Render(out viewport, out camera);
        viewport.Visible = false;

        // The middle of the area lies on the line of sight, the corners on the frustum's edges;
        // the area is 48 wide and 64 high.
        AssertVector(0, -19, 0, camera.Unproject(new Vector3(40, 32, 0)));
        AssertVector(-0.75 * HalfView, -19, -HalfView, camera.Unproject(new Vector3(16, 0, 0)));
        AssertVector(75 * HalfView, 80, 100 * HalfView, camera.Unproject(new Vector3(64, 64, 1)), 1e-3);
      }
    }
  }
}
