using System;
using System.Collections.Generic;
using System.Threading;
using tangible.Melvivio.Scene;

namespace Editor
{
	internal partial class MainPanel
	{
		#region Properties and events

		internal bool Exporting
		{
			get
			{
				return exporting;
			}
			set
			{
				exporting = value;
			}
		}

		/// <summary>
		/// The mirror of Slicing: the layers are shown in 3D as textured planes.
		/// </summary>
		internal bool Slicing3D
		{
			get
			{
				return slicing3D;
			}
			set
			{
				if (slicing3D != value)
				{
					slicing3D = value;
					if (slicing3D)
					{
						Slicing = false;
						Render3DModelResults(false);
						RefreshSlicing3D(true);
						MoveSlice(0, true);
					}
					else
					{
						hud.SetLayer(-1);
						RefreshSlicing3D(false);
						slicing3DPlane.Visible = false;
					}
					slicing3DChanged(value);
					HideModel = false;
				}
			}
		}

		private MouseMode ActiveMouseMode
		{
			get
			{
				return mouseMode;
			}
			set
			{
				mouseMode = value;
				foreach (Input3.ToggleButton button in modeButtons)
					button.Selected = (MouseMode)button.Tag == value;
				if (mouseModeChanged != null)
					mouseModeChanged(value != MouseMode.None);
			}
		}

		/// <summary>
		/// The mode and remove buttons show only while a model is selected; clearing the selection
		/// leaves the mouse mode.
		/// </summary>
		internal Model SelectedModel
		{
			get
			{
				return selectedModel;
			}
			set
			{
				if (selectedModel != null)
					selectedModel.Selected = false;
				selectedModel = value;
				if (selectedModel != null)
					selectedModel.Selected = true;
				else if (mouseMode != MouseMode.None)
					ActiveMouseMode = MouseMode.None;
				modeButtons.ForEach((x) => x.Visible = value != null);
				removeButton.Visible = value != null;
				if (modelSelected != null)
					modelSelected(value);
			}
		}

		internal event Action<bool> SlicingChanged
		{
			add { slicingChanged += value; }
			remove { slicingChanged -= value; }
		}

		internal event Action<bool> MouseModeChanged
		{
			add { mouseModeChanged += value; }
			remove { mouseModeChanged -= value; }
		}

		internal event Action<Model> ModelSelected
		{
			add { modelSelected += value; }
			remove { modelSelected -= value; }
		}

		/// <summary>
		/// Raised from the export thread with a status text and the fraction done.
		/// </summary>
		internal event Action<string, float> ProgressChanged
		{
			add { progressChanged += value; }
			remove { progressChanged -= value; }
		}

		/// <summary>
		/// Alt+F2 switches between the perspective and the orthographic view.
		/// </summary>
		private Action altShortcut
		{
			get
			{
				return () =>
				{
					if (camera.Lens == perspectiveLens)
						SwitchToOrthographic();
					else
						SwitchToPerspective();
				};
			}
		}

		/// <summary>
		/// After a change of a model's properties: places it again and computes the supports anew.
		/// </summary>
		internal void RefreshModel(tangible.Melvivio.Scene.Model model)
		{
			supportIndex.Clear(false);
			indexValid = false;
			SelectModel(model, true, true);
			Render3DModelResults(false);
		}

		#endregion

		#region Input

		private void OnButtonClicked(App.Geometry.Button a)
		{
			if (InputContext.Mouse.Buttons.IndexOf(a) == 0)
				HandleMouseButtonReleased();
		}

		/// <summary>
		/// Ends a drag: a model that was moved, scaled or turned gets its supports and 3D slices again.
		/// </summary>
		private void HandleMouseButtonReleased()
		{
			if (dragged && SelectedModel != null && ActiveMouseMode != MouseMode.None)
			{
				supportIndex.Clear(false);
				indexValid = false;
				RefreshSlicing3D(Slicing3D);
				Render3DModelResults(false);
				if (Slicing3D) MoveSlice(0, true);
			}
			dragged = false;
		}

