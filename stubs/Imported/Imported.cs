// Imported-package stand-in (third-party code that cannot be had here): namespaces the game imports but
// does not use (PygmyMonkey color palette, AssetBundleManagement, UEngine), and DragonBone's sprite parts,
// of which the game only fades the color.
using UnityEngine;

namespace PygmyMonkey.ColorPalette { internal static class Placeholder { } }

namespace AssetBundleManagement { internal static class Placeholder { } }

namespace UEngine { internal static class Placeholder { } }

namespace DragonBone
{
    /// <summary>A DragonBones skinned mesh part; only its tint is kept.</summary>
    public class SpriteMesh : MonoBehaviour
    {
        public Color color = Color.white;
    }

    /// <summary>A DragonBones sprite-frame part; only its tint is kept.</summary>
    public class SpriteFrame : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
