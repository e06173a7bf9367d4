/*
 * Extension returning a RectTransform's rect height, which ScrollContent uses to stack children.
 */
using UnityEngine;

public static class RectTransformExtensions
{
	public static float GetHeight(this RectTransform rectTransform)
	{
		return rectTransform.rect.height;
	}
}
