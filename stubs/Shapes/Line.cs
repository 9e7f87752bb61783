// Stand-in for the Shapes line-drawing package (no renderer here): a line that keeps its two end points.
using UnityEngine;

namespace Shapes
{
    public class Line : MonoBehaviour
    {
        public Vector3 Start;
        public Vector3 End;
    }
}
