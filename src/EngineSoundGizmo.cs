/*
 * Draws a chart of one layer of an engine sound field in this object's local space, either as
 * scene gizmos (Draw) or through GLDraw immediate drawing (DrawGL). Both methods map a field value
 * to chart units by subtracting the field minimum and dividing by xScale or yScale, so a range
 * equal to its scale spans one unit. FindGridSteps snaps the grid to round values. Each sample is
 * drawn as rings and an optional box, and while playing, the field node's position is marked with
 * the rpm and load values passed in. Both methods call layer.UpdateSampleScale before they read
 * the scaled sample sizes.
 */
using UnityEngine;
using Dismount.Vehicular;

/**
* Draws an EngineSoundField, plus markers for current RPM and engine load
*/
public class EngineSoundGizmo : MonoBehaviour
{
	// which layer to show
	public int showLayer = 0;

	// find nice values to draw a grid at
	private void FindGridSteps(ref float min, ref float max, float scale, ref float step)
	{
		// Starts from a tenth of the range and scales it into 1..10, keeping the removed power of
		// ten in mult. For example, a scale of 7000 gives a first step of 700, which becomes 7
		// with mult 100. A positive scale is expected.
		step = scale / 10f;
		float mult = 1f;
		while (step > 10f)
		{
			mult *= 10f;
			step /= 10f;
		}
		while (step < 1f)
		{
			mult /= 10f;
			step *= 10f;
		}
		// Rounds the normalised step up to 1, 2, 5 or 10 times mult, so 7 becomes 1000 and 3 would
		// become 5 times mult.
		if (step > 5f)
		{
			step = 10f * mult;
		}
		else if (step > 2.5f)
		{
			step = 5f * mult;
		}
		else if (step > 1.5f)
		{
			step = 2f * mult;
		}
		else
		{
			step = mult;
		}

		// Widens the range outward to whole steps so the outer grid lines sit on round values and
		// enclose the field. With step 1000, a min of 800 becomes 0 and a max of 7800 becomes
		// 8000.
		min = Mathf.Floor(min / step) * step;
		max = Mathf.Ceil(max / step) * step;
	}

