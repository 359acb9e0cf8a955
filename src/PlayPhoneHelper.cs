/*
 * Empty MonoBehaviour that PlayPhoneIAPService attaches to a new scene object.
 */
using UnityEngine;

public class PlayPhoneHelper : MonoBehaviour {
}
