/*
 * Each frame, rescales a GUIText font against a 600 by 450 reference resolution, using the size
 * read in Awake as the base.
 */
using UnityEngine;

/// <summary>
/// ゲームの解像度に合わせて、GUITextのフォントサイズを変更するクラス
/// </summary>
[RequireComponent(typeof(GUIText))]
public class UbhAutoScaleGUIText : MonoBehaviour
{
	private GUIText _GuiText;
	private float _OrgFontSize;

	void Awake() {
		_GuiText = GetComponent<GUIText>();
		_OrgFontSize = _GuiText.fontSize;
	}

	void Update() {
		float rateW = (float)Screen.width / 600;
		float rateH = (float)Screen.height / 450;
		// Landscape screens scale by height. At 1200x900, rateH is 2, so a font of 20 becomes 40;
		// the cast to int truncates.
		float rate = (Screen.height < Screen.width) ? rateH : rateW;
		_GuiText.fontSize = (int)(_OrgFontSize * rate);
	}
}