		/// <summary>
		/// Dragging with the first button applies the mouse mode to the selected model, or else
		/// turns the camera round its target.
		/// </summary>
		private void OnMouseMoved(double dx, double dy)
		{
			if (Exporting || !InputContext.Mouse.Buttons[0].IsDown)
				return;
			dragged = true;
			tangible.Melvivio.Scene.Model model = SelectedModel;
			if (model == null || ActiveMouseMode == MouseMode.None)
			{
				OrbitCamera(dx, dy);
				return;
			}
			Engine.Resources.EntityInstance instance = model.Instances.Count > 0 ? model.Instances[0] : null;
			switch (ActiveMouseMode)
			{
				case MouseMode.Move:
					App.Geometry.Vector3 point = GetCursorPointOnGround();
					double moveX = point.X - dragStart.X;
					double moveY = point.Y - dragStart.Y;
					// Shift keeps the move on the axis it mostly follows.
					if (shiftDown)
					{
						if (Math.Abs(moveX) > Math.Abs(moveY)) moveY = 0; else moveX = 0;
					}
					model.Coordinates.Position.X += moveX;
					model.Coordinates.Position.Y += moveY;
					dragStart = point;
					break;
				case MouseMode.Scale:
					if (instance != null)
						instance.Scale = App.Geometry.Vector3.Multiply(instance.Scale, Math.Max(0.5, 1d + dy / 100d));
					break;
				default:
					if (instance != null)
					{
						App.Geometry.Angles2 angles = instance.Coordinates.Angles;
						if (ActiveMouseMode == MouseMode.RotateX) angles.X = AddDegrees(angles.X, dy);
						else if (ActiveMouseMode == MouseMode.RotateY) angles.Y = AddDegrees(angles.Y, dx);
						else angles.Z = AddDegrees(angles.Z, dx);
					}
					break;
			}
			model.Place(buildSpace, modelsGroup, true, true);
			UpdateCameraTarget();
		}

		private void OrbitCamera(double dx, double dy)
		{
			App.Geometry.Trajectory view = camera.Coordinates.Trajectory;
			App.Geometry.Vector3 offset = App.Geometry.Vector3.Subtract(view.Position, view.Target);
			double distance = offset.Length;
			double heading = Math.Atan2(offset.Y, offset.X) - dx / 100d;
			double pitch = Math.Asin(Math.Max(-1d, Math.Min(1d, offset.Z / distance))) - dy / 100d;
			pitch = Math.Max(-Math.PI / 2 + 0.01, Math.Min(Math.PI / 2 - 0.01, pitch));
			view.Position.X = view.Target.X + distance * Math.Cos(pitch) * Math.Cos(heading);
			view.Position.Y = view.Target.Y + distance * Math.Cos(pitch) * Math.Sin(heading);
			view.Position.Z = view.Target.Z + distance * Math.Sin(pitch);
			FitViewCube();
		}

		/// <summary>
		/// The perspective lens takes the viewport's aspect itself; the orthographic one keeps its
		/// height and follows the window in width.
		/// </summary>
		private void OnWindowResize(object sender, EventArgs e)
		{
			orthographicLens.Width = orthographicLens.Height * (float)GetAspectRatio();
			FitViewCube();
		}

		private bool IsFaceHit(Picking.HitInfo hit)
		{
			return hit.Node == viewCube && hit.Side.HasValue;
		}

		/// <summary>
		/// Selects the nearest model under the cursor, or none.
		/// </summary>
		private void PickModel()
		{
			tangible.Melvivio.Scene.Model picked = null;
			foreach (Picking.HitInfo hit in camera.CastRay(InputContext.Mouse.X.Value, InputContext.Mouse.Y.Value))
			{
				picked = hit.Node as tangible.Melvivio.Scene.Model;
				if (picked != null)
					break;
			}
			SelectedModel = picked;
		}

		private void OnRemoveButtonClick(Input3.Widget a, App.Geometry.PointerInfo b, App.Geometry.Button c)
		{
			DeleteSelectedModel();
		}

		/// <summary>
		/// Places a manual support at the clicked pixel of the current layer.
		/// </summary>
		private void OnSliceViewClick(Input3.Widget a, App.Geometry.PointerInfo b, App.Geometry.Button c)
		{
			if (Exporting || !Slicing || !indexValid)
				return;
			App.Geometry.ScreenRect area = a.RenderSize;
			int x = (int)((b.X - area.X) * Encoding.ModelDefaults.SliceWidth / area.Width);
			int y = (int)((area.Y + area.Height - b.Y) * Encoding.ModelDefaults.SliceHeight / area.Height);
			if (x < 0 || y < 0 || x >= Encoding.ModelDefaults.SliceWidth || y >= Encoding.ModelDefaults.SliceHeight)
				return;
			Segmentation.ProviderRegistry.PixelToAutoFill(x, y, slicingPlane.Coordinates.Position.Z, supportIndex, supportHeights, tangible.Melvivio.Properties.Settings.Default.SupportLineExtend, true);
			Render3DModelResults(false);
		}

