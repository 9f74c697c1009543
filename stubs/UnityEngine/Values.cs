// Stand-in for the Unity engine's value types that the scripts use.
namespace UnityEngine
{
    public struct Vector2
    {
        public static readonly Vector2 zero = new Vector2();

        public float x;
        public float y;
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3();
        public static readonly Vector3 one = new Vector3 { x = 1, y = 1, z = 1 };

        public float x;
        public float y;
        public float z;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only F1 to F12, with Unity's numbers; Unity's KeyCode has many more keys.
        /// </summary>
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
