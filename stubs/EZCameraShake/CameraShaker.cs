// Stand-in for the EZCameraShake package: CameraShaker shakes its own object's local position.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Adds a faded value-noise offset to the local position for each active shake every frame,
    /// then puts the object back where it stood before the first shake; unlike the EZCameraShake
    /// package, it moves position only.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        /// The last CameraShaker that woke.
        public static CameraShaker Instance;

        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        /// <summary>
        /// Never read in this stub; in EZCameraShake, ShakeOnce also turns the rotation by this
        /// amount and returns the shake instance instead of void.
        /// </summary>
        public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

        class Shake
        {
            public float magnitude, roughness, fadeIn, fadeOut, age, tick, seed;
            public Vector3 influence;
        }

        readonly List<Shake> m_Shakes = new List<Shake>();
        Vector3 m_Rest;

        void Awake()
        {
            Instance = this;
        }

        /// Noise of that magnitude (times DefaultPosInfluence) on the local position, reaching full strength
        /// over fadeInTime, then fading to nothing over fadeOutTime; then the object rests where it was.
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            if (m_Shakes.Count == 0) m_Rest = transform.localPosition;
            m_Shakes.Add(new Shake
            {
                magnitude = magnitude, roughness = roughness, fadeIn = fadeInTime, fadeOut = fadeOutTime,
                seed = UnityEngine.Random.Range(0f, 1000f), influence = DefaultPosInfluence,
            });
        }

        void Update()
        {
            if (m_Shakes.Count == 0) return;
            Vector3 offset = Vector3.zero;
            foreach (Shake s in m_Shakes)
            {
                s.age += Time.deltaTime;
                float fade = s.age < s.fadeIn ? s.age / s.fadeIn : s.fadeOut > 0 ? 1 - (s.age - s.fadeIn) / s.fadeOut : 0;
                fade = Mathf.Clamp01(fade);
                s.tick += Time.deltaTime * s.roughness;
                Vector3 n = new Vector3(Noise(s.tick, s.seed), Noise(s.tick, s.seed + 100), Noise(s.tick, s.seed + 200));
                offset += new Vector3(n.x * s.influence.x, n.y * s.influence.y, n.z * s.influence.z) * s.magnitude * fade;
            }
            m_Shakes.RemoveAll(s => s.age >= s.fadeIn + s.fadeOut);
            transform.localPosition = m_Shakes.Count == 0 ? m_Rest : m_Rest + offset;
        }

        /// Smooth value noise in -1..1.
        static float Noise(float t, float seed)
        {
            int i = (int)Math.Floor(t);
            float f = t - i, u = f * f * (3 - 2 * f);
            return Hash(i, seed) + (Hash(i + 1, seed) - Hash(i, seed)) * u;
        }

        static float Hash(int i, float seed)
        {
            double x = Math.Sin(i * 127.1 + seed * 311.7) * 43758.5453;
            return (float)(x - Math.Floor(x)) * 2 - 1;
        }
    }
}