	/// <summary>
	/// Leaves Gizmos.matrix set to this transform and Gizmos.color at its last value when it
	/// returns. The field needs at least one layer, because showLayer is clamped to the last index.
	/// </summary>
	public void Draw(EngineSoundField engineSound, float throttle, float rpm, float load)
	{
		SoundField field = engineSound.field;

		// From here on, every position is in this object's local space, with the chart origin at
		// the transform origin.
		Gizmos.matrix = transform.localToWorldMatrix;

		Vector3 up = Vector3.up;
		Vector3 right = Vector3.right;
		Vector3 forward = Vector3.forward;

		// The throttle bar sits 0.2 units left of the chart and runs from 0 up to 1.
		Vector3 throttlePos = Vector3.zero - right * 0.2f;

		Vector3 textOffset = right * 0.015f;
		Vector3 textOffset2 = up * 0.025f;
		Vector3 textOffset3 = right * 0.02f;
		Vector3 textOffset4 = up * -0.03f;

		Color bgColour = new Color(32f / 256f, 32f / 256f, 32f / 256f, 1f);
		Color darkLineColour = new Color(1f, 1f, 1f, 0.15f);
		Color lightLineColour = new Color(1f, 1f, 1f, 0.3f);
		Color textColour = new Color(1f, 1f, 1f, 0.75f);
		Color sampleColour = new Color(1f, 0.4f, 0.2f, 1f);
		Color markerColour = new Color(1f, 0.4f, 0.2f, 1f);
		Color weightedColour = new Color(1f, 0.4f, 0.2f, 0.15f);
		Color weightedColourDark = new Color(1f, 1f, 1f, 0.1f);

		Color colour = new Color(0.2f, 0.6f, 1f, 1f);
		Color colour2 = new Color(0.2f, 0.6f, 1f, 0.4f);
		Color colourDark = new Color(0.2f, 0.6f, 1f, 0.15f);

		Gizmos.color = bgColour;
		// The backing panel is pushed slightly back along forward so the lines drawn at depth zero
		// stay in front of it.
		Gizmos.DrawCube(throttlePos + up * 0.5f + forward * -0.0005f, new Vector3(0.2f, 1.2f, 0.001f));
		Gizmos.color = textColour;
		Vector3 throttleLabelPos = throttlePos - up * 0.05f;
		GizmoUtils.DrawLineString("THROTTLE", throttleLabelPos, textOffset, textOffset2, textOffset3, 5);
		Gizmos.color = lightLineColour;
		Gizmos.DrawLine(throttlePos, throttlePos + up);
		float step = 1f;
		// The half-step margin in the bound keeps the tick at 1 even when repeated float additions
		// land just above or below it. Ticks at 0 and 1 are light, and the halves and tenths are
		// drawn darker over them.
		for(float t = 0f; t < 1f + step * 0.5f; t += step)
		{
			Gizmos.DrawLine(throttlePos + t * up - right * 0.05f, throttlePos + t * up + right * 0.05f);
		}
		Gizmos.color = darkLineColour;
		step = 0.5f;
		for (float t = 0f; t < 1f + step * 0.5f; t += step)
		{
			Gizmos.DrawLine(throttlePos + t * up - right * 0.05f, throttlePos + t * up + right * 0.05f);
		}
		step = 0.1f;
		for (float t = 0f; t < 1f + step * 0.5f; t += step)
		{
			Gizmos.DrawLine(throttlePos + t * up - right * 0.05f, throttlePos + t * up + right * 0.05f);
		}
		Gizmos.color = textColour;
		// The cube is centred at half the throttle and is as tall as the throttle, so its bottom
		// stays at 0 and its top reaches the throttle value.
		Gizmos.DrawCube(throttlePos + throttle * up * 0.5f, new Vector3(0.02f, throttle, 0.001f));

		// clamp to any arbitrary layer that might be visible
		showLayer = Mathf.Clamp(showLayer, 0, field.layers.Length - 1);

		// get the layer we want to draw
		SoundFieldLayer layer = field.layers[showLayer];
		SoundFieldSample[] samples = layer.samples;

		// find the current sample scales
		layer.UpdateSampleScale();
		
		// Chart size in units. For example, a range of 7000 with an xScale of 7000 gives a width
		// of 1.
		float fieldSizeX = (field.maxX - field.minX) / field.xScale;
		float fieldSizeY = (field.maxY - field.minY) / field.yScale;

		Gizmos.color = bgColour;
		// Centred on the chart and padded by 0.1 on each side.
		Gizmos.DrawCube(Vector3.zero + right * 0.5f * fieldSizeX + up * 0.5f * fieldSizeY + forward * -0.0005f, new Vector3(fieldSizeX + 0.2f, fieldSizeY + 0.2f, 0.001f));
		
		Gizmos.color = textColour;
		GizmoUtils.DrawLineString(field.name.ToUpper() + " - " + layer.name.ToUpper(), Vector3.zero + right * fieldSizeX * 0.5f + up * (fieldSizeY + 0.05f), textOffset, textOffset2, textOffset3, 5);

		Vector3 labelPos = Vector3.zero + right * fieldSizeX * 0.5f - up * 0.05f;
		GizmoUtils.DrawLineString("RPM", labelPos, textOffset, textOffset2, textOffset3, 5);
		labelPos = Vector3.zero + right * (fieldSizeX + 0.05f) + up * 0.5f * fieldSizeY;
		GizmoUtils.DrawLineString("LOAD", labelPos, textOffset, textOffset2, textOffset4, 5);

		float fieldMinX = field.minX;
		float fieldMaxX = field.maxX;
		float fieldRangeX = field.xScale;
		float fieldStepX = 1f;
		// Grid spacing comes from the scale rather than the range, which gives roughly ten lines
		// per chart unit.
		FindGridSteps(ref fieldMinX, ref fieldMaxX, fieldRangeX, ref fieldStepX);
		float fieldMinY = field.minY;
		float fieldMaxY = field.maxY;
		float fieldRangeY = field.yScale;
		float fieldStepY = 1f;
		FindGridSteps(ref fieldMinY, ref fieldMaxY, fieldRangeY, ref fieldStepY);

		// Converts the snapped bounds to chart units. These can fall outside 0..size because the
		// snapping widens outward. For example, a minX of 800 snapped to 0 with a scale of 7000
		// gives xMin = -0.114.
		float xMin = (fieldMinX - field.minX) / fieldRangeX;
		float xMax = (fieldMaxX - field.minX) / fieldRangeX;
		float yMin = (fieldMinY - field.minY) / fieldRangeY;
		float yMax = (fieldMaxY - field.minY) / fieldRangeY;

		Gizmos.color = lightLineColour;
		Gizmos.DrawLine(Vector3.zero + right * xMin + up * yMin, Vector3.zero + right * xMax + up * yMin);
		Gizmos.DrawLine(Vector3.zero + right * xMin + up * yMax, Vector3.zero + right * xMax + up * yMax);
		Gizmos.DrawLine(Vector3.zero + right * xMin + up * yMin, Vector3.zero + right * xMin + up * yMax);
		Gizmos.DrawLine(Vector3.zero + right * xMax + up * yMin, Vector3.zero + right * xMax + up * yMax);

		Gizmos.color = darkLineColour;

		// The same half-step tolerance as the throttle ticks, so the last grid line at fieldMaxX
		// is drawn.
		for (float x = fieldMinX; x < fieldMaxX + 0.5f * fieldStepX; x += fieldStepX)
		{
			float unitX = (x - field.minX) / fieldRangeX;
			Gizmos.DrawLine(Vector3.zero + right * unitX + up * yMin, Vector3.zero + right * unitX + up * yMax);
		}
		for (float y = fieldMinY; y < fieldMaxY + 0.5f * fieldStepY; y += fieldStepY)
		{
			float unitY = (y - field.minY) / fieldRangeY;
			Gizmos.DrawLine(Vector3.zero + right * xMin + up * unitY, Vector3.zero + right * xMax + up * unitY);
		}

		// draw samples
		for (int i=0; i<samples.Length; ++i)
		{
			var sample = samples[i];
			Vector3 samplePos = new Vector3((sample.x - field.minX) / field.xScale, (sample.y - field.minY) / field.yScale, 0f);
			// Inactive samples get only a faint ring sized by their own volume, ignoring the layer
			// multiplier, and skip the box and mix ring.
			if(!sample.isActiveAndEnabled)
			{
				Gizmos.color = weightedColourDark;
				float sampleRadius = sample.originalVolume * 0.1f;
				GizmoUtils.DrawEllipse(Vector3.zero + samplePos, up, right, sampleRadius, 36, false);
				continue;
			}

			Color draw1 = colour;
			Color draw2 = markerColour;
			// A mix above 0.025 gets the full highlight, and a mix of zero or less gets the dark
			// colours. In between, the colours fade: a mix of 0.0125 gives InverseLerp 0.5,
			// halfway between dark and highlight.
			if (sample.mix > 0.025f)
			{
				draw1 = colour2;
				draw2 = markerColour;
			}
			else if (sample.mix > 0f)
			{
				draw1 = Color.Lerp(colourDark, colour2, Mathf.InverseLerp(0f, 0.025f, sample.mix));
				draw2 = Color.Lerp(weightedColour, markerColour, Mathf.InverseLerp(0f, 0.025f, sample.mix));
			}
			else
			{
				draw1 = colourDark;
				draw2 = weightedColour;
			}

			Gizmos.color = draw1;
			// One ring shows the sample's volume and a smaller one inside it shows its share of the
			// blend. With multiplier 1, volume 0.8 and mix 0.5 the radii are 0.08 and 0.04.
			float volumeRadius = layer.volumeMultiplier * sample.originalVolume * 0.1f;
			GizmoUtils.DrawEllipse(Vector3.zero + samplePos, up, right, volumeRadius, 36, false);

			Gizmos.color = draw2;
			// The box is drawn only when the sample has a width or height. It is centred on the
			// sample and uses the scaled sizes set by UpdateSampleScale.
			if (sample.width > 0f || sample.height > 0f)
			{
				float halfSampleWidth = sample.scaledWidth * 0.5f;
				float halfSampleHeight = sample.scaledHeight * 0.5f;
				Gizmos.DrawLine(Vector3.zero + samplePos - right * halfSampleWidth - up * halfSampleHeight, Vector3.zero + samplePos + right * halfSampleWidth - up * halfSampleHeight);
				Gizmos.DrawLine(Vector3.zero + samplePos - right * halfSampleWidth + up * halfSampleHeight, Vector3.zero + samplePos + right * halfSampleWidth + up * halfSampleHeight);
				Gizmos.DrawLine(Vector3.zero + samplePos - right * halfSampleWidth - up * halfSampleHeight, Vector3.zero + samplePos - right * halfSampleWidth + up * halfSampleHeight);
				Gizmos.DrawLine(Vector3.zero + samplePos + right * halfSampleWidth - up * halfSampleHeight, Vector3.zero + samplePos + right * halfSampleWidth + up * halfSampleHeight);
			}

			Gizmos.color = colour;
			float mixRadius = layer.volumeMultiplier * sample.mix * sample.originalVolume * 0.1f;
			GizmoUtils.DrawEllipse(Vector3.zero + samplePos, up, right, mixRadius, 36, false);
		}

		// draw current rpms and level
		if (Application.isPlaying)
		{
			// The node is clamped so the marker stays inside the chart when the engine runs
			// outside the field ranges.
			float clampedX = Mathf.Clamp(field.node.x, field.minX, field.maxX);
			float clampedY = Mathf.Clamp(field.node.y, field.minY, field.maxY);

			Vector3 samplePos = new Vector3((clampedX - field.minX) / field.xScale, (clampedY - field.minY) / field.yScale, 0f);

			// The radius is used directly in chart units and is not divided by a scale.
			if (layer.maxDistance > 0f)
			{
				Gizmos.color = weightedColour;
				GizmoUtils.DrawEllipse(Vector3.zero + new Vector3(samplePos.x, samplePos.y, 0f), up, right, layer.maxDistance, 144, false);
			}

			Gizmos.color = sampleColour;
			Gizmos.DrawSphere(Vector3.zero + new Vector3(samplePos.x, samplePos.y, 0f), 0.01f);

			// Shrinks the glyph offsets to 40% so the live labels are smaller than the axis
			// titles.
			textOffset *= 0.4f;
			textOffset2 *= 0.4f;
			textOffset3 *= 0.4f;
			textOffset4 *= 0.4f;

			// display current rpm values
			string rpmstr = rpm.ToString("0");
			// The rpm is rounded to a whole number and the load is shown with two decimals, using
			// the current culture. For example, 3456.7 becomes "3457" and 0.456 becomes "0.46".
			string loadstr = load.ToString("0.00");

			// The rpm sits under the marker just below the chart, and the load sits right of the
			// chart at the marker's height.
			GizmoUtils.DrawLineString(rpmstr, Vector3.zero + samplePos.x * right - 0.02f * up, textOffset, textOffset2, textOffset3, 5);

			GizmoUtils.DrawLineString(loadstr, Vector3.zero + (fieldSizeX + 0.02f) * right + samplePos.y * up, textOffset, textOffset2, textOffset3, 5);
		}
	}
	
	
	/// <summary>
	/// Draws the same chart as Draw through GLDraw, without the throttle bar. Here the mix circle
	/// is filled, and colours are passed per call instead of set beforehand. The field needs at
	/// least one layer.
	/// </summary>
	public void DrawGL(EngineSoundField engineSound, float throttle, float rpm, float load)
	{
		SoundField field = engineSound.field;

		// Begin comes before the matrix multiply so the transform applies to this drawing, and it
		// is paired with GLDraw.End at the end of the method.
		GLDraw.Begin();
		GL.MultMatrix(transform.localToWorldMatrix);

		Vector3 up = Vector3.up;
		Vector3 right = Vector3.right;
		Vector3 zero = Vector3.zero;
		
		Vector3 textOffset = right * 0.015f;
		Vector3 textOffset2 = up * 0.025f;
		Vector3 textOffset3 = right * 0.02f;
		Vector3 textOffset4 = up * -0.03f;

		Color bgColour = new Color(32f / 256f, 32f / 256f, 32f / 256f, 1f);
		Color darkLineColour = new Color(1f, 1f, 1f, 0.15f);
		Color lightLineColour = new Color(1f, 1f, 1f, 0.3f);
		Color textColour = new Color(1f, 1f, 1f, 0.75f);
		Color sampleColour = new Color(1f, 0.4f, 0.2f, 1f);
		Color markerColour = new Color(1f, 0.4f, 0.2f, 1f);
		Color weightedColour = new Color(1f, 0.4f, 0.2f, 0.15f);
		Color weightedColourDark = new Color(1f, 1f, 1f, 0.1f);

		Color colour = new Color(0.2f, 0.6f, 1f, 1f);
		Color colour2 = new Color(0.2f, 0.6f, 1f, 0.4f);
		Color colourDark = new Color(0.2f, 0.6f, 1f, 0.15f);

		// clamp to any arbitrary layer that might be visible
		showLayer = Mathf.Clamp(showLayer, 0, field.layers.Length - 1);

		// get the layer we want to draw
		SoundFieldLayer layer = field.layers[showLayer];
		SoundFieldSample[] samples = layer.samples;

		// find the current sample scales
		layer.UpdateSampleScale();

		float fieldSizeX = (field.maxX - field.minX) / field.xScale;
		float fieldSizeY = (field.maxY - field.minY) / field.yScale;
		
		// The rectangle is given as a corner 0.1 below and left of the origin plus two edge
		// vectors, which covers the same area as the padded cube in Draw.
		GLDraw.Rect(zero - right * 0.1f - up * 0.1f, right * (fieldSizeX + 0.2f), up * (fieldSizeY + 0.2f), bgColour, true);
		GLDraw.String(zero + right * fieldSizeX * 0.5f + up * (fieldSizeY + 0.05f), textOffset, textOffset2, textOffset3, 5, textColour, field.name.ToUpper() + " - " + layer.name.ToUpper());
		
		Vector3 labelPos = zero + right * fieldSizeX * 0.5f - up * 0.05f;
		GLDraw.String(labelPos, textOffset, textOffset2, textOffset3, 5, textColour, "RPM");
		labelPos = zero + right * (fieldSizeX + 0.05f) + up * 0.5f * fieldSizeY;
		GLDraw.String(labelPos, textOffset, textOffset2, textOffset4, 5, textColour, "LOAD");

		float fieldMinX = field.minX;
		float fieldMaxX = field.maxX;
		float fieldRangeX = field.xScale;
		float fieldStepX = 1f;
		FindGridSteps(ref fieldMinX, ref fieldMaxX, fieldRangeX, ref fieldStepX);
		float fieldMinY = field.minY;
		float fieldMaxY = field.maxY;
		float fieldRangeY = field.yScale;
		float fieldStepY = 1f;
		FindGridSteps(ref fieldMinY, ref fieldMaxY, fieldRangeY, ref fieldStepY);

		float xMin = (fieldMinX - field.minX) / fieldRangeX;
		float xMax = (fieldMaxX - field.minX) / fieldRangeX;
		float yMin = (fieldMinY - field.minY) / fieldRangeY;
		float yMax = (fieldMaxY - field.minY) / fieldRangeY;

		GLDraw.Line(zero + right * xMin + up * yMin, zero + right * xMax + up * yMin, lightLineColour);
		GLDraw.Line(zero + right * xMin + up * yMax, zero + right * xMax + up * yMax, lightLineColour);
		GLDraw.Line(zero + right * xMin + up * yMin, zero + right * xMin + up * yMax, lightLineColour);
		GLDraw.Line(zero + right * xMax + up * yMin, zero + right * xMax + up * yMax, lightLineColour);

		for (float x = fieldMinX; x < fieldMaxX + 0.5f * fieldStepX; x += fieldStepX)
		{
			float unitX = (x - field.minX) / fieldRangeX;
			GLDraw.Line(zero + right * unitX + up * yMin, zero + right * unitX + up * yMax, darkLineColour);
		}
		for (float y = fieldMinY; y < fieldMaxY + 0.5f * fieldStepY; y += fieldStepY)
		{
			float unitY = (y - field.minY) / fieldRangeY;
			GLDraw.Line(zero + right * xMin + up * unitY, zero + right * xMax + up * unitY, darkLineColour);
		}
		
		// draw samples
		for (int i = 0; i < samples.Length; ++i)
		{
			var sample = samples[i];
			Vector3 samplePos = new Vector3((sample.x - field.minX) / field.xScale, (sample.y - field.minY) / field.yScale, 0f);
			// As in Draw, inactive samples get only a faint ring sized without the layer
			// multiplier.
			if (!sample.isActiveAndEnabled)
			{
				float sampleRadius = sample.originalVolume * 0.1f;
				GLDraw.Ellipse(zero + samplePos, right * sampleRadius, up * sampleRadius, weightedColourDark, false);
				continue;
			}

			Color draw1 = colour;
			Color draw2 = markerColour;
			if (sample.mix > 0.025f)
			{
				draw1 = colour2;
				draw2 = markerColour;
			}
			else if (sample.mix > 0f)
			{
				draw1 = Color.Lerp(colourDark, colour2, Mathf.InverseLerp(0f, 0.025f, sample.mix));
				draw2 = Color.Lerp(weightedColour, markerColour, Mathf.InverseLerp(0f, 0.025f, sample.mix));
			}
			else
			{
				draw1 = colourDark;
				draw2 = weightedColour;
			}

			float volumeRadius = layer.volumeMultiplier * sample.originalVolume * 0.1f;
			GLDraw.Ellipse(zero + samplePos, right * volumeRadius, up * volumeRadius, draw1, false);

			if (sample.width > 0f || sample.height > 0f)
			{
				float halfSampleWidth = sample.scaledWidth * 0.5f;
				float halfSampleHeight = sample.scaledHeight * 0.5f;
				// r is the lower-left corner, and u and f are the full width and height edges, so
				// the four lines trace the box from that corner.
				Vector3 r = zero + samplePos - right * halfSampleWidth - up * halfSampleHeight;
				Vector3 u = right * 2f * halfSampleWidth;
				Vector3 f = up * 2f * halfSampleHeight;
				GLDraw.Line(r, r + f, draw2);
				GLDraw.Line(r, r + u, draw2);
				GLDraw.Line(r + f, r + f + u, draw2);
				GLDraw.Line(r + u, r + f + u, draw2);
			}

			float mixRadius = layer.volumeMultiplier * sample.mix * sample.originalVolume * 0.1f;
			// Filled here, where Draw outlines it, so the share of the blend reads as a solid disc
			// inside the volume ring.
			GLDraw.Ellipse(zero + samplePos, right * mixRadius, up * mixRadius, colour, true);
		}


		// draw current rpms and level
		if (Application.isPlaying)
		{
			float clampedX = Mathf.Clamp(field.node.x, field.minX, field.maxX);
			float clampedY = Mathf.Clamp(field.node.y, field.minY, field.maxY);

			Vector3 samplePos = new Vector3((clampedX - field.minX) / field.xScale, (clampedY - field.minY) / field.yScale, 0f);

			if (layer.maxDistance > 0f)
			{
				float rad = layer.maxDistance;
				// The axes are passed as up then right, with 144 segments to keep the larger
				// circle smooth.
				GLDraw.Ellipse(zero + new Vector3(samplePos.x, samplePos.y, 0f), up * rad, right * rad, weightedColour, false, 144);
			}

			GLDraw.Ellipse(zero + new Vector3(samplePos.x, samplePos.y, 0f), right * 0.01f, up * 0.01f, sampleColour, true);

			textOffset *= 0.4f;
			textOffset2 *= 0.4f;
			textOffset3 *= 0.4f;
			textOffset4 *= 0.4f;

			// display current rpm values
			string rpmstr = rpm.ToString("0");
			string loadstr = load.ToString("0.00");
			// Both live labels use the marker colour, where Draw uses the text colour.
			GLDraw.String(zero + samplePos.x * right - 0.02f * up, textOffset, textOffset2, textOffset3, 5, sampleColour, rpmstr);
			GLDraw.String(zero + (fieldSizeX + 0.02f) * right + samplePos.y * up, textOffset, textOffset2, textOffset3, 5, sampleColour, loadstr);
		}

		// Closes the drawing opened by GLDraw.Begin.
		GLDraw.End();
	}
}
