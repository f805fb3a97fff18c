/*
 * Sways the cactus bones while a living player is close. CactusWiggle checks players every 0.25 s
 * with CactusMotion.IsNear, whose radius depends on the current near state. Between checks it
 * eases a 0–1 amount toward that state with Blend. It then rotates bones 1 to 5 about Z by Angle,
 * with the phase taken from ZNet time when available and from Time.time otherwise. OnDisable
 * restores the rest pose and clears the state.
 */
using System;
using UnityEngine;

namespace PlantIt
{
    // Hysteresis (4 m enter / 4.5 m exit) and smooth blending so the
    // model doesn't pop back and forth at one radius.
    internal static class CactusMotion
    {
        internal const float EnterRadius = 4f;
        internal const float ExitRadius = 4.5f;

        /// <summary>
        /// Distances are compared squared. A player at 4.3 m gives 18.49, which is outside 16 when
        /// inactive but stays within 20.25 once active.
        /// </summary>
        internal static bool IsNear(float squaredDistance, bool active) =>
            squaredDistance <= (active ? ExitRadius * ExitRadius : EnterRadius * EnterRadius);

        /// <summary>
        /// The amount moves 2.5 per second, so a full blend takes 0.4 s, and a negative deltaTime
        /// is treated as 0. It stops at the target without overshoot: a current of 0.9 with a
        /// deltaTime of 0.1 goes to min(1, 1.15) = 1.
        /// </summary>
        internal static float Blend(float current, bool active, float deltaTime)
        {
            float target = active ? 1f : 0f;
            float speed = Math.Max(0f, deltaTime) * 2.5f;
            return current < target
                ? Math.Min(target, current + speed)
                : Math.Max(target, current - speed);
        }

        /// <summary>
        /// Returns degrees. Bones 1 to 5 get their own amplitude and phase offset, and bones 4 and
        /// 5 share a phase with opposite signs, so they swing as mirrors. Bone 0 and any other
        /// index stay at 0.
        /// </summary>
        internal static float Angle(int bone, double phase, float amount)
        {
            switch (bone)
            {
                case 1: return amount * 8f * (float)Math.Sin(phase);
                case 2: return amount * -12f * (float)Math.Sin(phase - .7);
                case 3: return amount * 8f * (float)Math.Sin(phase - 1.3);
                case 4: return amount * 12f * (float)Math.Sin(phase + .6);
                case 5: return amount * -12f * (float)Math.Sin(phase + .6);
                default: return 0f;
            }
        }
    }

    public sealed class CactusWiggle : MonoBehaviour
    {
        private Transform[] bones;
        private ZNetView view;
        private bool near;
        private float amount;
        private float nextScan;

        /// <summary>
        /// Disables itself when there is no graphics device or no skinned renderer in the children.
        /// </summary>
        private void Start()
        {
            if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null)
            {
                enabled = false;
                return;
            }
            view = GetComponent<ZNetView>();
            SkinnedMeshRenderer renderer = GetComponentInChildren<SkinnedMeshRenderer>();
            if (!renderer)
            {
                enabled = false;
                return;
            }
            bones = renderer.bones;
        }

        private void Update()
        {
            if (bones == null || !view || !view.IsValid())
            {
                return;
            }
            // The near state is held between checks.
            if (Time.time >= nextScan)
            {
                nextScan = Time.time + 0.25f;
                bool found = false;
                foreach (Player player in Player.GetAllPlayers())
                {
                    if (player && !player.IsDead() &&
                        CactusMotion.IsNear((player.transform.position - transform.position).sqrMagnitude, near))
                    {
                        found = true;
                        break;
                    }
                }
                near = found;
            }
            // Skip recomputing angles for unchanged poses.
            if (!near && amount <= 0)
            {
                return;
            }
            amount = CactusMotion.Blend(amount, near, Time.deltaTime);
            // The rate of 1.25π rad/s gives one full sway every 1.6 s.
            double phase = (ZNet.instance ? ZNet.instance.GetTimeSeconds() : Time.time) * (Math.PI * 1.25);
            // Starting at 1 leaves the root bone unrotated.
            for (int i = 1; i < bones.Length; i++)
            {
                bones[i].localRotation = Quaternion.Euler(0f, 0f, CactusMotion.Angle(i, phase, amount));
            }
        }

        /// <summary>
        /// Restores the bones to identity and zeroes amount, so the model rests unrotated while
        /// disabled and blends in from zero when re-enabled.
        /// </summary>
        private void OnDisable()
        {
            if (bones != null)
            {
                for (int i = 1; i < bones.Length; i++)
                {
                    if (bones[i])
                    {
                        bones[i].localRotation = Quaternion.identity;
                    }
                }
            }
            amount = 0f;
            near = false;
        }
    }
}
