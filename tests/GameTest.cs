using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using RoR2;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the engine stand-in's one scene and the plug-in's statics, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Riven.Tests
{
    // A session as the example plays it: the plug-in loaded once as the mod loader loads it, the
    // server with the local player's network user, and Riven spawned; what a test spawns goes after it.
    public abstract class GameTest : IDisposable
    {
        private readonly List<Object> spawned = new List<Object>();
        protected readonly GameObject riven;

        protected GameTest()
        {
            Host.LoadPlugin();
            this.Track(Host.StartServer().gameObject);
            this.riven = this.Track(Host.SpawnRiven());
        }

        protected float DamageStat => this.riven.GetComponent<CharacterBody>().damage;

        protected T Track<T>(T spawnedObject) where T : Object
        {
            this.spawned.Add(spawnedObject);
            return spawnedObject;
        }

        protected GameObject SpawnEnemy(float distance) => this.Track(Host.SpawnDoppelganger(distance));

        protected GameObject SpawnBody(Vector3 position, TeamIndex team) => this.Track(Host.Spawn(Host.Survivor().bodyPrefab, position, 0f, team));

        // Presses the skill, then lets the seconds pass.
        protected bool Press(string slot, float seconds = 1f)
        {
            bool taken = Host.Skill(this.riven, slot).ExecuteIfReady();
            Simulation.Step(seconds);
            return taken;
        }

        protected int SoundCount(uint eventId) => AkSoundEngine.postedEvents.Count(sound => sound.Key == eventId && sound.Value == this.riven);

        public void Dispose() => this.spawned.ForEach(Object.Destroy);
    }
}
