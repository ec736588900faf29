// Stand-in for the A* Pathfinding plug-in's path follower, with the field this game added to it.
using UnityEngine;

public class AIPath : MonoBehaviour
{
    public bool waitStuffs;
}
