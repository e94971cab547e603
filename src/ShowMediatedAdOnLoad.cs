/*
 * Empty component whose only member is a parameterless constructor with no body.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.LoadingScreen;
using WelbeVel.Pool;
using GoogleMobileAds.Api;

public class ShowMediatedAdOnLoad : MonoBehaviour
{
  public ShowMediatedAdOnLoad()
  {
  
  }
}
