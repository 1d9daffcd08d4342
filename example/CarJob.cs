/*
 * Builds a car scene and runs it on the fixed clock. Scene makes three objects: a Car with a
 * torque curve and a limiter at 6000 rpm, an object holding an EngineSoundField and its SoundField
 * with two layers of looping samples, and a CarEngineSim wired to both and to an EngineSoundGizmo.
 * Run sets the throttle mode before Start and the pedal after it. It then prints the field's
 * rpm/load point and every sample's mix, volume and pitch, and draws the field twice: once through
 * Gizmos and once through GL below it.
 */
using System.Globalization;
using Dismount.Vehicular;
using UnityEngine;

/// <summary>
/// car &lt;throttle|auto&gt; &lt;seconds&gt; [drawing.svg]: a car's engine simulated and sounded
/// through an EngineSoundField, then drawn.
/// </summary>
public static class CarJob
{
    public static GameObject Scene(out CarEngineSim sim)
    {
        Car car = new GameObject("Hatchback").AddComponent<Car>();
        // torque over rpm, both as 0..1
        car.engineOutputTorque = new AnimationCurve(new Keyframe(0, 0.4f), new Keyframe(0.5f, 1), new Keyframe(1, 0.6f));
        car.limiterRpm = 6000;

        GameObject sound = new GameObject("Hatchback engine");
        EngineSoundField engineSound = sound.AddComponent<EngineSoundField>();
        engineSound.field = sound.AddComponent<SoundField>();
        // The Engine layer has six points, coast (-1) and load (1) at 1000, 3500 and 6500 rpm,
        // with zero width and height. Intake has two load points at 0.5, at 2000 rpm (1500 wide,
        // 0.5 high) and 5500 rpm. Each x must be nonzero, because EngineSoundField sets pitch to
        // rpm / x; at 3000 rpm the 1000 sample plays at pitch 3.
        engineSound.field.layers = new[]
        {
            Layer(sound, "Engine", 0, 1000, -1, 0, 0, 1000, 1, 0, 0, 3500, -1, 0, 0, 3500, 1, 0, 0, 6500, -1, 0, 0, 6500, 1, 0, 0),
            Layer(sound, "Intake", 0.5f, 2000, 0.5f, 1500, 0.5f, 5500, 0.5f, 0, 0),
        };

        sim = new GameObject("Engine").AddComponent<CarEngineSim>();
        sim.car = car;
        sim.engineSound = engineSound;
        sim.gizmo = new GameObject("Engine gizmo").AddComponent<EngineSoundGizmo>();
        return sim.gameObject;
    }

    // A layer of samples, four numbers each (rpm, load, width, height), under the field's object.
    private static SoundFieldLayer Layer(GameObject field, string name, float maxDistance, params float[] samples)
    {
        SoundFieldLayer layer = new GameObject(name).AddComponent<SoundFieldLayer>();
        layer.transform.parent = field.transform;
        layer.maxDistance = maxDistance;
        // Integer division drops any trailing numbers short of a full four; the Intake call passes
        // 8 numbers, which gives 2 samples.
        layer.samples = new SoundFieldSample[samples.Length / 4];
        for (int i = 0; i < layer.samples.Length; i++)
        {
            // The name comes from the rpm plus "coast" for a negative load, so the first Engine
            // sample is "Engine 1000 coast".
            GameObject o = new GameObject(name + " " + samples[i * 4] + (samples[i * 4 + 1] < 0 ? " coast" : " load"));
            o.transform.parent = layer.transform;
            o.AddComponent<AudioSource>().volume = 0.8f;
            SoundFieldSample sample = layer.samples[i] = o.AddComponent<SoundFieldSample>();
            sample.x = samples[i * 4];
            sample.y = samples[i * 4 + 1];
            sample.width = samples[i * 4 + 2];
            sample.height = samples[i * 4 + 3];
        }
        return layer;
    }

    public static void Run(string[] input)
    {
        CarEngineSim sim;
        GameObject engine = Scene(out sim);
        sim.autoThrottle = input[0] == "auto";
        float seconds = float.Parse(input[1], CultureInfo.InvariantCulture);
        SoundField field = sim.engineSound.field;

        Host.Start(engine);
        // The pedal is pressed once the engine has started: a new engine sets it back to 0.
        sim.throttle = sim.autoThrottle ? 0 : float.Parse(input[0], CultureInfo.InvariantCulture);
        // Prints after every 25 fixed steps, with t = step × fixedDeltaTime. The field's node
        // holds rpm in x and load in y.
        Host.Run(seconds, 25, t =>
        {
            System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:0.00}s rpm {1:0} load {2:0.00}", t, field.node.x, field.node.y));
            foreach (SoundFieldLayer layer in field.layers)
            {
                foreach (SoundFieldSample sample in layer.samples)
                {
                    AudioSource source = sample.GetComponent<AudioSource>();
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "    {0,-18} mix {1:0.00} volume {2:0.00} pitch {3:0.00}", sample.name, sample.mix, source.volume, source.pitch));
                }
            }
        }, engine);

        // Clearing here leaves out anything recorded during the run, so the drawing holds only the
        // two field renderings below.
        Drawing.primitives.Clear();
        engine.SendMessage("OnDrawGizmos");
        // The same field in immediate mode, drawn below the gizmo one.
        sim.gizmo.transform.position = new Vector3(0, -1.6f, 0);
        sim.gizmo.DrawGL(sim.engineSound, sim.throttle, field.node.x, field.node.y);
        // A missing third argument passes null, which prints only the primitive count and writes
        // no SVG.
        Host.ShowDrawing(input.Length > 2 ? input[2] : null);
    }
}
