/*
 * Level-selection view. It rebuilds the grid from the controller's drawList each time it is shown,
 * cloning a template item per level, and forwards the item and button clicks to its controller.
 */
using UnityEngine;

public class LevelSelectionGUI : MonoBehaviour {
	public UIGrid grid;
	public LevelScrollItem scrollItem;
	private LevelSelectionGUICtrl controller;

	public LevelSelectionGUI() {
		
	}
	
	public void Init(LevelSelectionGUICtrl ctrl) {
		controller = ctrl;
	}

	public void UpdateGUI() {
		for (int i = 0; i < grid.transform.childCount; i++) {
			GameObject tmp = grid.transform.GetChild(i).gameObject;
			// Destroy takes effect only at the end of the frame, so deactivating hides old items
			// at once.
			tmp.SetActive(false);
			Destroy(tmp);
		}
		grid.Reposition();
		for (int i = 0; i < controller.drawList.Count; i++) {
			// Level numbers of 0 or below are skipped; level 0 is the one the menus load.
			if (controller.drawList[i].levelNumber <= 0) continue;
			var item = Instantiate(scrollItem.gameObject) as GameObject;
			item.transform.parent = grid.transform;
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			// The name is the level number divided by ten, followed by the number itself: 7
			// becomes "07" and 12 becomes "112".
			item.name = (controller.drawList[i].levelNumber/10).ToString() + controller.drawList[i].levelNumber.ToString();
			// Clones are activated explicitly, so they show even when the template is inactive.
			item.SetActive(true);
			var itemComp = item.GetComponent<LevelScrollItem>();
			itemComp.Setup(controller.drawList[i]);
		}
		grid.Reposition();
	}

	public void LevelSelected(string levelNumber) {
		controller.LevelSelected(levelNumber);
	}

	public void BackButtonPressed() {
		controller.BackButtonPressed();
	}

	public void MoreGamesButtonPressed () {
		controller.MoreGamesButtonPressed();
	}

	public void AdvertisementButtonPressed () {
		controller.AdvertisementButtonPressed();
	}
}
