/*
 * Swaps the hardware cursor among four textures assigned in the scene, reached through a static
 * instance that is set in Start.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public enum CursorTypes
    {
        None,
        Digest,
        Enemy,
        Normal,
        World
    }

    public static CursorManager Assets;

    public Texture2D Digest;
    public Texture2D Enemy;
    public Texture2D Normal;
    public Texture2D World;
	
    void Start()
    {
        Assets = this;
    }

    static CursorTypes last = CursorTypes.None;

    public static void SetCursor(CursorTypes type)
    {
        // Skipping a repeat of the last type avoids calling Cursor.SetCursor each time the same
        // type is requested. None matches no case, so it only records the type and leaves the
        // cursor as it is.
        if (last == type)
            return;
        last = type;

        switch (type)
        {
            case CursorTypes.Digest:
                Cursor.SetCursor(Assets.Digest, Vector2.zero, CursorMode.Auto);
                break;
            case CursorTypes.Enemy:
                Cursor.SetCursor(Assets.Enemy, Vector2.zero, CursorMode.Auto);
                break;
            case CursorTypes.Normal:
                Cursor.SetCursor(Assets.Normal, Vector2.zero, CursorMode.Auto);
                break;
            case CursorTypes.World:
                Cursor.SetCursor(Assets.World, Vector2.zero, CursorMode.Auto);
                break;
        }
    }
}
