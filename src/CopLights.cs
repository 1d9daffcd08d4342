using UnityEngine;
using System.Collections.Generic;

public class CopLights : MonoBehaviour {

    [System.Serializable]
    public class BlinkingLight {
        public GameObject gameObject;
        public string blinkPattern;    // example: "11010", looped over the pattern duration
        [HideInInspector]
        public char[] pattern;      // The string will be converted to a char array for faster access and less string operations
    }

    private float tick = 0;

    public List<BlinkingLight> lights = new List<BlinkingLight>();

    public float patternDuration = 1f;
    public float speed = 1f;


    // Use this for initialization
    void Start() {
        for (int i = 0; i < lights.Count; i++) {
            BlinkingLight l = lights[i];
            l.pattern = l.blinkPattern.ToCharArray();
        }
        // A random starting phase keeps several vehicles from flashing in sync.
        tick = Random.Range(0f, patternDuration);
    }

    void FixedUpdate() {
        tick += speed * Time.fixedDeltaTime;
        float progress = tick / patternDuration;
        for (int i = 0; i < lights.Count; i++) {
            BlinkingLight l = lights[i];
            // The modulo wraps the index back into the pattern on every loop, e.g. "11010" at
            // progress 1.3 gives floor(6.5) = 6, and 6 % 5 = 1.
            int patternIndex = Mathf.FloorToInt(progress * l.pattern.Length) % l.pattern.Length;
            l.gameObject.SetActive(l.pattern[patternIndex] == '1');
        }
    }
}
