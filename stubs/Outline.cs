// Stand-in for the "Outline Effect" store package (namespace cakeslice): the outline marker
// component; nothing is drawn.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
        public bool eraseRenderer;
    }
}
