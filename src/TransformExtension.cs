/// <summary>
/// Extension methods that replace one world-space axis of a Transform's position and keep the other
/// two axes; each one writes the whole position back.
/// </summary>
internal static class TransformExtension
{
    public static void SetX(this UnityEngine.Transform trans, float x)
    {
        trans.position = new UnityEngine.Vector3(x, trans.position.y, trans.position.z);
    }

    public static void SetY(this UnityEngine.Transform trans, float y)
    {
        trans.position = new UnityEngine.Vector3(trans.position.x, y, trans.position.z);
    }

    public static void SetZ(this UnityEngine.Transform trans, float z)
    {
        trans.position = new UnityEngine.Vector3(trans.position.x, trans.position.y, z);
    }
}
