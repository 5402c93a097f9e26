// Stand-in for the cakeslice outline renderer (not the renderer itself): components that keep their state and draw
// nothing.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour { }

    public class OutlineEffect : MonoBehaviour
    {
        public Color lineColor0 = Color.red;
        public Color lineColor1 = Color.white;
    }
}
