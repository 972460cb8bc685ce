using UnityEngine;

/// <summary>
/// Opens and closes a shop's selector view.
/// </summary>
public class ExampleOpenSelector : MonoBehaviour
{
	public CharacterSelectionController m_SelectionController;
	// The view: the carousel with its shop controller and labels.
	public GameObject m_SelectorView;

	public void OpenView () {
		m_SelectorView.SetActive (true);
	}

	public void CloseView () {
		m_SelectorView.SetActive (false);
	}

	public GameObject GetSelectedCharacter () {
		return m_SelectionController.swipeMenu3DController.obj [m_SelectionController.GetSelectedObjectIndex ()].gameObject;
	}
}
