/*
 * Round-trips models through SolFile's gzip-compressed project format inside a GL context and
 * checks what comes back. Each test writes its OBJ input into its own temporary folder, which the
 * constructor creates and Dispose deletes with everything in it. Models are placed the way the
 * editor places them through Turn, saved from one NodeGroup, disposed, then loaded into another
 * group. They are compared by name, reference, position, angles, scale, bounds, properties and
 * mesh links. The refusal test unzips a saved file with Unzipped, alters its bytes and rezips them
 * with Zip to get files that the loader has to reject.
 */
using System;
using System.IO;
using System.IO.Compression;
using App.Geometry;
using PELRIVIK.Core;
using tangible.Melvivio.Scene;
using Xunit;
using SolFile = global::Encoding.SolFile;

namespace Melvivio.Tests.Editor
{
  public class ProjectTests : IDisposable
  {
    /// <summary>
    /// A fresh GUID goes into the folder name, and xUnit builds a new instance for each test, so
    /// every test works in a folder of its own.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "melvivio-project-" + Guid.NewGuid().ToString("N"));

    public ProjectTests()
    {
      Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
      // The recursive delete also removes the OBJ and project files the test wrote.
      Directory.Delete(folder, true);
    }

    /// <summary>
    /// A 10 x 20 x 5 box with one corner at the origin, in quads.
    /// </summary>
    string BoxObj()
    {
      string path = Path.Combine(folder, "Box.obj");
      // Eight corner vertices span x 0 to 10, y 0 to 20 and z 0 to 5, and six quad faces use OBJ's
      // 1-based vertex indices.
      File.WriteAllText(path,
        "v 0 0 0\nv 10 0 0\nv 10 20 0\nv 0 20 0\nv 0 0 5\nv 10 0 5\nv 10 20 5\nv 0 20 5\n" +
        "f 1 4 3 2\nf 5 6 7 8\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n");
      return path;
    }

    /// <summary>
    /// The first instance's coordinates as MainPanel's LoadModels and DuplicateModel set them.
    /// </summary>
    static void Turn(Model model, Angles2 angles)
    {
      // The pose is built at the origin, so the instance coordinates hold only the angles. Each
      // test sets the model's position separately through model.Coordinates.
      var pose = new Pose(new Vector3(0d), angles);
      pose.RotateFirst = true;
      model.Instances[0].Coordinates = Coordinates.Create(pose);
    }

    static void AssertSame(Vector3 expected, Vector3 actual)
    {
      // Rounding both sides to 9 decimals absorbs the small errors that double arithmetic can
      // leave after a save and a load.
      Assert.Equal(expected.X, actual.X, 9);
      Assert.Equal(expected.Y, actual.Y, 9);
      Assert.Equal(expected.Z, actual.Z, 9);
    }

    /// <summary>
    /// The bounds are passed in because they were captured before the saved model was disposed.
    /// Position is read from the model's Coordinates, while angles and scale come from the first
    /// instance.
    /// </summary>
    static void AssertSamePlacement(Model expected, Model actual, BoundingBox bounds)
    {
      Assert.Equal(expected.Name, actual.Name);
      Assert.Equal(expected.Reference, actual.Reference);
      AssertSame(expected.Coordinates.Position, actual.Coordinates.Position);
      Angles2 angles = actual.Instances[0].Coordinates.Angles;
      Assert.Equal(expected.Instances[0].Coordinates.Angles.X, angles.X, 9);
      Assert.Equal(expected.Instances[0].Coordinates.Angles.Y, angles.Y, 9);
      Assert.Equal(expected.Instances[0].Coordinates.Angles.Z, angles.Z, 9);
      AssertSame(expected.Instances[0].Scale, actual.Instances[0].Scale);
      AssertSame(bounds.BottomLeft, actual.AABB.BottomLeft);
      AssertSame(bounds.TopRight, actual.AABB.TopRight);
    }

