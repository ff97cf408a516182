using UnityEngine;

/// <summary>
/// για να δώσουμε όσα references είναι γνωστά στον Editor
/// κατάλληλα ονομασμένα.
/// </summary>
public abstract class InitMonoBehaviour : MonoBehaviour
{
}