		#endregion

		#region Slices and supports

		/// <summary>
		/// How high each slice pixel is held from below; the support generators fill it layer by layer.
		/// </summary>
		private Segmentation.Vector2D[,] supportHeights;

		/// <summary>
		/// Reads a slice the export thread asked for (sliceBuffer set, renderedSliceDepth behind
		/// the slicing plane) once the frame is drawn.
		/// </summary>
		public override void Render()
		{
			base.Render();
			double z = slicingPlane.Coordinates.Position.Z;
			byte[] buffer = sliceBuffer;
			if (buffer != null && Slicing && renderedSliceDepth != z)
			{
				RenderSliceAt(z, buffer);
				renderedSliceDepth = z;
			}
		}

		/// <summary>
		/// Runs GL work on the window's thread, where the context is current, and waits for it.
		/// </summary>
		private void RunOnGlThread(Action action)
		{
			if (OpenTK.Graphics.GraphicsContext.CurrentContext != null)
			{
				action();
				return;
			}
			using (ManualResetEvent done = new ManualResetEvent(false))
			{
				App.Geometry.SharedResources.EffectSet.Post(() =>
				{
					try
					{
						action();
					}
					finally
					{
						done.Set();
					}
				});
				done.WaitOne();
			}
		}

		/// <summary>
		/// Draws the cut through every model at z into target, one byte per slice pixel, whatever
		/// the views show (the slice renderer cuts hidden models too).
		/// </summary>
		private void RenderSliceAt(double z, byte[] target)
		{
			// Below and above the models the cut is empty.
			App.Geometry.BoundingBox models = modelsGroup.AABB;
			if (modelsGroup.Count == 0 || z < models.BottomLeft.Z || z > models.TopRight.Z)
			{
				Array.Clear(target, 0, target.Length);
				return;
			}
			bool surfaceVisible = sliceSurface.Visible;
			sliceSurface.Visible = true;
			sliceSurface.SetCutHeight(z);
			sliceSurface.Render(RenderHost);
			sliceSurface.ReadSlice(target);
			sliceSurface.SetCutHeight(slicingPlane.Coordinates.Position.Z);
			sliceSurface.Visible = surfaceVisible;
		}

		/// <summary>
		/// The number of layers from the floor to the top of the models, never past the build space.
		/// </summary>
		private int GetLayerCount()
		{
			if (modelsGroup.Count == 0)
				return 0;
			double top = Math.Min(buildSpace.TopRight.Z, modelsGroup.AABB.TopRight.Z);
			return Math.Max(0, (int)Math.Ceiling(top / Encoding.ModelDefaults.LayerHeight));
		}

		/// <summary>
		/// The height a layer is cut at: its middle.
		/// </summary>
		private static double GetLayerDepth(int layer)
		{
			return (layer + 0.5) * Encoding.ModelDefaults.LayerHeight;
		}

		/// <summary>
		/// Runs the support generators of the elevated models over every layer, bottom up.
		/// </summary>
		private void ComputeSupports()
		{
			supportIndex.Clear(false);
			int width = Encoding.ModelDefaults.ResolutionX, height = Encoding.ModelDefaults.ResolutionY;
			supportHeights = new Segmentation.Vector2D[width, height];
			List<string> generators = new List<string>();
			// Supports hold up elevated models, which stand SmartSupportElevation above the floor.
			foreach (tangible.Melvivio.Scene.Model model in modelsGroup)
				if (model.Properties.Elevated && tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation > 0)
					foreach (string name in model.Properties.SupportGenerators)
						if (!generators.Contains(name)) generators.Add(name);
			if (generators.Count > 0)
			{
				byte[] slice = new byte[width * height];
				double lower = 0;
				int layers = GetLayerCount();
				for (int layer = 0; layer < layers; layer++)
				{
					double z = GetLayerDepth(layer);
					RunOnGlThread(() => RenderSliceAt(z, slice));
					Segmentation.ProviderRegistry.ProcessLayer(generators, lower, z, new System.Drawing.Size(width, height), supportIndex, supportHeights, slice);
					lower = z;
				}
			}
			indexValid = true;
		}

