using UnityEngine;

namespace Dismount.Vehicular
{
    /// <summary>
    /// A lookup curve of points, linear between them
    /// </summary>
    public class ApproximatedCurve
    {
        private Vector2[] points;

        /// <summary>
        /// Samples the curve over 0..1 at the given resolution, x scaled by maxX and y by maxY
        /// </summary>
        public ApproximatedCurve (AnimationCurve curve, float maxX, float maxY, int resolution)
        {
            points = new Vector2[resolution];
            for (int i = 0; i < resolution; i++)
            {
                float t = i / (float)(resolution - 1);
                points[i] = new Vector2 (t * maxX, curve.Evaluate (t) * maxY);
            }
        }

        public ApproximatedCurve (Vector2[] points)
        {
            this.points = points;
        }

        // Linear between the two neighbouring points, held at the end points outside them.
        public float Evaluate (float x)
        {
            if (x <= points[0].x)
            {
                return points[0].y;
            }
            for (int i = 1; i < points.Length; i++)
            {
                if (x < points[i].x)
                {
                    return Mathf.Lerp (points[i - 1].y, points[i].y, Mathf.InverseLerp (points[i - 1].x, points[i].x, x));
                }
            }
            return points[points.Length - 1].y;
        }
    }
}
