/*
 * Checks Intervention against the scene that Example.BuildScene builds once and keeps in static
 * fields, so every test reads and changes the same objects. AssertSnapshot compares a span of
 * sensor floats with positions normalized by the agent's areaHalfWidth and with one joint's
 * rotation. The tests cover three things: the emulator snapshot, demo setup and reset on both
 * animators together with the intervention count, and the snapshot of spawned copies of the
 * intervention model.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

//one scene per process, as in Unity
public class InterventionTests
{
    static readonly Intervention intervention = Example.BuildScene();
    /// <summary>
    /// Static fields initialize in textual order, so the scene already exists when this lookup
    /// runs.
    /// </summary>
    static readonly MLAgentsController agent = GameObject.Find("Agent").GetComponent<MLAgentsController>();
    static InterventionTests() { } //builds the scene before a test runs

    //from `at`: body and hips positions, joint rotations in trackedJoints order, both positions relative to the agent
    static void AssertSnapshot(float[] floats, int at, Vector3 body, Vector3 hips, string joint, Quaternion rotation)
    {
        var agentPosition = agent.transform.position;
        var positions = new[] { body, hips, body - agentPosition, hips - agentPosition };
        // The first six floats must be the absolute positions, and the floats from at + 74 to the
        // end must be the agent-relative ones. With the emulator at (2, 0, 3), the agent at (-1,
        // 0, 1) and a half-width of 5, the relative body position is (0.6, 0, 0.4).
        Assert.Equal(positions.SelectMany(p => new[] { p.x, p.y, p.z }).Select(f => f / agent.areaHalfWidth), floats[at..(at + 6)].Concat(floats[(at + 74)..]));
        at += 6 + 4 * Array.IndexOf(Intervention.trackedJoints, joint);
        Assert.Equal(new[] { rotation.x, rotation.y, rotation.z, rotation.w }, floats[at..(at + 4)]);
    }

    [Fact]
    public void GestureSnapshotTakesTheEmulator()
    {
        var rotation = GameObject.Find("LeftForeArm").transform.rotation = new Quaternion(0.1f, 0.2f, 0.3f, 0.9f);
        var floats = Example.Snapshot(intervention.TakeGestureSnapshot);
        AssertSnapshot(floats, 0, intervention.humanEmulatorGameObject.transform.position, intervention.humanEmulatorHipT.position, "LeftForeArm", rotation);
    }

    [Fact]
    public void DemoSetsPairedClipsOnceAndUnsettingRestoresTheControllers()
    {
        var body = intervention.GetComponent<Animator>();
        var hand = GameObject.Find("RiggedHandRight").GetComponent<Animator>();
        int count = agent.navMetrics.numInterventions;

        intervention.requireIntervention = true;
        intervention.SetupDemo(true);
        var clip = intervention.bodyDemoInPlay;
        // The expected hand clip is the one at the body clip's index in the test lists, matching
        // the true argument.
        var handClip = intervention.interventionHandDemosTest[intervention.interventionBodyDemosTest.IndexOf(clip)];
        Assert.Same(clip, ((AnimatorOverrideController)body.runtimeAnimatorController)["HumanoidIdle"]);
        Assert.Same(handClip, ((AnimatorOverrideController)hand.runtimeAnimatorController)["HumanoidIdle"]);

        intervention.SetupDemo(false);
        Assert.Same(clip, intervention.bodyDemoInPlay);
        Assert.Equal(count + 1, agent.navMetrics.numInterventions);

        intervention.requireIntervention = false;
        intervention.SetupDemo(true);
        Assert.Equal("Body", body.runtimeAnimatorController.name);
        Assert.Equal("Hand", hand.runtimeAnimatorController.name);
    }

    [Fact]
    public void InterventionSnapshotTakesTheLastSpawnedCopy()
    {
        var hand = intervention.interventionModel.GetComponentsInChildren<Transform>().First(t => t.gameObject.name == "RightHand");
        var rotation = hand.rotation = new Quaternion(0.5f, 0.1f, 0.5f, 0.7f);
        intervention.SpawnInterventionModel(new Vector3(9, 9, 9));
        var position = new Vector3(4, 0, -2);
        intervention.SpawnInterventionModel(position);
        // Resetting the model's hand after spawning means the expected rotation can only come from
        // the copy, which kept the earlier one.
        hand.rotation = Quaternion.identity;

        var floats = Example.Snapshot(intervention.TakeInterventionSnapshot);
        Assert.Equal(intervention.interventionInPlay ? 1 : 0, floats[0]);
        AssertSnapshot(floats, 1, position, position + new Vector3(0, 1, 0), "RightHand", rotation);
    }
}
