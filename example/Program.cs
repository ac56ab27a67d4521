/*
 * Builds a small scene of stub objects in place of a running Unity scene and drives an
 * Intervention through it. BuildScene creates an emulator body and an intervention model, each
 * with one child per tracked joint. It also creates a right hand and an intervener, each with a
 * named animator controller, and an agent, then wires them into the Intervention component. Main
 * switches intervention on, sets up a demo, and prints the clip names, the agent's intervention
 * count and two sensor snapshots. It then switches intervention off and prints the body
 * controller's name.
 */
using System.Collections.Generic;
using Unity.MLAgents.Sensors;
using UnityEngine;
using static System.Console;

//plays Unity's part
public static class Example
{
    static GameObject Body(string name, Vector3 position)
    {
        var body = new GameObject(name);
        body.transform.position = position;
        foreach (var joint in Intervention.trackedJoints)
        {
            var t = new GameObject(joint).transform;
            // Every joint sits one unit above its body, so the emulator at (2, 0, 3) gets joints
            // at (2, 1, 3), which SetParent keeps as a local offset of (0, 1, 0).
            t.position = position + new Vector3(0, 1, 0);
            t.SetParent(body.transform);
        }
        return body;
    }

    static List<AnimationClip> Clips(string name) => new() { new() { name = name + 0 }, new() { name = name + 1 } };

    public static Intervention BuildScene()
    {
        var emulator = Body("HumanEmulator", new Vector3(2, 0, 3));
        new GameObject("RiggedHandRight").AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Hand" };
        new GameObject("Agent").AddComponent<MLAgentsController>().transform.position = new Vector3(-1, 0, 1);
        var intervener = new GameObject("Intervener");
        intervener.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Body" };
        var intervention = intervener.AddComponent<Intervention>();
        intervention.humanEmulatorGameObject = emulator;
        // Find runs before the model body on the next line exists, so a Hips match can only be the
        // emulator's joint.
        intervention.humanEmulatorHipT = GameObject.Find("Hips").transform;
        intervention.interventionModel = Body("InterventionModel", new Vector3());
        intervention.interventionBodyDemosTrain = Clips("BodyTrain");
        intervention.interventionBodyDemosTest = Clips("BodyTest");
        intervention.interventionHandDemosTrain = Clips("HandTrain");
        intervention.interventionHandDemosTest = Clips("HandTest");
        return intervention;
    }

    public static float[] Snapshot(System.Action<VectorSensor> take)
    {
        var sensor = new VectorSensor();
        take(sensor);
        return sensor.observations.ToArray();
    }

    static void Print(string name, float[] floats) => WriteLine($"{name} snapshot, {floats.Length} floats: {string.Join(" ", floats)}");

    public static void Main()
    {
        var intervention = BuildScene();
        intervention.requireIntervention = true;
        intervention.SetupDemo(false);
        var interventions = Object.FindObjectOfType<MLAgentsController>().navMetrics.numInterventions;
        WriteLine($"demo set: {intervention.bodyDemoInPlay.name}, {intervention.handDemoInPlay.name}; interventions: {interventions}");
        Print("gesture", Snapshot(intervention.TakeGestureSnapshot));
        intervention.SpawnInterventionModel(new Vector3(4, 0, -2));
        Print("intervention", Snapshot(intervention.TakeInterventionSnapshot));

        intervention.requireIntervention = false;
        intervention.SetupDemo(false);
        WriteLine($"demo unset, controller back: {intervention.GetComponent<Animator>().runtimeAnimatorController.name}");
    }
}
