/*
 * Holds the credit window's back button, looked up by child name at Start.
 */
using UnityEngine;

namespace submit
{
public class subCreditWindow : MonoBehaviour {

    public GameObject buttonBack;

	// Use this for initialization
	void Start () {
        buttonBack = transform.FindChild("Button_Back").gameObject;
	}
}
}
