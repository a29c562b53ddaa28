using System;
using System.Collections.Generic;
using App.Geometry;
using OpenTK.Input;
using Xunit;

namespace Melvivio.Tests.Engine
{
  public class InputTests
  {
    /// <summary>
    /// The window's KeyDown and KeyUp events call these handlers once InputContext.Attach has
    /// subscribed them. (A GameWindow cannot be made under the test host: OpenTK 2 needs an entry
    /// assembly for the X11 class hint.)
    /// </summary>
    static KeyboardKeyEventArgs KeyArgs(Key key)
    {
      var e = new KeyboardKeyEventArgs();
      typeof(KeyboardKeyEventArgs).GetProperty("Key").SetValue(e, key);
      return e;
    }

    [Fact]
    public void KeyRaisesButtonWentDownAndStaysDownUntilReleased()
    {
      var context = new InputContext();
      var down = new List<Button>();
      var up = new List<Button>();
      Action<Button> onDown = b => down.Add(b), onUp = b => up.Add(b);
      Button.ButtonWentDown += onDown;
      Button.ButtonWentUp += onUp;
      try
      {
        context.OnKeyDown(null, KeyArgs(Key.F6));
        // A repeated key down is not a new press.
        context.OnKeyDown(null, KeyArgs(Key.F6));
        Assert.Equal(new[] { context.Keyboard.F6 }, down);
        Assert.True(context.Keyboard.F6.IsDown);
        Assert.False(context.Keyboard.F7.IsDown);
        context.OnKeyUp(null, KeyArgs(Key.F6));
        Assert.Equal(new[] { context.Keyboard.F6 }, up);
        Assert.False(context.Keyboard.F6.IsDown);
      }
      finally
      {
        Button.ButtonWentDown -= onDown;
        Button.ButtonWentUp -= onUp;
      }
    }
  }
}