		/// <summary>
		/// Shows the supports the generators found and the base plates in supportGroup; the
		/// supports are computed again when the models changed since.
		/// </summary>
		private void Render3DModelResults(bool rebuild)
		{
			if (rebuild || !indexValid)
				ComputeSupports();
			while (supportGroup.Count > 0)
			{
				Primitives.PrimitiveBase shape = supportGroup[supportGroup.Count - 1] as Primitives.PrimitiveBase;
				supportGroup.RemoveAt(supportGroup.Count - 1);
				if (shape != null) shape.Dispose();
			}
			List<App.Geometry.Vector3> lines = new List<App.Geometry.Vector3>();
			foreach (Segmentation.SliceParameters support in supportIndex.GetAllEntries())
			{
				App.Geometry.Vector3 bottom = PixelToBuildSpace(support.Pic_X, support.Pic_Y, Math.Min(support.LowZ, support.HighZ));
				lines.Add(bottom);
				lines.Add(new App.Geometry.Vector3(bottom.X, bottom.Y, Math.Max(support.LowZ, support.HighZ)));
			}
			if (lines.Count > 0)
			{
				Primitives.Shapes.Lines supports = new Primitives.Shapes.Lines(lines) { Material = new Engine.Resources.StandardMaterial(Palette.BasePlateColor, false, true, true) { Lit = false }, Collidable = false, Name = "Supports" };
				supportGroup.Add(new Animation.Canvas2[] { supports });
			}
			AddBasePlates();
		}

		/// <summary>
		/// The world point of a slice pixel's centre at height z; row 0 is the back of the build space.
		/// </summary>
		private App.Geometry.Vector3 PixelToBuildSpace(int x, int y, double z)
		{
			return new App.Geometry.Vector3(
				buildSpace.BottomLeft.X + (x + 0.5) * buildSpace.Width / Encoding.ModelDefaults.SliceWidth,
				buildSpace.TopRight.Y - (y + 0.5) * buildSpace.Height / Encoding.ModelDefaults.SliceHeight,
				z);
		}

		/// <summary>
		/// Drops the 3D slice frames; with rebuild while 3D slicing, renders them again from the models.
		/// </summary>
		private void RefreshSlicing3D(bool rebuild)
		{
			if (sliceFrames != null)
			{
				sliceFrames.AnimatedGif.Dispose();
				sliceFrames = null;
			}
			if (rebuild && Slicing3D)
			{
				System.IO.MemoryStream job = new System.IO.MemoryStream();
				WriteJob(job, new byte[0], null);
				job.Position = 0;
				if (GetLayerCount() > 0)
					sliceFrames = new Encoding.GifFrameReader(job);
			}
		}

		/// <summary>
		/// One print layer: the cut through the models, the supports that reach it and, up to
		/// BasePlateHeight, the base plates; one byte per pixel, 255 for resin.
		/// </summary>
		private void ComposeLayer(int layer, byte[] slice, List<App.Geometry.BoundingBox> basePlates)
		{
			double z = GetLayerDepth(layer);
			RunOnGlThread(() => RenderSliceAt(z, slice));
			int width = Encoding.ModelDefaults.SliceWidth, height = Encoding.ModelDefaults.SliceHeight;
			int radius = Math.Max(1, tangible.Melvivio.Properties.Settings.Default.SupportLineExtend / 2);
			foreach (Segmentation.SliceParameters support in supportIndex.GetAllEntries())
				if (z >= Math.Min(support.LowZ, support.HighZ) && z <= Math.Max(support.LowZ, support.HighZ))
					for (int y = Math.Max(0, support.Pic_Y - radius); y <= Math.Min(height - 1, support.Pic_Y + radius); y++)
						for (int x = Math.Max(0, support.Pic_X - radius); x <= Math.Min(width - 1, support.Pic_X + radius); x++)
							slice[y * width + x] = 255;
			if (z <= tangible.Melvivio.Properties.Settings.Default.BasePlateHeight)
				foreach (App.Geometry.BoundingBox plate in basePlates)
				{
					// The plate rectangles are in millimetres from the build space's corner.
					int left = Math.Max(0, (int)(plate.BottomLeft.X * width / buildSpace.Width));
					int right = Math.Min(width - 1, (int)(plate.TopRight.X * width / buildSpace.Width));
					int top = Math.Max(0, (int)((buildSpace.Height - plate.TopRight.Y) * height / buildSpace.Height));
					int bottom = Math.Min(height - 1, (int)((buildSpace.Height - plate.BottomLeft.Y) * height / buildSpace.Height));
					for (int y = top; y <= bottom; y++)
						for (int x = left; x <= right; x++)
							slice[y * width + x] = 255;
				}
		}

