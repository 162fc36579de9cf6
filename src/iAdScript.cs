/*
 * Declares an empty serializable component with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class iAdScript : MonoBehaviour{

}
