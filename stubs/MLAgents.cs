// Stand-in for Unity ML-Agents, which only Unity's registry serves, and for UnityEngine.AI, of which only the namespace is used.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.AI { }

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour { }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        public readonly List<float> observations = new();
        public void AddObservation(bool observation) => observations.Add(observation ? 1 : 0);
        public void AddObservation(Vector3 observation) => observations.AddRange(new[] { observation.x, observation.y, observation.z });
        public void AddObservation(Quaternion observation) => observations.AddRange(new[] { observation.x, observation.y, observation.z, observation.w });
    }
}
