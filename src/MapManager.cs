/*
 * Keeps one instance per scene and refreshes the A* pathfinding grid. It either updates the region
 * inside one object's collider bounds or rescans the whole grid graph. A full rescan raises
 * MapUpdated at the end of that frame, and the B key triggers one.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class MapManager : MonoBehaviour {
	
	// Variables
	public static MapManager instance;

	// On Load
	void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/*
	* Event Manager Catagories 
	*/
	#region Event Manager Catagories

	void OnEnable()
	{

	}

	void OnDisable()
	{

	}

	// Use this for initialization
	void Start () 
	{
		
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.B))
		{
			UpdateGridMapFull();
		}
	}
	#endregion

	public static void UpdateGridMapPart(GameObject Obj)
	{
		AstarPath.active.UpdateGraphs(Obj.GetComponent<Collider>().bounds);
	}

	public static void UpdateGridMapFull()
	{
		GridGraph graph = AstarPath.active.data.gridGraph;
		AstarPath.active.Scan(graph);
		// Static methods cannot start coroutines, so the stored instance runs it.
		instance.StartCoroutine(updateMap());
	}

	public static IEnumerator updateMap()
	{
		yield return new WaitForEndOfFrame();
		EventManager.MapUpdated();
	}
}
