/*
 * Simulates an engine's rpm and load on each physics step from a throttle value and the car's
 * torque and friction settings, then passes throttle, rpm and load to an engine sound and an
 * optional gizmo. ChangeEngine builds the torque curve, then a throttle-to-rpm curve from it,
 * derives idle and max rpm from that, and swaps the sound. It runs at Start and again whenever the
 * car or engineSound fields differ from the loaded ones, a check made in both FixedUpdate and
 * OnDrawGizmos. FixedUpdate shapes the throttle (auto wave, stall assist, limiter), integrates rpm
 * from torque minus friction, and smooths a load value clamped to [-1, 1].
 */
using UnityEngine;
using Dismount.Vehicular;



/// <summary>
/// Simulates an internal combustion engine
/// </summary>
public class CarEngineSim : MonoBehaviour
{
    /// <summary>
    /// Car to use the engine for
    /// </summary>
    public Car car;


    public EngineSoundField engineSound;

    /// <summary>
    /// Draws the engine sound's field with the live throttle, rpm and load
    /// </summary>
    public EngineSoundGizmo gizmo;


    
    public bool autoThrottle;


    /// <summary>
    /// Lerping pedal value
    /// </summary>
    [Range (0,1)]
    public float throttle;

    //engine RPM
    private float engineRpm;

    //engine load
    private float engineLoad;

    //revlimited amount
    private float limiterAmount;

    //engine idle rpm
    private float engineIdleRpm = 1000;

    //engine max rpm
    private float engineMaxRpm = 10000;


    /// <summary>
    /// When set, rpm and load are overwritten after each simulated step, so the next step starts
    /// from the override rpm, while currThrottle is still simulated.
    /// </summary>
    public bool overrideEngineSimulation = false;
    public float overrideRpm = 0;
    public float overrideLoad = 0;







    private ApproximatedCurve engineOutputTorqueCurve;

    private ApproximatedCurve engineRpmForThrottle;
    
    //current throttle (with bloating)
    private float currThrottle;
    
    //currently loaded car
    private Car currCar;
    
    //currently loaded engine sound
    private EngineSoundField currEngineSound;



    void ChangeEngine ()
    {
        throttle = 0;
        currThrottle = 0;
        
        // Order matters: the rpm curve samples EngineTorqueAt, which needs this torque curve, and
        // idle and max rpm read the rpm curve.
        engineOutputTorqueCurve = new ApproximatedCurve (car.engineOutputTorque, car.curveMaxRpm, car.curveMaxTorque, 256);
        CalculateEngineRpmForThrottle ();
        
        engineIdleRpm = EngineRPMForThrottle (car.idleThrottle);
        engineMaxRpm = EngineRPMForThrottle (1);
        
        engineRpm = engineIdleRpm;
        engineLoad = 0;

        Debug.Log (car.name + " idle: " + engineIdleRpm.ToString ("0") + "rpm, max: " + engineMaxRpm.ToString ("0") + "rpm");

        
        //Stop old engine sound
        if (currEngineSound)
        {
            currEngineSound.Stop ();
        }


        currCar = car;


        currEngineSound = engineSound;
        

        //Start new engine sound
        if (currEngineSound)
        {

            if (currEngineSound.maxVolumeRpm < 0)
            {
                // A negative value means unset; for example, a max rpm of 8000 gives 6000.
                currEngineSound.maxVolumeRpm = engineMaxRpm * 0.75f;
            } 

            // The sound mutes between half the stall rpm and the stall rpm.
            currEngineSound.muteEndRpm = car.stallRpm;
            currEngineSound.muteStartRpm = car.stallRpm * 0.5f;

            currEngineSound.Play ();
        }
    }


    void Start ()
    {
        ChangeEngine ();
    }



    /// <summary>
    /// For each throttle from 0 to 1 in 0.01 steps, rpm is scanned upward in 10 rpm steps until
    /// friction exceeds the throttle-scaled torque, the rpm where the engine settles. Each scan
    /// starts at the previous throttle's result, and a sample with no crossing below curveMaxRpm
    /// keeps (0, 0).
    /// </summary>
    void CalculateEngineRpmForThrottle ()
    {
        Vector2[] samples = new Vector2[101];

        float samplerpm = 0;
        for (int i = 0; i < samples.Length; i ++)
        {
            float sampleThrottle = i * 0.01f;

            for (float currRpm = samplerpm; currRpm < car.curveMaxRpm ;currRpm += 10)
            {
                
                float torqueOutput = EngineTorqueAt (currRpm) * sampleThrottle;
                float frictionTorque = EngineFrictionTorqueAt (currRpm);

                if (frictionTorque > torqueOutput)
                {
                    samples[i].x = sampleThrottle;
                    samples[i].y = currRpm;


                    
                    samplerpm = currRpm;
                    break;
                }
            }
        }

        engineRpmForThrottle = new ApproximatedCurve (samples);
    }
    

    float sin (float t)
    {
        return Mathf.Sin (t);
    }
    
    float saw (float t)
    {
        // A ramp from -1 to just under 1 with period PI.
        return -1 + 2 * (Mathf.Repeat (t, Mathf.PI) / Mathf.PI);
    }
    
    
    float triangle (float t)
    {
        return -1 + 2 * Mathf.Abs (saw (t));
    }
    
    
    float square (float t)
    {
        return Mathf.Sign (saw (t));
    }




#region Engine functions


    float EngineFrictionTorqueAt (float rpm)
    {
        // Friction grows linearly with rpm and equals engineFrictionCoefficient times
        // curveMaxTorque at curveMaxRpm.
        return car.engineFrictionCoefficient * (rpm / car.curveMaxRpm) * car.curveMaxTorque;
    }

