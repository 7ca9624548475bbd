/*
 * Shakes the main camera on request and exposes the player object and a particle flag as statics.
 * Shake stores the strength, repeats BeginShake every 0.01 s and schedules StopShake after the
 * given length. StopShake cancels every pending BeginShake repeat and puts the camera back at its
 * local origin.
 */
using ChromaCore.Game;
using ChromaCore.Menus;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ChromaCore.Player
{
    public class Manager: MonoBehaviour
    {
        public Camera mainCam;
        /// <summary>
        /// Set in Start to this component's object, so it is null until that Start has run.
        /// </summary>
        public static GameObject player;
        private float shakeAmount;
        public static bool enableParticles;
        public ParticleSystem deathParticles;
        public ParticleSystem deathParticles2;
        public Game.LevelManager manager;

        private void Start()
        {
            player = gameObject;
        }

        private void Awake()
        {
            if (mainCam == null)
                mainCam = Camera.main;
        }

        public void Shake(float amount, float lenght)
        {
            shakeAmount = amount;
            InvokeRepeating("BeginShake", 0, .01f);
            Invoke("StopShake", lenght);
        }

        void BeginShake()
        {
            if (shakeAmount > 0)
            {
                Vector3 camPos = mainCam.transform.position;

                // Random.value lies in [0, 1], so the offset lies in [-amount, amount]; with
                // amount 0.2 and value 0.75 it is 0.1. Offsets add to the current position, so
                // they build on each other until StopShake.
                float offsetX = Random.value * shakeAmount * 2 - shakeAmount;
                float offsetY = Random.value * shakeAmount * 2 - shakeAmount;

                camPos.x += offsetX;
                camPos.y += offsetY;

                mainCam.transform.position = camPos;
            }
        }

        void StopShake()
        {
            CancelInvoke("BeginShake");
            mainCam.transform.localPosition = Vector3.zero;
        }
    }
}
