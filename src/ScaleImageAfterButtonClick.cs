/*
 * Plain data holder pairing a button with an image, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleImageAfterButtonClick
{
	public Button button;
	public Image image;
}
