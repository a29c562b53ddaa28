/*
 * Forwards input from an input context to a selection input controller. It translates keyboard
 * buttons to Slot values, flips mouse coordinates to a bottom-up frame and upper-cases typed ASCII
 * characters while Shift is held. Key presses pass a shortcut filter before translation, while
 * releases skip it. The shiftPressed flag persists between TranslateKey calls, so a ControlLeft
 * event changes how a later AltRight is reported.
 */
using App.Geometry;
using Graphics;

namespace Input2
{
    class ControlInputAdapter
    {
        private Selection.InputController controller;
        private int mousePosX;
        private int mousePosY;
        private bool shiftPressed;
        private InputContext mContext;

        public ControlInputAdapter(InputContext InputContext)
        {
            mContext = InputContext;
        }

        /// <summary>
        /// The first match wins. Any other key returns Slot.Invalid, which callers still pass on to
        /// KeyChanged.
        /// </summary>
        private Slot TranslateKey(Button key)
        {
            // Keys are compared against the button objects held by the context's keyboard, one
            // test at a time in the order below.
            if (key == mContext.Keyboard.BackSpace)
                return Slot.Backspace;
            if (key == mContext.Keyboard.Enter)
                return Slot.Return;
            if (key == mContext.Keyboard.Escape)
                return Slot.Escape;
            if (key == mContext.Keyboard.Tab)
                return Slot.Tab;
            if (key == mContext.Keyboard.Space)
                return Slot.Space;
            if (key == mContext.Keyboard.Up)
                return Slot.Up;
            if (key == mContext.Keyboard.Down)
                return Slot.Down;
            if (key == mContext.Keyboard.Left)
                return Slot.Left;
            if (key == mContext.Keyboard.Right)
                return Slot.Right;
            if (key == mContext.Keyboard.Home)
                return Slot.Home;
            if (key == mContext.Keyboard.End)
                return Slot.End;
            if (key == mContext.Keyboard.Delete)
                return Slot.Delete;
            // ControlLeft reports Control and also sets the flag that the AltRight branch checks.
            if (key == mContext.Keyboard.ControlLeft)
            {
                shiftPressed = true;
                return Slot.Control;
            }
            if (key == mContext.Keyboard.AltLeft)
                return Slot.Alt;
            if (key == mContext.Keyboard.ShiftLeft)
                return Slot.Shift;
            if (key == mContext.Keyboard.ControlRight)
                return Slot.Control;
            if (key == mContext.Keyboard.AltRight)
            {
                // Once the flag is set, AltRight sends a Control release before reporting Alt.
                if (shiftPressed)
                    controller.KeyChanged(Slot.Control, false);
                return Slot.Alt;
            }
            if (key == mContext.Keyboard.ShiftRight)
                return Slot.Shift;
            return Slot.Invalid;
        }

        public bool MoveMouse(double xDelta, double yDelta)
        {
            // The position is read from the context's mouse rather than built from the deltas. Y
            // is flipped against the controller height, so with Height 600 a mouse Y of 100
            // becomes 500, and the Y delta is negated to match.
            mousePosX = (int)mContext.Mouse.X.Value;
            mousePosY = controller.Height - (int)mContext.Mouse.Y.Value;
            return controller.PointerMoved(mousePosX, mousePosY, (int)xDelta, -(int)yDelta);
        }

        public bool Scroll(int v)
        {
            return controller.WheelMoved(v);
        }

        public bool SetButtonState(Button button)
        {
            // The button index is the button's position in the context's mouse button list, paired
            // with its current down state.
            return controller.PointerButtonChanged(mContext.Mouse.Buttons.IndexOf(button), button.IsDown);
        }

        public bool OnButtonDown(Button key)
        {
            // Keys without an ASCII value are checked against the shortcut filter as a space.
            char ch = key.AsciiValue.Length > 0 ? key.AsciiValue[0] : ' ';
            // When IsShortcut returns true, the key press is dropped and reported as unhandled.
            if (CharFilter.IsShortcut(controller, ch)) return false;

            Slot translatedKey = TranslateKey(key);
            return controller.KeyChanged(translatedKey, true);
        }

        public bool OnButtonUp(Button key)
        {
            // Releases skip the shortcut check, so a release is still sent even when the matching
            // press was dropped.
            Slot translatedKey = TranslateKey(key);
            return controller.KeyChanged(translatedKey, false);
        }

        public bool TypeCharacter(Button key)
        {
            // Buttons with no ASCII value send nothing to the controller and return false.
            if (key.AsciiValue.Length > 0)
            {
                char ch = key.AsciiValue[0];
                // Only letter case changes here. Either Shift key being down upper-cases the
                // character.
                if (mContext.Keyboard.ShiftLeft.IsDown || mContext.Keyboard.ShiftRight.IsDown)
                    ch = char.ToUpper(ch);
                return controller.CharacterTyped(ch);
            }
            return false;
        }
    }
}
