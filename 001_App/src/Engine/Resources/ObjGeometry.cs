namespace Engine.Resources
{
    partial class ObjGeometry
    {
        /// <summary>
        /// Adds a triangle, reusing a stored vertex wherever an equal one exists in group b.
        /// </summary>
        public void AddTriangle(App.Geometry.Vertex a, App.Geometry.Vertex b, App.Geometry.Vertex c, int group)
        {
            int first = -1, second = -1, third = -1;
            AddVertex(a, group, ref first);
            AddVertex(b, group, ref second);
            AddVertex(c, group, ref third);
            faces.Add(new FaceIndices(first, second, third));
        }

        /// <summary>
        /// Replaces the normals with one per vertex: the sum of the normals of the faces that use
        /// it, each as long as its face is large, made unit length. A vertex no face uses gets a
        /// zero normal.
        /// </summary>
        public void GenerateNormals()
        {
            double[] sums = new double[vertices.Count * 3];
            foreach (FaceIndices face in faces)
            {
                App.Geometry.Vector3 p0 = vertices[face.VertexIndex];
                App.Geometry.Vector3 p1 = vertices[face.TexCoordIndex];
                App.Geometry.Vector3 p2 = vertices[face.NormalIndex];
                double ax = p1.X - p0.X, ay = p1.Y - p0.Y, az = p1.Z - p0.Z;
                double bx = p2.X - p0.X, by = p2.Y - p0.Y, bz = p2.Z - p0.Z;
                double nx = ay * bz - az * by, ny = az * bx - ax * bz, nz = ax * by - ay * bx;
                foreach (int corner in new int[] { face.VertexIndex, face.TexCoordIndex, face.NormalIndex })
                {
                    sums[corner * 3] += nx;
                    sums[corner * 3 + 1] += ny;
                    sums[corner * 3 + 2] += nz;
                }
            }
            normals.Clear();
            for (int i = 0; i < vertices.Count; i++)
            {
                double x = sums[i * 3], y = sums[i * 3 + 1], z = sums[i * 3 + 2];
                double length = System.Math.Sqrt(x * x + y * y + z * z);
                if (length > 0d)
                {
                    normals.Add(new App.Geometry.Vector3(x / length, y / length, z / length));
                }
                else
                {
                    normals.Add(new App.Geometry.Vector3());
                }
            }
        }

        /// <summary>
        /// A triangle list with three corners per face. FaceIndices holds a face's three vertex
        /// indices, and normals and texture coordinates are read at the same index as the point.
        /// </summary>
        private App.Geometry.RenderBuffer BuildBuffer()
        {
            App.Geometry.RenderBuffer buffer = App.Geometry.SharedResources.ImageSet.PrimaryWindow(this, App.Geometry.PrimitiveType2.Triangles, faces.Count);
            foreach (FaceIndices face in faces)
            {
                AddCorner(buffer, face.VertexIndex);
                AddCorner(buffer, face.TexCoordIndex);
                AddCorner(buffer, face.NormalIndex);
            }
            return buffer;
        }

        private void AddCorner(App.Geometry.RenderBuffer buffer, int index)
        {
            double u = 0d, v = 0d;
            if (texCoords.Count > 0)
            {
                u = texCoords[index].U;
                v = texCoords[index].V;
            }
            buffer.AddVertex(vertices[index], u, v, normals[index]);
        }

        internal override App.Geometry.BoundingBox MeasureBounds(App.Geometry.Matrix4 transform)
        {
            if (vertices.Count == 0)
            {
                return null;
            }
            double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue;
            double maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;
            foreach (App.Geometry.Vector3 vertex in vertices)
            {
                App.Geometry.Vector3 point = App.Geometry.Vector3.Multiply(transform, new App.Geometry.Vector3(vertex.X, vertex.Y, vertex.Z, 1d));
                minX = System.Math.Min(minX, point.X);
                minY = System.Math.Min(minY, point.Y);
                minZ = System.Math.Min(minZ, point.Z);
                maxX = System.Math.Max(maxX, point.X);
                maxY = System.Math.Max(maxY, point.Y);
                maxZ = System.Math.Max(maxZ, point.Z);
            }
            return new App.Geometry.BoundingBox(new App.Geometry.Vector3(minX, minY, minZ), new App.Geometry.Vector3(maxX, maxY, maxZ));
        }
    }
}
