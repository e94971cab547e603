/*
 * Also runs in edit mode: ticking ResetPP deletes all ZPlayerPrefs once and then unticks itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResetPlayerPrefs : MonoBehaviour
{
    public bool ResetPP;

    void Update()
    {
        if (ResetPP)
        {
            ZPlayerPrefs.DeleteAll();
            ResetPP = false;
        }
    }
}
