using UnityEngine;

/// <summary>
/// Store manager slot of the shop controller; the store itself runs through UnityStoreListener.
/// </summary>
public class UnityStoreManager : MonoBehaviour
{
}
