using System;
using System.IO;
using Animation;
using App.Geometry;
using Engine.Resources;
using OpenTK.Graphics.OpenGL;
using PELRIVIK.Core;
using Settings = tangible.Melvivio.Properties.Settings;

namespace tangible.Melvivio.Scene {
    /// <summary>
    /// A printable model in the build space: the meshes of one OBJ or 3DS file, or links to the
    /// meshes of another model, with the ModelProperties that Tag carries.
    /// </summary>
    internal class Model : SceneNode {
        /// <summary>
        /// How the selected model is marked; Settings.ModelSelectionIndicator names it by member
        /// name.
        /// </summary>
        public enum SelectionIndicator {
            None,
            BoundingBox
        }

        private object tag;

        private bool selected;

        private Primitives.Shapes.Box indicator;

        /// <summary>
        /// An empty model that SolFile fills.
        /// </summary>
        public Model() {
            Initialize();
        }

        /// <summary>
        /// Loads the file by its extension (ModelDefaults.ModelFileFilters). An unknown extension,
        /// or a file that gives no triangle, throws.
        /// </summary>
        public Model(string path) {
            Name = Path.GetFileNameWithoutExtension(path);
            Reference = Guid.NewGuid().ToString();
            Initialize();
            // Texture names in the file are read from the file's own folder.
            string textureFolder = Path.GetDirectoryName(Path.GetFullPath(path)) + Path.DirectorySeparatorChar;
            switch (Path.GetExtension(path).ToLowerInvariant()) {
                case ".obj":
                    new ObjFileLoader(path, textureFolder, this);
                    break;
                case ".3ds":
                    new ThreeDsImport.ThreeDsLoader(path, textureFolder, this);
                    break;
                default:
                    throw new NotSupportedException("Unknown model file type: " + path);
            }
            // The OBJ loader logs its errors and keeps what it read, so a file it could not read
            // shows as one without faces.
            int faces = 0;
            foreach (GeometryBase source in Sources) {
                faces += ((ObjGeometry)source).FaceCount;
                // Meshes without a material of their own are drawn with the model's. Every
                // material drawn must be in Materials, where SliceSurface sets its depth and cull
                // flags.
                if (source.Material == null) {
                    source.Material = Material;
                }
                if (!Materials.Contains(source.Material)) {
                    Materials.Add(source.Material);
                }
            }
            if (faces == 0) {
                throw new InvalidDataException("No faces in " + path);
            }
        }

        /// <summary>
        /// A copy drawing the meshes of source through links (Links[0].SourceEntity.Owner is
        /// source), with source's name and materials.
        /// </summary>
        public Model(SceneNode source, bool linked)
            : base(source) {
            Initialize();
        }

        public object Tag {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// The ModelProperties in Tag.
        /// </summary>
        public ModelProperties Properties {
            get { return (ModelProperties)tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Whether the selection indicator is drawn; Place sets it.
        /// </summary>
        public bool Selected {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Puts the model on the floor of buildSpace (given in group's parent space), or
        /// SmartSupportElevation above it when Properties.Elevated, and inside it in X and Y: a
        /// model not placed before is centred, a placed one is moved only as far as needed to fit;
        /// a model wider than the space is centred. Coordinates carry this offset only, relative
        /// to group. selected shows the selection indicator, render whether the model is drawn.
        /// </summary>
        public void Place(BoundingBox buildSpace, NodeGroup group, bool selected, bool render) {
            Vector3 origin = group.Coordinates.GetPositionOrOrigin();
            BoundingBox bounds = AABB;
            double x, y;
            if (Coordinates == null || Coordinates.Position == null) {
                x = buildSpace.Center.X - origin.X - bounds.Center.X;
                y = buildSpace.Center.Y - origin.Y - bounds.Center.Y;
            }
            else {
                x = Fit(Coordinates.Position.X, buildSpace.BottomLeft.X - origin.X - bounds.BottomLeft.X, buildSpace.TopRight.X - origin.X - bounds.TopRight.X);
                y = Fit(Coordinates.Position.Y, buildSpace.BottomLeft.Y - origin.Y - bounds.BottomLeft.Y, buildSpace.TopRight.Y - origin.Y - bounds.TopRight.Y);
            }
            double elevation = 0d;
            if (Properties.Elevated && Settings.Default.SmartSupportElevation > 0) {
                elevation = Settings.Default.SmartSupportElevation;
            }
            double z = buildSpace.BottomLeft.Z - origin.Z - bounds.BottomLeft.Z + elevation;
            Coordinates = PELRIVIK.Core.Coordinates.Create(new Vector3(x, y, z));
            Selected = selected;
            Visible = render;
        }

        /// <summary>
        /// Draws the meshes, and round the selected model the indicator that
        /// Settings.ModelSelectionIndicator names.
        /// </summary>
        public override void Render(Canvas canvas) {
            base.Render(canvas);
            if (!Visible || !selected || Settings.Default.ModelSelectionIndicator != SelectionIndicator.BoundingBox) {
                return;
            }
            BoundingBox bounds = AABB;
            indicator.Width = (float)bounds.Width;
            indicator.Height = (float)bounds.Height;
            indicator.Depth = (float)bounds.Depth;
            indicator.Coordinates.Position = bounds.Center;
            GL.PushMatrix();
            PELRIVIK.Core.Coordinates.Combine(Matrix4.Identity(), Coordinates);
            indicator.Render(canvas);
            GL.PopMatrix();
        }

        public override void Dispose() {
            indicator.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Default properties, the model's own material for meshes without one, and the wire box
        /// of the selection indicator.
        /// </summary>
        private void Initialize() {
            tag = new ModelProperties();
            if (Material == null) {
                Material = new MaterialDefinition();
                Materials.Add(Material);
            }
            indicator = new Primitives.Shapes.Box(1f, 1f, 1f, new Vector3(0d), null, Primitives.Switch.Off);
            indicator.Material = new StandardMaterial(new Color42(1f, 0.8f, 0f, 1f), false, false, true) { Lit = false };
            indicator.Collidable = false;
        }

        /// <summary>
        /// value kept between low and high; when they cross (too wide to fit) their middle.
        /// </summary>
        private static double Fit(double value, double low, double high) {
            if (low > high) {
                return (low + high) / 2d;
            }
            return Math.Max(low, Math.Min(high, value));
        }
    }
}
