using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Riven
{
    public class RivenPassiveHandler : MonoBehaviour
    {
        //state of the passive: attack, Q and R combo steps and whether the next basic attack is empowered
        private int currentAttack = 1;
        private int currentQ = 1;
        private int currentR = 1;
        private bool hasEmpoweredAuto = false;
        private bool areEnemiesHitbyAA = false;
        private CharacterDirection direction;
        private CharacterBody body;
        private NetworkIdentity thisInstance;
        private NetworkUser thisUser;
        


        //the functions below are used to decide what animation should be played for riven's attack animations
        public int GetCurrentAttackCount()
        {
            return currentAttack;
        }

        public bool GetEnemiesHit()
        {
            return areEnemiesHitbyAA;
        }

        public void SetEnemiesHit(bool enemiesHit)
        {
            areEnemiesHitbyAA = enemiesHit;
        }

        //The function below is used to keep track of the basic attack and will reset attack back to 1 after it has been performed 2 times
        public void IncrementAttackCount()
        {
            // Cycles 1, 2, 1; any completed basic attack consumes the empowered state.
            if(currentAttack < 2)
            {
                currentAttack++;
                hasEmpoweredAuto = false;
            }
            else
            {
                currentAttack = 1;
                hasEmpoweredAuto = false;
            }
        }

        //The functions below are used keep track of the ability that gets casted after riven performs her first special ability, after the third cast she drops back to Q One
        public void IncrementQCount()
        {
            // Steps 1, 2, 3 then back to 1; every cast empowers the next basic attack. A value
            // outside 1 to 3 is left unchanged.
            switch(currentQ)
            {
                case 1:
                    currentQ++;
                    hasEmpoweredAuto = true;
                break;

                case 2:
                    currentQ++;
                    hasEmpoweredAuto = true;
                break;

                case 3:
                    currentQ = 1;
                    hasEmpoweredAuto = true;
                break;

            }
        }

        public int GetCurrentQCount()
        {
            return currentQ;
        }

        //Below is used to keep track of the ultimate
        public void IncrementRCount()
        {
            // Toggles between 1 and 2.
            if(currentR < 2)
            {
                currentR++;
                hasEmpoweredAuto = true;
            }

            else
                currentR = 1;
            // Runs on every call, so each ultimate cast empowers the next basic attack.
            hasEmpoweredAuto = true;
        }

        public int GetCurrentRCount()
        {
            return currentR;
        }

        //Below is used to empowered Riven's next basic attack
        public bool ChangeEmpoweredAuto()
        {
            hasEmpoweredAuto = true;
            return hasEmpoweredAuto;
        }

        public bool GetEmpoweredAuto()
        {
            return hasEmpoweredAuto;
        }
    }
}
