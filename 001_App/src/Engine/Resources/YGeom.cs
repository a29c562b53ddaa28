namespace Engine.Resources
{
    partial class ObjGeometry : GeometryBase
    {
        /// <summary>
        /// Passes the owning scene node to the base. The mesh lists below start empty and are
        /// filled in one of two ways: by ParseBinary or ReadStream from the tagged binary layout
        /// that Save writes, or one vertex at a time through AddVertex.
        /// </summary>
        public ObjGeometry(SceneNode Owner) : base(Owner) { }


        private App.Geometry.Vector3 normalScale;

        public App.Geometry.Vector3 NormalScale
        {
            get { return normalScale; }
            set { normalScale = value; }
        } //NormalScale


        /// <summary>
        /// Raw bytes handed over by SetSourceBytes and decoded only when ParseBinary runs, using
        /// the same tagged layout that Save writes.
        /// </summary>
        private byte[] geometryBlock;  //Binary geometry block

        private bool geometryLoaded;

        private App.Geometry.BoundingBox bounds = new App.Geometry.BoundingBox();

        private App.Geometry.Matrix4 transformation = App.Geometry.Matrix4.Identity();


        public App.Geometry.Matrix4 Transformation
        {
            get { return transformation; }
            set { transformation = value; }
        } //Transformation


        public App.Geometry.Matrix4 activeTransform;


        private void RemoveFace(int a) { faces.RemoveAt(a); }

        public int VertexCount { get { return vertices.Count; } }  //Number vertices in model

        public int NormalCount { get { return normals.Count; } }  //Number normal vectors in model

        public int TexCoordCount { get { return texCoords.Count; } }  //Number texture coordinates in model

        public int FaceCount { get { return faces.Count; } }  //Number vertex facets in model

        /// <summary>
        /// Takes the value of blockReceived after a block whose header matched 1024 has been read.
        /// </summary>
        private bool topologyVerified;  //Topology data verified

        /// <summary>
        /// Set only in ReadGeometryBlock, when the 1279 end tag is read; nothing in this class
        /// clears it again.
        /// </summary>
        private bool blockReceived;  //GeomBlock received

        private static System.Comparison<System.Tuple<double, App.Geometry.Vertex>> vertexComparison;


        public System.Collections.Generic.List<App.Geometry.Vector3> vertices = new System.Collections.Generic.List<App.Geometry.Vector3>();  //Vertex list
        /// <summary>
        /// Three-level lookup from a vertex's exact X, then Y, then Z value to its position in
        /// vertices. IndexVertex fills it and LookupVertex queries it, so reuse only finds points
        /// whose coordinates are exactly equal, with no tolerance.
        /// </summary>
        protected System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, int>>> vertexIndex = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, int>>>();  //Hash Vertex - vertex to vertex array dictionary
        public System.Collections.Generic.List<App.Geometry.Vector3> normals = new System.Collections.Generic.List<App.Geometry.Vector3>();  //Normal vector list
        /// <summary>
        /// Each entry is one FaceIndices record holding a vertex, a texture-coordinate and a normal
        /// index.
        /// </summary>
        public System.Collections.Generic.List<FaceIndices> faces = new System.Collections.Generic.List<FaceIndices>();  //facet - Array x,y,z  referencing vertex control list.
        public System.Collections.Generic.List<App.Geometry.TexCoord> texCoords = new System.Collections.Generic.List<App.Geometry.TexCoord>();  //Texture Coordinates list. 

        /// <summary>
        /// The first build and a rebuild both return the result of the same BuildBuffer call, so
        /// they do the same work.
        /// </summary>
        internal override App.Geometry.RenderBuffer BuildRenderBuffer()
        { return BuildBuffer(); }

        internal override App.Geometry.RenderBuffer RebuildRenderBuffer()
        { return BuildBuffer(); }

        /// <summary>
        /// Reads an Int64 count, then that many records of three Int32 values in vertex, texcoord,
        /// normal order, 12 bytes each. For example, a count of 2 consumes 8 + 24 bytes. Existing
        /// faces are discarded first, so a repeated 103 section replaces the list rather than
        /// appending to it.
        /// </summary>
        private void ReadFaces(System.IO.BinaryReader a)
        {
            faces.Clear();

            for (long
            h = a.ReadInt64(),
            c = 0; c < h; c++)
            {
                var
                e = new FaceIndices();

                e.VertexIndex = a.ReadInt32();

                e.TexCoordIndex = a.ReadInt32();

                e.NormalIndex = a.ReadInt32();

                faces.Add(e);
            }
        }

        /// <summary>
        /// The leading Int32 is read and dropped. It matches the 0 that Save writes right after the
        /// 102 tag, and skipping it keeps the reader aligned with the Int64 count that follows.
        /// Each coordinate is two doubles, U then V.
        /// </summary>
        private void ReadTexCoords(System.IO.BinaryReader a)
        {
            texCoords.Clear();

            a.ReadInt32();

            for (long
            c = a.ReadInt64(),
            h = 0; h < c; h++)
            {
                var
                e = new App.Geometry.TexCoord();
                e.U = a.ReadDouble();
                e.V = a.ReadDouble();

                texCoords.Add(e);
            }
        }

        /// <summary>
        /// Same shape as ReadVertices without the group id: an Int64 count, then three doubles per
        /// normal. The list is cleared first.
        /// </summary>
        private void ReadNormals(System.IO.BinaryReader a)
        {
            normals.Clear();

            for (long
            h = a.ReadInt64(),
            c = 0; c < h; c++)
            {
                var
                e = new App.Geometry.Vector3();
                e.X = a.ReadDouble();
                e.Y = a.ReadDouble();
                e.Z = a.ReadDouble();

                normals.Add(e);
            }
        }

        /// <summary>
        /// Each vertex record is three doubles plus an Int32 group id. Every vertex is also entered
        /// into vertexIndex under its list position, so the index is rebuilt in step with the list.
        /// Two vertices with identical coordinates share one index slot, and the later position
        /// wins.
        /// </summary>
        private void ReadVertices(System.IO.BinaryReader a)
        {
            vertices.Clear();
            vertexIndex.Clear();

            for (long
            c = a.ReadInt64(),
            h = 0; h < c; h++)
            {
                var
                e = new App.Geometry.Vector3();
                e.X = a.ReadDouble();
                e.Y = a.ReadDouble();
                e.Z = a.ReadDouble();
                e.GroupId = a.ReadInt32();

                vertices.Add(e);
                IndexVertex(e, vertices.Count - 1);
            }
        }

        /// <summary>
        /// Reads Int64 section tags and hands each to its reader until tag 1279 is met. Sections
        /// carry no length, so a tag value not in the switch is passed over and the next eight
        /// bytes are read as a new tag. If the data runs out first, BinaryReader throws, the
        /// message goes to the console and blockReceived keeps its previous value.
        /// </summary>
        private void ReadGeometryBlock(System.IO.BinaryReader a)
        {
            try
            {
                while (true)
                {
                    long
                    h = a.ReadInt64();
                    switch (h)
                    {
                        case 100L:
                            {
                                ReadVertices(a);
                                break;
                            }

                        case 101L:
                            {
                                ReadNormals(a);
                                break;
                            }

                        case 102L:
                            {
                                ReadTexCoords(a);
                                break;
                            }

                        case 103L:
                            {
                                ReadFaces(a);
                                break;
                            }

                        // End tag, and the only exit from the loop that sets blockReceived.
                        case 1279L:
                            {
                                blockReceived = true;
                                return;
                            }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Inout Stream ended before End Block was detected: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps the caller's array itself, not a copy, so whatever the array holds when
        /// ParseBinary runs is what gets parsed.
        /// </summary>
        public void SetSourceBytes(ref byte[] a) { geometryBlock = a; }

        /// <summary>
        /// Decodes geometryBlock in memory. An empty block is skipped, and a first Int64 other than
        /// 1024 leaves every list and topologyVerified untouched. The using blocks dispose both
        /// readers; the explicit Close calls only close them a little earlier.
        /// </summary>
        public void ParseBinary()
        {
            if (geometryBlock.Length > 0)
            {
                using (var
                a = new System.IO.MemoryStream(geometryBlock))
                using (var
                b = new System.IO.BinaryReader(a))
                {
                    var
                    c = b.ReadInt64();
                    if (c == 1024L)
                    {
                        ReadGeometryBlock(b);
                        topologyVerified = blockReceived;
                    }

                    b.Close();
                    a.Close();
                }
            }
        }

        /// <summary>
        /// Reads from the caller's reader and leaves it positioned after the end tag.
        /// topologyVerified is set only when the header matches and the end tag is read.
        /// </summary>
        public void ReadStream(System.IO.BinaryReader a)
        {
            var
            b = a.ReadInt64();
            // The eight header bytes are consumed even when they do not match. On a mismatch the
            // caller's reader has moved past them and nothing else is read.
            if (b == 1024L)
            {
                ReadGeometryBlock(a);
                topologyVerified = blockReceived;
            }
        }

        /// <summary>
        /// Writes the layout that ParseBinary and ReadStream expect: header 1024, tag 100 with
        /// vertices, 101 with normals, optionally 102 with texture coordinates, 103 with faces,
        /// then end tag 1279. Passing false for b leaves out the whole 102 section, which the
        /// reader accepts because each section is found by its tag.
        /// </summary>
        public void Save(System.IO.BinaryWriter a, bool b = true)
        {
            App.Geometry.Vector3
            c;

            a.Write(1024L);

            a.Write(100L);
            a.Write((long)vertices.Count);

            foreach (var
            w in vertices)
            {
                c = w;
                a.Write(c.X);
                a.Write(c.Y);
                a.Write(c.Z);
                a.Write(c.GroupId);
            }

            a.Write(101L);
            a.Write((long)normals.Count);

            foreach (var
            e in normals)
            {
                a.Write(e.X);
                a.Write(e.Y);
                a.Write(e.Z);
            }

            if (b)
            {
                a.Write(102L);

                // Int32 placeholder that ReadTexCoords reads and discards. Writing 0 as an int
                // rather than a long keeps it at the four bytes the reader skips.
                a.Write(0);
                a.Write((long)texCoords.Count);

                foreach (var
                h in texCoords)
                {
                    a.Write(h.U);
                    a.Write(h.V);
                }
            }

            a.Write(103L);
            a.Write((long)faces.Count);

            foreach (var
            n in faces)
            {
                a.Write(n.VertexIndex);
                a.Write(n.TexCoordIndex);
                a.Write(n.NormalIndex);
            }

            a.Write(1279L);
        }

        /// <summary>
        /// Returns the index of an existing vertex that can be reused for a, or -1. The position
        /// must be found in vertexIndex. Where normals or texCoords hold data, the entry at that
        /// same index must equal a's normal or texture, which relies on those lists being parallel
        /// to vertices. The group id must also equal b, so identical points in different groups
        /// stay separate.
        /// </summary>
        private int FindMatchingVertex(App.Geometry.Vertex a, int b)
        {
            var
            c = LookupVertex(a.Point);

            if (c >= 0)
            {
                if (normals.Count > 0 && !App.Geometry.Vector3.AreEqual(normals[c], a.Normal))
                { return -1; }
                if (texCoords.Count > 0 && !App.Geometry.TexCoord.AreEqual(texCoords[c], a.Texture))
                { return -1; }
                if (vertices[c].GroupId != b)
                { return -1; }
            }

            return c;
        }

        /// <summary>
        /// Writes into c the index the vertex ends up at: the matched index when FindMatchingVertex
        /// finds a reusable entry, otherwise vertices.Count before the append. For example, with 7
        /// vertices and no match, c becomes 7 and the point is stored at index 7. Texture and
        /// normal are appended only when present, so the three lists stay aligned by index as long
        /// as every added vertex carries the same parts.
        /// </summary>
        private void AddVertex(App.Geometry.Vertex a, int b, ref int c)
        {
            var
            h = FindMatchingVertex(a, b);
            int
            e;

            if (h != -1)
            {
                e = h;
            }
            else
            {
                c = vertices.Count;
                // The point is stamped with group b before it is stored, and FindMatchingVertex
                // later compares against this value.
                a.Point.GroupId = b;
                vertices.Add(a.Point);
                IndexVertex(a.Point, vertices.Count - 1);

                if (a.Texture != null)
                { texCoords.Add(a.Texture); }
                if (a.Normal != null)
                { normals.Add(a.Normal); }

                return;
            }
            c = e;
        }

        /// <summary>
        /// Creates the X and Y levels on first use, then records b under Z. A second point with the
        /// same X, Y and Z overwrites the earlier index.
        /// </summary>
        private void IndexVertex(App.Geometry.Vector3 a, int b)
        {
            System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, int>> c = null;
            if (!vertexIndex.TryGetValue(a.X, out c))
            {
                c = new System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, int>>();
                vertexIndex[a.X] = c;
            }

            System.Collections.Generic.Dictionary<double, int>
            e = null;
            if (!c.TryGetValue(a.Y, out e))
            {
                e = new System.Collections.Generic.Dictionary<double, int>();
                c[a.Y] = e;
            }

            e[a.Z] = b;
        }

        /// <summary>
        /// Walks the same three levels that IndexVertex builds. A miss at any level returns -1,
        /// which FindMatchingVertex passes on as "not found".
        /// </summary>
        private int LookupVertex(App.Geometry.Vector3 a)
        {
            int b = -1;
            System.Collections.Generic.Dictionary<double, System.Collections.Generic.Dictionary<double, int>> c = null;

            if (vertexIndex.TryGetValue(a.X, out c))
            {
                System.Collections.Generic.Dictionary<double, int> e = null;

                if (c.TryGetValue(a.Y, out e))
                {
                    int h = -1;

                    if (e.TryGetValue(a.Z, out h))
                    {
                        b = h;
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Builds a Vertex from position a of each list. Normal and texture are taken from the same
        /// index, so this depends on those lists being parallel to vertices; each is left unset
        /// when its list is empty.
        /// </summary>
        public App.Geometry.Vertex GetVertex(int a)
        {
            var
            b = new App.Geometry.Vertex();

            b.Point = vertices[a];

            if (normals.Count > 0)
            { b.Normal = normals[a]; }
            if (texCoords.Count > 0)
            { b.Texture = texCoords[a]; }

            return b;
        }

        /// <summary>
        /// After this call LookupVertex finds nothing until points are indexed again, so AddVertex
        /// appends every vertex instead of reusing one. ReadVertices rebuilds the index by itself.
        /// </summary>
        public void ClearIndex()
        { vertexIndex.Clear(); }
    }

    /// <summary>
    /// One face record as stored in the binary block: a vertex index, a texture-coordinate index
    /// and a normal index, written and read in that order by Save and ReadFaces.
    /// </summary>
    struct FaceIndices
    {
        public int VertexIndex;

        public int TexCoordIndex;

        public int NormalIndex;

        public FaceIndices(int v1, int v2, int v3)
        {
            this.VertexIndex = v1;
            this.TexCoordIndex = v2;
            this.NormalIndex = v3;
        }


        public override string ToString()
        {
            return string.Format("v1: {0} v2: {1} v3: {2}", VertexIndex, TexCoordIndex, NormalIndex);
        }
    }

    /// <summary>
    /// Loads a Wavefront OBJ text file, plus an optional material library beside it, into the given
    /// scene node and the asset registry.
    /// </summary>
    class ObjFileLoader : LoaderBase
    {
        private static char[] spaceSeparator;

        /// <summary>
        /// Looks for a material library with the model's base name, so models/ship.obj gives
        /// models/ship.mtl, and reads it before the geometry. Any exception is written to the
        /// console and not rethrown, so the constructor returns with whatever was loaded up to that
        /// point.
        /// </summary>
        public ObjFileLoader(string fileName, string TexturePath, SceneNode geom)
        : base(fileName, TexturePath, geom)
        {
            try
            {
                //First, attempt to load the material library
                string
                a = System.IO.Path.ChangeExtension(fileName, "mtl");
                if (System.IO.File.Exists(a))
                {
                    using (var
                    b = new System.IO.StreamReader(a))
                    {
                        System.Console.WriteLine("Using Material Library " + a);
                        ReadMaterialLibrary(b, geom);
                        b.Close();
                    }
                }

                using (System.IO.StreamReader
                c = new System.IO.StreamReader(fileName))
                {
                    ReadGeometry(c, geom);
                    c.Close();
                }

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Exception " + ex.Message + " while running " + ToString() + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Parses MTL lines one at a time until ReadLine returns null. Each line is trimmed of
        /// spaces, double spaces are collapsed once, and the result is split on single spaces, so
        /// "Kd  0.8 0.2 0.1" becomes Kd, 0.8, 0.2, 0.1. Property lines update the material chosen
        /// by the latest newmtl line, and unknown keywords are skipped. Only the space character
        /// separates tokens, so a tab-separated line matches no keyword.
        /// </summary>
        private void ReadMaterialLibrary(System.IO.TextReader a, SceneNode b)
        {
            MaterialDefinition e = null;
            while (true)
            {
                string
                c;
                if ((c = a.ReadLine()) != null)
                {
                    c = c.Trim(spaceSeparator);
                    c = c.Replace("  ", " ");
                    string[]
                    h = c.Split(spaceSeparator);
                    string
                    n = h[0].Trim();

                    switch (n)
                    {
                        default:
                            continue;

                        case "newmtl":
                            {
                                // FindMaterial is called with true, and the material it returns
                                // becomes the target of the property lines that follow.
                                e = b.FindMaterial(h[1], true);
                                continue;
                            }

                        case "Ka":
                            {
                                e.Ambient = ParseColor(h);
                                continue;
                            }

                        case "Kd":
                            {
                                e.Diffuse = ParseColor(h);
                                continue;
                            }

                        case "Ks":
                            {
                                e.Specular = ParseColor(h);
                                continue;
                            }

                        case "Tr":
                            {
                                // Tr is stored directly as the diffuse alpha. It is parsed with
                                // the invariant culture, so a decimal point is read the same under
                                // any system locale.
                                e.Diffuse.Alpha = System.Convert.ToSingle(h[1], System.Globalization.CultureInfo.InvariantCulture);
                                continue;
                            }

                        case "map_Kd":
                            {
                                Texture2
                                p;
                                p = LoadTexture(h[1]);
                                if (p == null)
                                { continue; }
                                // The diffuse map replaces the texture in the material's first
                                // slot. A texture that fails to load leaves the slot as it was.
                                e.Textures[0].Texture = p;
                                continue;
                            }

                        case "map_refl":
                            {
                                Texture2
                                s;
                                s = LoadTexture(h[1]);
                                if (s != null)
                                {
                                    // A reflection map is appended as an extra environment-map
                                    // render state after the existing slots, rather than replacing
                                    // one of them.
                                    RenderState
                                    u = new RenderState(s, App.Geometry.BufferUsage.EnvironmentMap, true, true, false, false);
                                    e.Textures.Add(u);
                                }
                                continue;
                            }
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Reads tokens 1 to 3 with the invariant culture as the first three colour components and
        /// passes 1 as the fourth, so "Ka 0.2 0.2 0.2" yields Color42(0.2, 0.2, 0.2, 1).
        /// </summary>
        private App.Geometry.Color42 ParseColor(string[] a)
        { return new App.Geometry.Color42(System.Convert.ToSingle(a[1], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(a[2], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToSingle(a[3], System.Globalization.CultureInfo.InvariantCulture), 1f); }


        //Vertex list
        private static System.Collections.Generic.List<App.Geometry.Vector3> objVertices;

        //Normal list
        private static System.Collections.Generic.List<App.Geometry.Vector3> objNormals;

        //Texture coords
        private static System.Collections.Generic.List<App.Geometry.TexCoord> objTexCoords;


        /// <summary>
        /// Reads the OBJ geometry line by line. The static vertex, normal and texture lists are
        /// created fresh here and set to null at the end; ParseVertex reads them, so it only works
        /// while this method runs. OBJ indices count across the whole file, so these lists are not
        /// reset when a new group starts.
        /// </summary>
        private void ReadGeometry(System.IO.TextReader a, SceneNode b)
        {
            objVertices = new System.Collections.Generic.List<App.Geometry.Vector3>();
            objNormals = new System.Collections.Generic.List<App.Geometry.Vector3>();
            objTexCoords = new System.Collections.Generic.List<App.Geometry.TexCoord>();
            ObjGeometry
            c = null;

            while (true)
            {
                string
                e;
                if ((e = a.ReadLine()) != null)
                {
                    e = e.Trim(spaceSeparator);
                    e = e.Replace("  ", " ");

                    string[]
                    h = e.Split(spaceSeparator);
                    string
                    bid = h[0];
                    switch (bid)
                    {
                        case "p":
                        default:
                            continue;

                        // A "g" line finishes the current geometry and starts another through
                        // AssetRegistry. Normals are generated for the finished one only if no vn
                        // line has been seen so far in the file, because objNormals counts the
                        // whole file rather than the group. A bare "g" gets the name "Unknown
                        // Entity".
                        case "g":
                            {
                                if (c != null && objNormals.Count == 0)
                                {
                                    c.GenerateNormals();
                                }

                                if (h.Length > 1)
                                { c = AssetRegistry.CreateGeometry(h[1]); c.Name = h[1]; }
                                else
                                { c = AssetRegistry.CreateGeometry("Unknown Entity"); c.Name = "Unknown Entity"; }

                                continue;
                            }

                        // Positions are parsed as floats with the invariant culture. Only the
                        // first three values are read, so a fourth w component is ignored.
                        case "v":
                            {
                                float
                                n = float.Parse(h[1], System.Globalization.CultureInfo.InvariantCulture),
                                p = float.Parse(h[2], System.Globalization.CultureInfo.InvariantCulture),
                                s = float.Parse(h[3], System.Globalization.CultureInfo.InvariantCulture);
                                objVertices.Add(new App.Geometry.Vector3(n, p, s));
                                continue;
                            }

                        // Only u and v are read; a third texture component, if present, is
                        // ignored.
                        case "vt":
                            {
                                float
                                u = float.Parse(h[1], System.Globalization.CultureInfo.InvariantCulture),
                                v = float.Parse(h[2], System.Globalization.CultureInfo.InvariantCulture);
                                objTexCoords.Add(new App.Geometry.TexCoord(u, v));
                                continue;
                            }

                        case "vn":
                            {
                                float
                                w = float.Parse(h[1], System.Globalization.CultureInfo.InvariantCulture),
                                x = float.Parse(h[2], System.Globalization.CultureInfo.InvariantCulture),
                                y = float.Parse(h[3], System.Globalization.CultureInfo.InvariantCulture);
                                objNormals.Add(new App.Geometry.Vector3(w, x, y));
                                continue;
                            }

                        // Lines that come before any "g" still get a geometry. The material is
                        // looked up in AssetRegistry. If none exists, a default one named after
                        // the usemtl argument is built, and a texture file of that name is
                        // searched for in TextureFolder, trying .ibc, then .tga, then .png; for
                        // example, "usemtl hull" checks TextureFolder + "hull.ibc" first. A found
                        // texture is added to the scene node's textures and placed in the
                        // material's first slot. Failures are logged, and parsing goes on with the
                        // next line.
                        case "usemtl":
                            {
                                try
                                {
                                    if (c == null)
                                    { c = AssetRegistry.CreateGeometry("Unknown Entity"); c.Name = "Unknown Entity"; }

                                    c.Material = AssetRegistry.FindMaterial(h[1], false);
                                    if (c.Material == null)
                                    {
                                        c.Material = new MaterialDefinition();
                                        c.Material.Name = h[1];

                                        c.Material.Diffuse = new App.Geometry.Color42();
                                        c.Material.Specular = new App.Geometry.Color42(App.Geometry.DefaultColors.White);

                                        c.Material.Shininess = 4;

                                        var
                                        mipmapping = default(PELRIVIK.Core.Mipmapping);

                                        var
                                        loadFlag = false;

                                        var
                                        textureFile = TextureFolder + c.Material.Name + ".ibc";
                                        if (System.IO.File.Exists(textureFile))
                                        {
                                            Texture2
                                            ibcTexture = Texture2.Load(mipmapping, loadFlag, new string[1]
                                            { textureFile });
                                            b.Textures.Add(ibcTexture);
                                            c.Material[0].Texture = ibcTexture;
                                        }
                                        else
                                        {
                                            textureFile = TextureFolder + c.Material.Name + ".tga";
                                            if (System.IO.File.Exists(textureFile))
                                            {
                                                Texture2
                                                tgaTexture = Texture2.Load(mipmapping, loadFlag, new string[1]
                                                { textureFile });
                                                b.Textures.Add(tgaTexture);
                                                c.Material[0].Texture = tgaTexture;
                                            }
                                            else
                                            {
                                                textureFile = TextureFolder + c.Material.Name + ".png";
                                                if (System.IO.File.Exists(textureFile))
                                                {
                                                    Texture2
                                                    pngTexture = Texture2.Load(new string[1]
                                                    { textureFile });
                                                    b.Textures.Add(pngTexture);
                                                    c.Material[0].Texture = pngTexture;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception e_)
                                {
                                    System.Console.WriteLine("Exception " + e_.Message + " while running " + ToString() + ":" + e_.StackTrace);
                                }
                                continue;
                            }

                        // The face's corner count is h.Length minus the keyword. Three corners
                        // give one triangle. Four corners are split into triangles 1-2-3 and
                        // 1-3-4, which share the first corner, so "f 1 2 3 4" has h.Length 5 and
                        // adds two triangles. Faces with fewer than three or more than four
                        // corners add nothing.
                        case "f":
                            {
                                if (c == null)
                                { c = AssetRegistry.CreateGeometry("Unknown Entity"); c.Name = "Unknown Entity"; }

                                int s = h.Length;
                                switch (s - 4)
                                {
                                    case 0:
                                        {
                                            c.AddTriangle(ParseVertex(h[1]), ParseVertex(h[2]), ParseVertex(h[3]), 0);
                                            break;
                                        }

                                    case 1:
                                        {
                                            c.AddTriangle(ParseVertex(h[1]), ParseVertex(h[2]), ParseVertex(h[3]), 0);
                                            c.AddTriangle(ParseVertex(h[1]), ParseVertex(h[3]), ParseVertex(h[4]), 0);
                                            break;
                                        }
                                }
                                continue;
                            }
                    }
                }
                else
                {
                    break;
                }
            }
            // The last geometry has no later "g" line to close it, so it gets normals here under
            // the same rule.
            if (c != null && objNormals.Count == 0)
            { c.GenerateNormals(); }
            System.Console.WriteLine("Vertices " + objVertices.Count.ToString());
            System.Console.WriteLine("Normals " + objNormals.Count.ToString());
            System.Console.WriteLine("Texture Coords " + objTexCoords.Count.ToString());
            // Dropping the shared lists ends the window in which ParseVertex can resolve indices.
            objVertices = null;
            objNormals = null;
            objTexCoords = null;
        }

        private static char[] slashSeparator;  //Delimiter symbol with x/y/z

        /// <summary>
        /// Resolves one face corner written as v, v/vt, v//vn or v/vt/vn. Positive OBJ indices are
        /// 1-based and are decremented. Negative ones count back from the end of the list read so
        /// far, so -1 with 10 vertices gives 9. Texture and normal stay null when their part is
        /// absent.
        /// </summary>
        private static App.Geometry.Vertex ParseVertex(string a)
        {
            //Format: idA/idB/idC idx, idy, and idz
            int s = default;
            App.Geometry.Vector3
            b = new App.Geometry.Vector3();
            App.Geometry.TexCoord
            c = null;
            App.Geometry.Vector3
            e = null;
            string[] h = a.Split(slashSeparator);
            int
            n = int.Parse(h[0], System.Globalization.CultureInfo.InvariantCulture);

            if (n < 0)
            {
                n = objVertices.Count + n;
            }
            else
            {
                n--;
            }

            b = objVertices[n];

            // The empty-string check handles the v//vn form. There Split yields an empty middle
            // token, so no texture coordinate is looked up.
            if (h.Length > 1 && h[1] != "")
            {
                int
                p = int.Parse(h[1], System.Globalization.CultureInfo.InvariantCulture);

                if (p < 0)
                {
                    p = objTexCoords.Count + p;
                }
                else
                {
                    p--;
                }

                c = objTexCoords[p];
            }

            if (h.Length > 2)
            {
                s = int.Parse(h[2], System.Globalization.CultureInfo.InvariantCulture);

                if (s < 0)
                {
                    s = objNormals.Count + s;
                }
                else
                {
                    s--;
                }

                e = objNormals[s];
            }

            return new App.Geometry.Vertex(b, e, c, 0);
        }

        /// <summary>
        /// Builds the separator arrays once, for every instance. Each holds a single character, so
        /// a run of separators produces empty tokens when splitting.
        /// </summary>
        static ObjFileLoader()
        {
            spaceSeparator = new char[] { ' ' };
            slashSeparator = new char[] { '/' };
        }
    }
}
