// Stand-in for the "Outline Effect" package (cakeslice): a marker component; nothing is drawn.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour { }
}