    [Fact]
    public void SavedProjectOpensWithTheSameModelsPlacementAndProperties()
    {
      using (new Melvivio.Tests.Engine.GlContext())
      {
        var models = new Animation.NodeGroup("Models");
        var box = new Model(BoxObj());
        models.Add(box);
        // The box gets a turn, a 1.5 scale, an offset position and non-default properties, so a
        // reload that dropped any one of them would fail an assertion below.
        Turn(box, new Angles2(0.5, 0d, 1.25, ShaderKind.Default));
        box.Instances[0].Scale = new Vector3(1.5);
        box.Coordinates = Coordinates.Create(new Vector3(12.5, -7.25, 3d));
        box.Properties.WallThickness = 2.5;
        box.Properties.SupportGenerators.Add("Grid");
        box.Properties.Elevated = false;
        box.Properties.HasBasePlate = true;

        // A linked copy as DuplicateModel makes it.
        var copy = new Model(box, true);
        copy.Name = "Box copy";
        copy.Reference = Guid.NewGuid().ToString();
        models.Add(copy);
        // The copy takes the box's angles and scale as new objects, and its Tag gets a
        // ModelProperties built from the box's. The test expects the later base-plate change to
        // reach the copy alone.
        Turn(copy, new Angles2(box.Instances[0].Coordinates.Angles));
        copy.Tag = new tangible.Melvivio.ModelProperties(box.Properties);
        copy.Instances[0].Scale = new Vector3(box.Instances[0].Scale);
        copy.Coordinates = Coordinates.Create(new Vector3(-20d, 4d, 0d));
        copy.Properties.HasBasePlate = false;

        // The bounds and the face count are read before the models are disposed, because the
        // comparisons after the load still need them.
        BoundingBox boxBounds = box.AABB, copyBounds = copy.AABB;
        int faces = ((global::Engine.Resources.ObjGeometry)box.Sources[0]).FaceCount;
        string path = Path.Combine(folder, "Job" + SolFile.Extension);
        SolFile.Save(path, models);
        // The originals are disposed before loading, which leaves the file as the only source of
        // the opened models.
        copy.Dispose();
        box.Dispose();

        var opened = new Animation.NodeGroup("Models");
        SolFile.Load(path, opened);

        // The models come back in the order they were added, with the box first and the copy
        // second.
        Assert.Equal(2, opened.Count);
        var openedBox = (Model)opened[0];
        var openedCopy = (Model)opened[1];
        AssertSamePlacement(box, openedBox, boxBounds);
        AssertSamePlacement(copy, openedCopy, copyBounds);
        // An equal face count shows that the mesh itself was reloaded and not only its placement.
        Assert.Equal(faces, ((global::Engine.Resources.ObjGeometry)openedBox.Sources[0]).FaceCount);

        Assert.Equal(2.5, openedBox.Properties.WallThickness);
        Assert.Equal(new[] { "Grid" }, openedBox.Properties.SupportGenerators);
        Assert.False(openedBox.Properties.Elevated);
        Assert.True(openedBox.Properties.HasBasePlate);
        // The copy's properties match the box's in everything except the base plate, which was
        // changed on the copy alone.
        Assert.Equal(2.5, openedCopy.Properties.WallThickness);
        Assert.Equal(new[] { "Grid" }, openedCopy.Properties.SupportGenerators);
        Assert.False(openedCopy.Properties.Elevated);
        Assert.False(openedCopy.Properties.HasBasePlate);

        // The copy comes back linked to the opened box's mesh, without one of its own.
        Assert.Empty(openedCopy.Sources);
        Assert.Single(openedCopy.Links);
        // The link's source must be the very object that is the opened box's first source, and its
        // Owner the opened box, so the link is resolved to the loaded model.
        Assert.Same(openedBox.Sources[0], openedCopy.Links[0].SourceEntity);
        Assert.Same(openedBox, openedCopy.Links[0].SourceEntity.Owner);

        openedCopy.Dispose();
        openedBox.Dispose();
      }
    }

