/*
 * Letterboxes the camera to a 640x960 portrait layout on any screen and records the scale and
 * margin used to convert screen pixels to game space.
 */
using UnityEngine;


namespace zalreren
{
	/// <summary>
	/// どんなスクリーンサイズでも上下左右どこに黒い帯がでてくるのを防ぎメインカメラのViewport Rectを設定する
	/// </summary>

	public class MainCameraControl : MonoBehaviour {

		[SerializeField]
		public float displayRatio;//ディスプレイの拡大率
		[SerializeField]
		public float displayRatioOffset;//ディスプレイの余白分
		float defaultWidth = 640.0f;
		float defaultHeight = 960.0f;
		bool isVerticalScreen = true;







		//ゲーム内でビューポートの座標が設定された状態でのゲーム座標を割り出す時に使う
		public bool IsVerticalScreen(){
			return isVerticalScreen;
		}

		void Awake ()
		{
			Camera camera = this.gameObject.GetComponent<Camera>();

			float targetAspect = defaultHeight / defaultWidth;
			float windowAspect = (float)Screen.height / (float)Screen.width;

			// Target aspect is 1.5. A 1536x2048 screen gives 1.333, so the bars go left and right:
			// scaleWidth 0.889, rect x 0.056 and displayRatio 2048/960 ≈ 2.13.
			if (targetAspect > windowAspect) {
				//簿固脇になる
				isVerticalScreen = false;

				float scaleWidth = windowAspect / targetAspect;
				
				camera.rect = new Rect ((1.0f - scaleWidth) * 0.5f, 0.0f, scaleWidth, 1.0f);

				//拡大率、余白も設定
				displayRatio = Screen.height/ defaultHeight;
				displayRatioOffset = 0.0f;

			} else {
				//縦になる
				isVerticalScreen = true;

				float scaleHeight = targetAspect / windowAspect;
				
				camera.rect = new Rect (0.0f, (1.0f - scaleHeight) * 0.5f, 1.0f, scaleHeight);

				//拡大率、余白も設定
				displayRatio = Screen.width/ defaultWidth;
				// For 1080x1920 (aspect 1.78): scaleHeight 0.844, displayRatio 1.6875 and offset
				// (1920 − 1620)/2 = 150 pixels of bar above and below.
				displayRatioOffset = (Screen.height - defaultHeight * displayRatio)/2.0f;
			}
			
			
		}


	}
}
