using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// για να δώσουμε όσα references είναι γνωστά στον Editor
/// κατάλληλα ονομασμένα.
/// </summary>
public abstract partial class InitMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// A single reference comes from this object's own components first, else from the scene. An
    /// array named Children holds that type among this object's children; any other array, every
    /// one in the scene.
    /// </summary>
    void OnValidate()
    {
        for (var type = GetType(); type != typeof(InitMonoBehaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => f.IsDefined(typeof(HideInInspector))))
            {
                var fieldType = field.FieldType;
                if (fieldType.IsArray)
                {
                    var element = fieldType.GetElementType();
                    var found = field.Name == "Children" ? GetComponentsInChildren(element) : FindObjectsOfType(element);
                    var array = Array.CreateInstance(element, found.Length);
                    Array.Copy(found, array, found.Length);
                    field.SetValue(this, array);
                }
                else
                {
                    var own = GetComponent(fieldType);
                    field.SetValue(this, own ? own : FindObjectOfType(fieldType));
                }
            }
        }
    }
}
