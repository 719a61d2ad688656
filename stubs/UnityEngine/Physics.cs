// A plain stand-in for the Unity engine: box colliders, the ray cast and the camera that looks straight down.
using System;

namespace UnityEngine;

public class Collider : Component
{
    // A box along the axes, centred on its object.
    public Vector3 size = new Vector3(1, 1, 1);

    internal bool Touches(Collider other)
    {
        for (int i = 0; i < 3; i++){
            if (Math.Abs(transform.position[i] - other.transform.position[i]) >= (size[i] + other.size[i]) / 2){
                return false;
            }
        }
        return true;
    }
}

public class CharacterController : Collider
{
    public void Move(Vector3 motion) => transform.position += motion;
}

public class Rigidbody : Component
{
    public bool useGravity;
}

public class Collision
{
    public GameObject gameObject;
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction;
    }
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
}

public static class Physics
{
    // The nearest collider that the ray meets.
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        hit = new RaycastHit();
        float nearest = float.MaxValue;
        foreach (Collider c in Engine.Live<Collider>()){
            float enter = 0, exit = float.MaxValue;
            for (int i = 0; i < 3; i++){
                float low = c.transform.position[i] - c.size[i] / 2, high = low + c.size[i];
                if (ray.direction[i] == 0){
                    exit = ray.origin[i] < low || ray.origin[i] > high ? -1 : exit;
                    continue;
                }
                float t1 = (low - ray.origin[i]) / ray.direction[i], t2 = (high - ray.origin[i]) / ray.direction[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter <= exit && enter < nearest){
                nearest = enter;
                hit.collider = c;
                hit.point = ray.origin + ray.direction * enter;
            }
        }
        return hit.collider != null;
    }
}

public static class Screen
{
    public static int width = 800, height = 600;
}

public class Camera : Component
{
    public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

    // Looks straight down: the screen's centre lies right below the camera, 20 pixels a world unit,
    // screen right is +x and screen up is +z.
    public Ray ScreenPointToRay(Vector3 pos)
    {
        Vector3 above = new Vector3((pos.x - Screen.width / 2f) / 20, 100, (pos.y - Screen.height / 2f) / 20);
        return new Ray(transform.position + above, Vector3.down);
    }
}
