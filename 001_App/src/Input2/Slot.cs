namespace Input2
{
    /// <summary>
    /// The keys the 2D input tells apart. Every other key is Invalid.
    /// </summary>
    enum Slot
    {
        Invalid,
        Backspace,
        Return,
        Escape,
        Tab,
        Space,
        Up,
        Down,
        Left,
        Right,
        Home,
        End,
        Delete,
        Control,
        Alt,
        Shift
    }
}
