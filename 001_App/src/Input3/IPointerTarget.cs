/*
 * Declares a hit test of an object at an x, y point and a release of that object.
 */
namespace Input3 {
    internal interface IPointerTarget
    {
        bool HitTest(
                                    object              target,
                                    double              x,
                                    double              y);

        void Release(
                                        object               target);
    }
}
