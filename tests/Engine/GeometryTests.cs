/*
 * Tests for the geometry library: vectors, 4×4 matrices in OpenGL array layout, Euler-angle
 * rotations, poses, look-at trajectories, projection, bounding boxes with ray picking, snapping,
 * clip planes, triangle splitting and XML round trips. Each fact builds its own inputs and checks
 * results through AssertVector and AssertIdentity. Projector reaches TransformBase's projection
 * helpers. The support-extent fact is the only one that reads application settings, so its inputs
 * change with them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App.Geometry;
using Xunit;

namespace Melvivio.Tests.Engine
{
  public class GeometryTests
  {
    /// <summary>
    /// Compares each coordinate to nine decimal places, so rounding left by trigonometry passes but
    /// a result that is off by more does not.
    /// </summary>
    static void AssertVector(double x, double y, double z, Vector3 actual)
    {
      Assert.Equal(x, actual.X, 9);
      Assert.Equal(y, actual.Y, 9);
      Assert.Equal(z, actual.Z, 9);
    }

    /// <summary>
    /// Checks all sixteen elements against the identity, which is how the tests prove that a matrix
    /// and its inverse cancel.
    /// </summary>
    static void AssertIdentity(Matrix4 m)
    {
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          Assert.Equal(i == j ? 1.0 : 0.0, m[i, j], 9);
    }

    /// <summary>
    /// The projection helpers of TransformBase; the matrix-stack members are not used here.
    /// </summary>
    class Projector : TransformBase
    {
      /// <summary>
      /// Each stack member throws, so a call into the matrix stack from the projection helpers
      /// fails with NotSupportedException instead of passing unnoticed.
      /// </summary>
      public override void SetMatrix(RenderMode mode) { throw new NotSupportedException(); }
      public override void Scale(double x, double y, double z) { throw new NotSupportedException(); }
      public override void MultiplyMatrix(Matrix4 matrix) { throw new NotSupportedException(); }
      public override Matrix4 GetProjectionMatrix() { throw new NotSupportedException(); }
      public override Matrix4 GetModelViewMatrix() { throw new NotSupportedException(); }
      public override void Translate(Vector3 offset) { throw new NotSupportedException(); }
      public override void Translate(double x, double y, double z) { throw new NotSupportedException(); }
      public override void Rotate(double angle, double x, double y, double z) { throw new NotSupportedException(); }
      public override void LoadIdentity() { throw new NotSupportedException(); }
    }

    [Fact]
    public void VectorArithmeticWorksComponentwiseAndMultiplyingTwoVectorsCrosses()
    {
      var a = new Vector3(1, 2, 3);
      var b = new Vector3(4, -5, 6);
      // Componentwise: 1+4, 2−5, 3+6 give 5, −3, 9.
      AssertVector(5, -3, 9, Vector3.Add(a, b));
      AssertVector(-3, 7, -3, Vector3.Subtract(a, b));
      AssertVector(2, 4, 6, Vector3.Multiply(a, 2));
      AssertVector(0.5, 1, 1.5, Vector3.Divide(a, 2));
      AssertVector(-1, -2, -3, Vector3.Negate(a));
      AssertVector(5, 7, 9, a + new Vector3(4, 5, 6));
      AssertVector(3, 6, 9, 3 * a);
      // 1·4 + 2·(−5) + 3·6 = 12.
      Assert.Equal(4 - 10 + 18, a.Dot(b));
      // Multiplying two vectors gives their cross product: X × Y = Z.
      AssertVector(0, 0, 1, Vector3.Multiply(new Vector3(1, 0, 0), new Vector3(0, 1, 0)));
      var cross = new Vector3();
      // The instance Cross writes Y × Z = X into the receiver.
      cross.Cross(new Vector3(0, 1, 0), new Vector3(0, 0, 1));
      AssertVector(1, 0, 0, cross);
      // The arguments are left unchanged and each result is a new instance.
      AssertVector(1, 2, 3, a);

      // √(3² + 4²) = 5.
      Assert.Equal(5, new Vector3(3, 4, 0).Length);
      var v = new Vector3(0, 3, 4);
      // Normalized returns a new unit vector: (0, 3, 4) / 5. Normalize changes v in place.
      var unit = v.Normalized();
      AssertVector(0, 0.6, 0.8, unit);
      AssertVector(0, 3, 4, v);
      v.Normalize();
      AssertVector(0, 0.6, 0.8, v);
      v.Set(a);
      AssertVector(1, 2, 3, v);
      // One value fills all three coordinates.
      AssertVector(7, 7, 7, new Vector3(7));

      // Equality compares coordinates, and null only equals null.
      Assert.True(new Vector3(1, 2, 3) == a);
      Assert.True(new Vector3(1, 2, 4) != a);
      // Comparing with null gives false rather than throwing.
      Assert.False(a == null);
      Assert.True(Vector3.AreEqual(null, null));

      // The signed distance is positive on the side the plane normal points to.
      Assert.Equal(2, new Vector3(5, 5, 3).DistanceToPlane(new Vector3(0, 0, 1), new Vector3(0, 0, 1)));
      // The plane passes through (0, 0, 1) with normal +Z, so (5, 5, 3) is 2 above it and the
      // origin is 1 below it.
      Assert.Equal(-1, new Vector3(0, 0, 0).DistanceToPlane(new Vector3(0, 0, 1), new Vector3(0, 0, 1)));
    }

    [Fact]
    public void MatrixProductAppliesTheRightHandMatrixFirstInOpenGlLayout()
    {
      var translate = Matrix4.FromTranslation(new Vector3(10, 20, 30));
      // The translation sits in elements 12 to 14 of the OpenGL array.
      var array = translate.ToArray();
      Assert.Equal(new double[] { 10, 20, 30, 1 }, new[] { array[12], array[13], array[14], array[15] });
      // GetRow(3) yields the same four values as array slots 12 to 15.
      Assert.Equal(new double[] { 10, 20, 30, 1 }, translate.GetRow(3));

      var scale = new Matrix4(2.0);
      // Sets element [3, 3] back to 1 so that only x, y and z are scaled.
      scale[3, 3] = 1;
      var p = new Vector3(1, 2, 3);
      // Translate·Scale scales first, Scale·Translate translates first.
      AssertVector(12, 24, 36, Vector3.Multiply(Matrix4.Multiply(translate, scale), p));
      // Translate first: 2 · (11, 22, 33) = (22, 44, 66).
      AssertVector(22, 44, 66, Vector3.Multiply(Matrix4.Multiply(scale, translate), p));
      // W = 0 is a direction, so the translation does not apply.
      AssertVector(1, 2, 3, Vector3.Multiply(translate, new Vector3(1, 2, 3, 0)));
      AssertIdentity(Matrix4.Multiply(Matrix4.Identity(), Matrix4.Identity()));
      // Vector3's Multiply(v, m) reads m with the indices swapped.
      AssertVector(11, 22, 33, Vector3.Multiply(p, translate.Transpose()));
    }

    [Fact]
    public void InverseUndoesTheMatrixAndTransposeSwapsIndices()
    {
      // A translation times a rotation with unrelated angles, so every block of the matrix is
      // filled.
      var m = Matrix4.Multiply(Matrix4.FromTranslation(new Vector3(3, -4, 5)), new Angles2(0.3, -1.1, 2.0, ShaderKind.Default).ToMatrix());
      m[0, 3] = 0.25; // a projective term, so the inverse is not just a rigid one
      var inverse = m.Invert();
      // The product must be the identity in both orders.
      AssertIdentity(Matrix4.Multiply(m, inverse));
      AssertIdentity(Matrix4.Multiply(inverse, m));
      // Invert returns a new matrix and leaves the original as it was.
      Assert.Equal(0.25, m[0, 3]);

      var t = m.Transpose();
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          Assert.Equal(m[i, j], t[j, i]);
      // Transposing twice gives back the same array.
      Assert.Equal(m.ToArray(), t.Transpose().ToArray());

      // An all-zero matrix has no inverse, and Invert returns null for it.
      Assert.Null(new Matrix4(0.0).Invert());
      // The copy constructor makes an independent matrix, so writing to the copy leaves m as it
      // was.
      var copy = new Matrix4(m);
      copy[1, 1] = 99;
      Assert.NotEqual(99, m[1, 1]);
    }

    [Fact]
    public void RotationsAreRightHandedAndPoseRotatesInPlaceUnlessRotateFirst()
    {
      // A quarter turn about Y takes Z to X, about X takes Z to -Y, about Z takes X to Y.
      AssertVector(1, 0, 0, Vector3.Multiply(new Angles2(0, Math.PI / 2, 0, ShaderKind.Default).ToMatrix(), new Vector3(0, 0, 1)));
      AssertVector(0, -1, 0, Vector3.Multiply(new Angles2(Math.PI / 2, 0, 0, ShaderKind.Default).ToMatrix(), new Vector3(0, 0, 1)));
      AssertVector(0, 1, 0, Vector3.Multiply(new Angles2(0, 0, Math.PI / 2, ShaderKind.Default).ToMatrix(), new Vector3(1, 0, 0)));
      // X is turned first, then Y.
      AssertVector(0, -1, 0, Vector3.Multiply(new Angles2(Math.PI / 2, Math.PI / 2, 0, ShaderKind.Default).ToMatrix(), new Vector3(0, 0, 1)));
      // X is unchanged by the X turn, and then the Y quarter turn takes X to −Z.
      AssertVector(0, 0, -1, Vector3.Multiply(new Angles2(Math.PI / 2, Math.PI / 2, 0, ShaderKind.Default).ToMatrix(), new Vector3(1, 0, 0)));

      // Position (10, 0, 0), turned a quarter about Y.
      var pose = new Pose(10, 0, 0, 0, Math.PI / 2, 0);
      // Default order: (0, 0, 1) turns to (1, 0, 0) and then moves by 10 along X, giving (11, 0,
      // 0).
      AssertVector(11, 0, 0, Vector3.Multiply(pose.ToMatrix(), new Vector3(0, 0, 1)));
      pose.RotateFirst = true;
      // The point is moved first, to (10, 0, 1). The Y turn then takes X to −Z and Z to X, giving
      // (1, 0, −10).
      AssertVector(1, 0, -10, Vector3.Multiply(pose.ToMatrix(), new Vector3(0, 0, 1)));
      // ToInverse follows the RotateFirst order as well.
      AssertIdentity(Matrix4.Multiply(pose.ToMatrix(), pose.ToInverse()));
      // Null angles mean no rotation.
      AssertVector(10, 0, 1, Vector3.Multiply(new Pose(new Vector3(10, 0, 0), null).ToMatrix(), new Vector3(0, 0, 1)));
    }

    [Fact]
    public void TrajectoryInverseIsALookAtViewAndToMatrixPlacesTheFrame()
    {
      // The eye is at (0, −10, 5), looking along +Y at (0, 0, 5), with Z up.
      var trajectory = new Trajectory(new Vector3(0, -10, 5), new Vector3(0, 0, 5), new Vector3(0, 0, 1));
      var view = trajectory.ToInverse();
      // The eye maps to the origin and the target onto -Z at its distance; up stays up.
      AssertVector(0, 0, 0, Vector3.Multiply(view, new Vector3(0, -10, 5)));
      AssertVector(0, 0, -10, Vector3.Multiply(view, new Vector3(0, 0, 5)));
      // One unit up in the world is +1 in view Y.
      AssertVector(0, 1, -10, Vector3.Multiply(view, new Vector3(0, 0, 6)));
      // World +X stays view +X, so the right vector is +X.
      AssertVector(1, 0, -10, Vector3.Multiply(view, new Vector3(1, 0, 5)));
      // ToMatrix is the inverse of the view, so the frame it places takes the view origin back to
      // the eye.
      AssertIdentity(Matrix4.Multiply(trajectory.ToMatrix(), view));
      AssertVector(0, -10, 5, Vector3.Multiply(trajectory.ToMatrix(), new Vector3(0, 0, 0)));
      AssertVector(1, 0, 0, trajectory.GetRight());
      AssertVector(0, 0, 1, trajectory.GetUp());

      // Setting TargetLength moves the same Position instance along the line from Target.
      var position = trajectory.Position;
      // The target is 10 from the eye.
      Assert.Equal(10, trajectory.TargetLength, 9);
      trajectory.TargetLength = 4;
      // Position is changed in place, so other references to it see the move. The new position is
      // 4 before the target: (0, −4, 5).
      Assert.Same(position, trajectory.Position);
      AssertVector(0, -4, 5, position);
    }

    [Fact]
    public void ProjectAndUnprojectRoundTripThroughAPerspectiveView()
    {
      var projector = new Projector();
      // Field of view 45, aspect 2 to match the 800 × 400 viewport, near 1, far 100.
      var projection = projector.Perspective(45f, 2f, 1f, 100f);
      var view = new Trajectory(new Vector3(3, -20, 4), new Vector3(1, 2, 3), new Vector3(0, 0, 1)).ToInverse();
      // The target lands in the middle of the viewport.
      var centre = projector.Project(new Vector3(1, 2, 3), 0, 0, 800, 400, view, projection);
      // The target is on the line of sight, so it maps to the viewport centre (400, 200).
      Assert.Equal(400, centre.X, 6);
      Assert.Equal(200, centre.Y, 6);
      // The window depth of a point between the near and far planes is in 0 to 1.
      Assert.InRange(centre.Z, 0.0, 1.0);

      var world = new Vector3(2.5, 1, 6);
      // A copy is passed, so world keeps the expected values whatever Project does with its
      // argument.
      var screen = projector.Project(new Vector3(world), 10, 20, 800, 400, view, projection);
      // Both calls use the same viewport offset of (10, 20), so the round trip must return world
      // to six places.
      var back = projector.Unproject(screen, 10, 20, 800, 400, view, projection);
      Assert.Equal(world.X, back.X, 6);
      Assert.Equal(world.Y, back.Y, 6);
      Assert.Equal(world.Z, back.Z, 6);
    }

    [Fact]
    public void BoundingBoxCornersCentreSizeAndRadius()
    {
      // The three sizes are halved about the origin: the corners are at ±2, ±1 and ±3.
      var box = new BoundingBox(4, 2, 6);
      AssertVector(-2, -1, -3, box.BottomLeft);
      AssertVector(2, 1, 3, box.TopRight);
      Assert.Equal(4, box.Width);
      Assert.Equal(2, box.Height);
      Assert.Equal(6, box.Depth);
      AssertVector(4, 2, 6, box.Size);
      AssertVector(0, 0, 0, box.Center);
      // Half the diagonal: √56 / 2 ≈ 3.742.
      Assert.Equal(Math.Sqrt(16 + 4 + 36) / 2, box.Radius, 9);

      var placed = new BoundingBox(new Vector3(1, 2, 3), new Vector3(5, 4, 11));
      // The midpoints of the corners: (1+5)/2, (2+4)/2, (3+11)/2.
      AssertVector(3, 3, 7, placed.Center);
      // Centre is a new vector each time, so changing it leaves the box alone.
      placed.Center.Set(new Vector3(100, 100, 100));
      AssertVector(3, 3, 7, placed.Center);
      // Sizes are changed about the centre.
      placed.Width = 2;
      // Width 2 about x 3 gives x 2 to 4. Depth 4 about z 7 gives z 5 to 9. Y keeps 2 to 4.
      placed.Depth = 4;
      AssertVector(2, 2, 5, placed.BottomLeft);
      AssertVector(4, 4, 9, placed.TopRight);
      // The corner itself counts as inside, so the test is inclusive.
      Assert.True(placed.ContainsPoint(new Vector3(4, 4, 9)));
      Assert.False(placed.ContainsPoint(new Vector3(4.01, 4, 9)));

      // Both corners are scaled by 2.
      AssertVector(-4, -2, -6, new BoundingBox(box, 2).BottomLeft);
      // Unlike the three-size constructor, which halves its sizes, a single value of 1 puts the
      // corner at −1, so it acts as the distance from the centre.
      AssertVector(-1, -1, -1, new BoundingBox(1).BottomLeft);
    }

    [Fact]
    public void UnionGrowsToCoverBothBoxesAndLeavesThemUnchanged()
    {
      var first = new BoundingBox(new Vector3(0, 0, 0), new Vector3(2, 2, 2));
      var second = new BoundingBox(new Vector3(-1, 1, 1), new Vector3(1, 5, 1.5));
      // The union operator is called by its method name.
      var union = BoundingBox.op_Union(first, second);
      // The minimum on each axis is (−1, 0, 0) and the maximum is (2, 5, 2), taking z 2 from the
      // first box over 1.5.
      AssertVector(-1, 0, 0, union.BottomLeft);
      AssertVector(2, 5, 2, union.TopRight);
      // Both inputs keep their corners.
      AssertVector(0, 0, 0, first.BottomLeft);
      AssertVector(2, 2, 2, first.TopRight);
      AssertVector(-1, 1, 1, second.BottomLeft);
    }

    [Fact]
    public void RayHitReportsTheFaceInTheBoxsYUpNaming()
    {
      var box = new BoundingBox(2, 2, 2);
      // Each segment runs one unit from 5 out and stops at 4, short of the box face at 1, yet a
      // face is reported, so the segment is taken as a ray beyond its end.
      Func<Vector3, Vector3, BoundingBox.BoxFace> hit = (from, to) => box.IntersectRay(new Segment(from, to));
      // +Z is Front, +Y Top, +X Right.
      Assert.Equal(BoundingBox.BoxFace.Front, hit(new Vector3(0.2, 0.1, 5), new Vector3(0.2, 0.1, 4)));
      Assert.Equal(BoundingBox.BoxFace.Back, hit(new Vector3(0.2, 0.1, -5), new Vector3(0.2, 0.1, -4)));
      Assert.Equal(BoundingBox.BoxFace.Top, hit(new Vector3(0.2, 5, 0.1), new Vector3(0.2, 4, 0.1)));
      Assert.Equal(BoundingBox.BoxFace.Bottom, hit(new Vector3(0.2, -5, 0.1), new Vector3(0.2, -4, 0.1)));
      Assert.Equal(BoundingBox.BoxFace.Right, hit(new Vector3(5, 0.2, 0.1), new Vector3(4, 0.2, 0.1)));
      Assert.Equal(BoundingBox.BoxFace.Left, hit(new Vector3(-5, 0.2, 0.1), new Vector3(-4, 0.2, 0.1)));
      // A slanted ray reports the face it enters through.
      Assert.Equal(BoundingBox.BoxFace.Top, hit(new Vector3(-0.5, 3, 0.2), new Vector3(0, 2, 0.2)));
      // This ray heads away from the box along +X, so it hits nothing.
      Assert.Equal(BoundingBox.BoxFace.None, hit(new Vector3(5, 5, 5), new Vector3(6, 5, 5)));
    }

    [Fact]
    public void SnappingTakesTheNearestGridLineUnlessACandidateIsNearer()
    {
      // Soft snapping pulls within a quarter step of a grid line and leaves other values.
      Assert.Equal(20f, MathHelpers.SnapToStep(21f, 10f, true));
      // 28 is 2 from 30, inside a quarter of the step of 10 (2.5).
      Assert.Equal(30f, MathHelpers.SnapToStep(28f, 10f, true));
      // 23 is 3 from 20, beyond 2.5, so it stays.
      Assert.Equal(23f, MathHelpers.SnapToStep(23f, 10f, true));
      // A part from 14 to 21 around 17: its top edge is nearer a grid line, so it moves down by 1.
      Assert.Equal(16, MathHelpers.SnapToCandidates(17, 3, 4, 10, false, new double[] { 100 }));
      // A candidate within half a step wins when it is nearer than the grid, wherever it is listed.
      Assert.Equal(17.5, MathHelpers.SnapToCandidates(17, 3, 4, 10, false, new double[] { 17.5, 100 }));
      // The candidate 19 lies 2 away, within half a step, but the grid move of 1 is nearer, so the
      // result is still 16.
      Assert.Equal(16, MathHelpers.SnapToCandidates(17, 3, 4, 10, false, new double[] { 19 }));
    }

    [Fact]
    public void SupportTipExtentGrowsAtFortyFiveDegreesFromHalfTheLineWidth()
    {
      // These are the application's live settings, so the expected value follows whatever they
      // hold.
      var settings = tangible.Melvivio.Properties.Settings.Default;
      double halfWidth = settings.SupportLineExtend + 0.5;
      // Chosen so that the tip width plus the length equals twice halfWidth.
      double length = 2 * (halfWidth - settings.SupportTopPyramidTipWidth / 2);
      Assert.Equal(2 * halfWidth, Segmentation.ProviderRegistry.CalculateSupportExtent(length), 9);
    }

    [Fact]
    public void SegmentDirectionIsUnitAndClipPlaneMeetsTheLine()
    {
      // The segment is 10 long, but Direction returns a unit vector.
      var segment = new Segment(new Vector3(1, 1, 10), new Vector3(1, 1, 0));
      AssertVector(0, 0, -1, segment.Direction());
      // Three points at height 2 define the plane z = 2.
      var floor = new ClipEquation(new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2));
      // The segment's line meets z = 2 at (1, 1, 2).
      AssertVector(1, 1, 2, floor.Intersect(segment));
      // A, B, C, D for glClipPlane: the normal (b - a) × (c - a) and the offset, here z - 2 ≥ 0.
      Assert.Equal(new double[] { 0, 0, 1, -2 }, floor.ToArray());
      var parallel = floor.Intersect(new Segment(new Vector3(0, 0, 5), new Vector3(1, 0, 5)));
      // The line is parallel to the plane, so the result holds NaN or infinity rather than a
      // point.
      Assert.True(double.IsNaN(parallel.Y) || double.IsInfinity(parallel.X));
    }

    [Fact]
    public void TriangleSplitsAcrossACutterAndCullingPicksTheSides()
    {
      // Wound counter-clockwise seen from +Z, so its normal is +Z.
      var cutter = new Triangle(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0));
      AssertVector(0, 0, 1, cutter.FirstVertex.Normal);
      // One corner is 1 above the plane and two corners are 1 below it.
      var spanning = new Triangle(new Vector3(0, 0, 1), new Vector3(2, 0, -1), new Vector3(0, 2, -1));
      Assert.Equal(Smoothing2.Spanning, spanning.Classify(ref cutter));
      // All corners are above the plane, on the side the normal points to, so the triangle is
      // Outside.
      Assert.Equal(Smoothing2.Outside, new Triangle(new Vector3(0, 0, 1), new Vector3(1, 0, 1), new Vector3(0, 1, 2)).Classify(ref cutter));
      // One corner is below the plane and two are on it, so the triangle is Inside.
      Assert.Equal(Smoothing2.Inside, new Triangle(new Vector3(0, 0, -1), new Vector3(1, 0, 0), new Vector3(0, 1, 0)).Classify(ref cutter));
      // All corners are on the plane but beyond the cutter's own corners, so only the plane is
      // tested.
      Assert.Equal(Smoothing2.Coplanar, new Triangle(new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0)).Classify(ref cutter));

      // A U of 1 on the second corner shows texture interpolation at the cut.
      spanning.SecondVertex.Texture = new TexCoord(1, 0);
      var inside = new List<Triangle>();
      var outside = new List<Triangle>();
      spanning.Split(cutter, inside, outside);
      // The tip above the plane is one triangle; the part below is a quad, fanned into two.
      Assert.Single(outside);
      Assert.Equal(2, inside.Count);
      foreach (var piece in outside)
        for (int i = 0; i < 3; i++)
          Assert.True(piece[i].Point.Z >= 0);
      foreach (var piece in inside)
        for (int i = 0; i < 3; i++)
          Assert.True(piece[i].Point.Z <= 0);
      // The edge from (0, 0, 1) to (2, 0, −1) crosses z 0 halfway, at (1, 0, 0), where U is 0.5.
      AssertVector(1, 0, 0, outside[0][1].Point);
      Assert.Equal(0.5, outside[0][1].Texture.U);

      // No culling keeps all three pieces.
      var all = Triangle.SplitTriangles(new List<Triangle> { spanning }, new List<Triangle> { cutter }, CullFace2.None);
      Assert.Equal(3, all.Count);
      // Front culling drops the outside piece and keeps the two inside ones.
      Assert.Equal(2, Triangle.SplitTriangles(new List<Triangle> { spanning }, new List<Triangle> { cutter }, CullFace2.Front).Count);
      // Back culling keeps only the outside piece.
      Assert.Single(Triangle.SplitTriangles(new List<Triangle> { spanning }, new List<Triangle> { cutter }, CullFace2.Back));
      // Vertices lists the three corner points in order.
      Assert.Equal(new[] { spanning.FirstVertex.Point, spanning.SecondVertex.Point, spanning.ThirdVertex.Point }, spanning.Vertices);
    }

    [Fact]
    public void XmlFramesComeBackAsTheTypeTheirChildCountNames()
    {
      var document = new XmlDocument();
      // Writes the primitive into a fresh "frame" element and reads it back through Coordinates,
      // which picks the type.
      Func<CoordinatePrimitive2, CoordinatePrimitive2> roundTrip = primitive =>
      {
        var element = document.CreateElement("frame");
        primitive.WriteXml(element);
        return new PELRIVIK.Core.Coordinates(new ElementWrapper(element)).Primitive;
      };

      // A tiny exponent checks that number formatting keeps small values.
      var vector = Assert.IsType<Vector3>(roundTrip(new Vector3(1.5, -2, 3e-7)));
      AssertVector(1.5, -2, 3e-7, vector);
      var trajectory = Assert.IsType<Trajectory>(roundTrip(new Trajectory(new Vector3(1, 2, 3), new Vector3(4, 5, 6), new Vector3(0, 0, 1))));
      AssertVector(4, 5, 6, trajectory.Target);
      var pose = Assert.IsType<Pose>(roundTrip(new Pose(1, 2, 3, 0.5, 0, 0)));
      AssertVector(1, 2, 3, pose.Position);
      // The pose is compared through its matrix, element by element.
      Assert.Equal(new Pose(1, 2, 3, 0.5, 0, 0).ToMatrix().ToArray(), pose.ToMatrix().ToArray());
      var angles = Assert.IsType<Angles2>(roundTrip(new Angles2(0, 0, 1, ShaderKind.Default)));
      Assert.Equal(new Angles2(0, 0, 1, ShaderKind.Default).ToMatrix().ToArray(), angles.ToMatrix().ToArray());
    }
  }
}
