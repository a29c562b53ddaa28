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
		private static MainWindow instance = null;

		private Editor.MainPanel panel;
		private ToolStripMenuItem slicingItem;
		private ToolStripMenuItem slicing3DItem;
		private ToolStripMenuItem hideModelsItem;
		private ToolStripMenuItem orthographicItem;
		private ToolStripMenuItem perspectiveItem;

		public MainWindow(Editor.MainPanel panel)
		{
			instance = this;
			this.panel = panel;
			Text = "Melvivio Studio";
			Width = 640;
			Height = 120;

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem view = new ToolStripMenuItem("View");
			slicingItem = AddItem(view, "Slicing", Keys.F6, () => panel.Slicing = !panel.Slicing);
			slicing3DItem = AddItem(view, "3D slicing", Keys.F7, () => panel.Slicing3D = !panel.Slicing3D);
			hideModelsItem = AddItem(view, "Hide models", Keys.F8, () => panel.HideModel = !panel.HideModel);
			view.DropDownItems.Add(new ToolStripSeparator());
			orthographicItem = AddItem(view, "Orthographic", Keys.None, panel.SwitchToOrthographic);
			perspectiveItem = AddItem(view, "Perspective", Keys.None, panel.SwitchToPerspective);
			orthographicItem.Click += (sender, args) => SetLensChecks(true);
			perspectiveItem.Click += (sender, args) => SetLensChecks(false);
			SetLensChecks(false);
			ToolStripMenuItem models = new ToolStripMenuItem("Models");
			AddItem(models, "Show all models", Keys.None, panel.ShowAllModels);
			AddItem(models, "Clear all models", Keys.None, panel.ClearAllModels);
			menu.Items.Add(view);
			menu.Items.Add(models);
			MainMenuStrip = menu;
			Controls.Add(menu);

			// The panel raises these on the GL thread; the check marks follow on this one.
			panel.SlicingChanged += (value) => App.Geometry.SharedResources.ModelSet.Post(() => slicingItem.Checked = value);
			panel.Slicing3DChanged += (value) => App.Geometry.SharedResources.ModelSet.Post(() => slicing3DItem.Checked = value);
			panel.HideModelChanged += (value) => App.Geometry.SharedResources.ModelSet.Post(() => hideModelsItem.Checked = value);
		}

		/// <summary>
		/// A menu item whose command runs on the GL thread.
		/// </summary>
		private ToolStripMenuItem AddItem(ToolStripMenuItem parent, string text, Keys keys, Action command)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			if (keys != Keys.None)
				item.ShortcutKeys = keys;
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
