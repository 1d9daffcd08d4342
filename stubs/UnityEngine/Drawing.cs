// Stand-in for the engine (UnityEngine): Gizmos and GL, the engine's debug and immediate-mode
// drawing. The renderer is not rebuilt: these draw nothing on a screen. They keep each primitive
// they are given, in world space with its colour, in Drawing.primitives, which the example writes
// out and tests read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Primitive
    {
        public Vector3[] points;
        public Color color;
        // A filled polygon, else a line through the points.
        public bool filled;
    }

    // Not the engine's: the stand-in's record of what was drawn.
    public static class Drawing
    {
        public static readonly List<Primitive> primitives = new List<Primitive>();

        internal static void Add(Matrix4x4 matrix, Color color, bool filled, params Vector3[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = matrix.MultiplyPoint3x4(points[i]);
            }
            primitives.Add(new Primitive { points = points, color = color, filled = filled });
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Drawing.Add(matrix, color, false, from, to);
        }

        // The cube's face toward the viewer.
        public static void DrawCube(Vector3 center, Vector3 size)
        {
            float x = size.x * 0.5f;
            float y = size.y * 0.5f;
            Drawing.Add(matrix, color, true, center + new Vector3(-x, -y, 0), center + new Vector3(x, -y, 0),
                        center + new Vector3(x, y, 0), center + new Vector3(-x, y, 0));
        }

        // The sphere's outline toward the viewer, as a filled 16-sided disc.
        public static void DrawSphere(Vector3 center, float radius)
        {
            Vector3[] points = new Vector3[16];
            for (int i = 0; i < points.Length; i++)
            {
                float angle = i * 2f * Mathf.PI / points.Length;
                points[i] = center + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;
            }
            Drawing.Add(matrix, color, true, points);
        }
    }

    public class Shader
    {
        public static Shader Find(string name)
        {
            return new Shader();
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
        }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;

        private static readonly Stack<Matrix4x4> stack = new Stack<Matrix4x4>();
        private static Matrix4x4 current = Matrix4x4.identity;
        private static readonly List<Vector3> vertices = new List<Vector3>();
        private static UnityEngine.Color colour = UnityEngine.Color.white;
        private static int mode = -1;

        public static void PushMatrix()
        {
            stack.Push(current);
        }

        // Throws when nothing was pushed.
        public static void PopMatrix()
        {
            current = stack.Pop();
        }

        public static void MultMatrix(Matrix4x4 m)
        {
            current = current * m;
        }

        public static void Begin(int drawMode)
        {
            mode = drawMode;
            vertices.Clear();
        }

        public static void Color(Color c)
        {
            colour = c;
        }

        public static void Vertex(Vector3 v)
        {
            vertices.Add(v);
        }

        // LINES takes the vertices two at a time, TRIANGLES three at a time, in the colour last set.
        public static void End()
        {
            if (mode < 0)
            {
                throw new System.InvalidOperationException("GL.End without GL.Begin");
            }
            int count = mode == LINES ? 2 : 3;
            for (int i = 0; i + count <= vertices.Count; i += count)
            {
                Drawing.Add(current, colour, mode != LINES, vertices.GetRange(i, count).ToArray());
            }
            mode = -1;
        }
    }
}
