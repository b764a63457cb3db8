/*
 * Draws thin black divider lines across a bar, one at each step of numCountPerDash out of
 * totalCount. It first destroys any earlier lines.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProgressBarDash : MonoBehaviour
{
	private static readonly float DashWidth = 2f;

	public void Construct(int totalCount, int numCountPerDash)
	{
		float fullWidth = GetComponent<RectTransform>().rect.width;
		float posWeight = 0f;
		float widthWeight = (float)numCountPerDash / totalCount;

		transform.DestroyChildren();

		// A line is drawn only while more than one step remains, so no line sits at the right end.
		// For example, total 10 with step 3 draws lines at 0.3, 0.6 and 0.9 of the width.
		for (; totalCount > numCountPerDash; totalCount -= numCountPerDash)
		{
			posWeight += widthWeight;
			SpawnDash(fullWidth * posWeight);
		}
	}

	private void SpawnDash(float posX)
	{
		RectTransform line = new GameObject("Line", typeof(RectTransform)).GetComponent<RectTransform>();
		Image lineImage = line.gameObject.AddComponent<Image>();
		lineImage.color = Color.black;
		lineImage.sprite = SingletonScriptableObject<SpriteFactory>.Instance.Pixel;
		lineImage.raycastTarget = false;

		line.SetParent(transform);
		line.sizeDelta = new Vector2(DashWidth, GetComponent<RectTransform>().rect.height);

		line.anchorMin = new Vector2(0, 0.5f);
		line.anchorMax = new Vector2(0, 0.5f);
		line.anchoredPosition3D = new Vector3(posX, 0, 0);
		line.localScale = Vector3.one;
	}
}
