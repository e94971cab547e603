/*
 * A Button whose Interactable property reads and writes interactable.
 */
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class UIButton : Button
    {
        public bool Interactable
        {
            get { return interactable; }
            set { interactable = value; }
        }
    }
}
