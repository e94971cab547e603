/*
 * Holds a UI Text and replaces its shown string through SetTextValue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Effects
{
    public class TextShakeEffect : MonoBehaviour
    {
        public Text Text;

        public void SetTextValue(string value)
        {
            Text.text = value;
        }
    }
}
