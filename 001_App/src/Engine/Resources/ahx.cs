/*
 * Holds per-texture render settings, cuts a texture into a grid of UV tiles, and runs billboard
 * particle systems, a six-face skybox and several bordered panel types that store margins. A
 * ParticleEmitter owns a TileGrid and a list of Particles, and each Particle keeps a back
 * reference to its emitter. Animate advances every particle and removes expired ones, and Draw
 * writes one textured, coloured quad per particle using the emitter's grid tile for its current
 * frame. SkyboxCube builds six inward-placed quads and gives each its own texture material.
 * DebugLog methods only run in DEBUG builds.
 */
using System;
using System.Collections.Generic;
using App.Geometry;
using Animation;
using Engine.Resources;
using Effects;
using Primitives;
using Quad = Primitives.Shapes.Quad;

namespace Engine.Resources
{
internal partial class RenderState
{
	private bool shadowMap;
	private Matrix4 generationProjection = null;
	private Matrix4 generationModel = null;
	public Matrix4 GenerationModel { get { return generationModel; } set { generationModel = value; } }
	public Matrix4 GenerationProjection { get { return generationProjection; } set { generationProjection = value; } }
	public bool ShadowMap { get { return shadowMap; } set { shadowMap = value; } }
	private BufferUsage generation = BufferUsage.Particle;
	private Texture2 texture;
	private bool wrapU, wrapV, wrapR, repeat;
	public RenderState(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
	/// <summary>
	/// Copies the texture, generation mode and the four wrap flags; the shadow-map flag and both
	/// generation matrices keep their defaults.
	/// </summary>
	public RenderState(RenderState source)
	{
		this.texture = source.texture;
		this.generation = source.generation;
		this.repeat = source.repeat;
		this.wrapR = source.wrapR;
		this.wrapU = source.wrapU;
		this.wrapV = source.wrapV;
	}
	public BufferUsage Generation { get { return generation; } set { generation = value; } }
	public bool Repeat { get { return repeat; } set { repeat = value; } }
	public bool WrapU { get { return wrapU; } set { wrapU = value; } }
	public bool WrapV { get { return wrapV; } set { wrapV = value; } }
	public RenderState(Texture2 Texture) { texture = Texture; }
	public RenderState(Texture2 Texture, Animation.Lens Lens = null, CoordinatePrimitive2 Model = null)
	{
		this.texture = Texture;
		// Texture generation is switched on only when both a lens and a model are given; otherwise
		// just the texture is stored and generation stays Particle.
		if (Lens != null & Model != null)
		{
			this.generation = BufferUsage.Generation;
			this.wrapU = this.wrapV = this.wrapR = this.repeat = true;
			// The projection spans the unit square from (-1,-1) to (1,1).
			this.GenerationProjection = Lens.GetProjection(-1, -1, 1, 1);
			this.GenerationModel = Model.ToMatrix();
		}
	}
	/// <summary>
	/// S, T, R and Q map to the U, V and R wrap flags and the repeat flag, in that order.
	/// </summary>
	public RenderState(Texture2 Texture, BufferUsage Generation, bool S = true, bool T = true, bool R = false, bool Q = false)
	{
		this.texture = Texture;
		this.generation = Generation;
		this.wrapU = S;
		this.wrapV = T;
		this.wrapR = R;
		this.repeat = Q;
	}
	/// <summary>
	/// For a shadow map, the texture is rebound to the unit before shadow comparison is disabled;
	/// mipmaps are then generated and the texture matrix reset for any non-null texture.
	/// </summary>
	public virtual void Unbind(int unit) { if (texture != null) { if (shadowMap) { texture.Bind(unit); SharedResources.Textures.DisableShadowCompare(); } texture.GenerateMipmaps(unit); SharedResources.Textures.ResetTextureMatrix(); } }
}
internal class PassthroughEffect : TexCoord
{
	public PassthroughEffect()
	{
	}
}
internal class IdleEffect : TexCoord
{
	public IdleEffect()
	{
	}
}
internal class TextureEffect : TexCoord
{
	private Trajectory trajectory;
	public TextureEffect()
	{
	}
}
internal class FadeEffect : TexCoord
{
	public FadeEffect()
	{
	}
}
internal class BlendEffect : TexCoord
{
	public BlendEffect()
	{
	}
}
}
namespace Tracking
{
	internal static class DebugLog
	{
		/// <summary>
		/// Conditional("DEBUG") removes every call to these methods from builds that do not define
		/// DEBUG, including evaluation of their arguments.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		public static void LogInfo(string message) { }
		[System.Diagnostics.Conditional("DEBUG")]
		public static void LogWarning(string message) {  }
		[System.Diagnostics.Conditional("DEBUG")]
		public static void LogToConsole(string message)
		{
			// The current thread's name is wrapped in braces as a prefix; an unnamed thread
			// concatenates as an empty name, giving "{} ".
			message = "{" + System.Threading.Thread.CurrentThread.Name + "} " + message;
			// Carriage returns become '|' so a multi-line message prints on one console line.
			message = message.Replace('\r', '|');
			if (EngineFlags.ConsoleLogging)
				Console.WriteLine(message);
		}
		[System.Diagnostics.Conditional("DEBUG")]
		public static void LogFlag(string message, bool flag, string category)
		{
		}
		[System.Diagnostics.Conditional("DEBUG")]
		public static void LogTracking(ITrackable trackable, string message)
		{
			var tracking = trackable.Tracking;
		}
	}
}
namespace Contracts
{
	internal class NamedItem
	{
		private string name;
		private int index;
		public NamedItem()
		{
		}
	}
}
namespace Effects
{
	internal class TileGrid
	{
		private System.Collections.Generic.List<Margins> tiles = new System.Collections.Generic.List<Margins>();
		public int Count { get { return tiles.Count; } }
		public List<Margins> Icons { get { return tiles; } }
		public Margins this[int index] { get { return tiles[index]; } }
		/// <summary>
		/// Builds tiles in 0..1 texture space, each 1/Columns wide and 1/Rows high, passing the
		/// horizontal span first and then the vertical span; zero columns or rows gives infinite
		/// tile sizes.
		/// </summary>
		public TileGrid(int Columns = 1, int Rows = 1, Priority Winding = Priority.XBounded)
		{
			double width, height;
			int row, column;
			int x, y;
			int u, v;
			width = 1d / Columns;
			height = 1d / Rows;
			switch (Winding)
			{
				// Row-major from the top row down, left to right. For 2x2 the first tile spans x
				// 0..0.5, y 0.5..1 and the last x 0.5..1, y 0..0.5.
				case Priority.XBounded:
					for (row = Rows - 1; row >= 0; row--)
					{
						for (column = 0; column < Columns; column++)
						{
							Margins tile;
							tile = new Margins(column * width, (column + 1) * width, row * height, (row + 1) * height);
							tiles.Add(tile);
						}
					}
					break;
				// Column-major: each column is walked from its top tile down before moving right.
				case Priority.YBounded:
					for (x = 0; x < Columns; x++)
					{
						for (y = Rows - 1; y >= 0; y--)
						{
							Margins tile;
							tile = new Margins(x * width, (x + 1) * width, y * height, (y + 1) * height);
							tiles.Add(tile);
						}
					}
					break;
				// Column-major from the bottom tile up, with the vertical span passed top-first,
				// so each tile's image is flipped vertically.
				case Priority.XBoundedFlipTopToBottom:
					for (u = 0; u < Columns; u++)
					{
						for (v = 0; v < Rows; v++)
						{
							Margins tile;
							tile = new Margins(u * width, (u + 1) * width, (v + 1) * height, v * height);
							tiles.Add(tile);
						}
					}
					break;
				default:
					// An unrecognised winding leaves the grid empty.
					return;
			}
		}
	}
	internal class Particle
	{
		private ParticleEmitter emitter;
		private double framePosition = 0;
		private int frame;
		private double frameStep;
		private Vector3 position = null;
		private Vector3 direction = null;
		private bool aging;
		private bool fadeOut;
		private double sizeChange;
		private double speedChange;
		private double age;
		public ParticleEmitter Array { get { return emitter; } set { emitter = value; } }
		/// <summary>
		/// Setting the frame also resets the fractional frame position, so accumulated frame
		/// progress restarts at that whole frame.
		/// </summary>
		public int Frame { get { return frame; } set { frame = value; framePosition = value; } }
		public double FrameStep { get { return frameStep; } set { frameStep = value; } }
		public Vector3 Position { get { return position; } set { position = value; } }
		public Vector3 Direction { get { return direction; } set { direction = value; } }
		private Color42 color = new Color42(1, 1, 1, 1);
		private double halfSize = 0.5;
		public bool Aging { get { return aging; } set { aging = value; } }
		public double Age { get { return age; } set { age = value; } }
		/// <summary>
		/// Size is stored halved, since drawing offsets the centre by half a size along each axis.
		/// A null colour falls back to white and is copied, so later changes to the argument do not
		/// reach the particle.
		/// </summary>
		public Particle(Vector3 Position, Vector3 Direction, double Size, bool FadeOut = false, bool Aging = false, double Age = 0, double SizeChange = 0, double SpeedChange = 0, Color42 ParticleColor = null, int Frame = 0, double FrameStep = 0)
		{
			ParticleColor = ParticleColor ?? DefaultColors.White;
			aging = Aging;
			age = Age;
			this.fadeOut = FadeOut;
			this.position = Position;
			this.direction = Direction;
			this.sizeChange = SizeChange;
			this.speedChange = SpeedChange;
			this.color = new Color42(ParticleColor);
			this.Frame = Frame;
			this.frameStep = FrameStep;
			halfSize = Size / 2;
		}
		public void Dispose() { color = null; }
		/// <summary>
		/// Returns false once an aging particle's remaining age reaches zero, which tells the
		/// emitter to remove it. Requires Array to be set, as frame wrapping reads the emitter's
		/// grid.
		/// </summary>
		public virtual bool Advance(double elapsed)
		{
			// Size and speed grow compounding per step: with sizeChange 0.1 and elapsed 2,
			// halfSize is multiplied by 1.2. Negative rates shrink or slow it.
			halfSize *= (1 + sizeChange * elapsed);
			direction = Vector3.Multiply(direction, (1 + speedChange * elapsed));
			// Both sides of the non-short-circuit & are always evaluated; the position only moves
			// when both vectors exist.
			if (position != null & direction != null)
				position = Vector3.Add(position, Vector3.Multiply(direction, elapsed));
			framePosition += frameStep * elapsed;
			// Forward playback wraps to frame 0 past the last tile, and negative frameStep wraps
			// to the last tile below 0. With 4 tiles, a position of 4.3 becomes 0 and the fraction
			// is dropped.
			if (framePosition >= this.emitter.grid.Count) { framePosition = 0; }
			if (framePosition < 0) { framePosition = emitter.grid.Count - 1; }
			frame = (int)framePosition;
			if (aging)
			{
				age -= elapsed;
				if (age <= 0)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Draws a billboard centred on the particle, with right and up as the camera-facing axes,
		/// each scaled by half the size.
		/// </summary>
		public virtual void Draw(RenderBuffer buffer, Vector3 right, Vector3 up)
		{
			Vector3 scaledRight = Vector3.Multiply(right, halfSize);
			Vector3 scaledUp = Vector3.Multiply(up, halfSize);
			Margins tile;
			tile = this.emitter.grid[frame];
			// Corners run bottom-left, bottom-right, top-right, top-left, and the quad takes its
			// texture coordinates from the current frame's tile.
			buffer.AddQuad(
				Vector3.Subtract(Vector3.Subtract(position, scaledRight), scaledUp),
				Vector3.Subtract(Vector3.Add(position, scaledRight), scaledUp),
				Vector3.Add(Vector3.Add(position, scaledRight), scaledUp),
				Vector3.Add(Vector3.Subtract(position, scaledRight), scaledUp),
				(float)tile.Left, (float)tile.Bottom, (float)tile.Right, (float)tile.Top,
				null
			);
			// With fadeOut, remaining age is clamped to 1 and scales the colour's alpha, so the
			// particle fades during its last unit of age: age 0.4 and alpha 0.8 give 0.32. Without
			// fadeOut the colour's alpha is used as is.
			float alpha = (float)age;
			if (fadeOut)
			{
				if (alpha > 1)
				{
					alpha = 1;
				}
				alpha *= color.Alpha;
			}
			else
			{
				alpha = color.Alpha;
			}
			Color42 vertexColor;
			vertexColor = new Color42(color.Red, color.Green, color.Blue, alpha);
			// The same colour is appended six times after the quad.
			buffer.AddColorValue(vertexColor);
			buffer.AddColorValue(vertexColor);
			buffer.AddColorValue(vertexColor);
			buffer.AddColorValue(vertexColor);
			buffer.AddColorValue(vertexColor);
			buffer.AddColorValue(vertexColor);
		}
	}
	internal class ParticleEmitter : Control, IAnimation
	{
		private PELRIVIK.Core.Coordinates coordinates;
		public double FrameRate { get { return frameRate; } set { frameRate = value; } }
		public PELRIVIK.Core.Coordinates Coordinates { get { return coordinates; } set { coordinates = value; } }
		private double frameRate = 1;
		private Vector3 horizontalAxis = new Vector3(0.5, 0, 0);
		private Vector3 verticalAxis = new Vector3(0, 0.5, 0);
		public TileGrid grid = null;
		private List<Particle> particles = new List<Particle>();
		public List<Particle> Particles { get { return particles; } }
		private MaterialDefinition material;
		private BoundingBox bounds = new BoundingBox();
		public MaterialDefinition Material { get { return material; } set { material = value; } }
		/// <summary>
		/// Loads the asset with trilinear mipmapping and makes an unlit, blended, double-sided
		/// material with DepthAffected true and DepthAffecting false. The colour is used for
		/// ambient, diffuse and specular. The tile grid uses the top-down row-major order.
		/// </summary>
		public ParticleEmitter(string AssetName, Color42 MaterialColor, int Columns = 1, int Rows = 1)
		{
			var texture = Texture2.Load(PELRIVIK.Core.Mipmapping.Trilinear, false, new string[] { AssetName });
			var definition = new MaterialDefinition(texture, null, null, null, null, 10, true);
			definition.DepthAffected = true;
			definition.DepthAffecting = false;
			definition.CullFace = false;
			definition.Blended = true;
			definition.Ambient = MaterialColor;
			definition.Diffuse = MaterialColor;
			definition.Specular = MaterialColor;
			definition.Lit = false;
			this.material = definition;
			this.grid = new TileGrid(Columns, Rows, Priority.XBounded);
		}
		/// <summary>
		/// Also sets the particle's back reference, which its Advance and Draw need; after Dispose
		/// has nulled the list, additions are silently ignored.
		/// </summary>
		public void Add(Particle particle)
		{
			if (particles != null)
			{
				this.particles.Add(particle);
				particle.Array = this;
			}
		}
		public int Count { get { return particles.Count; } }
		/// <summary>
		/// Stores normalised right and up vectors from the trajectory as the billboard axes; until
		/// called, the defaults are half-length X and Y.
		/// </summary>
		public void SetAxes(Trajectory trajectory)
		{
			horizontalAxis = trajectory.GetRight().Normalized();
			verticalAxis = trajectory.GetUp().Normalized();
		}
		/// <summary>
		/// Disposes each particle before clearing, unlike Dispose, which only clears the list and
		/// then nulls it.
		/// </summary>
		public void ClearParticles()
		{
			foreach (Particle particle in particles)
				particle.Dispose();
			particles.Clear();
		}
		public override void Dispose()
		{
			this.particles.Clear();
			this.particles = null;
			base.Dispose();
		}
		/// <summary>
		/// Time is scaled by FrameRate first, so a rate of 2 advances particles twice as fast. The
		/// loop runs backwards so RemoveAt does not shift particles that have not been visited yet.
		/// Always returns true.
		/// </summary>
		public override bool Animate(Canvas canvas, double elapsed)
		{
			elapsed *= FrameRate;
			for (int count = particles.Count, i = count - 1; i >= 0; i--)
			{
				Particle particle = particles[i];
				if (particle.Advance(elapsed))
					continue;
				particles.RemoveAt(i);
			}
			return true;
		}
		public void __n4c3b28f2cc627a3dbbe34bec()
		{ }
	}
	internal class SkyboxCube : Animation.NodeGroup
	{
		private Quad front;
		private Quad back;
		private Quad bottom;
		private Quad top;
		private Quad left;
		private Quad right;
		/// <summary>
		/// Chooses CreateFromFiles when dynamicLoad is set and Load otherwise. The material is
		/// unlit and double-sided, with DepthAffected and DepthAffecting both false. The face is
		/// marked static, added as a child and recorded in faces.
		/// </summary>
		private void AddFace(string assetName, Quad face, bool dynamicLoad)
		{
			Texture2 texture;
			if (dynamicLoad)
				texture = Texture2.CreateFromFiles(new string[] { assetName });
			else
				texture = Texture2.Load(new string[] { assetName });
			face.Material = new MaterialDefinition(texture, null, null, null, null, 10, true);
			face.Material.Lit = false;
			face.Material.DepthAffected = false;
			face.Material.DepthAffecting = false;
			face.Material.CullFace = false;
			SetStatic(true, new ICoordinateHolder[] { face });
			this.Add(new Canvas2[] { face });
			this.faces.Add(face);
		}
		/// <summary>
		/// Adds one animation per face, in faces order, from the face's material; AddFramesAlt does
		/// the same with CreateStaticAnimation.
		/// </summary>
		public void AddFrames(int first, int last = 0)
		{
			foreach (Quad face in this.faces)
				this.Add(new Canvas2[] { face.Material.CreateAnimation(first, last, 0) });
		}
		public void AddFramesAlt(int first, int last = 0)
		{
			foreach (Quad face in this.faces)
				this.Add(new Canvas2[] { face.Material.CreateStaticAnimation(first, last, 0) });
		}
		/// <summary>
		/// Every "*" in the pattern is replaced by the side, so "sky_*" with "front5" gives
		/// "sky_front5".
		/// </summary>
		private string ResolveAssetName(string pattern, string side) { return pattern.Replace("*", side); }
		public List<Quad> faces = new List<Quad>();
		/// <summary>
		/// Each face is a Size-by-Size quad placed half a size from the centre along one axis and
		/// rotated by ±90° or 180°. Faces are added in the order front, back, left, right, top,
		/// bottom, which is also the order of the faces list.
		/// </summary>
		public SkyboxCube(string BaseAssetName, CoordinatePrimitive2 Coordinates, double Size, bool dynamicload = false) : base(Coordinates, "Group")
		{
			double hr = Size / 2;
			float fz = (float)Size;
			this.front = new Quad(fz, fz, new Pose(0, 0, -hr, 0, 0, 0), null, Switch.On, 1);
			this.back = new Quad(fz, fz, new Pose(0, 0, hr, 0, Math.PI, 0), null, Switch.On, 1);
			this.bottom = new Quad(fz, fz, new Pose(0, -hr, 0, -Math.PI / 2, 0, 0), null, Switch.On, 1);
			this.top = new Quad(fz, fz, new Pose(0, hr, 0, Math.PI / 2, 0, 0), null, Switch.On, 1);
			this.left = new Quad(fz, fz, new Pose(-hr, 0, 0, 0, Math.PI / 2, 0), null, Switch.On, 1);
			this.right = new Quad(fz, fz, new Pose(hr, 0, 0, 0, -Math.PI / 2, 0), null, Switch.On, 1);
			this.AddFace(ResolveAssetName(BaseAssetName, "front5"), this.front, dynamicload);
			this.AddFace(ResolveAssetName(BaseAssetName, "back6"), this.back, dynamicload);
			this.AddFace(ResolveAssetName(BaseAssetName, "left2"), this.left, dynamicload);
			this.AddFace(ResolveAssetName(BaseAssetName, "right1"), this.right, dynamicload);
			this.AddFace(ResolveAssetName(BaseAssetName, "top3"), this.top, dynamicload);
			this.AddFace(ResolveAssetName(BaseAssetName, "bottom4"), this.bottom, dynamicload);
		}
	}
}
namespace Input3
{
	internal class IconPanel : Border
	{
		private Icon icon;
		public Icon Icon { get { return icon; } set { icon = value; } }
		private Margins textureMap;
		private Margins iconMap;
		/// <summary>
		/// All panels share one material built from the texture at Path, and there is one panel per
		/// atlas tile, in the grid's order, each keeping its tile as its texture map.
		/// </summary>
		public static List<IconPanel> CreateIcons(string Path, TileGrid atlas)
		{
			var material = new MaterialDefinition(Texture2.Load(new string[] { Path }), null, null, null, null, 10, true);
			var panels = new List<IconPanel>();
			foreach (var tile in atlas.Icons)
			{
				var panel = new IconPanel(tile);
				panel.Material = material;
				panels.Add(panel);
			}
			return panels;
		}
		public IconPanel(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
		public IconPanel() { }
		public IconPanel(Icon Icon) { this.icon = Icon; }
		/// <summary>
		/// A single number becomes uniform margins on all sides for both the content and the text
		/// area.
		/// </summary>
		public IconPanel(Margins TextureMap, double ContentArea = 0, double TextArea = 0) : base(new Margins(ContentArea), new Margins(TextArea)) { this.textureMap = TextureMap; }
		public IconPanel(Icon Icon, Margins ContentArea, Margins TextArea) : base(ContentArea, TextArea) { this.icon = Icon; }
		public IconPanel(Icon Icon, double ContentArea, double TextArea) : base(new Margins(ContentArea), new Margins(TextArea)) { this.icon = Icon; }
		public IconPanel(Margins ContentArea, Margins TextArea) : base(ContentArea, TextArea) {  }
		public IconPanel(double ContentArea, double TextArea) : base(new Margins(ContentArea), new Margins(TextArea)) {  }
	}
	internal class PlainPanel : Border
	{
		public PlainPanel() { }
		public PlainPanel(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
		public PlainPanel(Margins ContentArea, Margins TextArea) : base(ContentArea, TextArea) { }
		public PlainPanel(double ContentArea, double TextArea) : base(new Margins(ContentArea), new Margins(TextArea)) { }
	}
	internal class MiddleCellPanel : Border
	{
		private Margins middleCell;
		private Margins middleTexture;
		public MiddleCellPanel(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
		/// <summary>
		/// ContentArea is used for both base margins, and the middle cell gets uniform margins with
		/// no middle texture.
		/// </summary>
		public MiddleCellPanel(double ContentArea, double MiddleCell) : base(new Margins(ContentArea), new Margins(ContentArea))
		{
			this.middleCell = new Margins(MiddleCell);
			this.middleTexture = null;
		}
		public MiddleCellPanel(Margins ContentArea, Margins TextArea, Margins MiddleCell, Margins MiddleTex = null) : base(ContentArea, TextArea)
		{
			middleCell = MiddleCell;
			middleTexture = MiddleTex;
		}
	}
	internal class IconMiddlePanel : Border
	{
		private Icon icon;
		public Icon Icon { get { return icon; } set { icon = value; } }
		private Margins middleCell, middleTexture, extraCell1, extraCell2, extraCell3;
		public IconMiddlePanel(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
		/// <summary>
		/// Like MiddleCellPanel, ContentArea fills both base margins; the Icon overload also stores
		/// the icon.
		/// </summary>
		public IconMiddlePanel(double ContentArea, double MiddleCell) : base(new Margins(ContentArea), new Margins(ContentArea)) { this.middleCell = new Margins(MiddleCell); this.middleTexture = null; }
		public IconMiddlePanel(Icon Icon, double ContentArea, double MiddleCell) : base(new Margins(ContentArea), new Margins(ContentArea)) { this.middleCell = new Margins(MiddleCell); this.middleTexture = null; this.icon = Icon; }
		public IconMiddlePanel(Margins ContentArea, Margins TextArea, Margins MiddleCell, Margins MiddleTex = null) : base(ContentArea, TextArea) { this.middleCell = MiddleCell; this.middleTexture = MiddleTex; }
	}
	internal class TextPanel : Border
	{
		public TextPanel() { }
		public TextPanel(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
		public TextPanel(Margins ContentArea, Margins TextArea) : base(ContentArea, TextArea) { }
		public TextPanel(double ContentArea, double TextArea) : base(new Margins(ContentArea), new Margins(TextArea)) { }
	}
	internal class HorizontalSpan : Border
	{
		private double left;
		private double right;
		private double leftTexture;
		private double rightTexture;
		public HorizontalSpan(ElementWrapper wrapper) { wrapper.ApplyTo(this); }
		public double Left { get { return left; } set { left = value; } }
		public double Right { get { return right; } set { right = value; } }
		/// <summary>
		/// Stores the left and right extents along with their matching texture coordinates; the
		/// texture coordinates have no public accessors.
		/// </summary>
		public HorizontalSpan(double Left, double Right, double LeftTex, double RightTex) : base()
		{
			this.left = Left;
			this.right = Right;
			leftTexture = LeftTex;
			rightTexture = RightTex;
		}
	}
}
