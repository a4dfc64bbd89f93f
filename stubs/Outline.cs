// Stand-in for Outline, the outline-highlight component of an asset-store package: nothing is
// drawn; CameraManager only switches it on and off through enabled.
using UnityEngine;

public class Outline : MonoBehaviour { }