    float EngineTorqueAt (float rpm)
    {
        return engineOutputTorqueCurve.Evaluate (rpm);
    }




    float EngineRPMForThrottle (float throttle)
    {
        return engineRpmForThrottle.Evaluate (throttle);
    }


    void CheckLimiter ()
    {

        if (car.limiterRpm < 0)
        {
            limiterAmount = 0;
            return;
        }

        // Rises from 0 at limiterRpm to 1 at limiterRpm + limiterWidth; for example, 9250 rpm with
        // 9000 and a width of 500 gives 0.5, which halves currThrottle below.
        limiterAmount = Mathf.InverseLerp (car.limiterRpm, car.limiterRpm + car.limiterWidth, engineRpm);
    }


void FixedUpdate () {

    if ((car != currCar) || (engineSound != currEngineSound))
    {
        ChangeEngine ();
    }



    float sampleThrottle = throttle;

    if (autoThrottle)
    {
        // A square wave gates the throttle on and off, scaled by a slow sine between 0.2 and 1,
        // and the result is eased 10% from currThrottle.
        float slowWave = 0.6f + sin (Time.fixedTime * 1.2f) * 0.4f;
        float waveSpeed = 2 + sin (Time.fixedTime * 0.7f) * 0.5f;
        float sharpWave = 0.5f + square (Time.fixedTime + waveSpeed * 3) * 0.5f;
        
        sampleThrottle = sharpWave * slowWave;


        sampleThrottle = Mathf.Lerp (currThrottle, sampleThrottle, 0.1f);
    }




    float bias = 0;

    CheckLimiter ();


    //Assist the engine from stalling
    if ((engineRpm < engineIdleRpm * 1.5f) && (sampleThrottle < car.idleThrottle))
    {
        // Below idle the throttle is forced to idleThrottle; from idle to 1.5x idle its floor
        // fades to 0. For example, idle 1000, idleThrottle 0.2 and 1250 rpm give 0.2 * (1 - 0.5) =
        // 0.1.
        if (engineRpm < engineIdleRpm) 
        {
            sampleThrottle = car.idleThrottle;
        }
        else
        {
            sampleThrottle = Mathf.Max (sampleThrottle, car.idleThrottle * (1 - Mathf.InverseLerp (engineIdleRpm, engineIdleRpm * 1.5f, engineRpm)));
        }
    }

    
    
    //assist the engine from spooling with actual throttle
    if (engineRpm < engineIdleRpm)
    {
        // Stallness is 1 at stallRpm and 0 at idle, so the bias adds that share of the remaining
        // throttle headroom.
        float stallness = 1 - Mathf.InverseLerp (car.stallRpm, engineIdleRpm, engineRpm);
        bias = ((1 - sampleThrottle) * stallness) * car.antiStallAssist;
        sampleThrottle += bias;
    }
    
    float throttleSpeed = 0.3f;

    currThrottle = Mathf.Lerp (currThrottle, sampleThrottle, throttleSpeed);


    currThrottle *= (1 - limiterAmount);

    
    if (!car.canStall && engineRpm < car.stallRpm)
    {
            engineRpm = car.stallRpm;
    }
    
    
    float outputTorque = EngineTorqueAt (engineRpm);
    
    float torqueOut = 0;
    float resistance = 0;


    resistance = EngineFrictionTorqueAt (engineRpm);

    torqueOut = (currThrottle) * outputTorque;
    
    
    // The factor 10 * (1 - inertia²) gives 10 at inertia 0 and freezes rpm at inertia 1;
    // fixedDeltaTime * 60 scales the change to a 60 Hz step.
    engineRpm += (torqueOut - resistance) * (10 - 10 * car.engineInertia * car.engineInertia) * Time.fixedDeltaTime * 60;

    if (engineRpm < 0) {engineRpm = 0;}
    


    float out_engineLoad = 0;

    // Above friction, load maps torqueOut from resistance to full torque onto 0 to 1; otherwise it
    // runs from -1 at zero torque up to 0 at resistance.
    if (torqueOut > resistance)
    {
        out_engineLoad = Mathf.InverseLerp (resistance, outputTorque, torqueOut);
    }
    else
    {
        out_engineLoad = -(1 - Mathf.InverseLerp (0, resistance, torqueOut));
    }



    // From half max rpm to max rpm, throttle adds up to 0.5 more load, growing with the square of
    // that fraction.
    float throttleHighRpmContribution = Mathf.InverseLerp (engineMaxRpm * 0.5f, engineMaxRpm, engineRpm);
    out_engineLoad += currThrottle * 0.5f * throttleHighRpmContribution * throttleHighRpmContribution;

    out_engineLoad = Mathf.Clamp (out_engineLoad, -1.0f, +1.0f);

    engineLoad = Mathf.Lerp (engineLoad, out_engineLoad, 0.8f);


    if (overrideEngineSimulation)
    {
        engineRpm = overrideRpm;
        engineLoad = overrideLoad;
    }


    //Adjust engine sound
    if (currEngineSound)
    {
        currEngineSound.UpdateSound (currThrottle, engineRpm, engineLoad);
    }
}
    




    void OnDrawGizmos ()
    {
        // Reloading here also rebuilds the curves and sound in the editor when fields change
        // outside play.
        if ((car != currCar) || (engineSound != currEngineSound))
        {
            ChangeEngine ();
        }

        if (gizmo && currEngineSound)
        {
            gizmo.Draw (currEngineSound, currThrottle, engineRpm, engineLoad);
        }
    }
    #endregion
}
