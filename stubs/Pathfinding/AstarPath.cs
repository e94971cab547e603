// Stand-in for the Pathfinding package (AstarPath and its grid graph): the game only asks it to
// rescan; nothing reads the graph, and the ships steer with the NavMeshAgent stand-in.
using UnityEngine;

namespace Pathfinding
{
    public class NavGraph { public int Scans; }
    public class GridGraph : NavGraph { }
    public class AstarData { public GridGraph gridGraph = new GridGraph(); }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public Pathfinding.AstarData data = new Pathfinding.AstarData();
    void Awake() { active = this; }
    public void Scan(Pathfinding.NavGraph graph) { graph.Scans++; }
    public void UpdateGraphs(Bounds bounds) { data.gridGraph.Scans++; }
}
