/*
 * Declares shared enums and interfaces: SimpleJSON's binary type tags, Spine's texture filter,
 * wrap and format options, attachment kinds, and contracts for loading textures, creating
 * attachments and applying timelines.
 */
using UnityEngine;
using SimpleJSON;
namespace SimpleJSON
{
    /// <summary>
    /// Explicit values 1 to 7 keep each tag's number fixed, whatever the declaration order.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
namespace Spine
{
    public enum TextureFilter
    {
        Nearest,
        Linear,
        MipMap,
        MipMapNearestNearest,
        MipMapLinearNearest,
        MipMapNearestLinear,
        MipMapLinearLinear
    }
    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }
    public enum Format
    {
        Alpha, Intensity, LuminanceAlpha, RGB565, RGBA4444, RGB888, RGBA8888
    }

    /// <summary>
    /// Unload takes the texture as object, so the interface names no engine texture type.
    /// </summary>
    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum AttachmentType
    {
        region, boundingbox, mesh, skinnedmesh
    }

    public interface AttachmentLoader
    {
        RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
        MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
        SkinnedMeshAttachment NewSkinnedMeshAttachment(Skin skin, string name, string path);
        /// <summary>
        /// Unlike the other factory methods, this one takes no path.
        /// </summary>
        BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
    }

    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, System.Collections.Generic.List<Event> events, float alpha);
    }
}
