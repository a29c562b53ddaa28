using System.Collections.Generic;
using App.Geometry;
using Editor;
using Input3;
using Picking;
using Xunit;

namespace Melvivio.Tests.Engine
{
  public class HudTests
  {
    /// <summary>
    /// What the Viewport does for a mouse press at (x, y), without a GL window: the HUD camera's
    /// ray runs from its near plane (z 50) to its far plane (z -50) through the pixel, and the
    /// nodes hit are offered the press nearest first.
    /// </summary>
    static void Press(Animation.Panel window, Animation.Canvas2 node, float x, float y)
    {
      window.InputContext.Mouse.X.Value = x;
      window.InputContext.Mouse.Y.Value = y;
      var hits = new List<HitInfo>();
      node.HitTest(new Segment(new Vector3(x, y, 50d), new Vector3(x, y, -50d)), Matrix4.Identity(), hits);
      hits.Sort((a, b) => a.Distance.CompareTo(b.Distance));
      foreach (HitInfo hit in hits)
      {
        if (hit.Node.OnPointerDown(hit, window.InputContext.Mouse.Buttons[0]))
          break;
      }
    }

    static Animation.Panel Window()
    {
      return new Animation.Panel("Panel", 640, 480, "Panel") { InputContext = new InputContext() };
    }

    [Fact]
    public void ClickInsideWidgetRaisesPointerClickAndOutsideDoesNot()
    {
      var window = Window();
      // 100 x 50 at 10 from the left and 20 up from the bottom of a 640 x 480 view.
      var widget = new Widget(new ScreenRect(10f, 20f, 100f, 50f), GestureKind.BottomLeft, "", 0, null, null, false);
      widget.Arrange(window, new ScreenRect(0f, 0f, 640f, 480f), 0);
      var clicks = new List<PointerInfo>();
      widget.PointerClick += (source, pointer, button) => clicks.Add(pointer);

      Press(window, widget, 60f, 40f);
      Press(window, widget, 200f, 40f);
      Press(window, widget, 60f, 400f);

      Assert.Single(clicks);
      Assert.Equal(60d, clicks[0].X);
      Assert.Equal(40d, clicks[0].Y);
    }

    [Fact]
    public void ToggleButtonIsFlippedByItsClickHandler()
    {
      var window = Window();
      // Anchored to the top, centred across: x 296 to 344, y 424 to 472.
      var button = new ToggleButton(new ScreenRect(0f, 8f, 48f, 48f), GestureKind.TopLeft, "Move", 0, null, new ButtonStyle(new PlainPanel(), new PlainPanel())) { Anchor = KeyCode.Top };
      button.Arrange(window, new ScreenRect(0f, 0f, 640f, 480f), 0);
      Press(window, button, 320f, 450f);
      Assert.False(button.Selected);

      // As MainPanel's OnModeButtonClick does.
      button.PointerClick += (source, pointer, b) => { var toggle = source as ToggleButton; if (toggle != null) toggle.Selected = !toggle.Selected; };
      Press(window, button, 320f, 450f);
      Assert.True(button.Selected);
      Press(window, button, 320f, 450f);
      Assert.False(button.Selected);
    }

    [Fact]
    public void ChildWidgetTakesTheClickBeforeItsParent()
    {
      var window = Window();
      var frame = new Widget(new ScreenRect(0f, 0f, 410f, 102f), GestureKind.BottomLeft, "", 0, null, null, false);
      var child = new Widget(new ScreenRect(66f, 8f, 48f, 48f), GestureKind.TopLeft, "", 0, null, null, false);
      frame.Add(child);
      frame.Arrange(window, new ScreenRect(0f, 0f, 640f, 480f), 0);
      var clicked = new List<Widget>();
      frame.PointerClick += (source, pointer, button) => clicked.Add(source);
      child.PointerClick += (source, pointer, button) => clicked.Add(source);

      // The child spans x 66 to 114 and y 46 to 94.
      Press(window, frame, 90f, 70f);
      Press(window, frame, 20f, 70f);

      Assert.Equal(new[] { child, frame }, clicked);
    }

    [Fact]
    public void APressBeforeTheSliceViewIsFirstLaidOutGoesPastIt()
    {
      // A Studio of its own, so no earlier frame has laid its slice view out.
      using (var studio = new Melvivio.Tests.Studio.StudioRunner())
      {
        // F6 and a click handled in one go, before a frame is drawn.
        studio.Run(() =>
        {
          studio.Panel.Slicing = true;
          studio.Panel.InputContext.OnMouseButton(null, new OpenTK.Input.MouseButtonEventArgs(studio.Panel.Width / 2, studio.Panel.Height / 2, OpenTK.Input.MouseButton.Left, true));
        });
        Assert.DoesNotContain(studio.Run(() => studio.Field<Segmentation.ElementIndex>("supportIndex").GetAllEntries()), s => s.IsManual);
      }
    }

    [Fact]
    public void OverlayTakesInputOnlyToDismissAShownMessage()
    {
      var input = new InputContext();
      Button left = input.Mouse.Buttons[0], key = input.Keyboard.Delete;
      var overlay = new OverlayPanel(null);

      Assert.False(overlay.HandleWheel(1));
      Assert.False(overlay.HandleButtonDown(left));
      Assert.False(overlay.HandleButtonUp(left));

      overlay.ShowMessage("Warning", "Some models are elevated but not all have support.", "");
      Assert.True(overlay.HandleWheel(-1));
      Assert.False(overlay.HandleButtonUp(left));
      // The press dismisses the message; it and its release go no further.
      Assert.True(overlay.HandleButtonDown(left));
      Assert.False(overlay.HandleWheel(1));
      Assert.False(overlay.HandleButtonDown(key));
      Assert.False(overlay.HandleButtonUp(key));
      Assert.True(overlay.HandleButtonUp(left));
      Assert.False(overlay.HandleButtonUp(left));

      // Any button dismisses, a key too.
      overlay.ShowMessage("Error loading model", "a.obj", "Invalid file!");
      Assert.True(overlay.HandleButtonDown(key));
      Assert.True(overlay.HandleButtonUp(key));
    }
  }
}
