using UnityEngine;

namespace Dismount.Vehicular
{
    /// <summary>
    /// A car's engine data, as CarEngineSim reads it
    /// </summary>
    public class Car : MonoBehaviour
    {
        /// <summary>
        /// Torque over rpm, both as 0..1: rpm of curveMaxRpm, torque of curveMaxTorque
        /// </summary>
        public AnimationCurve engineOutputTorque;
        public float curveMaxRpm = 8000;
        public float curveMaxTorque = 10;

        //throttle that holds the engine at idle
        public float idleThrottle = 0.2f;
        public float stallRpm = 500;
        public float engineFrictionCoefficient = 1;

        //negative: no limiter
        public float limiterRpm = -1;
        public float limiterWidth = 500;

        public bool canStall;
        public float antiStallAssist = 1;

        //0..1, 1 freezes rpm
        public float engineInertia = 0.5f;
    }
}
