/*
 * Turns each blob of a layer slice into sample points: pixels handed to autofill, or thickener
 * feature points. ProcessBlobs splits a blob's pixels into inset ones, whose preprocessed height
 * reaches the layer, and outer ones. It works on a clone of the blob image from which inset
 * pixels, and outer pixels near them, are erased. When every outer pixel stays near an inset one,
 * nothing is added. Large remainders are sampled along their contours at mMinDistance spacing;
 * otherwise one central pixel is chosen, or small blobs with no inset part may yield a thickener
 * or vertical-dot feature point instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Drawing.Imaging;

using AForge;
using AForge.Math.Geometry;
using AForge.Imaging;
using AForge.Imaging.Filters;


namespace Segmentation
{
    partial class SmartRasterFilter : BlobProcessorBase
    {
        internal const string ElevatedTitle = "Elevated Smart Raster";
        internal const string Title = "Smart Raster";

        internal const double EdgeTolerance = 0.1;
        /// <summary>
        /// Shared by every instance and every blob.
        /// </summary>
        static readonly SimpleShapeChecker mShapeChecker = new SimpleShapeChecker();
        static readonly Convolution mFilterGausse = new Convolution(new int[,] { { 1, 2, 1 }, { 2, 4, 2 }, { 1, 2, 1 } });
        /// <summary>
        /// The eight neighbours around a pixel.
        /// </summary>
        static readonly IntPoint[] mPattern_CenterTo2x2RingSel = new IntPoint[] { new IntPoint(-1, -1), new IntPoint(0, -1), new IntPoint(1, -1), new IntPoint(-1, 0), new IntPoint(1, 0), new IntPoint(-1, 1), new IntPoint(0, 1), new IntPoint(1, 1) };
        /// <summary>
        /// A 2x2 block with the pixel itself at its top-left corner.
        /// </summary>
        static readonly IntPoint[] mPattern_CenterTo2x2Raster = new IntPoint[] { new IntPoint(0, 0), new IntPoint(1, 0), new IntPoint(0, 1), new IntPoint(1, 1) };

        // Hatching
        int mHatchingOffset;
        /// <summary>
        /// Pixel spacing used three ways: the contour sampling step, twice the size limit for a
        /// large blob, and the reach for matching outer points to inset points.
        /// </summary>
        int mMinDistance;

        public override void ProcessBlobs(BlobCounter blobCounter, IList<Blob> blobs, double layerZ)
        {
            foreach (Blob blob in blobs)
            {
                List<IntPoint> rasterPixel = new List<IntPoint>();
                // Work happens on a clone because the steps below erase pixels from it; blob.Image
                // itself is only read.
                using (var blobImage = blob.Image.Clone())
                {
                    List<IntPoint> insetBlobAreaPoints, orgBlobAreaPoints; ;
                    CollectBlobAreaPoints(blob, blobImage, layerZ, out insetBlobAreaPoints, out orgBlobAreaPoints);
                    // A blob whose pixels are all inset adds nothing, since rasterPixel stays
                    // empty.
                    if (orgBlobAreaPoints.Count > 0)
                    {
                        bool update = false;
                        // Order matters here: the proximity check, which also erases near outer
                        // pixels from blobImage, runs only when inset points exist. If every outer
                        // pixel lies within mMinDistance of an inset one, update stays false and
                        // rasterPixel stays empty.
                        if (insetBlobAreaPoints.Count <= 0 || !IsInAreaPointsBlobOneLineRaster(blobImage, insetBlobAreaPoints, orgBlobAreaPoints))
                        {
                            update = true;
                        }
                        if (update)
                        {
                            var size = BoundingRect(blobImage);
                            // Measured on the pixels left in blobImage, with integer division:
                            // with mMinDistance 8 the limit is 4, so a 5-pixel-wide remainder
                            // counts as large.
                            bool largeBlob = (size.Width > mMinDistance / 2 || size.Height > mMinDistance / 2);
                            if (largeBlob)
                            {
                                FillBlobErase(rasterPixel, blobImage);
                            }
                            // The single-pixel fallback runs when the blob is small or contour
                            // sampling kept no point.
                            if (rasterPixel.Count == 0)
                            {
                                if (insetBlobAreaPoints.Count > 0)
                                {
                                    FillBlobRaster(rasterPixel, blobImage);
                                }
                                else // something small
                                {
                                    // Edge points are in layer coordinates: the helpers below
                                    // compare them with blob.Rectangle and index layer-wide
                                    // buffers directly.
                                    var blobEdgePoints = blobCounter.GetBlobsEdgePoints(blob);
                                    var thickner = ThickenerToPoints(blobEdgePoints, blob.Rectangle, blobImage);
                                    if (thickner.Count > 0)
                                    {
                                        // Each thickener spans half a scanner thickness above and
                                        // below layerZ.
                                        lock (mFeaturePoints)
                                        {
                                            foreach (var point in thickner)
                                            {
                                                mFeaturePoints.Add(new SliceParameters(point.X, point.Y, layerZ - ThicknessScanner / 2.0, layerZ + ThicknessScanner / 2.0) { IsThickener = true });
                                            }
                                        }
                                        // The continue skips the autofill step, so this blob
                                        // contributes feature points only.
                                        continue;
                                    }
                                    if (CheckImageVerticalDot(blobEdgePoints, blob.Rectangle, layerZ))
                                    {
                                        // A vertical dot likewise contributes only the feature
                                        // point CheckImageVerticalDot added.
                                        continue;
                                    }
                                    FillBlobRaster(rasterPixel, blobImage);
                                }
                            }

                            if (largeBlob)
                            {
                                InsertPossibleFillingPoint(rasterPixel, blobImage);
                            }
                        }
                        // move pixels to correct blob coordinates, because we have moved the origninal image before
                        CorrectPixelsToBlobCoordinates(rasterPixel, orgBlobAreaPoints, blob);
                    }
                }
                // add pixels directly to autofill
                foreach (var pt in rasterPixel)
                {
                    // Adding Left and Top turns blob-relative points into layer coordinates; an
                    // empty list adds nothing.
                    ProviderRegistry.PixelToAutoFill(blob.Rectangle.Left + pt.X, blob.Rectangle.Top + pt.Y, layerZ, mFeaturePoints, mPreprocessedImage, mHatchingOffset, false);
                }
            }
        }
        /// <summary>
        /// Splits the blob's pixels into inset points and the rest, clearing inset pixels in
        /// blobImage so later steps see only the rest. With ThicknessScanner 0.1 and layerZ 2.0, a
        /// height of 1.95 is inset (2.05 &gt;= 2.0) and 1.8 is not. Pixels run in parallel, so the
        /// order of points in both lists can differ between runs.
        /// </summary>
        void CollectBlobAreaPoints(Blob blob, UnmanagedImage blobImage, double layerZ, out List<IntPoint> insetBlobAreaPoints, out List<IntPoint> orgBlobAreaPoints)
        {
            var blobArea = new List<IntPoint>();
            var blobAreaOrg = new List<IntPoint>();
            // find blob area points    
            System.Threading.Tasks.Parallel.ForEach(blob.Image.CollectActivePixels(), (cp) =>
            {
                // cp is relative to blob.Rectangle, so adding its Left and Top indexes the
                // layer-wide mPreprocessedImage; its Y component is the height compared.
                if (mPreprocessedImage[blob.Rectangle.Left + cp.X, blob.Rectangle.Top + cp.Y].Y + ThicknessScanner >= layerZ)
                {
                    lock (blobArea)
                    {
                        blobArea.Add(cp);
                    }
                    blobImage.SetPixel(cp.X, cp.Y, (byte)0);
                    return;
                }
                lock (blobAreaOrg)
                {
                    blobAreaOrg.Add(cp);
                }
            });
            orgBlobAreaPoints = blobAreaOrg;
            insetBlobAreaPoints = blobArea;
        }

        /// <summary>
        /// Samples points along each contour of the remaining blob pixels about every mMinDistance
        /// steps, also keeping polygon corners, and appends them to rasterPixel.
        /// </summary>
        void FillBlobErase(List<IntPoint> rasterPixel, UnmanagedImage blobImage)
        {
            var rows = CollectRowPixels(blobImage);
            var contours = TraceContours(rows);
            // Centers of the circular contours seen so far in this blob, each with the radii of
            // the rings found around it.
            var circles = new Dictionary<AForge.Point, List<float>>();
            foreach (var contour in contours)
            {
                List<IntPoint> corners = null;
                int step = mMinDistance;
                int lastIndex = 0;
                int contourStart = rasterPixel.Count;
                // Corners are sought only on convex contours of at least 4 points; otherwise the
                // list is empty and only the step rule keeps points.
                if (contour.Count < 4 || !mShapeChecker.IsConvexPolygon(contour, out corners))
                {
                    corners = new List<IntPoint>();
                }
                AForge.Point center;
                float radius;
                if (mShapeChecker.IsCircle(contour, out center, out radius))
                {
                    List<float> radii = null;
                    foreach (var circle in circles)
                    {
                        // Circles whose centers lie within 5 pixels count as rings around one
                        // center; the first match takes the new radius.
                        if (Math.Abs(circle.Key.DistanceTo(center)) < 5f)
                        {
                            circle.Value.Add(radius);
                            radii = circle.Value;
                            break;
                        }
                    }
                    if (radii == null)
                    {
                        radii = new List<float>(new float[] { radius });
                        circles[center] = radii;
                    }
                    // A circle keeps at least about four points: a 20-point circle with
                    // mMinDistance 8 uses step 5. With fewer than 4 points the step would be 0 and
                    // every point would be kept.
                    step = Math.Min(step, (int)Math.Floor(contour.Count / 4d));
                    // Odd-numbered rings around a center start half a step early, so neighbouring
                    // rings stagger: with step 8 and no corners, the first ring keeps indices 4,
                    // 12, 20 and the second keeps 8, 16, 24.
                    if (radii.Count % 2 != 0)
                    {
                        lastIndex = -step / 2;
                    }
                }
                for (int i = 0; i < contour.Count; i++)
                {
                    if (i - lastIndex >= step || corners.Contains(contour[i]))
                    {
                        // A corner reached less than 3/4 step after the last kept point of this
                        // contour replaces that point. With step 8 the limit is 6.
                        if (i - lastIndex < step && rasterPixel.Count > contourStart && i - lastIndex < step * 3 / 4)
                        {
                            rasterPixel.RemoveAt(rasterPixel.Count - 1);
                        }
                        lastIndex = i;
                        rasterPixel.Add(contour[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Picks one set pixel of blobImage near the center of gravity of its set pixels and makes
        /// it the only entry of rasterPixel; if no set pixel is found, rasterPixel is left as it
        /// was.
        /// </summary>
        void FillBlobRaster(List<IntPoint> rasterPixel, UnmanagedImage blobImage)
        {
            if (rasterPixel.Count >= 2)
            {
                return;
            }

            // The centroid comes from blobImage after earlier steps cleared pixels, so it reflects
            // only the remaining ones; for a ring-shaped blob it can land on an empty pixel.
            AForge.Point gravity = PointsCloud.GetCenterOfGravity(blobImage.CollectActivePixels());
            AForge.Point centerPoint = gravity;

            {
                {
                    // Rounding: a centroid at (3.6, 2.2) gives pixel (4, 2).
                    int gravityGridX = (int)Math.Round(centerPoint.X);
                    int gravityGridY = (int)Math.Round(centerPoint.Y);
                    var pixel = new IntPoint(gravityGridX, gravityGridY);

                    // check if we are into the area
                    var mid = blobImage.GetPixel(pixel);
                    if (mid.R != 0)
                    {
                        rasterPixel.Clear();
                        rasterPixel.Add(pixel);
                        return;
                    }
                    // Each pass scans the whole clamped square of half-size rad, top row first, so
                    // the first hit is the top-left-most set pixel in the smallest square holding
                    // one, not strictly the closest.
                    for (var rad = 1; rad <= Math.Max(pixel.X, pixel.Y); rad++)
                    {
                        for (int y = Math.Max(0, pixel.Y - rad); y <= Math.Min(blobImage.Height - 1, pixel.Y + rad); y++)
                        {
                            for (int x = Math.Max(0, pixel.X - rad); x <= Math.Min(blobImage.Width - 1, pixel.X + rad); x++)
                            {
                                if (blobImage.GetPixel(x, y).R != 0)
                                {
                                    rasterPixel.Clear();
                                    rasterPixel.Add(new IntPoint(x, y));
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if every outer point lies closer than mMinDistance, by Euclidean
        /// distance, to some inset point. Outer points that do are erased from blobImage even when
        /// the result is false, so later steps see only the far ones. With mMinDistance 8, a point
        /// 7.5 away is erased, while one exactly 8 away makes the result false. Each outer point is
        /// compared with every inset point.
        /// </summary>
        bool IsInAreaPointsBlobOneLineRaster(UnmanagedImage blobImage, List<IntPoint> areaPoints, List<IntPoint> blobAreaOrg)
        {
            // need no offset, because all are in the same coordinate space
            bool ret = true;
            System.Threading.Tasks.Parallel.ForEach(blobAreaOrg, pt =>
            {
                if (areaPoints.Any(bpt => bpt.DistanceTo(pt) < mMinDistance))
                {
                    blobImage.SetPixel(pt.X, pt.Y, (byte)0);
                    return;
                }
                ret = false;
            });
            return ret;
        }

        /// <summary>
        /// Finds the first edge point whose 2x2 block reaches a layer-mask pixel outside this blob,
        /// and returns one or two points between them; returns an empty list when none does.
        /// </summary>
        List<IntPoint> ThickenerToPoints(List<IntPoint> blobEdgePoints, Rectangle withoutBlobArea, UnmanagedImage blobImage)
        {
            foreach (IntPoint t1 in blobEdgePoints)
            {
                foreach (var t2 in mPattern_CenterTo2x2Raster)
                {
                    var off2 = t1 + t2;
                    // Positions outside the layer image are skipped before the mask lookup.
                    if (off2.X < 0 || off2.Y < 0 ||
                        off2.X >= mLayerImage.Width || off2.Y >= mLayerImage.Height) continue;
                    // Pixels still set in this blob's own image are skipped; subtracting the
                    // rectangle's Left and Top turns layer coordinates into blob-local ones.
                    if (withoutBlobArea.Contains(off2.X, off2.Y))
                    {
                        if (blobImage.GetPixel(off2.X - withoutBlobArea.Left, off2.Y - withoutBlobArea.Top).R != 0)
                            continue;
                    }
                    // find points which are not closed together, but similar to the closed clouds
                    if (mLayerMask[off2.Y * mLayerImage.Width + off2.X] > 0)
                    {
                        // Integer division truncates toward zero, so in the straight case the
                        // midpoint is t1 itself: t1 (10,10) with off2 (11,10) gives (10,10).
                        var ret = new List<IntPoint>();
                        // for vertical, horizontal movement
                        if (off2.X == t1.X || off2.Y == t1.Y)
                        {
                            // get the middle point
                            ret.Add(new IntPoint(t1.X - (t1.X - off2.X) / 2, t1.Y - (t1.Y - off2.Y) / 2));
                        }
                        else
                        {
                            // move points up to get the area
                            ret.Add(new IntPoint(t1.X - (t1.X - off2.X) / 2, t1.Y - (t1.Y - off2.Y) / 2));
                            // For a diagonal neighbour the two points are t1 and off2 themselves:
                            // t1 (10,10) with off2 (11,11) gives (10,10) and then (11,11).
                            ret.Add(new IntPoint(off2.X - (off2.X - t1.X) / 2, off2.Y - (off2.Y - t1.Y) / 2));
                        }
                        return ret;
                    }
                }
            }
            return new List<IntPoint>();
        }

        /// <summary>
        /// Looks only at the first 8 edge points and their 8 neighbours within the model
        /// resolution. At the first neighbour whose preprocessed height plus ThicknessScanner
        /// reaches layerZ, it adds one thickener feature point at that edge point and returns true;
        /// otherwise it returns false.
        /// </summary>
        bool CheckImageVerticalDot(List<IntPoint> blobEdgePoints, Rectangle withoutBlobArea, double layerZ)
        {
            // get the neighbour points
            foreach (var ep in blobEdgePoints.Take(8))
            {
                // check the 3x3 area for entries in the next lower layer
                foreach (IntPoint nep in mPattern_CenterTo2x2RingSel)
                {
                    var ptOff = ep + nep;
                    if (ptOff.X >= 0 && ptOff.Y >= 0 && ptOff.X < Encoding.ModelDefaults.ResolutionX && ptOff.Y < Encoding.ModelDefaults.ResolutionY)
                    {
                        if (mPreprocessedImage[ptOff.X, ptOff.Y].Y + ThicknessScanner >= layerZ)
                        {
                            // Unlike the thickeners in ProcessBlobs, this range lies wholly below
                            // layerZ, between half a scanner thickness and a full thickness down.
                            SliceParameters pt = new SliceParameters(ep.X, ep.Y, layerZ - ThicknessScanner / 2.0, layerZ - ThicknessScanner);
                            pt.IsThickener = true;
                            mFeaturePoints.Add(pt);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Bounding box of the set pixels with exclusive right and bottom edges, so a single pixel
        /// at (3, 4) gives a 1x1 rectangle at (3, 4); w and h hold the left and top edges, not
        /// sizes.
        /// </summary>
        static Rectangle BoundingRect(UnmanagedImage image)
        {
            var points = image.CollectActivePixels();
            IntPoint topLeft, bottomRight;
            PointsCloud.GetBoundingRectangle(points, out topLeft, out bottomRight);
            var w = topLeft.X;
            var h = topLeft.Y;
            var ex = bottomRight.X;
            var ey = bottomRight.Y;
            return Rectangle.FromLTRB(w, h, ex + 1, ey + 1);
        }
    }
}
