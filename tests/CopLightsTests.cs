/*
 * Runs one light with pattern 11010 for ten 0.2 s steps and records its on/off state at each step.
 */
using UnityEngine;
using Xunit;

public class CopLightsTests
{
    [Fact]
    public void PatternSwitchesItsLightInOrderFromARandomPhase()
    {
        GameObject car = new GameObject("Police car");
        GameObject light = new GameObject("Light");
        car.AddComponent<CopLights>().lights.Add(new CopLights.BlinkingLight { gameObject = light, blinkPattern = "11010" });
        // one step a pattern character
        Time.fixedDeltaTime = 0.2f;
        Host.Start(car);
        string seen = "";
        for (int i = 0; i < 10; i++)
        {
            Host.FixedStep(car);
            seen += light.activeSelf ? "1" : "0";
        }
        // Restored so later tests run at the usual 0.02 s step.
        Time.fixedDeltaTime = 0.02f;
        // The expected string holds three copies of the pattern, so any ten-step run starting at
        // any of its five phases lies inside it.
        Assert.Contains(seen, "110101101011010");
    }
}
