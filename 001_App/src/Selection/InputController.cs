using System.Collections.Generic;

namespace Selection
{
    /// <summary>
    /// The 2D input the adapters report: keys as Slots, the pointer from the top left corner, its
    /// buttons by index (0 left, 1 right), the wheel and typed characters. No tool takes input
    /// yet, so every call reports it unhandled; the state is kept for a hit test to read.
    /// </summary>
    class InputController
    {
        private readonly HashSet<int> buttonsDown = new HashSet<int>();

        /// <summary>
        /// The height of the input area, which turns y measured from the bottom into y from the top.
        /// </summary>
        public int Height { get; set; }

        public int X { get; private set; }

        public int Y { get; private set; }

        public bool ControlDown { get; private set; }

        public bool IsButtonDown(int button)
        {
            return buttonsDown.Contains(button);
        }

        public bool KeyChanged(Input2.Slot key, bool down)
        {
            if (key == Input2.Slot.Control)
                ControlDown = down;
            return false;
        }

        public bool PointerMoved(int x, int y, int xDelta, int yDelta)
        {
            X = x;
            Y = y;
            return false;
        }

        public bool PointerButtonChanged(int button, bool down)
        {
            if (down)
                buttonsDown.Add(button);
            else
                buttonsDown.Remove(button);
            return false;
        }

        public bool WheelMoved(int delta)
        {
            return false;
        }

        public bool CharacterTyped(char ch)
        {
            return false;
        }
    }
}
