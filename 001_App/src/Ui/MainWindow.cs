/*
 * Builds the main menu and status bar around an Editor.MainPanel and keeps them in step with it.
 * Every menu command goes through AddItem, so a click only posts the command to
 * SharedResources.EffectSet and the panel is changed later on that thread. The panel answers
 * through its events, whose handlers post check marks, the model menu and progress back through
 * SharedResources.ModelSet, so the menu shows what the panel reports and not what was clicked. The
 * static instance lets SetCursor reach the window, and closing the form posts the GL window's
 * Exit.
 */
using System;
using System.Windows.Forms;

namespace Ui
{
	/// <summary>
	/// The Studio's WinForms window with the commands of the 3D view, which runs in its own GL
	/// window on another thread: commands are posted to that thread, and the panel's events come
	/// back through SharedResources.ModelSet.
	/// </summary>
	internal class MainWindow : Form
	{
		/// <summary>
		/// Set by each constructor call, so it is the latest window built; until then SetCursor
		/// does nothing.
		/// </summary>
		private static MainWindow instance = null;

		private Editor.MainPanel panel;
		private ToolStripMenuItem slicingItem;
		private ToolStripMenuItem slicing3DItem;
		private ToolStripMenuItem hideModelsItem;
		private ToolStripMenuItem orthographicItem;
		private ToolStripMenuItem perspectiveItem;
		private ToolStripMenuItem recentItem;
		private ToolStripMenuItem modelItem;
		private ToolStripMenuItem elevatedItem;
		private ToolStripMenuItem basePlateItem;
		private ToolStripMenuItem generatorsItem;
		private ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
		private ToolStripProgressBar progressBar = new ToolStripProgressBar();

		public MainWindow(Editor.MainPanel panel)
		{
			instance = this;
			this.panel = panel;
			Text = "Melvivio Studio";
			Width = 640;
			Height = 140;

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem file = new ToolStripMenuItem("File");
			AddItem(file, "Open...", Keys.Control | Keys.O, () => panel.LoadModels());
			recentItem = new ToolStripMenuItem("Recent files");
			// Only a placeholder: ListRecentFiles replaces the whole list each time the submenu
			// opens.
			recentItem.DropDownItems.Add(new ToolStripMenuItem("(none)"));
			recentItem.DropDownOpening += (sender, args) => ListRecentFiles();
			file.DropDownItems.Add(recentItem);
			file.DropDownItems.Add(new ToolStripSeparator());
			AddItem(file, "Open project...", Keys.None, OpenProject);
			AddItem(file, "Save project...", Keys.Control | Keys.S, SaveProject);
			file.DropDownItems.Add(new ToolStripSeparator());
			AddItem(file, "Export...", Keys.Control | Keys.E, panel.ExportSlices);
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(new ToolStripMenuItem("Exit", null, (sender, args) => Close()));
			ToolStripMenuItem view = new ToolStripMenuItem("View");
			// The click only flips the panel's flag; this item's check mark is set by the
			// SlicingChanged handler below, not here.
			slicingItem = AddItem(view, "Slicing", Keys.F6, () => panel.Slicing = !panel.Slicing);
			slicing3DItem = AddItem(view, "3D slicing", Keys.F7, () => panel.Slicing3D = !panel.Slicing3D);
			hideModelsItem = AddItem(view, "Hide models", Keys.F8, () => panel.HideModel = !panel.HideModel);
			view.DropDownItems.Add(new ToolStripSeparator());
			orthographicItem = AddItem(view, "Orthographic", Keys.None, panel.SwitchToOrthographic);
			perspectiveItem = AddItem(view, "Perspective", Keys.None, panel.SwitchToPerspective);
			// A second Click handler: the check marks change at once on this thread, while the
			// lens switch itself is only posted by AddItem's handler.
			orthographicItem.Click += (sender, args) => SetLensChecks(true);
			perspectiveItem.Click += (sender, args) => SetLensChecks(false);
			SetLensChecks(false);
			ToolStripMenuItem models = new ToolStripMenuItem("Models");
			AddItem(models, "Show all models", Keys.None, panel.ShowAllModels);
			AddItem(models, "Clear all models", Keys.None, panel.ClearAllModels);
			// Stays disabled until ShowModel receives the properties of a selected model.
			modelItem = new ToolStripMenuItem("Model") { Enabled = false };
			elevatedItem = AddItem(modelItem, "Elevated", Keys.None, () => ChangeModel((properties) => properties.Elevated = !properties.Elevated));
			basePlateItem = AddItem(modelItem, "Base plate", Keys.None, () => ChangeModel((properties) => properties.HasBasePlate = !properties.HasBasePlate));
			generatorsItem = new ToolStripMenuItem("Support generator");
			foreach (string name in Segmentation.ProviderRegistry.GetNames())
			{
				// Each closure keeps its own name, which is also the item's Text that ShowModel
				// compares against.
				string generator = name;
				AddItem(generatorsItem, generator, Keys.None, () => ChangeModel((properties) =>
				{
					// Toggles membership: Remove returns false when the name is absent, and then
					// it is added at the end. Starting from ["A"], clicking B gives ["A", "B"],
					// then clicking A gives ["B"]; ProcessLayer runs generators in this list's
					// order.
					if (!properties.SupportGenerators.Remove(generator))
						properties.SupportGenerators.Add(generator);
				}));
			}
			modelItem.DropDownItems.Add(generatorsItem);
			menu.Items.Add(file);
			menu.Items.Add(view);
			menu.Items.Add(models);
			menu.Items.Add(modelItem);
			MainMenuStrip = menu;
			StatusStrip status = new StatusStrip();
			status.Items.Add(progressBar);
			status.Items.Add(statusLabel);
			Controls.Add(status);
			Controls.Add(menu);

			// The panel raises these on the GL thread; the check marks follow on this one.
			panel.SlicingChanged += (value) => App.Geometry.SharedResources.ModelSet.Post(() => slicingItem.Checked = value);
			panel.Slicing3DChanged += (value) => App.Geometry.SharedResources.ModelSet.Post(() => slicing3DItem.Checked = value);
			panel.HideModelChanged += (value) => App.Geometry.SharedResources.ModelSet.Post(() => hideModelsItem.Checked = value);
			panel.ModelSelected += (model) =>
			{
				// The properties are taken here on the raising thread, and only they cross to the
				// posted closure; a null model posts null, which clears and disables the model
				// menu.
				tangible.Melvivio.ModelProperties properties = model != null ? model.Properties : null;
				App.Geometry.SharedResources.ModelSet.Post(() => ShowModel(properties));
			};
			panel.ProgressChanged += (text, done) => App.Geometry.SharedResources.ModelSet.Post(() =>
			{
				statusLabel.Text = text;
				// done is a fraction of the bar's default 0 to 100 range; 0.37 gives 37, and the
				// cast truncates, so 0.999 gives 99.
				progressBar.Value = (int)(done * 100);
			});
		}

