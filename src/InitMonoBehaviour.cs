using UnityEngine;

/// <summary>
/// Marker base with no members.
/// </summary>
public abstract class InitMonoBehaviour : MonoBehaviour
{
}
