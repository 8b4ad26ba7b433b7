/*
 * Enumerates object kinds with explicit values 0 to 6, with Unknown as the zero default.
 */
namespace BlendModes
{
    public enum ObjectType
    {
        Unknown = 0,
        UIDefault = 1,
        UIDefaultFont = 2,
        SpriteDefault = 3,
        MeshDefault = 4,
        ParticleDefault = 5,
        ScreenOverlay = 6
    }
}
