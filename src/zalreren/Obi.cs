/*
 * Builds the border strips around the letterboxed play area, choosing top and bottom or left and
 * right strips according to the screen orientation that the camera control computed.
 */
using UnityEngine;


namespace zalreren
{
	public class Obi : MonoBehaviour {

		public GameObject LRObiPrefab;
		public GameObject TBObiPrefab;

		float obiSize = 0.355f;
		
		float verOffsetY = 1.455f;

		float horOffsetX = 1.505f;

		float obiOffsetZ = 20.0f;

		// Use this for initialization
		void Start () {

			MainCameraControl mainCamera = GameObject.Find("Main Camera").GetComponent<MainCameraControl>();

			// Relies on MainCameraControl.Awake having already set this flag on the main camera.
			if (mainCamera.IsVerticalScreen ()) {
				

				// Five strips per side are stacked outward by obiSize: i=0 sits at ±1.455 and i=4
				// at ±2.875 on y, parented to this object at local z 20.
				for (int i = 0; i < 5; i++) {
					GameObject bottomObi = Instantiate(TBObiPrefab) as GameObject;
					bottomObi.transform.parent = transform;
					bottomObi.transform.localPosition = new Vector3(0, -verOffsetY-(i*obiSize), obiOffsetZ);

					GameObject topObi = Instantiate(TBObiPrefab) as GameObject;
					topObi.transform.parent = transform;
					topObi.transform.localPosition = new Vector3(0, verOffsetY+(i*obiSize), obiOffsetZ);
				}

				
			} else {
				
				
				// The same stacking runs on x, starting at ±1.505 and reaching ±2.925 for i=4.
				for (int i = 0; i < 5; i++) {
					GameObject rightObi = Instantiate(LRObiPrefab) as GameObject;
					rightObi.transform.parent = transform;
					rightObi.transform.localPosition = new Vector3(horOffsetX+(i*obiSize), 0, obiOffsetZ);
					
					GameObject leftObi = Instantiate(LRObiPrefab) as GameObject;
					leftObi.transform.parent = transform;
					leftObi.transform.localPosition = new Vector3(-horOffsetX-(i*obiSize), 0, obiOffsetZ);
				}
				

			}
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
