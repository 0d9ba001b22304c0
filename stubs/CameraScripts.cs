// Stand-ins for the engine's standard camera scripts: the game only switches their "enabled".
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
}

public class SmoothFollow : MonoBehaviour {
}