    [Fact]
    public void FileThatIsNotAProjectIsRefused()
    {
      using (new Melvivio.Tests.Engine.GlContext())
      {
        var models = new Animation.NodeGroup("Models");
        var box = new Model(BoxObj());
        models.Add(box);
        Turn(box, null);
        box.Coordinates = Coordinates.Create(new Vector3(0d));
        string saved = Path.Combine(folder, "Job" + SolFile.Extension);
        SolFile.Save(saved, models);
        box.Dispose();
        // The saved gzip file is decompressed into raw bytes so that single bytes can be changed.
        byte[] content = Unzipped(saved);

        // Another magic than "SOL", a version after SolFile's 1.0.0.1, and an OBJ file.
        string other = Path.Combine(folder, "Other" + SolFile.Extension);
        // Each variant is cloned from the saved bytes, so it differs from a valid file in exactly
        // one byte.
        byte[] changed = (byte[])content.Clone();
        changed[0] = (byte)'T';
        Zip(other, changed);
        string newer = Path.Combine(folder, "Newer" + SolFile.Extension);
        changed = (byte[])content.Clone();
        changed[3] = 2;
        Zip(newer, changed);
        string obj = Path.Combine(folder, "Box" + SolFile.Extension);
        // The OBJ file keeps the project extension, so only its content can show that it is not a
        // project.
        File.Copy(BoxObj(), obj);

        // Each is refused with an error that reaches the caller, and no model is added.
        Func<string, Exception> refused = path =>
        {
          var opened = new Animation.NodeGroup("Models");
          // Record.Exception returns the thrown exception instead of failing, or null if nothing
          // is thrown. Each load uses a new empty group, so a count of zero shows nothing was
          // added before the error.
          Exception error = Record.Exception(() => SolFile.Load(path, opened));
          Assert.Equal(0, opened.Count);
          return error;
        };
        Assert.Equal("Wrong File!", refused(other).Message);
        Assert.Equal("Unknown File Version!", refused(newer).Message);
        // For the OBJ file only some exception is required, with no fixed message.
        Assert.NotNull(refused(obj));

        // The file as saved opens, and appends to the models already there.
        SolFile.Load(saved, models);
        // Load appends, so the group holds two models: the disposed box that was saved and the
        // model just loaded.
        Assert.Equal(2, models.Count);
        Assert.NotSame(models[0], models[1]);
        // The loaded model is a new object that keeps the saved name.
        Assert.Equal("Box", models[1].Name);
        ((Model)models[1]).Dispose();
      }
    }

    /// <summary>
    /// The box is never put in the saved group; only its linked copy and an unrelated model are
    /// saved.
    /// </summary>
    [Fact]
    public void ACopySavedWithoutItsModelIsLeftOutAndTheModelsAfterItOpen()
    {
      using (new Melvivio.Tests.Engine.GlContext())
      {
        var box = new Model(BoxObj());
        Turn(box, null);
        var copy = new Model(box, true);
        copy.Name = "Box copy";
        copy.Reference = Guid.NewGuid().ToString();
        Turn(copy, null);
        copy.Tag = new tangible.Melvivio.ModelProperties(box.Properties);
        copy.Coordinates = Coordinates.Create(new Vector3(20d, 0d, 0d));
        var other = new Model(BoxObj());
        other.Name = "Other";
        Turn(other, null);
        other.Coordinates = Coordinates.Create(new Vector3(-20d, 0d, 0d));

        // The model that owns the copy's mesh is not saved, as after it was removed.
        var models = new Animation.NodeGroup("Models");
        models.Add(copy);
        models.Add(other);
        string path = Path.Combine(folder, "Job" + SolFile.Extension);
        SolFile.Save(path, models);

        var opened = new Animation.NodeGroup("Models");
        SolFile.Load(path, opened);
        // Assert.Single returns the group's only model. The copy, whose mesh owner is missing from
        // the file, is dropped, and the model saved after it still opens.
        Assert.Equal("Other", Assert.Single(opened).Name);
        ((Model)opened[0]).Dispose();
        copy.Dispose();
        other.Dispose();
        // The box is disposed last, after the copy that links to its mesh.
        box.Dispose();
      }
    }

    /// <summary>
    /// Reads the whole gzip stream into memory and returns the decompressed bytes.
    /// </summary>
    static byte[] Unzipped(string path)
    {
      using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
      using (var zip = new GZipStream(file, CompressionMode.Decompress))
      using (var content = new MemoryStream())
      {
        zip.CopyTo(content);
        return content.ToArray();
      }
    }

    static void Zip(string path, byte[] content)
    {
      using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
      using (var zip = new GZipStream(file, CompressionMode.Compress))
      {
        // The gzip trailer is written when the inner using disposes the GZipStream, before the
        // FileStream closes, so the file holds a complete stream once the method returns.
        zip.Write(content, 0, content.Length);
      }
    }
  }
}
