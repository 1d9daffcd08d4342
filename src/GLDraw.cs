using UnityEngine;

namespace Dismount.Vehicular
{
	/// <summary>
	/// Lines, rects, ellipses and text in GL immediate mode, between Begin and End. Filled shapes
	/// are triangles; text uses GizmoUtils' line font.
	/// </summary>
	public static class GLDraw
	{
		private static Material material;

		/// <summary>
		/// Sets a plain vertex-coloured material's pass and pushes the matrix; End pops it.
		/// </summary>
		public static void Begin()
		{
			if (material == null)
			{
				material = new Material(Shader.Find("Hidden/Internal-Colored"));
			}
			material.SetPass(0);
			GL.PushMatrix();
		}

		public static void End()
		{
			GL.PopMatrix();
		}

		public static void Line(Vector3 a, Vector3 b, Color colour)
		{
			GL.Begin(GL.LINES);
			GL.Color(colour);
			GL.Vertex(a);
			GL.Vertex(b);
			GL.End();
		}

		public static void Rect(Vector3 origin, Vector3 width, Vector3 height, Color colour, bool filled)
		{
			Vector3[] corners = { origin, origin + width, origin + width + height, origin + height };
			Polygon(origin + (width + height) * 0.5f, corners, colour, filled);
		}

		public static void Ellipse(Vector3 centre, Vector3 axisA, Vector3 axisB, Color colour, bool filled, int segments = 36)
		{
			Vector3[] corners = new Vector3[segments];
			for (int i = 0; i < segments; i++)
			{
				corners[i] = GizmoUtils.EllipsePoint(centre, axisA, axisB, i, segments);
			}
			Polygon(centre, corners, colour, filled);
		}

		public static void String(Vector3 position, Vector3 glyphWidth, Vector3 glyphHeight, Vector3 advance, int align, Color colour, string text)
		{
			GL.Begin(GL.LINES);
			GL.Color(colour);
			GizmoUtils.Layout(text, position, glyphWidth, glyphHeight, advance, align, (a, b) =>
			{
				GL.Vertex(a);
				GL.Vertex(b);
			});
			GL.End();
		}

		// The closed outline of corners as lines, or filled as triangles fanned from hub.
		private static void Polygon(Vector3 hub, Vector3[] corners, Color colour, bool filled)
		{
			GL.Begin(filled ? GL.TRIANGLES : GL.LINES);
			GL.Color(colour);
			for (int i = 0; i < corners.Length; i++)
			{
				if (filled)
				{
					GL.Vertex(hub);
				}
				GL.Vertex(corners[i]);
				GL.Vertex(corners[(i + 1) % corners.Length]);
			}
			GL.End();
		}
	}
}
