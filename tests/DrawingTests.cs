using System.Linq;
using Dismount.Vehicular;
using UnityEngine;
using Xunit;

public class DrawingTests
{
    // Glyphs 0.015 wide and 0.025 high, written 0.02 to the right or 0.03 down as the labels are:
    // align 5 centres the text's box on its point, and the first glyph starts the box's top left
    // (the L's first stroke starts at its top left).
    [Theory]
    [InlineData(0.02f, 0f, 0.0375f, 0.0125f)]
    [InlineData(0f, -0.03f, 0.0075f, 0.0575f)]
    public void TextRunsAlongAdvanceCentredOnItsPoint(float advanceX, float advanceY, float halfWidth, float halfHeight)
    {
        Drawing.primitives.Clear();
        Gizmos.matrix = Matrix4x4.identity;
        Vector3 position = new Vector3(1f, 2f, 0f);

        GizmoUtils.DrawLineString("LOAD", position, Vector3.right * 0.015f, Vector3.up * 0.025f, new Vector3(advanceX, advanceY, 0f), 5);

        Vector3[] points = Drawing.primitives.SelectMany(p => p.points).ToArray();
        Assert.Equal(1f - halfWidth, points.Min(v => v.x), 5);
        Assert.Equal(1f + halfWidth, points.Max(v => v.x), 5);
        Assert.Equal(2f - halfHeight, points.Min(v => v.y), 5);
        Assert.Equal(2f + halfHeight, points.Max(v => v.y), 5);
        Assert.Equal(1f - halfWidth, Drawing.primitives[0].points[0].x, 5);
        Assert.Equal(2f + halfHeight, Drawing.primitives[0].points[0].y, 5);
    }
}
