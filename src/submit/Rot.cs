/*
 * Rotates its object by -3 degrees about z each frame, so spin speed follows frame rate.
 */
using UnityEngine;

namespace submit{
	public class Rot : MonoBehaviour {
		void Update () {
			transform.Rotate(Vector3.forward * -3);
		}
	}
}
