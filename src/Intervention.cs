using Unity.MLAgents;
using Unity.MLAgents.Sensors;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Intervention : MonoBehaviour
{
    //Intervener represents the performer that displays the intervention behaviors
    //It is visually a copy of the body type agent
    //Can be selected from the editor to inject interventions
    
    
    //These are the human emulators performing interventions
    //Each has pre-defined demonstrations of intervnetions specific to the intervention
    //After spawning the body and hand objects, we assign animations from the chosen demonstrations
    public GameObject interventionModel;
    GameObject activeInterventionGO;
    public List<AnimationClip> interventionBodyDemosTrain;
    public List<AnimationClip> interventionBodyDemosTest;
    public List<AnimationClip> interventionHandDemosTrain;
    public List<AnimationClip> interventionHandDemosTest;
    public AnimationClip bodyDemoInPlay;
    public AnimationClip handDemoInPlay;
    public bool interventionInPlay;
    public bool requireIntervention;

    //gestures to observe from the human emulator
    public GameObject humanEmulatorGameObject;
    /// <summary>
    /// Changing this list changes the observation size the agent was trained with.
    /// </summary>
    public static string[] trackedJoints =
    {   "Hips",                                                     //0 
        "LeftUpLeg", "RightUpLeg", "LeftLeg", "RightLeg",           //1
        "LeftFoot", "RightFoot", "Spine",                           //2
        "LeftShoulder", "RightShoulder",                            //3    
        "LeftArm", "RightArm", "LeftForeArm", "RightForeArm",       //4
        "LeftHand", "RightHand", "Neck"
    };
    List<Transform> observedGestureTs = new List<Transform>();

    //gestures to observe from the intervener
    GameObject interventionGameObject;
    public Transform humanEmulatorHipT; //Hips
    Transform interventionHipT;
    List<Transform> observedInterventionTs = new List<Transform>();

    //animation variables
    AnimatorOverrideController bodyOverrideController;
    AnimatorOverrideController handOverrideController;
    RuntimeAnimatorController bodyAnimatorController;
    RuntimeAnimatorController handAnimatorController;
    Animator bodyAnimator;  //NPC animator controller
    Animator handAnimator;  //NPC animator controller

    MLAgentsController agent;




    void Awake()
    {
        // Joints are found by name across the whole scene. Each name must match an active object,
        // and the array order fixes the observation order.
        foreach (var item in trackedJoints)
        {
            observedGestureTs.Add(GameObject.Find(item).transform);
        }

        bodyAnimator = GetComponent<Animator>();
        handAnimator = GameObject.Find("RiggedHandRight").GetComponent<Animator>();

        //cache the original animations
        bodyOverrideController = new AnimatorOverrideController(bodyAnimator.runtimeAnimatorController);
        handOverrideController = new AnimatorOverrideController(handAnimator.runtimeAnimatorController);

        agent = FindObjectOfType<MLAgentsController>();
    }

    public void SpawnInterventionModel(Vector3 position)
    {
        activeInterventionGO = Instantiate(interventionModel, position, Quaternion.identity);
        interventionGameObject = activeInterventionGO;

        //the copy's joints by name, in trackedJoints order
        var joints = new List<Transform>(activeInterventionGO.GetComponentsInChildren<Transform>());
        interventionHipT = joints.Find(t => t.gameObject.name == "Hips");
        observedInterventionTs.Clear();
        foreach (var item in trackedJoints)
        {
            observedInterventionTs.Add(joints.Find(t => t.gameObject.name == item));
        }
    }

    public void SetupDemo(bool useNewGestures)
    {
        //if SETTING intervention demo
        if (requireIntervention && !interventionInPlay)
        {
            //cache the original animations
            bodyAnimatorController = bodyAnimator.runtimeAnimatorController;
            handAnimatorController = handAnimator.runtimeAnimatorController;

            //assign clips to animators
            bodyAnimator.runtimeAnimatorController = bodyOverrideController;
            handAnimator.runtimeAnimatorController = handOverrideController;

            var tempBodyGestures = useNewGestures ? interventionBodyDemosTest : interventionBodyDemosTrain;
            var tempHandGestures = useNewGestures ? interventionHandDemosTest : interventionHandDemosTrain;
            // One index picks both clips, so the body and hand lists must be paired by position
            // and the hand list must be at least as long. An empty body list gives index 0, and
            // the lookup then throws.
            int rand = Random.Range(0, tempBodyGestures.Count);

            // This clip stays set after the demo is unset until the next activation replaces it.
            bodyDemoInPlay = tempBodyGestures[rand];
            handDemoInPlay = tempHandGestures[rand];

            bodyOverrideController["HumanoidIdle"] = bodyDemoInPlay;
            handOverrideController["HumanoidIdle"] = handDemoInPlay;

            interventionInPlay = true;

            agent.navMetrics.numInterventions++;
        }
        //if UNSETTING intervention demo
        else if (!requireIntervention && interventionInPlay)
        {
            //restore the original animations
            bodyAnimator.runtimeAnimatorController = bodyAnimatorController;
            handAnimator.runtimeAnimatorController = handAnimatorController;

            interventionInPlay = false;
        }
    }

    /// <summary>
    /// Size per call: 3 + 3 positions, 17 joints × 4 quaternion floats = 68, then 3 + 3 relative
    /// positions, for 80 floats in all.
    /// </summary>
    public void TakeGestureSnapshot(VectorSensor sensor)
    {
        sensor.AddObservation(agent.NormalizeCoords(humanEmulatorGameObject.transform.position));
        sensor.AddObservation(agent.NormalizeCoords(humanEmulatorHipT.transform.position));

        //add joint rotations
        foreach (var item in observedGestureTs)
        {
            // Rotations are world-space quaternions, 4 floats each, taken as they are without
            // normalizing.
            sensor.AddObservation(item.rotation);
        }

        //relative position of the emulator
        sensor.AddObservation(agent.NormalizeCoords(humanEmulatorGameObject.transform.position - agent.transform.position));
        //relative position of the emulator's hips
        sensor.AddObservation(agent.NormalizeCoords(humanEmulatorHipT.transform.position - agent.transform.position));
	}

    public void TakeInterventionSnapshot(VectorSensor sensor)
    {
        //intervention status (NPC)
        sensor.AddObservation(interventionInPlay);
         
        //NPC position
        sensor.AddObservation(agent.NormalizeCoords(interventionGameObject.transform.position));
        sensor.AddObservation(agent.NormalizeCoords(interventionHipT.transform.position));

        //observed gesture
        foreach (var item in observedInterventionTs)
        {
            sensor.AddObservation(item.rotation);
        }

        //relative position of the intervener
        sensor.AddObservation(agent.NormalizeCoords(interventionGameObject.transform.position - agent.transform.position));
        //relative position of the intervener's hips
        sensor.AddObservation(agent.NormalizeCoords(interventionHipT.transform.position - agent.transform.position));
    }
}
