/*
 * Turns mouse or first-touch input into per-frame touch flags, a flick direction and the object
 * under the pointer, which other scripts poll through the single persistent instance. Update first
 * sets touchOn, then sets touchDown and touchUp, which are true only on the frame the touch starts
 * or ends. It then tracks a start point on the conveyor layer to derive a normalized flick vector,
 * and finally raycasts for the touched object. Readers see the values from the most recent Update,
 * and GetFlickDir maps the flick vector to one of four directions.
 */
using UnityEngine;

namespace zalreren
{
	public class InputManager : SingletonMonoBehaviour<InputManager> {

		public bool TouchOn{ get { return touchOn; } }
		public bool TouchDown{ get { return touchDown; } }
		public bool TouchUp{ get { return touchUp; } }
		public GameObject touchObject;
		public GameObject oldTouchObject;

		Camera mainCamera;
		Vector3 startPos;

		//タッチしているか
		bool oldTouchOn;
		bool touchOn;
		//タッチを初めてしたかどうか
		bool touchDown;
		//タッチを離した時
		bool touchUp;

		//フリックだとしてとして認める距離
		public float flickDistance = 0.2f;
		//rayの長さ
		public float rayLength = 100.0f;

		bool canTouchObject=true;

		//画面の座標をそのまま格納するための変数
		Vector2 touchPos = Vector2.zero;
		//フリック方向のベクトル
		Vector3 flickDir = Vector3.zero; 


		//オブジェクトをタッチできるかどうかのフラグを設定する
		public void SetTouchActive(bool flag)
		{
			canTouchObject = flag;
		}

		//画面上のタッチ座標を取得する
		public Vector3 getTouchPos()
		{
			return touchPos;
		}

		void Awake () {
			//シングルトンの宣言
			if( this != SingletonMonoBehaviour<InputManager>.Instance ){
				Destroy (this.gameObject);
				return;
			}
			
			DontDestroyOnLoad (this.gameObject);
		}

		void Start () {
			//タッチ時のレイ判定のカメラをとってくる
			mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		}

		void Update () {
			
			//タッチ数が0だったら
			int touchNum = Input.touchCount;
			
			// With no touches, holding the left mouse button counts as one touch at the mouse
			// position, so a mouse behaves like a single finger.
			if (touchNum == 0) {
				if (Input.GetMouseButton (0)) {
					touchNum = 1;
					touchPos.x = Input.mousePosition.x;
					touchPos.y = Input.mousePosition.y;
				} else {
					touchPos = Vector2.zero;
				}
				
			}
			//タッチ数が1以上なら
			else if (touchNum > 0) {
				touchPos = Input.touches [0].position;
			}
			//その他（-1とかの場合）
			else {
				touchPos = Vector2.zero;
			}
			
			//タッチしているかどうかの判定
			touchOn = touchNum > 0 ? true : false;
			
			//タッチし始めているかどうかの判定
			touchDown = (oldTouchOn ^ touchOn) & !oldTouchOn;
			
			//タッチを離しているかどうかの判定
			touchUp = (oldTouchOn ^ touchOn) & !touchOn;
			
			//タッチ情報の更新
			oldTouchOn = touchOn;
			
			
			//初めてタッチした時はスタート地点とフリック方向を初期化
			if(touchDown){ startPos = GetRayPos(); flickDir = Vector3.zero; }

			//フリック入力（方向取得）
			if (touchOn) {
				
				// GetRayPos returns startPos when the ray misses the conveyor, which gives a
				// distance of zero, so the direction only changes after the pointer has moved at
				// least flickDistance (0.2 by default) across the conveyor. The start point then
				// moves to the current point, so each further 0.2 of travel refreshes the
				// direction.
				Vector3 nowPos = GetRayPos();
				
				//ベクトルの長さがフリック距離より遠かったら
				if (Vector3.Distance(nowPos, startPos) >= flickDistance) {
					//フリック方向取得
					flickDir = nowPos - startPos;
					// Normalizing makes the dot product in IsFlickVector equal the cosine of the
					// angle to a unit axis.
					flickDir.Normalize();
					
					
					//現在のポジションから始まるように開始ポジションを更新
					startPos = GetRayPos();
				}
			}
			//初めてタッチしていた時はスタート地点の更新
			if(touchDown){
				startPos = GetRayPos();
			}
			else if(touchUp){
				// Clearing on release makes the next press start from a fresh point; flickDir
				// keeps its value until the next touchDown resets it.
				startPos = Vector3.zero;
			}
			
			
			PickupObject();
			
		}

