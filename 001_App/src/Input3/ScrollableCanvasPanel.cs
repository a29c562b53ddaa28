/*
 * Defines delegate signatures for pointer, button and source notifications raised by a Widget. It
 * also defines three int-backed enums for keys, gestures and phases.
 */
namespace Input3 {
    public delegate void PointerButtonHandler(
                    Widget                          Source,
                    App.Geometry.PointerInfo        Pointer,
                    App.Geometry.Button             Button);

    public delegate void PointerHandler(
                                Widget                  Source,
                                App.Geometry.PointerInfo Pointer);

    public delegate void SourceHandler(Widget Source);

    /// <summary>
    /// This has the same signature as SourceHandler but is a distinct type, so an instance of one
    /// can't be assigned to the other.
    /// </summary>
    public delegate void SourceNotifier(Widget Source);

    /// <summary>
    /// Values count up from 0, so Top is 1, Bottom is 2 and Key18 is 18.
    /// </summary>
    public enum KeyCode : int
    {
        Fixed = 0,
        Top,
        Bottom,
        Key3,
        Key4,
        Key5,
        Key6,
        Key7,
        Key8,
        Key9,
        Key10,
        Key11,
        Key12,
        Key13,
        Key14,
        Key15,
        Key16,
        Key17,
        Key18
    }
    public enum GestureKind : int
    {
        TopLeft = 0,
        BottomLeft,
        Stretch,
        Gesture3,
        Gesture4,
        Gesture5,
        Gesture6,
        Gesture7
    }
    /// <summary>
    /// Centered is 1, between Phase0 and Phase2.
    /// </summary>
    public enum PhaseKind : int
    {
        Phase0 = 0,
        Centered,
        Phase2
    }
}
