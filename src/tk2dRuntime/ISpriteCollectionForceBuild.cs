using tk2dRuntime;
using UnityEngine;

namespace tk2dRuntime
{
    /// <summary>
    /// Indicates the sprite collection requires forced build.
    /// 
    /// This is generally to relink sprite collections based on editor information
    /// (e.g. font data need updating when the underlying sprite collection has changed)
    /// </summary>
    public interface ISpriteCollectionForceBuild
    {
        /// <summary>
        /// Says whether this object depends on the given collection, so ForceBuild is called only
        /// for those.
        /// </summary>
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
