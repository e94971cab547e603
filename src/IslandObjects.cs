/*
 * Swaps the border and sea materials at Start to give the map an ice or desert look; otherwise the
 * materials set in the scene stay. In endless mode the choice is random, with three outcomes of
 * which one keeps the defaults. In the campaign the current level decides.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandObjects : MonoBehaviour
{
    [Header("Border Materials")]
    public Material GrassLevel;
    public Material IceLevel;
    public Material DesertLevel;

    [Header("Sea Materials")]
    public Material WaterGrassLevel;
    public Material WaterIceLevel;
    public Material WaterDesertLevel;

    [Header("Objects MeshRenderers")]
    public MeshRenderer seaMesh;

    public List<MeshRenderer> BordersMesh = new List<MeshRenderer>();


    private void Start()
    {
        if (TDGameManager.instance.EndlessMode)
        {
            // The int overload excludes its upper bound, so rand is 0, 1 or 2.
            int rand = Random.Range(0, 3);

            switch (rand)
            {
                case 0:
                    return;
                case 1:
                    for (int i = 0; i < BordersMesh.Count; i++)
                    {
                        BordersMesh[i].material = IceLevel;
                    }

                    seaMesh.material = WaterIceLevel;

                    break;
                case 2:
                    for (int i = 0; i < BordersMesh.Count; i++)
                    {
                        BordersMesh[i].material = DesertLevel;
                    }

                    seaMesh.material = WaterDesertLevel;

                    break;
            }
        }
        else
        {
            // Levels 11–20 get ice and levels 21 and up get desert, except level 31, which keeps
            // the defaults like levels up to 10. For example, 15 gives ice, 25 gives desert, and
            // 31 and 10 stay unchanged.
            int level = LevelDifficulty.instance.CurrentLevel;

            if (level > 10 && level < 21 && level != 31)
            {
                for (int i = 0; i < BordersMesh.Count; i++)
                {
                    BordersMesh[i].material = IceLevel;
                }

                seaMesh.material = WaterIceLevel;
            }
            else if (level > 20 && level != 31)
            {
                for (int i = 0; i < BordersMesh.Count; i++)
                {
                    BordersMesh[i].material = DesertLevel;
                }

                seaMesh.material = WaterDesertLevel;
            }
        }
    }
}
