using UnityEngine;
using Prime31;

/// <summary>
/// One item of a shop: its prices, its name, its character object and its lock state, which is
/// saved under the item's own prefs name (0 locked, 1 unlocked).
/// </summary>
public class ExampleShopItem : MonoBehaviour
{
	public int lockState = 0;
	public int costToUnlock;
	public float moneyCostToUnlock;
	public string m_Name = string.Empty;
	// Shown in its own colour when unlocked, in the shop's unavailable colour when locked.
	public GameObject m_CharacterObject;

	Color initialColor;

	void Awake () {
		initialColor = m_CharacterObject.GetComponent<Renderer> ().material.color;
	}

	public string GetPlayerPrefsName () {
		return "ShopItemLockState_" + gameObject.name;
	}

	// Reads the saved lock state; without one the scene's value stays.
	public void CheckLockState () {
		if (P31Prefs.hasKey (GetPlayerPrefsName ())) {
			lockState = P31Prefs.getInt (GetPlayerPrefsName ());
		}
	}

	public void EnableInitialColor () {
		m_CharacterObject.GetComponent<Renderer> ().material.color = initialColor;
	}
}
