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

    private static readonly Color blue = new Color(0.2f, 0.6f, 1f, 1f);
    private static readonly Color orange = new Color(1f, 0.4f, 0.2f, 1f);

    // The example's car, run for a second at part throttle.
    private static CarEngineSim Car()
    {
        CarEngineSim sim;
        GameObject engine = CarJob.Scene(out sim);
        Host.Start(engine);
        sim.throttle = 0.6f;
        for (int i = 0; i < 50; i++)
        {
            Host.FixedStep(engine);
        }
        return sim;
    }

    private static int Count(Color colour, bool filled)
    {
        return Drawing.primitives.Count(p => p.color.Equals(colour) && p.filled == filled);
    }

    // The field's grid lines across rpm: 1000 to 8000 in steps of 1000.
    private static void AssertRpmGrid()
    {
        Assert.Equal(8, Drawing.primitives.Count(p => p.color.Equals(new Color(1f, 1f, 1f, 0.15f)) && p.points[0].x == p.points[1].x));
    }

    [Fact]
    public void DrawRecordsTheGridASampleRingEachAndTheMarkerOnlyWhilePlaying()
    {
        CarEngineSim sim = Car();
        Vector2 node = sim.engineSound.field.node;
        foreach (bool playing in new[] { true, false })
        {
            Application.isPlaying = playing;
            Drawing.primitives.Clear();
            sim.gameObject.SendMessage("OnDrawGizmos");
            AssertRpmGrid();
            Assert.Equal(6 * 36, Count(blue, false));
            Assert.Equal(playing ? 1 : 0, Count(orange, true));
        }
        Application.isPlaying = true;
        sim.gameObject.SendMessage("OnDrawGizmos");
        Vector3[] marker = Drawing.primitives.Last(p => p.filled).points;
        Assert.Equal((node.x - 1000) / 7000, marker.Average(v => v.x), 4);
        Assert.Equal((node.y + 1) / 2, marker.Average(v => v.y), 4);
    }

    [Fact]
    public void DrawGLRecordsTheSameAndClosesWhatItOpens()
    {
        CarEngineSim sim = Car();
        Vector2 node = sim.engineSound.field.node;
        sim.gizmo.transform.position = new Vector3(1f, 0f, 0f);
        foreach (bool playing in new[] { false, true })
        {
            Application.isPlaying = playing;
            Drawing.primitives.Clear();
            sim.gizmo.DrawGL(sim.engineSound, 0.6f, node.x, node.y);
            AssertRpmGrid();
            // filled mix discs of 36 triangles
            Assert.Equal(6 * 36, Count(blue, true));
            Assert.Equal(playing ? 36 : 0, Count(orange, true));
        }
        // drawn again in the same place: the matrix it pushed was popped
        Vector3 last = Drawing.primitives.Last().points[0];
        Drawing.primitives.Clear();
        sim.gizmo.DrawGL(sim.engineSound, 0.6f, node.x, node.y);
        Assert.Equal(last, Drawing.primitives.Last().points[0]);
    }
}
