/*
 * Checks loading, dragging, duplicating and deleting models, and the recent files list, in the
 * studio run by a StudioRunner fixture. xUnit builds a new instance for each test, so each test
 * gets its own folder for the OBJ cubes it writes, and a scene cleared by the constructor. The
 * constructor sets the support elevation to 0, and Dispose restores the saved value and deletes
 * the folder. ExportTests also uses Cube.
 */
using System;
using System.IO;
using System.Linq;
using App.Geometry;
using OpenTK.Input;
using tangible.Melvivio.Scene;
using Xunit;

namespace Melvivio.Tests.Studio
{
  public class ModelTests : IClassFixture<StudioRunner>, IDisposable
  {
    readonly StudioRunner studio;
    /// <summary>
    /// A GUID names the folder, so tests never share or overwrite each other's files.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    /// <summary>
    /// Read before the constructor changes the setting, so that Dispose can put back the value the
    /// rest of the program had.
    /// </summary>
    readonly double elevation = tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation;

    public ModelTests(StudioRunner studio)
    {
      this.studio = studio;
      // Models stand on the floor, so no supports are computed for them.
      tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation = 0;
      // The panel is shared by every test in the class, so models left by an earlier test are
      // removed first.
      studio.Run(() => studio.Panel.ClearAllModels());
    }

    public void Dispose()
    {
      tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation = elevation;
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// A cube of the given size as an OBJ file.
    /// </summary>
    internal static string Cube(string dir, string name, double size)
    {
      var path = Path.Combine(dir, name);
      var lines = new System.Collections.Generic.List<string>();
      // Bit 0 of i gives x, bit 1 gives y and bit 2 gives z, each 0 or size. For example, i = 6
      // (binary 110) gives (0, size, size).
      for (int i = 0; i < 8; i++)
        lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}", (i & 1) * size, (i >> 1 & 1) * size, (i >> 2) * size));
      // OBJ counts vertices from 1, so "f 1 3 4 2" joins vertices 0, 2, 3 and 1, which form the z
      // = 0 face.
      lines.AddRange(new[] { "f 1 3 4 2", "f 5 6 8 7", "f 1 2 6 5", "f 3 7 8 4", "f 1 5 7 3", "f 2 4 8 6" });
      File.WriteAllLines(path, lines);
      return path;
    }

    Model[] Models()
    {
      // Only Model children are returned, in the group's order; other nodes in the group are
      // ignored.
      return studio.Run(() => studio.Panel.modelsGroup.OfType<Model>().ToArray());
    }

    [Fact]
    public void LoadGivesANamedModelWithTheFirstSupportProviderAndAnInvalidFileLeavesTheScene()
    {
      studio.Run(() => studio.Panel.LoadModels(Cube(dir, "Part.obj", 10)));
      var model = Models().Single();
      Assert.Equal("Part", model.Name);
      // A loaded model starts with exactly one support generator, the first name the registry
      // gives.
      Assert.Equal(new[] { Segmentation.ProviderRegistry.GetNames().First() }, model.Properties.SupportGenerators);
      Assert.Same(model, studio.Run(() => studio.Panel.SelectedModel));

      var bad = Path.Combine(dir, "bad.obj");
      File.WriteAllText(bad, "this is no model");
      // A file that does not parse adds nothing, and the same model instance remains the only one.
      studio.Run(() => studio.Panel.LoadModels(bad));
      Assert.Same(model, Models().Single());
      // The message takes the next click.
      studio.Click(320, 240);
    }

    [Fact]
    public void DragsMoveScaleAndRotateTheSelectedModelAsTheModeSays()
    {
      studio.Run(() => studio.Panel.LoadModels(Cube(dir, "Part.obj", 10)));
      var model = Models().Single();
      studio.NextFrame();

      // F1 selects moving, and a 60 pixel drag to the right must raise X by more than 1. F2
      // selects scaling, where a 30 pixel downward drag must scale X and Z alike past 1.2. F3
      // selects rotating, where the same drag must turn only about X, by more than 0.4.
      studio.Key(Key.F1);
      double x = studio.Run(() => model.Coordinates.Position.X);
      studio.Drag(320, 200, 380, 200);
      Assert.True(studio.Run(() => model.Coordinates.Position.X) > x + 1);

      studio.Key(Key.F2);
      studio.Drag(320, 200, 320, 230);
      Assert.Equal(studio.Run(() => model.Instances[0].Scale.X), studio.Run(() => model.Instances[0].Scale.Z));
      Assert.True(studio.Run(() => model.Instances[0].Scale.X) > 1.2);

      studio.Key(Key.F3);
      studio.Drag(320, 200, 320, 230);
      var angles = studio.Run(() => new Angles2(model.Instances[0].Coordinates.Angles));
      Assert.True(angles.X > 0.4 && angles.Y == 0 && angles.Z == 0);
    }

    [Fact]
    public void DuplicatesLinkToTheOwnerWhichHandsItsGeometryOnWhenDeleted()
    {
      studio.Run(() => studio.Panel.LoadModels(Cube(dir, "Part.obj", 10)));
      var owner = Models().Single();
      studio.Key(Key.ControlLeft, Key.D);
      // A duplicate is appended, so the last model is the newest.
      var first = Models().Last();
      studio.Key(Key.ControlLeft, Key.D);
      var second = Models().Last();
      Assert.Equal(new[] { "Part", "Part copy", "Part copy" }, Models().Select(m => m.Name));
      Assert.Same(owner, first.Links[0].SourceEntity.Owner);
      // A copy of a copy links to the owner too.
      Assert.Same(owner, second.Links[0].SourceEntity.Owner);

      var geometry = owner.Sources[0];
      studio.Run(() => studio.Panel.SelectedModel = owner);
      // Ctrl+Delete on the owner makes the first copy the new owner: its link goes, it takes over
      // the same geometry source, and the second copy now links to it.
      studio.Key(Key.ControlLeft, Key.Delete);
      Assert.Equal(new[] { first, second }, Models());
      Assert.Empty(first.Links);
      Assert.Same(geometry, first.Sources[0]);
      Assert.Same(first, second.Links[0].SourceEntity.Owner);
    }

    [Fact]
    public void RecentFilesKeepTheNewestFirstWithoutRepeats()
    {
      var a = Cube(dir, "A.obj", 5);
      var b = Cube(dir, "B.obj", 5);
      // Loads A, then B, then A again, so A must come first and be listed only once.
      foreach (var file in new[] { a, b, a })
        studio.Run(() => studio.Panel.LoadModels(file));
      // The list is a single shared instance that other tests also fill, so only its first two
      // entries and the absence of repeats are checked.
      var items = History.RecentFiles.Instance.Items;
      Assert.Equal(new[] { a, b }, items.Take(2));
      Assert.Equal(items.Length, items.Distinct().Count());
    }
  }
}
