// Stand-in for the SwiftShadow blob-shadow plug-in and the GrayscaleEffect image effect: components
// that the game only switches on and off.
using UnityEngine;

public class SwiftShadow : MonoBehaviour {
}

public class GrayscaleEffect : MonoBehaviour {
}
