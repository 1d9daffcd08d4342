/*
 * Simulates an engine's load and rpm from the throttle on each physics step, then crossfades two
 * looping clips. Load follows throttle plus how far rpm lags its target; rpm eases toward a
 * throttle-based target. Load picks the mix between the coast and load clips, and rpm sets both
 * pitches.
 */
using UnityEngine;

public class EngineSoundTestCrossfade : MonoBehaviour
{
    private const float minRpm = 1000.0f;

    public AudioSource loadAudio;
    public AudioSource coastAudio;

    [Range(0, 1)]
    public float throttle = 0;

    public float load = 0;
    public float loadRpm = 3000;
    public float loadOffset = 0.8f;
    public float loadVolumeMul = 1.0f;

    public float coastRpm = 3000;
    public float coastOffset = 0.2f;
    public float coastVolumeMul = 1.0f;

    public float maxRpm = 8000;

    public float rpm = minRpm;

    private void FixedUpdate()
    {
        //load
        float targetLoad = 0.2f + throttle * 0.6f;

        // At zero throttle the target (500) is below minRpm, so dif stays negative and load sinks
        // toward the coast clip.
        float targetRpm = Mathf.Lerp(500, maxRpm, throttle);

        float deltaRpm = (maxRpm - minRpm) * 1;

        float dif = (targetRpm - rpm) / deltaRpm;

        // Signed square, e.g. throttle 0.5, rpm 3000: target 4250, dif 1250/7000≈0.18, which adds
        // ≈0.03 to 0.5.
        targetLoad += dif * dif * Mathf.Sign(dif);

        targetLoad = Mathf.Clamp01(targetLoad);

        load = Mathf.Lerp(load, targetLoad, 0.1f);

        //rpm

        float rpmChange = Mathf.Clamp01(Mathf.Abs(targetRpm - rpm) * 0.00001f);

        // The step grows with the gap (a 1250 gap moves 1.25%); falling rpm moves a third as fast.
        if (targetRpm < rpm)
        {
            rpmChange *= 0.33f;
        }

        rpm = Mathf.Lerp(rpm, targetRpm, rpmChange);
        rpm = Mathf.Clamp(rpm, minRpm, maxRpm);
        

        float loadVol = 0;
        float coastVol = 0;

        //sound selection
        if (load < coastOffset)
        {
            loadVol = 0;
            coastVol = 1;
        }
        else if (load >= loadOffset)
        {
            loadVol = 1;
            coastVol = 0;
        }
        else
        {
            // With offsets 0.2/0.8, load 0.5 gives deltaL 0.5, so both volumes are 0.75.
            float deltaL = ((load - coastOffset) / (loadOffset - coastOffset));
            loadVol = 1 - (1 - deltaL) * (1 - deltaL);
            coastVol = 1 - deltaL*deltaL;      
        }

        float vol = 0.6f + throttle * 0.4f;

        if (coastAudio)
        {
            coastAudio.volume = coastVol * vol * coastVolumeMul;
            // Pitch is 1 when rpm equals the clip's reference rpm.
            coastAudio.pitch = rpm / coastRpm;
        }

        if (loadAudio)
        {
            loadAudio.volume = loadVol * vol * loadVolumeMul;
            loadAudio.pitch = rpm / loadRpm;
        }

        if (coastAudio && !coastAudio.isPlaying)
        {
            coastAudio.Play();
        }

        if (loadAudio && !loadAudio.isPlaying)
        {
            loadAudio.Play();
        }
    }
}