		//タッチした座標を取得する（タッチ中のみ）
		Vector3 GetRayPos(){

			//タッチしていなかったら初期値を返却
			if(!touchOn){
				return startPos;
			}
				
			
			//マスクは画面内のベルトコンベアだけ
			int Mask = 1 << 10;//Layer10→コンベア


			//タッチの仕方によってはMain Cameraが切り替わった時にnullとなる
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;

			//レイを飛ばしてあたってるものがあったら
			if(Physics.Raycast(ray, out hit, rayLength , Mask)){

				//タッチポインタの座標にする
				return hit.point;
			}

			return startPos;
		}


		//タッチしているオブジェクトを見てくる
		void PickupObject(){
			
			// The previous frame's object is saved before the raycast so callers can compare
			// oldTouchObject with touchObject to spot a change.
			oldTouchObject = touchObject;
			
			//タッチしていなかったらnull返却
			if(!touchOn){
				touchObject = null;
				return;
			}

			//マスク
			int Mask = 1<<10;//Layer10→コンベア
			// 1<<10 plus 1<<2 is 1028; inverting it makes the ray hit every layer except the
			// conveyor and Ignore Raycast.
			Mask+=1<<2;//Layer2→Ignore Raycast
			
			//～を含む反転をビットに変換
			Mask = ~Mask;
			//Layer2が含まれないように～演算を行うことによって、OnMouseOverなどのタッチ判定を作成できる
			
			
			//Mask内にあるCollider以外にRayが当たらないように→タッチ用のRayを飛ばし、衝突判定をとる
			Ray ray = mainCamera.ScreenPointToRay( Input.mousePosition );
			
			RaycastHit hit;
			
			// Even when the ray hits, a false canTouchObject set through SetTouchActive reports no
			// object.
			if( Physics.Raycast( ray, out hit, rayLength ,Mask) && canTouchObject){
				//タッチしたゲームオブジェクトを格納
				touchObject = hit.collider.gameObject;
			}else{
				touchObject = null;
			}
		}



		
		/// <summary>
		/// フリックしたかどうかを判定する
		/// </summary>
		/// <returns><c>true</c>, if flick vector was ised, <c>false</c> otherwise.</returns>
		/// <param name="vector">Vector.</param>
		public bool IsFlickVector(Vector3 vector) {
			
			//判定に使用する角度
			float threshold = 45.0f;
			
			//フリック方向と受け取ったベクトルで内積を取る
			float dot = Vector3.Dot (flickDir, vector);
			
			//求めた角度と与えられた角度で判定
			if (dot >= Mathf.Cos (Mathf.Deg2Rad * threshold)) {
				// cos 45° is about 0.707, so for a unit vector the flick must lie within 45
				// degrees of it; a zero flickDir gives a dot of 0 and never matches.
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// フリック方向を取得する
		/// </summary>
		/// <returns>The flick dir.</returns>
		public eDirection GetFlickDir(){
			// Axes are tested in the order right, left, up, down, and the first within 45 degrees
			// wins; a zero flickDir falls through to None.
			if(IsFlickVector (Vector3.right)){
				return eDirection.Right;
			}else if (IsFlickVector (Vector3.left)) {
				return eDirection.Left;
			}else if(IsFlickVector (Vector3.up)){
				return eDirection.Up;
			}else if(IsFlickVector (Vector3.down)){
				return eDirection.Down;
			}
			
			return eDirection.None;
		}



		//タッチポジションのゲームオブジェクトを取得する
		public GameObject CurrentTouchPosObject(){
			
			//マスク
			int Mask = 1<<10;//Layer10→コンベア
			Mask+=1<<2;//Layer2→Ignore Raycast
			
			//～を含む反転をビットに変換
			Mask = ~Mask;
			//Layer2が含まれないように～演算を行うことによって、OnMouseOverなどのタッチ判定を作成できる
			
			
			//Mask内にあるCollider以外にRayが当たらないように→タッチ用のRayを飛ばし、衝突判定をとる
			Ray ray = mainCamera.ScreenPointToRay( Input.mousePosition );
			
			RaycastHit hit;
			
			// Uses the same masked ray as PickupObject, but is evaluated on demand and leaves
			// touchObject and oldTouchObject untouched.
			if( Physics.Raycast( ray, out hit, rayLength ,Mask) && canTouchObject){
				//タッチしたゲームオブジェクトを格納
				return hit.collider.gameObject;
			}else{
				return null;
			}
		}


}
}
