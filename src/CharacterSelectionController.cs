using UnityEngine;
using Prime31;

/// <summary>
/// The selection of a shop's carousel: the item it shows, saved on demand and restored on back.
/// </summary>
public class CharacterSelectionController : MonoBehaviour
{
	public SwipeMenu3DController swipeMenu3DController;
	public string savedIndexPlayerPrefs = "SelectedIndex";

	public int GetSelectedObjectIndex () {
		return swipeMenu3DController.GetSelectedIndex ();
	}

	// -1 saves the item shown now.
	public void SaveSelection (int index) {
		if (index == -1) {
			index = GetSelectedObjectIndex ();
		}
		P31Prefs.setInt (savedIndexPlayerPrefs, index);
	}

	// Back drops the browsing and turns the carousel to the saved item again.
	public void TriggerInput (InputType input) {
		if (input == InputType.back && P31Prefs.hasKey (savedIndexPlayerPrefs)) {
			swipeMenu3DController.SetSelectedIndex (P31Prefs.getInt (savedIndexPlayerPrefs));
		}
	}
}
