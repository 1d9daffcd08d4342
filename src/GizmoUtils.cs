using System;
using UnityEngine;

namespace Dismount.Vehicular
{
	/// <summary>
	/// Text and ellipses drawn as lines through Gizmos, in the Gizmos.color and Gizmos.matrix the
	/// caller set. Also holds the line font and text layout that GLDraw.String shares.
	/// </summary>
	public static class GizmoUtils
	{
		// The line font: each glyph is polylines split by spaces, each point two digits "xy" on a
		// grid 4 wide (x 0..4) and 8 high (y 0..8, up). A char not listed leaves a gap.
		private const string glyphChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789.-";
		private static readonly string[] glyphs =
		{
			"0006284640 0444", "0008284624 0424422000", "48080040", "00082846422000",
			"48080040 0424", "480800 0424", "480800404424", "0008 4048 0444",
			"0848 2028 0040", "48400002", "0008 480440", "080040",
			"0008244840", "00084048", "0008484000", "0008484404",
			"0008484000 2240", "0008484404 2440", "480806424000", "0848 2820",
			"08004048", "082048", "0800244048", "0048 0840",
			"082448 2420", "08480040",
			"0008484000 0048", "062820 0040", "084844040040", "08484000 2444", "080444 4840",
			"480804444000", "480800404404", "084820", "0008484000 0444", "440408484000",
			"2031221120", "0444",
		};

		/// <summary>
		/// Lays text out and hands each stroke of each glyph to line. Glyph i spans glyphWidth by
		/// glyphHeight from i advances on; align puts position on the text's box as on a numeric
		/// keypad (1 bottom left, 5 centre, 9 top right), the box's run being along the advance.
		/// </summary>
		internal static void Layout(string text, Vector3 position, Vector3 glyphWidth, Vector3 glyphHeight, Vector3 advance, int align, Action<Vector3, Vector3> line)
		{
			Vector3 run = advance * (text.Length - 1) + glyphWidth;
			Vector3 origin = position - run * ((align - 1) % 3 * 0.5f) - glyphHeight * ((align - 1) / 3 * 0.5f);
			for (int i = 0; i < text.Length; i++)
			{
				int index = glyphChars.IndexOf(text[i]);
				if (index < 0)
				{
					continue;
				}
				Vector3 corner = origin + advance * i;
				foreach (string stroke in glyphs[index].Split(' '))
				{
					for (int p = 2; p < stroke.Length; p += 2)
					{
						line(GlyphPoint(stroke, p - 2, corner, glyphWidth, glyphHeight), GlyphPoint(stroke, p, corner, glyphWidth, glyphHeight));
					}
				}
			}
		}

		private static Vector3 GlyphPoint(string stroke, int p, Vector3 corner, Vector3 glyphWidth, Vector3 glyphHeight)
		{
			return corner + glyphWidth * ((stroke[p] - '0') / 4f) + glyphHeight * ((stroke[p + 1] - '0') / 8f);
		}

		public static void DrawLineString(string text, Vector3 position, Vector3 glyphWidth, Vector3 glyphHeight, Vector3 advance, int align)
		{
			Layout(text, position, glyphWidth, glyphHeight, advance, align, Gizmos.DrawLine);
		}

		/// <summary>
		/// A closed loop of segments lines of the radius in the plane of up and right; filled also
		/// draws a line from the centre to each corner so the region reads as a disc.
		/// </summary>
		public static void DrawEllipse(Vector3 centre, Vector3 up, Vector3 right, float radius, int segments, bool filled)
		{
			for (int i = 0; i < segments; i++)
			{
				Vector3 a = EllipsePoint(centre, right * radius, up * radius, i, segments);
				Gizmos.DrawLine(a, EllipsePoint(centre, right * radius, up * radius, i + 1, segments));
				if (filled)
				{
					Gizmos.DrawLine(centre, a);
				}
			}
		}

		internal static Vector3 EllipsePoint(Vector3 centre, Vector3 axisA, Vector3 axisB, int i, int segments)
		{
			float angle = i * 2f * Mathf.PI / segments;
			return centre + axisA * Mathf.Cos(angle) + axisB * Mathf.Sin(angle);
		}
	}
}
