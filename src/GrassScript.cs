/*
 * Declares a behaviour with no fields or methods, so Host.Step finds nothing on it to call.
 */
using UnityEngine;

[System.Serializable]
public class GrassScript : MonoBehaviour {
}
