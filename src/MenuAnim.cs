/*
 * Slides a UI panel between startPos and endPos, swapping two buttons so only the one for the
 * opposite move is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuAnim : MonoBehaviour
{

	public GameObject InButton;
	public GameObject OutButton;

	public RectTransform menu;
	
	/// <summary>
	/// False eases the menu toward startPos, true toward endPos.
	/// </summary>
	public bool direction;

	public Vector3 startPos;
	public Vector3 endPos = new Vector3(100, 100, 0);
	[Range(0.001f, 2.0f)]
	public float speed = 1;

	public void MenuIn()
	{
		direction = false;
		InButton.SetActive(false);
		OutButton.SetActive(true);
	}
	public void MenuOut()
	{
		direction = true;
		InButton.SetActive(true);
		OutButton.SetActive(false);
	}

	void Update()
	{
		if (direction == false)
		{
			// Each frame covers speed/2 of the remaining distance, which gives an easing curve;
			// with speed 1, going from x 0 toward 100, the panel reaches 50, 75 and 87.5 on
			// successive frames.
			menu.anchoredPosition3D = new Vector3(menu.anchoredPosition3D.x - ((menu.anchoredPosition3D.x - startPos.x) / 2 * speed),
												menu.anchoredPosition3D.y - ((menu.anchoredPosition3D.y - startPos.y) / 2 * speed),
												menu.anchoredPosition3D.z - ((menu.anchoredPosition3D.z - startPos.z) / 2 * speed));
		}
		else
		{
			menu.anchoredPosition3D = new Vector3(menu.anchoredPosition3D.x + ((endPos.x - menu.anchoredPosition3D.x) / 2 * speed),
												menu.anchoredPosition3D.y + ((endPos.y - menu.anchoredPosition3D.y) / 2 * speed),
												menu.anchoredPosition3D.z + ((endPos.z - menu.anchoredPosition3D.z) / 2 * speed));
		}

	}

	public void MissionSelectInfoReset()
    {
		menu.anchoredPosition3D = startPos;
    }
}
