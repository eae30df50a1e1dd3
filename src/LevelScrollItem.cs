/*
 * Configures a level-list button with its star sprites, level label and lock state.
 */
using UnityEngine;

public class LevelScrollItem : MonoBehaviour {
	public UILabel lvlNumber;
	public UISprite LockSprite;
	public ButtonMessage message;
	
	public UISprite[] stars;
	public string activeSpriteName;
	public string passiveSpriteName;
	
	private LevelData m_data;

	public void Setup(LevelData data) {
		// The first starsCount sprites are active: 2 stars across 3 sprites gives two active and
		// one passive.
		for (int i = 0; i < stars.Length; i++) {
			if (i < data.starsCount) {
				stars[i].spriteName = activeSpriteName;
			} else {
				stars[i].spriteName = passiveSpriteName;
			}
		}
		lvlNumber.text = data.levelNumber.ToString();
		if (!data.isLoked) {
			LockSprite.gameObject.SetActive(false);
			// ButtonMessage passes this string on click as the level to load.
			message.message = data.levelNumber.ToString();
		} else {
			LockSprite.gameObject.SetActive(true);
			// With no target, ButtonMessage's OnClick does nothing, so locked levels can't be
			// chosen.
			message.target = null;
		}
	}
}
