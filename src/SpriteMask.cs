using UnityEngine;

/// <summary>
/// Holds the materials that let a mask hide parts of the sprites under this object (e.g. the bites
/// taken from the sandwich). Declared here, it stands in for UnityEngine's SpriteMask.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Material[] maskMaterials;
}
