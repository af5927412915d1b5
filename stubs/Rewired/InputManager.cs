// Stand-in for Rewired's InputManager (Rewired): the component the input prefab carries; a plain component here,
// the actions live in ReInput.
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
    }
}
