using UnityEngine;

/// <summary>
/// In-app billing UI slot of the shop controller; the store itself runs through UnityStoreListener.
/// </summary>
public class IABUIManagerWorldyCup : MonoBehaviour
{
}
