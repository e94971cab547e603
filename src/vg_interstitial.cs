/*
 * GBundleId returns the app's identifier from Application.identifier.
 */
using UnityEngine;

public static class vg_interstitial
{
    public static string GBundleId
    {
        get { return Application.identifier; }
    }
}
