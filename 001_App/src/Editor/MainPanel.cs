/*
 * Builds and drives the main 3D editing panel for a print build space. OnLoad assembles the scene,
 * then the off-screen slice renderer, then the HUD; the later steps rely on the camera,
 * modelsGroup and slicingPlane made by BuildScene. Input handlers route keys and mouse to model
 * placement, camera views, zoom and slice stepping. Loading, duplicating, deleting or clearing
 * models always empties supportIndex and marks indexValid false, then refreshes the camera target
 * and slice state. modelsGroup hangs under both the main camera and the slice camera, so the slice
 * render draws the same models the user edits, and export runs on a background thread.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using tangible.Melvivio.Scene;

namespace Editor
{
	internal partial class MainPanel : Animation.Panel
	{
		#region Enums

		/// <summary>
		/// The order matters: toggle buttons carry Tag = (MouseMode)(i + 1), so button 0 maps to
		/// Move (1) through button 4 mapping to RotateZ (5), and None stays reserved for "no mode".
		/// </summary>
		private enum MouseMode
		{
			None,
			Move,
			Scale,
			RotateX,
			RotateY,
			RotateZ
		}

		#endregion

		#region Fields

		/// <summary>
		/// Set to false wherever supportIndex is cleared (SelectModel, DeleteSelectedModel,
		/// ClearAllModels), so the index is marked stale whenever the set of models changes.
		/// </summary>
		private bool indexValid;
		private System.Threading.Thread exportThread;
		private object progressLock = new object();
		/// <summary>
		/// One byte per slice pixel, row-major (row * SliceWidth + column); allocated only while
		/// CheckForBrokenModels runs and null otherwise.
		/// </summary>
		private byte[] sliceBuffer;
		/// <summary>
		/// -1 means "no slice rendered yet"; CheckForBrokenModels waits until this equals the
		/// slicing plane's Z before reading sliceBuffer.
		/// </summary>
		private double renderedSliceDepth = -1;
		/// <summary>
		/// Cleared on every primary-button press; if still false at release, the release is treated
		/// as a click and goes to picking.
		/// </summary>
		private bool dragged;
		/// <summary>
		/// True while either Shift key is held, tracked on both press and release before the HUD
		/// can consume the key.
		/// </summary>
		private bool shiftDown;
		private int exportLayer;
		/// <summary>
		/// Ground point (z = 0) under the cursor at the moment the primary button went down.
		/// </summary>
		private App.Geometry.Vector3 dragStart;
		private int layerFrom;
		private int layerTo;
		private int exportState;
		private bool exportFailed;
		private MouseMode mouseMode;
		private Action<bool> mouseModeChanged;
		private bool slicing3D;
		private Action<bool> slicingChanged;
		private bool slicing;
		private Action<bool> slicing3DChanged;

		private bool exporting;
		private Engine.Resources.FontResource smallFont;
		private Engine.Resources.FontResource largeFont;
		/// <summary>
		/// Support entries shared by all models; emptied whenever a model is placed, removed or
		/// cleared, because supports depend on the whole layout.
		/// </summary>
		private Segmentation.ElementIndex supportIndex = new Segmentation.ElementIndex();
		/// <summary>
		/// Box from the origin to the printer extents; the code uses its Width, Height and Depth as
		/// the X, Y and Z extents, so Depth is the vertical size used for slicing.
		/// </summary>
		private App.Geometry.BoundingBox buildSpace;
		private Engine.Resources.StandardMaterial basePlateMaterial;
		private Animation.CameraNode camera;
		private Animation.PerspectiveLens perspectiveLens;
		private Animation.OrthographicLens orthographicLens;
		private List<Animation.Light> lights = new List<Animation.Light>();
		/// <summary>
		/// Shared node group: BuildScene adds it under the main camera and BuildSliceSurface under
		/// the slice camera, so both views draw the same models.
		/// </summary>
		internal Animation.NodeGroup modelsGroup;
		private Animation.NodeGroup supportGroup;

		/// <summary>
		/// Frames indexed by layer number; the 3D slice view only draws when this is set.
		/// </summary>
		private Encoding.GifFrameReader sliceFrames;
		private System.IO.FileStream exportStream;
		/// <summary>
		/// Owned texture for the current 3D slice; MoveSlice disposes it before replacing or
		/// clearing it.
		/// </summary>
		private Engine.Resources.Texture2 sliceTexture;
		/// <summary>
		/// The three letter quads (x, z, y) that FitViewCube re-aims at the camera on every view
		/// change.
		/// </summary>
		private List<Primitives.PrimitiveBase> axisLabels = new List<Primitives.PrimitiveBase>();
		private Primitives.Shapes.Box slicingPlane;
		/// <summary>
		/// Replaced in MoveSlice: each time a 3D slice texture is available the old quad is removed
		/// from the camera, disposed and rebuilt.
		/// </summary>
		private Primitives.Shapes.Quads slicing3DPlane;
		private Primitives.Shapes.Box slicing3DBox;
		private Primitives.Shapes.Box buildPlatform;
		private Primitives.Shapes.Box buildSpaceBox;
		private Animation.CameraNode sliceCamera;
		internal SliceRenderer sliceSurface;
		private Animation.Viewport viewport;
		private OverlayPanel hud;
		private Input3.ImagePanel sliceView;
		private Encoding.ViewCube viewCube;
		/// <summary>
		/// The five mode toggles in button order; their Tag holds the MouseMode they switch on.
		/// </summary>
		private List<Input3.ToggleButton> modeButtons = new List<Input3.ToggleButton>();
		private Input3.Widget removeButton;
		private Action<string, float> progressChanged;
		private Action<tangible.Melvivio.Scene.Model> modelSelected;
		private tangible.Melvivio.Scene.Model selectedModel;
		private Action<bool> hideModelChanged;
		private bool hideModel;

		internal bool Slicing
		{
			get
			{
				return slicing;
			}
			set
			{
				// Acts only on a real change, so repeated assignments neither fire slicingChanged
				// nor re-render.
				if (slicing != value)
				{
					slicing = value;
					if (slicing)
					{
						// 2D and 3D slicing exclude each other; turning 2D on forces 3D off first.
						Slicing3D = false;
						// Shows the layer under the plane, truncated: with a plane Z of 0.525 and
						// a LayerHeight of 0.05 the ratio is 10.5, so layer 10 is shown.
						hud.SetLayer((int)(slicingPlane.Coordinates.Position.Z / Encoding.ModelDefaults.LayerHeight));
					}
					else
					{
						// -1 tells the HUD that no layer is active.
						hud.SetLayer(-1);
					}
					sliceView.Visible = slicing;

					slicingPlane.Visible = slicing;
					sliceSurface.Visible = slicing;
					// The view cube is hidden while the slice view and plane are shown, and shown
					// again when slicing ends.
					viewCube.Visible = !slicing;

					slicingChanged(value);
					Render3DModelResults(false);
					// Every toggle leaves models and supports visible again.
					HideModel = false;
				}
			}
		}

		internal event Action<bool> Slicing3DChanged
		{
			add
			{
				// Lock-free add: read the current delegate, build the combined one, and swap it in
				// only if the field still holds what was read; if another thread changed it
				// meanwhile, retry with the new value.
				Action<bool> a, b = slicing3DChanged;
				do
				{
					a = b;
					Action<bool> c = (Action<bool>)Delegate.Combine(a, value);
					b = System.Threading.Interlocked.CompareExchange(ref slicing3DChanged, c, a);
				}
				while (a != b);
			}
			remove
			{
				// Same compare-and-swap retry as add, using Delegate.Remove instead of Combine.
				Action<bool> a, b = slicing3DChanged;
				do
				{
					a = b;
					Action<bool> c = (Action<bool>)Delegate.Remove(a, value);
					b = System.Threading.Interlocked.CompareExchange(ref slicing3DChanged, c, a);
				}
				while (a != b);
			}
		}

		internal event Action<bool> HideModelChanged
		{
			add
			{
				// Same compare-and-swap pattern as Slicing3DChanged, applied to hideModelChanged.
				Action<bool> a, b = hideModelChanged;
				do
				{
					a = b;
					Action<bool> c = (Action<bool>)Delegate.Combine(a, value);
					b = System.Threading.Interlocked.CompareExchange(ref hideModelChanged, c, a);
				}
				while (a != b);
			}
			remove
			{
				Action<bool> a, b = hideModelChanged;
				do
				{
					a = b;
					Action<bool> c = (Action<bool>)Delegate.Remove(a, value);
					b = System.Threading.Interlocked.CompareExchange(ref hideModelChanged, c, a);
				}
				while (a != b);
			}
		}

		/// <summary>
		/// Hides or shows models and their supports together; the event fires only on a real
		/// change.
		/// </summary>
		internal bool HideModel
		{
			get
			{
				return hideModel;
			}
			set
			{
				if (hideModel != value)
				{
					hideModel = value;
					modelsGroup.Visible = !hideModel;
					supportGroup.Visible = !hideModel;
					hideModelChanged(value);
				}
			}
		}

		#endregion


		#region Functions

		/// <summary>
		/// Panel named "Panel" with a 640 x 480 base size; all scene content is created later in
		/// OnLoad.
		/// </summary>
		public MainPanel() : base("Panel", 640, 480, "Panel")
		{
		}

		/// <summary>
		/// Fonts load first because BuildScene uses largeFont for the axis letters and BuildHud
		/// uses smallFont; BuildScene must run before BuildSliceSurface and BuildHud, which use its
		/// camera, modelsGroup and slicingPlane.
		/// </summary>
		public override void OnLoad()
		{
			Title = @"Melvivio Studio";
			largeFont = Engine.Resources.FontResource.Load(@"embed://Fonts/Sans_Serif_Regular_28.ifz", true);
			smallFont = Engine.Resources.FontResource.Load(@"embed://Fonts/Sans_Serif_Regular_16.ifz", true);
			BuildScene();
			BuildSliceSurface();
			BuildHud();
			App.Geometry.SharedResources.Cameras.Initialize(true);
		}

		/// <summary>
		/// Builds the build space with its cameras, lights, axes and planes
		/// </summary>
		private void BuildScene()
		{
			// Printer settings win when present; otherwise the application's default build space
			// is used.
			if (Encoding.AppState.PrinterSettings != null)
			{
				// The vector is (width, depth, height) of the printer, so the printer's height
				// becomes the box's Z extent.
				this.buildSpace = new App.Geometry.BoundingBox(new App.Geometry.Vector3(0d), new App.Geometry.Vector3(Encoding.AppState.PrinterSettings.BuildSpaceWidth, Encoding.AppState.PrinterSettings.BuildSpaceDepth, Encoding.AppState.PrinterSettings.BuildSpaceHeight));
			}
			else
			{
				this.buildSpace = new App.Geometry.BoundingBox(new App.Geometry.Vector3(0d), new App.Geometry.Vector3(tangible.Melvivio.Properties.Settings.Default.BuildSpaceWidth, tangible.Melvivio.Properties.Settings.Default.BuildSpaceDepth, tangible.Melvivio.Properties.Settings.Default.BuildSpaceHeight));
			}

			// create lenses
			perspectiveLens = new Animation.PerspectiveLens(45f, 0, 2f, (float)App.Geometry.Vector3.Subtract(buildSpace.TopRight, buildSpace.BottomLeft).Length * 3);
			// Orthographic view spans twice the build width (times the window aspect) by twice its
			// Y extent, with the same near and far planes as the perspective lens.
			orthographicLens = new Animation.OrthographicLens((float)(buildSpace.Width * GetAspectRatio() * 2), (float)buildSpace.Height * 2f, 2f, (float)App.Geometry.Vector3.Subtract(buildSpace.TopRight, buildSpace.BottomLeft).Length * 3);

			// create camera 1
			camera = new Animation.CameraNode(perspectiveLens, PELRIVIK.Core.Coordinates.Create(new App.Geometry.Trajectory(new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y - 2d * buildSpace.Width, buildSpace.TopRight.Z - buildSpace.Depth / 4d), buildSpace.Center, new App.Geometry.Vector3(0.0, 0.0, 1.0))), "Camera");
			camera.LocalRaySize = 0.7f;
			Add(new Animation.Canvas2[] { camera });

			//add directional light
			Animation.Light light = new Animation.Light(App.Geometry.DefaultColors.DarkGray, App.Geometry.DefaultColors.LightGray, App.Geometry.DefaultColors.Black, PELRIVIK.Core.Coordinates.Create(new App.Geometry.Vector3(buildSpace.TopRight.X + buildSpace.Width / 2d, buildSpace.TopRight.Y + buildSpace.Height / 2d, buildSpace.TopRight.Z + buildSpace.Depth / 2d)), null, 45, 0, 512);
			lights.Add(light);

			camera.Add(new Animation.Canvas2[] { light });

			//add headlight
			light = new Animation.Light(App.Geometry.DefaultColors.DarkGray, App.Geometry.DefaultColors.LightGray, App.Geometry.DefaultColors.Gray, PELRIVIK.Core.Coordinates.Create(new App.Geometry.Vector3(buildSpace.BottomLeft.X - buildSpace.Width / 2d, buildSpace.BottomLeft.Y - buildSpace.Height / 2d, buildSpace.BottomLeft.Z - buildSpace.Depth / 2d)), null, 45, 0, 512);
			lights.Add(light);

			camera.Add(new Animation.Canvas2[] { light });

			// Build Collection
			modelsGroup = new Animation.NodeGroup(buildSpace.Center, "Models");
			camera.Add(new Animation.Canvas2[] { modelsGroup });
			// Outline of the build volume, unlit white and not collidable, so picking ignores it.
			this.buildSpaceBox = new Primitives.Shapes.Box((float)buildSpace.Width, (float)buildSpace.Height, (float)buildSpace.Depth, buildSpace.Center, null, Primitives.Switch.Off);
			this.buildSpaceBox.Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.White, false, true, true) { Lit = false };
			this.buildSpaceBox.Name = "BuildSpace";
			this.buildSpaceBox.Collidable = false;
			camera.Add(new Animation.Canvas2[] { this.buildSpaceBox });
			// Floor grid with 10 x 10 cells at the bottom of the build space, semi-transparent
			// grey.
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Plane((float)buildSpace.Width, (float)buildSpace.Height, 10, 10, null, null) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z), new App.Geometry.Angles2(0d, 0d, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(new App.Geometry.Color42(0.45f, 0.45f, 0.45f, 0.67f), true, true, true) { Lit = false }, Name = "Grid", Collidable = false } });
			// X axis tube is 20% of the width long and centred at half that length, so it starts
			// at the corner; with a width of 100 it spans X 0..20 and its cone sits at X 25.
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Tube(0.5f, 0.5f, (float)buildSpace.Width * 0.2f, true, true, true, null, null, 20, Primitives.Switch.On) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.BottomLeft.X + (float)buildSpace.Width * 0.2f / 2f, buildSpace.BottomLeft.Y, buildSpace.BottomLeft.Z), new App.Geometry.Angles2(0d, Math.PI / 2, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Red, false, true, true) { Lit = false }, Name = "x-axis", Collidable = false } });
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Cylinder(5, 5, 10, true, null, null, 3, Primitives.Switch.On) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.BottomLeft.X + (float)buildSpace.Width * 0.2f + 5d, buildSpace.BottomLeft.Y, buildSpace.BottomLeft.Z), new App.Geometry.Angles2(0d, -Math.PI / 2, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Red, false, true, true) { Lit = false }, Name = "x-axis-cone", Collidable = false } });
			// The letter texture comes from largeFont's glyph; the trajectory aims the quad at the
			// camera, which FitViewCube repeats whenever the view changes.
			Primitives.Shapes.Quad label = new Primitives.Shapes.Quad(6, 6, new App.Geometry.Trajectory(new App.Geometry.Vector3((float)buildSpace.Width * 0.15f, -3d, -3d), camera.Coordinates.Position, new App.Geometry.Vector3(0d, 0d, -1d)), null, Primitives.Switch.On, 1) { Material = new Engine.Resources.MaterialDefinition(largeFont[0]['x'].CreateTexture(), null, null, null, null, 10, true) { Lit = false, AlphaTest = true, Blended = true, Diffuse = App.Geometry.DefaultColors.White, Ambient = App.Geometry.DefaultColors.White, DepthAffecting = false, DepthAffected = true }, Collidable = false };
			camera.Add(new Animation.Canvas2[] { label });
			axisLabels.Add(label);
			// Z axis tube needs no rotation; it and its cone use 20% of the vertical extent, like
			// the X axis.
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Tube(0.5f, 0.5f, (float)buildSpace.Depth * 0.2f, true, true, true, null, null, 20, Primitives.Switch.On) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.BottomLeft.X, buildSpace.BottomLeft.Y, buildSpace.BottomLeft.Z + (float)buildSpace.Depth * 0.2f / 2f), new App.Geometry.Angles2(0d, 0d, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Blue, false, true, true) { Lit = false }, Name = "z-axis", Collidable = false } });
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Cylinder(5, 5, 10, true, null, null, 3, Primitives.Switch.On) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.BottomLeft.X, buildSpace.BottomLeft.Y, buildSpace.BottomLeft.Z + (float)buildSpace.Depth * 0.2f + 5d), new App.Geometry.Angles2(0d, Math.PI, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Blue, false, true, true) { Lit = false }, Name = "z-axis-cone", Collidable = false } });
			label = new Primitives.Shapes.Quad(6, 6, new App.Geometry.Trajectory(new App.Geometry.Vector3(-4d, 3d, (double)((float)buildSpace.Depth * 0.15f)), camera.Coordinates.Position, new App.Geometry.Vector3(0d, 0d, -1d)), null, Primitives.Switch.On, 1) { Material = new Engine.Resources.MaterialDefinition(largeFont[0]['z'].CreateTexture(), null, null, null, null, 10, true) { Lit = false, AlphaTest = true, Blended = true, Diffuse = App.Geometry.DefaultColors.White, Ambient = App.Geometry.DefaultColors.White, DepthAffecting = false, DepthAffected = true }, Collidable = false };
			camera.Add(new Animation.Canvas2[] { label });
			axisLabels.Add(label);
			// Y axis tube is turned by pi/2 on the first angle so it runs along +Y.
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Tube(0.5f, 0.5f, (float)buildSpace.Height * 0.2f, true, true, true, null, null, 20, Primitives.Switch.On) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.BottomLeft.X, buildSpace.BottomLeft.Y + (float)buildSpace.Height * 0.2f / 2f, buildSpace.BottomLeft.Z), new App.Geometry.Angles2(Math.PI / 2, 0d, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Green, false, true, true) { Lit = false }, Name = "y-axis", Collidable = false } });
			camera.Add(new Animation.Canvas2[] { new Primitives.Shapes.Cylinder(5, 5, 10, true, null, null, 3, Primitives.Switch.On) { Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Pose(new App.Geometry.Vector3(buildSpace.BottomLeft.X, buildSpace.BottomLeft.Y + (float)buildSpace.Height * 0.2f + 5d, buildSpace.BottomLeft.Z), new App.Geometry.Angles2(Math.PI / 2, 0d, 0d, App.Geometry.ShaderKind.Default))) { Static = true }, Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Green, false, true, true) { Lit = false }, Name = "y-axis-cone", Collidable = false } });
			label = new Primitives.Shapes.Quad(6, 6, new App.Geometry.Trajectory(new App.Geometry.Vector3(-5d, (double)((float)buildSpace.Height * 0.15f), -3d), camera.Coordinates.Position, new App.Geometry.Vector3(0d, 0d, -1d)), null, Primitives.Switch.On, 1) { Material = new Engine.Resources.MaterialDefinition(largeFont[0]['y'].CreateTexture(), null, null, null, null, 10, true) { Lit = false, AlphaTest = true, Blended = true, Diffuse = App.Geometry.DefaultColors.White, Ambient = App.Geometry.DefaultColors.White, DepthAffecting = false, DepthAffected = true }, Collidable = false };
			camera.Add(new Animation.Canvas2[] { label });
			axisLabels.Add(label);

			// BuildPlatform
			this.buildPlatform = new Primitives.Shapes.Box((float)buildSpace.Width * 1.1f, (float)buildSpace.Height * 1.1f, 2, null, null, Primitives.Switch.On);
			this.buildPlatform.Coordinates = new PELRIVIK.Core.Coordinates(new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z - 1.5)) { Static = true };
			this.buildPlatform.Material = new Engine.Resources.StandardMaterial(new App.Geometry.Color42(1, 0.6f, 0.5f, 0.1f), true, true, true) { Lit = false, DepthAffecting = false };
			this.buildPlatform.Name = "BuildPlatform";
			this.buildPlatform.Collidable = false;
			camera.Add(new Animation.Canvas2[] { this.buildPlatform });

			// create Support Lines Group
			supportGroup = new Animation.NodeGroup("SupportLines");
			camera.Add(new Animation.Canvas2[] { supportGroup });

			// Base material for the base plates
			this.basePlateMaterial = new Engine.Resources.StandardMaterial(Palette.BasePlateColor, false, true, true) { Lit = true, CullFace = true, Specular = new App.Geometry.Color42(0.1f, 0.1f, 0.1f, 1), Ambient = App.Geometry.Color42.Scale(Palette.BasePlateColor, 0.5) };

			// SlicingSurface
			this.slicingPlane = new Primitives.Shapes.Box((float)buildSpace.Width, (float)buildSpace.Height, 0.01f, new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z + 0.005), null, Primitives.Switch.On);
			this.slicingPlane.Material = new Engine.Resources.StandardMaterial(new App.Geometry.Color42(1, 1, 0.75f, 0.66f), true, true, true) { Lit = false };
			this.slicingPlane.Name = "SlicingPlane";
			this.slicingPlane.Visible = false;
			this.slicingPlane.Collidable = false;

			// SlicingSurface 3D
			App.Geometry.Vector3[] clippingPlaneVertices = new App.Geometry.Vector3[]{
				new App.Geometry.Vector3(-(float)buildSpace.Width,-(float)buildSpace.Height, 0),
				new App.Geometry.Vector3(-(float)buildSpace.Width, (float)buildSpace.Height, 0),
				new App.Geometry.Vector3((float)buildSpace.Width, -(float)buildSpace.Height, 0),
				new App.Geometry.Vector3((float)buildSpace.Width,  (float)buildSpace.Height, 0)
			};

			this.slicing3DPlane = new Primitives.Shapes.Quads(ref clippingPlaneVertices, new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z - 1), null, Primitives.Switch.On);

			// Fully transparent (alpha 0), 100 tall, hidden and not added to the camera here.
			this.slicing3DBox = new Primitives.Shapes.Box((float)buildSpace.Width, (float)buildSpace.Height, 100, new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z + 0.005), null, Primitives.Switch.On);
			this.slicing3DBox.Material = new Engine.Resources.StandardMaterial(new App.Geometry.Color42(1, 1, 0.75f, 0), false, true, true) { Lit = false };
			this.slicing3DBox.Name = "Slicing3DBox";
			this.slicing3DBox.Visible = false;
			this.slicing3DBox.Collidable = false;

			// Only the 2D plane joins the scene now; the 3D slice quad is added by MoveSlice.
			camera.Add(new Animation.Canvas2[] { slicingPlane });
		}

		/// <summary>
		/// Builds the slice surface together with its test plane and the camera looking down on the models
		/// </summary>
		private void BuildSliceSurface()
		{
			// Black, unlit plane 1 below the floor that ignores depth; it is handed to
			// SliceRenderer and drawn under the slice camera.
			Primitives.Shapes.Box testPlane = new Primitives.Shapes.Box((float)buildSpace.Width, (float)buildSpace.Height, 0.01f, new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z - 1d), null, Primitives.Switch.On);
			testPlane.Material = new Engine.Resources.StandardMaterial(App.Geometry.DefaultColors.Black, false, true, true) { Lit = false, DepthAffected = false, DepthAffecting = false };
			testPlane.Name = "TestPlane";
			testPlane.Visible = false;

			// create slice surface
			sliceSurface = new SliceRenderer(Encoding.ModelDefaults.SliceWidth, Encoding.ModelDefaults.SliceHeight, testPlane, modelsGroup, "SliceSurface");
			sliceSurface.ClearColor = System.Drawing.Color.FromArgb(128, 0, 0, 0);
			sliceSurface.Visible = false;
			sliceSurface.GetRenderTarget().Name = "LinearFalseSliceSurface";

			// moving camera
			sliceCamera = new Animation.CameraNode(new Animation.OrthographicLens((float)buildSpace.Width, (float)buildSpace.Height, -50, 50), PELRIVIK.Core.Coordinates.Create(new App.Geometry.Trajectory(new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.TopRight.Z), new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z), new App.Geometry.Vector3(0d, 1d, 0d))), "Camera");
			// Far plane reaches 10 past the floor; UpdateCameraTarget extends it when models dip
			// below z = 0.
			sliceCamera.Lens.ZFar = (float)buildSpace.Depth + 10;
			// Near plane starts at the slicing plane's height at build time.
			sliceCamera.Lens.ZNear = (float)slicingPlane.Coordinates.Position.Z;
			sliceSurface.Add(new Animation.Canvas2[] { sliceCamera });
			// The same modelsGroup instance also sits under the main camera.
			sliceCamera.Add(new Animation.Canvas2[] { modelsGroup });
			sliceCamera.Add(new Animation.Canvas2[] { testPlane });

			Add(new Animation.Canvas2[] { sliceSurface });
		}

		/// <summary>
		/// Builds the overlay with slice view, logo, toolbar, ViewCube and message panel
		/// </summary>
		private void BuildHud()
		{
			// The two values configure the HUD's screen lens.
			float rotY = -50;
			float rotZ = 50;
			Animation.ScreenLens lens = new Animation.ScreenLens(rotY, rotZ);

			// create camera configuration
			PELRIVIK.Core.Coordinates coordinates = PELRIVIK.Core.Coordinates.Create(new App.Geometry.Trajectory());

			// build camera component
			Animation.CameraNode component = new Animation.CameraNode(lens, coordinates, "Camera");

			// Slice view
			{
				// Image panel sized to the slice resolution, 24 pixels down, hidden until Slicing
				// is turned on.
				sliceView = new Input3.ImagePanel("SliceSurface", 0, 24, Encoding.ModelDefaults.SliceWidth, Encoding.ModelDefaults.SliceHeight, null, Input3.KeyCode.Top, false);
				sliceView.Visible = false;
				component.Add(new Animation.Canvas2[] { sliceView });
			}
			// Caption
			{
				// 324 x 99 frame holding the 324 x 72 logo; neither reacts to picking.
				Input3.Widget textframe = new Input3.Widget(new App.Geometry.ScreenRect(0.0F, 0.0F, 324, 99), Input3.GestureKind.BottomLeft, "", 0, null, null, false);
				textframe.Border = new Input3.PlainPanel();
				textframe.Collidable = false;
				Input3.ImagePanel text = new Input3.ImagePanel(@"embed://Textures/Melvivio_Logo.png", 0, 0, 324, 72, null, Input3.KeyCode.Top, false);
				text.Collidable = false;
				textframe.Add(new Input3.Widget[] { text });
				component.Add(new Animation.Canvas2[] { textframe });
			}
			// Topbar
			{
				// 410 x 102 toolbar; maskframe fills it and holds the buttons.
				Input3.Widget topframe = new Input3.Widget(new App.Geometry.ScreenRect(0.0F, 0.0F, 410, 102), Input3.GestureKind.BottomLeft, "", 0, null, null, false) { Anchor = Input3.KeyCode.Bottom };
				topframe.Border = new Input3.PlainPanel();
				component.Add(new Animation.Canvas2[] { topframe });
				Input3.Widget maskframe = new Input3.Widget(new App.Geometry.ScreenRect(0F, 0F, 410, 102), Input3.GestureKind.Stretch, "", 0, null, null, false) { Border = new Input3.PlainPanel() };
				topframe.Add(new Input3.Widget[] { maskframe });

				// Buttons
				string[] captions = new string[] { Localization.Strings.Move, Localization.Strings.Size, Localization.Strings.RotateX, Localization.Strings.RotateY, Localization.Strings.RotateZ };
				string[] icons = new string[] { "Move", "Scale", "RotateX", "RotateY", "RotateZ" };
				Input3.ToggleButton btn;
				// Buttons are 48 wide on a 66 pixel pitch, at x = 0, 66, 132, 198, 264; the remove
				// button continues the row at 330 (66 x 5). All start hidden.
				for (int i = 0; i < 5; i++)
				{
					btn = new Input3.ToggleButton(new App.Geometry.ScreenRect(66 * i, 8, 48, 48), Input3.GestureKind.TopLeft, captions[i], 0, null,
						new Input3.ButtonStyle(
							new Input3.IconPanel() { TextArea = new App.Geometry.Margins(0, 0, 48, 0), Material = new Engine.Resources.MaterialDefinition(Engine.Resources.Texture2.Load(new string[] { @"embed://Icons/" + icons[i] + "_Border.png" }), null, null, null, null, 10, true), TextColor = App.Geometry.DefaultColors.Black },
							new Input3.IconPanel() { TextArea = new App.Geometry.Margins(0, 0, 48, 0), Material = new Engine.Resources.MaterialDefinition(Engine.Resources.Texture2.Load(new string[] { @"embed://Icons/" + icons[i] + "_Highlight.png" }), null, null, null, null, 10, true), TextColor = App.Geometry.DefaultColors.Black }
							)
						) { Anchor = Input3.KeyCode.Fixed, Font = smallFont, Horizontal = Input3.PhaseKind.Centered, Visible = false, Tag = (MouseMode)(i + 1) };
					maskframe.Add(new Input3.Widget[] { btn });
					modeButtons.Add(btn);
				}
				Input3.Widget clickframe = new Input3.Widget(new App.Geometry.ScreenRect(330.0f, 8.0f, 48, 48), Input3.GestureKind.TopLeft, Localization.Strings.Remove, 0, null, null, false) { Border = new Input3.IconPanel() { TextArea = new App.Geometry.Margins(0, 0, 48, 0), Material = new Engine.Resources.MaterialDefinition(Engine.Resources.Texture2.Load(new string[] { @"embed://Icons/Remove_Border.png" }), null, null, null, null, 10, true), TextColor = App.Geometry.DefaultColors.Black }, Anchor = Input3.KeyCode.Fixed, Font = smallFont, Horizontal = Input3.PhaseKind.Centered, Visible = false };
				removeButton = clickframe;
				maskframe.Add(new Input3.Widget[] { removeButton });

				// Build Cube Position 
				Encoding.ViewCube mesh = new Encoding.ViewCube(camera.Coordinates, new App.Geometry.ScreenRect(0.0f, 20.0f, 45, 45), Input3.GestureKind.TopLeft);
				mesh.Coordinates = PELRIVIK.Core.Coordinates.Create(camera.Coordinates.Trajectory.ToMatrix().Transpose());
				mesh.Anchor = Input3.KeyCode.Top;
				ViewCubeBorder border = new ViewCubeBorder(50);
				border.Material = new Engine.Resources.MaterialDefinition(Engine.Resources.Texture2.Load(PELRIVIK.Core.Mipmapping.Linear, false, new string[] { @"embed://Textures/ViewCube.png" }), null, null, null, null, 10, true) { Lit = false };
				mesh.Border = border;
				viewCube = mesh;
				component.Add(new Animation.Canvas2[] { viewCube });
			}
			// message panel
			{
				// Overlay for messages and the layer display; handlers offer wheel and button
				// events to it first.
				hud = new OverlayPanel(smallFont);
				component.Add(new Animation.Canvas2[] { hud });
			}

			// Viewport holds the whole HUD camera and is added after the scene and slice surface.
			viewport = new Animation.Viewport(0f, 0f, null, 1f);
			viewport.Add(new Animation.Canvas2[] { component });
			Add(new Animation.Canvas2[] { viewport });
		}

		/// <summary>
		/// Touches viewCube, modeButtons, removeButton and sliceView, so it must run after OnLoad;
		/// every handler added here has a matching removal in UnsubscribeInput.
		/// </summary>
		public override void SubscribeInput()
		{
			App.Geometry.Button.ButtonWentDown += OnButtonDown;
			App.Geometry.Button.ButtonWentUp += OnButtonUp;
			App.Geometry.Button.ButtonClicked += OnButtonClicked;
			viewCube.PointerClick += OnViewCubeClick;
			modeButtons.ForEach((x) => x.PointerClick += OnModeButtonClick);
			removeButton.PointerClick += OnRemoveButtonClick;
			sliceView.PointerClick += OnSliceViewClick;
			InputContext.Mouse.Moved += OnMouseMoved;
			InputContext.Mouse.WheelMoved += Zoom;
			((OpenTK.NativeWindow)(Encoding.AppState.Window as OpenTK.GameWindow)).Resize += OnWindowResize;
		}

		public override void UnsubscribeInput()
		{
			App.Geometry.Button.ButtonWentDown -= OnButtonDown;
			App.Geometry.Button.ButtonWentUp -= OnButtonUp;
			App.Geometry.Button.ButtonClicked -= OnButtonClicked;
			viewCube.PointerClick -= OnViewCubeClick;
			modeButtons.ForEach((x) => x.PointerClick -= OnModeButtonClick);
			removeButton.PointerClick -= OnRemoveButtonClick;
			sliceView.PointerClick -= OnSliceViewClick;
			InputContext.Mouse.Moved -= OnMouseMoved;
			InputContext.Mouse.WheelMoved -= Zoom;
			((OpenTK.NativeWindow)(Encoding.AppState.Window as OpenTK.GameWindow)).Resize -= OnWindowResize;
		}

		/// <summary>
		/// While exporting, each frame is padded to about 14 ms, taking a as the last frame's
		/// milliseconds: a = 5 sleeps 9 ms, and a of 14 or more sleeps not at all.
		/// </summary>
		public override void Update(double a)
		{
			base.Update(a);
			if (Exporting)
			{
				int ms = 14 - (int)a;
				if (ms > 0)
				{
					System.Threading.Thread.Sleep(ms);
				}
			}
		}

		/// <summary>
		/// This Method notices some changes of movements and fits the projection of
		/// the viewcube in response to the camera.
		/// </summary>
		private void FitViewCube()
		{
			// FIT CAMERA

			Encoding.ViewCube mesh = this.viewCube;
			Animation.CameraNode component = camera;
			App.Geometry.Trajectory tel = component.Coordinates.Trajectory;
			App.Geometry.ScreenRect size = mesh.RenderSize;
			// Combines the camera's transposed trajectory with a shift to the cube's render
			// position, then re-aims the three axis letters at the camera so they keep facing the
			// viewer.
			mesh.Coordinates = PELRIVIK.Core.Coordinates.Create(App.Geometry.Matrix4.Multiply(tel.ToMatrix().Transpose(), App.Geometry.Matrix4.FromTranslation(new App.Geometry.Vector3(size.X, viewCube.RenderSize.Y, 0d))));

			// TARGET OBJECTS

			foreach (Primitives.PrimitiveBase material in this.axisLabels)
				material.Coordinates.Trajectory.Target = camera.Coordinates.Position;
		}

		/// <summary>
		/// Calculates the time needed to export the currently loaded models
		/// </summary>
		/// <returns>exportTime as TimeSpan</returns>
		internal TimeSpan GetExportDuration()
		{
			// Counts layers only up to the lower of the build-space top and the models' top,
			// rounding up: a top of 12.3 with LayerHeight 0.1 gives 123 layers, so 1230 seconds.
			double top = Math.Min(this.buildSpace.TopRight.Z, modelsGroup.AABB.TopRight.Z);

			//get height in layercount
			int layerCount = (int)Math.Ceiling(top / Encoding.ModelDefaults.LayerHeight);

			//10 seconds per layer
			return TimeSpan.FromSeconds(layerCount * 10);
		}

		/// <summary>
		/// Adds b degrees to an angle a in radians, after rounding b to a whole number.
		/// </summary>
		private double AddDegrees(double a, double b)
		{
			double degrees = 2.0 * Math.PI / 360.0;

			// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			b = Math.Round(b);
			double radians = degrees * b;

			double angle = a + radians;
			// Wraps once only: a = 6.0 plus 30 degrees (0.5236) gives 6.5236, above 2 pi (6.2832),
			// so 0.2404 is returned.
			if (angle > Math.PI * 2)
				angle = angle - Math.PI * 2;
			else if (angle < -Math.PI * 2)
				angle = angle + Math.PI * 2;

			return angle;

		}

		/// <summary>
		/// Re-places every model node through SelectModel; each call clears supportIndex, and the
		/// last model visited ends up selected.
		/// </summary>
		internal void ShowAllModels()
		{
			foreach (var element in modelsGroup)
			{
				var model = element as tangible.Melvivio.Scene.Model;
				if (model != null)
				{
					SelectModel(model, true, true);
				}
			}
		}

		/// <summary>
		/// Places newModel into the build space through Model.Place and makes it the selected
		/// model.
		/// </summary>
		internal void SelectModel(tangible.Melvivio.Scene.Model newModel, bool selected = true, bool render = true)
		{
			RefreshSlicing3D(false);
			// A model placed anew, loaded or copied changes the supports the others need.
			supportIndex.Clear(false);
			indexValid = false;
			var AABB = buildSpace;

			// Placement happens inside the build-space box within modelsGroup.
			newModel.Place(AABB, modelsGroup, selected, render);
			SelectedModel = newModel;
			// The model's position can change the group's lowest Z, so the camera target and slice
			// far plane are updated after placement.
			UpdateCameraTarget();
		}

		private void UpdateCameraTarget()
		{
			// distance is 0 or negative: if the lowest model reaches Z = -4, the target Z becomes
			// 4 and the slice far plane grows to Depth + 14.
			double distance = Math.Min(0d, modelsGroup.AABB.BottomLeft.Z);
			camera.Coordinates.Trajectory.Target.Z = -distance;
			this.sliceCamera.Lens.ZFar = (float)(buildSpace.Depth - distance + 10);
		}

		private void Zoom(int a)
		{
			// The HUD gets the wheel first; if it handles it, the camera is left alone.
			if (this.hud.HandleWheel(a)) return;

			if (this.camera.Lens == this.perspectiveLens)
			{
				if (a > 0)
				{
					// Positive wheel moves the camera out by 10%, but the limit is checked before
					// scaling, so with a radius of 100 a length of 295 still grows to 324.5.
					if (this.camera.Coordinates.Trajectory.TargetLength < buildSpace.Radius * 3)
						this.camera.Coordinates.Trajectory.TargetLength *= 1.1;
				}
				else
				{
					// Negative wheel moves in by 10% while the distance is above 10.
					if (this.camera.Coordinates.Trajectory.TargetLength > 10)
						this.camera.Coordinates.Trajectory.TargetLength *= 0.9;
				}
			}
			else if (this.camera.Lens == this.orthographicLens)
			{
				if (a > 0)
				{
					// Orthographic zoom scales width and height together, keeping the aspect,
					// between 1.1 and 3 times the build width (checked before scaling).
					if (this.orthographicLens.Width < buildSpace.Width * 3)
					{
						this.orthographicLens.Height *= 1.1f;
						this.orthographicLens.Width *= 1.1f;
					}
				}
				else
				{
					if (this.orthographicLens.Width > buildSpace.Width * 1.1)
					{
						this.orthographicLens.Height *= 0.9f;
						this.orthographicLens.Width *= 0.9f;
					}
				}
			}
		}

		private void OnButtonUp(App.Geometry.Button a)
		{
			// Shift and Escape are tracked before the HUD can consume the key, so modifier state
			// stays correct.
			if (a == InputContext.Keyboard.ShiftLeft || a == InputContext.Keyboard.ShiftRight)
			{
				shiftDown = false;
			}
			else if (a == InputContext.Keyboard.Escape)
			{
				HandleMouseButtonReleased();
			}

			// HUD first, then the export guard: while exporting, releases do not select or pick.
			if (this.hud.HandleButtonUp(a)) return;
			if (Exporting) return;

			// Index 0 of the mouse button list is the primary button.
			if (InputContext.Mouse.Buttons.IndexOf(a) == 0)
			{
				// Clears the coordinates snapshot taken when the button went down.
				if (this.SelectedModel != null) this.SelectedModel.Properties.Coordinates = null;

				// A release without a drag is a click: existing viewport hits are cleared first,
				// and only a click with no hits picks a model.
				if (!this.dragged)
				{
					if (this.viewport.Hits.Count > 0)
						this.viewport.Hits.Clear();
					else
						this.PickModel();
				}
			}
		}

		private void OnButtonDown(App.Geometry.Button a)
		{
			if (a == InputContext.Keyboard.ShiftLeft || a == InputContext.Keyboard.ShiftRight)
				shiftDown = true;

			// Shift is recorded before the HUD check so it stays accurate even when the HUD takes
			// the key.
			if (this.hud.HandleButtonDown(a)) return;

			// A primary press starts a possible drag: it resets dragged, stores the ground point
			// and snapshots the selected model's coordinates.
			if (InputContext.Mouse.Buttons.IndexOf(a) == 0)
			{
				dragged = false;
				dragStart = GetCursorPointOnGround();

				if (this.SelectedModel != null) this.SelectedModel.Properties.Coordinates = this.SelectedModel.Coordinates;
			}

			// Alt+F2 runs altShortcut and returns before the export guard, so it works during
			// export and never reaches the F2 Scale shortcut.
			if (a == InputContext.Keyboard.F2
			 && (InputContext.Keyboard.AltLeft.IsDown || InputContext.Keyboard.AltRight.IsDown))
			{
				altShortcut.Invoke();
				return;
			}

			// Nothing below runs during export. In 2D or 3D slicing, Up/Down move one layer,
			// PageUp/PageDown ten layers, and Home/End a full vertical extent, which MoveSlice
			// clamps to half a layer inside the top or bottom.
			if (Exporting) return;

			//slice depth

			if (Slicing || Slicing3D)
			{
				// Change Slicing Depth
				if (a == InputContext.Keyboard.Up)
					MoveSlice(Encoding.ModelDefaults.LayerHeight, true);
				else if (a == InputContext.Keyboard.PageUp)
					MoveSlice(Encoding.ModelDefaults.LayerHeight * 10, true);
				else if (a == InputContext.Keyboard.Down)
					MoveSlice(-Encoding.ModelDefaults.LayerHeight, true);
				else if (a == InputContext.Keyboard.PageDown)
					MoveSlice(-Encoding.ModelDefaults.LayerHeight * 10, true);
				else if (a == InputContext.Keyboard.Home)
					MoveSlice(buildSpace.Depth, true);
				else if (a == InputContext.Keyboard.End)
					MoveSlice(-buildSpace.Depth, true);
			}

			// Change Viewmode
			if (a == InputContext.Keyboard.F6) this.Slicing = !this.Slicing;

			// F6 toggles 2D slicing, F7 toggles 3D slicing, F8 toggles HideModel.
			if (a == InputContext.Keyboard.F7)
			{
				this.Slicing3D = !this.Slicing3D;
			}

			if (a == InputContext.Keyboard.F8)
			{
				this.HideModel = !this.HideModel;
			}

			// Change MouseMode
			// shortcuts for mouse mode
			if (this.SelectedModel != null)
			{
				// Mouse mode shortcuts F1 to F5 only apply while a model is selected.
				if (a == InputContext.Keyboard.F1) this.ActiveMouseMode = MouseMode.Move;
				else if (a == InputContext.Keyboard.F2) this.ActiveMouseMode = MouseMode.Scale;
				else if (a == InputContext.Keyboard.F3) this.ActiveMouseMode = MouseMode.RotateX;
				else if (a == InputContext.Keyboard.F4) this.ActiveMouseMode = MouseMode.RotateY;
				else if (a == InputContext.Keyboard.F5) this.ActiveMouseMode = MouseMode.RotateZ;
			}

			// delete / duplicate model
			if (InputContext.Keyboard.ControlLeft.IsDown || InputContext.Keyboard.ControlRight.IsDown)
			{
				// Ctrl+Delete removes the selection; Ctrl+D duplicates it.
				if (a == InputContext.Keyboard.Delete) DeleteSelectedModel();
				else if (a == InputContext.Keyboard.D && this.SelectedModel != null) DuplicateModel(this.SelectedModel);
			}

			// Escape works in two steps: first it clears an active mouse mode, and only a second
			// press drops the selection.
			if (a == InputContext.Keyboard.Escape)
			{
				if (this.ActiveMouseMode != MouseMode.None)
				{
					this.ActiveMouseMode = MouseMode.None;
				}
				else this.SelectedModel = null;
			}
		}

		/// <summary>
		/// Removes the currently selected model from current job
		/// </summary>
		internal void DeleteSelectedModel()
		{
			// Does nothing when no model is selected.
			if (this.SelectedModel != null)
			{
				tangible.Melvivio.Scene.Model removed = this.SelectedModel;
				supportIndex.Clear(false);
				indexValid = false;
				// The model leaves the group before the loop, so the loop only sees the other
				// nodes.
				modelsGroup.Remove(removed);
				this.SelectedModel = null;
				Engine.Resources.SceneNode child = null;
				foreach (Engine.Resources.SceneNode job in this.modelsGroup)
				{
					// Other nodes whose first link points to an entity owned by the removed model
					// are its linked copies; the first one found is promoted to own that entity
					// (instance, source, coordinates and scale taken from the link), and later
					// copies are re-pointed to the promoted node as their owner.
					if (job.Links.Count > 0 && job.Links[0].SourceEntity.Owner == removed)
					{
						if (child == null)
						{
							child = job;
							child.Instances.Clear();
							child.Instances.Add((Engine.Resources.EntityInstance)child.Links[0].SourceEntity);
							child.Sources.Add(child.Links[0].SourceEntity);
							child.Sources[0].Coordinates = child.Links[0].Coordinates;
							child.Sources[0].Scale = child.Links[0].Scale;
							child.Links.Clear();
						}
						else
						{
							job.Links[0].SourceEntity.Owner = child;
						}
					}
				}
				// Disposal waits until the copies no longer name the removed model as owner.
				removed.Dispose();
				GC.Collect();
				UpdateCameraTarget();
				RefreshSlicing3D(Slicing3D);
				Render3DModelResults(false);
				// MoveSlice(0) rebuilds the 3D slice at the current height without moving it.
				if (Slicing3D) MoveSlice(0, true);
			}
		}

		/// <summary>
		/// Removes the all models from current job
		/// </summary>
		internal void ClearAllModels()
		{
			// Deselects first, then empties the support index, since no model remains.
			this.SelectedModel = null;
			supportIndex.Clear(false);
			indexValid = false;
			// Removes from the end so each index stays valid, disposing every scene node taken
			// out.
			while (modelsGroup.Count > 0)
			{
				var element = modelsGroup[modelsGroup.Count - 1];
				Engine.Resources.SceneNode model = element as Engine.Resources.SceneNode;
				if (model != null)
				{
					modelsGroup.RemoveAt(modelsGroup.Count - 1);
					model.Dispose();
				}
			}
			GC.Collect();
			UpdateCameraTarget();
			RefreshSlicing3D(Slicing3D);
			Render3DModelResults(false);
			if (Slicing3D) MoveSlice(0, true);
		}


		/// <summary>
		/// Moves the active slicing plane by the given distance
		/// </summary>
		/// <param name="a">distance to move the slicing plane</param>
		/// <param name="render">whether the slice surface is rendered again</param>
		private void MoveSlice(double a, bool render = true)
		{
			// Starts from the active plane: the 2D plane while Slicing, otherwise the 3D plane.
			double z;
			if (Slicing)
				z = this.slicingPlane.Coordinates.Position.Z + a;
			else
				z = this.slicing3DPlane.Coordinates.Position.Z + a;

			// switch z to top or bottom
			if (z >= buildSpace.TopRight.Z)
				z = buildSpace.TopRight.Z - Encoding.ModelDefaults.LayerHeight / 2;

			// Results at or past the top or floor stop half a layer inside: with a top of 100 and
			// a LayerHeight of 0.1, z = 120 becomes 99.95 and z = -3 becomes 0.05.
			if (z <= buildSpace.BottomLeft.Z)
				z = buildSpace.BottomLeft.Z + Encoding.ModelDefaults.LayerHeight / 2;

			// Layer index by truncation: z = 0.05 with LayerHeight 0.1 gives 0.5, so layer 0.
			int layer = (int)(z / Encoding.ModelDefaults.LayerHeight);
			hud.SetLayer(layer);

			// In 2D mode an unchanged height does no work; in 3D mode the plane is always rebuilt.
			if (Slicing3D || z != slicingPlane.Coordinates.Position.Z)
			{
				if (Slicing)
				{
					// Models are forced visible for the cut render so HideModel does not blank the
					// slice; their previous visibility is restored afterwards.
					bool tmp = modelsGroup.Visible;
					modelsGroup.Visible = true;
					slicingPlane.Coordinates.Position.Z = z;
					// The cut height is set before the render that uses it; render = false only
					// moves the plane.
					sliceSurface.SetCutHeight(z);
					slicingPlane.Visible = true;
					if (render) this.sliceSurface.Render(RenderHost);
					modelsGroup.Visible = tmp;
				}
				else if (Slicing3D && sliceFrames != null)
				{
					int scenegroup = -100;

					// A new frame is read only if no texture exists or the height changed, so
					// MoveSlice(0) reuses the current texture.
					if (sliceTexture == null || z != slicing3DPlane.Coordinates.Position.Z)
					{
						System.Drawing.Bitmap tex = null;

						// Layers past the last frame yield no bitmap, which clears the texture and
						// hides the 3D quad below.
						if (layer < sliceFrames.FrameCount)
						{
							tex = new System.Drawing.Bitmap(sliceFrames.GetFrame(layer));
						}

						if (tex != null)
						{
							// The old texture is disposed only after the new height map is built,
							// and replaced in the same step.
							var img = new Engine.Resources.HeightMap(tex, true, 1, 1);
							if (sliceTexture != null) sliceTexture.Dispose();
							this.sliceTexture = new Engine.Resources.Texture2(PELRIVIK.Core.Mipmapping.None, false, new[] { img });
						}
						else
						{
							if (sliceTexture != null) sliceTexture.Dispose();
							sliceTexture = null;
						}
					}


					// Corners span exactly half the width and height each way, so the quad covers
					// the build footprint.
					App.Geometry.Vector3[] clippingPlaneVertices = new App.Geometry.Vector3[]{
					new App.Geometry.Vector3(-(float)buildSpace.Width/2,-(float)buildSpace.Height/2, 0),
					new App.Geometry.Vector3( (float)buildSpace.Width/2,-(float)buildSpace.Height/2, 0),
					new App.Geometry.Vector3( (float)buildSpace.Width/2, (float)buildSpace.Height/2, 0),
					new App.Geometry.Vector3(-(float)buildSpace.Width/2, (float)buildSpace.Height/2, 0)
					};

					if (sliceTexture == null)
					{
						slicing3DPlane.Visible = false;
					}
					else
					{
						// Every call with a texture removes and disposes the previous quad before
						// adding a new one.
						if (slicing3DPlane != null)
						{
							camera.Remove(slicing3DPlane);
							slicing3DPlane.Dispose();
						}
						slicing3DPlane = new Primitives.Shapes.Quads(ref clippingPlaneVertices, new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.BottomLeft.Z + 0.005), null, Primitives.Switch.On);
						// The texture is tinted white at 0.66 alpha, blended, drawn without depth
						// testing and with no alpha test.
						slicing3DPlane.Material = new Engine.Resources.MaterialDefinition(sliceTexture, new App.Geometry.Color42(1, 1, 1, 0.66f), null, null, null, 10, true) { Lit = false };
						slicing3DPlane.Name = "slicing3DPlane";
						slicing3DPlane.Visible = true;
						slicing3DPlane.Collidable = false;

						slicing3DPlane.Material.AlphaTest = false;
						slicing3DPlane.Material.Blended = true;
						slicing3DPlane.Material.DepthAffecting = true;
						slicing3DPlane.Material.DepthAffected = false;
						// The quad is created at the floor and then lifted to the slice height;
						// its SortGroup becomes -101.
						slicing3DPlane.Coordinates.Position.Z = z;
						slicing3DPlane.SortGroup = scenegroup - 1;

						camera.Add(new Animation.Canvas2[] { slicing3DPlane });
					}
					// In 3D mode the 2D plane stays hidden.
					slicingPlane.Visible = false;
				}
			}
		}

		/// <summary>
		/// Intersects the ray under the mouse cursor with the ground plane z = 0
		/// </summary>
		/// <returns>intersection point</returns>
		private App.Geometry.Vector3 GetCursorPointOnGround()
		{
			// Unprojects the cursor at two depths (0.0001 and 0.9) to get a view ray, then
			// intersects it with the plane z = 0.
			Animation.CameraNode cam = this.camera;
			Animation.CameraNode component = cam;
			App.Geometry.Vector3 near = component.Unproject(new App.Geometry.Vector3((double)InputContext.Mouse.X.Value, (double)InputContext.Mouse.Y.Value, 0.0001));
			App.Geometry.Vector3 far = component.Unproject(new App.Geometry.Vector3((double)InputContext.Mouse.X.Value, (double)InputContext.Mouse.Y.Value, 0.9));
			App.Geometry.Segment tel = new App.Geometry.Segment(near, far);
			App.Geometry.Vector3 direction = tel.Direction();
			App.Geometry.Vector3 n = new App.Geometry.Vector3(0, 0, 1);
			// With normal (0, 0, 1), num = -near.Z / direction.Z: near Z = 50 and direction Z =
			// -0.5 give num = 100, landing at Z = 0. A ray parallel to the floor (direction Z = 0)
			// gives an infinite or NaN num.
			double num = n.Dot(App.Geometry.Vector3.Negate(near)) / n.Dot(direction);
			App.Geometry.Vector3 coordinates = App.Geometry.Vector3.Add(near, App.Geometry.Vector3.Multiply(direction, num));
			return coordinates;
		}

		/// <summary>
		/// Loads model files into the current job
		/// </summary>
		/// <param name="a">file to load; if null, an open file dialog asks for the files</param>
		internal void LoadModels(string a = null)
		{
			// With no argument the open dialog allows several files; a null result means the
			// dialog was cancelled and nothing happens.
			string[] files;
			if (a == null)
			{
				files = Dialogs.FileDialogHelper.ShowOpenFilesDialog(Encoding.ModelDefaults.ModelFileFilters, true);
			}
			else
			{
				files = new string[] { a };
			}
			if (files == null)
				return;

			foreach (string file in files)
			{
				// Empty entries are skipped; a file that yields no sources is not added and shows
				// no message.
				if (!string.IsNullOrEmpty(file))
				{
					tangible.Melvivio.Scene.Model model = null;
					try
					{
						model = new tangible.Melvivio.Scene.Model(file);
						if (model.Sources.Count > 0)
						{
							modelsGroup.Add(new Animation.Canvas2[] { model });

							Engine.Resources.EntityInstance entityProperties = model.Instances[0];
							// New models start at the origin with no angles, rotating before
							// translating.
							App.Geometry.Pose pose = new App.Geometry.Pose(new App.Geometry.Vector3(0d), (App.Geometry.Angles2)null);
							pose.RotateFirst = true;
							entityProperties.Coordinates = PELRIVIK.Core.Coordinates.Create(pose);
							// Enumerable.First throws when no provider is registered; the general
							// catch below then reports the file as invalid.
							model.Properties.SupportGenerators.Add(System.Linq.Enumerable.First(Segmentation.ProviderRegistry.GetNames()));
							// Rendered once before placement so SelectModel can place the finished
							// geometry.
							model.Render(new Animation.Canvas(RenderHost, App.Geometry.Matrix4.Identity(), null));
							SelectModel(model, true, true);
							// Only files that loaded fully enter the recent files list.
							History.RecentFiles.Instance.Add(file);
							GC.Collect();
							HideModel = false;
						}
					}
					catch (OutOfMemoryException)
					{
						// Out of memory stops the whole batch: the partly added model is removed
						// and disposed, and the remaining files are skipped.
						hud.ShowMessage("Error loading model", System.IO.Path.GetFileName(file), "Not enough System Memory!");
						if (model != null)
						{
							modelsGroup.Remove(model);
							model.Dispose();
						}
						GC.Collect();
						break;
					}
					catch (Exception ex)
					{
						// Any other failure is logged and reported, the model is removed, and
						// loading goes on with the next file.
						Console.WriteLine("Error loading model '{0}' : {1}", file, ex.Message);
						hud.ShowMessage("Error loading model", System.IO.Path.GetFileName(file), "Invalid file!");
						if (model != null)
						{
							modelsGroup.Remove(model);
							model.Dispose();
						}
						GC.Collect();
					}
					// Results are redrawn after every file, loaded or not, unless 3D slicing is
					// on.
					if (!Slicing3D) Render3DModelResults(false);
				}
			}
		}

		private void DuplicateModel(tangible.Melvivio.Scene.Model a)
		{
			// The mouse mode is kept and restored at the end, since the selection changes in
			// between.
			MouseMode mode = this.ActiveMouseMode;
			this.SelectedModel = null;
			Engine.Resources.SceneNode source;
			// Copying a copy links back to the original owner, so every copy shares one source.
			if (a.Links.Count > 0)
			{
				source = a.Links[0].SourceEntity.Owner;
			}
			else
			{
				source = a;
			}
			tangible.Melvivio.Scene.Model model = new tangible.Melvivio.Scene.Model(source, true);
			// " copy" is added only once: "Part" becomes "Part copy", and "Part copy" stays as it
			// is.
			model.Name = a.Name + (a.Name.EndsWith(" copy") ? "" : " copy");
			// Each copy gets a fresh GUID reference.
			model.Reference = Guid.NewGuid().ToString();
			modelsGroup.Add(new Animation.Canvas2[] { model });
			Engine.Resources.EntityInstance entityProperties = model.Instances[0];
			// Same rotation as the source instance, but placed from the origin again by
			// SelectModel.
			App.Geometry.Pose pose = new App.Geometry.Pose(new App.Geometry.Vector3(0d), new App.Geometry.Angles2(a.Instances[0].Coordinates.Angles));
			pose.RotateFirst = true;
			entityProperties.Coordinates = PELRIVIK.Core.Coordinates.Create(pose);

			// The copy gets its own ModelProperties built from the source's properties.
			model.Tag = new tangible.Melvivio.ModelProperties(a.Properties);
			// The shared source's scale is set to 1 for the render and restored right after; the
			// copy's instance scale is taken from the source instance.
			App.Geometry.Vector3 scale = model.Links[0].SourceEntity.Scale;
			model.Links[0].SourceEntity.Scale = new App.Geometry.Vector3(1d);
			model.Render(new Animation.Canvas(RenderHost, App.Geometry.Matrix4.Identity(), null));
			model.Links[0].SourceEntity.Scale = scale;
			model.Instances[0].Scale = new App.Geometry.Vector3(a.Instances[0].Scale);
			SelectModel(model, true, true);

			// Elevation and base plate flags are copied after placement.
			model.Properties.Elevated = a.Properties.Elevated;
			model.Properties.HasBasePlate = a.Properties.HasBasePlate;
			this.ActiveMouseMode = mode;
		}

		private void OnModeButtonClick(Input3.Widget a, App.Geometry.PointerInfo b, App.Geometry.Button c)
		{
			// Flips the clicked toggle; a selected toggle applies the mode in its Tag, a
			// deselected one sets None.
			Input3.ToggleButton button = a as Input3.ToggleButton;
			if (button != null) button.Selected = !button.Selected;
			this.ActiveMouseMode = button.Selected ? (MouseMode)button.Tag : MouseMode.None;
		}

		private void OnViewCubeClick(Input3.Widget a, App.Geometry.PointerInfo b, App.Geometry.Button c)
		{
			// Takes the first viewport hit that IsFaceHit accepts; hits on no face or inside the
			// cube are ignored.
			Picking.HitInfo hit = System.Linq.Enumerable.FirstOrDefault(viewport.Hits, IsFaceHit);
			if (hit.Side.HasValue
				&& hit.Side.Value != App.Geometry.BoundingBox.BoxFace.None
				&& hit.Side.Value != App.Geometry.BoundingBox.BoxFace.Inside)
			{
				App.Geometry.BoundingBox.BoxFace side = hit.Side.Value;
				// Faces are remapped before use: Bottom to Front, Front to Top, Back to Bottom,
				// Top to Back; Left and Right pass through. Clicking the cube's Front face
				// therefore gives the top view.
				if (side == App.Geometry.BoundingBox.BoxFace.Bottom)
					side = App.Geometry.BoundingBox.BoxFace.Front;
				else if (side == App.Geometry.BoundingBox.BoxFace.Front)
					side = App.Geometry.BoundingBox.BoxFace.Top;
				else if (side == App.Geometry.BoundingBox.BoxFace.Back)
					side = App.Geometry.BoundingBox.BoxFace.Bottom;
				else if (side == App.Geometry.BoundingBox.BoxFace.Top)
					side = App.Geometry.BoundingBox.BoxFace.Back;
				this.SetCameraView(side);
			}
		}

		/// <summary>
		/// Orthographic mode always starts from the top view.
		/// </summary>
		internal void SwitchToOrthographic()
		{
			this.camera.Lens = this.orthographicLens;
			this.SetCameraView(App.Geometry.BoundingBox.BoxFace.Top);
		}
		/// <summary>
		/// Perspective mode always returns to the front view.
		/// </summary>
		internal void SwitchToPerspective()
		{
			this.camera.Lens = this.perspectiveLens;
			this.SetCameraView(App.Geometry.BoundingBox.BoxFace.Front);
		}
		/// <summary>
		/// Each face places the camera two extents away on that side, aims at the build-space
		/// centre and keeps +Z as up; side views sit a quarter of the height below the top.
		/// </summary>
		internal void SetCameraView(App.Geometry.BoundingBox.BoxFace a)
		{
			switch (a)
			{
				case App.Geometry.BoundingBox.BoxFace.Front:
					this.camera.Coordinates.Trajectory.Position.X = buildSpace.Center.X;
					this.camera.Coordinates.Trajectory.Position.Y = buildSpace.Center.Y - 2 * buildSpace.Width;
					this.camera.Coordinates.Trajectory.Position.Z = buildSpace.TopRight.Z - buildSpace.Depth / 4;
					this.camera.Coordinates.Trajectory.Target.Set(buildSpace.Center);
					this.camera.Coordinates.Trajectory.Normal = new App.Geometry.Vector3(0, 0, 1);
					break;
				case App.Geometry.BoundingBox.BoxFace.Back:
					this.camera.Coordinates.Trajectory.Position.X = buildSpace.Center.X;
					this.camera.Coordinates.Trajectory.Position.Y = buildSpace.Center.Y + 2 * buildSpace.Width;
					this.camera.Coordinates.Trajectory.Position.Z = buildSpace.TopRight.Z - buildSpace.Depth / 4;
					this.camera.Coordinates.Trajectory.Target.Set(buildSpace.Center);
					this.camera.Coordinates.Trajectory.Normal = new App.Geometry.Vector3(0, 0, 1);
					break;
				case App.Geometry.BoundingBox.BoxFace.Left:
					this.camera.Coordinates.Trajectory.Position.X = buildSpace.Center.X - 2 * buildSpace.Width;
					this.camera.Coordinates.Trajectory.Position.Y = buildSpace.Center.Y;
					this.camera.Coordinates.Trajectory.Position.Z = buildSpace.TopRight.Z - buildSpace.Depth / 4;
					this.camera.Coordinates.Trajectory.Target.Set(buildSpace.Center);
					this.camera.Coordinates.Trajectory.Normal = new App.Geometry.Vector3(0, 0, 1);
					break;
				case App.Geometry.BoundingBox.BoxFace.Right:
					this.camera.Coordinates.Trajectory.Position.X = buildSpace.Center.X + 2 * buildSpace.Width;
					this.camera.Coordinates.Trajectory.Position.Y = buildSpace.Center.Y;
					this.camera.Coordinates.Trajectory.Position.Z = buildSpace.TopRight.Z - buildSpace.Depth / 4;
					this.camera.Coordinates.Trajectory.Target.Set(buildSpace.Center);
					this.camera.Coordinates.Trajectory.Normal = new App.Geometry.Vector3(0, 0, 1);
					break;
				case App.Geometry.BoundingBox.BoxFace.Top:
					this.camera.Coordinates.Trajectory.Position.X = buildSpace.Center.X;
					// The 0.01 Y offset keeps the downward view direction from lining up exactly
					// with the +Z up vector; the bottom view uses 0.2 the same way.
					this.camera.Coordinates.Trajectory.Position.Y = buildSpace.Center.Y - 0.01;
					this.camera.Coordinates.Trajectory.Position.Z = buildSpace.TopRight.Z + 2 * buildSpace.Depth;
					this.camera.Coordinates.Trajectory.Target.Set(buildSpace.Center);
					this.camera.Coordinates.Trajectory.Normal = new App.Geometry.Vector3(0, 0, 1);
					break;
				case App.Geometry.BoundingBox.BoxFace.Bottom:
					this.camera.Coordinates.Trajectory.Position.X = buildSpace.Center.X;
					this.camera.Coordinates.Trajectory.Position.Y = buildSpace.Center.Y - 0.2;
					this.camera.Coordinates.Trajectory.Position.Z = buildSpace.BottomLeft.Z - 2 * buildSpace.Depth;
					this.camera.Coordinates.Trajectory.Target.Set(buildSpace.Center);
					this.camera.Coordinates.Trajectory.Normal = new App.Geometry.Vector3(0, 0, 1);
					break;
			}

			// The build-space centre is copied back from the camera target, and the view cube and
			// axis letters follow the new view.
			buildSpace.Center.Set(this.camera.Coordinates.Trajectory.Target);
			FitViewCube();
		}

		internal bool CanExport()
		{
			// Only checked when smart support elevation is on; otherwise export is always allowed.
			if (tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation > 0)
			{
				// check for support on elevated models
				foreach (tangible.Melvivio.Scene.Model model in modelsGroup)
				{
					if (model.Properties.Elevated)
					{
						// Fails when any elevated model has no support generator while the shared
						// support index is empty as well.
						if ((model.Properties.SupportGenerators.Count == 0 && this.supportIndex.GetAllEntries().Count == 0))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		internal void ExportSlices()
		{
			if (CanExport())
			{
				// The first model's name, or "job" if there is none, suggests the .t3d file name.
				var fileName = (modelsGroup.Count > 0) ? modelsGroup[0].Name : "job";

				string file_path = Dialogs.FileDialogHelper.ShowSaveFileDialog(fileName + ".t3d", new string[] { "*.t3d" });
				if (!string.IsNullOrEmpty(file_path))
				{
					ExportJob job = new ExportJob();
					job.owner = this;

					// The preview is rendered with no model selected.
					SelectedModel = null;

					// Preview camera sits in front (3/4 width before the front edge) and above
					// (3/11 of the height over the top), looking at a point 1/12 of the height
					// below the centre.
					App.Geometry.Trajectory view = new App.Geometry.Trajectory(
						new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.BottomLeft.Y - buildSpace.Width * 3d / 4d, buildSpace.TopRight.Z + buildSpace.Depth * 3d / 11d),
						new App.Geometry.Vector3(buildSpace.Center.X, buildSpace.Center.Y, buildSpace.Center.Z - buildSpace.Depth / 12d),
						new App.Geometry.Vector3(0d, 0d, 1d));
					// Same far distance as the perspective lens: three times the build-space
					// diagonal.
					float depth = (float)(App.Geometry.Vector3.Subtract(buildSpace.TopRight, buildSpace.BottomLeft).Length * 3d);
					job.sliceData = sliceSurface.RenderPreview(MainCanvas, view, depth, lights, new Primitives.PrimitiveBase[] { buildSpaceBox, buildPlatform });

					// Background thread, so it does not keep the process alive; the chosen path is
					// passed to job.Run as its argument.
					this.exportThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(job.Run));
					this.exportThread.IsBackground = true;
					this.exportThread.Name = "ExportSlices";
					this.exportThread.Start(file_path);
				}
			}
			else
			{
				// Export is refused while some elevated model lacks support.
				this.hud.ShowMessage("Warning", "Some models are elevated but not all have support.", "");
			}
		}

		/// <summary>
		/// Calculates the box enclosing all models that have a base plate
		/// </summary>
		/// <returns>a box where the models start</returns>
		private App.Geometry.BoundingBox GetBasePlateBounds()
		{
			// Extremes start at opposite limits so the first base-plate model sets them; with no
			// such model, X and Y end up as an inverted box and Z keeps the starting limits.
			double minX = double.MaxValue; double minY = double.MaxValue; double minZ = double.MaxValue;
			double maxX = double.MinValue; double maxY = double.MinValue; double maxZ = double.MinValue;
			var printSettings = Encoding.AppState.PrinterSettings;

			// Millimetres per slice pixel: a width of 120 over 1920 pixels gives 0.0625.
			double pxSizeMM = (double)printSettings.BuildSpaceWidth / Encoding.ModelDefaults.SliceWidth;
			// Margin in millimetres: that pixel size times the larger of the support line
			// extension and half the support base width.
			double offsetBase = (pxSizeMM) * Math.Max(tangible.Melvivio.Properties.Settings.Default.SupportLineExtend, tangible.Melvivio.Properties.Settings.Default.SupportBaseWidth / 2);

			PELRIVIK.Core.Coordinates buildSpaceOffset;
			foreach (tangible.Melvivio.Scene.Model model in modelsGroup)
			{
				if (model.Properties.HasBasePlate)
				{
					// Adds half of each extent to the model position, moving from centre-based to
					// corner-based coordinates.
					buildSpaceOffset = PELRIVIK.Core.Coordinates.Create(
									new App.Geometry.Vector3(
											buildSpace.Width * 0.5 + model.Coordinates.Position.X,
											buildSpace.Height * 0.5 + model.Coordinates.Position.Y,
											buildSpace.Depth * 0.5 + model.Coordinates.Position.Z));

					minX = Math.Min(minX, model.AABB.BottomLeft.X + buildSpaceOffset.Position.X);
					maxX = Math.Max(maxX, model.AABB.TopRight.X + buildSpaceOffset.Position.X);

					minY = Math.Min(minY, model.AABB.BottomLeft.Y + buildSpaceOffset.Position.Y);
					maxY = Math.Max(maxY, model.AABB.TopRight.Y + buildSpaceOffset.Position.Y);

					minZ = Math.Min(minZ, model.AABB.BottomLeft.Z + buildSpaceOffset.Position.Z);
					maxZ = Math.Max(maxZ, model.AABB.TopRight.Z + buildSpaceOffset.Position.Z);
				}
			}
			// resize the minmax rect of the models 
			minX = Math.Max(minX - offsetBase, 0);
			minY = Math.Max(minY - offsetBase, 0);
			maxX = Math.Min(maxX + offsetBase, buildSpace.Width);
			maxY = Math.Min(maxY + offsetBase, buildSpace.Height);

			return new App.Geometry.BoundingBox(new App.Geometry.Vector3(minX, minY, minZ), new App.Geometry.Vector3(maxX, maxY, maxZ));
		}

		private List<App.Geometry.BoundingBox> GetBasePlateRects()
		{
			// One box per model with a base plate, widened in X and Y by the same margin as
			// GetBasePlateBounds but not clamped; the list is empty when no model has a base
			// plate.
			List<App.Geometry.BoundingBox> baseList = new List<App.Geometry.BoundingBox>();
			var printSettings = Encoding.AppState.PrinterSettings;

			double pxSizeMM = (double)printSettings.BuildSpaceWidth / Encoding.ModelDefaults.SliceWidth;
			double offsetBase = (pxSizeMM) * Math.Max(tangible.Melvivio.Properties.Settings.Default.SupportLineExtend, tangible.Melvivio.Properties.Settings.Default.SupportBaseWidth / 2);

			PELRIVIK.Core.Coordinates buildSpaceOffset;
			{
				foreach (tangible.Melvivio.Scene.Model model in modelsGroup)
				{
					if (model.Properties.HasBasePlate)
					{
						buildSpaceOffset = PELRIVIK.Core.Coordinates.Create(
										new App.Geometry.Vector3(
												buildSpace.Width * 0.5 + model.Coordinates.Position.X,
												buildSpace.Height * 0.5 + model.Coordinates.Position.Y,
												buildSpace.Depth * 0.5 + model.Coordinates.Position.Z));

						baseList.Add(new App.Geometry.BoundingBox(
						new App.Geometry.Vector3(
						model.AABB.BottomLeft.X + buildSpaceOffset.Position.X - offsetBase,
						model.AABB.BottomLeft.Y + buildSpaceOffset.Position.Y - offsetBase,
						model.AABB.BottomLeft.Z + buildSpaceOffset.Position.Z),
						new App.Geometry.Vector3(
						model.AABB.TopRight.X + buildSpaceOffset.Position.X + offsetBase,
						model.AABB.TopRight.Y + buildSpaceOffset.Position.Y + offsetBase,
						model.AABB.TopRight.Z + buildSpaceOffset.Position.Z)));
					}
				}
			}
			return baseList;
		}

		/// <summary>
		/// Adds a base plate below each model that has one
		/// </summary>
		private void AddBasePlates()
		{
			// Base plates
			foreach (App.Geometry.BoundingBox rect in this.GetBasePlateRects())
			{
				// The box is centred between z = 0 and BasePlateHeight: a height of 2 centres it
				// at z = 1, while its size comes from the rect.
				App.Geometry.Vector3 bottom = rect.BottomLeft;
				App.Geometry.Vector3 top = rect.TopRight;
				bottom.Z = 0;
				top.Z = tangible.Melvivio.Properties.Settings.Default.BasePlateHeight;
				Primitives.Shapes.Box blateZ = new Primitives.Shapes.Box((float)rect.Width, (float)rect.Height, (float)rect.Depth, App.Geometry.Vector3.Divide(App.Geometry.Vector3.Add(bottom, top), 2), null, Primitives.Switch.On);
				// All plates share one material and are not collidable, so picking ignores them.
				blateZ.Material = this.basePlateMaterial;
				blateZ.Collidable = false;
				this.supportGroup.Add(new Animation.Canvas2[] { blateZ });
			}
		}
		/// <summary>
		/// Renders the top slice and checks whether it contains any filled pixel
		/// </summary>
		private bool CheckForBrokenModels()
		{
			// Turns on 2D slicing at the top layer, waits for that slice to be rendered into
			// sliceBuffer, and reports whether any pixel is nonzero.
			bool hasBrokenSlice = false;
			this.Slicing = true;
			// Moves up by the build space's Z extent (Depth), and MoveSlice clamps the result to
			// half a layer inside the build space. Passing false skips the immediate render here.
			this.MoveSlice(buildSpace.Depth, false);
			// Reset so the wait below cannot match an earlier render.
			this.renderedSliceDepth = -1;
			// A fresh buffer for this one slice, dropped again in the finally block.
			this.sliceBuffer = new byte[Encoding.ModelDefaults.SliceWidth * Encoding.ModelDefaults.SliceHeight];
			this.Exporting = true;
			// While Exporting is true the loop sleeps 1 ms at a time until renderedSliceDepth
			// equals the plane's Z, since this method itself never writes it.
			try
			{
				while (this.renderedSliceDepth != this.slicingPlane.Coordinates.Position.Z) System.Threading.Thread.Sleep(1);
				System.Threading.Tasks.Parallel.For(0, Encoding.ModelDefaults.SliceHeight, (int row) =>
				{
					for (int column = 0; column < Encoding.ModelDefaults.SliceWidth; column++)
					{
						// Pixel (row 3, column 5) is at index 3 * SliceWidth + 5; return ends only
						// this row, and other rows keep scanning, though every writer stores the
						// same true value.
						if (this.sliceBuffer[row * Encoding.ModelDefaults.SliceWidth + column] != 0)
						{
							hasBrokenSlice = true;
							return;
						}
					}
				});
			}
			catch (Exception ex)
			{
				// Errors are logged and the flag is returned as far as it got.
				Console.WriteLine("Error checking for broken models: {0}", ex);
			}
			finally
			{
				// Export and slicing state are always restored, even after an error.
				this.Exporting = false;
				this.Slicing = false;
				this.sliceBuffer = null;
				this.renderedSliceDepth = -1;
			}
			return hasBrokenSlice;
		}

		#endregion

		private sealed partial class ExportJob
		{
			/// <summary>
			/// Preview image bytes rendered in ExportSlices before the export thread starts.
			/// </summary>
			public byte[] sliceData;
			/// <summary>
			/// Panel that started the job, set before the thread runs.
			/// </summary>
			public MainPanel owner;
		}

	}
}
