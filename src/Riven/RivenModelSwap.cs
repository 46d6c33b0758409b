/*
 * A component with private direction, body and motor fields that nothing here assigns; its Start
 * method is empty.
 */
using UnityEngine;
using RoR2;
using static RoR2.CameraTargetParams;
using KinematicCharacterController;
using RoR2.Projectile;
using RoR2.Orbs;
using EntityStates.Merc;

namespace Riven
{
    public class RivenModelSwap : MonoBehaviour
    {
        private CharacterDirection direction;
        private CharacterBody self;
        private CharacterMotor motor;
        void Start()
        {
 
        }
    }
}
