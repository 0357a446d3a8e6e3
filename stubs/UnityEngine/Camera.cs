// Stand-in for Unity's Camera (a fixed orthographic projection), Ray, Physics.Raycast (no physics:
// nothing is ever hit) and LineRenderer (keeps its points and colours; nothing is drawn).
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Half the screen height shows 5 world units, as Unity's default camera size does.
        static float PixelsPerUnit => Screen.height / 10f;

        /// <summary>The first enabled Camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.AllObjects())
                    if (go.activeInHierarchy && go.CompareTag("MainCamera") &&
                        go.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                return null;
            }
        }

        /// <summary>x, y in pixels (the camera's position at the centre of the screen); z is the depth in front of it.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(Screen.width / 2f + d.x * PixelsPerUnit, Screen.height / 2f + d.y * PixelsPerUnit, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3(
            (position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0)), Vector3.forward);
    }

    /// <summary>No physics reads it, so nothing of it is kept.</summary>
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    /// <summary>What a raycast hit; there are no colliders here, so it stays empty.</summary>
    public struct RaycastHit { }

    public static class Physics
    {
        /// <summary>No physics: nothing is hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }

    public sealed class LineRenderer : Component
    {
        Vector3[] m_Positions = new Vector3[2];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetVertexCount(int count) => Array.Resize(ref m_Positions, Math.Max(0, count));
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        /// <summary>No renderer: the width is not kept.</summary>
        public void SetWidth(float start, float end) { }
        internal override void OnCloned() => m_Positions = (Vector3[])m_Positions.Clone();
    }
}
