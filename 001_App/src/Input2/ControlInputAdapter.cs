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
        private InputContext2 mContext;

        public ControlInputAdapter(InputContext2 InputContext)
        {
            mContext = InputContext;
        }

        /// <summary>
        /// The first match wins. Any other key returns Slot.Invalid, which callers still pass on to
        /// cpt.
        /// </summary>
        private Slot TranslateKey(Button key)
        {
            if (key == mContext.igz.iny)
                return Slot.Backspace;
            if (key == mContext.igz.inv)
                return Slot.Return;
            if (key == mContext.igz.iom)
                return Slot.Escape;
            if (key == mContext.igz.inu)
                return Slot.Tab;
            if (key == mContext.igz.iol)
                return Slot.Space;
            if (key == mContext.igz.ioh)
                return Slot.Up;
            if (key == mContext.igz.ioi)
                return Slot.Down;
            if (key == mContext.igz.iof)
                return Slot.Left;
            if (key == mContext.igz.iog)
                return Slot.Right;
            if (key == mContext.igz.iob)
                return Slot.Home;
            if (key == mContext.igz.ioc)
                return Slot.End;
            if (key == mContext.igz.inz)
                return Slot.Delete;
            // inp reports Control and also sets the flag that the ins branch checks.
            if (key == mContext.igz.inp)
            {
                shiftPressed = true;
                return Slot.Control;
            }
            if (key == mContext.igz.inr)
                return Slot.Alt;
            if (key == mContext.igz.inn)
                return Slot.Shift;
            if (key == mContext.igz.inq)
                return Slot.Control;
            if (key == mContext.igz.ins)
            {
                // Once the flag is set, ins sends a Control release before reporting Alt.
                if (shiftPressed)
                    controller.cpt(Slot.Control, false);
                return Slot.Alt;
            }
            if (key == mContext.igz.ino)
                return Slot.Shift;
            return Slot.Invalid;
        }

        public bool MoveMouse(double xDelta, double yDelta)
        {
            mousePosX = (int)mContext.iha.iot.Value;
            // Y is measured from the opposite edge. With Height 600 and a pointer y of 100, this
            // gives 500. The y delta is negated to match.
            mousePosY = controller.Height - (int)mContext.iha.iou.Value;
            return controller.cpr(mousePosX, mousePosY, (int)xDelta, -(int)yDelta);
        }

        public bool Scroll(int v)
        {
            return controller.cpv(v);
        }

        public bool SetButtonState(Button button)
        {
            return controller.cps(mContext.iha.Buttons.IndexOf(button), button.IsDown);
        }

        public bool OnButtonDown(Button key)
        {
            // A key with no ASCII text is passed to the filter as a space.
            char ch = key.AsciiValue.Length > 0 ? key.AsciiValue[0] : ' ';
            // When dtz returns true, the key press is dropped and reported as unhandled.
            if (CharFilter.dtz(controller, ch)) return false;

            Slot translatedKey = TranslateKey(key);
            return controller.cpt(translatedKey, true);
        }

        public bool OnButtonUp(Button key)
        {
            Slot translatedKey = TranslateKey(key);
            return controller.cpt(translatedKey, false);
        }

        public bool TypeCharacter(Button key)
        {
            if (key.AsciiValue.Length > 0)
            {
                char ch = key.AsciiValue[0];
                // Only letter case changes here. Either inn or ino being down upper-cases the
                // character.
                if (mContext.igz.inn.IsDown || mContext.igz.ino.IsDown)
                    ch = char.ToUpper(ch);
                return controller.cpu(ch);
            }
            return false;
        }
    }
}
