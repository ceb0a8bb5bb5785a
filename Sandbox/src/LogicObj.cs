using UnityEngine;

/// <summary>
/// An object of the home scene that the player can select.
/// </summary>
public class LogicObj : MonoBehaviour
{
}
