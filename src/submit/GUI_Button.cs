/*
 * Makes a sprite with a 2D collider act as a tap button. On mouse-down it converts the pointer
 * through GUICamera and, if this object's collider is under it, scales the sprite by PushScale. On
 * mouse-up it restores scale and color, then sends OnTap to this GameObject when the release point
 * is over the same collider.
 */
using UnityEngine;

namespace submit{
/// <summary>
/// GUIボタン
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class GUI_Button : MonoBehaviour
{
	public Camera GUICamera;
	
	[HideInInspector]
	public Color defaultColor;	// 元の色
	Collider2D mGotButton;
	bool mIsPush;

	/// <summary>
	/// This is the multiplier while pressed. For example, 0.9 shrinks a scale-1 button to 0.9, and
	/// release divides by it to get back to 1.
	/// </summary>
	public float     PushScale;			// 押した時のサイズ.
	Vector3          mPushScale;		// 押した時のスケール.

	public enum UISound
	{
		UI_ENTER = 0,
		UI_CANCEL,
	}
	
	private void Awake()
	{
		defaultColor = GetComponent<SpriteRenderer>().color;
		// スケールセット.
		mPushScale   = transform.localScale * PushScale;
	}

	void Update()
	{
		// クリック押した時.
		if(Input.GetMouseButtonDown(0))
		{
			// ワールド座標に変換.
			Vector3 mouse = GUICamera.ScreenToWorldPoint(Input.mousePosition);

			// 座標と重なっているボタンを検出.
			Collider2D[] hit = Physics2D.OverlapPointAll(mouse);
			// Colliders are matched by GameObject name, and the Equals check below then keeps only
			// this button's own collider.
			foreach(Collider2D col in hit)
			{
				// 押したボタンが.
				if (col.name == gameObject.name) {
					// 押したボタンを検出.
					mGotButton = col;
				}
			}

			// クリックしたのが検出されたボタンのオブジェクトであれば
			if(mGotButton != null && mGotButton.Equals(gameObject.GetComponent<Collider2D>()))
			{
				// スケールを変更.
				mGotButton.transform.localScale = mPushScale;
				Color setColor = mGotButton.gameObject.GetComponent<SpriteRenderer>().color;
				
				// 色の変更.
				mGotButton.gameObject.GetComponent<SpriteRenderer>().color = setColor;
				mIsPush = true;
			}
		}
		
		// ボタンが離された時
		if (Input.GetMouseButtonUp(0) && mIsPush) {
			// スケールをもとに戻す.
			mGotButton.transform.localScale = mPushScale / PushScale;

			// 色をもとに戻す.
			mGotButton.gameObject.GetComponent<SpriteRenderer>().color = defaultColor;

			// 座標を取得してワールド座標に変換.
			Vector3 mouse = GUICamera.ScreenToWorldPoint(Input.mousePosition);

			// ボタンを検出.
			Collider2D hit = Physics2D.OverlapPoint(mouse);
			mIsPush = false;
			
			// 今離したのがさっき押したのと同じであれば.
			if(mGotButton.Equals(hit))
			{
				// SendMessage needs an OnTap receiver on this GameObject, or Unity logs an error.
				SendMessage("OnTap");
			}

			mGotButton = null;
		}
	}
}
}
