/*
 * Adapts OpenTK window events to a selection input controller. Mouse moves, buttons and wheel go
 * through OnMouseEvent, and key down and up go through TranslateKey. Typed characters arrive
 * through the KeyPress subscription made in the constructor. Initialize must supply the controller
 * before events are forwarded, and OnMouseEvent returns false until then.
 */
using System;
using Graphics;
using OpenTK.Input;
using OpenTK;

namespace Input2
{
    class WindowInputAdapter
    {
        private Selection.InputController controller;
        private int mousePosX;
        private int mousePosY;
        private bool shiftPressed;

        public WindowInputAdapter(GameWindow window)
        {
            window.KeyPress += OnKeyPress;
        }

        public void Initialize(Selection.InputController controller)
        {
            this.controller = controller;
        }

        private Slot TranslateKey(Key key)
        {
            switch (key)
            {
                case Key.BackSpace: return Slot.Backspace;
                case Key.Enter: return Slot.Return;
                case Key.Escape: return Slot.Escape;
                case Key.Tab: return Slot.Tab;
                case Key.Space: return Slot.Space;
                case Key.Up: return Slot.Up;
                case Key.Down: return Slot.Down;
                case Key.Left: return Slot.Left;
                case Key.Right: return Slot.Right;
                case Key.Home: return Slot.Home;
                case Key.End: return Slot.End;
                case Key.Delete: return Slot.Delete;
                case Key.ControlLeft: shiftPressed = true; return Slot.Control;
                case Key.AltLeft: return Slot.Alt;
                case Key.ShiftLeft: return Slot.Shift;
                case Key.ControlRight: return Slot.Control;
                case Key.AltRight: if (shiftPressed) controller.KeyChanged(Slot.Control, false); return Slot.Alt;
                case Key.ShiftRight: return Slot.Shift;
                default:
                    return Slot.Invalid;
            }
        }

        private static char TranslateChar(Key key)
        {
            // Relies on Key.A through Key.Z being consecutive: Key.C is two after Key.A and maps
            // to 'c'. Every other key, digits included, becomes a space.
            if (key >= Key.A && key <= Key.Z)
                return (char)('a' + ((int)key - (int)Key.A));
            else
                return ' ';
        }

        public bool OnMouseEvent(EventArgs e)
        {
            if (controller == null)
                return false;
            int dX = 0;
            int dY = 0;

            if (e is MouseMoveEventArgs)
            {
                var ev = e as MouseMoveEventArgs;
                // Deltas come from the last stored position, which starts at zero, so the first
                // move reports its full coordinates as the delta.
                dX = ev.X - mousePosX;
                dY = ev.Y - mousePosY;
                mousePosX = ev.X;
                mousePosY = ev.Y;
                return controller.PointerMoved(mousePosX, mousePosY, dX, dY);
            }
            else if (e is MouseButtonEventArgs)
            {
                var ev = e as MouseButtonEventArgs;

                int i = -1;
                // Only Left (0) and Right (1) are forwarded. Any other button leaves i at -1, and
                // the method falls through to return false.
                if (ev.Button == MouseButton.Left)
                {
                    i = 0;
                }
                else
                {
                    if (ev.Button == MouseButton.Right)
                        i = 1;
                }
                if (i != -1)
                    return controller.PointerButtonChanged(i, ev.IsPressed);
            }
            else if (e is MouseWheelEventArgs)
            {
                var ev = e as MouseWheelEventArgs;
                // Each wheel step is scaled by 60, so a Delta of 2 is sent as 120.
                return controller.WheelMoved(ev.Delta * 60);
            }

            return false;
        }

        public bool OnKeyDown(EventArgs e)
        {
            var ev = e as KeyboardKeyEventArgs;
            // Only letters reach the shortcut filter as a real character, and always in lower
            // case.
            char ch = TranslateChar(ev.Key);
            if (CharFilter.IsShortcut(controller, ch)) return false;
            Slot key = TranslateKey(ev.Key);
            return controller.KeyChanged(key, true);
        }

        public bool OnKeyUp(EventArgs e)
        {
            var ev = e as KeyboardKeyEventArgs;
            // Releases skip the shortcut filter and are reported even for keys whose press was
            // dropped.
            Slot key = TranslateKey(ev.Key);
            return controller.KeyChanged(key, false);
        }

        public void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            controller.CharacterTyped(e.KeyChar);
        }
    }
}
