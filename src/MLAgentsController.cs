using Unity.MLAgents;
using UnityEngine;

public class NavMetrics
{
    public int numInterventions;
}

public class MLAgentsController : Agent
{
    //half-width of the play area, as of a default Unity plane
    public float areaHalfWidth = 5f;
    public NavMetrics navMetrics = new NavMetrics();

    //positions inside the play area fall within [-1, 1]
    public Vector3 NormalizeCoords(Vector3 coords)
    {
        return coords / areaHalfWidth;
    }
}