		/// <summary>
		/// Writes every layer as a frame of the job's GIF and the job itself to stream. Returns the
		/// job's description.
		/// </summary>
		private tangible.Melvivio.JobDescription WriteJob(System.IO.Stream stream, byte[] previewPng, Action<int, int> progress)
		{
			int width = Encoding.ModelDefaults.SliceWidth, height = Encoding.ModelDefaults.SliceHeight;
			int layers = GetLayerCount();
			List<App.Geometry.BoundingBox> basePlates = Encoding.AppState.PrinterSettings != null ? GetBasePlateRects() : new List<App.Geometry.BoundingBox>();
			byte[] slice = new byte[width * height];
			long resinPixels = 0;
			System.IO.MemoryStream gif = new System.IO.MemoryStream();
			Encoding.BinaryStreamWriter writer = new Encoding.BinaryStreamWriter(gif);
			for (int layer = 0; layer < layers; layer++)
			{
				ComposeLayer(layer, slice, basePlates);
				foreach (byte pixel in slice)
					if (pixel >= 128) resinPixels++;
				writer.AddFrame(slice, width, height);
				if (progress != null) progress(layer + 1, layers);
			}
			writer.Finish();
			gif.Position = 0;

			double pixelArea = (buildSpace.Width / width) * (buildSpace.Height / height);
			tangible.Melvivio.JobDescription description = new tangible.Melvivio.JobDescription
			{
				ProjectorResolution_X = Encoding.ModelDefaults.ResolutionX,
				ProjectorResolution_Y = Encoding.ModelDefaults.ResolutionY,
				ProjectionArea_MM_X = (int)Math.Round(buildSpace.Width),
				ProjectionArea_MM_Y = (int)Math.Round(buildSpace.Height),
				SliceCount = layers,
				SliceHeight_In_Micrometers = (int)Math.Round(Encoding.ModelDefaults.LayerHeight * 1000d),
				JobType = tangible.Melvivio.JobType.Production,
				// Cubic millimetres of resin, in millilitres.
				Volume_In_Milliliter = (int)Math.Ceiling(resinPixels * pixelArea * Encoding.ModelDefaults.LayerHeight / 1000d)
			};
			new Encoding.T3dFile { PreviewPng = previewPng, Metadata = description, AnimatedGif = gif }.Save(stream);
			return description;
		}

		#endregion

		private sealed partial class ExportJob
		{
			/// <summary>
			/// Runs on the export thread: checks the models, renders every layer and saves the job
			/// to path. A failure is reported through ProgressChanged, not thrown.
			/// </summary>
			public void Run(object path)
			{
				MainPanel panel = owner;
				panel.exportFailed = false;
				panel.exportState = 0;
				panel.ReportProgress("Checking models", 0f);
				try
				{
					if (panel.CheckForBrokenModels())
						throw new InvalidOperationException("A model is not closed: its top slice holds filled pixels.");
					panel.Exporting = true;
					panel.exportState = 1;
					panel.layerFrom = 0;
					panel.layerTo = panel.GetLayerCount();
					using (panel.exportStream = new System.IO.FileStream((string)path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
					{
						panel.WriteJob(panel.exportStream, sliceData, (layer, layers) =>
						{
							panel.exportLayer = layer;
							panel.ReportProgress("Layer " + layer + " of " + layers, (float)layer / Math.Max(1, layers));
						});
					}
					panel.exportState = 2;
					panel.ReportProgress("Exported " + System.IO.Path.GetFileName((string)path), 1f);
				}
				catch (Exception ex)
				{
					panel.exportFailed = true;
					Console.WriteLine("Error exporting '{0}': {1}", path, ex.Message);
					panel.ReportProgress("Export failed: " + ex.Message, 1f);
				}
				finally
				{
					panel.exportStream = null;
					panel.Exporting = false;
				}
			}
		}

		private void ReportProgress(string status, float done)
		{
			lock (progressLock)
			{
				if (progressChanged != null)
					progressChanged(status, done);
			}
		}
	}
}
