/*
 * Declares a MonoBehaviour component in the submit namespace with no members.
 */
using UnityEngine;

namespace submit{
public class DebugWindow : MonoBehaviour {
	
}
}
