/*
 * Adds one child light per pattern argument to a police car that has a CopLights component, then
 * starts the car and steps the fixed clock for the given seconds. After every step it prints the
 * time and whether each light's GameObject is active.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// coplights &lt;seconds&gt; &lt;pattern&gt;...: a police car with one light a pattern, blinking.
/// </summary>
public static class CopLightsJob
{
    public static void Run(string[] input)
    {
        float seconds = float.Parse(input[0], CultureInfo.InvariantCulture);
        GameObject car = new GameObject("Police car");
        CopLights copLights = car.AddComponent<CopLights>();
        List<GameObject> lights = new List<GameObject>();
        // Starts at 1 because input[0] is the duration; each later argument becomes both a light's
        // name and its blink pattern.
        for (int i = 1; i < input.Length; i++)
        {
            GameObject light = new GameObject("Light " + input[i]);
            light.transform.parent = car.transform;
            copLights.lights.Add(new CopLights.BlinkingLight { gameObject = light, blinkPattern = input[i] });
            // Keeping a separate list lets the report read the lights in argument order.
            lights.Add(light);
        }

        Host.Start(car);
        Host.Run(seconds, 1, t =>
        {
            string line = t.ToString("0.00", CultureInfo.InvariantCulture) + "s";
            foreach (GameObject light in lights)
            {
                line += "  " + light.name + (light.activeSelf ? " on " : " off");
            }
            System.Console.WriteLine(line);
        }, car);
    }
}
