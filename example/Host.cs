using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's part, as the start does it: a component wakes as it is added (the engine
/// stand-in does that), Start runs before the first fixed step, and each fixed step calls
/// FixedUpdate and then moves the clock on by fixedDeltaTime. Tests run the scripts the same way.
/// </summary>
public static class Host
{
    public static void Start(params GameObject[] scene)
    {
        foreach (GameObject o in scene)
        {
            o.SendMessage("Start");
        }
    }

    public static void FixedStep(params GameObject[] scene)
    {
        foreach (GameObject o in scene)
        {
            o.SendMessage("FixedUpdate");
        }
        Time.fixedTime += Time.fixedDeltaTime;
        Time.time = Time.fixedTime;
    }

    // Runs fixed steps for the seconds given, reporting the time after every `every` steps.
    public static void Run(float seconds, int every, System.Action<float> report, params GameObject[] scene)
    {
        for (int step = 1; step * Time.fixedDeltaTime <= seconds + 0.0001f; step++)
        {
            FixedStep(scene);
            if (step % every == 0)
            {
                report(step * Time.fixedDeltaTime);
            }
        }
    }

    // Prints how much Gizmos and GL recorded and, given a path, writes it as SVG: x to the right,
    // y up, each primitive in its colour.
    public static void ShowDrawing(string path)
    {
        System.Console.WriteLine("drawn: " + Drawing.primitives.Count + " primitives");
        if (path == null)
        {
            return;
        }
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (Primitive p in Drawing.primitives)
        {
            foreach (Vector3 v in p.points)
            {
                minX = Mathf.Min(minX, v.x);
                maxX = Mathf.Max(maxX, v.x);
                minY = Mathf.Min(minY, v.y);
                maxY = Mathf.Max(maxY, v.y);
            }
        }

        float scale = 1000f / Mathf.Max(maxX - minX, maxY - minY);
        StringBuilder svg = new StringBuilder();
        svg.AppendFormat(CultureInfo.InvariantCulture, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0:0}\" height=\"{1:0}\">\n<rect width=\"100%\" height=\"100%\" fill=\"black\"/>\n", (maxX - minX) * scale, (maxY - minY) * scale);
        foreach (Primitive p in Drawing.primitives)
        {
            StringBuilder points = new StringBuilder();
            foreach (Vector3 v in p.points)
            {
                points.AppendFormat(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##} ", (v.x - minX) * scale, (maxY - v.y) * scale);
            }
            string rgb = string.Format(CultureInfo.InvariantCulture, "rgb({0:0},{1:0},{2:0})", p.color.r * 255, p.color.g * 255, p.color.b * 255);
            string paint = p.filled ? "fill=\"" + rgb + "\"" : "fill=\"none\" stroke=\"" + rgb + "\"";
            svg.AppendFormat(CultureInfo.InvariantCulture, "<{0} points=\"{1}\" {2} opacity=\"{3:0.###}\"/>\n", p.filled ? "polygon" : "polyline", points, paint, p.color.a);
        }
        File.WriteAllText(path, svg.Append("</svg>\n").ToString());
        System.Console.WriteLine("written to " + path);
    }
}
