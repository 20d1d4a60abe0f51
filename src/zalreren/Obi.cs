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

			if (mainCamera.IsVerticalScreen ()) {
				

				for (int i = 0; i < 5; i++) {
					GameObject obj = Instantiate(TBObiPrefab) as GameObject;
					obj.transform.parent = transform;
					obj.transform.localPosition = new Vector3(0, -verOffsetY-(i*obiSize), obiOffsetZ);

					GameObject obj2 = Instantiate(TBObiPrefab) as GameObject;
					obj2.transform.parent = transform;
					obj2.transform.localPosition = new Vector3(0, verOffsetY+(i*obiSize), obiOffsetZ);
				}

				
			} else {
				
				
				for (int i = 0; i < 5; i++) {
					GameObject obj = Instantiate(LRObiPrefab) as GameObject;
					obj.transform.parent = transform;
					obj.transform.localPosition = new Vector3(horOffsetX+(i*obiSize), 0, obiOffsetZ);
					
					GameObject obj2 = Instantiate(LRObiPrefab) as GameObject;
					obj2.transform.parent = transform;
					obj2.transform.localPosition = new Vector3(-horOffsetX-(i*obiSize), 0, obiOffsetZ);
				}
				

			}
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
