using UnityEngine;

/// <summary>
/// Base of the scripts whose [HideInInspector] references are filled in OnValidate (see its other part).
/// </summary>
public abstract partial class InitMonoBehaviour : MonoBehaviour
{
}
