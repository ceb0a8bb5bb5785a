// Stand-in for iTween's iTweenPath component: a list of points (nodes) that a scene object carries
// for iTween.MoveTo's "path".
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };
}
