// A plain stand-in for the Unity engine, not the engine itself: its vectors, time, input, 2D
// physics, camera and UI, with only the members that the game and its example call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Time
    {
        // A fixed step of game time a frame, not the wall clock.
        public static float deltaTime = 0.02f;
        internal static float time;
    }

    // What the host sets: the mouse in screen pixels and the value of each named axis.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Application
    {
        public static void Quit() => Player.quit = true;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset, size;

        internal bool Holds(Vector2 point) =>
            Math.Abs(point.x - transform.position.x - offset.x) <= size.x / 2 && Math.Abs(point.y - transform.position.y - offset.y) <= size.y / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // Only the point query the game makes: with a zero direction the hit is the live
        // collider that holds the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Player.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<BoxCollider2D>()).FirstOrDefault(c => c != null && c.Holds(origin))
        };
    }

    // Orthographic, over a fixed pixel screen.
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 960, pixelHeight = 540;

        public static Camera main => Player.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            return new Vector3(transform.position.x + (position.x - pixelWidth / 2f) * unit, transform.position.y + (position.y - pixelHeight / 2f) * unit, position.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