		/// <summary>
		/// The model menu shows the selected model's properties.
		/// </summary>
		private void ShowModel(tangible.Melvivio.ModelProperties properties)
		{
			modelItem.Enabled = properties != null;
			elevatedItem.Checked = properties != null && properties.Elevated;
			basePlateItem.Checked = properties != null && properties.HasBasePlate;
			// Names are matched by item text, so a generator listed in the properties but not in
			// the menu shows no check.
			foreach (ToolStripMenuItem item in generatorsItem.DropDownItems)
				item.Checked = properties != null && properties.SupportGenerators.Contains(item.Text);
		}

		/// <summary>
		/// Runs on the GL thread: changes the selected model's properties and places it again.
		/// </summary>
		private void ChangeModel(Action<tangible.Melvivio.ModelProperties> change)
		{
			tangible.Melvivio.Scene.Model model = panel.SelectedModel;
			// With no selected model the click does nothing; otherwise RefreshModel follows each
			// change so the model is placed again.
			if (model != null)
			{
				change(model.Properties);
				panel.RefreshModel(model);
			}
		}

		/// <summary>
		/// Runs on the GL thread, like the panel's own commands with a dialog.
		/// </summary>
		private void SaveProject()
		{
			string path = Dialogs.FileDialogHelper.ShowSaveFileDialog("job" + Encoding.SolFile.Extension, new string[] { "*" + Encoding.SolFile.Extension });
			// A null or empty path means the dialog was cancelled, and nothing is written.
			if (!string.IsNullOrEmpty(path))
				Encoding.SolFile.Save(path, panel.modelsGroup);
		}

		/// <summary>
		/// Replaces the models with the project's and places them; runs on the GL thread. A file
		/// that cannot be read is named in the status bar, and the models read before the error
		/// stay.
		/// </summary>
		private void OpenProject()
		{
			string[] paths = Dialogs.FileDialogHelper.ShowOpenFilesDialog(new string[] { "*" + Encoding.SolFile.Extension }, false);
			// A cancelled dialog returns before the models are cleared, so they stay; only the
			// first chosen path is read.
			if (paths == null)
				return;
			panel.ClearAllModels();
			try
			{
				Encoding.SolFile.Load(paths[0], panel.modelsGroup);
			}
			catch (Exception ex)
			{
				string text = "Could not open " + System.IO.Path.GetFileName(paths[0]) + ": " + ex.Message;
				// This runs on the GL thread, so the label is changed through a post to ModelSet.
				App.Geometry.SharedResources.ModelSet.Post(() => statusLabel.Text = text);
			}
			// Each loaded model is passed to SelectModel in order, and only the last one is
			// refreshed; an empty group refreshes nothing.
			tangible.Melvivio.Scene.Model last = null;
			foreach (tangible.Melvivio.Scene.Model model in panel.modelsGroup)
			{
				panel.SelectModel(model, false, true);
				last = model;
			}
			if (last != null)
				panel.RefreshModel(last);
		}

		private void ListRecentFiles()
		{
			// Rebuilt on every opening; if RecentFiles lists nothing, a disabled placeholder is
			// shown instead.
			recentItem.DropDownItems.Clear();
			foreach (string path in History.RecentFiles.Instance.Items)
			{
				string file = path;
				AddItem(recentItem, file, Keys.None, () => panel.LoadModels(file));
			}
			if (recentItem.DropDownItems.Count == 0)
				recentItem.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
		}

		/// <summary>
		/// A menu item whose command runs on the GL thread.
		/// </summary>
		private ToolStripMenuItem AddItem(ToolStripMenuItem parent, string text, Keys keys, Action command)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			// Keys.None leaves the item without a shortcut.
			if (keys != Keys.None)
				item.ShortcutKeys = keys;
			// The handler only posts the command; it runs later on the other thread, not during
			// the click.
			item.Click += (sender, args) => App.Geometry.SharedResources.EffectSet.Post(command);
			parent.DropDownItems.Add(item);
			return item;
		}

		private void SetLensChecks(bool orthographic)
		{
			orthographicItem.Checked = orthographic;
			perspectiveItem.Checked = !orthographic;
		}

		public static void SetCursor(Cursor cursor)
		{
			if (instance != null)
			{
				instance.Cursor = cursor;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// The GL window may only be closed from its own thread.
			OpenTK.GameWindow window = Encoding.AppState.Window as OpenTK.GameWindow;
			if (window != null)
			{
				App.Geometry.SharedResources.EffectSet.Post(window.Exit);
			}
		}
	}
}
